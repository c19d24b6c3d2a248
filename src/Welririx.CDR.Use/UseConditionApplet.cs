/*
 * Adds a condition to a Use application or updates one. InitView loads the application and, in
 * Update mode, the condition into the component list, and keeps the mode and the approval code as
 * opened in state. OnConditionSave reads both back: the mode to choose between adding and
 * updating, the approval code to tell whether the approval changed. The condition type lookup
 * opens a child applet for the application's type and writes the first chosen row's code into the
 * type box.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Adds a condition to a Use application, or changes one (page UseCondition.aspx): its type (one
    /// of the application type's condition types), who it is assigned to, its approval and comments.
    /// Closes with true when it stored the condition, with false when cancelled.
    /// </summary>
    public class UseConditionApplet : ChildVisualApplet
    {
        private const string m_APPL = "UseApplication";
        private const string m_Condition = "Condition";

        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            CompList.Clear();
            CompList.Add(NewComponent("Welririx.CDR.Use.UseApplication"), m_APPL);
            CompList.Add(NewComponent("Welririx.CDR.Use.Condition"), m_Condition);
            return result;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Mode and the opening approval code belong to one window only; clearing them keeps
            // them from carrying over to the next.
            ClearStateValue("Mode");
            ClearStateValue("ApprovalCode");
        }

        /// <summary>Opens the condition of the key (mode "Update"), or a new condition of the application (mode "Add").</summary>
        public Result InitView(object key, object useKey, string mode)
        {
            IUseApplication application = (IUseApplication)CompList.GetByID(m_APPL);
            ICondition condition = (ICondition)CompList.GetByID(m_Condition);
            application.UseApplicationKey = Converter.CastToInt(useKey);
            Result result = application.LoadByKey();
            // If the application fails to load, the else branch still runs and the failure is
            // returned before any window opens.
            if (result.IsSuccess && mode == "Update")
            {
                condition.ConditionKey = Converter.CastToInt(key);
                result = condition.LoadByKey();
            }
            else
                condition.UseApplication = application;
            if (!result.IsSuccess)
                return result;
            SaveStateValue("Mode", mode);
            // The approval code as loaded is kept so that saving can tell a new approval from one
            // left as it was.
            SaveStateValue("ApprovalCode", condition.ApprovalCode.Code);
            return OpenModalWindow(PagePath + "/UseCondition.aspx", 600, 436, "Condition");
        }

        public Result OnConditionSave()
        {
            if (!ValidatePageControls())
                return Result.Success;
            IUseApplication application = (IUseApplication)CompList.GetByID(m_APPL);
            ICondition condition = (ICondition)CompList.GetByID(m_Condition);
            IConditionType type = (IConditionType)NewComponent("Welririx.CDR.Use.ConditionType");
            type.ApplicationType = application.ApplicationType;
            type.Code = condition.ConditionType.Code;
            // The type is looked up by its code under the application's type; its key and
            // supervisor flag are then copied onto the condition.
            if (type.ValidateConditionType().IsNoDataFound)
                return SetValidationMessage("ebConditionType", "Condition Type is not defined for the specified Application Type");
            condition.ConditionType.ConditionTypeKey = type.ConditionTypeKey;
            condition.IsSupervisorRequired = type.IsSupervisorApprovalRequired;

            string approval = condition.ApprovalCode.Code.Trim();
            // A blank approval code clears the approval, approver and date; a code different from
            // the one at opening approves the condition as the current user at the server's time;
            // an unchanged code leaves the stored approval untouched.
            if (approval.Length == 0)
            {
                condition.IsApproved = false;
                condition.ApprovedBy.EmployeeID = "";
                condition.ApprovedDateTime = DateTime.MinValue;
            }
            else if (approval != ((string)GetStateValue("ApprovalCode")).Trim())
            {
                condition.IsApproved = true;
                condition.ApprovedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                condition.ApprovedDateTime = ServerApplication.GetDateNow();
            }

            Result result;
            if ((string)GetStateValue("Mode") == "Update")
                result = application.UpdateCondition(condition);
            else
            {
                // Only a new condition gets the applier, the applied time and the manual flag.
                condition.AppliedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                condition.AppliedDateTime = ServerApplication.GetDateNow();
                condition.IsComputerGenerated = false;
                result = application.AddCondition(condition);
            }
            // A failed add or update is returned without closing the window.
            return result.IsSuccess ? CloseView(true) : result;
        }

        public Result OnConditionCancel()
        {
            return CloseView(false);
        }

        /// <summary>The lookup of the application type's condition types.</summary>
        public Result UseConditionTypePopup()
        {
            IUseApplication application = (IUseApplication)CompList.GetByID(m_APPL);
            return CallChildApplet("Welririx.CDR.Use.UseConditionTypePopupApplet", new EventDelegate(ConditionTypePopupClosed),
                true, application.ApplicationType.ApplicationTypeKey);
        }

        public Result ConditionTypePopupClosed(params object[] values)
        {
            // The popup's first value is its grid state; no value or no selected row leaves the
            // box unchanged.
            GridState state = values.Length > 0 ? values[0] as GridState : null;
            if (state == null || state.SelectedRows.Count == 0)
                return Result.Success;
            return SetControlValue("ebConditionType", state.SelectedRows[0].Cells["ConditionType.Code"].Value);
        }
    }
}
