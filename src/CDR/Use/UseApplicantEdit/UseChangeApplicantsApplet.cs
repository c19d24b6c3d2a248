/*
 * Drives the web pages for changing the applicants of a use application, either on one application
 * or as the same change across a list of applications. The pages share work through CompList
 * components kept under fixed ids (the application, the applicant, a supervisor approval and a
 * failed-applications collection) and through state values: a PageNav stack of page names,
 * ChangeMode ("Single" or "Multiple"), MultiKeys, CurrentSwap, Finish and ChangeType. An InitView
 * overload loads state and opens the first page, and InitialLoad then sets up whichever page is on
 * top of PageNav. A save checks the page and the contact, may stop to open a confirmation or
 * account-change page, and otherwise writes the applicant and closes the modal with
 * OnApplicantGridReload as callback. A multi-application change runs once per key, collects the
 * applications that fail and shows them on their own page. A billing account change passes through
 * supervisor approval, then a confirmation box, then a named transaction.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;

using Welririx.Core;
using Welririx.Core.Config;
using Welririx.Core.Serializing;
using Welririx.UI.Web;
using Welririx.UI.Web.Data;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.RenderControl;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.AccessControl;
using Welririx.Resources;
using Welririx.CDR;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Description of UseChangeApplicantsApplet.cs
    /// This applet add/update/delete applicants.
    /// </summary>
    public class UseChangeApplicantsApplet : CDRChangeApplicantsAppletBase
    {
		#region declaration

        /// <summary>
        /// CompList id of the use application component. SetDefaultValues also assigns it to
        /// ApplicationComponentId, so the application is always looked up by this one id.
        /// </summary>
        private const string m_APUSE = "UseApplication";
		/// <summary>
		/// State key of the page navigation Stack. AddCurrentPage pushes page names onto it, and
		/// GetCurrentPage and GetPreviousPage read it back, so InitialLoad and the Previous
		/// handlers depend on it.
		/// </summary>
		private const string PageNav = "PageNav";
        /// <summary>
        /// Raw control id of the responsible-account-holder checkbox. It is passed through
        /// GetDecoratedName before SetControlAttribute addresses it on the page.
        /// </summary>
        private const string RespAccountHolderCBCtrlId = "RespAccountHolderCheckBox";
        /// <summary>
        /// Grid column ids handed to ShowHideRespAccountHolderGridColumn, which InitialLoad calls
        /// only when the billing license is present.
        /// </summary>
        private const string PrimaryApplicantGridColumnId = "gcPrimaryApplicant";
        private const string RespAcctHolderGridColumnId = "gcRespAccountHolder";
		#endregion

		#region State Cleanup

		/// <summary>
		/// This method cleans up State Values. This method should be called when this
		/// applet should reset page navigation stacks, etc.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();	// Should be at the top always

			//Clean up State Values
            ClearStateValue("Finish");
            // Each key cleared here is written elsewhere in this class. Clearing them means a new
            // use of the applet does not start from the previous mode, swap page, parent page or
            // multi-key list.
            ClearStateValue("CurrentSwap");
            ClearStateValue("UpdatingContractor");
            ClearStateValue("parentPage");
			ClearStateValue(PageNav);

            ClearStateValue("MultiKeys");
            ClearStateValue("ChangeMode");
            ClearStateValue("ChangeType");
		}

		#endregion



		#region Applet Events Handling

		/// <summary>
		/// Runs the base defaults first, then points the component ids at this applet's components
		/// and seeds an empty navigation stack. The use application component is added without a
		/// check. The applicant, supervisor approval and failed-applications components are created
		/// only when CompList lacks their id, and are added only if creation returned an object. An
		/// exception opens an error box, and the result from the base call is still returned.
		/// </summary>
		protected override Result SetDefaultValues()
		{
            Result result = Result.Success;

			try
			{
				result = base.SetDefaultValues();

                this.ApplicationComponentId = m_APUSE;
                this.ApplicantComponentId = "Applicant";

				// A fresh, empty stack replaces any earlier navigation history. Later
				// AddCurrentPage calls therefore start from nothing.
				Stack oPageNav = new Stack();
				if (oPageNav != null)
				{
					SaveStateValue(PageNav, oPageNav);
				}

                SaveStateValue("UpdatingContractor", "");

                // Created through NewComponent with the full class name and the current user, then
                // registered under m_APUSE.
                CompList.Add(NewComponent("Welririx.CDR.Use.UseApplication", Context.CurrentUser), m_APUSE);

                if (CompList.GetByID("Applicant") == null)
                {
                    IApplicant oApplicant = (IApplicant)ServerApplication.NewComponent("Welririx.CDR.Use.Applicant", null, CurrentUser);
                    if (oApplicant != null)
                    {
                        CompList.Add(oApplicant, "Applicant");
                    }
                }

                if (CompList.GetByID("SupervisorApproval") == null)
                {
                  ISupervisorApproval oSupervisorApproval = (ISupervisorApproval)ServerApplication.NewComponent("Welririx.CDR.Use.SupervisorApproval", null, CurrentUser);
                  if (oSupervisorApproval != null)
                  {
                      CompList.Add(oSupervisorApproval, "SupervisorApproval");
                  }
                }

                // Collects applications that fail during a multi-application change.
                // OnChangeMultipleApplicants also recreates it if it is missing, or empties it if
                // it exists.
                if (CompList.GetByID("FailedApplications") == null)
                {
                    IUseApplicationCollection oFailedApplications = (IUseApplicationCollection)ServerApplication.NewComponent("Welririx.CDR.Use.UseApplicationCollection", null, CurrentUser);
                    if (oFailedApplications != null)
                    {
                        CompList.Add(oFailedApplications, "FailedApplications");
                    }
                }
            }
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

            return result;
        }

        /// <summary>
        /// This method is the event delegate for CheckApplicantOk. This method is
        /// virtual so it can be overridden when to control the flow logic for
        /// other applications. 
        /// </summary>
        /// <returns>Result</returns>
        public override Result OnCheckApplicantOk()
        {
            return base.CheckApplicantOkHandler();
        }

        /// <summary>
        /// This method is the event delegate for CheckApplicantCancel.
        /// </summary>
        /// <returns></returns>
        public override Result OnCheckApplicantCancel()
        {
            return OnCheckApplicantCancel(CompList.GetById<ICommonApplicant>("Applicant"));
        }

        /// <summary>
        /// This function determines if a change to the application's bill account 
        /// is required. If so, then a Supervisor must be identified and they must
        /// enter their password to override the account change.
        /// </summary>
        /// <returns></returns>
        public override Result ChangeAccount()
        {
            // Opens the account change option page as a 450 by 425 modal and pushes its name onto
            // PageNav first. CheckBeforeAddOrUpdate and ChangeApplicantInfoForApplications call
            // this, and the first of them turns a successful open into a warning result so the
            // save waits for the user.
            Result result = Result.Success;
            
            string sTitle = "Account Change Options";
            // The English title goes in by ref together with a resource key. The title actually
            // shown is whatever LoadLocalString leaves in sTitle.
            LoadLocalString(ref sTitle, "UseBillAcctChngOptionPageTitle");
            AddCurrentPage(PageNav, "UseBillAcctChngOptionPage.aspx");
            result = OpenModalWindow( this.PagePath + "/UseBillAcctChngOptionPage.aspx", 450, 425, sTitle);

            return result;
        }

        /// <summary>
        /// Acts only with the billing license. It reads the value of the control that raised the
        /// event. The value "Remove" hides the responsible-account-holder checkbox, and any other
        /// value, such as "Add" or "Replace", shows it again.
        /// </summary>
        public override void OnChangeAction()
        {
            if (HasCDRBillingLicense)
            {
                string ctrlId = GetControlValContaining<string>(VContext.SourceID);
                if (ctrlId == "Remove")
                {
                    SetControlAttribute(GetDecoratedName(RespAccountHolderCBCtrlId), "visible", "false");
                    return;

                }

                SetControlAttribute(GetDecoratedName(RespAccountHolderCBCtrlId), "visible", "true");

            }
        }
        /// <summary>
        /// This method is used to handle Initial Load of all UI elements associated with 
        /// this applet including iterating through the list of child applets contained
        /// in the applet and loading the needed controls calling each sibling applet
        /// to perform the initialization of a sibling applet.
        /// </summary>
        protected override Result InitialLoad()
        {
            // Runs the base load first and removes the "---" entry from the applicant type
            // drop-down. It then sets up the page named on top of PageNav. The change applicants
            // grid gets its rights and constraints, the applicant edit pages get the contact child
            // applet and the checkbox setup, and the billing account change page hides the
            // supervisor fields when no approval is needed.
            Result result = Result.Success;

            result += base.InitialLoad();

            result += Page.AddCommand(new CmdRemoveDropDownSelection(GetDecoratedName("ddbApplicantType"), "---"));

            // The page-specific setup runs only while the combined result of the base load and the
            // drop-down command is still successful.
            if (result.IsSuccess)
            {
                // This is the name last pushed by AddCurrentPage, for example
                // "UseChangeApplicants.aspx" from the single InitView or "UseApplicantEdit.aspx"
                // from OnAddApplicant.
                string sPageName = GetCurrentPage(PageNav);
                if (sPageName.CompareTo("UseChangeApplicants.aspx") == 0)
				{
					string sParentPage = (string)GetStateValue("parentPage");

                    // Reset grid buttons depending on application status
					Grid oApplicantsGrid = (Grid)FindControl("gApplicants");
					IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APUSE);
					if (oUseApplication != null)
					{
                        // The application is reloaded only when it already has a stored key
                        // greater than NewKey, so the grid rights below use the current type and
                        // status.
                        if (oUseApplication.UseApplicationKey > Core.Config.Common.NewKey)
                        {
                            result = oUseApplication.LoadByKey();
                        }
                    }
                    if (oApplicantsGrid != null)
                    {
                        string sType = oUseApplication.ApplicationType.ApplicationType;
						// Each grid action passes two access paths to HaveAccRight: one built from
						// the application type, one from the current status code. For type T and
						// status S, the add check uses ".../Application Types/T/.../Add" and
						// ".../Add/Status/S".
						oApplicantsGrid.CanAdd = CurrentUser.HaveAccRight(
							"CDR/Use/Application Types/" + sType + "/Application/View Application/Action Menu/Change Applicants/Add",
							"CDR/Use/Status Codes/Application/View Application/Action Menu/Change Applicants/Add/Status/" + oUseApplication.UseApplicationStatus.Code);
						oApplicantsGrid.CanDelete = CurrentUser.HaveAccRight(
							"CDR/Use/Application Types/" + sType + "/Application/View Application/Action Menu/Change Applicants/Delete",
							"CDR/Use/Status Codes/Application/View Application/Action Menu/Change Applicants/Delete/Status/" + oUseApplication.UseApplicationStatus.Code);
						oApplicantsGrid.CanEdit = CurrentUser.HaveAccRight(
							"CDR/Use/Application Types/" + sType + "/Application/View Application/Action Menu/Change Applicants/Update",
							"CDR/Use/Status Codes/Application/View Application/Action Menu/Change Applicants/Update/Status/" + oUseApplication.UseApplicationStatus.Code);

                        // Constraints are looked up only for applications with a process state.
                        // The lookup matches constraints whose control type is Applicants and
                        // whose milestone has this process state key.
                        if (oUseApplication.ProcessState.ProcessStateKey > Core.Config.Common.NewKey)
                        {
                            IConstraint oConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Use.Constraint", null, CurrentUser);
                            if (oConstraint != null)
                            {
                                DBOperativeCollection dbOperativeCollection = new DBOperativeCollection();
                                dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "Constraint.ConstraintControlType",
                                    ComparisonOperator.Equal, CDRConstraintControlEnum.Applicants));
                                dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "Constraint.Milestone.ProcessStateKey",
                                    ComparisonOperator.Equal, oUseApplication.ProcessState.ProcessStateKey));

                                result = oConstraint.Load(dbOperativeCollection);

                                // When no constraint row matches, this branch changes neither
                                // Visible nor Enabled. The branch for applications without a
                                // process state, by contrast, always applies the view right.
                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    // BlockAll hides the grid whatever the rights are. Any other
                                    // setting leaves visibility to the view right, and ReadOnlyAll
                                    // also disables a grid that is still visible.
                                    if (oConstraint.Setting == CDRConstraintsEnum.BlockAll)
                                    {
                                        oApplicantsGrid.Visible = false;
                                    }
                                    else
                                    {
                                        oApplicantsGrid.Visible = CurrentUser.HaveAccRight(
								            "CDR/Use/Application Types/" + sType + "/Application/View Application/View Applicants/View Applicants",
								            "CDR/Use/Status Codes/Application/View Application/View Applicants/View/Status/" + oUseApplication.UseApplicationStatus.Code);
                                    }
                                    if (oConstraint.Setting == CDRConstraintsEnum.ReadOnlyAll)
                                    {
                                        oApplicantsGrid.Enabled = false;
                                    }
                                }
                            }
                        }
                        else if (oApplicantsGrid != null)
                        {
                            oApplicantsGrid.Visible = CurrentUser.HaveAccRight(
								"CDR/Use/Application Types/" + sType + "/Application/View Application/View Applicants/View Applicants",
								"CDR/Use/Status Codes/Application/View Application/View Applicants/View/Status/" + oUseApplication.UseApplicationStatus.Code);
                        }

                    }
                    // With the billing license, the primary and responsible-account-holder columns
                    // are shown or hidden according to the application's type.
                    if (HasCDRBillingLicense)
                    {
                        ShowHideRespAccountHolderGridColumn(oApplicantsGrid.State, (oUseApplication as ICommonApplication).CommonApplicationType, PrimaryApplicantGridColumnId, RespAcctHolderGridColumnId);
                    }
                }
                else if (sPageName.CompareTo("UseApplicantEdit.aspx") == 0 || sPageName == "UseChangeMultiApplicant.aspx")
                {
                    // Set the applet startup values
                    IApplicant oApplicant = (IApplicant)CompList.GetByID("Applicant");
                    if (oApplicant != null)
                    {
                        string sChildAppletId = "";
                        string sChildViewId = "";

                        // The contact control applet is bound to the applicant's contact key and
                        // placed in the uccApplicantSwap container. Any earlier instance is
                        // removed first, so only one child of this id is attached.
                        sChildAppletId = "Welririx.Resources.ContactControlApplet";
                        sChildViewId = "Applicant.Contact.ContactKey";

                        VisualDelegate oChildDelegate = FindChild(sChildAppletId);
                        if (oChildDelegate != null)
                        {
                            // remove previous child
                            RemoveChild(oChildDelegate.AppletID);
                        }

                        result = AddChildAppletEx(null, sChildAppletId, "uccApplicantSwap", sChildViewId, (object)true, (object)false);
                        // Marking the swap as UseOwner.ascx makes OnApplicantTypeSelect leave the
                        // child alone until something sets CurrentSwap back to UseContractor.ascx.
                        SaveStateValue("CurrentSwap", "UseOwner.ascx");
                        if (result.IsSuccess)
                        {
                            // Pushes the IsLicensed flag onto the newly added child, and only
                            // after that child was added successfully.
                            OnSelectApplicantType();
                        }

                        IsClean = false;

                        // Change Multiple Applicants
                        if (sPageName == "UseChangeMultiApplicant.aspx")
                        {
                            // In multi mode the change type starts as "Add", both on the drop-down
                            // and in the ChangeType state, so the save path and OnChangeAction see
                            // Add until the user picks another value. The checkbox is then set up
                            // from the applicant's own application type.
                            DropDownBox oddbTransactionType = (DropDownBox)FindControl("ddbChangeType");
                            if (oddbTransactionType != null)
                            {
                                oddbTransactionType.DefaultValue = "Add";
                                SaveStateValue("ChangeType", "Add");
                                result += SetRespAccountHolderCheckBoxProperties(((ICommonApplicant)oApplicant).CommonApplication.CommonApplicationType, RespAccountHolderCBCtrlId);
                            }
                        }
						// Add/Edit Applicant
                        else
                        {
                            // In single mode the checkbox follows the application component's
                            // type. A missing application adds a NULLComponent error to the result
                            // instead.
                            ICommonApplication oApplication = CompList.GetById<ICommonApplication>(m_APUSE);
                            {
                                if (oApplication != null)
                                {
                                    result += SetRespAccountHolderCheckBoxProperties(oApplication.CommonApplicationType, RespAccountHolderCBCtrlId);
                                }
                                else
                                {
                                    result += new Result(ResultCodesApplet.NULLComponent, ResultSeverity.Error, "IBuildingApplication component is null in InitialLoad()");
                                }
                            }
                        }
                    }
                }
                else if (sPageName.CompareTo("UsePrimaryChkBillAcctChng.aspx") == 0)
                {
                    // When the transfer needs no approval, the supervisor group and its user name
                    // and password boxes are hidden and disabled. The user name also loses
                    // Required, so the required-field check does not ask for a value in a hidden
                    // field.
                    if(!TransferRequiresApproval())
                    {
                        // Hide Supervisor Info
                        GroupBox oGroupBox = (GroupBox)FindControl("gbSupApproval");
                        if (oGroupBox != null)
                        {
                            oGroupBox.Visible = false;
                            EditBox oEditBox = (EditBox)FindControl("ebsupusername");
                            if (oEditBox != null)
                            {
                                oEditBox.Visible = false;
                                oEditBox.Required = false;
                                oEditBox.Enabled = false;
                            }
                            oEditBox = (EditBox)FindControl("ebSupPassword");
                            if (oEditBox != null)
                            {
                                oEditBox.Visible = false;
                                oEditBox.Enabled = false;
                            }
                        }

                        // move comments to the position vacated by Supervisor Approval
                        GroupBox gbComments = (GroupBox)FindControl("gbComments");
                        if (gbComments != null)
                        {
                            // The comments group takes the Top and Left of the hidden supervisor
                            // group, which moves it into the freed space.
                            gbComments.Style["Top"] = oGroupBox.Style["Top"];
                            gbComments.Style["Left"] = oGroupBox.Style["Left"];
                        }
                    }
                }
            }
			return result;
		}
		#endregion

		#region Event Delegates

		/// <summary>
		/// This method will load a use application into the applet components
		/// and open the change applicants page.
		/// </summary>
		/// <param name="objKey" type="object">The Use key that uniquely identifies the record to load</param>
		public Result InitView(object objKey, string page)
		{
			// objKey must hold a boxed int, because the cast throws otherwise and the exception
			// ends in the error box. On a successful load it opens the change applicants window at
			// 800 by 636, pushes that page and sets ChangeMode to Single. On a failed load it
			// throws the description into the same error box, skips saving parentPage and returns
			// the failed result.
			Result result = Result.Success;

			try
			{
				int iUseApplicationKey = (int)objKey;
				IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APUSE);
				oUseApplication.UseApplicationKey = iUseApplicationKey;

				//Load the Applicaion record identified with the passed in value
				result = oUseApplication.LoadByKey();
				if (result.IsSuccess)
				{
					result = this.OpenWindow(this.PagePath + "/UseChangeApplicants.aspx", 800, 636);
					AddCurrentPage(PageNav, "UseChangeApplicants.aspx");
                    SaveStateValue("ChangeMode", "Single");
				}
				else
				{
					throw new Exception(result.Description);
				}

				//Save the current page of the parent applet in UseChangeApplicants Applet
				SaveStateValue("parentPage", page);
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return result;
		}

        /// <summary>
        /// Starts the multi-application mode. It opens the multi-applicant page, makes the
        /// applicant a ContractorOrPropertyOwner whose application type has RespAccountHolder set
        /// to NA, and saves the keys as MultiKeys. ChangeApplicantInfoForApplications,
        /// UpdateMultipleApplications and OnChangeMultipleApplicants read those keys back from
        /// state.
        /// </summary>
        public Result InitView(ArrayList oKeys)
        {
            Result result = Result.Success;

            result = this.OpenWindow(this.PagePath + "/UseChangeMultiApplicant.aspx", 800, 636);
			IApplicant oApplicant = (IApplicant)CompList.GetByID("Applicant");
            if (oApplicant != null)
			{
				oApplicant.ApplicantType = UseApplicantType.ContractorOrPropertyOwner;
                oApplicant.UseApplication.ApplicationType.RespAccountHolder = CDRRespAccountHolder.NA;
                SaveStateValue("CurrentSwap", "UseContractor.ascx");
            }
            AddCurrentPage(PageNav, "UseChangeMultiApplicant.aspx");

            SaveStateValue("MultiKeys", oKeys);
            SaveStateValue("ChangeMode", "Multiple");

            return result;
        }

        /// <summary>
        /// This method is the event delegate for RespAccountHolderCheckYes
        /// </summary>
        /// <returns>Result</returns>
        public Result OnRespAccountCheckYesClick()
        {
            return RespAccountCheckYesClickHandler();
        }

        /// <summary>
        /// This method is the event delegate for RespAccountHolderCheckNo.
        /// </summary>
        /// <returns></returns>
        public Result OnRespAccountCheckNoClick()
        {
            // Passes the applicant to the base handler and, on success, closes and cancels. An
            // exception becomes a code -1 error result instead of an error box.
            Result result = Result.Success;

            try
            {
                result = OnRespAccountCheckNoClick(CompList.GetById<ICommonApplicant>("Applicant"));
                if (result.IsSuccess)
                {
                    result = CloseAndCancel();
                }
            }
            catch (Exception exc)
            {
                result = new Result(-1, ResultSeverity.Error, exc);
            }
            return result;
        }

        /// <summary>
        /// IsLicensed is true only for the Licensed applicant type; ContractorOrLicensed and every
        /// other type give false. The flag is pushed only when both the child applet and the
        /// applicant exist, and the method always returns Success.
        /// </summary>
        public Result OnSelectApplicantType()
        {
            Result result = Result.Success;
            bool bIsLicensed = false;
			IApplicant oApplicant = (IApplicant)CompList.GetByID("Applicant");

            VisualDelegate oChildDelegate = FindChild("Welririx.Resources.ContactControlApplet");

            // Set the license required flag.
            if (oChildDelegate != null && oApplicant != null)
            {
				if (oApplicant.ApplicantType == UseApplicantType.Licensed)
				{
					bIsLicensed = true;
                }
                SetDelegateProperty(oChildDelegate, "IsLicensed", bIsLicensed);
            }
 
            return result;
        }

        /// <summary>
        /// Named as the close callback by the save, finish and close paths. It reloads the
        /// application, then refreshes the gApplicants grid state even when that load failed.
        /// </summary>
        public Result OnApplicantGridReload()
        {
            Result result = Result.Success;
            ICommonApplication oUseApplication = CompList.GetById<ICommonApplication>(m_APUSE);
            if (oUseApplication != null)
            {
                result = oUseApplication.LoadByKey();

                GridState oGridState = (GridState)GetControlValueContaining("gApplicants");
                if (oGridState != null)
                {
                    oGridState.Refresh(true);
                }
            }
            return result;
        }

        /// <summary>
        /// This method is the event delegate for ChangeApplicantCheckYes
        /// </summary>
        /// <returns>Result</returns>
        public Result OnPrimaryCheckYesClick()
        {
            return PrimaryCheckYesClickHandler();
        }

        /// <summary>
        /// This method is the event delegate for ChangeApplicantCheckNo.
        /// </summary>
        /// <returns></returns>
        public Result OnPrimaryCheckNoClick()
        {
            // Same pattern as OnRespAccountCheckNoClick: base handler, close and cancel on
            // success, and any exception returned as a code -1 error.
            Result result = Result.Success;

            try
            {
                result = OnPrimaryCheckNoClick(CompList.GetById<ICommonApplicant>("Applicant"));
                if (result.IsSuccess)
                {
                    result = CloseAndCancel();
                }
            }
            catch (Exception exc)
            {
                result = new Result(-1, ResultSeverity.Error, exc);
            }
            return result;
        }

         //This method is used to Change information for multiple applications
        public Result OnChangeMultipleApplicants()
        {
            // Maps the ddbChangeType value to ApplicantChangeAction. A null or unrecognized value
            // keeps Save. Save, Add and Replace go through OnUseApplicantEditSave, and Remove is
            // applied directly to every key in MultiKeys.
            Result result = Result.Success;

            ICommonApplicant oApplicant = CompList.GetById<ICommonApplicant>("Applicant");
            ArrayList applicationKeys = GetStateValue<ArrayList>("MultiKeys");

            ApplicantChangeAction = CDRApplicantChangeAction.Save;
            string sTransactionType = GetControlValue<string>("ddbChangeType");
            if (sTransactionType != null)
            {
                switch (sTransactionType)
                {
                    case "Add":
                        ApplicantChangeAction = CDRApplicantChangeAction.Add;
                        break;

                    case "Remove":
                        ApplicantChangeAction = CDRApplicantChangeAction.Remove;
                        break;

                    case "Replace":
                        ApplicantChangeAction = CDRApplicantChangeAction.Replace;
                        // Replace marks the shared applicant as primary before any application is
                        // processed. UpdateMultipleApplications then uses IsPrimary when it
                        // decides the responsible-account-holder flag.
                        oApplicant.IsPrimary = true;
                        break;
                }
            }

            // A collection left from an earlier run is emptied, so only this run's failures can be
            // shown.
            IUseApplicationCollection oFailedApplications = CompList.GetById<IUseApplicationCollection>("FailedApplications");
            if (oFailedApplications == null)
            {
                oFailedApplications = NewComponent<IUseApplicationCollection>();
                CompList.Add(oFailedApplications, "FailedApplications");
            }
            else
            {
                oFailedApplications.Clear();
            }

			#region ValidateApplicantChangesMethod
			// The #region and #endregion directives between this if and its else are ignored by
			// the compiler, so the else below belongs to this if.
			if (ApplicantChangeAction == CDRApplicantChangeAction.Save || ApplicantChangeAction == CDRApplicantChangeAction.Replace
				|| ApplicantChangeAction == CDRApplicantChangeAction.Add)
			{
				result = OnUseApplicantEditSave();
			}

			#endregion
            else
            {
                // Any application that fails removal is added to the failed collection. If there
                // is at least one, the failed-applications page opens; otherwise the view closes
                // with "Save".
                result = RemoveApplicants<IUseApplication>(oApplicant, applicationKeys, oFailedApplications);
                if (oFailedApplications.Count > 0)
                {
                    result = ShowFailedApplications();
                }
                else
                {
                    CloseView(true, "Save");
                }
            }

            return result;
        }

        /// <summary>
        /// Saves only when the page controls validate. It records the chosen change type, validates
        /// the contact, and then branches on ChangeMode. Single mode runs CheckBeforeAddOrUpdate
        /// before writing the applicant and closing the modal. Multiple mode hands over to
        /// ChangeApplicantInfoForApplications. A null ChangeMode saves nothing, and exceptions in
        /// the save go to the error box.
        /// </summary>
        public Result OnUseApplicantEditSave()
        {
            Result result = Result.Success;

            IApplicant oApplicant = (IApplicant)CompList.GetByID("Applicant");

            //PASS Validation Apply all systematically defined required fields validation.
            if (ValidatePageControls())
            {
               string temp = (string) GetControlValue("ddbChangeType");  // OnUseApplicantEdit need extra value due to multiple update
                if (temp != null)                                        // it need to know if this transaction is Add OR replace.
                {
                    SaveStateValue("ChangeType", temp);
                }

                // Get Contact info from applet
                result = CallContactOnClose();
                // Both IsSuccess and a Success severity are required, so a contact validation
                // warning also stops the save.
                if(result.IsSuccess && result.Severity == ResultSeverity.Success)
                {
                    try
                    {
                        //Check if this call from multiple or from single
                        string sCallMode = (string)GetStateValue("ChangeMode");
                        if (sCallMode != null)
                        {
                            if (sCallMode.CompareTo("Single") == 0)
                            {
                                result = CheckBeforeAddOrUpdate();
                                if (result.IsSuccess)
                                {
                                    SaveStateValue("Finish", false);
                                      
                                    // CheckBeforeAddOrUpdate returns code 2290971 each time it has
                                    // opened a confirmation or account page, and also when child
                                    // applet validation fails. With that code, the save here is
                                    // skipped.
                                    if (result.Code != 2290971)
                                    {
                                        result = AddOrUpdateApplicantInfo();
                                        if (result.IsSuccess)
                                            result = CloseModalView("OnApplicantGridReload");
                                    }
                                }
                            }
                            else //save multiple
                            {                      
                                result = ChangeApplicantInfoForApplications();
                            }

                        }
                    }
                    catch (Exception exc)
                    {
                        OpenErrorBox(exc);
                    }
                }
            }

            return result;
        }

        public Result OnApplicantModalClose()
        {
            return CloseView(false);
        }

        /// <summary>
        /// Re-creates the contact child only while CurrentSwap reads UseContractor.ascx, then
        /// switches it to UseOwner.ascx. Later type selections therefore do nothing until InitView,
        /// OnAddApplicant or OnUpdateApplicant sets UseContractor.ascx again.
        /// </summary>
        public Result OnApplicantTypeSelect()
        {
            Result result = Result.Success;
            string sChildAppletId = "";
            string sChildViewId = "";

            IApplicant oApplicant = (IApplicant)CompList.GetByID("Applicant");
            if (oApplicant != null)
            {
                sChildAppletId = "Welririx.Resources.ContactControlApplet";
                sChildViewId = "Applicant.Contact.ContactKey";

                string sCurrentSwap;
                sCurrentSwap = (string)GetStateValue("CurrentSwap");
                if (sCurrentSwap.CompareTo("UseContractor.ascx") == 0)
                {
                    VisualDelegate oChildDelegate = FindChild(sChildAppletId);
                    if (oChildDelegate != null)
                    {
                        // remove previous child
                        RemoveChild(oChildDelegate.AppletID);
                    }
                    result = AddChildAppletEx(null, sChildAppletId, "uccApplicantSwap", sChildViewId, (object)true, (object)false);
                    SaveStateValue("CurrentSwap", "UseOwner.ascx");
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the view to the change applicants page and pushes that page again, so
        /// InitialLoad runs its grid setup branch.
        /// </summary>
        public void OnApplicantOptionCancel()
        {
            this.SetViewPage(this.PagePath + "/UseChangeApplicants.aspx");
            AddCurrentPage(PageNav, "UseChangeApplicants.aspx");
        }

        public void OnApplicantCancel()
        {
            OnApplicantOptionCancel();
        }

        /// <summary>
        /// Goes back one entry in PageNav and pushes that name again as the current page. An empty
        /// previous name leaves the view where it is.
        /// </summary>
        public void OnPropertyOwnerEditPrevious()
        {
            string sPreviousPageName = "";
            string sPreviousPageURL = "";

            sPreviousPageName = GetPreviousPage(PageNav);
            if (sPreviousPageName.Length > 0)
            {
                sPreviousPageURL = this.PagePath + "/" + sPreviousPageName;
                this.SetViewPage(sPreviousPageURL);
                AddCurrentPage(PageNav, sPreviousPageName);
            }

        }
 

        /// <summary>
        /// Writes the contact link information first. The account key is updated from the
        /// application only after that write succeeds. The single save, the modal save,
        /// OnCloseAndReload and the multi update all rely on this pair.
        /// </summary>
        public Result AddOrUpdateApplicantInfo()
        {
            Result result = Result.Success;

            result = AddOrUpdateContactLinkInformation();
            if (result.IsSuccess)
            {
                ICommonApplication oUseApplication = CompList.GetById<ICommonApplication>(m_APUSE);
                result = UpdateAccountKey(oUseApplication);
            }

			return result;

        }
        
        /// <summary>
        /// This method is the event delegate for OnApplicantInfoSave
        /// </summary>
        /// <returns>Result</returns>
        public Result OnApplicantInfoSave(bool bFromPrimaryCheck, bool bUnSetPrimaryFlag)
        {
            // Finish must have been saved as a bool, as OnApplicantModalOK and
            // OnApplicantModalFinish do, or the cast fails. After the save, a call from the
            // primary check closes the modal with a grid reload. Otherwise Finish selects between
            // finishing the whole change and going back to the applicants page.
            bool bFinish = (bool)GetStateValue("Finish");
            Result result = Result.Success;

            if(bUnSetPrimaryFlag)
            {
                IApplicant oApplicant = (IApplicant)CompList.GetByID("Applicant");
                if (oApplicant != null)
                {
                    oApplicant.IsPrimaryApplicant = false;
                }
            }
            result = result + AddOrUpdateApplicantInfo();
			// Error and Fatal severities are rejected here even when IsSuccess is true.
			if (result.IsSuccess && result.Severity != ResultSeverity.Error && result.Severity != ResultSeverity.Fatal)
			{
				if (!bFromPrimaryCheck)
				{
					if (bFinish)
					{
						OnUseChangeApplicantsFinish();
					}
					else
					{
						OnApplicantCancel();
					}
				}
				else
				{
					CloseModalView("OnApplicantGridReload");
				}
			}

			return result;
        }

        /// <summary>
        /// Behaves exactly like OnPropertyOwnerEditPrevious: it steps back one entry in PageNav and
        /// re-pushes it.
        /// </summary>
        public void OnOtherUseApplicantEditPrevious()
        {
            string sPreviousPageName = "";
            string sPreviousPageURL = "";

            sPreviousPageName = GetPreviousPage(PageNav);
            if (sPreviousPageName.Length > 0)
            {
                sPreviousPageURL = this.PagePath + "/" + sPreviousPageName;
                this.SetViewPage(sPreviousPageURL);
                AddCurrentPage(PageNav, sPreviousPageName);
            }

        }

        /// <summary>
        /// Replaces the applicant component with a fresh one linked to the current application, so
        /// the edit page starts empty. An application with a stored address opens the editor with
        /// bDisable=0 and an OwnerName taken from first and last name joined without a space ("A"
        /// and "B" give OwnerName=AB), and stages ContractorOrLicensed. An application without one
        /// opens with bDisable=1 and stages ContractorOrPropertyOwner. Exceptions go to the error
        /// box.
        /// </summary>
        public void OnAddApplicant()
        {
			IApplicant oApplicant = (IApplicant)CompList.GetByID("Applicant");
            if (oApplicant != null)
            {
                oApplicant.Clear();
            }

            Result result = Result.Success;

            try
            {
                IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APUSE);
                oApplicant = (IApplicant)CompList.GetByID("Applicant");
                if (oUseApplication != null && oApplicant != null)
                {
                    // The old component is removed before the new one is added under the same id,
                    // so later GetByID("Applicant") calls return the new object.
                    CompList.Remove(oApplicant, "Applicant");
                    oApplicant = (IApplicant)ServerApplication.NewComponent("Welririx.CDR.Use.Applicant", null, CurrentUser);
                    if (oApplicant != null)
                    {
                        // Set the object on the Applicant object
                        oApplicant.UseApplication = oUseApplication;
                        CompList.Add(oApplicant, "Applicant");
                    }
                    if (oUseApplication.Address.AddressKey > Core.Config.Common.NewKey)
                    {
                        string sDisable = "0";
                        string sOwnerName = "";
                        if (oApplicant.Contact.ContactKey > Welririx.Core.Config.Parameter.NewKey)
                        {
                            sOwnerName = oApplicant.Contact.Identity.FirstName + oApplicant.Contact.Identity.LastName;
                        }
                        string sParams = "/UseApplicantEdit.aspx?bDisable=" + sDisable + "&OwnerName=" + sOwnerName;
                        OpenModalWindow(this.PagePath + sParams, 800, 636, "Use Applicant");
                        AddCurrentPage(PageNav, "UseApplicantEdit.aspx");

                        // Stage by Default to Contractor
                        oApplicant.ApplicantType = UseApplicantType.ContractorOrLicensed;
                        SaveStateValue("CurrentSwap", "UseContractor.ascx");
                    }
                    else
                    {
                        string sDisable = "1";
                        string sParams = "/UseApplicantEdit.aspx?bDisable=" + sDisable;
                        OpenModalWindow(this.PagePath + sParams, 800, 636, "Use Applicant");
                        AddCurrentPage(PageNav, "UseApplicantEdit.aspx");

                        // Stage by Default to Contractor
                        oApplicant.ApplicantType = UseApplicantType.ContractorOrPropertyOwner;
                        SaveStateValue("CurrentSwap", "UseContractor.ascx");
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
        }


        /// <summary>
        /// key must be a boxed int. Keys above 1 load that applicant and reset the swap to
        /// UseContractor.ascx. Keys of 1 or less open the editor on whatever the applicant
        /// component already holds.
        /// </summary>
        public void OnUpdateApplicant(object key)
        {
            IApplicant oApplicant = (IApplicant)CompList.GetByID("Applicant");
            if (oApplicant != null)
            {
                if ((int)key > 1)
                {
                    oApplicant.ApplicantKey = (int)key;
					
                    oApplicant.LoadByKey();
                    SaveStateValue("CurrentSwap", "UseContractor.ascx");
                }

                string sParams = "/UseApplicantEdit.aspx";
                OpenModalWindow(this.PagePath + sParams, 800, 636, "Use Applicant");
                AddCurrentPage(PageNav, "UseApplicantEdit.aspx");
            }
        }

        /// <summary>
        /// Deletes the grid's marked applicants from the application's collection. A failure with
        /// Fatal severity is turned into a message box built by GetValidationMessage, while other
        /// failures are returned unchanged.
        /// </summary>
        public Result OnDeleteApplicant()
        {
            Result result = Result.Success;

            IUseApplication oUseApplication = CompList.GetById<IUseApplication>(m_APUSE);

            result = DeleteApplicants<IApplicantCollection>(oUseApplication.Applicants, "gApplicants");
            if(!result.IsSuccess && result.Severity == ResultSeverity.Fatal)
            {
                result = OpenMessageBox(GetValidationMessage(oUseApplication as ICommonApplication, result));
            }

            return result;
        }

        /// <summary>
        /// Finish false makes OnApplicantInfoSave return to the applicants page after saving,
        /// whereas OnApplicantModalFinish sets true so the whole change finishes.
        /// </summary>
        public Result OnApplicantModalOK()
        {
            Result result = Result.Success;

            try
            {
                SaveStateValue("Finish", false);
                result = CloseModalView("OnApplicantInfoSave", new object[]{false});
            }
            catch(Exception ex)
            {
                OpenErrorBox(ex);
            }

            return result;
        }

        public Result OnApplicantModalFinish()
        {
            Result result = Result.Success;

            try
            {
                SaveStateValue("Finish", true);
                result = CloseModalView("OnApplicantInfoSave", new object[] { false });
            }
            catch(Exception ex)
            {
                OpenErrorBox(ex);
            }

            return result;
        }

        /// <summary>
        /// Empties every component and the navigation state before closing, so nothing from this
        /// session is left for a later InitView.
        /// </summary>
        public void OnUseChangeApplicantsCancel()
        {
            CompList.Clear();
            SaveStateValue(PageNav, null);
            //Return cancel result to sender
            CloseView();
        }

        /// <summary>
        /// The application reference is taken before CompList.Clear, so its key can still be
        /// checked. A close with grid reload goes back to the parent only when there is a parent
        /// and the application has a stored key; otherwise the view simply closes.
        /// </summary>
        public void OnUseChangeApplicantsFinish()
        {
			IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APUSE);
            CompList.Clear();
            SaveStateValue(PageNav, null);

            if (ParentDelegate != null && oUseApplication.UseApplicationKey > Welririx.Core.Config.Common.NewKey)
            {
                Result result = CloseView("OnApplicantGridReload");
            }
            else
            {
                CloseView();
            }
        }
       
		#endregion
		#region Private Functions
		/// <summary>
		/// The contact is validated only when an applicant component exists; without one the result
		/// stays Success.
		/// </summary>
		private Result CallContactOnClose()
		{
			Result result = Result.Success;
			IApplicant oApplicant = (IApplicant) CompList.GetByID("Applicant");
			if (oApplicant != null)
			{
				result += ValidateContact();
			}

			return result;
		}

        /// <summary>
        /// This method is used to retrieve the applicant information
        /// based on the selected applicant in the grid.
        /// </summary>
		private Result GetApplicantDataFromGrid()
		{
            // Loads the applicant chosen in the grid, but only for keys above 1. With no grid
            // state or no selection it shows a message and returns NoDataFound.
            Result result = Result.Success;

            GridState gsApplicant = GetControlValue("gApplicants") as GridState;
            if (gsApplicant != null && gsApplicant.SelectedKey != null)
            {
                int iApplicantKey = 0;

                iApplicantKey = (int)gsApplicant.SelectedKey;
                IApplicant oApplicant = (IApplicant) CompList.GetByID("Applicant");
				if (oApplicant != null && iApplicantKey > 1)
				{
					oApplicant.ApplicantKey = iApplicantKey;
					result = oApplicant.LoadByKey();
				}
            }
            else
            {
                OpenMessageBox("Select a row from the grid.");
                result = Result.NoDataFound;
            }
            return result;
		}

        /// <summary>
        /// Only the first deleted key is handled. On success the matching applicant is deleted and
        /// dropped from the application's collection. The loop ends right after Remove, so
        /// enumeration does not go on over the changed collection. A failed delete leaves the
        /// applicant in the collection.
        /// </summary>
        private Result DeleteApplicantDataFromGrid()
        {
            Result result = Result.Success;

            GridState gsApplicant = GetControlValue("gApplicants") as GridState;
            if (gsApplicant != null && gsApplicant.DeletedKeys != null)
            {
                int iApplicantKey = 0;

                iApplicantKey = (int)gsApplicant.DeletedKeys[0];
                if(iApplicantKey > 1)
                {
                    IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APUSE);
                    if(oUseApplication != null)
                    {
                        foreach(IApplicant applicant in oUseApplication.Applicants)
                        {
                            if(applicant.ApplicantKey == iApplicantKey)
                            {
                                result = applicant.DeleteApplicant();
                                if(!result.IsSuccess)
                                    break;
                                oUseApplication.Applicants.Remove(applicant);
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                OpenMessageBox("Select a row from the grid.");
                result = Result.NoDataFound;
            }
            return result;
        }

        #region

        /// <summary>
        /// Saves the applicant, then closes either the modal or the whole view, and names
        /// OnApplicantGridReload as the callback either way.
        /// </summary>
        public Result OnCloseAndReload(bool isModal)
        {

            Result result = Result.Success;
            result = AddOrUpdateApplicantInfo();
            if (result.IsSuccess)
            {
                if (isModal)
                {
                    result = CloseModalView("OnApplicantGridReload");
                }
                else
                {
                    //Return cancel result to sender
                    result = CloseView("OnApplicantGridReload");
                }

            }

            return result;
        }

        #endregion 

       #region Multiple Applicants Change
       
        /// <summary>
        /// Runs before a single-mode save. A child applet failure or warning returns code 2290971.
        /// Otherwise the application is reloaded and ValidateApplicants runs with the Replace
        /// action, and its result code chooses a confirmation page, the account change page, or
        /// plain Success. Whenever a page is opened successfully, 2290971 with Warning severity is
        /// returned so OnUseApplicantEditSave does not save yet.
        /// </summary>
        protected override Result CheckBeforeAddOrUpdate()
        {
        
            Result result = Result.Success;
            ICommonApplicant applicant = CompList.GetById<ICommonApplicant>("Applicant");
            ICommonApplication application = CompList.GetById<ICommonApplication>(m_APUSE);
            // Cleared first so a page chosen by an earlier call is never reopened.
            _ChangeApplicantURL = string.Empty;
		    if (ValidatePageControls()) // PASS validation Apply all systematically defined required fields validation.
            {
                result = ValidateChildApplets();
                if (!result.IsSuccess || result.Severity == ResultSeverity.Warning )
                {
                    return new Result(2290971, ResultSeverity.Warning, "ValidateChildApplet failed");
                }

                 if (result.IsSuccess)
                 {
                     result = application.LoadByKey();
                 }

                 if (result.IsSuccess)
                 {
                     result = CDRUtils.ValidateApplicants(application, application.CommonApplicationType, applicant, CDRApplicantChangeAction.Replace);
                     if (result.IsSuccess)
                     {
                         string sWindowTitle = string.Empty;
                         switch (result.Code)
                         {
                             case 2290981:
                                 // The regex replaces the last path segment, which makes the page
                                 // a sibling folder of this applet's path. For example
                                 // "/app/CDR/Use" becomes
                                 // "/app/CDR/CDRCommonApplet/ChangeApplicantCheck.aspx". A
                                 // PagePath ending in a slash has no match and is returned
                                 // unchanged.
                                 _ChangeApplicantURL = Regex.Replace(this.PagePath,
                                     "([^/]+)$", "CDRCommonApplet/ChangeApplicantCheck.aspx");
                                 sWindowTitle = GetConfirmApplicantChangeWindowTitle(2290981);
                                 break;
                             case 2290982:
                                 _ChangeApplicantURL = Regex.Replace(this.PagePath,
                                     "([^/]+)$", "CDRCommonApplet/RespAccountHolderCheck.aspx");
                                 sWindowTitle = GetConfirmApplicantChangeWindowTitle(2290982);
                                 break;
                             case 2290983:
                                 // Unlike the two common pages above, this confirmation page lives
                                 // under this applet's own path.
                                 _ChangeApplicantURL = this.PagePath + "/UsePrimaryCheck.aspx";
                                 sWindowTitle = GetConfirmApplicantChangeWindowTitle(2290983);
                                 break;
                             case 2290988: // Primary add/remove+account changed, Account O-> A
                                 if (HasCDRBillingLicense)
                                 {
                                     result = ChangeAccount();
                                     if (result.IsSuccess)
                                     {
                                         return new Result(2290971, ResultSeverity.Warning, "Prompt User");
                                     }
                                 }
                                 break;
                             // Any other code from ValidateApplicants is replaced by plain
                             // Success, so the caller goes on to save.
                             default:
                                 result = Result.Success;
                                 break;
                         }


                         // The 2290988 case leaves the URL empty. With the billing license, a
                         // failed ChangeAccount result is returned. Without the license, the
                         // 2290988 result itself is returned, and OnUseApplicantEditSave then
                         // saves because the code is not 2290971.
                         if (_ChangeApplicantURL.Length > 0)
                         {
                             AddCurrentPage(PageNav, _ChangeApplicantURL);
                             result = OpenModalWindow(_ChangeApplicantURL, 600, 236, sWindowTitle);
                             if(result.IsSuccess)
                             {
                                 return new Result(2290971, ResultSeverity.Warning, "Displaying Change Applicant confirmation message box.");
                             }
                         }
                     }

                 }
            }

            return result;
        }

        /// <summary>
        /// Clears the primary flag of the existing primary applicant and updates it, when that
        /// applicant has a stored key different from the one being edited. Critical code 4164999 is
        /// turned into a message from keywords in its description. With both "AutoFill" and
        /// "NextState" and no other applicant sharing the contact under a different capacity, the
        /// message reads "Associated license auto-fill and next milestone progression failed.";
        /// with only "NextState" it reads "Next milestone progression failed."
        /// </summary>
        private Result ClearPrimaryApplicant()
        {
			Result result = Result.Success;
            IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APUSE);
			IApplicant oApplicant = (IApplicant)CompList.GetByID("Applicant");
            if (oUseApplication != null && oApplicant != null)
			{
                IApplicant oOldPrimary;
                result = oUseApplication.Applicants.GetPrimaryApplicant(out oOldPrimary);
                if (result.IsSuccess && oOldPrimary.ApplicantKey > Core.Config.Common.NewKey && oOldPrimary.ApplicantKey != oApplicant.ApplicantKey)
                {
					oOldPrimary.IsPrimaryApplicant = false;
					result = oOldPrimary.UpdateApplicant();
                    if (result.Code == 4164999 && result.Severity == ResultSeverity.Critical)
					{
						string sErrorMsg = "";
						if (result.Description.IndexOf("AutoFill") > -1)
						{
							bool bFoundSameContact = false;
							// Another applicant with the same contact key but a different capacity
							// code suppresses the auto-fill part of the message.
							foreach (IApplicant applicant in oUseApplication.Applicants)
							{
								if (applicant.Contact.ContactKey == oApplicant.Contact.ContactKey
									&& applicant.Capacity.Code != oApplicant.Capacity.Code)
								{
									bFoundSameContact = true;
									break;
								}
							}
							if (!bFoundSameContact)
							{
								sErrorMsg += "Associated license auto-fill";
							}
						}
						if (result.Description.IndexOf("NextState") > -1)
						{
							if (sErrorMsg.Length > 0)
							{
								sErrorMsg += " and n";
							}
							else
							{
								sErrorMsg += "N";
							}
							sErrorMsg += "ext milestone progression";
						}
						if (sErrorMsg.Length > 0)
						{
							sErrorMsg += " failed.";
							OpenMessageBox(sErrorMsg);
						}

					}
				}
			}
            return result;
        }

        /// <summary>
        /// Applies the current ApplicantChangeAction to every key in MultiKeys and does nothing
        /// when the applicant or the failed collection is missing. For Save, Replace and Add, a
        /// failed approval check stops here. Code 2290971 opens the account change options instead
        /// of updating. Otherwise every application is updated, and then either the
        /// failed-applications page opens or the view closes with "Save".
        /// </summary>
        private Result ChangeApplicantInfoForApplications()
        {
            Result result = Result.Success;

        	ICommonApplicant applicant = (ICommonApplicant) CompList.GetByID("Applicant");
			IUseApplicationCollection oFailedApplications = CompList.GetById<IUseApplicationCollection>("FailedApplications");

			if (applicant != null && oFailedApplications != null)
			{
                ArrayList arrApplicationKeys = GetStateValue<ArrayList>("MultiKeys");
				CDRApplicantChangeAction action = ApplicantChangeAction;
                switch (action)
                {
					case CDRApplicantChangeAction.Save:
					case CDRApplicantChangeAction.Replace:
					case CDRApplicantChangeAction.Add:
					{
						result = this.IsApprovalNeeded<IUseApplication>(applicant, arrApplicationKeys, ApplicantChangeAction);
						if (!result.IsSuccess)
						{
							break;
						}
						if (result.Code == 2290971)
						{
							result = ChangeAccount();
							break;
						}
						result = UpdateMultipleApplications(oFailedApplications);
						if (oFailedApplications.Count > 0)
						{
							result = ShowFailedApplications();
						}
						else
						{
							CloseView(true, "Save");
						}
						break;
					}

					case CDRApplicantChangeAction.Remove:
					{
						result = RemoveApplicants<IUseApplication>(applicant, arrApplicationKeys, oFailedApplications);
						if (oFailedApplications.Count > 0)
						{
							result = ShowFailedApplications();
						}
						else
						{
							CloseView(true, "Save");
						}
						break;
					}
				}
			}

			return result;
		}

        /// <summary>
        /// This method is to update all UseApplications in MultiKeys to use the
        /// new applicant
        /// </summary>
        /// <param name="failedApplications"></param>
        /// <returns></returns>
        private Result UpdateMultipleApplications(IComponentCollection failedApplications)
        {
			Result result = Result.Success;

            ArrayList arrApplicationKeys = GetStateValue<ArrayList>("MultiKeys");
            ISupervisorApproval supervisorCmp = (ISupervisorApproval)CompList.GetByID("SupervisorApproval");

			ICommonApplication oUseApplication = CompList.GetById<IUseApplication>(m_APUSE) as ICommonApplication;
            if(oUseApplication == null)
                CompList.Add(m_APUSE);
            ICommonApplicant oApplicant = CompList.GetById<ICommonApplicant>("Applicant");

            // Saved before the loop because the loop overwrites IsRespAccountHolder for each
            // application. Restoring from this value keeps one application's ContactGroup override
            // from carrying into the next.
            bool oldPriFlag = oApplicant.IsRespAccountHolder;

            foreach (object m_Key in arrApplicationKeys)
            {
                CompList.RemoveByID(m_APUSE);
                oUseApplication = NewComponent<IUseApplication>() as ICommonApplication;
                CompList.Add(oUseApplication, m_APUSE);
                oUseApplication.PrimaryKey = m_Key;
                result = oUseApplication.LoadByKey();
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    result = ValidateApplicant(oUseApplication, oApplicant);
                }
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    oApplicant.CommonApplication = oUseApplication;
					oApplicant.PrimaryKey = 1;
                    // For example, a ContactGroup application with a primary applicant forces
                    // true. Any other combination restores the flag the applicant had before the
                    // loop.
                    oApplicant.IsRespAccountHolder = oUseApplication.CommonApplicationType.RespAccountHolder == CDRRespAccountHolder.ContactGroup && oApplicant.IsPrimary ? true : oldPriFlag;
					if (result.IsSuccess)
					{
                        if (HasCDRBillingLicense && oApplicant.IsRespAccountHolder)
                        {
                            if (oApplicant.IsRespAccountHolder)
                            {
                                result = CDRUtils.SetRespAccountHolder(oUseApplication, oApplicant, oUseApplication.CommonApplicationType.AccountType);
                            }
                            if (result.IsSuccess)
                            {
                                // Without fees the account is changed and updated directly. With
                                // fees the transfer runs through OnFinalBillingAccountChangePrompt
                                // inside its transaction.
                                if (oUseApplication.Application.Fees.Count == 0)
                                {
                                    result = ChangeAccountAndUpdate(oUseApplication, oApplicant);
                                }
                                else
                                {
                                    // Two arguments are passed: "Ok" passes the button check, and
                                    // a length of 2 stops that method from closing the modal once
                                    // for every application.
                                    result = OnFinalBillingAccountChangePrompt("Ok", true);
                                    if (result.IsSuccess)
                                    {
                                        supervisorCmp.SupervisorApprovalKey = Core.Config.Common.NewKey;
                                    }
                                }
                            }

                        }
                        else
                        {
                           result = AddOrUpdateApplicantInfo();
                        }

					}
					if (!result.IsSuccess)
					{
						failedApplications.Add(oUseApplication);
					}
				}
				else
				{
					failedApplications.Add(oUseApplication);
				}
			}

			return result;
		}

		/// <summary>
		/// Opens the failed-applications page as a 650 by 616 modal with a localized title, after
		/// pushing it onto PageNav. It returns Success whatever the open returns.
		/// </summary>
		private Result ShowFailedApplications()
		{
			Result result = Result.Success;

			string sTitle = "Failed Applications";
			LoadLocalString(ref sTitle, "UseChangeApplicantsFailedApplicationsTitle");
			AddCurrentPage(PageNav, "UseChangeApplicantsFailedApplications.aspx");
			OpenModalWindow(this.PagePath + "/UseChangeApplicantsFailedApplications.aspx", 650, 616, sTitle);

			return result;
		}

        //If UseApplicaion is Display only, remove them.
		private Result RemoveDisplayOnlyApplications(ref ArrayList oApplications)
		{
			Result result = Result.Success;
			ArrayList remove = new ArrayList();

			string sList = "";
			for (int i = 0; i < oApplications.Count; i++ )
			{
				IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APUSE);
				if (oUseApplication != null)
				{
					oUseApplication.UseApplicationKey = Converter.CastToInt(oApplications[i]);
					result = oUseApplication.LoadByKey();
					if (result.IsSuccess && !result.IsNoDataFound && oUseApplication.ProcessState.ProcessStateKey > Core.Config.Common.NewKey)
					{
						IConstraint oConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Use.Constraint", null, CurrentUser);
						if (oConstraint != null)
						{
							DBOperativeCollection dbOperativeCollection = new DBOperativeCollection();
							dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "Constraint.ConstraintControlType", 
								ComparisonOperator.Equal, CDRConstraintControlEnum.Applicants));
							dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "Constraint.Milestone.ProcessStateKey",
								ComparisonOperator.Equal, oUseApplication.ProcessState.ProcessStateKey));

							result = oConstraint.Load(dbOperativeCollection);

							if (result.IsSuccess && !result.IsNoDataFound)
							{
								if (oConstraint.Setting == CDRConstraintsEnum.BlockAll || oConstraint.Setting == CDRConstraintsEnum.ReadOnlyAll)
								{
									remove.Add(oUseApplication.UseApplicationKey);
									sList += oUseApplication.ApplicationNumber;
									sList += "\n";
								}
							} 
						}
					}
				}
			}

			// Keys are collected first and removed after the loop, so the indexed loop above never
			// runs over a shrinking list.
			foreach (int key in remove)
			{
				oApplications.Remove(key);
			}
			if (remove.Count > 0)
			{
				OpenMessageBox("Constraints doesn't allow the following application(s) to be updated: \n" + sList);
			}

			return result;
		}

		/// <summary>
		/// Opens the supervisor approval page for an account change. InitialLoad's branch for this
		/// page hides the supervisor fields when the transfer needs no approval.
		/// </summary>
		public void OpenChangeBillAccountApproval()
		{
			string sTitle = "Change Associated Account";
			LoadLocalString(ref sTitle, "UsePrimaryChkBillAcctChngTitle");
			OpenModalWindow(this.PagePath + "/UsePrimaryChkBillAcctChng.aspx", 650, 616, sTitle);
			AddCurrentPage(PageNav, "UsePrimaryChkBillAcctChng.aspx");
        }

        /// <summary>
        /// Checks the supervisor's credentials typed on the approval page. A blank or single-space
        /// user name, a user who is not a supervisor, a wrong password, or missing rights each sets
        /// a validation message or message box and clears finished. A supervisor that fails to load
        /// or is not found also reports "User name is required".
        /// </summary>
        private bool HasBillingAccountChangeBeenApproved()
        {
            bool finished = true;
            Result result = Result.Success;

            ISupervisorApproval supervisorCpt = (ISupervisorApproval)CompList.GetByID("SupervisorApproval");
            if (ValidatePageControls()) // PASS validation Apply all systematically defined required fields validation.
            {
                if (supervisorCpt != null)
                {
                    // Exactly " " counts as empty, but two or more spaces pass this check.
                    if (supervisorCpt.Supervisor.UserName.Length > 0 && supervisorCpt.Supervisor.UserName.CompareTo(" ") != 0)
                    {
                        result = supervisorCpt.Supervisor.Load();
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (!supervisorCpt.Supervisor.Employee.IsSupervisor)
                            {
                                string sMsg = "This user name does not belong to a supervisor";
                                LoadLocalString(ref sMsg, "BillAcctChangeApprovalInvalidSupervisor");
                                SetValidationMessage("ebSupUserName", sMsg);
                                finished = false;
                            }
                            else
                            {
                                IAccessUser oAccessUser = (IAccessUser)Welririx.Core.ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, CurrentUser);
                                if (oAccessUser != null)
                                {
                                    string sPassword = "";
                                    sPassword = (string)GetControlValue("ebSupPassword");

                                    oAccessUser.UserName = supervisorCpt.Supervisor.UserName;
                                    oAccessUser.Load();

                                    bool pwdMatches = true;
                                    // pwdMatches starts true and is passed by ref so
                                    // ComparePassword can set it.
                                    result = result + oAccessUser.ComparePassword(sPassword, ref pwdMatches);
                                    if (result.IsSuccess)
                                    {
                                        if (pwdMatches)
                                        {
                                            // The right is checked on the supervisor's own access
                                            // user, not on the current user.
                                            if (!oAccessUser.HaveAccRight("CDR/Use/Supervisor Approval/CDR Billing/Change Billing Account"))
                                            {
                                                string sMsg = "This user does not have sufficient privileges to change the associated Billing Account";
                                                LoadLocalString(ref sMsg, "BillAcctChangeApprovalNoPermission");
                                                OpenMessageBox(sMsg, CmdShowMessageBox.MessageBoxType.Confirmation);
                                                finished = false;
                                            }
                                        }
                                        else
                                        {
                                            string sMsg = "Invalid Password";
                                            LoadLocalString(ref sMsg, "BillAcctChangeApprovalInvalidPassword");
                                            SetValidationMessage("ebSupPassword", sMsg);
                                            finished = false;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            string sMsg = "User name is required";
                            LoadLocalString(ref sMsg, "BillAcctChangeApprovalUserNameRequired");
                            SetValidationMessage("ebSupUserName", sMsg);
                            finished = false;
                        }
                    }
                    else
                    {
                        string sMsg = "User name is required";
                        LoadLocalString(ref sMsg, "BillAcctChangeApprovalUserNameRequired");
                        SetValidationMessage("ebSupUserName", sMsg);
                        finished = false;
                    }
                }
                else
                {
                    finished = false;
                }
            }
            else
            {
                finished = false;
            }
            return finished;
        }

       /// <summary>
       /// Continues only when no approval is needed or the supervisor check passes. It then closes
       /// the approval modal with OpenFinalBillingAccountChangePrompt as the next step. A failed
       /// check leaves the page open with its messages.
       /// </summary>
       public void OnPrimaryCheckAndBillingAccountChangeOk()
       {
           bool proceed = false;
           if (TransferRequiresApproval())
           {
               proceed = HasBillingAccountChangeBeenApproved();
           }
           else
           {
               proceed = true;
           }

           if (proceed)
           {
               CloseModalView("OpenFinalBillingAccountChangePrompt");
           }
       }

        public void OnPrimaryCheckAndBillingAccountChangeCancel()
        {
            CloseAndCancel();
        }

        /// <summary>
        /// Picks the confirmation text from ChangeMode and the transfer type, and routes the OK or
        /// Cancel answer to the single or the multiple handler. A null ChangeMode shows no prompt,
        /// and a transfer type outside the three cases leaves the message empty.
        /// </summary>
        public void OpenFinalBillingAccountChangePrompt()
        {
            string sMessage = "";

            string sCallMode = (string)GetStateValue("ChangeMode");
            if (sCallMode != null)
            {
                if (sCallMode.CompareTo("Single") == 0)
                {
                    switch (ChangeAccountTransferType)
                    {
                        case BillingAccountChangeTransferType.MoveBills:
                            sMessage = "You are about to change the account associated with this application. In addition, all fee transactions will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                            // The English literal is replaced by the localized resource string
                            // returned here. The same holds for each case below.
                            sMessage = LoadLocalString("SingleBillAcctChangeWithTransferConfirmPromptMsg");
                            break;
                        case BillingAccountChangeTransferType.None:
                            sMessage = "You are about to change the account associated with this application. No fee transactions will be moved from the current account to the new account. Are you sure you want to continue?";
                            sMessage = LoadLocalString("SingleBillAcctChangeConfirmPromptMsg");
                            break;
                        case BillingAccountChangeTransferType.MoveUnpaidBalances:
                            sMessage = "You are about to change the account associated with this application. In addition, unpaid fee balances will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                            sMessage = LoadLocalString("SingleBillAcctChangeMoveUnpdBalConfirmPromptMsg");
                            break;
                    }

                     OpenMessageBox(sMessage, CmdShowMessageBox.MessageBoxType.Confirmation, new EventDelegate(OnFinalBillingAccountChangePrompt),
                        CmdShowMessageBox.MessageBoxButton.Ok | CmdShowMessageBox.MessageBoxButton.Cancel);
                }
                else
                {
                    switch (ChangeAccountTransferType)
                    {
                        case BillingAccountChangeTransferType.MoveBills:
                            sMessage = "You are about to change the account associated with the selected applications. In addition, all fee transactions will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                            sMessage = LoadLocalString("MultipleBillAcctChangeWithTransferConfirmPromptMsg");
                            break;
                        case BillingAccountChangeTransferType.None:
                            sMessage = "You are about to change the account associated with the selected applications. No fee transactions will be moved from the current account to the new account. Are you sure you want to continue?";
                            sMessage = LoadLocalString("MultipleBillAcctChangeConfirmPromptMsg");
                            break;
                        case BillingAccountChangeTransferType.MoveUnpaidBalances:
                            sMessage = "You are about to change the account associated with the selected applications. In addition, unpaid fee balances will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                            sMessage = LoadLocalString("MultipleBillAcctChangeMoveUnpdBalConfirmPromptMsg");
                            break;
                    }

                    OpenMessageBox(sMessage, CmdShowMessageBox.MessageBoxType.Confirmation, new EventDelegate(OnFinalBillingAccountChangePromptMultiple),
                        CmdShowMessageBox.MessageBoxButton.Ok | CmdShowMessageBox.MessageBoxButton.Cancel);
                }
            }
        }

        /// <summary>
        /// Acts only when the first argument is "Ok". Inside one named transaction it writes the
        /// contact link, then runs the billing account transfer with the supervisor approval and
        /// transfer type. It commits on success and otherwise rolls back. The modal closes with a
        /// grid reload only when exactly one argument was passed, as from the message box;
        /// UpdateMultipleApplications passes two to avoid that.
        /// </summary>
        public Result OnFinalBillingAccountChangePrompt(params object[] obj)
        {
            Result result = Result.Success;
			IUseApplication oUseApplication = (IUseApplication) CompList.GetByID(m_APUSE);
            IApplicant oApplicant = (IApplicant)CompList.GetByID("Applicant");
            ISupervisorApproval oSupervisorApproval = (ISupervisorApproval)CompList.GetByID("SupervisorApproval");
           if (obj.Length > 0 && obj[0].ToString().Equals("Ok"))
			{
				try
				{
					if(result.IsSuccess)
					{
                        if (oUseApplication != null && oApplicant != null)
                        {
                            const string sTransName = "UseChangePrimaryApplicantAccount";
                            // Begin, commit and rollback all use the same transaction name, so
                            // they refer to one transaction.
                            result = oUseApplication.BeginTransaction(sTransName);
                            if (result.IsSuccess)
                            {
                                SaveStateValue("Finish", false);
                                result = result + AddOrUpdateContactLinkInformation();
                                if (result.IsSuccess)
                                {
                                     result = result + oUseApplication.ProcessBillingAccountTransfer(oSupervisorApproval, ChangeAccountTransferType);
                                }

                                if (result.IsSuccess)
                                {
                                    result = result + oUseApplication.CommitTransaction(sTransName);
                                }
                                else
                                {
                                    result = result + oUseApplication.RollBackTransaction(sTransName);
                                }
                            }
                        }
					}
				}
				catch (Exception ex)
				{
					OpenErrorBox(ex);
				}

                if (result.IsSuccess && obj.Length == 1)
                {
                    CloseModalView("OnApplicantGridReload");
                }
			}

            return result;
        }

        /// <summary>
        /// On "Ok" every application in MultiKeys is updated. With any other answer nothing is
        /// updated, and the view still closes with "Save" unless the failed collection already
        /// holds entries.
        /// </summary>
        public Result OnFinalBillingAccountChangePromptMultiple(params object[] obj)
        {
            Result result = Result.Success;
            IUseApplicationCollection failedApps = CompList.GetById<IUseApplicationCollection>("FailedApplications");

            if (obj.Length > 0 && obj[0].ToString().Equals("Ok"))
            {
                result = UpdateMultipleApplications(failedApps);
            }

            if (failedApps.Count > 0)
            {
                result = ShowFailedApplications();
            }
            else
            {
                CloseView(true, "Save");
            }
           

            return result;

        }
        
        /// <summary>
        /// Loads every key from MultiKeys into a new collection and drops the constrained ones. It
        /// then lets the collection add the applicant to all of them with the supervisor approval
        /// and transfer type, which fills the failed collection by ref. Failures open the
        /// failed-applications page. Otherwise the view closes with "Save", and it also closes when
        /// a required component is missing.
        /// </summary>
        private Result AddApplicantInfoForApplications()
		{
			Result result = Result.Success;
            
			IUseApplicationCollection applicationCol = (IUseApplicationCollection) NewComponent("Welririx.CDR.Use.UseApplicationCollection");
			IUseApplicationCollection oFailedApplications = (IUseApplicationCollection) CompList.GetByID("FailedApplications");
			IApplicant oApplicant = (IApplicant) CompList.GetByID("Applicant");
            ISupervisorApproval oSupervisorApproval = (ISupervisorApproval)CompList.GetByID("SupervisorApproval");

			bool noFailedApplications = true;

			ArrayList alUpdatedApplications = new ArrayList();
			if (alUpdatedApplications != null && applicationCol != null && oFailedApplications != null && oApplicant != null && oSupervisorApproval != null)
			{
				oFailedApplications.Clear();

				alUpdatedApplications = (ArrayList)GetStateValue("MultiKeys");
                if (alUpdatedApplications.Count > 0)
                {
                    //If UseApplicaion is Display only, remove them.
                    result = RemoveDisplayOnlyApplications(ref alUpdatedApplications);
                    if (result.IsSuccess && alUpdatedApplications.Count > 0)
                    {
                        // The foreach casts each MultiKeys entry to int, so every entry must be a
                        // boxed int.
                        foreach (int oKey in alUpdatedApplications)
                        {
                            IUseApplication oUseApplication = (IUseApplication)NewComponent("Welririx.CDR.Use.UseApplication");
                            if (oUseApplication != null)
                            {
                                oUseApplication.UseApplicationKey = oKey;
                                oUseApplication.LoadByKey();
                                applicationCol.Add(oUseApplication);
                                
                            }
                        }

                        if (applicationCol.Count > 0)
                        {
                            applicationCol.AddApplicantToAll(oApplicant, oSupervisorApproval, ChangeAccountTransferType, ref oFailedApplications);
                        }
						if (oFailedApplications.Count > 0)
						{
							CompList.Add(oFailedApplications, "FailedApplications");

							noFailedApplications = false;
							string sTitle = "Failed Applications";
							LoadLocalString(ref sTitle, "UseChangeApplicantsFailedApplicationsTitle");
							AddCurrentPage(PageNav, "UseChangeApplicantsFailedApplications.aspx");
							OpenModalWindow(this.PagePath + "/UseChangeApplicantsFailedApplications.aspx", 650, 616, sTitle);
						}
					}
				}
			}

			if (noFailedApplications)
			{
				CloseView(true, "Save");
			}

			return result;
		}

		/// <summary>
		/// This is the callback named by OnCloseFailedApplications and
		/// OnCantDeletePrimaryApplicantMessageOK, so closing the failed list also closes the
		/// multi-application view.
		/// </summary>
		public void OnCloseMultipleApplications()
		{
			CloseView(true);
		}

		public void OnCloseFailedApplications()
		{
			CloseModalView("OnCloseMultipleApplications");
		}
		#endregion
		#endregion

		/// <summary>
		/// Only an "Ok" answer closes the modal, and it hands on to OnCloseMultipleApplications.
		/// Any other answer leaves it open. The result is always Success.
		/// </summary>
		public Result OnCantDeletePrimaryApplicantMessageOK(params object[] obj)
		{
			Result result = Result.Success;

			if (obj.Length > 0 && obj[0].ToString().Equals("Ok"))
			{
				CloseModalView("OnCloseMultipleApplications");
			}

			return result;
		}
	}
}
