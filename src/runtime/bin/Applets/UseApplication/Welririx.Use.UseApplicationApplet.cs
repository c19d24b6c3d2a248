/*
 * Drives the start-use-application applet: it keeps its view state in named applet state values,
 * opens the start page, sets up its tabs by page name, and sets access on the after-save page.
 * InitView runs first. It resets the data-miner flag, stores the work order number, resolves
 * PrimarySite from the template setup, opens StartUseApplication.aspx and registers that page
 * name. InitialLoad then switches on the current page name to prepare the start, after-save,
 * operating-procedure or plan-copy page. When an address or contact popup returns, Continue
 * rebuilds the site key and resumes the action saved in ValidationType.
 */
using Welririx.CDR;
using Welririx.CDR.Use;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System;
using System.Collections;
using System.Linq;
using System.Web;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Summary description for UseApplet.
    /// </summary>
    public partial class UseApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        #region Controls

        #endregion

        #region Component Ids

        private const string RespAccountHolderCBCtrlId = "cbRespAccountHolder";

        private const string PrimaryApplicantGridColumnId = "ColPrimary";

        private const string RespAcctHolderGridColumnId = "ColRespAccountHolder";

        /// <summary>
        /// State key for a flag that InitView always clears and Continue clears only when the
        /// combined primary site key changes.
        /// </summary>
        private const string DATAMINERFLAG = "DM_FLAG";
        /// <summary>
        /// Reads back as false until a value has been saved, so a fresh applet state behaves as not
        /// clicked.
        /// </summary>
        protected bool IsDetailTabClicked
        {
            get
            {
                if (this.GetStateValue("IsDetailTabClicked") == null)
                    return false;

                return (bool)this.GetStateValue("IsDetailTabClicked");
            }
            set { this.SaveStateValue("IsDetailTabClicked", value); }
        }
        /// <summary>
        /// Combined site kind and address key built by Continue, for example PrimarySite "parcel"
        /// with key 57 gives "parcel_57".
        /// </summary>
        protected string PrimarySiteKey
        {
            get { return (string)this.GetStateValue("PrimarySiteKey"); }
            set { this.SaveStateValue("PrimarySiteKey", value); }
        }
        /// <summary>
        /// Previous value of PrimarySiteKey, which lets Continue tell whether the site changed
        /// since the last popup return.
        /// </summary>
        protected string LastSiteKey
        {
            get { return (string)this.GetStateValue("LastSiteKey"); }
            set { this.SaveStateValue("LastSiteKey", value); }
        }

        /// <summary>
        /// Stored under the state key "ValidateType", not the property name; Continue switches on
        /// this value to resume the pending action.
        /// </summary>
        protected string ValidationType
        {
            get { return (string)GetStateValue("ValidateType"); }
            set { SaveStateValue("ValidateType", value); }
        }

        protected SiteStruct LastEnteredSite
        {
            get { return (SiteStruct)GetStateValue("LastEnteredSite"); }
            set { SaveStateValue("LastEnteredSite", value); }
        }
        protected string ContactTabDecorator
        {
            get { return (string)GetStateValue("ContactTabDecorator"); }
            set { SaveStateValue("ContactTabDecorator", value); }
        }
        protected string SiteTabDecorator
        {
            get { return (string)GetStateValue("SiteTabDecorator"); }
            set { SaveStateValue("SiteTabDecorator", value); }
        }
        /// <summary>
        /// Tab page that Continue moves the tpApplInfo pane to when the pending action is "Tab".
        /// </summary>
        protected string NextTab
        {
            get { return (string)GetStateValue("NextTab"); }
            set { SaveStateValue("NextTab", value); }
        }
        /// <summary>
        /// Defaults to false when never saved; InitView sets it to true.
        /// </summary>
        protected bool IsPopup
        {
            get
            {
                if (GetStateValue("IsPopup") == null)
                    return false;
                return ((bool)GetStateValue("IsPopup"));
            }
            set { SaveStateValue("IsPopup", value); }
        }
        /// <summary>
        /// Computed and not stored: the context instance id followed by "_SOURCE", so instance "A1"
        /// gives "A1_SOURCE" and each applet instance gets its own key.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }

        protected string APTypeEditBox
        {
            get { return (string)this.GetStateValue("APTypeEditBox"); }
            set { this.SaveStateValue("APTypeEditBox", value); }
        }
        /// <summary>
        /// Falls back to 1 when no key has been saved.
        /// </summary>
        protected int APTypeKey
        {
            get
            {
                if (GetStateValue("APTypeKey") != null)
                    return ((int)GetStateValue("APTypeKey"));
                return 1;
            }
            set { SaveStateValue("APTypeKey", value); }
        }
        /// <summary>
        /// InitView sets this to "address", "parcel", "property" or "asset" from the template
        /// setup; Continue puts it in front of the address key to form PrimarySiteKey.
        /// </summary>
        protected string PrimarySite
        {
            get { return (string)this.GetStateValue("PrimarySite"); }
            set { this.SaveStateValue("PrimarySite", value); }
        }
        /// <summary>
        /// Stored under "iAddressKey"; the getter unboxes with no null check, so a value must be
        /// saved before it is read.
        /// </summary>
        protected int PrevAddressKey
        {
            get { return (int)this.GetStateValue("iAddressKey"); }
            set { this.SaveStateValue("iAddressKey", value); }
        }
        /// <summary>
        /// Stored under the short key "sParcelID"; reads null until set.
        /// </summary>
        protected string PrevParcelID
        {
            get { return (string)this.GetStateValue("sParcelID"); }
            set { this.SaveStateValue("sParcelID", value); }
        }
        /// <summary>
        /// Stored under the short key "sPropertyID"; reads null until set.
        /// </summary>
        protected string PrevPropertyID
        {
            get { return (string)this.GetStateValue("sPropertyID"); }
            set { this.SaveStateValue("sPropertyID", value); }
        }
        /// <summary>
        /// Computed on first read and then cached in state. It loads the UseApplication template
        /// setup and is true only when the template shows assets and the user holds the "Asset
        /// Management" server license. Later reads return the saved value without loading again,
        /// and the setter replaces that cached value.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                if (this.GetStateValue("HasAsset") == null)
                {
                    Result oRes = Result.Success;
                    ITemplateSetup oTemplateSetup = this.NewComponent<ITemplateSetup>();
                    oTemplateSetup.CDRProductFamily = CDRProductFamily.UseApplication;
                    oTemplateSetup.LoadByKey();
                    bool bHasAsset = (oTemplateSetup.ShowAsset && this.CurrentUser.HasPurchasedServerLicense(m_Asset));
                    this.SaveStateValue("HasAsset", bHasAsset);
                    return bHasAsset;
                }
                else
                    return (bool)this.GetStateValue("HasAsset");
            }
            set { this.SaveStateValue("HasAsset", value); }
        }
        /// <summary>
        /// This and the required, no-show and display-only flags below all read as false until
        /// saved.
        /// </summary>
        protected bool PrimarySiteRequired
        {
            get
            {
                if (this.GetStateValue("PrimarySiteRequired") == null)
                    return false;
                return (bool)this.GetStateValue("PrimarySiteRequired");
            }
            set { this.SaveStateValue("PrimarySiteRequired", value); }
        }
        protected bool PrimarySiteNoShow
        {
            get
            {
                if (this.GetStateValue("PrimarySiteNoShow") == null)
                    return false;
                return (bool)this.GetStateValue("PrimarySiteNoShow");
            }
            set { this.SaveStateValue("PrimarySiteNoShow", value); }
        }
        protected bool AssocSitesRequired
        {
            get
            {
                if (this.GetStateValue("AssocSitesRequired") == null)
                    return false;
                return (bool)this.GetStateValue("AssocSitesRequired");
            }
            set { this.SaveStateValue("AssocSitesRequired", value); }
        }
        protected bool AssocSitesDisplayOnly
        {
            get
            {
                if (this.GetStateValue("AssocSitesDisplayOnly") == null)
                    return false;
                return (bool)this.GetStateValue("AssocSitesDisplayOnly");
            }
            set { this.SaveStateValue("AssocSitesDisplayOnly", value); }
        }
        protected bool ApplicantRequired
        {
            get
            {
                if (this.GetStateValue("ApplicantRequired") == null)
                    return false;
                return (bool)this.GetStateValue("ApplicantRequired");
            }
            set { this.SaveStateValue("ApplicantRequired", value); }
        }
        /// <summary>
        /// Defaults to Optional when no constraint has been saved.
        /// </summary>
        protected CDRConstraintsEnum ApplicantConstraint
        {
            get
            {
                if (this.GetStateValue("ApplicantConstraint") == null)
                    return CDRConstraintsEnum.Optional;
                return (CDRConstraintsEnum)this.GetStateValue("ApplicantConstraint");
            }
            set { this.SaveStateValue("ApplicantConstraint", value); }
        }

        #endregion  //End Declarations 


        /// <summary>
        /// Holds the component ids looked up in CompList (m_CDRUSE, m_APUSEAPL, m_TEMPLATESETUP),
        /// the license name checked by HasAsset, and the plan copy popup page name that InitialLoad
        /// matches.
        /// </summary>
        private const string
            m_CDRUSE = "UseApplication",
            m_APUSEAPL = "Applicant",
            m_COMPID_PRIMARYAPPLICANT = "PrimaryApplicant",
            m_COMPID_TEMPAPPLICANTS = "TempApplicants",
            m_PAGENAV = "PageNav",
            m_Asset = "Asset Management",
            m_BULKADDGRIDFLAG = "BulkAddGridFlag",
            m_LINKEDAPPS = "LinkedApplications",
            m_CurrentTab = "CurrentTabSelect",
            m_TEMPLATESETUP = "TemplateSetup",
            WINDOW_TITLE = "Edit Plan Copy Information",
            m_COMPID_PLANCOPIES = "PlanCopies",
            m_COMPID_PLANCOPY = "PlanCopy",
            m_PLANCOPY_POPUPPAGE = "UsePlanCopyEdit.aspx",
            strPlanCopyTemplateId = "lChangeCopyInfo",
            ModelNumberTitle = "Model #",
            OptionTitle = "Option",
            CommentsTitle = "Comments",
            ParentCastErrorMsg = "Could not cast to Parent Component",
            DetailCastErrorMsg = "Could not cast to Detail Component",
            AgencyCreateErrorMsg = "Could not create Agency Component",
            DetailCreateErrorMsg = "Could not create Detail Component",
            DetailCollectionCreateErrorMsg = "Could not create Detail Collection";

        /// <summary>
        /// Unboxed with no default, so the flag must be saved before its first read.
        /// </summary>
        private bool BulkAddGridFlag
        {
            get { return (bool)GetStateValue(m_BULKADDGRIDFLAG); }
            set { SaveStateValue(m_BULKADDGRIDFLAG, value); }
        }

        /// <summary>
        /// Like BulkAddGridFlag, this must be saved before it is read because the getter has no
        /// null fallback.
        /// </summary>
        protected bool GroupAddPending
        {
            get { return (bool)this.GetStateValue("groupAddPending"); }
            set { this.SaveStateValue("groupAddPending", value); }
        }

        public UseApplet()
        {
        }

        /// <summary>
        /// Null when nothing has been saved; Continue passes it to OnAssocPropChange for the
        /// "ChangeAssocProp" action.
        /// </summary>
        public object[] Param
        {
            get
            {
                if (this.GetStateValue("Param") != null)
                    return (object[])this.GetStateValue("Param");
                else
                    return null;
            }
            set { this.SaveStateValue("Param", value); }
        }
        /// <summary>
        /// Finds the child delegate whose moniker matches sMoniker and reads its "PrimaryKey"
        /// delegate property. It yields 0 when no delegate matches or the property is null, and it
        /// always returns Success.
        /// </summary>
        private Result GetPrimaryKey(string sMoniker, out int nPrimaryKey)
        {
            int nKey = 0;
            Result oRes = Result.Success;
            if (this.ChildDelegates.Count > 0)
            {
                foreach (VisualDelegate del in this.ChildDelegates)
                {
                    // Null entries in ChildDelegates are skipped rather than compared.
                    if (del != null)
                    {
                        if (del.Moniker.CompareTo(sMoniker) == 0)
                        {
                            object oKey = this.GetDelegateProperty(del, "PrimaryKey");
                            if (oKey != null)
                                nKey = (int)oKey;

                            // Stops at the first match even when its key was null, so a later
                            // delegate with the same moniker is never read.
                            break;
                        }
                    }
                }
            }

            nPrimaryKey = nKey;
            return oRes;
        }

        /// <summary>
        /// Continue()
        /// 
        /// Handles the return from the address and contact popups and resumes the pending validation action
        /// 
        /// </summary>
        /// <returns>Welririx.Core.Result</returns>
        public Result Continue()
        {
            Result oRes = Result.Success;
            // The source id tells which popup returned; an address popup feeds its key into the
            // site key before the pending action resumes.
            if (VContext.SourceID.Contains("Welririx.Property.AddressFullApplet"))
            {
                // This starting value is overwritten by the out parameter, which is 0 when no
                // address delegate is found.
                int nAddrKey = 1;
                oRes = GetPrimaryKey("Welririx.Property.AddressFullApplet", out nAddrKey);

                PrimarySiteKey = PrimarySite + "_" + nAddrKey.ToString();
                // Only a changed key clears the data-miner flag. LastSiteKey is updated at the
                // same time, so returning again from the same site leaves the flag as it is.
                if (PrimarySiteKey != LastSiteKey)
                {
                    this.SaveStateValue(DATAMINERFLAG, false);
                    LastSiteKey = PrimarySiteKey;
                }

                // Results are combined with += so a failure from the popup handler is kept
                // alongside earlier results.
                oRes += OnAddressPopupClosed(nAddrKey);
            }

            else if (VContext.SourceID.Contains("Welririx.Resources.ContactControlApplet"))
            {
                // When a contact popup returns, the primary applicant is set and MakeKey is called
                // before the pending action resumes.
                oRes = this.SetPrimaryApplicant();
                MakeKey();
            }

            // Resumes the action saved before the popup opened. "TypeChange", a null value and any
            // unlisted value do nothing further.
            switch (ValidationType)
            {
                case "TypeChange":
                    break;

                case "Save":
                    // Replays the save button's OnSaveClick event proc now that the popup has
                    // supplied its data.
                    oRes += VisualApplet.CallEventProc(VContext, "OnSaveClick", null);
                    break;

                case "Tab":
                    // Finishes the tab switch on the tpApplInfo pane that was interrupted by
                    // validation.
                    oRes += SetCurrentTab("tpApplInfo", NextTab);
                    break;

                case "AddAssocProp":
                    oRes += OnAssocPropAdd();
                    break;

                case "ChangeAssocProp":
                    // Reuses the parameters stored in Param for the associated-property change.
                    oRes += OnAssocPropChange(this.Param);
                    break;
            }

            return oRes;
        }

        /// <summary>
        /// CallContactOnClose()
        /// 
        /// Calls OnValidate on the Contact Control Applet and stores its primary key in the bound component property
        /// 
        /// </summary>
        /// <returns>Welririx.Core.Result</returns>
        private Result CallContactOnClose()
        {
            string compId = "";
            Result oRes = Result.Success;
            // Does nothing and returns Success when no Applicant component is in CompList.
            IApplicant oApplicant = (IApplicant)CompList.GetByID(m_APUSEAPL);
            if (oApplicant != null)
            {
                compId = "Welririx.Resources.ContactControlApplet";
                if (this.ChildDelegates.Count > 0)
                {
                    foreach (VisualDelegate del in this.ChildDelegates)
                    {
                        // Targets the first contact control delegate whose bind path starts with
                        // "Applicant".
                        if (del.Moniker == compId && del.Bind.StartsWith(m_APUSEAPL))
                        {
                            // The child's key is copied into the bound component property only
                            // when its OnValidate succeeds and the bind path is non-empty.
                            oRes = this.CallChildApplet(del, "OnValidate");
                            if (oRes.IsSuccess && del.Bind != null && del.Bind.Length > 0)
                            {
                                this.SetComponentProperty(del.Bind, this.GetDelegateProperty(del, "PrimaryKey"));
                            }
                            // Stops after the first matching delegate, whether or not validation
                            // succeeded.
                            break;
                        }
                    }
                }
            }
            return oRes;
        }

        /// <summary>
        /// InitialLoad()
        /// 
        /// This event is used to handle loading the initial page
        /// 
        /// </summary>
        /// <returns>Welririx.Core.Result</returns>
        protected override Result InitialLoad(string id)
        {
            Result oRes = Result.Success;

            // The base load runs first and its result replaces the initial Success.
            oRes = base.InitialLoad(id);
            // Queues a client command that removes the "---" option from the applicant type
            // drop-down.
            oRes += this.Page.AddCommand(new CmdRemoveDropDownSelection(GetDecoratedName("ddbApplicantType"), "---"));


            return oRes;
        }

        public Result InitAfterSavePage()
        {
            Result oRes = Result.Success;
            // Marks the applet as unchanged once the save has completed.
            IsClean = true;

            #region Use Application
            IUseApplication oUse = (IUseApplication)CompList.GetByID(m_CDRUSE);
            if (oUse != null)
            {
                #region ttGroupAdd

                TextTemplate ttGroupAdd = (TextTemplate)FindControl("ttGroupAdd");

                if (ttGroupAdd != null)
                {
                    Label lGroupAdd = null;
                    Result r;
                    // The lookup result r is not checked; a missing path only affects whether
                    // HasAccess grants the id.
                    int iAccessID = this.CurrentUser.GetAccessId(@"CDR/Use/Application/Group Add/Create Group Applications", out r);
                    // The first label is the group-add link; users without group-add access lose
                    // its InfoViewer.
                    lGroupAdd = ttGroupAdd.Labels[0];
                    if (lGroupAdd != null)
                    {
                        if (!this.CurrentUser.HasAccess(iAccessID))
                            lGroupAdd.InfoViewer = null;
                    }

                    // Needs "isGroup" saved beforehand, because the value is unboxed directly.
                    if ((bool)GetStateValue("isGroup"))
                    {
                        int count = 0;
                        Hashtable propKeys = (Hashtable)GetStateValue("htPropKeys");
                        if (propKeys != null)
                        {
                            // Adds up the pending keys of all four site kinds. For example 2
                            // addresses, 1 parcel and no properties or assets gives 3, shown as
                            // "(3 location(s) pending...". All four lists must be present once the
                            // table exists.
                            count = ((ArrayList)propKeys[ApplicationSiteOption.Address]).Count + ((ArrayList)propKeys[ApplicationSiteOption.Parcel]).Count + ((ArrayList)propKeys[ApplicationSiteOption.Property]).Count + ((ArrayList)propKeys[ApplicationSiteOption.Asset]).Count;
                        }

                        if (count > 0)
                            ttGroupAdd.Labels[1].Text = string.Format("({0} location(s) pending. Click Group Add to Create one permit per location)", count.ToString());
                    }
                }
                #endregion

                #region Number links

                Label lNumber = null;

                TextTemplate ttTitle = (TextTemplate)this.FindControl("ttTitle");
                TextTemplate ttButtons = (TextTemplate)this.FindControl("Texttemplate3");
                TextTemplate ttFindTable = (TextTemplate)this.FindControl("Texttemplate4");
                Button btCheckStatus = (Button)this.FindControl("btCheckStatus");

                Result res;
                Result res2;
                Result resPayFees;
                Result resStatus;


                // Four access ids follow: viewing the application by type and by status code, then
                // paying fees by type and by status code. Each out result records whether that
                // path was found.
                int accessIDProcessApplicationApplication = this.CurrentUser.GetAccessId(
                    "CDR/Use/Application Types/" +
                    oUse.ApplicationType.ApplicationType +
                    "/Application/View Application/View Application", out res);

                int accessIDStatusApplicationApplication = this.CurrentUser.GetAccessId(
                    "CDR/Use/Status Codes/Application/View Application/View/Status/" +
                    oUse.UseApplicationStatus.Code, out res2);

                int accessIDProcessApplicationToolbar = this.CurrentUser.GetAccessId(
                       "CDR/Use/Application Types/" +
                       oUse.ApplicationType.ApplicationType +
                       "/Application/Start Application/Pay Fees", out resPayFees);

                int accessIDStatusApplicationToolbar = this.CurrentUser.GetAccessId(
                    "CDR/Use/Status Codes/Application/Start Application/Pay Fees/Status/" +
                    oUse.UseApplicationStatus.Code, out resStatus);

                // A failed path lookup forces access to false, whatever HasAccess returned.
                bool hasZoomAccess = this.CurrentUser.HasAccess(accessIDProcessApplicationApplication);
                if (!res.IsSuccess)
                    hasZoomAccess = false;

                bool hasStatusAccess = this.CurrentUser.HasAccess(accessIDStatusApplicationApplication);
                if (!res2.IsSuccess)
                    hasStatusAccess = false;

                // Form zoom is allowed only when both type and status access are granted.
                bool hasFormZoomAccess = false;

                if (hasZoomAccess)
                {
                    if (hasStatusAccess)
                    {
                        hasFormZoomAccess = true;
                    }
                }



                if (ttTitle != null)
                {
                    lNumber = ttTitle.Labels[1];
                }



                if (lNumber != null)
                {
                    lNumber.Text = oUse.ApplicationNumber;
                    // setZoomAccessID picks which of the two ids governs the number label's zoom.
                    lNumber.ZoomAccessId = setZoomAccessID(accessIDProcessApplicationApplication, accessIDStatusApplicationApplication);

                    // If either path lookup failed, a message is shown and the zoom is removed.
                    // Otherwise a user without form zoom only gets the plain emphasized style.
                    if (!res.IsSuccess || !res2.IsSuccess)
                    {
                        OpenMessageBox("Unable to find access path on View Application.");
                        lNumber.InfoViewer = null;
                        lNumber.CssClass = "LabelEmphasized";
                    }
                    else
                    {
                        if (!hasFormZoomAccess)
                        {
                            lNumber.CssClass = "LabelEmphasized";
                        }
                    }

                }

                else
                    OpenMessageBox("Unable to find label control.");

                if (ttFindTable != null)
                {
                    foreach (Label l in ttFindTable.Labels)
                    {
                        // Find-table labels get the same zoom id, but lose their InfoViewer only
                        // when a path lookup failed.
                        l.ZoomAccessId = setZoomAccessID(accessIDProcessApplicationApplication, accessIDStatusApplicationApplication);

                        if (!res.IsSuccess || !res2.IsSuccess)
                        {
                            l.InfoViewer = null;
                        }
                    }
                }

                // The status check needs the same combined access as the number zoom.
                if (btCheckStatus != null && !hasFormZoomAccess)
                {
                    btCheckStatus.Enabled = false;
                }



                // InitView always saves WorkOrderNumber, even when it is 0, so after InitView this
                // branch disables the lbNumber zoom.
                if (GetStateValue("WorkOrderNumber") != null)
                {
                    Label workOrderNumberLabel = (Label)FindControl("lbNumber");

                    if (workOrderNumberLabel != null)
                    {
                        workOrderNumberLabel.InfoViewerEnabled = false;
                        workOrderNumberLabel.InfoViewer = "";
                        workOrderNumberLabel.CssClass = "LabelEmphasized";
                    }


                }
                if (ttButtons != null)
                {
                    foreach (Label l in ttButtons.Labels)
                    {
                        // Toolbar labels use the Pay Fees ids; a failed lookup opens the message
                        // once for each label.
                        l.ZoomAccessId = setZoomAccessID(accessIDProcessApplicationToolbar, accessIDStatusApplicationToolbar);

                        if (!resPayFees.IsSuccess || !resStatus.IsSuccess)
                        {
                            OpenMessageBox("Unable to find access path on Pay Fees.");
                            l.InfoViewer = null;
                        }
                    }
                }

                else
                    OpenMessageBox("Unable to find label control.");
                #endregion
            }
            else
            {
                OpenMessageBox("Unable to load UseApplication component.");
            }
            #endregion

            return oRes;
        }


        /// <summary>
        /// Sets the initial tab page according to the starting tab wanted
        /// </summary>
        /// <param name="tp"></param>
        /// <param name="oUse"></param>
        /// <returns></returns>
        private Result SetInitialTabPage(TabPane tp, IUseApplication oUse)
        {
            Result oRes = Result.Success;
            TabPage tpStart = null;
            // Sites is the start page when there is no template setup or the start tab has no case
            // of its own.
            string tpPageName = "tpgApplSites";
            ITemplateSetup oTemplateSetupComp = (ITemplateSetup)CompList.GetByID(m_TEMPLATESETUP);

            if (oTemplateSetupComp != null)
            {
                object[] oTabParameterJobDescription = { "tpgApplJobDescription" };
                object[] oTabParameterApplicant = { "tpgApplApplicants" };
                object[] oTabParameterSites = { "tpgApplSites" };

                // Applies the switch rule and constraints for every tab except the one the page
                // starts on; the default case (Sites) applies those for applicants and job
                // description.
                switch (oTemplateSetupComp.StartTab)
                {
                    case CDRStartTab.Applicants:
                        tpPageName = "tpgApplApplicants";
                        oRes += VisualApplet.CallEventProc(VContext, "Rule_swpJobDescription", null, oTabParameterJobDescription);
                        ApplyConstraintOnJobDecsriptionTab();
                        oRes += VisualApplet.CallEventProc(VContext, "Rule_swpSites", null, oTabParameterSites);
                        ApplyConstraintOnSiteTab();
                        break;

                    case CDRStartTab.JobDescription:
                        tpPageName = "tpgApplJobDescription";
                        oRes += VisualApplet.CallEventProc(VContext, "Rule_swpApplicants", null, oTabParameterApplicant);
                        ApplyConstraintOnApplicantTab(false);
                        oRes += VisualApplet.CallEventProc(VContext, "Rule_swpSites", null, oTabParameterSites);
                        ApplyConstraintOnSiteTab();
                        break;

                    case CDRStartTab.Details:
                        // A Details start falls back to Sites when HasStartDetails is false, but
                        // the rules for applicants, job description and sites still run.
                        if (HasStartDetails(oUse))
                            tpPageName = "tpgApplDetails";
                        else
                            tpPageName = "tpgApplSites";
                        oRes += VisualApplet.CallEventProc(VContext, "Rule_swpApplicants", null, oTabParameterApplicant);
                        ApplyConstraintOnApplicantTab(false);
                        oRes += VisualApplet.CallEventProc(VContext, "Rule_swpJobDescription", null, oTabParameterJobDescription);
                        ApplyConstraintOnJobDecsriptionTab();
                        oRes += VisualApplet.CallEventProc(VContext, "Rule_swpSites", null, oTabParameterSites);
                        ApplyConstraintOnSiteTab();

                        break;
                    default:
                        tpPageName = "tpgApplSites";
                        oRes += VisualApplet.CallEventProc(VContext, "Rule_swpApplicants", null, oTabParameterApplicant);
                        ApplyConstraintOnApplicantTab(false);
                        oRes += VisualApplet.CallEventProc(VContext, "Rule_swpJobDescription", null, oTabParameterJobDescription);
                        ApplyConstraintOnJobDecsriptionTab();
                        break;
                }
            }

            // Matches pages by control ID; when none matches, the pane's current page is left as
            // it is.
            foreach (TabPage page in tp.Pages)
            {
                if (page.ID == tpPageName)
                {
                    tpStart = page;
                    break;
                }
            }

            if (tpStart != null)
                tp.Current = tpStart;

            return oRes;
        }


        /// <summary>
        /// InitialLoad()
        /// 
        /// This event is used to handle loading the initial page
        /// 
        /// </summary>
        /// <returns>Welririx.Core.Result</returns>
        protected override Result InitialLoad()
        {
            Result oRes = Result.Success;
            // The page name is read before the base load so the switch below can act on it.
            string currentPageName = GetCurrentPage();

            this.SetViewTabTitle("Start Application");

            oRes += base.InitialLoad();


            switch (currentPageName)
            {
                case "StartUseApplication.aspx":

                    IUseApplication oUse = (IUseApplication)this.CompList.GetByID(m_CDRUSE);
                    TabPane tp = (TabPane)FindControl("tpApplInfo");

                    if (tp != null && oUse != null)
                    {
                        // Must run after the base load, since it relies on the components already
                        // being in CompList.
                        SetInitialTabPage(tp, oUse);

                        // The Details tab is shown only when HasStartDetails is true, matching the
                        // start-tab choice.
                        oRes += this.Page.AddCommand(new CmdShowTab(GetDecoratedName("tpApplInfo"), "Details", HasStartDetails(oUse)));

                        // For any type key above 1, the start-info button is enabled only when the
                        // type's operating procedure has non-blank text; for example "  " trims to
                        // empty and keeps it disabled. The save button is enabled in this case
                        // too.
                        if (oUse.ApplicationType.ApplicationTypeKey > 1)
                        {
                            var disable = true;
                            var SOP = oUse.ApplicationType.StandardOperatingProcedure;
                            if (SOP != null && SOP.Trim() != "")
                                disable = false;

                            oRes += this.Page.AddCommand(new CmdSetInternalButtonDisabled("btnStartInfo", disable));
                            oRes += this.Page.AddCommand(new CmdSetActionButtonAttribute("btnSave", true, "enabled", "true"));
                        }

                        // InitView resets EstimationName to an empty string, so after InitView
                        // this copies that value into the estimate name box.
                        if (this.GetStateValue("EstimationName") != null)
                        {
                            this.SetControlValueContaining("ebEstimateName", this.GetStateValue("EstimationName").ToString());
                        }
                    }

                    break;

                case "UseApplicationAfterSave.aspx":

                    oRes += InitAfterSavePage();

                    break;

                case "UseStdOperatingProcedures.aspx":

                    IUseApplication oUse2 = (IUseApplication)CompList.GetByID(m_CDRUSE);
                    if (oUse2 != null)
                    {
                        // Only the operating-procedures page type has the spbStdOpProc panel, so
                        // other page types are skipped.
                        UseStdOperatingProcedures SOPPage = this.Page as UseStdOperatingProcedures;
                        if (SOPPage != null)
                        { SOPPage.spbStdOpProc.Inner = oUse2.ApplicationType.StandardOperatingProcedure; }
                    }

                    break;

                // On the plan copy popup, the grid cannot add rows and the copy number box is
                // hidden.
                case m_PLANCOPY_POPUPPAGE:
                    {
                        Grid planCopyGrid = (Grid)FindControl(GetDecoratedName("gPlanCopy"));
                        if (planCopyGrid != null)
                        {
                            planCopyGrid.CanAdd = false;
                        }

                        EditBox planCopyEditBox = (EditBox)FindControl(GetDecoratedName("ebCopyNo"));
                        if (planCopyEditBox != null)
                        {
                            planCopyEditBox.Visible = false;
                        }
                    }
                    break;
            };

            return oRes;
        }


        #region CDRUser Access

        /// <summary>
        /// Chooses which of two access ids a zoom should use. An id of 0 counts as no access. With
        /// view id 10 and status id 20: holding only view access returns 20, holding only status
        /// access returns 10, and holding both or neither returns 10. So when exactly one is held,
        /// the id the user lacks is returned.
        /// </summary>
        private int setZoomAccessID(int accessID1, int accessID2)
        {
            int accessIDMaster;
            bool hasZoomAccess = this.CurrentUser.HasAccess(accessID1);
            if (accessID1 == 0)
                hasZoomAccess = false;

            bool hasStatusAccess = this.CurrentUser.HasAccess(accessID2);
            if (accessID2 == 0)
                hasStatusAccess = false;

            if ((hasZoomAccess == true && hasStatusAccess == true) || (hasZoomAccess == false && hasStatusAccess == false))
            {
                accessIDMaster = accessID1;
            }
            else
            {
                if (hasZoomAccess)
                {
                    accessIDMaster = accessID2;
                }
                else
                {
                    accessIDMaster = accessID1;
                }
            }

            return accessIDMaster;
        }
        #endregion


        /// <summary>
        /// Reset Enhanced Components on Server so that client side is updated, in turn causing is to update dynamic tables
        /// </summary>
        /// <param name="coll"></param>
        /// <returns></returns>
        private Result SetEnhancedComponents(AgencyPageExtensionColl coll)
        {
            Result oRes = Result.Success;
            // Only extensions whose parent is a Component and whose child is still unset are
            // changed; all others pass through untouched.
            foreach (AgencyPageExtension agencyPageExtentsion in coll)
            {
                Component comp = agencyPageExtentsion.ParentComponent as Component;
                if (comp != null)
                {
                    if (agencyPageExtentsion.ChildComponent == null)
                    {
                        // Each enhanced child found overwrites the previous one, so the last match
                        // in the parent's Children is kept.
                        foreach (DictionaryEntry entry in comp.Children)
                        {
                            if (entry.Value is IEnhancedComponent)
                            {
                                agencyPageExtentsion.ChildComponent = (IComponent)entry.Value;
                            }
                        }
                        // Agency children are removed from the parent after the scan, whether or
                        // not an enhanced child was found.
                        comp.RemoveAgencyChildren();
                    }
                }
            }

            // Always returns Success; nothing in the loop reports a failure.
            return oRes;
        }

        public Result InitView(bool bWndOpen, int iWorkOrderNumber)
        {
            Result oRes = Result.Success;

            // Each new view starts with the data-miner flag cleared, before any site has been
            // chosen.
            this.SaveStateValue(DATAMINERFLAG, false);
            ITemplateSetup oTemplateSetupComp = (ITemplateSetup)ServerApplication.NewComponent("Welririx.CDR.TemplateSetup", null, this.CurrentUser);

            this.SaveStateValue("WorkOrderNumber", iWorkOrderNumber);

            if (oTemplateSetupComp != null)
            {
                oTemplateSetupComp.PrimaryKey = CDRProductFamily.UseApplication;
                oTemplateSetupComp.LoadByKey();
                // "address" is the default for any site option not matched below, and also when no
                // template setup is created.
                this.PrimarySite = "address";

                if (oTemplateSetupComp.PropertyOption == ApplicationSiteOption.Address)
                {
                    this.PrimarySite = "address";
                }
                else if (oTemplateSetupComp.PropertyOption == ApplicationSiteOption.Parcel)
                {
                    this.PrimarySite = "parcel";
                }
                else if (oTemplateSetupComp.PropertyOption == ApplicationSiteOption.Property)
                {
                    this.PrimarySite = "property";
                }
                else if (oTemplateSetupComp.PropertyOption == ApplicationSiteOption.Asset)
                {
                    this.PrimarySite = "asset";
                }
            }

            // Opens the start page as an 800 by 736 modal window or as the view page, depending on
            // bWndOpen.
            if (bWndOpen)
                oRes = OpenModalWindow(PagePath + "/StartUseApplication.aspx", 800, 736, "Create Use Application");
            else
                oRes = SetViewPage(PagePath + "/StartUseApplication.aspx");

            // Registers the start page name through AddCurrentPage; InitialLoad switches on the
            // name that GetCurrentPage returns.
            AddCurrentPage("StartUseApplication.aspx");

            // Resets the estimate name that InitialLoad copies into the ebEstimateName control.
            this.SaveStateValue("EstimationName", "");

            // The applet is marked as a popup so IsPopup reads true from here on.
            this.IsPopup = true;

            return oRes;
        }
    } //** End Class **
} //** End Namespace **
