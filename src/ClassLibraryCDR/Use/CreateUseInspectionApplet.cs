/*
 * Schedules the same inspection on several Use applications from one modal form. InitView turns
 * the comma-separated numbers into application keys through CreateUseReviewApplet.FindApplications
 * and keeps both the keys and the text as entered in view state, so it must run before
 * OnSaveInspection, which reads the keys back. All the inspections are added inside one named
 * transaction that is committed only when the combined result succeeds.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Adds an inspection of an inspection type to each application named (numbers separated by
    /// commas); the type must be one of each application's type. Closes with true and the numbers
    /// when the inspections were added.
    /// </summary>
    public class CreateUseInspectionApplet : ChildVisualApplet
    {
        protected override string PageUrl
        {
            get { return PagePath + "/CreateUseInspection.aspx"; }
        }

        public Result InitView(string numbers)
        {
            ArrayList keys;
            // When the lookup result is not a success it is returned as it is, and the window is
            // not opened.
            Result result = CreateUseReviewApplet.FindApplications(numbers, out keys);
            if (!result.IsSuccess)
                return result;
            SaveStateValue("Keys", keys);
            SaveStateValue("Numbers", numbers);
            SetControlValue("lbApplications", numbers);
            return OpenModalWindow(PageUrl, 500, 300, "Create Inspection");
        }

        public Result OnSaveInspection()
        {
            // When validation fails, Success is returned, so the view stays open without a second
            // error being raised.
            if (!ValidatePageControls())
                return Result.Success;
            Inspection transaction = new Inspection();
            // This Inspection only carries the transaction, and the same name is passed to
            // rollback and commit.
            Result result = transaction.BeginTransaction("CreateInspection");
            foreach (int key in (ArrayList)GetStateValue("Keys"))
            {
                UseApplication application = new UseApplication { UseApplicationKey = key };
                application.LoadByKey();
                Inspection inspection = new Inspection();
                // The controls are read again on each pass, so every application gets the same
                // type, date and inspector.
                inspection.InspectionType.Code = Converter.CastToString(GetControlValue("ebInspectionType")).Trim();
                // Any value that is not a DateTime becomes DateTime.MinValue.
                inspection.ScheduledDate = GetControlValue("ebScheduledDate") is DateTime ? (DateTime)GetControlValue("ebScheduledDate") : DateTime.MinValue;
                inspection.Inspector = Converter.CastToString(GetControlValue("ebInspector"));
                // The loop does not stop on a failed add, and the combined result decides below
                // whether everything is rolled back.
                result += inspection.AddInspection(application);
            }
            if (!result.IsSuccess)
            {
                transaction.RollBackTransaction("CreateInspection");
                // The combined description is shown against the inspection type box.
                return SetValidationMessage("ebInspectionType", result.Description);
            }
            transaction.CommitTransaction("CreateInspection");
            // Closes with true and the number text exactly as it was entered, not the keys.
            return CloseView(true, GetStateValue("Numbers"));
        }
    }
}
