/*
 * Drives a modal dialog that adds a new applicant to a use application or edits a copy of an
 * existing one. The InitView overloads put the applicant under "Applicant" and the application
 * under m_USE in CompList, and then open the dialog. InitialLoad and every button handler read
 * those two components back by the same ids. Per-dialog values such as Edit, CurrentPage,
 * CapacityCode and LastContactKey live in applet state and are cleared together in
 * CleanUpStateSettings. Saving validates the page and may first open a confirmation window; that
 * window's Yes/No handlers then finish or cancel the change.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;
using Welririx.CDR;
using Welririx.CDR.Client;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Resources;
using System.Text.RegularExpressions;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Summary description for UseApplicantEditApplet
	/// </summary>
	public class UseApplicantEditApplet : CDRChangeApplicantsAppletBase
	{
        //
        // constants
        //

        private const string m_PRIMARY = "Primary";
        /// <summary>
        /// Used both as the CompList id of the application and as ApplicationComponentId, so the
        /// base class looks up the same component that the InitView overloads store.
        /// </summary>
        private const string m_USE = "UseApplication";
        private const string m_EDIT = "Edit";
        private const string m_LASTCONTACTKEY = "LastContactKey";
        private const string m_CAPACITY = "Capacity";
        private const string PrimaryApplicantCBCtrlId = "PrimaryApplCheckBox";
        private const string RespAccountHolderCBCtrlId = "RespAccountHolderCheckBox";

		/// <summary>
		/// Holds PageUrl while the edit page shows, and "PrimaryCheck" once OnUseApplicantEditSave
		/// opens a confirmation window. InitialLoad checks this value to decide whether to add the
		/// contact child applet.
		/// </summary>
		protected string CurrentPage
		{
			get{ return (string) GetStateValue("CurrentPage"); }
			set{ SaveStateValue("CurrentPage", value); }
		}

        protected string CapacityCode
        {
            get { return (string)GetStateValue(m_CAPACITY); }
            set { SaveStateValue(m_CAPACITY, value); }
        }

        /// <summary>
        /// The state value is unboxed straight to int, so it must already hold an int when read.
        /// SetDefaultValues stores 1.
        /// </summary>
        protected int LastContactKey
        {
            get { return (int)GetStateValue(m_LASTCONTACTKEY); }
            set { SaveStateValue(m_LASTCONTACTKEY, value); }

        }

        /// <summary>
        /// For example, a PagePath of "/Apps/Use" gives "/Apps/Use/UseApplicantEdit.aspx".
        /// </summary>
        protected override string PageUrl
        {
            get { return PagePath  + "/UseApplicantEdit.aspx"; }
        }

        /// <summary>
        /// True when the edit InitView overload ran, false for add mode. It is passed to
        /// ApplicantEditSave and, in SaveApplicant, decides whether the applicant is appended to
        /// the collection.
        /// </summary>
        protected bool Edit 
        {
            get { return (bool)GetStateValue(m_EDIT); }
            set { SaveStateValue(m_EDIT, value); }
        }

        /// <summary>
        /// The base check needs the account type of the application's type. Only on success is the
        /// dialog closed with "ApplicantEditSave" and true; a failure result is returned and the
        /// dialog stays open.
        /// </summary>
        public override Result OnCheckApplicantOk()
        {
            Result result = Result.Success;
            ICommonApplication application = CompList.GetById<ICommonApplication>(m_USE);
            ICommonApplicant applicant = CompList.GetById<ICommonApplicant>("Applicant");
            result = OnCheckApplicantOk(application, applicant, application.CommonApplicationType.AccountType);            
            if (result.IsSuccess)
            {
                result = CloseModalView("ApplicantEditSave", true);
            }
            return result;
        }

        /// <summary>
        /// Hands the current "Applicant" component to the base cancel handler.
        /// </summary>
        public override Result OnCheckApplicantCancel()
        {
            return OnCheckApplicantCancel(CompList.GetById<ICommonApplicant>("Applicant"));
        }

        /// <summary>
        /// Clears this applet's own keys before the base clean-up, so the next dialog starts from
        /// SetDefaultValues rather than stale values.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            ClearStateValue(m_EDIT);
            ClearStateValue(m_LASTCONTACTKEY);
            ClearStateValue(m_CAPACITY);
            ClearStateValue("CurrentPage");
            base.CleanUpStateSettings();
        }

        /// <summary>
        /// Defaults to add mode. The two component ids must match the keys used in CompList.Add, or
        /// the base class would not find the components.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Edit  = false;
            LastContactKey = 1;
            CapacityCode = "";
            ApplicationComponentId = m_USE;
            ApplicantComponentId = "Applicant";
            return base.SetDefaultValues();
        }

        /// <summary>
        /// Stores the caller's delegate in SetParentValues before opening the dialog in edit mode.
        /// </summary>
        public Result InitView(IApplicant oApplicant, IUseApplication useApplication, EventDelegate SetValues)
        {
            SetParentValues = SetValues;
            return InitView(oApplicant, useApplication);
        }

        /// <summary>
        /// Edit mode: sets ChangeApplicant as the action and builds a fresh Applicant component
        /// filled by CopyFrom. The dialog therefore works on that new component, not on oApplicant
        /// itself.
        /// </summary>
        public Result InitView(IApplicant oApplicant, IUseApplication oUse)
        {
            Result result = Result.Success;
            Edit  = true;
            ApplicantChangeAction = CDRApplicantChangeAction.ChangeApplicant;
            IApplicant applicant = (IApplicant) NewComponent("Welririx.CDR.Use.Applicant");
            applicant.CopyFrom(oApplicant);
            applicant.UseApplication = oUse;
            CompList.Add("Applicant", applicant);
            CompList.Add(m_USE, oUse);                        
            result = InitView();
            return result;
        }

        /// <summary>
        /// Stores the caller's delegate in SetParentValues before opening the dialog in add mode.
        /// </summary>
        public Result InitView(IUseApplication useApplication, EventDelegate SetValues)
        {
            SetParentValues = SetValues;
            return InitView(useApplication);
        }

        /// <summary>
        /// Add mode: the new applicant starts with key 0 and the primary applicant type, and the
        /// action is AddApplicant.
        /// </summary>
        public Result InitView(IUseApplication oUse)
        {
            Result result = Result.Success;
            Edit = false;
            IApplicant applicant = (IApplicant)NewComponent("Welririx.CDR.Use.Applicant");
            applicant.UseApplication = oUse;
            ApplicantChangeAction = CDRApplicantChangeAction.AddApplicant;
            applicant.ApplicantKey = 0;
            applicant.ApplicantType = UseApplicantType.UseApplicantPrimary;
            CompList.Add("Applicant", applicant);
            CompList.Add(m_USE, oUse);

            result = InitView();
            return result;
        }

        /// <summary>
        /// Every InitView path ends here; the dialog opens as an 800 by 636 modal window titled
        /// "Applicant".
        /// </summary>
        public override Result InitView()
        {
            CurrentPage = PageUrl;
            return OpenModalWindow(PageUrl, 800, 636, "Applicant");
        }

        /// <summary>
        /// Sets up the account-holder check box from the application type, or records an error
        /// result when the application component is missing.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            ICommonApplication application = CompList.GetById<ICommonApplication>(m_USE);
            if (application != null)
            {
                result = SetRespAccountHolderCheckBoxProperties(application.CommonApplicationType, RespAccountHolderCBCtrlId);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "UseApplication component is null in InitialLoad()");
            }
            // Confirmation pages reuse this applet but must not get the contact editor, so the
            // child applet is added only while the edit page is current.
            if (CurrentPage != "PrimaryCheck" && CurrentPage != "AccountCheck")
            {
                IApplicant applicant = (IApplicant)CompList.GetByID("Applicant");
                if (applicant !=null)
                {
                    // Marks the applicant as the account-responsible holder before the contact
                    // applet loads.
                    applicant.CommonApplication.CommonApplicationType.RespAccountHolder = CDRRespAccountHolder.Applicant; 
                    string appletName = "Welririx.Resources.ContactControlApplet"; 
                    string contactKeyCompIdName = "Applicant.Contact.ContactKey"; 

                    // Adds the contact control child applet into "uccApplicantSwap", bound to the
                    // path "Applicant.Contact.ContactKey" so that the chosen contact writes into
                    // the applicant component.
                    result = AddChildAppletEx(null, appletName, "uccApplicantSwap", contactKeyCompIdName, true, false);
                }
            }
            result += base.InitialLoad();
            // Removes the "---" entry from the applicant type drop-down.
            result += Page.AddCommand(new CmdRemoveDropDownSelection(GetDecoratedName("ddbApplicantType"), "---"));

            return result;
        }

        /// <summary>
        /// Renumbers every applicant in collection order, starting from 2. For three applicants the
        /// keys become 2, 3 and 4, and any earlier keys are overwritten.
        /// </summary>
        private void MakeKey(IApplicantCollection applicants)
        {
            int key = 1;
            foreach (IApplicant applicant in applicants)
            {
                key++;
                applicant.ApplicantKey = key;
            }
        }

        /// <summary>
        /// The "No" answer on the primary-applicant confirmation. After the base handler succeeds,
        /// the dialog is closed and cancelled; any exception becomes an error Result with code -1.
        /// </summary>
        public Result OnPrimaryCheckNoClick()
        {
            Result result = Result.Success;
            try
            {
                result = OnPrimaryCheckNoClick(CompList.GetById<ICommonApplicant>("Applicant"));
                if (result.IsSuccess)
                {
                    result = CloseAndCancel();
                }
            }
            catch (System.Exception ex)
            { 
                result = new Result(-1L, ResultSeverity.Error, ex);
            }
            return result;
        }

        /// <summary>
        /// The "Yes" answer on the primary-applicant confirmation. After the base handler succeeds,
        /// the dialog closes through "ApplicantEditSave" with true; exceptions become an error
        /// Result with code -1.
        /// </summary>
        public Result OnPrimaryCheckYesClick()
        {
            Result result = Result.Success;
            try
            {
                ICommonApplication application = CompList.GetById<ICommonApplication>(m_USE);
                ICommonApplicant applicant = CompList.GetById<ICommonApplicant>("Applicant");

                result = OnPrimaryCheckYesClick(application, applicant);
                
                if (result.IsSuccess)
                {
                    result = CloseModalView("ApplicantEditSave", true);
                }
            }
            catch (System.Exception ex)
            { 
                result = new Result(-1L, ResultSeverity.Error, ex);
            }
            return result;
        }

        /// <summary>
        /// The "Yes" answer on the account-holder confirmation. Unlike the other answer handlers,
        /// it has no try/catch and closes with false.
        /// </summary>
        public Result OnRespAccountCheckYesClick()
        {
            Result result = Result.Success;
            ICommonApplication application = CompList.GetById<ICommonApplication>(m_USE);
            ICommonApplicant applicant = CompList.GetById<ICommonApplicant>("Applicant");

            result = OnRespAccountCheckYesClick(application, applicant, application.CommonApplicationType.AccountType);

            if (result.IsSuccess)
            {
                result = CloseModalView("ApplicantEditSave", false);
            }
            return result;
        }

        /// <summary>
        /// The "No" answer on the account-holder confirmation: closes and cancels on success, and
        /// wraps exceptions in a code -1 error.
        /// </summary>
        public Result OnRespAccountCheckNoClick()
        {
            Result result = Result.Success;
            try
            {
                result = OnRespAccountCheckNoClick(CompList.GetById<ICommonApplicant>("Applicant"));
                if (result.IsSuccess)
                {
                    result = CloseAndCancel();
                }
            }
            catch (System.Exception ex)
            { 
                result = new Result(-1L, ResultSeverity.Error, ex);
            }
            return result;
        }

        /// <summary>
        /// Returns true only when the edited applicant is primary and the application already holds
        /// a primary applicant; otherwise, or if either component is missing, it returns false.
        /// Auto paging is turned off on the collection before it is enumerated.
        /// </summary>
        private bool NeedConfirmation()
        {
            bool needConfirmation = false;
            IApplicant edit  = (IApplicant)CompList.GetByID("Applicant");
            IUseApplication app = (IUseApplication)CompList.GetByID(m_USE);
            if (app != null)
            {
                if(edit != null)
                    if (edit.IsPrimaryApplicant)
                    {
                        app.Applicants.DisableAutoPage();
                        foreach (IApplicant applicant in app.Applicants)
                        {
                            if (applicant.IsPrimaryApplicant == true)
                            {
                                needConfirmation = true;
                                break;
                            }
                        }
                    }
            }
            return needConfirmation;
        }

        public Result OnUseApplicantEditSave()
        {
            Result result = Result.Success;
            ICommonApplicant edit = CompList.GetById<ICommonApplicant>("Applicant");           
           
            ICommonApplication application = CompList.GetById<ICommonApplication>(m_USE);
            
            // Reset here so that a non-empty value below means one of the confirmation cases
            // matched on this call.
            _ChangeApplicantURL = string.Empty;
            
            // When page validation fails, Success is returned and nothing is saved.
            if (ValidatePageControls())
            {
                result = ValidateChildApplets();
                // A warning from the child applets also stops the save, returning warning code
                // 2290971.
                if (!result.IsSuccess || result.Severity == ResultSeverity.Warning)
                {
                    return new Result(2290971L, ResultSeverity.Warning, "ValidateChildApplet failed");
                }

                // When the contact key is 1 or less, nothing is validated or saved, and the
                // Success result is returned.
                if (result.IsSuccess && edit.Contact.ContactKey > 1 )
                {
                    if ( result.Code != 1274994L )
                    {
                        result = CDRUtils.ValidateApplicants(application, application.CommonApplicationType, edit, ApplicantChangeAction);
                        if (result.IsSuccess)
                        {
                            string windowTitle = string.Empty;
                            // The success code from ValidateApplicants picks which confirmation
                            // page to show. Any other code leaves the URL empty and goes straight
                            // to saving.
                            switch (result.Code)
                            {
                                case 2290983L:
                                    {
                                        //Confirm Applicant replacement.  Ex: This action will replace the primary applicant for the permit.        
                                        _ChangeApplicantURL = PagePath + "/UsePrimaryCheck.aspx";
                                        windowTitle = GetConfirmApplicantChangeWindowTitle(2290983L);
                                        break;
                                    }
                                case 2290982L:
                                    {
                                        //Confirm Applicant replacement.  Ex: This action will replace the account-responsible applicant for this permit.
                                        _ChangeApplicantURL = Regex.Replace(PagePath, "([^/]+)$", "CDRCommonApplet/RespAccountHolderCheck.aspx");
                                        windowTitle = GetConfirmApplicantChangeWindowTitle(2290982L);
                                        break;
                                    }
                                case 2290981L:
                                    {
                                        //Confirm Applicant change.  Ex: This action will change the applicant for this permit.
                                        _ChangeApplicantURL = Regex.Replace(PagePath, "([^/]+)$", "CDRCommonApplet/ChangeApplicantCheck.aspx"); 
                                        windowTitle = GetConfirmApplicantChangeWindowTitle(2290981L);
                                        break;
                                    }
                            }
                            if (_ChangeApplicantURL.Length > 0)
                            {
                                // Lets the confirmation page's InitialLoad skip adding the contact
                                // applet.
                                CurrentPage = "PrimaryCheck";

                                // A 600 by 236 modal window is opened with the title picked for
                                // the matched case.
                                result = OpenModalWindow(_ChangeApplicantURL, 600, 236, windowTitle);

                                if (result.IsSuccess)
                                    result = new Result(2290971L, ResultSeverity.Warning, "Displaying Change Applicant confirmation message box for EditApplicants.");
                            }
                            // Saves immediately only when no confirmation window was opened. The
                            // 2290971 warning means the save waits for the confirmation page's Yes
                            // handler.
                            if (result.IsSuccess && result.Code != 2290971L)
                                result = ApplicantEditSave();
                        }                        
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Saves in add or edit mode according to the stored Edit flag.
        /// </summary>
        public Result ApplicantEditSave()
        {
            return ApplicantEditSave(Edit);
        }
        
        /// <summary>
        /// Closes the dialog through the parameterless CloseModalView and returns its result.
        /// </summary>
        public Result OnApplicantModalClose()
		{
			Result result = Result.Success;
			
            result = CloseModalView();
			
			return result;
        }

        /// <summary>
        /// Only the UseApplicantInsurance type sets IsLicensed to true on the contact applet; every
        /// other type sets it to false. Nothing happens when the contact applet or the applicant is
        /// missing.
        /// </summary>
        public Result OnSelectApplicantType()
        {
            Result result = Result.Success;
            bool isLicensed = false;

            IApplicant edit  = (IApplicant)CompList.GetByID("Applicant");
            VisualDelegate contactAppletDelegate = FindChild("Welririx.Resources.ContactControlApplet");
            if (contactAppletDelegate != null  && edit != null)
            {
                if(edit.ApplicantType == UseApplicantType.UseApplicantInsurance)
                    isLicensed = true;

                //  Set the LicensingBrowser delegate's IsLicensed property to the above value
                SetDelegateProperty(contactAppletDelegate, "IsLicensed", isLicensed);
            }
            return result;
        }

        /// <summary>
        /// In add mode the applicant is appended first; edit mode skips the Add. If the add fails,
        /// keys are not renumbered and the window stays open.
        /// </summary>
        private Result SaveApplicant(IUseApplication application, IApplicant applicant)
        {                        
            Result result = Result.Success;
            
            if (!Edit)
            {
                result = application.Applicants.Add(applicant);
            }
            if (result.IsSuccess)
            {
                //  Create primary key values
                MakeKey(application.Applicants);

                //  Close the window with an OK response.  This will execute the Ok delegate
                //  in the calling window, setting all values and performing whatever logic
                //  is desired
                result += CloseModalView(true, false);
            }
            return result;
        }
	}
}
