/*
 * Moves a Use application through its type's milestones. GetNextProcessState finds the milestone
 * after the current one by Sequence. ProcessNextState moves there only when every effective status
 * check of the current milestone passes, while its overload that takes a supervisor approval skips
 * the checks and stores the approval first. Evaluate and Items turn each check into a list of
 * CheckItem, which both the move and the CheckApplicationStatus table read. Every completed move
 * or update adds the details the new milestone gives and writes a StatusLog. Throughout, a key of
 * 1 or less means "not set".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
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
            /// <summary>
            /// The key of the thing looked at (a condition, fee, inspection, review, license or
            /// case); for a Formula check it is the check's own key.
            /// </summary>
            public int Key;
            public string Description;
            public string Status;
            /// <summary>
            /// Decides both AllPassed and whether the item's row reads "Successful" or "Pending".
            /// </summary>
            public bool Passed;
            /// <summary>
            /// Empty by default, so check types that never fill it still give a blank cell.
            /// </summary>
            public string AssignedTo = "";
            /// <summary>
            /// Left at DateTime.MinValue when a check type has no due date; the table then shows it
            /// blank.
            /// </summary>
            public DateTime DueDate;
            public string ItemType = "";
        }

        #region Milestones
        /// <summary>
        /// Valid only when a milestone is set (key above 1) and it belongs to the application's
        /// current type. An application whose type changed keeps an old milestone that fails here.
        /// </summary>
        public bool IsCurrentMilestoneValid()
        {
            ApplicationProcessState state = Ref<ApplicationProcessState>("ProcessState");
            return state.PrimaryKey > 1 && state.ApplicationType.ApplicationTypeKey == ApplicationType.ApplicationTypeKey;
        }

        /// <summary>The milestone after the current one in the type's order (the first when it has none); NoDataFound at the last.</summary>
        public Result GetNextProcessState(out IApplicationProcessState next)
        {
            // Takes the first milestone in the order the type lists them whose Sequence is above
            // the current one, or the first milestone of all when none is set. Example: with
            // sequences 10, 20, 30 and the current one at 20 it gives 30, and at 30 it gives
            // NoDataFound. This is the very next milestone only if the type lists them by rising
            // Sequence.
            ApplicationProcessState current = Ref<ApplicationProcessState>("ProcessState");
            foreach (ApplicationProcessState state in Milestones(Ref<ApplicationType>("ApplicationType")))
                if (current.PrimaryKey <= 1 || state.Sequence > current.Sequence)
                {
                    next = state;
                    return Result.Success;
                }
            next = null;
            return Result.NoDataFound;
        }

        /// <summary>Moves the application to its next milestone when the checks of its milestone pass (NoDataFound when it stays).</summary>
        public Result ProcessNextState()
        {
            // An unstored application has no checks or log rows to tie to, so it is an error
            // rather than NoDataFound.
            if (PrimaryKey <= 1)
                return new Result(1, ResultSeverity.Error, "The application is not stored.");
            IApplicationProcessState next;
            // An invalid milestone or the last one leaves the application where it is, reported as
            // NoDataFound.
            if (!IsCurrentMilestoneValid() || GetNextProcessState(out next).IsNoDataFound)
                return Result.NoDataFound;
            // No extra case statuses are passed, so open-case checks block only on the statuses
            // set on the check itself. A check with no items counts as passed.
            foreach (KeyValuePair<ProcessStateStatusCheck, List<CheckItem>> check in Evaluate(null))
                if (!AllPassed(check.Value))
                    return Result.NoDataFound;
            // An approval key of 0 means the status log records no supervisor approval.
            return MoveTo((ApplicationProcessState)next, 0);
        }

        /// <summary>Moves the application to its next milestone on a supervisor's approval, whatever its checks say.</summary>
        public Result ProcessNextState(ISupervisorApproval approval)
        {
            IApplicationProcessState next;
            if (PrimaryKey <= 1 || GetNextProcessState(out next).IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "Application " + ApplicationNumber + " has no next milestone.");
            // The cast means the approval passed in must be a SupervisorApproval.
            SupervisorApproval given = (SupervisorApproval)approval;
            // The from and to milestones are set before Approve so that the stored approval
            // records exactly this step.
            given.MilestoneFrom.ProcessStateKey = ProcessState.ProcessStateKey;
            given.MilestoneTo.ProcessStateKey = next.ProcessStateKey;
            // The approval is stored first. If that fails the application does not move and the
            // failure is returned.
            Result result = given.Approve(PrimaryKey);
            // The new approval's key goes into the status log of the move.
            return result.IsSuccess ? MoveTo((ApplicationProcessState)next, given.PrimaryKey) : result;
        }

        /// <summary>Stores the milestone and status set by their codes, and logs the change.</summary>
        public Result UpdateProcessState(IStatusLog statusLog)
        {
            // The stored row is read before anything is written, so its old milestone and status
            // can be compared and logged afterwards.
            UseApplication before = new UseApplication { UseApplicationKey = PrimaryKey };
            if (before.LoadByKey().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "The application is not stored.");
            ResolveCodes();
            // A blank milestone code skips the check, so the milestone can be cleared; otherwise
            // the milestone must belong to the application's type.
            if (ProcessState.Code.Trim().Length > 0 && !IsCurrentMilestoneValid())
                return new Result(1, ResultSeverity.Error, "Milestone " + ProcessState.Code + " is not a milestone of application type " + ApplicationType.ApplicationType + ".");
            Result result = base.Update();
            // Details are added only when the milestone key actually changed. A change of status
            // alone adds none.
            if (result.IsSuccess && before.GetValue<int>("ProcessState") != GetValue<int>("ProcessState"))
                result += AddMilestoneDetails(Ref<ApplicationProcessState>("ProcessState"));
            // A log row is written on every successful update, even when neither milestone nor
            // status changed.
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
            // This instance serves only as a template: its codes are read once and applied to each
            // loaded application.
            string milestone = ProcessState.Code.Trim(), status = UseApplicationStatus.Code.Trim();
            // All the applications change in one transaction, so a failure partway through undoes
            // the ones already updated.
            Result result = BeginTransaction("UpdateStatusMilestone");
            foreach (object key in keys)
            {
                UseApplication application = new UseApplication { UseApplicationKey = Convert.ToInt32(key) };
                result += application.LoadByKey();
                // Stops at the first application that fails to load or update; the rollback below
                // then undoes the rest.
                if (!result.IsSuccess)
                    break;
                // A blank code keeps each application's own milestone. A code set here is checked
                // within each application's own type by UpdateProcessState.
                if (milestone.Length > 0)
                    application.ProcessState.Code = milestone;
                if (status.Length > 0)
                    application.UseApplicationStatus.Code = status;
                // Each application gets its own StatusLog carrying only the comments, since the
                // log is filled and stored per change.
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
            // Read before EnterMilestone overwrites them, because the log needs the milestone and
            // status the application had before.
            int fromState = GetValue<int>("ProcessState"), fromStatus = GetValue<int>("UseApplicationStatus");
            // This instance is updated too, so AddMilestoneDetails and the log read the new
            // milestone and status.
            EnterMilestone(next);
            // A freshly loaded copy is what gets stored. Only the stored values plus what
            // EnterMilestone changes are written, and other unsaved edits on this instance are
            // not.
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

        /// <summary>
        /// The milestone's own status replaces the application's only when the milestone has one
        /// (key above 1); otherwise the current status stays.
        /// </summary>
        private void EnterMilestone(ApplicationProcessState state)
        {
            SetRef("ProcessState", state);
            StatusCode status = (StatusCode)state.UseApplicationStatus;
            if (status.PrimaryKey > 1)
                SetRef("UseApplicationStatus", status);
        }

        private static List<ApplicationProcessState> Milestones(IApplicationType type)
        {
            List<ApplicationProcessState> milestones = new List<ApplicationProcessState>();
            foreach (ApplicationProcessState state in type.ProcessStates)
            {
                state.Remember();
                milestones.Add(state);
            }
            return milestones;
        }

        /// <summary>The type's first milestone (null when it has none).</summary>
        private static ApplicationProcessState FirstMilestone(IApplicationType type)
        {
            // Null when the type has no milestones, so callers must check before using it.
            List<ApplicationProcessState> milestones = Milestones(type);
            return milestones.Count > 0 ? milestones[0] : null;
        }

        private Result LogStatusChange(StatusLog log, int fromState, int fromStatus, int approvalKey)
        {
            // Write reads the current milestone and status from this instance, so call it only
            // after they have changed.
            log.Write(this, fromState, fromStatus, approvalKey);
            return log.Add();
        }
        #endregion

        #region Details
        /// <summary>Adds the details shown when an application starts that its type gives (those it has not yet).</summary>
        public Result AddStartApplicationDetails()
        {
            // With no milestone, details are only added to the in-memory collection, not stored.
            return AddMilestoneDetails(null);
        }

        /// <summary>Adds and stores the details its type gives the application on reaching the milestone (with none: as above, not stored).</summary>
        private Result AddMilestoneDetails(ApplicationProcessState milestone)
        {
            // With no milestone, a detail type qualifies when it is shown at the start and its
            // add-on milestone is the initial one or blank. With a milestone, its add-on milestone
            // must be that one. In both cases it must also be effective and its formula must hold.
            List<ApplicationDetailType> types = new List<ApplicationDetailType>();
            foreach (ApplicationDetailType type in Ref<ApplicationType>("ApplicationType").ApplicationDetailTypes)
                if ((milestone == null ? type.IsShownInStartApplication && (type.AddOnProcessState.IsInitialProcessState || type.AddOnProcessState.Code.Trim() == "")
                    : type.AddOnProcessState.ProcessStateKey == milestone.PrimaryKey) && type.IsEffective && FormulaHolds(type))
                    types.Add(type);
            ApplicationDetailCollection details = Related<ApplicationDetailCollection>("UseApplication");
            Result result = Result.Success;
            foreach (ApplicationDetailType type in types)
            {
                // Skips types the application already has a detail of, so calling this twice adds
                // nothing new.
                if (HasDetail(details, type))
                    continue;
                ApplicationDetail detail = new ApplicationDetail { UseApplication = this };
                detail.ApplicationDetailType.ApplicationDetailTypeKey = type.PrimaryKey;
                // Stored only when a milestone was reached. In start mode the detail is only
                // placed in the collection.
                if (milestone != null)
                    result += detail.AddApplicationDetail();
                result += details.Add(detail);
            }
            return result;
        }

        private static bool HasDetail(ApplicationDetailCollection details, ApplicationDetailType type)
        {
            foreach (ApplicationDetail detail in details)
                if (detail.ApplicationDetailType.ApplicationDetailTypeKey == type.PrimaryKey)
                    return true;
            return false;
        }

        /// <summary>Whether the detail type's condition formula (an agency handler) holds for the application; true when it has none.</summary>
        private bool FormulaHolds(ApplicationDetailType type)
        {
            // A handler key of 1 or less means no formula, which counts as holding.
            if (type.AddOnConditionFormula.HandlerKey <= 1)
                return true;
            object holds = null;
            Result result = ServerApplication.InvokeSpecificEvent(type.AddOnConditionFormula.HandlerKey, Welririx.Security.User.Current, ref holds, this);
            // Anything but a boolean true counts as not holding: a failed call, null or a value of
            // another type.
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
            // A new table replaces whatever the caller passed in.
            status = new DataTable();
            foreach (string column in new[] { "Status", "Title", "ItemDescription", "ItemStatus", "Type" })
                status.Columns.Add(column, typeof(string));
            status.Columns.Add("Key", typeof(int));
            status.Columns.Add("Milestone", typeof(string));
            status.Columns.Add("ProcessStateKey", typeof(int));
            // Column order must match the argument order of every Rows.Add below. Rows with fewer
            // values leave the later columns empty.
            foreach (string column in new[] { "AssignedTo", "DueDate", "Sop", "ItemType", "SeriesNum", "IsPartial" })
                status.Columns.Add(column, typeof(string));

            ApplicationProcessState state = Ref<ApplicationProcessState>("ProcessState");
            string sop = Ref<ApplicationType>("ApplicationType").StandardOperatingProcedure;
            // An invalid milestone gives a single Pending row and still returns Success.
            if (!IsCurrentMilestoneValid())
            {
                status.Rows.Add("Pending", "Milestone", "Milestone '" + state.Code + "' is not a milestone of application type " + ApplicationType.ApplicationType + ".",
                    "Pending", "Formula", 0, state.Code, state.PrimaryKey, "", "", sop);
                return Result.Success;
            }
            foreach (KeyValuePair<ProcessStateStatusCheck, List<CheckItem>> check in Evaluate(caseStatuses))
            {
                string type = TypeName(check.Key.CheckType), title = check.Key.Description.Length > 0 ? check.Key.Description : type;
                // The check's summary row carries key 0; its item rows follow it.
                string passed = AllPassed(check.Value) ? "Successful" : "Pending";
                status.Rows.Add(passed, title, "", passed, type, 0, state.Code, state.PrimaryKey, "", "", sop);
                foreach (CheckItem item in check.Value)
                    if (showAll || !item.Passed)
                        status.Rows.Add(item.Passed ? "Successful" : "Pending", title, item.Description, item.Status, type, item.Key,
                            state.Code, state.PrimaryKey, item.AssignedTo, item.DueDate == DateTime.MinValue ? "" : item.DueDate.ToShortDateString(), sop, item.ItemType, "", "N");
            }
            // With a valid milestone each effective check adds at least one row, so NoDataFound
            // means the milestone has no effective checks.
            return status.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
        }

        /// <summary>
        /// An empty list passes. Example: a Fees check on an application with no fees passes.
        /// </summary>
        private static bool AllPassed(List<CheckItem> items)
        {
            foreach (CheckItem item in items)
                if (!item.Passed)
                    return false;
            return true;
        }

        private static string TypeName(CheckApplication.CheckTypeCode type)
        {
            switch (type)
            {
                // Mandatory and Permit checks are both shown as "Condition"; types not listed show
                // their enum name.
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
            // Loads the current milestone's checks anew on each call, so changes to the checks
            // take effect at once.
            ProcessStateStatusCheckCollection checks = new ProcessStateStatusCheckCollection { ProcessState = ProcessState.ProcessStateKey };
            checks.Load();
            List<KeyValuePair<ProcessStateStatusCheck, List<CheckItem>>> evaluated = new List<KeyValuePair<ProcessStateStatusCheck, List<CheckItem>>>();
            // Checks that are not effective today are dropped entirely: they neither block a move
            // nor appear in the table.
            foreach (ProcessStateStatusCheck check in checks)
                if (check.IsEffective)
                    evaluated.Add(new KeyValuePair<ProcessStateStatusCheck, List<CheckItem>>(check, Items(check, caseStatuses)));
            return evaluated;
        }

        private List<CheckItem> Items(ProcessStateStatusCheck check, ArrayList caseStatuses)
        {
            List<CheckItem> items = new List<CheckItem>();
            switch (check.CheckType)
            {
                case CheckApplication.CheckTypeCode.Mandatory:
                case CheckApplication.CheckTypeCode.Permit:
                    // A Permit check counts every condition, while a Mandatory check counts only
                    // conditions whose type is mandatory.
                    bool mandatoryOnly = check.CheckType == CheckApplication.CheckTypeCode.Mandatory;
                    foreach (Condition c in Fresh<ConditionCollection>())
                        if (!mandatoryOnly || ((ConditionType)c.ConditionType).IsMandatory)
                            items.Add(new CheckItem { Key = c.PrimaryKey, Description = c.ConditionType.Code + " " + c.Comments, Passed = c.IsApproved,
                                Status = c.IsApproved ? "Approved" : "Not Approved", AssignedTo = c.AssignedTo.EmployeeID });
                    break;
                case CheckApplication.CheckTypeCode.Fees:
                    // Fees are found by the application's Application key, not by this
                    // application's own key. A balance of 0 or below, overpaid included, counts as
                    // paid.
                    FeeCollection fees = new FeeCollection { Application = Application.ApplicationKey };
                    fees.Load();
                    foreach (Fee f in fees)
                        items.Add(new CheckItem { Key = f.PrimaryKey, Description = f.Description, Passed = f.Balance <= 0,
                            Status = f.Balance <= 0 ? "Paid" : "Unpaid" });
                    break;
                case CheckApplication.CheckTypeCode.Inspection:
                    // An inspection passes only with the exact status "Passed". A blank status
                    // shows as "Pending", and "Failed" blocks the check.
                    foreach (Inspection i in Fresh<OwnedCollection<Inspection>>())
                        items.Add(new CheckItem { Key = i.PrimaryKey, Description = i.InspectionType.Code, ItemType = i.InspectionType.Code,
                            Passed = i.Status == "Passed", Status = i.Status.Length > 0 ? i.Status : "Pending", AssignedTo = i.Inspector, DueDate = i.ScheduledDate });
                    break;
                case CheckApplication.CheckTypeCode.Review:
                    foreach (Review r in Fresh<OwnedCollection<Review>>())
                        items.Add(new CheckItem { Key = r.PrimaryKey, Description = r.Description, ItemType = r.ReviewType.Code,
                            Passed = r.Status == "Passed", Status = r.Status.Length > 0 ? r.Status : "Pending", AssignedTo = r.Reviewer, DueDate = r.DueDate });
                    break;
                case CheckApplication.CheckTypeCode.Formula:
                    // The field named by the check is evaluated on this application and passes
                    // when it is not empty.
                    bool filled = !Component.IsEmptyValue(PropertyPath.Eval(this, check.FieldName));
                    items.Add(new CheckItem { Key = check.PrimaryKey, Description = check.FieldName, Passed = filled,
                        Status = filled ? "Filled" : "Pending" });
                    break;
                case CheckApplication.CheckTypeCode.RequiredLicense:
                    DateTime today = ServerApplication.GetDateToday();
                    foreach (ApplicantLicenseCheck l in Fresh<OwnedCollection<ApplicantLicenseCheck>>())
                    {
                        IContractorsLicense license = l.RequiredContractorLicense;
                        // A license expiring today already counts as not current. Example:
                        // ExpireDate equal to today gives "Not Current".
                        bool current = !license.IsInactive && (license.ExpireDate == DateTime.MinValue || license.ExpireDate > today);
                        items.Add(new CheckItem { Key = license.ContractorsLicenseKey, Description = license.LicenseNumber, Passed = current,
                            Status = current ? "Current" : "Not Current", DueDate = license.ExpireDate });
                    }
                    break;
                case CheckApplication.CheckTypeCode.OpenCase:
                    // The configured statuses and the caller's are joined, ignoring case. Statuses
                    // listed here block a move rather than allow one.
                    HashSet<string> statuses = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (IProcessStateCaseStatusCheck s in check.ProcessStateCaseStatusChecks)
                        statuses.Add(s.CaseInfoStatus);
                    foreach (object s in caseStatuses ?? new ArrayList())
                        statuses.Add(Convert.ToString(s));
                    foreach (Application c in OpenCases())
                        items.Add(new CheckItem { Key = c.ApplicationKey, Description = "Case " + c.ApplicationKey,
                            Passed = !statuses.Contains(c.CaseStatus), Status = c.CaseStatus });
                    break;
            }
            return items;
        }

        /// <summary>The rows of the application in a collection of the kind, loaded now.</summary>
        private T Fresh<T>() where T : IRelatedCollection, new()
        {
            // A new collection is loaded on each call, so the items reflect what is stored at that
            // moment.
            T rows = new T();
            rows.LoadWhere("UseApplication", PrimaryKey);
            return rows;
        }

        /// <summary>The code enforcement cases linked to the application.</summary>
        private IEnumerable<Application> OpenCases()
        {
            int key = Application.ApplicationKey;
            List<Application> cases = new List<Application>();
            // Every related link is selected with a null filter and then matched in memory against
            // either end of the link.
            foreach (ApplicationRelatedLink l in Component.Select<ApplicationRelatedLink>(null))
                if (l.Application1.ApplicationKey == key || l.Application2.ApplicationKey == key)
                {
                    // The case is whichever end of the link is not this application.
                    Application linked = (Application)(l.Application1.ApplicationKey == key ? l.Application2 : l.Application1);
                    // Only links to applications of the Case product family count; other related
                    // applications are ignored.
                    if (linked.CDRProductFamily == CDRProductFamily.Case)
                        cases.Add(linked);
                }
            return cases;
        }
        #endregion
    }
}
