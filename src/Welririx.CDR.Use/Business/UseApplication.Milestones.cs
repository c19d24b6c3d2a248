using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Resources;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Where a Use application is in its type's milestones, what keeps it there (the status
    /// checks of its milestone), moving it on, and the details it gets on the way.
    /// </summary>
    public partial class UseApplication
    {
        /// <summary>One thing a status check looks at (a condition, a fee, an inspection ...).</summary>
        private class CheckItem
        {
            public int Key;
            public string Description;
            public string Status;
            public bool Passed;
            public string AssignedTo = "";
            public DateTime DueDate;
            public string ItemType = "";
        }

        #region Milestones
        public bool IsCurrentMilestoneValid()
        {
            ApplicationProcessState state = Ref<ApplicationProcessState>("ProcessState");
            return state.PrimaryKey > 1 && state.ApplicationType.ApplicationTypeKey == ApplicationType.ApplicationTypeKey;
        }

        /// <summary>The milestone after the current one in the type's order (the first when it has none); NoDataFound at the last.</summary>
        public Result GetNextProcessState(out IApplicationProcessState next)
        {
            ApplicationProcessState current = Ref<ApplicationProcessState>("ProcessState");
            next = Milestones(Ref<ApplicationType>("ApplicationType"))
                .FirstOrDefault(s => current.PrimaryKey <= 1 || s.Sequence > current.Sequence);
            return next == null ? Result.NoDataFound : Result.Success;
        }

        /// <summary>Moves the application to its next milestone when the checks of its milestone pass (NoDataFound when it stays).</summary>
        public Result ProcessNextState()
        {
            if (PrimaryKey <= 1)
                return new Result(1, ResultSeverity.Error, "The application is not stored.");
            IApplicationProcessState next;
            if (!IsCurrentMilestoneValid() || GetNextProcessState(out next).IsNoDataFound)
                return Result.NoDataFound;
            if (Evaluate(null).Any(c => c.Value.Any(i => !i.Passed)))
                return Result.NoDataFound;
            return MoveTo((ApplicationProcessState)next, 0);
        }

        /// <summary>Moves the application to its next milestone on a supervisor's approval, whatever its checks say.</summary>
        public Result ProcessNextState(ISupervisorApproval approval)
        {
            IApplicationProcessState next;
            if (PrimaryKey <= 1 || GetNextProcessState(out next).IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "Application " + ApplicationNumber + " has no next milestone.");
            SupervisorApproval given = (SupervisorApproval)approval;
            given.MilestoneFrom.ProcessStateKey = ProcessState.ProcessStateKey;
            given.MilestoneTo.ProcessStateKey = next.ProcessStateKey;
            Result result = given.Approve(PrimaryKey);
            return result.IsSuccess ? MoveTo((ApplicationProcessState)next, given.PrimaryKey) : result;
        }

        /// <summary>Stores the milestone and status set by their codes, and logs the change.</summary>
        public Result UpdateProcessState(IStatusLog statusLog)
        {
            UseApplication before = new UseApplication { UseApplicationKey = PrimaryKey };
            if (before.LoadByKey().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "The application is not stored.");
            ResolveCodes();
            if (ProcessState.Code.Trim().Length > 0 && !IsCurrentMilestoneValid())
                return new Result(1, ResultSeverity.Error, "Milestone " + ProcessState.Code + " is not a milestone of application type " + ApplicationType.ApplicationType + ".");
            Result result = base.Update();
            if (result.IsSuccess && before.GetValue<int>("ProcessState") != GetValue<int>("ProcessState"))
                result += AddMilestoneDetails(Ref<ApplicationProcessState>("ProcessState"));
            if (result.IsSuccess)
                result += LogStatusChange((StatusLog)statusLog, before.GetValue<int>("ProcessState"), before.GetValue<int>("UseApplicationStatus"), 0);
            return result;
        }

        /// <summary>
        /// Gives the applications of the keys this application's milestone (by its code, within
        /// each one's type; kept when blank) and status (kept when blank), each change logged
        /// with the status log's comments.
        /// </summary>
        public Result UpdateStatusMilestoneForMultipleApplications(ArrayList keys, IStatusLog statusLog, bool differentTypes)
        {
            string milestone = ProcessState.Code.Trim(), status = UseApplicationStatus.Code.Trim();
            Result result = BeginTransaction("UpdateStatusMilestone");
            foreach (object key in keys)
            {
                UseApplication application = new UseApplication { UseApplicationKey = Convert.ToInt32(key) };
                result += application.LoadByKey();
                if (!result.IsSuccess)
                    break;
                if (milestone.Length > 0)
                    application.ProcessState.Code = milestone;
                if (status.Length > 0)
                    application.UseApplicationStatus.Code = status;
                result += application.UpdateProcessState(new StatusLog { Comments = statusLog.Comments });
                if (!result.IsSuccess)
                    break;
            }
            if (result.IsSuccess)
                return result + CommitTransaction("UpdateStatusMilestone");
            RollBackTransaction("UpdateStatusMilestone");
            return result;
        }

        private Result MoveTo(ApplicationProcessState next, int approvalKey)
        {
            int fromState = GetValue<int>("ProcessState"), fromStatus = GetValue<int>("UseApplicationStatus");
            EnterMilestone(next);
            UseApplication stored = new UseApplication { UseApplicationKey = PrimaryKey };
            Result result = stored.LoadByKey();
            stored.EnterMilestone(next);
            result += stored.Update();
            if (result.IsSuccess)
                result += AddMilestoneDetails(next);
            if (result.IsSuccess)
                result += LogStatusChange(new StatusLog(), fromState, fromStatus, approvalKey);
            return result;
        }

        private void EnterMilestone(ApplicationProcessState state)
        {
            SetRef("ProcessState", state);
            StatusCode status = (StatusCode)state.UseApplicationStatus;
            if (status.PrimaryKey > 1)
                SetRef("UseApplicationStatus", status);
        }

        private static List<ApplicationProcessState> Milestones(IApplicationType type)
        {
            List<ApplicationProcessState> milestones = type.ProcessStates.Cast<ApplicationProcessState>().ToList();
            milestones.ForEach(s => s.Remember());
            return milestones;
        }

        private Result LogStatusChange(StatusLog log, int fromState, int fromStatus, int approvalKey)
        {
            log.Write(this, fromState, fromStatus, approvalKey);
            return log.Add();
        }
        #endregion

        #region Details
        /// <summary>Adds the details shown when an application starts that its type gives (those it has not yet).</summary>
        public Result AddStartApplicationDetails()
        {
            return AddDetails(Ref<ApplicationType>("ApplicationType").ApplicationDetailTypes.Cast<ApplicationDetailType>()
                .Where(t => t.IsShownInStartApplication && (t.AddOnProcessState.IsInitialProcessState || t.AddOnProcessState.Code.Trim() == "")), false);
        }

        /// <summary>Adds and stores the details its type gives the application on reaching the milestone.</summary>
        private Result AddMilestoneDetails(ApplicationProcessState milestone)
        {
            return AddDetails(Ref<ApplicationType>("ApplicationType").ApplicationDetailTypes.Cast<ApplicationDetailType>()
                .Where(t => t.AddOnProcessState.ProcessStateKey == milestone.PrimaryKey), true);
        }

        private Result AddDetails(IEnumerable<ApplicationDetailType> types, bool store)
        {
            ApplicationDetailCollection details = Related<ApplicationDetailCollection>("UseApplication");
            Result result = Result.Success;
            foreach (ApplicationDetailType type in types.Where(t => t.IsEffective && FormulaHolds(t)).ToList())
            {
                if (details.Items.Any(d => d.ApplicationDetailType.ApplicationDetailTypeKey == type.PrimaryKey))
                    continue;
                ApplicationDetail detail = new ApplicationDetail { UseApplication = this };
                detail.ApplicationDetailType.ApplicationDetailTypeKey = type.PrimaryKey;
                if (store)
                    result += detail.AddApplicationDetail();
                result += details.Add(detail);
            }
            return result;
        }

        /// <summary>Whether the detail type's condition formula (an agency handler) holds for the application; true when it has none.</summary>
        private bool FormulaHolds(ApplicationDetailType type)
        {
            if (type.AddOnConditionFormula.HandlerKey <= 1)
                return true;
            object holds = null;
            Result result = ServerApplication.InvokeSpecificEvent(type.AddOnConditionFormula.HandlerKey, Welririx.Security.User.Current, ref holds, this);
            return result.IsSuccess && holds is bool && (bool)holds;
        }
        #endregion

        #region Status checks
        /// <summary>
        /// Fills the table with the status checks of the application's milestone: a row for each
        /// check (key 0: whether it passes) and a row for each thing it looks at (all of them with
        /// showAll, else those that do not pass). Columns: status, title, item description, item
        /// status, type, key, milestone, milestone key, assigned to, due date, procedure, the item's type,
        /// its series number and whether it is partial.
        /// </summary>
        public Result CheckApplicationStatus(bool showAll, ref DataTable status, ArrayList caseStatuses)
        {
            status = new DataTable();
            foreach (string column in new[] { "Status", "Title", "ItemDescription", "ItemStatus", "Type" })
                status.Columns.Add(column, typeof(string));
            status.Columns.Add("Key", typeof(int));
            status.Columns.Add("Milestone", typeof(string));
            status.Columns.Add("ProcessStateKey", typeof(int));
            foreach (string column in new[] { "AssignedTo", "DueDate", "Sop", "ItemType", "SeriesNum", "IsPartial" })
                status.Columns.Add(column, typeof(string));

            ApplicationProcessState state = Ref<ApplicationProcessState>("ProcessState");
            string sop = Ref<ApplicationType>("ApplicationType").StandardOperatingProcedure;
            if (!IsCurrentMilestoneValid())
            {
                status.Rows.Add("Pending", "Milestone", "Milestone '" + state.Code + "' is not a milestone of application type " + ApplicationType.ApplicationType + ".",
                    "Pending", "Formula", 0, state.Code, state.PrimaryKey, "", "", sop);
                return Result.Success;
            }
            foreach (KeyValuePair<ProcessStateStatusCheck, List<CheckItem>> check in Evaluate(caseStatuses))
            {
                string type = TypeName(check.Key.CheckType), title = check.Key.Description.Length > 0 ? check.Key.Description : type;
                string passed = check.Value.All(i => i.Passed) ? "Successful" : "Pending";
                status.Rows.Add(passed, title, "", passed, type, 0, state.Code, state.PrimaryKey, "", "", sop);
                foreach (CheckItem item in check.Value.Where(i => showAll || !i.Passed))
                    status.Rows.Add(item.Passed ? "Successful" : "Pending", title, item.Description, item.Status, type, item.Key,
                        state.Code, state.PrimaryKey, item.AssignedTo, item.DueDate == DateTime.MinValue ? "" : item.DueDate.ToShortDateString(), sop, item.ItemType, "", "N");
            }
            return status.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
        }

        private static string TypeName(CheckApplication.CheckTypeCode type)
        {
            switch (type)
            {
                case CheckApplication.CheckTypeCode.Mandatory:
                case CheckApplication.CheckTypeCode.Permit:
                    return "Condition";
                case CheckApplication.CheckTypeCode.Fees:
                    return "Fee";
                case CheckApplication.CheckTypeCode.OpenCase:
                    return "Open Case";
                case CheckApplication.CheckTypeCode.RequiredLicense:
                    return "Required License";
                default:
                    return type.ToString();
            }
        }

        /// <summary>The effective status checks of the milestone with the things each looks at.</summary>
        private List<KeyValuePair<ProcessStateStatusCheck, List<CheckItem>>> Evaluate(ArrayList caseStatuses)
        {
            ProcessStateStatusCheckCollection checks = new ProcessStateStatusCheckCollection { ProcessState = ProcessState.ProcessStateKey };
            checks.Load();
            return checks.Items.Where(c => c.IsEffective)
                .Select(c => new KeyValuePair<ProcessStateStatusCheck, List<CheckItem>>(c, Items(c, caseStatuses))).ToList();
        }

        private List<CheckItem> Items(ProcessStateStatusCheck check, ArrayList caseStatuses)
        {
            switch (check.CheckType)
            {
                case CheckApplication.CheckTypeCode.Mandatory:
                case CheckApplication.CheckTypeCode.Permit:
                    bool mandatoryOnly = check.CheckType == CheckApplication.CheckTypeCode.Mandatory;
                    return Fresh<ConditionCollection>().Items.Where(c => !mandatoryOnly || ((ConditionType)c.ConditionType).IsMandatory)
                        .Select(c => new CheckItem { Key = c.PrimaryKey, Description = c.ConditionType.Code + " " + c.Comments, Passed = c.IsApproved,
                            Status = c.IsApproved ? "Approved" : "Not Approved", AssignedTo = c.AssignedTo.EmployeeID }).ToList();
                case CheckApplication.CheckTypeCode.Fees:
                    FeeCollection fees = new FeeCollection { Application = Application.ApplicationKey };
                    fees.Load();
                    return fees.Select(f => new CheckItem { Key = f.PrimaryKey, Description = f.Description, Passed = f.Balance <= 0,
                        Status = f.Balance <= 0 ? "Paid" : "Unpaid" }).ToList();
                case CheckApplication.CheckTypeCode.Inspection:
                    return Fresh<OwnedCollection<Inspection>>().Select(i => new CheckItem { Key = i.PrimaryKey, Description = i.InspectionType.Code, ItemType = i.InspectionType.Code,
                        Passed = i.Status == "Passed", Status = i.Status.Length > 0 ? i.Status : "Pending", AssignedTo = i.Inspector, DueDate = i.ScheduledDate }).ToList();
                case CheckApplication.CheckTypeCode.Review:
                    return Fresh<OwnedCollection<Review>>().Select(r => new CheckItem { Key = r.PrimaryKey, Description = r.Description, ItemType = r.ReviewType.Code,
                        Passed = r.Status == "Passed", Status = r.Status.Length > 0 ? r.Status : "Pending", AssignedTo = r.Reviewer, DueDate = r.DueDate }).ToList();
                case CheckApplication.CheckTypeCode.Formula:
                    bool filled = !Component.IsEmptyValue(PropertyPath.Eval(this, check.FieldName));
                    return new List<CheckItem> { new CheckItem { Key = check.PrimaryKey, Description = check.FieldName, Passed = filled,
                        Status = filled ? "Filled" : "Pending" } };
                case CheckApplication.CheckTypeCode.RequiredLicense:
                    DateTime today = ServerApplication.GetDateToday();
                    return Fresh<OwnedCollection<ApplicantLicenseCheck>>().Select(l => l.RequiredContractorLicense).Select(l => new
                    {
                        License = l,
                        Current = !l.IsInactive && (l.ExpireDate == DateTime.MinValue || l.ExpireDate > today)
                    }).Select(l => new CheckItem { Key = l.License.ContractorsLicenseKey, Description = l.License.LicenseNumber, Passed = l.Current,
                        Status = l.Current ? "Current" : "Not Current", DueDate = l.License.ExpireDate }).ToList();
                case CheckApplication.CheckTypeCode.OpenCase:
                    List<string> statuses = check.ProcessStateCaseStatusChecks.Select(s => s.CaseInfoStatus)
                        .Concat((caseStatuses ?? new ArrayList()).Cast<object>().Select(Convert.ToString)).ToList();
                    return OpenCases().Select(c => new CheckItem { Key = c.ApplicationKey, Description = "Case " + c.ApplicationKey,
                        Passed = !statuses.Contains(c.CaseStatus, StringComparer.OrdinalIgnoreCase), Status = c.CaseStatus }).ToList();
                default:
                    return new List<CheckItem>();
            }
        }

        /// <summary>The rows of the application in a collection of the kind, loaded now.</summary>
        private T Fresh<T>() where T : IRelatedCollection, new()
        {
            T rows = new T();
            rows.LoadWhere("UseApplication", PrimaryKey);
            return rows;
        }

        /// <summary>The code enforcement cases linked to the application.</summary>
        private IEnumerable<Application> OpenCases()
        {
            int key = Application.ApplicationKey;
            return Component.Select<ApplicationRelatedLink>(null)
                .Where(l => l.Application1.ApplicationKey == key || l.Application2.ApplicationKey == key)
                .Select(l => (Application)(l.Application1.ApplicationKey == key ? l.Application2 : l.Application1))
                .Where(a => a.CDRProductFamily == CDRProductFamily.Case);
        }
        #endregion
    }
}
