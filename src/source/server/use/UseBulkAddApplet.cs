/*
 * Creates several new use applications in one pass, each modelled on a source application, and
 * lets the user choose which parts of the source each copy inherits. InitView loads the source by
 * key and opens the main page, while SetDefaultValues and InitialLoad register the shared
 * components and prepare whichever page CurrentPage names. Checkbox, site-grid, popup and
 * map-drawer events record the user's choices in state: a PageValues object for the options, and a
 * new-sites collection whose size is mirrored in PropertiesCount. OnCreateApplicationGroup reads
 * all of this and may first detour through a modal applicant page that calls back into it. It then
 * builds, saves, links and clears one reused application component per copy. CleanUpStateSettings
 * removes the named state values when the applet is done.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web.Metadata;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.CDR.Util;
using Welririx.Core.Security;
using Welririx.AssetManagement;
using Welririx.Property;

namespace Welririx.CDR.Use
{
	public class UseBulkAddApplet : BaseApplicationGroupAddApplet
	{
        /// <summary>
        /// Server license name that HasAsset checks together with the template's ShowAsset flag.
        /// </summary>
        private const string m_Asset = "Asset Management";
        /// <summary>
        /// Component-list ID of the use application that holds the source record; InitView and
        /// OnCreateApplicationGroup both load it by the source key, and InitialLoad and SetAccess
        /// read its type and status.
        /// </summary>
        private const string m_APUse = "UseApplication";

        /// <summary>
        /// Component-list ID of the new-sites collection; under the entered-sites method each entry
        /// becomes the primary site of one created application, in collection order.
        /// </summary>
        private const string m_NEWPROPS = "NewSiteProperties";
        /// <summary>
        /// Component-list ID of a second site collection that AddSourceProperty fills with at most
        /// one entry describing the source's primary site.
        /// </summary>
        private const string m_COPYPROP = "CopySiteProperties";

        /// <summary>
        /// State key under which the PageValues option flags are stored.
        /// </summary>
        private const string m_PAGEVALUES = "PageValues";
        /// <summary>
        /// State key for the page name that InitialLoad branches on: the applicant edit page or the
        /// main bulk-add page.
        /// </summary>
        private const string m_CurrPage = "CurrentPage";
        /// <summary>
        /// Component-list ID of the applicant the user picks as primary on the applicant edit page;
        /// OnCreateApplicationGroup copies it into each new application.
        /// </summary>
        private const string m_Applicant = "Applicant";

        /// <summary>
        /// Component-list ID of the application type component the user selects;
        /// CleanUpStateSettings also clears it as a state key.
        /// </summary>
        private const string AppTypeCompCompListId = "ApplicationTypeComponent";
        /// <summary>
        /// State key holding the chosen application type name as a string; InitialLoad and the
        /// applicant copy in OnCreateApplicationGroup read it back.
        /// </summary>
        private const string AppTypeCompListId = "AppType";
        #region Attributes

        /// <summary>
        /// Option flags set by the checkboxes through SetCheckBoxValue; SetDefaultValues stores a
        /// fresh PageValues, so all flags start from that object's defaults on each run.
        /// </summary>
        private PageValues GroupAddSettings
        {
            get { return (PageValues)GetStateValue(m_PAGEVALUES); }
            set { SaveStateValue(m_PAGEVALUES, value); }
        }

        /// <summary>
        /// Number of entries in the new-sites collection as last synced by the site handlers;
        /// SetDefaultValues sets it to 0, and it must be set before any read because the getter
        /// unboxes the stored value straight to int.
        /// </summary>
        private int PropertiesCount
        {
            get { return (int)GetStateValue("PropertiesCount"); }
            set { SaveStateValue("PropertiesCount", value); }
        }

        /// <summary>
        /// Name of the page currently being served; InitialLoad uses it to decide which page's
        /// controls to prepare, so it is set before every window open or modal close.
        /// </summary>
        private string CurrentPage
        {
            get { return (string)GetStateValue(m_CurrPage); }
            set { SaveStateValue(m_CurrPage, value); }
        }

        /// <summary>
        /// True only after OnUseApplicantEditSave has confirmed a primary applicant; a missing
        /// state value reads as false, and OnCreateApplicationGroup resets it to false after each
        /// billing-licensed run.
        /// </summary>
        private bool bIsDefaultApplicantSelected
        {
            get 
            {
                if ((GetStateValue("bIsDefaultApplicantSelected") != null) && ((bool)GetStateValue("bIsDefaultApplicantSelected")))
                {
                    return true;
                }

                return false;
            }
            set { SaveStateValue("bIsDefaultApplicantSelected", value); }
        }


        /// <summary>
        /// Each read returns a new key and stores it: the first read gives 0, the next 1, then 2
        /// and so on. These keys label new-sites entries so grid deletions can find them with
        /// RemoveByKey; reading the property twice consumes two keys.
        /// </summary>
        private int NextKey
        {
            get
            {
                if (GetStateValue<int?>("NextKey") != null)
                {
                    int i = GetStateValue<int>("NextKey") + 1;
                    SaveStateValue("NextKey", i);
                    return i;
                }
                else
                {
                    SaveStateValue("NextKey", 0);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Cached lazily in state: the first read loads the template setup for the Use family and
        /// yields true only when the template shows assets and the asset server license is
        /// purchased; later reads return the stored value until CleanUpStateSettings clears it or
        /// the setter overwrites it.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                if (GetStateValue("HasAsset") == null)
                { 
                    bool bHasAsset = false;

                    Result m_Result = Result.Success;
                    ITemplateSetup oTemplateSetup = NewComponent<ITemplateSetup>();
                    oTemplateSetup.CDRProductFamily = CDRProductFamily.Use;
                    oTemplateSetup.LoadByKey();

                    if (oTemplateSetup.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset))
                    {
                        bHasAsset = true;
                    }
                    
                    SaveStateValue("HasAsset", bHasAsset);

                    return bHasAsset;
                }
                else
                {
                    return (bool)GetStateValue("HasAsset");
                }
            }
            set
            {
                SaveStateValue("HasAsset", value);
            }
        }
        #endregion Attributes

        public UseBulkAddApplet()
		{
		}

        /// <summary>
        /// OVERRIDE This method is called by ThinClient communication router during the initial entry point for applet
        /// </summary>
        /// <param name="UseKey">UseApplicationKey</param>
        /// <returns></returns>
        public override Result InitView(object UseKey)
        {
            Result m_Result = Result.Success;
            
            // The source key is kept in state because OnCreateApplicationGroup later reloads the
            // source application from it, and the int cast below requires UseKey to hold an int.
            SaveStateValue("SourceUseKey", UseKey);
            IUseApplication oUseApp = (IUseApplication)CompList.GetByID(m_APUse);
            oUseApp.UseApplicationKey = (int)UseKey;
            oUseApp.LoadByKey();
            // The source type name is stored so OnApTypeChanged can tell whether the user picked a
            // different type, which decides whether details can be copied.
            SaveStateValue("SourceAppType", oUseApp.ApplicationType.ApplicationType);

            // Records the source's first non-empty site in the copy-sites collection.
            if (oUseApp != null) AddSourceProperty(oUseApp);

            string sTitle = "Use Application";
            m_Result += LoadLocalString(ref sTitle, "BulkAddTitle");
            // Set before opening so that InitialLoad prepares the main bulk-add page rather than
            // the applicant page.
            CurrentPage = "UseBulkAdd.aspx";

            // The window opens only when the localized title lookup succeeded; otherwise the
            // failed result is returned and nothing is shown.
            if (m_Result.IsSuccess)
                m_Result = OpenWindow(this.PagePath + "/UseBulkAdd.aspx", 800, 636);

            return m_Result;
        }

        /// <summary>
        /// To save the tab selection right
        /// </summary>
        /// <returns></returns>
        private Result SetAccess()
        {
            Result m_Result = Result.Success;
            bool isEnable = false;

            IUseApplication oUseApp = (IUseApplication)CompList.GetByID(m_APUse);
            // A key above 1 means a loaded source application; with no source the map-drawer
            // button stays disabled.
            if ((oUseApp != null) && (oUseApp.UseApplicationKey > 1))
            {
                // Both access paths must grant the map action: one runs through the source's
                // application type name, the other through its current status code, so a user
                // allowed for the type but not the status still gets a disabled button.
                if (this.CurrentUser.HasAccess(new string[] { "CDR", "Use", "Application Types", oUseApp.ApplicationType.ApplicationType, "Application", "View Application", "Action Menu", "Group Add", "View Map" }) 
                    &&
                    this.CurrentUser.HasAccess(new string[] { "CDR", "Use", "Status Codes", "Application", "View Application", "Action Menu", "Group Add", "View Map", "View", "Status", oUseApp.UseApplicationStatus.Code }))
                    isEnable = true;
            }
            
            // The command takes a disabled flag, so the enable decision is inverted here.
            m_Result += Page.AddCommand(new CmdSetInternalButtonDisabled("btnMapDrawer", (!isEnable)));

            return m_Result;
        }


        /// <summary>
        /// This function is called when creating a group of usepermits from a contractor's screen
        /// </summary>
        /// <param name="UseKey"></param>
        /// <param name="htPropKeys"></param>
        /// <param name="isGroup"></param>
        public Result InitView(int UseKey, Hashtable htPropKeys, bool isGroup)
        {
            Result m_Result = Result.Success;

            // Each hashtable entry maps a site kind (the key, an ApplicationSiteOption) to an
            // ArrayList of integer keys (the value); all of them are added to the new-sites
            // collection before the window opens, so InitialLoad later finds sites and switches to
            // the entered-sites method. Each call's result replaces the previous one.
            if (isGroup && (htPropKeys != null))
            {
                IDictionaryEnumerator EnumHashTable = htPropKeys.GetEnumerator();
                while (EnumHashTable.MoveNext())
                {
                    m_Result = AddNewProperties((ArrayList)EnumHashTable.Value, (ApplicationSiteOption)EnumHashTable.Key);
                }
            }

            // Continues with the standard entry point, which loads the source, captures its site
            // and opens the main window.
            m_Result += this.InitView((object)UseKey);

            return m_Result;
        }

        /// <summary>
        /// Add new the properties to the collection
        /// </summary>
        /// <param name="alKeys"></param>
        /// <param name="pType"></param>
        /// <returns></returns>
        private Result AddNewProperties(ArrayList alKeys, ApplicationSiteOption pType)
        {
            Result m_Result = Result.Success;

            // Entries go into the new-sites collection, the same one the picker and the map drawer
            // fill.
            IAssociatedPropertyCollection oAssociatedPropertyCollection = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);

            // Every element of alKeys is unboxed to int, and every new entry receives a fresh
            // NextKey value so the grid can later delete it by key.
            foreach (int key in alKeys)
            {
                IAssociatedProperty oAssociatedProperty = (IAssociatedProperty)NewComponent("Welririx.CDR.Use.AssociatedProperty");
                oAssociatedProperty.AssociatedPropertyKey = NextKey;

                // The key is written to the site part that matches the kind and the kind is
                // recorded; a kind outside these four leaves the entry with only its local key.
                switch (pType)
                {
                    case ApplicationSiteOption.Parcel:
                        oAssociatedProperty.Parcel.ParcelKey = key;
                        oAssociatedProperty.Type = ApplicationSiteOption.Parcel;
                        break;
                    case ApplicationSiteOption.Address:
                        oAssociatedProperty.Address.AddressKey = key;
                        oAssociatedProperty.Type = ApplicationSiteOption.Address;
                        break;
                    case ApplicationSiteOption.Property:
                        oAssociatedProperty.Property.PropertyKey = key;
                        oAssociatedProperty.Type = ApplicationSiteOption.Property;
                        break;
                    case ApplicationSiteOption.Asset:
                        oAssociatedProperty.Asset.AssetKey = key;
                        oAssociatedProperty.Type = ApplicationSiteOption.Asset;
                        break;
                }

                m_Result = oAssociatedPropertyCollection.Add(oAssociatedProperty);

                // The count grows only for adds that succeed, keeping it in step with the
                // collection on this path; the returned result reflects the last add only.
                if (m_Result.IsSuccess)
                    this.PropertiesCount++;
            }

            return m_Result;
        }


        /// <summary>
        /// Adds at most one entry to the copy-sites collection, taking the first site of the source
        /// found in the order address, parcel, property, asset, where a key of 1 or below counts as
        /// empty. Example: address key 1 and parcel key 57 give a parcel entry with key 57. For an
        /// asset the floor, room and linear from/to positions are copied as well. When every key is
        /// empty nothing is added and Success is returned.
        /// </summary>
        private Result AddSourceProperty(IUseApplication SourceApp)
        {
            Result m_Result = Result.Success;

            IAssociatedPropertyCollection oAssociatedPropertyCollection = (IAssociatedPropertyCollection)CompList.GetByID(m_COPYPROP);

            IAssociatedProperty oAssociatedProperty = (IAssociatedProperty)NewComponent("Welririx.CDR.Use.AssociatedProperty");

            if (SourceApp.Address.AddressKey > 1)
            {
                oAssociatedProperty.Type = ApplicationSiteOption.Address;
                oAssociatedProperty.Address.AddressKey = SourceApp.Address.AddressKey;
                m_Result = oAssociatedPropertyCollection.Add(oAssociatedProperty);
            }
            else if (SourceApp.Parcel.ParcelKey > 1) 
            {
                oAssociatedProperty.Type = ApplicationSiteOption.Parcel;
                oAssociatedProperty.Parcel.ParcelKey = SourceApp.Parcel.ParcelKey;
                m_Result = oAssociatedPropertyCollection.Add(oAssociatedProperty);
            }
            else if (SourceApp.Property.PropertyKey > 1)
            {
                oAssociatedProperty.Type = ApplicationSiteOption.Property;
                oAssociatedProperty.Property.PropertyKey = SourceApp.Property.PropertyKey;
                m_Result = oAssociatedPropertyCollection.Add(oAssociatedProperty);
            }
            else if (SourceApp.Asset.AssetKey > 1)
            {
                oAssociatedProperty.Type = ApplicationSiteOption.Asset;
                oAssociatedProperty.Asset.AssetKey = SourceApp.Asset.AssetKey;
                // copy building information
                oAssociatedProperty.BuildingFloor.FloorDetailKey = SourceApp.BuildingFloor.FloorDetailKey;
                oAssociatedProperty.BuildingRoom.RoomDetailKey = SourceApp.BuildingRoom.RoomDetailKey;
                // copy linear information
                oAssociatedProperty.LinearFromFeet = SourceApp.LinearFromFeet;
                oAssociatedProperty.LinearFromMeters = SourceApp.LinearFromMeters;
                oAssociatedProperty.LinearToFeet = SourceApp.LinearToFeet;
                oAssociatedProperty.LinearToMeters = SourceApp.LinearToMeters;

                m_Result = oAssociatedPropertyCollection.Add(oAssociatedProperty);
            }
            
            return m_Result;
        }

        /// <summary>
        /// Base loading runs first for both pages; the rest depends on CurrentPage. The applicant
        /// branch serves the modal page that OnCreateApplicationGroup opens, while the other branch
        /// prepares the main bulk-add page with its license-dependent checkboxes, site method and
        /// map access.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result m_Result = Result.Success;
            
            bool bPrimaryApplicantType = false;
            bool bRespApplicant = true;

            m_Result += base.InitialLoad();

            if (CurrentPage == "UseApplicantEdit.aspx")
            {
                IApplicationType applicationType = CompList.GetById<IApplicationType>(AppTypeCompCompListId);
                if (applicationType != null)
                {
                    // The type name is taken from state when already chosen, otherwise from the
                    // source application and then saved, so the applicant copy made in
                    // OnCreateApplicationGroup can load the same type later.
                    if (string.IsNullOrEmpty(GetStateValue<string>(AppTypeCompListId)))
                    {
                        IUseApplication oUseApp = CompList.GetById<IUseApplication>(m_APUse);
                        if (oUseApp != null)
                        {
                            applicationType.ApplicationType = oUseApp.ApplicationType.ApplicationType;
                            SaveStateValue(AppTypeCompListId, applicationType.ApplicationType);
                        }
                    }
                    else
                    {
                        applicationType.ApplicationType = GetStateValue<string>(AppTypeCompListId);
                    }
                    // The loaded type supplies its responsible-account-holder setting, which the
                    // next call uses to fill bPrimaryApplicantType and bRespApplicant by
                    // reference.
                    m_Result += applicationType.LoadByID();

                    // Check and Set "Primary" applicant checkbox
                    m_Result += GetSetPrimaryApplicantCheckBoxProperties(applicationType.RespAccountHolder, "PrimaryApplCheckBox", ref bPrimaryApplicantType, ref bRespApplicant);
                }

                IApplicant oApplicant = (IApplicant)CompList.GetByID(m_Applicant);

                // The applicant on this page is always treated as a new one.
                oApplicant.ApplicantType = UseApplicantType.New;
                // With the billing license the applicant is primary only when the type's setting
                // left bRespApplicant true; without that license it is always primary.
                oApplicant.IsPrimaryApplicant = this.HasCDRBillingLicense ? bRespApplicant : true;

                string sScriptPath = "Welririx.Resources.ContactControlApplet";
                string sEditKey = "Applicant.Contact.ContactKey";
                // Hosts the contact control inside uccApplicantSwap, bound to the applicant's
                // contact key; the object array is handed to the child applet as its arguments.
                m_Result = AddChildAppletEx(null, sScriptPath, "uccApplicantSwap", sEditKey, new object[] {true, false});

                // Removes the "---" placeholder option from the applicant-type dropdown so a real
                // type has to be chosen.
                m_Result += this.Page.AddCommand(new CmdRemoveDropDownSelection(this.GetDecoratedName("ddbApplicantType"), "---"));
            }
            else
            {
                ICommonApplicationType oApplType = CompList.GetById<ICommonApplicationType>(AppTypeCompCompListId);
                ICommonApplication oUseApp = CompList.GetById<ICommonApplication>(m_APUse);
                if (oApplType != null && oUseApp != null)
                {
                    // The type component is loaded from the source's common type key, giving the
                    // main page the source's type as a starting point.
                    oApplType.PrimaryKey = oUseApp.CommonApplicationType.PrimaryKey;
                    m_Result = oApplType.LoadByKey();
                }

                // Each link checkbox below is hidden when the user lacks the license for the
                // product family it links to; a missing control is skipped rather than treated as
                // an error.
                if (!CurrentUser.HasLicense("CDR Building Permits"))
                {
                    CheckBox oBuildCheckBox = (CheckBox)FindControl(GetDecoratedName("cbBuilding"));
                    if (oBuildCheckBox != null)
                    {
                        oBuildCheckBox.Visible = false;
                    }
                }

                if (!CurrentUser.HasLicense("CDR Planning"))
                {
                    CheckBox oPlanningCheckBox = (CheckBox)FindControl(GetDecoratedName("cbPlanning"));
                    if (oPlanningCheckBox != null)
                    {
                        oPlanningCheckBox.Visible = false;
                    }
                }

                if (!CurrentUser.HasLicense("CDR Licensing"))
                {
                    CheckBox oLicenseCheckBox = (CheckBox)FindControl(GetDecoratedName("cbLicense"));
                    if (oLicenseCheckBox != null)
                    {
                        oLicenseCheckBox.Visible = false;
                    }
                }

                if (!CurrentUser.HasLicense("CDR Project"))
                {
                    CheckBox oProjectCheckBox = (CheckBox)FindControl(GetDecoratedName("cbProject"));
                    if (oProjectCheckBox != null)
                    {
                        oProjectCheckBox.Visible = false;
                    }
                }

                if (!CurrentUser.HasLicense("CDR Code Enforcement"))
                {
                    CheckBox oCaseCheckBox = (CheckBox)FindControl(GetDecoratedName("cbCase"));
                    if (oCaseCheckBox != null)
                    {
                        oCaseCheckBox.Visible = false;
                    }
                }

                if (!CurrentUser.HasLicense("CDR Trade License"))
                {
                    CheckBox oTradeCheckBox = (CheckBox)FindControl(GetDecoratedName("cbTradeLicense"));
                    if (oTradeCheckBox != null)
                    {
                        oTradeCheckBox.Visible = false;
                    }
                }

                if (!CurrentUser.HasLicense("Work Management"))
                {
                    CheckBox oWOCheckbox = (CheckBox)FindControl(GetDecoratedName("cbWorkOrder"));
                    if (oWOCheckbox != null)
                    {
                        oWOCheckbox.Visible = false;
                    }
                }

                // Check if we have entered sites, if we have we need to address this
                IAssociatedPropertyCollection oAssociatedPropertyCollection = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
                // When sites are already present, for instance from the contractor-screen InitView
                // overload, the site method is forced to entered sites so the count box and grid
                // match the collection.
                if (oAssociatedPropertyCollection.Count > 0)
                {
                    SetControlValue(GetDecoratedName("ddbSite"), "EnterPrimarySites");
                }
                
                // Applies the current site method to the count box and swaps in the matching site
                // view.
                m_Result += this.OnSelectSiteRule();

                if (m_Result.IsSuccess)
                {
                    // Map access is only evaluated when everything before it succeeded, and its
                    // result replaces the accumulated one.
                    m_Result = SetAccess();
                }
            }
            return m_Result;
        }

        protected override void CleanUpStateSettings()
        {
            // After the base cleanup, each state key this class saves is removed, plus the type
            // component ID and ApTypeKey.
            base.CleanUpStateSettings();
            ClearStateValue("SourceUseKey");
            ClearStateValue("ApTypeKey");
            ClearStateValue("ApGroupKey");
            ClearStateValue("PropertiesCount");
            ClearStateValue("DuplicateProperty");
            ClearStateValue("SourceAppType");
            ClearStateValue(m_PAGEVALUES);
            ClearStateValue("CurrentSwap");
            ClearStateValue(m_CurrPage);
            ClearStateValue("bIsDefaultApplicantSelected");
            ClearStateValue("NextKey");
            ClearStateValue("HasAsset");
            ClearStateValue(AppTypeCompCompListId);
            ClearStateValue(AppTypeCompListId);
        }

        protected override Welririx.Core.Result SetDefaultValues()
		{
            Result m_Result = Result.Success;

            // The base result decides whether components are registered; the PageValues object
            // below is replaced even when the base call fails.
            m_Result = base.SetDefaultValues();

            if (m_Result.IsSuccess)
            {
                // The site count starts at zero for a new run; the collections registered below
                // start empty.
                this.PropertiesCount = 0;
                if (CompList != null)
                {
                    // Registers the shared components under their IDs: the source application, the
                    // new-sites and copy-sites collections, the applicant and the selected
                    // application type.
                    CompList.Add(NewComponent("Welririx.CDR.Use.UseApplication", this.Context.CurrentUser), m_APUse);
                    CompList.Add(NewComponent("Welririx.CDR.Use.AssociatedPropertyCollection", this.Context.CurrentUser), m_NEWPROPS);
                    CompList.Add(NewComponent("Welririx.CDR.Use.AssociatedPropertyCollection", this.Context.CurrentUser), m_COPYPROP);

                    IApplicant oApplicant = (IApplicant)NewComponent("Welririx.CDR.Use.Applicant", this.Context.CurrentUser);
                    // The applicant and the CurrentSwap marker are registered only when an
                    // applicant component can be created.
                    if (oApplicant != null)
                    {
                        //we use the same applicant edit page below but the buttons should be hidden from bulk applet's usage
                        this.SaveStateValue("CurrentSwap", "UseContractor.ascx");
                        CompList.Add(NewComponent("Welririx.CDR.Use.Applicant", this.Context.CurrentUser), m_Applicant);
                    }

		            CompList.Add(NewComponent<IApplicationType>(), AppTypeCompCompListId);
                }
            }

            PageValues settings = new PageValues();
            GroupAddSettings = settings;

            return m_Result;
        }

        private bool ValidateAsset(IUseApplication source, string childAppType, string copySiteMethod, IAssociatedPropertyCollection siteList)
        {
            bool boolReturnValue = true;
            Result m_Result = Result.Success;

            IApplicationType oApplicationType = NewComponent<IApplicationType>();
            oApplicationType.ApplicationType = childAppType;
            oApplicationType.LoadByID();

            // The check only matters when the chosen child type marks the asset constraint as
            // Mandatory; otherwise true is returned at once.
            if (oApplicationType.GetConstraintSetting(CDRConstraintControlEnum.Asset) == CDRConstraintsEnum.Mandatory)
            {
                bool bHasAsset = false;
                // Entered sites count as carrying an asset when any entry has an asset key above
                // 1; a copy method other than None looks at the source's own asset, and None never
                // carries one.
                if (copySiteMethod == "EnterPrimarySites")
                {
                    foreach (IAssociatedProperty p in siteList)
                    {
                        if (p.Asset.AssetKey > 1)
                        {
                            bHasAsset = true;
                            break;
                        }
                    }
                }
                else if (copySiteMethod != "None")
                {
                    // testing to see if source app has a site
                    if (source.Asset.AssetKey > 1)
                        bHasAsset = true;
                }

                // Fails only when an asset would be carried into the new applications but HasAsset
                // is false; the user is told before the method returns false.
                if (bHasAsset && !HasAsset)
                {
                    boolReturnValue = false;
                    // Inform user before closing the window
                    OpenMessageBox(LoadLocalString("NoAvilableSite"));
                }
            }

            return boolReturnValue;
        }
        /// <summary>
        /// Runs the whole creation. It decides how many applications to make, validates the page,
        /// reloads the source and may first send the user to the applicant page. It then validates
        /// the type, asset rule and group, and loops once per application. One component is reused:
        /// each pass fills it, saves it, links it and clears it, so anything that needs its key
        /// must run between AddApplication and Clear.
        /// </summary>
        public override Result OnCreateApplicationGroup()
        {
            Result m_Result = Result.Success;

            PageValues rules = this.GroupAddSettings;

            int iAppCounter = 0;
            ArrayList alAppKeys = new ArrayList();
            // Returned to the caller when the view closes: a first item naming the family,
            // followed by the key of each created application in creation order.
            alAppKeys.Add("Use");

            IAssociatedPropertyCollection oNewSites = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
            string sSiteMethod = (string)GetControlValue("ddbSite");

            // Entered sites fix the count at the collection size, ignoring the number box;
            // example: three entered sites create three applications. Any other method reads the
            // number box, whose value must unbox to int.
            if (sSiteMethod == "EnterPrimarySites")
            {
                iAppCounter = oNewSites.Count;
            }
            else
            {
                iAppCounter = (int)GetControlValue("ebNumberToCreate");
            }

            // A count below 1 shows a message and creates nothing; the error handling and
            // applicant reset at the end still run.
            if (iAppCounter < 1)
            {
                DisplayMessage("AddressParcelRequired");
            }
            else if (this.ValidatePageControls())
            {
                int SourceAppKey = (int)GetStateValue("SourceUseKey");
                string sAppType = (string)GetControlValue("APTypeEditBox");
                string sApGroupName = (string)GetControlValue("ebApGroupName");

                // Holds the resolved group key once ValidateGroupName runs; it stays 1 when no
                // group is requested.
                int iAppGroupKey = 1;

                //we need to see if the Billing License is purchased and the system is using it
                ICommonApplicationType oApplType = CompList.GetById<ICommonApplicationType>(AppTypeCompCompListId); ;
                // The source is reloaded from the stored key, so the loop works from the current
                // database values.
                IUseApplication oUse = (IUseApplication)CompList.GetByID(m_APUse);
                oUse.UseApplicationKey = SourceAppKey;
                oUse.LoadByKey();

                // With the billing license a primary applicant must be chosen first when
                // applicants are not copied or NeedPrimaryApplicant returns that particular code.
                // Until one is confirmed, the modal applicant page opens and this method returns;
                // OnUseApplicantEditSave later closes it with a call back into this method.
                if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                {
                    if (!rules.bApplicants || (NeedPrimaryApplicant((ICommonApplication)oUse, oApplType).Code == 2290980))
                    {
                        //Needs primary applicant, we have a license, and need to check that we have one and selected it
                        if (!bIsDefaultApplicantSelected)
                        {
                            CurrentPage = "UseApplicantEdit.aspx";
                            m_Result = OpenModalWindow(this.PagePath + "/UseApplicantEdit.aspx", 800, 636, GetEditApplicantWindowTitle());
                            return m_Result;
                        }
                    }
                }

                //lets go - we don't reach here until data is verified and contact information is input
                // Check if we want to create a record
                if (iAppCounter > 0)
                {
                    // One application component is created here and reused for every pass of the
                    // loop below.
                    IUseApplication oNewUseApp = (IUseApplication)NewComponent("Welririx.CDR.Use.UseApplication", this.Context.CurrentUser);

                    // Check to see if application type exists in DB
                    if (!ValidateApplicationType(sAppType))
                    {
                        // An unknown type name stops the run before anything is saved, with the
                        // message shown on the type box.
                        Page.AddCommand(new CmdSetValidationMsg("APTypeEditBox", "Invalid Application Type"));
                        return m_Result;
                    }
                    oNewUseApp.ApplicationType.ApplicationType = sAppType;
                    // The new application's type is loaded before ValidateAsset and the loop,
                    // which read its settings.
                    m_Result = oNewUseApp.ApplicationType.Load();

                    // When the asset rule fails, ValidateAsset has already shown its message, so
                    // the method returns without creating anything.
                    if (!ValidateAsset(oUse, sAppType, sSiteMethod, oNewSites))
                        return m_Result;

                    if (rules.bCreateAsGroup)
                    {
                        // ValidateGroupName also fills iAppGroupKey; an unknown group name stops
                        // the run before anything is saved. With a valid name the source itself is
                        // linked to the group before any copy is made.
                        if (!ValidateGroupName(sApGroupName, out iAppGroupKey))
                        {
                            // display message
                            Page.AddCommand(new CmdSetValidationMsg("ebApGroupName", "Invalid Application Group Name"));
                            return m_Result;
                        }
                        else
                        {
                            if (m_Result.IsSuccess)
                            {
                                if (rules.bCreateAsGroup)
                                {
                                    m_Result = CreateGroup(oUse, sApGroupName);
                                }
                            }
                        }
                    }


                    // Parent and child keys are captured once, before the loop, so every copy
                    // receives the same relationship set.
                    ArrayList alChildKeys = new ArrayList();

                    // We need to retrieve the source application children if we need to create links
                    foreach (IParentChildRelationship relation in oUse.ChildrenRelationships)
                    {
                        alChildKeys.Add(relation.ChildApplication.UseApplicationKey);
                    }

                    ArrayList alParentKeys = new ArrayList();
                    foreach (IParentChildRelationship relation in oUse.ParentRelationships)
                    {
                        alParentKeys.Add(relation.ParentApplication.UseApplicationKey);
                    }

                    // Passes run until the created count reaches iAppCounter, so exactly
                    // iAppCounter passes happen.
                    int iCreatedCount = 0;

                    // Loop to generate multiple applications
                    while (iCreatedCount != iAppCounter)
                    {
                        // Incremented first so that iCreatedCount - 1 indexes the current entered
                        // site: pass 1 uses oNewSites[0], pass 2 uses oNewSites[1].
                        iCreatedCount++;

                        // Once a step fails, the remaining passes do nothing and the loop only
                        // counts up to its end.
                        if (m_Result.IsSuccess)
                        {
                            // This property is needed if we want to save some links
                            oNewUseApp.ProcessCollectionsRecursively = true;
                            // Both the application and its inner application record process their
                            // collections recursively, so linked collections are saved with them.
                            oNewUseApp.Application.ProcessCollectionsRecursively = true;

                            if (rules.bApplicationData)
                            {
                                // After the field copy the type is assigned and reloaded again,
                                // and that reload's result becomes the pass result.
                                m_Result = ApplicationData(ref oNewUseApp, oUse);
                                oNewUseApp.ApplicationType.ApplicationType = sAppType;
                                m_Result = oNewUseApp.ApplicationType.Load();
                            }

                            if (m_Result.IsSuccess)
                            {
                                // Agency data is added with +=, so its result combines with the
                                // current one.
                                m_Result += this.CreateAgencyApplicationData(oNewUseApp, oUse, rules.bApplicationData);
                            }

                            if (rules.bApplicants && m_Result.IsSuccess)
                            {
                                // We need to bring in the ContractorLinks from the old bulkadd applicant screen
                                oNewUseApp.Applicants.CopyFrom(oUse.Applicants, false);
                            }

                            //if we have picked a new primary for the app, we need to handle it now
                            if (bIsDefaultApplicantSelected && m_Result.IsSuccess)
                            {
                                // The chosen applicant is copied afresh in each pass, so every new
                                // application gets its own applicant record, loaded against the
                                // type name stored in state.
                                IApplicant oApplicant = (IApplicant)CompList.GetByID(m_Applicant);
                                IApplicant oApplicantCopy = (IApplicant)NewComponent("Welririx.CDR.Use.Applicant", CurrentUser);
                                oApplicantCopy.CopyFrom(oApplicant);

                                oApplicantCopy.UseApplication.ApplicationType.ApplicationType = GetStateValue<string>(AppTypeCompListId);
                                oApplicantCopy.UseApplication.ApplicationType.LoadByID();

                                oApplicantCopy.IsRespAccountHolder = true;

                                // The copy is marked responsible account holder using the selected
                                // type's setting before being added; a failure there skips the
                                // add.
                                m_Result = CDRUtils.SetRespAccountHolder((ICommonApplication)oNewUseApp, (ICommonApplicant)oApplicantCopy, (short)oApplType.RespAccountHolder);
                                if (m_Result.IsSuccess)
                                {
                                    m_Result = oNewUseApp.Applicants.Add(oApplicantCopy);
                                }
                            }

                            if (m_Result.IsSuccess)
                            {
                                if (sSiteMethod == "EnterPrimarySites")
                                {
                                    // Each pass takes the entered site at its own index, then
                                    // fills the current owners for that primary site.
                                    m_Result = AddressData(ref oNewUseApp, (IAssociatedProperty)oNewSites[iCreatedCount - 1], oUse);
                                    m_Result += oNewUseApp.FillPrimarySiteCurrentOwners();
                                }
                                else if (sSiteMethod == "CopyPrimarySite")
                                {
                                    // if primary site is mandatory and source app has empty site, we can't create an application.
                                    if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing") &&
                                        (oNewUseApp.ApplicationType.AccountTypeConfiguration == CDRAccountTypeConfiguration.PrimaryMandatory) &&
                                        (oUse.Address.AddressKey <= 1) &&
                                        (oUse.Parcel.ParcelKey <= 1) &&
                                        (oUse.Property.PropertyKey <= 1))
                                    {
                                        // Billing-licensed, primary-mandatory types need a primary
                                        // site; when the source has none of address, parcel or
                                        // property above 1, a message is shown and the method
                                        // returns. The test depends only on the source and type,
                                        // so it triggers on the first pass before anything is
                                        // saved.
                                        DisplayMessage("CopyPrimarySiteEmpty");
                                        return m_Result;
                                    }

                                    // Copies the source's sites with the
                                    // associated-properties-only flag off, so the primary site
                                    // comes along too.
                                    m_Result = AddressData(ref oNewUseApp, oUse, false);
                                }
                                else
                                {
                                    if (rules.bCopySites)
                                    {
                                        // The true flag copies only the source's associated sites,
                                        // leaving the new application without a primary site.
                                        m_Result = AddressData(ref oNewUseApp, oUse, true);
                                    }

                                    // primary site is required and may needs to check its rules
                                    if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing") &&
                                        (oNewUseApp.ApplicationType.AccountTypeConfiguration == CDRAccountTypeConfiguration.PrimaryMandatory))
                                    {
                                        // With the billing license a primary-mandatory type cannot
                                        // be created under this method even when associated sites
                                        // were copied, so a message is shown and the method
                                        // returns before the first save.
                                        DisplayMessage("NonePrimarySiteRequired");
                                        return m_Result;
                                    }
                                }
                            }

                            if (rules.bValuations && m_Result.IsSuccess)
                            {
                                // Each valuation is copied into a new component, then the use area
                                // and the declared, calculated and actual valuation totals are
                                // copied as well.
                                foreach (IValuation val in oUse.Valuations)
                                {
                                    IValuation oUseVal = (IValuation)NewComponent("Welririx.CDR.Use.Valuation", this.Context.CurrentUser);
                                    if (oUseVal != null)
                                    {
                                        oUseVal.CopyFrom(val, false);
                                        oNewUseApp.Valuations.Add(oUseVal);
                                    }
                                }

                                oNewUseApp.UseArea = oUse.UseArea;
                                oNewUseApp.DeclaredValuation = oUse.DeclaredValuation;
                                oNewUseApp.CalculatedValuation = oUse.CalculatedValuation;
                                oNewUseApp.ActualValuation = oUse.ActualValuation;
                            }

                            if (rules.bWorkOrder && m_Result.IsSuccess)
                            {
                                // Work-order links come from the source; the result is combined
                                // with +=.
                                m_Result += oNewUseApp.GroupAddWorkOrderLink(oUse);
                            }

                            // The type is set again and reloaded before CopyStartDetails, which
                            // fills the new application's details and copies values only when the
                            // details option is on.
                            oNewUseApp.ApplicationType.ApplicationType = sAppType;

                            if (m_Result.IsSuccess)
                            {
                                m_Result = oNewUseApp.ApplicationType.Load();
                            }
                            if (m_Result.IsSuccess)
                            {
                                m_Result = CopyStartDetails<IApplicationDetailTypeCollection>(oNewUseApp.ApplicationDetails, oUse.ApplicationDetails, rules.bDetails); // copy on detail creation                                
                            }

                            // Using flag to specify account is not owner
                            oNewUseApp.Application.Account = 1;

                            if (m_Result.IsSuccess)
                            {
                                // Attachments, bonds and plan copies each copy only when their
                                // option flag is set, and each result is combined with +=.
                                if (rules.bAttachments)
                                {
                                    m_Result += oNewUseApp.Application.GroupAddAttachments(oUse.Application);
                                }

                                if (rules.bBonds)
                                {
                                    m_Result += oNewUseApp.Application.GroupAddBonds(oUse.Application);
                                }

                                if (rules.bPlanCopies)
                                {
                                    m_Result += oNewUseApp.GroupAddPlanCopies(oUse);
                                }
                            }

                            if (m_Result.IsSuccess)
                            {
                                // Saves the new application; the details copy, related links,
                                // source link, parent/child links and group link below all need
                                // the keys this assigns.
                                m_Result += oNewUseApp.AddApplication();
                            }

                            // After the use application is created, you can add the details
                            if ((m_Result.IsSuccess) && rules.bDetails && (oNewUseApp.ApplicationType.ApplicationTypeKey == oUse.ApplicationType.ApplicationTypeKey))
                            {
                                // Detail values are copied only when the new type has the same
                                // type key as the source's type; OnApTypeChanged also unchecks and
                                // disables the details box whenever a different type is picked.
                                m_Result = CopyDetails(oNewUseApp.ApplicationDetails, oUse.ApplicationDetails);
                            }

                            // We can create a link between the new application and the old one.
                            if (m_Result.IsSuccess)
                            {
                                // Loads every related-link row in which the source appears on
                                // either side (Application1 equals the source OR Application2
                                // equals the source), then creates one new link per row from the
                                // new application to the other side.
                                IApplicationRelatedLinkCollection oAppLinkCollec = (IApplicationRelatedLinkCollection)NewComponent("Welririx.CDR.ApplicationRelatedLinkCollection");
                                if (oAppLinkCollec != null)
                                {
                                    DBOperativeCollection oDBOperative1 = new DBOperativeCollection();
                                    DBOperativeCollection oDBOperative2 = new DBOperativeCollection();

                                    oDBOperative1.Add(new IDOperativeByCommonID("CDR", "ApplicationRelatedLink.Application1",
                                            ComparisonOperator.Equals, oUse.Application.ApplicationKey));
                                    oDBOperative2.Add(new IDOperativeByCommonID("CDR", "ApplicationRelatedLink.Application2",
                                            ComparisonOperator.Equals, oUse.Application.ApplicationKey));

                                    // Create first nest
                                    oDBOperative1.Add(new IDOpNestCollection(oDBOperative2, Concatinator.Or, Concatinator.Or));
                                    m_Result = oAppLinkCollec.Load(oDBOperative1);

                                    // No rows, reported as no data, means no related links to
                                    // copy.
                                    if (m_Result.IsSuccess & !m_Result.IsNoDataFound)
                                    {
                                        foreach (IApplicationRelatedLink oAppLink in oAppLinkCollec)
                                        {
                                            IApplicationRelatedLink oNewAppLink = (IApplicationRelatedLink)NewComponent("Welririx.CDR.ApplicationRelatedLink");
                                            if (oNewAppLink != null)
                                            {
                                                oNewAppLink.Application1.ApplicationKey = oNewUseApp.Application.ApplicationKey;

                                                // Example: an existing row (source, X) gives a new
                                                // link (new, X); a row (Y, source) gives (new, Y).
                                                if (oAppLink.Application1.ApplicationKey == oUse.Application.ApplicationKey)
                                                    oNewAppLink.Application2.ApplicationKey = oAppLink.Application2.ApplicationKey;
                                                else
                                                    oNewAppLink.Application2.ApplicationKey = oAppLink.Application1.ApplicationKey;

                                                // Only product families whose checkbox is set get
                                                // the new link; families not listed here are never
                                                // linked.
                                                switch (oNewAppLink.Application2.CDRProductFamily)
                                                {
                                                    case CDRProductFamily.Planning:
                                                        if (rules.bPlanning) m_Result += oNewAppLink.AddLink();
                                                        break;
                                                    case CDRProductFamily.Case:
                                                        if (rules.bCase) m_Result += oNewAppLink.AddLink();
                                                        break;
                                                    case CDRProductFamily.Project:
                                                        if (rules.bProject) m_Result += oNewAppLink.AddLink();
                                                        break;
                                                    case CDRProductFamily.Building:
                                                        if (rules.bBuilding) m_Result += oNewAppLink.AddLink();
                                                        break;
                                                    case CDRProductFamily.Licensing:
                                                        if (rules.bLicense) m_Result += oNewAppLink.AddLink();
                                                        break;
                                                    case CDRProductFamily.TradeLicense:
                                                        if (rules.bTrade) m_Result += oNewAppLink.AddLink();
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // This one needs to be after adding the application
                            if (rules.bLinkToSource && m_Result.IsSuccess)
                            {
                                // Must follow AddApplication because the relationship needs the
                                // new application's key.
                                m_Result = CopyUseLink(ref oNewUseApp, oUse);
                            }

                            if (rules.bParentChild && m_Result.IsSuccess)
                            {
                                m_Result = oNewUseApp.GroupAddParentChildLinks(alParentKeys, alChildKeys);
                            }

                            // This Processes the standalone group that is optional
                            if ((m_Result.IsSuccess) && rules.bCreateAsGroup && iAppGroupKey > 1)
                            {
                                // A group key above 1 means the group name was found earlier, so
                                // the new application joins the same group as the source.
                                m_Result = CreateGroup(oNewUseApp, sApGroupName);
                            }

                            // Handling events notification and parent-child links
                            if (m_Result.IsSuccess)
                            {
                                // Runs state processing for the saved application, covering event
                                // notifications and parent/child handling.
                                m_Result = oNewUseApp.ProcessNextState();
                            }

                            // Add new UseApp to List
                            if (m_Result.IsSuccess)
                            {
                                // The key is recorded before Clear empties the component;
                                // ClearAgencyChildren then resets the agency data for the next
                                // pass.
                                alAppKeys.Add(oNewUseApp.UseApplicationKey);
                                m_Result = oNewUseApp.Clear();
                                if (m_Result.IsSuccess)
                                {
                                    m_Result += oNewUseApp.ClearAgencyChildren();
                                }
                            }
                        }
                    }
                    // The application was created successfully, so we close the window
                    if (m_Result.IsSuccess)
                    {
                        // Success reports the requested count and type, then closes the view,
                        // handing the key list to the caller.
                        this.OpenMessageBox("Successfully created " + iAppCounter + " " + sAppType + " application(s).");

                        m_Result += this.CloseView(alAppKeys.ToArray());
                    }
                }

            }

            // Got an errors / user feed back
            m_Result = HandleUserErrors(m_Result);

            // Default applicant reset for the next execution
            if (this.HasCDRBillingLicense)
            {
                // With the billing license the chosen applicant and its flag are reset whenever
                // the method reaches this point, so the next run asks for an applicant again.
                ICommonApplicant oApplicant = CompList.GetById<ICommonApplicant>(m_Applicant);
                oApplicant.Clear();
                this.bIsDefaultApplicantSelected = false;
            }

            return m_Result;
        }

        /// <summary>
        /// Saves a parent/child relationship with the source as parent and the new application as
        /// child, using the capacity code typed into ebCapacity. NewApp must already be saved so
        /// its key is set.
        /// </summary>
        private Result CopyUseLink(ref IUseApplication NewApp, IUseApplication SourceApp)
        {
            Result m_Result = Result.Success;
            IParentChildRelationship oParentChild = (IParentChildRelationship)this.NewComponent("Welririx.CDR.Use.ParentChildRelationship");
            if (oParentChild != null)
            {
                oParentChild.ParentApplication.UseApplicationKey = SourceApp.UseApplicationKey;
                oParentChild.ChildApplication.UseApplicationKey = NewApp.UseApplicationKey;
                oParentChild.Capacity.Code = (string)GetControlValue("ebCapacity");
                oParentChild.Capacity.Load();

                m_Result = oParentChild.Add();
            }

            return m_Result;
        }

        /// <summary>
        /// Looks the group up by name again and links the application to it unless that link
        /// already exists; an unknown name returns Success with nothing linked.
        /// </summary>
        private Result CreateGroup(IUseApplication NewApp, string sGroupName)
        {
            Result m_Result = Result.Success;

            int iAppGroupKey = 1;
            if (ValidateGroupName(sGroupName, out iAppGroupKey))
            {
                IApplicationGroupLink oApplicationGroupLink;
                oApplicationGroupLink = (IApplicationGroupLink)this.NewComponent("Welririx.CDR.ApplicationGroupLink", this.Context.CurrentUser);
                if (oApplicationGroupLink != null)
                {
                    oApplicationGroupLink.Application.ApplicationKey = NewApp.Application.ApplicationKey;
                    oApplicationGroupLink.ApplicationGroup.ApplicationGroupKey = iAppGroupKey;
                    // Prevent Duplicate Group Entry
                    if (!oApplicationGroupLink.CheckForDuplicate())
                    {
                        m_Result += oApplicationGroupLink.Add();
                    }
                }
            }


            return m_Result;
        }

        /// <summary>
        /// Opens the group picker for the Use family, passing the current group name as a search
        /// value; a name consisting of a single space is sent as empty.
        /// </summary>
        public Result OnGroupNamePopup()
        {
            Result m_Result = Result.Success;

            string ebValue = "";
            // If the Group Name editbox contains a " ", replace the content with nothing.
            // When a user clicks the search button the search view is opened and all relevant results that 
            // contains a " " as a group name is shown.
            if (ebValue != null)
            {
                ebValue = GetControlValue("ebApGroupName").ToString();
                if (ebValue.CompareTo(" ") == 0)
                {
                    ebValue = "";
                }
            }

            // OnGroupNamePopupClose receives the picker's grid state when the popup closes.
            m_Result = CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", new EventDelegate(OnGroupNamePopupClose), new object[] {true, CDRProductFamily.Use, ebValue});

            return m_Result;
        }

        /// <summary>
        /// Reads each selected row: a group-key cell above 1 is stored as ApGroupKey and a
        /// group-name cell is written into the group name box. int.Parse throws when the key cell
        /// is not numeric.
        /// </summary>
        public Result OnGroupNamePopupClose(params object[] val)
        {
            Result m_Result = Result.Success;

            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState m_GridState = val[0] as GridState;
                if (m_GridState != null && m_GridState.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow m_selRow in m_GridState.SelectedRows)
                    {
                        foreach (GridState.GridCell m_Cell in m_selRow.Cells)
                        {
                            if (m_Cell.Column.ID != null)
                            {
                                if (m_Cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                {
                                    int k1 = int.Parse(m_Cell.Value.ToString());
                                    if (k1 > 1)
                                    {
                                        this.SaveStateValue("ApGroupKey", k1);
                                    }
                                }
                                else if (m_Cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
                                {
                                    SetControlValue("ebApGroupName", m_Cell.Value.ToString());
                                }
                            }
                        }
                    }

                }
            }

            return m_Result;
        }

        /// <summary>
        /// Sets IsLicensed on the contact child to true only when the applicant type is Search,
        /// otherwise false; nothing happens when the child or the applicant is missing.
        /// </summary>
        public Result OnSelectApplicantType()
        {
            Result m_Result = Result.Success;
            bool bNewApp = false;

            IApplicant oApplicant = (IApplicant)CompList.GetByID(m_Applicant);

            Welririx.UI.Web.VisualDelegate oAddApplicant = FindChild("Welririx.Resources.ContactControlApplet");
            if (oAddApplicant != null && oApplicant != null)
            {
                if (oApplicant.ApplicantType == UseApplicantType.Search)
                {
                    bNewApp = true;
                }
                SetDelegateProperty(oAddApplicant, "IsLicensed", bNewApp);
            }

            return m_Result;
        }

        /// <summary>
        /// Adjusts the page to the site method chosen in ddbSite. Entered sites show the count from
        /// the grid in a disabled, optional count box and the editable site view with its map
        /// drawer; copying the primary site or no site makes the count box required and editable
        /// and swaps in a read-only or blank view.
        /// </summary>
        public Result OnSelectSiteRule()
        {
            Result m_Result = Result.Success;

            string sValue = (string)GetControlValue("ddbSite");

            if (sValue == "EnterPrimarySites")
            {
                // A count of zero leaves the box empty instead of showing 0, so the number box's
                // own validation has nothing to accept.
                if (this.PropertiesCount == 0)
                {
                    m_Result = SetControlValue(this.GetDecoratedName("ebNumberToCreate"), "");
                }
                else
                {
                    m_Result = SetControlValue(this.GetDecoratedName("ebNumberToCreate"), this.PropertiesCount.ToString());
                }

                m_Result += this.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("ebNumberToCreate"), "Required", "false"));
                m_Result += this.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("ebNumberToCreate"), "enabled", false));

                CmdSwapView oSwapView;
                // The swapped view must be returned so its map drawer can be found below and given
                // this applet's drawer ID.
                m_Result += this.SwapView("uccAddressParcel", this.PagePath + "/UseBulkAddAddressParcel.ascx", out oSwapView);

                if (m_Result.IsSuccess)
                {
                    MapDrawer oMapDrawer = oSwapView.Content.FindControl("mdAddressGIS") as MapDrawer;
                    if (oMapDrawer != null)
                    {
                        // The drawer ID names this applet and its address/parcel view, connecting
                        // map selections to this applet.
                        m_Result += Page.AddCommand(new CmdSetMapDrawerID(oMapDrawer, "Welririx.CDR.Use.UseBulkAddApplet:UseBulkAddAddressParcel", this.CurrentUser));
                    }
                }
            }
            else if (sValue == "CopyPrimarySite")
            {
                m_Result += this.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("ebNumberToCreate"), "Required", "true"));
                m_Result += this.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("ebNumberToCreate"), "enabled", true));
                m_Result += this.SwapView("uccAddressParcel", this.PagePath + "/UseBulkAddAddressParcelReadOnly.ascx");
            }
            else
            {
                m_Result += this.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("ebNumberToCreate"), "Required", "true"));
                m_Result += this.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("ebNumberToCreate"), "enabled", true));
                m_Result += this.SwapView("uccAddressParcel", this.PagePath + "/UseApplicationBlank.ascx");
            }

            return m_Result;
        }

        /// <summary>
        /// Removes the grid's deleted keys, which are the NextKey values given to the entries, from
        /// the new-sites collection, then resyncs the count and the number box. The grid refresh
        /// runs even when either lookup fails.
        /// </summary>
        public Result OnSitePropDelete()
        {
            Result m_Result = Result.Success;

            IAssociatedPropertyCollection oAssociatedPropertyCollection = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
            if (oAssociatedPropertyCollection != null)
            {
                GridState oSiteGridState = (GridState)GetControlValueContaining("grAddressProperties");
                if (oSiteGridState != null)
                {
                    foreach (int key in oSiteGridState.DeletedKeys)
                    {
                        // Remove from collection
                        oAssociatedPropertyCollection.RemoveByKey(key);
                    }

                    this.PropertiesCount = oAssociatedPropertyCollection.Count;
                    SetControlValue(GetDecoratedName("ebNumberToCreate"), this.PropertiesCount);
                }
                else
                {
                    OpenMessageBox("Could not get GridState.");
                }
            }
            else
            {
                OpenMessageBox("Could not get associated properties collection from CompList.");
            }

            m_Result = RefreshAddressPropGrid();

            return m_Result;
        }

        public Result OnSitePropAdd()
        {
            Result m_Result = Result.Success;

            // The picker returns the chosen site to OnSitePopupClosed.
            m_Result = CallChildApplet("Welririx.CDR.Use.UseAssociatedPropertySelectApplet", new EventDelegate(OnSitePopupClosed), new object[] {true});

            return m_Result;
        }

        /// <summary>
        /// Callback for the duplicate-site question: only when obj[0] is the string "Ok" is the
        /// site stored by OnSitePopupClosed added, followed by a resync of the count, box and grid.
        /// Any other answer leaves the collection unchanged.
        /// </summary>
        public Result AddDuplicateProp(params object[] obj)
        {
            Result m_Result = Result.Success;
            string btnClicked = (string)obj[0];
            if (btnClicked == "Ok")
            {
                IAssociatedPropertyCollection collection = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
                if (collection != null)
                {
                    m_Result = collection.Add((IAssociatedProperty)this.GetStateValue("DuplicateProperty"));
                    this.PropertiesCount = collection.Count;
                    SetControlValue(GetDecoratedName("ebNumberToCreate"), this.PropertiesCount);
                    m_Result += RefreshAddressPropGrid();
                }
            }
            return m_Result;
        }

        /// <summary>
        /// Gives the chosen site a fresh local key and adds it only when the key for its kind is
        /// above 1. A site already present is held in state while the user is asked; otherwise it
        /// is added at once.
        /// </summary>
        public Result OnSitePopupClosed(params object[] obj)
        {
            Result m_Result = Result.Success;

            if (obj.Length > 0)
            {
                IAssociatedProperty oProp = (IAssociatedProperty)obj[0];

                if (oProp != null)
                {
                    oProp.AutoLoad = false; // don't autoload if we are going to save to be quick and to avoid locked events in save event.
                    oProp.AssociatedPropertyKey = NextKey ;
                    IAssociatedPropertyCollection oSitePropertyCollection = CompList.GetById<IAssociatedPropertyCollection>(m_NEWPROPS);
                    
                    // Do not add if the commoninfotab has no key!
                    if ((oProp.Type == ApplicationSiteOption.Address && oProp.Address.AddressKey > 1) ||
                        (oProp.Type == ApplicationSiteOption.Asset && oProp.Asset.AssetKey > 1) ||
                        (oProp.Type == ApplicationSiteOption.Parcel && oProp.Parcel.ParcelKey > 1) ||
                        (oProp.Type == ApplicationSiteOption.Property && oProp.Property.PropertyKey > 1))
                    {
                        // isPropADuplicate returns NoDataFound when no match exists, which is the
                        // case that adds directly.
                        if (isPropADuplicate(oProp, oSitePropertyCollection).IsNoDataFound)
                        {
                            oSitePropertyCollection.Add(oProp);
                        }
                        else
                        {
                            this.SaveStateValue("DuplicateProperty", oProp);
                            m_Result = OpenMessageBox(LoadLocalString("DuplicateSiteContinue"), CmdShowMessageBox.MessageBoxType.YesNo,
                                                        new EventDelegate(AddDuplicateProp), new CmdShowMessageBox.MessageBoxButton[] {
                                                        CmdShowMessageBox.MessageBoxButton.No, CmdShowMessageBox.MessageBoxButton.Yes
                                                    });
                        }

                        // Runs in both cases, so while a duplicate is pending the count and grid
                        // show the collection without it; AddDuplicateProp updates them again if
                        // the user accepts.
                        PropertiesCount = oSitePropertyCollection.Count;
                        SetControlValue(this.GetDecoratedName("ebNumberToCreate"), PropertiesCount);
                        m_Result = RefreshAddressPropGrid();
                    }
                }
            }

            return m_Result;
        }

        public Result OnClose()
        {
            Result m_Result = Result.Success;

            // The true argument is passed through to CloseView when the user closes the window.
            m_Result = this.CloseView(true);

            return m_Result;
        }

        /// <summary>
        /// Used to check if a property already exists in a collection of properties.
        /// This again is used to make sure that duplicate properties are not added within one applicationgroup.
        /// </summary>
        /// <param name="oProp">Property that we want to check</param>
        /// <param name="siteProps">Collection where we want to find the property</param>
        /// <returns></returns>
        public Result isPropADuplicate(IAssociatedProperty oProp, IAssociatedPropertyCollection siteProps)
        {
            // Starts as NoDataFound and returns Success at the first match; an empty collection
            // therefore yields NoDataFound.
            Result m_Result = Result.NoDataFound;
            foreach (IAssociatedProperty comp in siteProps)
            {
                if (comp.Type == oProp.Type)
                {
                    switch (oProp.Type)
                    {
                        case ApplicationSiteOption.Address:
                            if (oProp.Address.AddressKey == comp.Address.AddressKey) return Result.Success; else break;

                        case ApplicationSiteOption.Parcel:
                            if (oProp.Parcel.ParcelKey == comp.Parcel.ParcelKey) return Result.Success; else break;

                        case ApplicationSiteOption.Property:
                            if (oProp.Property.PropertyKey == comp.Property.PropertyKey) return Result.Success; else break;

                        case ApplicationSiteOption.Asset:
                            // Asset sites match only when floor, room and all four linear
                            // positions also match, the positions compared after rounding to four
                            // places. Example: 12.34561 and 12.34564 both round to 12.3456 and
                            // match.
                            if ((oProp.Asset.AssetKey == comp.Asset.AssetKey)
                                && (oProp.BuildingFloor.FloorDetailKey == comp.BuildingFloor.FloorDetailKey)
                                && (oProp.BuildingRoom.RoomDetailKey == comp.BuildingRoom.RoomDetailKey)
                                && (Math.Round(oProp.LinearFromFeet, 4) == Math.Round(comp.LinearFromFeet, 4))
                                && (Math.Round(oProp.LinearFromMeters, 4) == Math.Round(comp.LinearFromMeters, 4))
                                && (Math.Round(oProp.LinearToFeet, 4) == Math.Round(comp.LinearToFeet, 4))
                                && (Math.Round(oProp.LinearToMeters, 4) == Math.Round(comp.LinearToMeters, 4))
                                ) return Result.Success; else break;
                    }
                }
            }
            return m_Result;
        }

        /// <summary>
        /// This method is used to refresh the grid AddressProperties after a change has been made to it.</summary>
        /// <returns>An object holding success or error.</returns>
        public Result RefreshAddressPropGrid()
        {
            // Returns NoDataFound when no grid state is found.
            Result m_Result = Result.NoDataFound;

            object oRes = GetControlValueContaining("grAddressProperties");
            if (oRes is GridState)
            {
                ((GridState)oRes).Refresh(true);
                m_Result = Result.Success;
            }
            return m_Result;
        }

        public Result APTypePopupSearch()
        {
            Result m_Result = Result.Success;

            // The popup's result goes to APTypePopupClosed.
            m_Result = CallChildApplet("Welririx.CDR.Use.UseApplTypePopupApplet", new EventDelegate(APTypePopupClosed), new object[] {true});

            return m_Result;
        }

        public Result APTypePopupClosed(params object[] val)
        {
            Result m_Result = Result.Success;

            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState m_grState = val[0] as GridState;

                //get app type dynamically from the compooent list by ID
                ICommonApplicationType oApplType = CompList.GetById<ICommonApplicationType>(AppTypeCompCompListId);
                // The selected row key is used as the type name; OnApTypeChanged then loads it and
                // updates the details checkbox.
                oApplType.ApplicationType = Converter.CastToString(m_grState.SelectedKey);
                m_Result = this.OnApTypeChanged();
            }

            return m_Result;
        }

        /// <summary>
        /// Loads the selected type by name. When it is found and differs from the source type, the
        /// name is saved to state and the details box is unchecked and disabled, because details
        /// only copy between matching types. The same type, or a type that is not found, enables
        /// the box.
        /// </summary>
        public Result OnApTypeChanged()
        {
            Result m_Result = Result.Success;

            ICommonApplicationType oApplType = CompList.GetById<ICommonApplicationType>(AppTypeCompCompListId);
            if (oApplType != null)
            {
                m_Result = oApplType.LoadByID();
                if (m_Result.IsSuccess && !m_Result.IsNoDataFound)
                {
                    if (oApplType.ApplicationType != (string)GetStateValue("SourceAppType"))
                    {
                        SaveStateValue(AppTypeCompListId, oApplType.ApplicationType);
                        m_Result += Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("cbDetails"), "checked", false));
                        m_Result = EnableControl("cbDetails", false);
                    }
                    else
                    {
                        m_Result = EnableControl("cbDetails", true);
                    }
                }
                else
                {
                    m_Result = EnableControl("cbDetails", true);
                }
            }

            return m_Result;
        }

        private Result DisplayMessage(string sMsgID)
        {
            Result m_Result = Result.Success;
            string sMessage = null;

            // The localized lookup runs only when server strings are available; without them
            // nothing is shown and Success is returned.
            if (Welririx.Core.ServerApplication.Strings != null)
            {
                m_Result = LoadLocalString(ref sMessage, sMsgID);
            }
            // A missing or empty localized string shows no box.
            if (m_Result.IsSuccess && sMessage != null && sMessage.Length > 0)
            {
                OpenMessageBox(sMessage);
            }

            return m_Result;
        }


        /// <summary>
        /// Copies the source's location and then its sites; rules.bCopySites and
        /// bAssociatedPropertiesOnly both pass through to CopySites, which decides which sites
        /// move.
        /// </summary>
        private Result AddressData(ref IUseApplication NewApp, IUseApplication SourceApp, bool bAssociatedPropertiesOnly)
        {
            Result m_Result = Result.Success;

            PageValues rules = this.GroupAddSettings;

            NewApp.Location = SourceApp.Location;

            // Scenario where users do not copy sites, which just uses the sites entered in the multi-sites collction
            m_Result = SourceApp.CopySites(NewApp, rules.bCopySites, bAssociatedPropertiesOnly);

            return m_Result;
        }

        private Result AddressData(ref IUseApplication NewApp, IAssociatedProperty siteProp, IUseApplication oSourceApp)
        {
            Result m_Result = Result.Success;

            PageValues rules = this.GroupAddSettings;

            // We need to use another use app, so we set each to 1.
            oSourceApp.Address.AddressKey = 1;
            oSourceApp.Property.PropertyKey = 1;
            oSourceApp.Parcel.ParcelKey = 1;
            oSourceApp.Asset.AssetKey = 1;
            oSourceApp.BuildingFloor.Clear();
            oSourceApp.BuildingRoom.Clear();
            oSourceApp.LinearFromFeet = 0;
            oSourceApp.LinearFromMeters = 0;
            oSourceApp.LinearToFeet = 0;
            oSourceApp.LinearToMeters = 0;

            // The new application's primary site comes from the entered entry; for an asset the
            // floor, room and linear positions are copied too.
            switch (siteProp.Type)
            {
                case ApplicationSiteOption.Address:
                    NewApp.Address.AddressKey = siteProp.Address.AddressKey;
                    break;
                case ApplicationSiteOption.Property:
                    NewApp.Property.PropertyKey = siteProp.Property.PropertyKey;
                    break;
                case ApplicationSiteOption.Parcel:
                    NewApp.Parcel.ParcelKey = siteProp.Parcel.ParcelKey;
                    break;
                case ApplicationSiteOption.Asset:
                    NewApp.Asset.AssetKey = siteProp.Asset.AssetKey;
                    // copy building information
                    NewApp.BuildingFloor.FloorDetailKey = siteProp.BuildingFloor.FloorDetailKey;
                    NewApp.BuildingRoom.RoomDetailKey = siteProp.BuildingRoom.RoomDetailKey;
                    // copy linear information
                    NewApp.LinearFromFeet = siteProp.LinearFromFeet;
                    NewApp.LinearFromMeters = siteProp.LinearFromMeters;
                    NewApp.LinearToFeet = siteProp.LinearToFeet;
                    NewApp.LinearToMeters = siteProp.LinearToMeters;
                    break;
            }

            NewApp.Location = oSourceApp.Location;

            // CopySites then works from the emptied source, so the primary site set above is kept.
            m_Result = oSourceApp.CopySites(NewApp, rules.bCopySites);

            return m_Result;
        }

        /// <summary>
        /// Copies pages, plans, name, area, priority, dates and comments directly. Work type and
        /// occupancy type are copied only when the filter codes allow them for the new
        /// application's type.
        /// </summary>
        private Result ApplicationData(ref IUseApplication NewApp, IUseApplication SourceApp)
        {
            Result m_Result = Result.Success;

            // Copy Number of Pages and Plans
            NewApp.NumberOfPages = SourceApp.NumberOfPages;
            NewApp.NumberOfPlans = SourceApp.NumberOfPlans;
            NewApp.ApplicationName = SourceApp.ApplicationName;
            NewApp.UseArea = SourceApp.UseArea;
            NewApp.Priority.Code = SourceApp.Priority.Code;

            // Work type is copied only when the source has one and the filter allows it for the
            // new type.
            if ((SourceApp.WorkType.Code.Trim() != "") && (CDRUtils.ValidateFilterCode(CDRProductFamily.Use, CDRFilterCodeGroupType.ApplicationTypesWorkTypes, NewApp.ApplicationType.ApplicationType, SourceApp.WorkType.Code, this.CurrentUser)))
            {
                NewApp.WorkType.Code = SourceApp.WorkType.Code;
            }

            if ((SourceApp.OccupancyType.Code.Trim() != ""))
            {
                // Occupancy type is checked against whatever is set: type, work type and occupancy
                // together when both are present, work type alone when the type name is blank, and
                // type alone when no work type was copied.
                if (NewApp.WorkType.Code.Trim() != "")
                {
                    if (NewApp.ApplicationType.ApplicationType.Trim() != "")
                    {
                        if (CDRUtils.ValidateAppTypeWorkTypeOccTypeFilterCode(CDRProductFamily.Use, NewApp.ApplicationType.ApplicationType, NewApp.WorkType.Code, SourceApp.OccupancyType.Code, this.CurrentUser))
                        {
                            NewApp.OccupancyType.Code = SourceApp.OccupancyType.Code;
                        }
                    }
                    else
                    {
                        if (CDRUtils.ValidateFilterCode(CDRProductFamily.Use, CDRFilterCodeGroupType.WorkTypesOccupancyTypes, NewApp.WorkType.Code, SourceApp.OccupancyType.Code, this.CurrentUser))
                        {
                            NewApp.OccupancyType.Code = SourceApp.OccupancyType.Code;
                        }
                    }
                }
                else
                {
                    if (CDRUtils.ValidateFilterCode(CDRProductFamily.Use, CDRFilterCodeGroupType.ApplicationTypesOccupancyTypes, NewApp.ApplicationType.ApplicationType, SourceApp.OccupancyType.Code, this.CurrentUser))
                    {
                        NewApp.OccupancyType.Code = SourceApp.OccupancyType.Code;
                    }
                }
            }

            NewApp.StartDate = SourceApp.StartDate;
            NewApp.EndDate = SourceApp.EndDate;
            NewApp.Comments = SourceApp.Comments;

            return m_Result;
        }

        private bool ValidateApplicationType(string sAppType)
        {
            Result m_Result = Result.Success;
            bool bIsAppType = false;

            IApplicationType oAppType = (IApplicationType)NewComponent("Welririx.CDR.Use.ApplicationType", this.CurrentUser);
            if (oAppType != null)
            {
                oAppType.ApplicationType = sAppType;
                // True only when the load succeeds and finds a row; a missing component also gives
                // false.
                m_Result = oAppType.Load();

                if ((m_Result.IsSuccess) && (!m_Result.IsNoDataFound))
                {
                    bIsAppType = true;
                }
                else
                {
                    bIsAppType = false;
                }
            }

            return bIsAppType;
        }

        private bool ValidateGroupName(string sGroupName, out int iAppGroupKey)
        {
            Result m_Result = Result.Success;
            bool bIsGroupName = false;

            IApplicationGroup oAppGroup = (IApplicationGroup)NewComponent("Welririx.CDR.ApplicationGroup", this.Context.CurrentUser);

            iAppGroupKey = 0;

            if (oAppGroup != null)
            {
                oAppGroup.ApplicationGroupName = sGroupName;
                oAppGroup.CDRProductFamily = CDRProductFamily.Use;
                // The lookup is by name within the Use family; only a no-data result counts as not
                // found, and any other result fills the key from the loaded group. The out key is
                // 0 when not found or when no component could be created.
                m_Result = oAppGroup.Load();

                if (m_Result.IsNoDataFound)
                {
                    bIsGroupName = false;
                }
                else
                {
                    iAppGroupKey = oAppGroup.ApplicationGroupKey;
                    bIsGroupName = true;
                }
            }

            return bIsGroupName;
        }

        /// <summary>
        /// Turns each component selected on the map into a site entry according to the interface it
        /// implements and passes it through OnSitePopupClosed, which applies the key check,
        /// duplicate question and grid refresh. The site method is switched to entered sites first
        /// when it is not already.
        /// </summary>
        public Result OnGroupSelectFromMapDrawer(ComponentList complist)
        {
            Result m_Result = Result.Success;

            IDictionaryEnumerator complistEnum = (IDictionaryEnumerator)complist.GetEnumerator();
            if (complistEnum != null)
            {
                while (complistEnum.MoveNext())
                {
                    object[] pack = new object[1];
                    IComponent obj = complistEnum.Value as IComponent;
                    IAssociatedProperty oNewProp = NewComponent<IAssociatedProperty>();

                    if (obj != null)
                    {
                        if (obj is IAddress)
                        {
                            oNewProp.Address.AddressKey = ((IAddress)obj).AddressKey;
                            oNewProp.Type = ApplicationSiteOption.Address;
                        }
                        else if (obj is IParcel)
                        {
                            oNewProp.Parcel.ParcelKey = ((IParcel)obj).ParcelKey;
                            oNewProp.Type = ApplicationSiteOption.Parcel;
                        }
                        else if (obj is IPropertyInformation)
                        {
                            oNewProp.Property.PropertyKey = ((IPropertyInformation)obj).PropertyKey;
                            oNewProp.Type = ApplicationSiteOption.Property;
                        }
                        else if (obj is IBaseAsset)
                        {
                            oNewProp.Asset.AssetKey = ((IBaseAsset)obj).AssetKey;
                            oNewProp.Type = ApplicationSiteOption.Asset;
                        }

                        pack[0] = oNewProp;
                        // Switching the method also swaps in the entered-sites view through
                        // OnSelectSiteRule.
                        if (complist.Count > 0)
                        {
                            string val = GetControlValContaining<string>(GetDecoratedName("ddbSite"));
                            if (val != "EnterPrimarySites")
                            {
                                m_Result += SetControlValue(GetDecoratedName("ddbSite"), "EnterPrimarySites");
                                m_Result += OnSelectSiteRule();
                            }
                        }
                        OnSitePopupClosed(pack);
                    }
                    else
                    {
                        OpenMessageBox("Unable to get Component from the CompList.");
                    }
                }
            }

            return m_Result;
        }

        /// <summary>
        /// Removes every new-sites entry whose kind and key match a component deselected on the
        /// map, then refreshes the grid.
        /// </summary>
        public Result OnGroupRemoveFromMapDrawer(ComponentList complist)
        {
            Result m_Result = Result.Success;

            IAssociatedPropertyCollection apcollec = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
            IDictionaryEnumerator complistEnum = (IDictionaryEnumerator)complist.GetEnumerator();
            IAssociatedPropertyCollection propToRemove = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.Use.AssociatedPropertyCollection");

            if (complistEnum != null)
            {
                while (complistEnum.MoveNext())
                {
                    IComponent obj = complistEnum.Value as IComponent;

                    if (obj != null)
                    {
                        // An address match needs an address component with the same address key;
                        // the other kinds follow the same rule.
                        foreach (IAssociatedProperty p in apcollec)
                        {
                            switch (p.Type)
                            {
                                case ApplicationSiteOption.Address:
                                    if ((obj is IAddress) && (p.Address.AddressKey == ((IAddress)obj).AddressKey)) propToRemove.Add(p);
                                    break;
                                case ApplicationSiteOption.Parcel:
                                    if ((obj is IParcel) && (p.Parcel.ParcelKey == ((IParcel)obj).ParcelKey)) propToRemove.Add(p);
                                    break;
                                case ApplicationSiteOption.Property:
                                    if ((obj is IPropertyInformation) && (p.Property.PropertyKey == ((IPropertyInformation)obj).PropertyKey)) propToRemove.Add(p);
                                    break;
                                case ApplicationSiteOption.Asset:
                                    if ((obj is IBaseAsset) && (p.Asset.AssetKey == ((IBaseAsset)obj).AssetKey)) propToRemove.Add(p);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox("Unable to get UseApplication from the CompList.");
                    }

                    foreach (IAssociatedProperty currentprop in propToRemove)
                    {
                        apcollec.Remove(currentprop);
                    }
                    m_Result = RefreshAddressPropGrid();
                }
            }

            return m_Result;
        }

        /// <summary>
        /// Picks the contact lookup from the first site key above 1, in the order address, parcel,
        /// property. With none set the list stays null and the owner stays 0.
        /// </summary>
        private Result GetContactList(IUseApplication oNewUseApp, out ArrayList alContacts, out int nPrimaryOwner)
        {
            Result m_Result = Result.Success;

            alContacts = null;
            nPrimaryOwner = 0;

            if (oNewUseApp.Address.AddressKey > 1)
            {
                m_Result += GetAddressContactList(oNewUseApp.Address.AddressKey, out alContacts, out nPrimaryOwner);
            }
            else if (oNewUseApp.Parcel.ParcelKey > 1)
            {
                m_Result += GetParcelContactList(oNewUseApp.Parcel.ParcelKey, out alContacts, out nPrimaryOwner);
            }
            else if (oNewUseApp.Property.PropertyKey > 1)
            {
                m_Result += GetPropertyContactList(oNewUseApp.Property.PropertyKey, out alContacts, out nPrimaryOwner);
            }

            return m_Result;
        }

        /// <summary>
        /// Collects the address's current owners; when there are none, it gathers the owners of
        /// each linked parcel and takes the smallest parcel primary-owner key above 1. Example:
        /// parcels reporting 45 and 12 give 12.
        /// </summary>
        private Result GetAddressContactList(int iAddressKey, out ArrayList alContacts, out int nPrimaryOwner)
        {
            Result m_Result = Result.Success;
            ArrayList alPrimaryOwners = new ArrayList();
            int nParcelPrimaryOwner = 0;

            alContacts = new ArrayList();
            Welririx.Property.IAddressContactLinkCollection oAddressContactCollection = (Welririx.Property.IAddressContactLinkCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.AddressContactLinkCollection", null, this.CurrentUser.UserInfo);
            if (oAddressContactCollection != null) oAddressContactCollection.GetCurrentOwners(alContacts, iAddressKey);


            nPrimaryOwner = 0;

            //we look in the associated parcels to when none of the contacts are owners (if parcel = 1 then we return an empty collection)
            if (alContacts.Count == 0)
            {
                Welririx.Property.IAddress oAddress = (Welririx.Property.IAddress)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.Address", null, this.CurrentUser.UserInfo);
                oAddress.AddressKey = iAddressKey;
                oAddress.LoadByKey();

                // We need to get all the parcel contact
                foreach (Welririx.Property.IAddressParcelLink oAddrParLink in oAddress.AddressParcelLinks)
                {
                    if (oAddrParLink.Parcel.ParcelKey > 1)
                    {
                        Welririx.Property.IParcelContactLinkCollection oParcelContactCollection = (Welririx.Property.IParcelContactLinkCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.ParcelContactLinkCollection", null, this.CurrentUser.UserInfo);
                        if (oParcelContactCollection != null)
                        {
                            nParcelPrimaryOwner = 0;
                            oParcelContactCollection.GetCurrentOwners(alContacts, oAddrParLink.Parcel.ParcelKey, ref nParcelPrimaryOwner);
                            if (nParcelPrimaryOwner > 1) alPrimaryOwners.Add(nParcelPrimaryOwner);
                        }
                    }
                }
            }

            if (alPrimaryOwners.Count > 0)
            {
                alPrimaryOwners.Sort();
                nPrimaryOwner = (int)alPrimaryOwners[0];
            }

            return m_Result;
        }

        /// <summary>
        /// Collects the parcel's current owners and primary owner; when none are found it adds
        /// owners from each linked address, a lookup that reports no primary owner.
        /// </summary>
        private Result GetParcelContactList(int iParcelKey, out ArrayList alContacts, out int nPrimaryOwner)
        {
            Result m_Result = Result.Success;

            alContacts = new ArrayList();
            nPrimaryOwner = 0;

            Welririx.Property.IParcelContactLinkCollection oParcelContactCollection =
                (Welririx.Property.IParcelContactLinkCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.ParcelContactLinkCollection", null, this.CurrentUser.UserInfo);
            if (oParcelContactCollection != null) oParcelContactCollection.GetCurrentOwners(alContacts, iParcelKey, ref nPrimaryOwner);

            //we look in the associated address when none of the contacts are owners (if address = 1 then we return an empty collection)
            if (alContacts.Count == 0)
            {
                Welririx.Property.IParcel oParcel = (Welririx.Property.IParcel)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.Parcel", null, this.CurrentUser.UserInfo);
                oParcel.ParcelKey = iParcelKey;
                oParcel.LoadByKey();

                foreach (Welririx.Property.IAddressParcelLink oAddrParLink in oParcel.AddressParcelLinks)
                {
                    if (oAddrParLink.Address.AddressKey > 1)
                    {
                        Welririx.Property.IAddressContactLinkCollection oAddressContactCollection = (Welririx.Property.IAddressContactLinkCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.AddressContactLinkCollection", null, this.CurrentUser.UserInfo);
                        if (oAddressContactCollection != null) oAddressContactCollection.GetCurrentOwners(alContacts, oAddrParLink.Address.AddressKey);
                    }
                }
            }

            return m_Result;
        }

        /// <summary>
        /// Collects the property's current owners and primary owner in a single lookup, with no
        /// fallback.
        /// </summary>
        private Result GetPropertyContactList(int iProperyKey, out ArrayList alContacts, out int nPrimaryOwner)
        {
            Result m_Result = Result.Success;

            alContacts = new ArrayList();
            nPrimaryOwner = 0;

            Welririx.Property.IPropertyInformationContactCollection oPropertyContactCollection =
                (Welririx.Property.IPropertyInformationContactCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyInformationContactCollection", null, this.CurrentUser.UserInfo);
            if (oPropertyContactCollection != null) oPropertyContactCollection.GetCurrentOwners(alContacts, iProperyKey, ref nPrimaryOwner);

            return m_Result;
        }

        /// <summary>
        /// Maps each checkbox ID to its option flag; note that cbAssociated sets bCopySites and
        /// cbApData sets bApplicationData. Unknown IDs, or missing settings, change nothing.
        /// </summary>
        private void SetCheckBoxValue(string srcId, bool bChecked)
        {
            PageValues p = GroupAddSettings;
            if (p != null)
            {
                switch (srcId)
                {
                    case "cbCreateAsGroup":
                        p.bCreateAsGroup = bChecked;
                        break;
                    case "cbCreateLink":
                        p.bLinkToSource = bChecked;
                        break;
                    case "cbApData":
                        p.bApplicationData = bChecked;
                        break;
                    case "cbApplicants":
                        p.bApplicants = bChecked;
                        break;
                    case "cbAttachments":
                        p.bAttachments = bChecked;
                        break;
                    case "cbBonds":
                        p.bBonds = bChecked;
                        break;
                    case "cbDetails":
                        p.bDetails = bChecked;
                        break;
                    case "cbLicense":
                        p.bLicense = bChecked;
                        break;
                    case "cbWorkOrder":
                        p.bWorkOrder = bChecked;
                        break;
                    case "cbBuilding":
                        p.bBuilding = bChecked;
                        break;
                    case "cbParentChild":
                        p.bParentChild = bChecked;
                        break;
                    case "cbPlanning":
                        p.bPlanning = bChecked;
                        break;
                    case "cbProject":
                        p.bProject = bChecked;
                        break;
                    case "cbCase":
                        p.bCase = bChecked;
                        break;
                    case "cbTradeLicense":
                        p.bTrade = bChecked;
                        break;
                    case "cbValuations":
                        p.bValuations = bChecked;
                        break;
                    case "cbAssociated":
                        p.bCopySites = bChecked;
                        break;
                    case "cbPlanCopies":
                        p.bPlanCopies = bChecked;
                        break;
                    default:
                        break;
                }
            }
        }

        public Result OnSelectCheckBox()
        {
            Result m_Result = Result.Success;

            // The ID of the control that raised the event selects the flag to set.
            SetCheckBoxValue(this.VContext.SourceID, true);

            if (this.VContext.SourceID == "cbCreateLink")
            {
                // The capacity box is used only when linking to the source, so it is enabled along
                // with that option.
                m_Result += this.Page.AddCommand(new CmdSetControlAttribute("ebCapacity", "enabled", true));
            }

            return m_Result;

        }

        public Result OnDeSelectCheckBox()
        {
            Result m_Result = Result.Success;

            SetCheckBoxValue(this.VContext.SourceID, false);

            if (this.VContext.SourceID == "cbCreateLink")
            {
                // Turning off the source link disables the capacity box and clears it.
                m_Result += this.Page.AddCommand(new CmdSetControlAttribute("ebCapacity", "enabled", false));
                SetControlValue("ebCapacity", "");
            }

            return m_Result;
        }

        public Result OnApplicantModalClose()
        {
            // Our current page value is not separate on client side we are using a temp variable, because when we are 
            // opening multiple pages and closing 1 of them it modifies the other page value so we cannot get 
            // consistance value on the page.  
            CurrentPage = "UseBulkAdd.aspx";

            // Closes the modal without continuing creation; bIsDefaultApplicantSelected keeps its
            // current value.
            this.SaveStateValue("CurrentSwap", "UseContractor.ascx");
            return this.CloseView(false);
        }

        protected override Result CheckContinue()
        {
            Result m_Result = Result.Success;

            // Continuing routes to the applicant save path.
            m_Result = OnUseApplicantEditSave();

            return m_Result;
        }

        #region Open and Calc and Save
        /// <summary>
        /// Validates the page and refreshes the applicant's contact. On success with no business
        /// error it marks the applicant as chosen and closes the modal naming
        /// OnCreateApplicationGroup, which then runs again and passes the applicant check.
        /// </summary>
        public Result OnUseApplicantEditSave()
        {
            Result m_Result = Result.Success;

            if (this.ValidatePageControls())
            {
                m_Result = CallContactOnClose();

                //no validation errors and no business errors
                if (m_Result.IsSuccess && (m_Result.Severity != ResultSeverity.BusinessError))
                {
                    //this is an option that continues the processing and calls the base applet to set the current app's values.
                    CurrentPage = "UseBulkAdd.aspx";
                    bIsDefaultApplicantSelected = true;
                    m_Result = this.CloseModalView("OnCreateApplicationGroup");
                }
            }

            return m_Result;
        }
        #endregion Open and Calc and Save

        private Result CallContactOnClose()
        {
            Result m_Result = Result.Success;

            IApplicant oApplicant = (IApplicant)CompList.GetByID(m_Applicant);

            // Child applets are validated first; the contact reload runs only when they pass and
            // an applicant exists.
            m_Result = ValidateChildApplets();
            if (oApplicant != null && m_Result.IsSuccess)
            {
                Welririx.UI.Web.VisualDelegate oAddApplicant = FindChild("Welririx.Resources.ContactControlApplet");
                if (oAddApplicant != null)
                {
                    //we need to remove and re-add so OpenView can obtain the updated value and do the rest of the processing that depends on these new values
                    CompList.RemoveByID(m_Applicant);
                    CompList.Add(oApplicant, m_Applicant);
                    // The child reloads the contact by the applicant's current contact key.
                    m_Result = CallChildApplet(oAddApplicant, "LoadContact", new object[] { oApplicant.Contact.ContactKey });
                }
            }

            return m_Result;
        }
    }
}
