using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR
{
    /// <summary>
    /// Adds, replaces or removes an applicant of an application (or of several): the applicant
    /// (CompList id ApplicantComponentId) is edited in a contact applet, checked against the
    /// application's applicants (another primary applicant, the responsible account holder), the
    /// user confirms a change of the primary applicant on a check page, and the application
    /// (CompList id ApplicationComponentId) is stored with it.
    /// </summary>
    public class CDRChangeApplicantsAppletBase : ChildVisualApplet
    {
        /// <summary>The result code of a step that waits for the user's confirmation.</summary>
        protected const long WaitingForConfirmation = 2290971L;

        /// <summary>The confirmation page opened last (empty when none).</summary>
        protected string _ChangeApplicantURL
        {
            // A null state value reads as an empty string, so callers can compare it without a
            // null check.
            get { return GetStateValue<string>("ChangeApplicantURL") ?? ""; }
            set { SaveStateValue("ChangeApplicantURL", value); }
        }

        protected string ApplicationComponentId
        {
            get { return GetStateValue<string>("ApplicationComponentId"); }
            set { SaveStateValue("ApplicationComponentId", value); }
        }

        protected string ApplicantComponentId
        {
            get { return GetStateValue<string>("ApplicantComponentId"); }
            set { SaveStateValue("ApplicantComponentId", value); }
        }

        protected CDRApplicantChangeAction ApplicantChangeAction
        {
            get { return GetStateValue<CDRApplicantChangeAction>("ApplicantChangeAction"); }
            set { SaveStateValue("ApplicantChangeAction", value); }
        }

        /// <summary>How the billing account's balance moves to a new account holder.</summary>
        protected BillingAccountChangeTransferType ChangeAccountTransferType
        {
            get { return GetStateValue<BillingAccountChangeTransferType>("ChangeAccountTransferType"); }
            set { SaveStateValue("ChangeAccountTransferType", value); }
        }

        /// <summary>Called with the applicants before the applicant is saved (the parent keeps a copy).</summary>
        protected EventDelegate SetParentValues { get; set; }

        /// <summary>
        /// The billing steps (approval, the responsible account holder's check boxes) all depend on
        /// this one licence name.
        /// </summary>
        protected bool HasCDRBillingLicense
        {
            get { return CurrentUser.HasPurchasedServerLicense("CDR Billing"); }
        }

        /// <summary>
        /// Looked up in CompList on every read, so this returns whatever object is registered under
        /// the id at that moment (see ChangeAccountAndUpdate). It is null when nothing is
        /// registered or the object is of another type.
        /// </summary>
        protected ICommonApplication ChangedApplication
        {
            get { return CompList.GetByID(ApplicationComponentId) as ICommonApplication; }
        }

        protected ICommonApplicant ChangedApplicant
        {
            get { return CompList.GetByID(ApplicantComponentId) as ICommonApplicant; }
        }

        #region Hooks of the applets
        /// <summary>The user chose the change's action (add, replace, remove).</summary>
        public virtual void OnChangeAction()
        {
        }

        public virtual Result OnCheckApplicantOk()
        {
            return CheckApplicantOkHandler();
        }

        public virtual Result OnCheckApplicantCancel()
        {
            return OnCheckApplicantCancel(ChangedApplicant);
        }

        /// <summary>Checks the applicant against the application's applicants; opens the confirmation page where one is needed.</summary>
        protected virtual Result CheckBeforeAddOrUpdate()
        {
            return ValidateApplicant(ChangedApplication, ChangedApplicant);
        }

        /// <summary>The billing account of the application changes with its account holder: the stand-in has no billing.</summary>
        public virtual Result ChangeAccount()
        {
            return Result.Success;
        }
        #endregion

        #region Confirmation pages
        /// <summary>
        /// The ChangesApplicant code of CDRUtils.ValidateApplicants is not listed here, so it gets
        /// the default title.
        /// </summary>
        protected string GetConfirmApplicantChangeWindowTitle(long code)
        {
            switch (code)
            {
                case CDRUtils.ReplacesPrimaryApplicant:
                    return "Change Primary Applicant";
                case CDRUtils.ReplacesRespAccountHolder:
                    return "Change Responsible Account Holder";
                default:
                    return "Change Applicant";
            }
        }

        /// <summary>OK on the confirmation page: the applicant is taken, and the applet saves it
        /// (OnApplicantInfoSave, from a confirmation page) when the page has closed.</summary>
        protected Result CheckApplicantOkHandler()
        {
            // The applicant goes into the application before the page closes. On a failure the
            // page is not closed and the failure is returned.
            Result result = OnCheckApplicantOk(ChangedApplication, ChangedApplicant, ChangedApplication.CommonApplicationType.AccountType);
            return result.IsSuccess ? CloseModalView("OnApplicantInfoSave", true, false) : result;
        }

        protected Result OnCheckApplicantOk(ICommonApplication application, ICommonApplicant applicant, short accountType)
        {
            return AddOrUpdateContactLinkInformation();
        }

        protected Result OnCheckApplicantCancel(ICommonApplicant applicant)
        {
            return CloseAndCancel();
        }

        /// <summary>Yes: the applicant becomes the primary one, the others are not primary any more;
        /// saved as after OK on the confirmation page.</summary>
        protected Result PrimaryCheckYesClickHandler()
        {
            Result result = OnPrimaryCheckYesClick(ChangedApplication, ChangedApplicant);
            return result.IsSuccess ? CloseModalView("OnApplicantInfoSave", true, false) : result;
        }

        protected Result OnPrimaryCheckYesClick(ICommonApplication application, ICommonApplicant applicant)
        {
            // The other applicants are cleared first and the applicant is set after the loop. This
            // way it ends primary even when CompareApplicant matches it with itself.
            foreach (ICommonApplicant other in application.ContactLinks)
                if (!other.CompareApplicant(applicant))
                    other.IsPrimary = false;
            applicant.IsPrimary = true;
            return AddOrUpdateContactLinkInformation();
        }

        protected Result OnPrimaryCheckNoClick(ICommonApplicant applicant)
        {
            // No only drops the flag; nothing is stored until a later save.
            applicant.IsPrimary = false;
            return Result.Success;
        }

        /// <summary>Yes: the applicant becomes the responsible account holder, the others are not any
        /// more; saved as after OK on the confirmation page.</summary>
        protected Result RespAccountCheckYesClickHandler()
        {
            Result result = OnRespAccountCheckYesClick(ChangedApplication, ChangedApplicant, ChangedApplication.CommonApplicationType.AccountType);
            return result.IsSuccess ? CloseModalView("OnApplicantInfoSave", true, false) : result;
        }

        protected Result OnRespAccountCheckYesClick(ICommonApplication application, ICommonApplicant applicant, short accountType)
        {
            // Same order as the primary case: the others are cleared, then the applicant is set.
            foreach (ICommonApplicant other in application.ContactLinks)
                if (!other.CompareApplicant(applicant))
                    other.IsRespAccountHolder = false;
            applicant.IsRespAccountHolder = true;
            return AddOrUpdateContactLinkInformation();
        }

        protected Result OnRespAccountCheckNoClick(ICommonApplicant applicant)
        {
            applicant.IsRespAccountHolder = false;
            return Result.Success;
        }

        /// <summary>Drops the change: closes the confirmation page, back to the applicant's dialog.</summary>
        protected Result CloseAndCancel()
        {
            return CloseModalView();
        }
        #endregion

        #region Saving
        /// <summary>Checks the applicant against the rules of the application type (CDRUtils.ValidateApplicants);
        /// where the constraint of the application's milestone makes its applicants display-only
        /// (BlockAll, ReadOnlyAll) no applicant may change.</summary>
        protected Result ValidateApplicant(ICommonApplication application, ICommonApplicant applicant)
        {
            // The constraint is checked first, so a display-only application fails with an error
            // and never reaches the confirmation codes.
            Result result = CheckApplicantsMayChange(application);
            return result.IsSuccess ? CDRUtils.ValidateApplicants(application, application.CommonApplicationType, applicant, ApplicantChangeAction) : result;
        }

        private static Result CheckApplicantsMayChange(ICommonApplication application)
        {
            CDRConstraintsEnum setting = application.GetConstraintSetting(CDRConstraintControlEnum.Applicants);
            if (setting == CDRConstraintsEnum.BlockAll || setting == CDRConstraintsEnum.ReadOnlyAll)
                return new Result(1, ResultSeverity.Error, "The constraints do not allow the applicants of this application to change.");
            return Result.Success;
        }

        /// <summary>Checks the contact entered in the contact applet, and takes it into the path the applet is bound to.</summary>
        protected Result ValidateContact()
        {
            // Keys are written into the bound paths only when every child applet is valid; on a
            // failure nothing is written.
            Result result = ValidateChildApplets();
            if (result.IsSuccess)
                foreach (VisualDelegate child in ChildDelegates)
                    if (child.Bind != null)
                        SetComponentProperty(child.Bind, GetDelegateProperty(child, "PrimaryKey"));
            return result;
        }

        protected string GetValidationMessage(ICommonApplication application, Result result)
        {
            return result.Description;
        }

        /// <summary>Puts the applicant among the application's applicants (a new one added, a known one
        /// replaced), lets the parent keep the applicants, and closes with the values the parent reads.</summary>
        protected Result ApplicantEditSave(bool edit)
        {
            // The parent's hook runs after the applicant is in ContactLinks, so the parent's copy
            // includes it. If either step fails, the dialog is not closed.
            Result result = AddOrUpdateContactLinkInformation();
            if (result.IsSuccess && SetParentValues != null)
                result += SetParentValues();
            return result.IsSuccess ? CloseModalView("ApplicantEditSave", true) : result;
        }

        /// <summary>Adds the applicant to the application's applicants, or replaces the one of its key;
        /// a primary applicant takes over from the one before.</summary>
        protected Result AddOrUpdateContactLinkInformation()
        {
            ICommonApplication application = ChangedApplication;
            ICommonApplicant applicant = ChangedApplicant;
            if (application == null || applicant == null)
                return new Result(1, ResultSeverity.Error, "No application or applicant.");
            // Clearing happens before the lookup and compares only by reference. So another object
            // with the same key is cleared here, then receives the applicant's values through
            // CopyFrom.
            if (applicant.IsPrimary)
                foreach (ICommonApplicant other in application.ContactLinks)
                    if (!ReferenceEquals(other, applicant))
                        other.IsPrimary = false;
            ICommonApplicant known = null;
            // A link matches by reference or by an equal key above 1, and the first match wins.
            // Keys of 1 or less never match another object, so two applicants with such keys are
            // both kept as separate links.
            foreach (ICommonApplicant link in application.ContactLinks)
                if (known == null && (ReferenceEquals(link, applicant)
                    || (link.PrimaryKey > 1 && link.PrimaryKey == applicant.PrimaryKey)))
                    known = link;
            if (known == null)
            {
                // A new link is pointed at its application before it is added.
                applicant.CommonApplication = application;
                return application.ContactLinks.Add(applicant);
            }
            // A match that is the same object needs no copy.
            return ReferenceEquals(known, applicant) ? Result.Success : ((Component)known).CopyFrom(applicant);
        }

        /// <summary>Stores the application with the applicant (its billing account follows only with billing, which the stand-in has not).</summary>
        protected Result ChangeAccountAndUpdate(ICommonApplication application, ICommonApplicant applicant)
        {
            // Registering under the ids must come before AddOrUpdateContactLinkInformation, which
            // reads ChangedApplication and ChangedApplicant from CompList.
            CompList.Add(applicant, ApplicantComponentId);
            CompList.Add(application, ApplicationComponentId);
            Result result = AddOrUpdateContactLinkInformation();
            // The application is stored only when the link step succeeded.
            return result.IsSuccess ? result + ((Component)application).Update() : result;
        }

        protected Result UpdateAccountKey(ICommonApplication application)
        {
            return ((Component)application).Update();
        }

        /// <summary>Whether moving the billing account needs a supervisor's approval (only with billing).</summary>
        protected bool TransferRequiresApproval()
        {
            // Without the billing licence, or with transfer type None, no approval is ever
            // required.
            return HasCDRBillingLicense && ChangeAccountTransferType != BillingAccountChangeTransferType.None;
        }

        /// <summary>Whether any of the applications needs an approval for the change (only with billing: code WaitingForConfirmation).</summary>
        protected Result IsApprovalNeeded<T>(ICommonApplicant applicant, ArrayList applicationKeys, CDRApplicantChangeAction action) where T : ICommonApplication
        {
            // The answer is a success whose code is WaitingForConfirmation, so callers must test
            // the code, not IsSuccess.
            if (!HasCDRBillingLicense || !applicant.IsRespAccountHolder)
                return Result.Success;
            return new Result(WaitingForConfirmation, ResultSeverity.Success, "The billing account changes.");
        }

        /// <summary>Removes the applicant (the contact entered) from each application; the ones that
        /// refuse (not an applicant there, or display-only) go to the failed list.</summary>
        protected Result RemoveApplicants<T>(ICommonApplicant applicant, ArrayList applicationKeys, IComponentCollection failed) where T : ICommonApplication
        {
            Result result = ValidateContact();
            if (!result.IsSuccess)
                return result;
            foreach (object key in applicationKeys)
            {
                ICommonApplication application = NewComponent<T>();
                application.PrimaryKey = key;
                ICommonApplicant link = null;
                if (application.LoadByKey().IsSuccess)
                    foreach (ICommonApplicant other in application.ContactLinks)
                        if (link == null && other.CompareApplicant(applicant))
                            link = other;
                // A missing link fails before the constraint check, so RemoveByKey below never
                // gets a null link.
                Result removed = link == null ? new Result(1, ResultSeverity.Error, "Not an applicant.") : CheckApplicantsMayChange(application);
                if (removed.IsSuccess)
                    removed += application.ContactLinks.RemoveByKey(link.PrimaryKey);
                if (removed.IsSuccess)
                    removed += ((Component)application).Update();
                // A failed application goes to the list, but its failure is not added to the
                // overall result. The call as a whole fails only when ValidateContact does.
                if (!removed.IsSuccess)
                    failed.Add(application);
                result += removed.IsSuccess ? removed : Result.Success;
            }
            return result;
        }

        /// <summary>Deletes the applicants of the rows deleted (else selected) in the grid: takes them
        /// out of the collection and stores the application without them.</summary>
        protected Result DeleteApplicants<T>(T applicants, string gridId) where T : IComponentCollection
        {
            GridState state = GetControlValue(gridId) as GridState;
            // Rows deleted in the grid take precedence; the selection is used only when no row was
            // deleted.
            ArrayList keys = state == null ? new ArrayList()
                : state.DeletedKeys.Count > 0 ? state.DeletedKeys : SelectedKeys(state);
            // An empty list, which is also what a grid without state gives, stops here before
            // state is used.
            if (keys.Count == 0)
                return new Result(1, ResultSeverity.Fatal, "Select a row from the grid.");
            foreach (object key in keys)
                applicants.RemoveByKey(Converter.CastToInt(key));
            // Cleared so the same deleted rows are not removed again on the next call.
            state.DeletedKeys.Clear();
            // Both the store update and the grid refresh run, and their results are combined.
            return ((Component)ChangedApplication).Update() + state.Refresh(false);
        }

        private static ArrayList SelectedKeys(GridState state)
        {
            ArrayList keys = new ArrayList();
            foreach (GridState.GridRow row in state.SelectedRows)
                keys.Add(row.Key);
            return keys;
        }

        /// <summary>Shows or hides the check boxes of the responsible account holder by the application type.</summary>
        protected Result SetRespAccountHolderCheckBoxProperties(ICommonApplicationType type, string checkBoxId)
        {
            return ApplicantGridColumns.ShowCheckBox(type, null, checkBoxId, HasCDRBillingLicense, Page.AddCommand);
        }

        protected Result SetRespAccountHolderCheckBoxProperties(ICommonApplicationType type, ICommonApplicant applicant, string checkBoxId, bool hasTypeChanged)
        {
            return ApplicantGridColumns.ShowCheckBox(type, applicant, checkBoxId, HasCDRBillingLicense, Page.AddCommand);
        }

        protected Result ShowHideRespAccountHolderGridColumn(object grid, ICommonApplicationType type, string primaryColumnId, string respAccountHolderColumnId)
        {
            return ApplicantGridColumns.Show(grid, type, primaryColumnId, respAccountHolderColumnId, Page.AddCommand);
        }
        #endregion

        #region Page history
        protected void AddCurrentPage(string stateName, string page)
        {
            // A missing state, or one that is not a Stack, starts a new history.
            Stack pages = GetStateValue(stateName) as Stack ?? new Stack();
            pages.Push(page);
            SaveStateValue(stateName, pages);
        }

        protected string GetCurrentPage(string stateName)
        {
            Stack pages = GetStateValue(stateName) as Stack;
            return pages == null || pages.Count == 0 ? "" : (string)pages.Peek();
        }

        /// <summary>Leaves the current page: the one before it.</summary>
        protected string GetPreviousPage(string stateName)
        {
            // Example: after pushing "A" then "B", this pops "B" and returns "A". With one page
            // left it pops that page and returns "", leaving the history empty.
            Stack pages = GetStateValue(stateName) as Stack;
            if (pages == null || pages.Count == 0)
                return "";
            pages.Pop();
            return pages.Count == 0 ? "" : (string)pages.Peek();
        }
        #endregion
    }
}
