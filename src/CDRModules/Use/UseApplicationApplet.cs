/*
 * Drives the viewer for one use application. InitView loads the record by key into the component
 * list that SetDefaultValues builds, then opens the viewer window. The InitialLoad overloads fill
 * the header and tab-page controls as each control loads. Access is checked per application type
 * and status code, and a user without view access gets a placeholder header and a blank tab page
 * instead. Values that must survive between requests are kept through GetStateValue and
 * SaveStateValue and cleared together in CleanUpStateSettings; these include the control name
 * prefixes, the current tab and the related-grid settings. Each Rule_swp method answers a tab
 * click by loading that tab's control into the information tab pane, and most also record the tab
 * and apply area access.
 */
using System;
using System.Web.UI;
using System.Collections.Specialized;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Business;
using Welririx.Log;
using Welririx.Property;
using Welririx.AssetManagement;
using Welririx.CDR;
using Welririx.CDR.Project;
using Welririx.CDR.Training;
using Welririx.Billing;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
    #region UseApplicationViewerApplet

    public partial class UseApplicationViewerApplet : ApplicationViewerBaseApplet
    {
        private const string PrimaryApplicantGridColumnId = "gcPrimaryApplicant";
        private const string RespAcctHolderGridColumnId = "gcRespAccountHolder";

        /// <summary>
        /// Tab name that SetDefaultValues saves as "CurrentTab" when the viewer is set up; several
        /// Rule_swp handlers overwrite it with their own tab names.
        /// </summary>
        private const string m_defaultTabID = "Job Description";
        private const string m_COMPID_USEapp_Search = "SearchApplication";
        /// <summary>
        /// Component list ID under which the viewed use application is registered; the load, access
        /// and grid methods all fetch the record with CompList.GetByID(m_APPL).
        /// </summary>
        private const string m_APPL = "UseApplication";
        private const string m_COMPID_USEapp_SearchColl = "UseApplicationCollection";
        private const string m_TMPL = "TemplateSetup";		
        private const int m_nActionAdd = 1;
        private const int m_nActionUpd = 2;
        private const string m_Relationship = "ParentChildRelationship";
        private const string m_IsAddNotUpdate = "IsAddNotUpdate";
        private const string m_UCCID_InformationUCC = "uccInformationSwap";

        private const string m_COMPID_PRIMARYAPPLICANT  = "PrimaryApplicant";
        /// <summary>
        /// State key for the index read through CurrentlyViewedApplicationIndex, which falls back
        /// to 0 when nothing is stored.
        /// </summary>
        private const string m_STATE_CurrentAppIndex    = "CurrentAppIndex";
        private const string m_STATE_GBInformationID   = "GBInformationID";
        public  const string m_COMPID_Application      = "Application";
        public  const string m_COMPID_BondApplication  = "BondApplication";
        private const string m_STATE_IsForModelHomes   = "IsForModelHomes";
        private const string m_MODELCLOSED             = "ModelClosed";

        private const string m_COMPID_EventLog = "EventLog";
        /// <summary>
        /// Holds the same string as m_IsAddNotUpdate, so both names read and write one state slot.
        /// </summary>
        private const string m_STATE_IsAddNotUpdate		= "IsAddNotUpdate";

        /// <summary>
        /// State key behind ViewDisabled; an unset slot reads as false.
        /// </summary>
        private const string m_STATE_ViewDisabled = "ViewDisabled";

        private const string m_CTRLID_NavBarID = "NBApplicationInformationViewer";
        private const string m_CTRLID_Previous = "btnViewPrev";
        private const string m_CTRLID_Next = "btnViewNext";

        /// <summary>
        /// RelatedGridSettings
        /// </summary>
        public RelatedApplications RelatedGridSettings
        {
            // Returns the object SetupRelatedApplicationsGrid last saved under this key; that
            // method is its only writer in this class.
            get { return (RelatedApplications)GetStateValue("RelatedGridSettings"); }
            set { SaveStateValue("RelatedGridSettings", value); }
        }

        /// <summary>
        /// Settings for the related applications grid.
        /// </summary>
        private void SetupRelatedApplicationsGrid()
        {
            string ApType = "";

            // The grid's rights depend on the application's type and status, so the registered
            // record is read from the component list first.
            IUseApplication obj = (IUseApplication)CompList.GetByID(m_APPL);
            if (obj != null)
            {
				ApType = obj.ApplicationType.ApplicationType;
            }

            if (ApType != null)
            {
                int nIndex = -1;

                RelatedApplications rapps;
                rapps = new RelatedApplications();
                // The title becomes "Other Applications and Cases" when the user holds the code
                // enforcement license, matching the cases family that is set up below.
                rapps.GridTitle = "Other Applications";
                if (CurrentUser.HasLicense("CDR Code Enforcement"))
                    rapps.GridTitle = rapps.GridTitle + " and Cases";
                // Grid-wide add, update and delete are switched on here; each family entry below
                // then narrows them by product license and access right.
                rapps.bGridCanAdd = true;
                rapps.bGridCanUpdate = true;
                rapps.bGridCanDelete = true;

                // 7- BS, 4- CE, 6- L, 3- PLN, 8- PRJ, 5 - TL
                rapps.Families = new FamilyStruct[6];
                
                // The Families array has exactly six slots, one per nIndex++ (indexes 0 to 5).
                // Adding a family means enlarging the array, or a seventh increment runs past the
                // end and throws IndexOutOfRangeException. nIndex starts at -1, so this first
                // increment puts building permits at index 0, and the block order fixes each
                // family's slot.
                nIndex++;
                rapps.Families[nIndex].Family = (int)CDRProductFamily.BuildingPermits;
                // Without the product license the family keeps all three flags false. With it,
                // each flag comes from HaveAccRight, given one right path under the application
                // type and one ending in the application's current status code.
                if (CurrentUser.HasLicense("CDR Building Permits"))
                {
                    // Example: type "Home Office" with status code "A" passes ".../Application
                    // Types/Home Office/.../View Building Applications/Add" and ".../View Building
                    // Applications/Add/Status/A".
                    rapps.Families[nIndex].bCanAdd = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Building Applications/Add",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Building Applications/Add/Status/" + obj.UseApplicationStatus.Code);
                    rapps.Families[nIndex].bCanDelete = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Building Applications/Delete",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Building Applications/Delete/Status/" + obj.UseApplicationStatus.Code);
                    rapps.Families[nIndex].bCanEdit = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Building Applications/Update",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Building Applications/Update/Status/" + obj.UseApplicationStatus.Code);
                }
                else
                {
                    rapps.Families[nIndex].bCanAdd = false;
                    rapps.Families[nIndex].bCanDelete = false;
                    rapps.Families[nIndex].bCanEdit = false;
                }
                nIndex++;
                // Slot 1 follows the same license-then-rights pattern, with right paths naming
                // View Cases.
                rapps.Families[nIndex].Family = (int)CDRProductFamily.CodeEnforcement;
                if (CurrentUser.HasLicense("CDR Code Enforcement"))
                {
                    rapps.Families[nIndex].bCanAdd = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Cases/Add",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Cases/Add/Status/" + obj.UseApplicationStatus.Code);
                    rapps.Families[nIndex].bCanDelete = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Cases/Delete",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Cases/Delete/Status/" + obj.UseApplicationStatus.Code);
                    rapps.Families[nIndex].bCanEdit = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Cases/Update",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Cases/Update/Status/" + obj.UseApplicationStatus.Code);
                }
                else
                {
                    rapps.Families[nIndex].bCanAdd = false;
                    rapps.Families[nIndex].bCanDelete = false;
                    rapps.Families[nIndex].bCanEdit = false;
                }

                nIndex++;
                // Slot 2, licensing, gated by the CDR Licensing license and the View Licenses
                // rights.
                rapps.Families[nIndex].Family = (int)CDRProductFamily.Licensing;
                if (CurrentUser.HasLicense("CDR Licensing"))
                {
                    rapps.Families[nIndex].bCanAdd = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Licenses/Add",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Licenses/Add/Status/" + obj.UseApplicationStatus.Code);
                    rapps.Families[nIndex].bCanDelete = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Licenses/Delete",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Licenses/Delete/Status/" + obj.UseApplicationStatus.Code);
                    rapps.Families[nIndex].bCanEdit = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Licenses/Update",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Licenses/Update/Status/" + obj.UseApplicationStatus.Code);
                }
                else
                {
                    rapps.Families[nIndex].bCanAdd = false;
                    rapps.Families[nIndex].bCanDelete = false;
                    rapps.Families[nIndex].bCanEdit = false;
                }

                nIndex++;
                // Slot 3, planning, gated by the CDR Planning license and the View Planning
                // Applications rights.
                rapps.Families[nIndex].Family = (int)CDRProductFamily.Planning;
                if (CurrentUser.HasLicense("CDR Planning"))
                {
                    rapps.Families[nIndex].bCanAdd = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Planning Applications/Add",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Planning Applications/Add/Status/" + obj.UseApplicationStatus.Code);
                    rapps.Families[nIndex].bCanDelete = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Planning Applications/Delete",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Planning Applications/Delete/Status/" + obj.UseApplicationStatus.Code);
                    rapps.Families[nIndex].bCanEdit = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Planning Applications/Update",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Planning Applications/Update/Status/" + obj.UseApplicationStatus.Code);
                }
                else
                {
                    rapps.Families[nIndex].bCanAdd = false;
                    rapps.Families[nIndex].bCanDelete = false;
                    rapps.Families[nIndex].bCanEdit = false;
                }
                
                nIndex++;
                // Slot 4, projects, gated by the CDR Project license and the View Projects rights.
                rapps.Families[nIndex].Family = (int)CDRProductFamily.Project;
                if (CurrentUser.HasLicense("CDR Project"))
                {
                    rapps.Families[nIndex].bCanAdd = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Projects/Add",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Projects/Add/Status/" + obj.UseApplicationStatus.Code);
                    rapps.Families[nIndex].bCanDelete = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Projects/Delete",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Projects/Delete/Status/" + obj.UseApplicationStatus.Code);
                    rapps.Families[nIndex].bCanEdit = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Projects/Update",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Projects/Update/Status/" + obj.UseApplicationStatus.Code);
                }
                else
                {
                    rapps.Families[nIndex].bCanAdd = false;
                    rapps.Families[nIndex].bCanDelete = false;
                    rapps.Families[nIndex].bCanEdit = false;
                }
                
                nIndex++;
                // Slot 5 is the last of the six; after this increment nIndex equals 5, the array's
                // final index.
                rapps.Families[nIndex].Family = (int)CDRProductFamily.TradeLicensing;
                if (CurrentUser.HasLicense("CDR Trade Licensing"))
                {
                    rapps.Families[nIndex].bCanAdd = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Trade Licenses/Add",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Trade Licenses/Add/Status/" + obj.UseApplicationStatus.Code);
                    rapps.Families[nIndex].bCanDelete = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Trade Licenses/Delete",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Trade Licenses/Delete/Status/" + obj.UseApplicationStatus.Code);
                    rapps.Families[nIndex].bCanEdit = CurrentUser.HaveAccRight(
                        "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Related Records/View Linked Applications/View Trade Licenses/Update",
                        "CDR/Use/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Trade Licenses/Update/Status/" + obj.UseApplicationStatus.Code);
                }
                else
                {
                    rapps.Families[nIndex].bCanAdd = false;
                    rapps.Families[nIndex].bCanDelete = false;
                    rapps.Families[nIndex].bCanEdit = false;
                }

                // Saved to state so the settings outlive this request; they are read back through
                // RelatedGridSettings.
                RelatedGridSettings = rapps;
            }
        }

        /// <summary>
        /// Temporarily stores the ID of the decorated header UCC.
        /// </summary>
        protected string uccHeaderDecoratedID
        {
            // Returns an empty string rather than null when nothing is stored, so callers always
            // get a string.
            get {
                if (GetStateValue("uccHeaderDecoratedID") != null)
                    return (string)GetStateValue("uccHeaderDecoratedID");
                else
                    return "";
            }
            // Written in InitialLoad(string) when the information control is swapped, as the part
            // of the decorated uccHeader name before "uccHeader".
            set { SaveStateValue("uccHeaderDecoratedID", value); }
        }

        /// <summary>
        /// Determines if the view could be accessed the last time an application
        /// was viewed.
        /// </summary>
        public bool WasLastShown
        {
            // The unboxing cast has no null guard, so the value must be saved before it is read;
            // both InitialLoad overloads set it alongside HasViewAccess.
            get { return (bool)GetStateValue("WasLastShown"); }
            set { SaveStateValue("WasLastShown", value); }
        }

        /// <summary>
        /// Determines if the current view is disabled because there is no primary applicant.
        /// </summary>
        protected bool ViewDisabled
        {
            // Treats a missing state entry as false, so the view counts as enabled until something
            // saves true.
            get { return GetStateValue(m_STATE_ViewDisabled) != null && (bool)GetStateValue(m_STATE_ViewDisabled) == true; }
            set { SaveStateValue(m_STATE_ViewDisabled, value); }
        }

        /// <summary>
        /// Determines if the user has registered asset management.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                // Server-wide purchase check; InitialLoad(string) requires it before it picks the
                // asset browser for the header.
                return (CurrentUser.HasPurchasedServerLicense("Asset Management"));
            }
        }

        protected override string PageUrl
        {
            // determines the url to return to when deleting an application
            get { return PagePath + "/UseInformationViewerSearch.aspx"; }
        }

        /// <summary>
        /// Index of the currently viewed application.
        /// </summary>
        protected int CurrentlyViewedApplicationIndex
        {
            // Defaults to 0 when no index has been saved.
            get { return GetStateValue(m_STATE_CurrentAppIndex) != null ? (int)GetStateValue(m_STATE_CurrentAppIndex) : 0; }
            set { this.SaveStateValue(m_STATE_CurrentAppIndex, value); }
        }
        
        /// <summary>
        /// Holds the ID of the Information GB
        /// </summary>
        protected string GBInformationID
        {
            get 
            {
                // Falls back to "GBInformation" when no ID is stored; CleanUpStateSettings clears
                // the slot, so the default returns after cleanup.
                return GetStateValue(m_STATE_GBInformationID) != null ? (string)GetStateValue(m_STATE_GBInformationID) : "GBInformation";
            }
            set { this.SaveStateValue(m_STATE_GBInformationID,value); }
        }

        protected string PropertyTabURL
        {
            // Backed by m_PropertyTabURL, which SetDefaultValues sets only when the template setup
            // loads successfully.
            get { return m_PropertyTabURL; }
        }

        protected string SessionPopupSource
        {
            // Appending the instance ID gives each viewer instance its own session key for the
            // popup source; CleanUpStateSettings removes that entry.
            get { return this.VContext.InstanceId + "_SOURCE"; }
        }

        protected string CurrentApType
        {
            // Empty string when unset.
            get { return GetStateValue("CurrentApType") == null ? "" : (string)GetStateValue("CurrentApType"); }
            set { SaveStateValue("CurrentApType", value); }
        }

        protected bool IsForModelHomes
        {
            // False unless true has been stored.
            get { return (GetStateValue(m_STATE_IsForModelHomes) != null && (bool)GetStateValue(m_STATE_IsForModelHomes)); }
            set { this.SaveStateValue(m_STATE_IsForModelHomes, value); }
        }

        public override Result InitView()
        {
            // Sets the view page to PageUrl, the search page, and passes its Result straight back.
            Result res = SetViewPage(PageUrl);

            return res;
        }

        protected override Result InitialLoad()
        {
            Result rResult = Result.Success;

            // Access depends on the registered record's type and status, so it is evaluated before
            // any control is swapped in.
            IUseApplication obj = (IUseApplication)CompList.GetByID(m_APPL);
            if (obj != null)
            {
                // Both right paths are built from the record: one under its application type, one
                // ending in its current status code.
                HasViewAccess = CurrentUser.HaveAccRight(
                    "CDR/Use/Application Types/" + obj.ApplicationType.ApplicationType + "/Application/View Application/View Application",
                    "CDR/Use/Status Codes/Application/View Application/View/Status/" + obj.UseApplicationStatus.Code);
                // WasLastShown mirrors HasViewAccess so later requests can tell whether the last
                // application viewed was accessible.
                WasLastShown = HasViewAccess;
            }
            else
            {
                HasViewAccess = false;
                WasLastShown = false;
            }
            // Navigation button access is set whatever the outcome above; its Result is asserted
            // rather than added to rResult.
            SetNavBarButtonAccess().Assert();

            // RegisterSearchGB runs for every viewer page, before the page-specific branches
            // below.
            RegisterSearchGB();

            // setup the viewer pages
            if (Page.ViewPage.IndexOf("UseApplicationViewer.aspx") != -1)
            {
                // The base load runs only on the main viewer page, and its Result is combined with
                // the steps after it.
                rResult += base.InitialLoad();

                rResult += SetViewerTitle(true);

                if (HasViewAccess)
                {
                    // HEADERS NEVER GET SETUP THROUGH THE TABS CODE, MUST BE CALLED HERE.
                    rResult += SwapView("uccHeader", PagePath + "/UseApplicationViewerHeader.ascx");
                    // The tab-pages control is swapped in right after the header, so the status
                    // label searched for next can be found.
                    rResult += SwapView("uccTabPages", PagePath + "/UseApplicationViewerTabPages.ascx");

                    // The status label is looked up to learn the name prefix the framework gave
                    // the tab controls.
                    Label lblTab_AppStat1 = (Label)FindControl(GetDecoratedName("labelAppStat1"));
                    if (lblTab_AppStat1 != null)
                    {
                        // The prefix is everything in ClientID before "labelAppStat1"; for
                        // example, "a_b_labelAppStat1" gives index 4 and prefix "a_b_". An index
                        // of 0 (no prefix) or -1 (not found) leaves DecoratorTabPane unchanged.
                        int nIndex = lblTab_AppStat1.ClientID.IndexOf("labelAppStat1");
                        if (nIndex > 0)
                        {
                            string strTabDecorator = lblTab_AppStat1.ClientID.Substring(0, nIndex);
                            DecoratorTabPane = strTabDecorator;
                        }
                    }

                    // Header text is set only after the access-granted header and tab controls are
                    // in place.
                    rResult += SetHeaderAreaText();
                }
                else
                {
                    // Without view access, the header and tab area get placeholder controls
                    // instead of the real ones.
                    rResult += SwapView("uccHeader", PagePath + "/UseApplicationViewerHeaderNo.ascx");
                    rResult += SwapView("uccTabPages", PagePath + "/UseDetailBlankPage.ascx");
                }
            }
            else if (Page.ViewPage.IndexOf("UseApplViewerSOP") != -1)
            {
                // On the standard operating procedure page, the page content is filled from the
                // application type's procedure text.
                IUseApplication useApp = (IUseApplication)CompList.GetByID(m_APPL);
                // A missing application replaces rResult with an error rather than adding to it.
                if (useApp != null)
                {
                    UseApplViewerSOP sopPage = Page as UseApplViewerSOP;
                    // The 'as' cast gives null when the page is some other type; in that case
                    // nothing is filled and no error is raised.
                    if (sopPage != null)
                        sopPage.spbStdOpProc.Inner = useApp.ApplicationType.StandardOperatingProcedure;
                }
                else
                    rResult = new Result(this, 1, ResultSeverity.Error, "Use Application is null in IntialLoad.");
            }
            else if (Page.ViewPage.IndexOf("UseApplViewerRelationShipEditorParent.aspx") != -1 ||
                     Page.ViewPage.IndexOf("UseApplViewerRelationShipEditorChild.aspx") != -1
            )
            {
                // The value is cast without a null check, so the relationship editor pages expect
                // IsAddNotUpdate to be saved before they load; false means an existing
                // relationship is being updated.
                bool addNotUpdate = (bool)GetStateValue(m_IsAddNotUpdate);
                if (addNotUpdate == false)
                {
                    // When updating, the application number box is disabled so the number can't be
                    // edited.
                    rResult += this.EnableControl(GetDecoratedName("ebAppNo"), false);
                }
            }
            return rResult;
        }

        protected override Result InitialLoad(string id)
        {
            Result result = Result.Success;

            // The base load runs first for every control id, and its Result gates the checks
            // below.
            result += base.InitialLoad(id);

            // TSRs are currently setup through the initialLoad, so only check them if
            // it isn't the original initial load.
            if(GetStateValue("InOriginalInitialLoad") == null)
                result += SetAccessOnTabSwap(id);

            // Nothing below runs after a failure or for a null id, because every branch calls
            // IndexOf on id.
            if (result.IsSuccess && id != null)
            {
                // Header work runs only for the header control and only with view access, so the
                // placeholder header never gets a site browser.
                if (id.IndexOf("uccHeader") != -1 && HasViewAccess)
                {
                    IUseApplication useApp = (IUseApplication)CompList.GetByID(m_APPL);
                    // A null application overwrites result with an error; the constraint check and
                    // applet reloads after it still run.
                    if (useApp != null)
                    {
                        // The site browser is chosen in this order: parcel, then property, then
                        // asset (only with the asset license), and otherwise address. Keys of 1 or
                        // less count as not set. For example, ParcelKey 0 and PropertyKey 12 picks
                        // the property browser, while AssetKey 7 without the license falls through
                        // to the address browser.
                        if (useApp.Parcel.ParcelKey > 1)
                        {
                            result += SwapView(GetDecoratedName("uccPrimarySiteBrowser"), PagePath + "/UseApplicationViewerParcelBrowser.ascx");
                        }
                        else if (useApp.Property.PropertyKey > 1)
                        {
                            result += SwapView(GetDecoratedName("uccPrimarySiteBrowser"), PagePath + "/UseApplicationViewerPropertyBrowser.ascx");
                        }
                        else if (useApp.Asset.AssetKey > 1 && HasAsset)
                        {
                            result += SwapView(GetDecoratedName("uccPrimarySiteBrowser"), PagePath + "/UseAssetBrowser.ascx");
                        }
                        else
                        {
                            result += SwapView(GetDecoratedName("uccPrimarySiteBrowser"), PagePath + "/UseApplicationViewerAddressBrowser.ascx");
                        }
                    }
                    else
                        result = new Result(this, 1, ResultSeverity.Error, "Use Application is null in InitialLoad.");

                    // Constraint checks and applet reloads add to result rather than being gated
                    // on it, so they run after any browser swap, successful or not.
                    result += InitialLoadCheckConstraints("UseApplicationViewerHeader");
                    result += ReloadAddressApplets();
                    result += ReloadApplicantsApplets();
                }
                if (id.IndexOf("uccTabPages") != -1 && HasViewAccess)
                {
                    // The tab pane's ClientID prefix becomes TabDecorator, which every Rule_swp
                    // handler puts in front of "tpApplInfo".
                    TabPane tbApplInfo = (TabPane)FindControl(GetDecoratedName("tpApplInfo"));
                    if (tbApplInfo != null)
                    {
                        // Same prefix rule as for the status label: "p_tpApplInfo" gives index 2
                        // and TabDecorator "p_".
                        int nIndex = tbApplInfo.ClientID.IndexOf("tpApplInfo");
                        if (nIndex > 0)
                        {
                            // Stored tab IDs are dropped only when a prefix is found; with no
                            // prefix, TabDecorator becomes empty and TabIds keeps its entries.
                            TabIds.Clear();
                            TabDecorator = tbApplInfo.ClientID.Substring(0, nIndex);
                        }
                        else
                        {
                            TabDecorator = "";
                        }

                        // Tab access by application type is applied whenever the pane is found,
                        // whether or not it has a prefix.
                        SetAccessFromApType(tbApplInfo);
                    }
                }

                // UCC is set in header FIRST, then uccInformation is set through the tabs
                // This section enables / disables the UCC, depending on whether
                // it was reloaded with a View Application or an Edit Application URL
                if (id.IndexOf(m_UCCID_InformationUCC) != -1)
                {
                    // Repeats the page-level access check when the information control reloads, so
                    // access reflects the record currently in the component list.
                    IUseApplication obj = (IUseApplication)CompList.GetByID(m_APPL);
                    if (obj != null)
                    {
                        HasViewAccess = CurrentUser.HaveAccRight(
                            "CDR/Use/Application Types/" + obj.ApplicationType.ApplicationType + "/Application/View Application/View Application",
                            "CDR/Use/Status Codes/Application/View Application/View/Status/" + obj.UseApplicationStatus.Code);
                        WasLastShown = HasViewAccess;
                    }
                    else
                    {
                        HasViewAccess = false;
                        WasLastShown = false;
                    }

                    SetNavBarButtonAccess().Assert();
                    
                    result += SetViewerTitle(true);

                    // With view access, the real header and tabs are swapped in; without it, only
                    // the title and navigation state change here.
                    if (HasViewAccess)
                    {
                        // Unlike the page-level load, the swap targets here are decorated names.
                        result += SwapView(GetDecoratedName("uccHeader"), PagePath + "/UseApplicationViewerHeader.ascx");
                        // After the two swaps, uccHeaderDecoratedID is set to the text before
                        // "uccHeader" in its decorated name; "p_uccHeader" gives "p_". The
                        // decorated name must contain "uccHeader", since an IndexOf of -1 would
                        // make Substring throw.
                        result += SwapView(GetDecoratedName("uccTabPages"), PagePath + "/UseApplicationViewerTabPages.ascx");

                        // Get the 'decorated' identifier for the uccHeader
                        uccHeaderDecoratedID = GetDecoratedName("uccHeader").Substring(0, GetDecoratedName("uccHeader").IndexOf("uccHeader"));

                        Label lblTab_AppStat1 = (Label)FindControl(GetDecoratedName("labelAppStat1"));
                        if (lblTab_AppStat1 != null)
                        {
                            // Same prefix derivation as in InitialLoad(), refreshing
                            // DecoratorTabPane for the newly swapped tabs.
                            int nIndex = lblTab_AppStat1.ClientID.IndexOf("labelAppStat1");
                            if (nIndex > 0)
                            {
                                string strTabDecorator = lblTab_AppStat1.ClientID.Substring(0, nIndex);
                                DecoratorTabPane = strTabDecorator;
                            }
                        }

                        result += SetHeaderAreaText();
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// When going to the UseViewer, all openwindows that were setup to view the Application should have this code spawned in the confirm function.
        /// Initiates all of the variables necessary to operate on the application.
        /// </summary>
        public Result InitView(object objKey, bool bInitInfoViewer)
        {
            Result rResult = Result.Success;

            // The key may arrive wrapped in an array or as a string. After unwrapping, a string is
            // parsed with Int32.Parse, so "42" gives 42 while "A42" throws FormatException.
            objKey = UnwrapArray(objKey);
            if (objKey is string)
                objKey = Int32.Parse(objKey as string);

            // The single-argument overload passes true, so only direct callers of this overload
            // can skip the info-viewer setup.
            if (bInitInfoViewer)
                InitInfoViewer(objKey, m_APPL);

            // This is an unboxing cast, so after the steps above the key must be an int, or it
            // throws InvalidCastException.
            int nUseKey = (int)objKey;

            IUseApplication obj = (IUseApplication)CompList.GetByID(m_APPL);

            // The key is set on the registered record before LoadByKey, whose Result replaces
            // rResult.
            obj.UseApplicationKey = nUseKey;
            // Use Application
            rResult = obj.LoadByKey();

            // The primary applicant is set up from the just-loaded record, and its Result is added
            // to the load Result.
            rResult += SetPrimaryApplicant();

            //Load the Related Records
            obj.ParentRelationships.LoadByID();
            // Parent and child relationships load after the record. Their Results are not combined
            // into rResult, so only the record and applicant steps decide whether the window
            // opens.
            obj.ChildrenRelationships.LoadByID();

            if (rResult.IsSuccess)
            {
                // The billing flag is refreshed only when loading succeeded.
                UseCDRBilling = CurrentUser.HasPurchasedServerLicense("CDR Billing");
            }

            // The 820 by 776 viewer window opens only on success.
            if (rResult.IsSuccess)
                rResult = OpenWindow(m_PageURL, 820, 776);

            // This runs even on failure. It keeps m_PageURL from its first "/" onward, so
            // "x/UseApplicationViewer.aspx" becomes "/UseApplicationViewer.aspx".
            SaveStateValue("CurrentPage", m_PageURL.Substring(m_PageURL.IndexOf("/")));
            return rResult;
        }

        /// <summary>
        /// When going to the UseViewer, all openwindows that were setup to view the Application should have this code spawned in the confirm function.
        /// Initiates all of the variables necessary to operate on the application.
        /// </summary>
        public override Result InitView(object objKey)
        {
            return InitView(objKey, true);
        }

        /// <summary>
        /// Setup defaults for application viewer.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            // All registration below depends on the base defaults succeeding; on failure, that
            // Result is returned unchanged.
            Result rResult = base.SetDefaultValues();

            if (rResult.IsSuccess)
            {
                PageValidationMode = default(PageValidationMode);
                // Resets the remembered tab to m_defaultTabID and the popup-key flag to false.
                SaveStateValue("CurrentTab", m_defaultTabID);
                SaveStateValue(m_KeyFromPopup, false);

                // The list is cleared before components are added, so repeated calls start from an
                // empty list.
                if (CompList != null)
                    CompList.Clear();

                // A fresh dictionary replaces any tab IDs recorded for a previous application.
                TabIds = new HybridDictionary();

                // setup the Primary Applicant
                CompList.Add("Welririx.Resources.Contact", m_COMPID_PRIMARYAPPLICANT);

                //Use Application
                CompList.Add("Welririx.CDR.Use.UseApplication", m_APPL);

                // Relationships
                CompList.Add("Welririx.CDR.Use.ParentChildRelationship", m_Relationship);
                // ProjUseApp
                CompList.Add("Welririx.CDR.Project.ProjectUseApplication", m_UseApp);
                // A second use application and a collection are registered under search IDs,
                // separate from the viewed record under m_APPL.
                CompList.Add("Welririx.CDR.Use.UseApplication", m_COMPID_USEapp_Search);
                CompList.Add("Welririx.CDR.Use.UseApplicationCollection", m_COMPID_USEapp_SearchColl);

                // The event log component is registered under m_COMPID_EventLog alongside the
                // application components.
                CompList.Add("Welririx.CDR.Use.Log", m_COMPID_EventLog);

                // setup the Template Setup
                ITemplateSetup objTmpl = (ITemplateSetup)NewComponent("Welririx.CDR.TemplateSetup", Context.CurrentUser);

                // The template setup is loaded for the use permits family. The viewer and property
                // tab URLs are set only when that load succeeds; otherwise they keep any earlier
                // values.
                if (objTmpl != null)
                {
                    objTmpl.PrimaryKey = CDRProductFamily.UsePermits;
                    // This replaces rResult, so a failed template load becomes the method's result
                    // even though the registrations after it still run.
                    rResult = objTmpl.LoadByKey();

                    if (rResult.IsSuccess)
                    {
                        m_PageURL = PagePath + "/UseApplicationViewer.aspx";
                        m_PropertyTabURL = PagePath + "/UseApplViewerTabProperty.ascx";
                    }
                }

                // The general and bond application components are registered whatever the template
                // outcome, since they sit outside the template check.
                CompList.Add("Welririx.CDR.Application", m_COMPID_Application);
                CompList.Add("Welririx.CDR.BondApplication", m_COMPID_BondApplication);

                CompList.Add(NewComponent("Welririx.Resources.Contact"), "Info");

                // The billing account component is registered only with the CDR Billing server
                // license.
                if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                    CompList.Add("Welririx.Billing.Account", "Account");
            }

            return rResult;
        }

        /// <summary>
        /// Cleans up state values used by this applet.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Base cleanup runs first, then this applet's own state keys are cleared.
            base.CleanUpStateSettings();

            ClearStateValue(m_KeyFromPopup);
            ClearStateValue("CurrentApType");
            ClearStateValue("CurrentPage");
            ClearStateValue("InOriginalInitialLoad");
            ClearStateValue("IsAddNotUpdate");
            ClearStateValue(m_STATE_GBInformationID);
            ClearStateValue(m_STATE_IsForModelHomes);
            ClearStateValue("RelatedGridSettings");
            ClearStateValue("HasViewAccess");
            ClearStateValue("WasLastShown");
            ClearStateValue("TabDecorator");
            ClearStateValue("IsAddNotUpdate");
            ClearStateValue(m_STATE_ViewDisabled);
            ClearStateValue(m_STATE_CurrentAppIndex);
            ClearStateValue("uccHeaderDecoratedID");
            ClearStateValue("PrevSource");

            // The popup source is kept in session, not applet state, so it is removed separately.
            VContext.Session.Remove(SessionPopupSource);
        }
        /// <summary>
        /// Handles applicant tab selection.
        /// </summary>
        public Result Rule_swpApplicants(params object[] keys)
        {
            Result result = Result.Success;

            // Each tab handler clears "BoolOnParentTab" before filling its tab.
            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Applicants");
            // keys[0] is the target control id and is cast to string; an empty keys array throws
            // IndexOutOfRangeException.
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabApplicants.ascx");
            // Records the tab under its name, together with the control id and this handler's
            // name.
            AddTabId("Applicants", (string)keys[0], "Rule_swpApplicants");

            // Applicants area access is applied only when the tab filled successfully; the
            // reviews, inspections, conditions and license handlers add their access Result
            // whether or not the fill succeeded.
            if (result.IsSuccess)
                result = SetAccessOnApplicantsArea("I");

            return result;
        }
        /// <summary>
        /// Handles status tab selection.
        /// </summary>
        public Result Rule_swpStatus(params object[] keys)
        {
            Result result = Result.Success;

            ClearStateValue("BoolOnParentTab");

            // The status, activities and plan conditions handlers neither save CurrentTab nor call
            // AddTabId or an area access check.
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabStatus.ascx");

            return result;
        }
        /// <summary>
        /// Handles activities tab selection.
        /// </summary>
        public Result Rule_swpActivities(params object[] keys)
        {
            Result result = Result.Success;

            ClearStateValue("BoolOnParentTab");

            // As with the status tab, only the fill runs here.
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabActivities.ascx");

            return result;
        }
        /// <summary>
        /// Handles reviews tab selection.
        /// </summary>
        public Result Rule_swpReviews(params object[] keys)
        {
            Result result = Result.Success;

            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Reviews");
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabReviews.ascx");
            AddTabId("Reviews", (string)keys[0], "Rule_swpReviews");

            // Reviews access is added whether or not FillTab succeeded.
            result += SetAccessOnReviewsArea("I");

            return result;
        }
        /// <summary>
        /// Handles inspections tab selection.
        /// </summary>
        public Result Rule_swpInspections(params object[] keys)
        {
            Result result = Result.Success;

            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Inspections");
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabInspections.ascx");
            AddTabId("Inspections", (string)keys[0], "Rule_swpInspections");

            // Inspections access is added after the fill, whatever the fill's outcome.
            result += SetAccessOnInspectionsArea("I");

            return result;
        }
        /// <summary>
        /// Handles conditions tab selection.
        /// </summary>
        public Result Rule_swpConditions(params object[] keys)
        {
            Result result = Result.Success;

            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Conditions");
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabConditions.ascx");
            AddTabId("Conditions", (string)keys[0], "Rule_swpConditions");

            // Conditions access is added after the fill, whatever the fill's outcome.
            result += SetAccessOnConditionsArea("I");

            return result;
        }
        /// <summary>
        /// Handles professional license tab selection.
        /// </summary>
        public Result Rule_swpProfLicense(params object[] keys)
        {
            Result result = Result.Success;

            ClearStateValue("BoolOnParentTab");
            // The saved tab name "Required Licenses" differs from the handler's name but matches
            // the name passed to AddTabId.
            SaveStateValue("CurrentTab", "Required Licenses");
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabProfessionalLicense.ascx");
            AddTabId("Required Licenses", (string)keys[0], "Rule_swpProfLicense");

            // License area access is added after the fill, whatever the fill's outcome.
            result += SetAccessOnProfLicenseArea("I");

            return result;
        }
        /// <summary>
        /// Handles plan conditions tab selection.
        /// </summary>
        public Result Rule_swpPlanConds(params object[] keys)
        {
            Result result = Result.Success;

            ClearStateValue("BoolOnParentTab");

            // As with the status tab, only the fill runs here, so the current tab and tab IDs keep
            // their earlier values.
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabPlanConds.ascx");

            return result;
        }
    }
    #endregion
}
