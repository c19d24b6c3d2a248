/*
 * Sets up the start page of a use application from several starting points: one asset key, a list
 * of site components, map coordinates, an application type name with an asset key, or a copied
 * application. Each path resets saved state (the data-miner flag, tab page state and estimation
 * name) and picks a primary site type string ("address", "parcel", "property" or "asset"). It
 * builds PrimarySiteKey as type plus "_" plus a key, and then shows StartUseApplication.aspx
 * either in a 932 by 736 window or as the view page. Overloads chain into each other: coordinates
 * lead to InitView(true), which stores IsPopup and runs the parameterless override, and the copy
 * overloads add new collections before delegating. PrimarySite, PrimarySiteKey, LastSiteKey,
 * IsPopup and HasAsset, along with SaveStateValue entries, are the state these methods pass to one
 * another and to later steps.
 */
using System;
using System.Collections;
using Welririx.UI;
using Welririx.UI.Helpers;
using Welririx.Core.Business;
using Welririx.Core;
using Welririx.CDR;
using Welririx.Property;
using Welririx.AssetManagement;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// The UseApplet holds the Applet Layer Business Functionality for the
    /// Use Application applet. This Class inherits from CDRStartApplicationAppletBase Class.
    /// </summary>
    public partial class UseApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        /// <summary>
        /// InitView a copy of the initialise application applet based on a fixed Asset Record
        /// </summary>
        /// <returns></returns>
        public Result InitView(int iAssetKey, bool bWndOpen)
        {
            //Create Server side
            Result oRes = Result.Success;
            // Sets the saved data-miner flag to false, so a new start does not inherit a value
            // from earlier session state.
            SaveStateValue(DATAMINERFLAG, false);

            //reset TabPageState
            TabPageState oTabPageState = new TabPageState();
            // A fresh TabPageState replaces any stored one, so tab positions from a previous
            // application are dropped.
            SaveStateValue("TabPageState", oTabPageState);

            // The template setup is created for the use application product family and fixed to
            // the asset option; PrimarySite becomes "asset" only when creation returns a
            // component.
            ITemplateSetup oTemplateSetup = (ITemplateSetup)ServerApplication.NewComponent("Welririx.CDR.TemplateSetup", null, CurrentUser);
            if (oTemplateSetup != null)
            {
                oTemplateSetup.PrimaryKey = CDRProductFamily.UseApplication; //Product Family Use Application
                oTemplateSetup.PropertyOption = ApplicationSiteOption.Asset; //Asset Only
                PrimarySite = "asset";
            }

            // Finds the application component by m_CDRUSE in the component list; its asset key is
            // set only when the component is found.
            IUseApplication oUse = (IUseApplication)CompList.GetByID(m_CDRUSE);
            if (oUse != null)
                oUse.Asset.AssetKey = iAssetKey;

            // The window or page call below assigns oRes again, so the returned result is the one
            // from showing the page.
            oRes = FillLinkedLocation(ApplicationSiteOption.Asset, iAssetKey);

            // Show Use Application Page
            if (bWndOpen)
                oRes = OpenWindow(PagePath + "/StartUseApplication.aspx", 932, 736);
            else
                oRes = SetViewPage(PagePath + "/StartUseApplication.aspx");

            // IsPopup and HasAsset are set true here; the parameterless InitView reads IsPopup to
            // reopen in a window, and SetInitPrimarySite accepts an asset key only when HasAsset
            // is true.
            AddCurrentPage("StartUseApplication.aspx");
            SaveStateValue("EstimationName", "");
            IsPopup = true;
            HasAsset = true;
            return oRes;
        }

        /// <summary>
        /// InitView a copy of the initialise application applet based on a set of propertys
        /// </summary>
        /// <param name="propList"></param>
        /// <param name="createMultiple"></param>
        /// <returns></returns>
        public Result InitView(ComponentList propList, bool createMultiple)
        {
            // Delegates with openNewWindow false, so the start page replaces the current view.
            return InitView(propList, createMultiple, false);
        }
        /// <summary>
        /// Initialise a copy of the initialise application applet based on a set of properties
        /// </summary>
        /// <param name="propList"></param>
        /// <param name="isCreateMultiple"></param>
        /// <param name="openNewWindow"></param>
        /// <returns></returns>
        public Result InitView(ComponentList propList, bool isCreateMultiple, bool openNewWindow)
        {
            //Create Server side
            Result result = Result.Success;
            // ar1 to ar4 collect the keys of parcels, addresses, properties and assets that come
            // after the first item in the single-site branch; ht later maps each site option to
            // its list.
            IDictionaryEnumerator oEnum;
            string sProp = "address";
            // primary starts false and turns true after the first enumerated item, which marks
            // that only the first item becomes the primary site.
            bool primary = false;
            // Counter for associated property keys, starting at 1.
            int sKey = 1;
            Hashtable ht = new Hashtable();
            ArrayList ar1 = new ArrayList();
            ArrayList ar2 = new ArrayList();
            ArrayList ar3 = new ArrayList();
            ArrayList ar4 = new ArrayList();
            SaveStateValue(DATAMINERFLAG, false);

            //reset TabPageState
            TabPageState oTabPageState = new TabPageState();
            SaveStateValue("TabPageState", oTabPageState);

            //Set Properties
            IUseApplication oUse = (IUseApplication)CompList.GetByID(m_CDRUSE);

            // With more than one site and no create-multiple request, every site becomes an
            // associated property of one application. Otherwise the first item is the primary site
            // and the rest are kept by type. Example: three sites with isCreateMultiple false take
            // this branch; the same three with true take the else branch, which puts the second
            // and third into the ar lists.
            if (propList.Count > 1 && !isCreateMultiple)
            {
                ITemplateSetup oTemplateSetup = (ITemplateSetup)CompList.GetByID(m_TEMPLATESETUP);
                if (oTemplateSetup != null)
                {
                    // Starts at "address" and is replaced according to the template's property
                    // option; an option that matches none of these keeps "address".
                    PrimarySite = "address";
                    if (oTemplateSetup.PropertyOption == ApplicationSiteOption.Address)
                        PrimarySite = "address";
                    else if (oTemplateSetup.PropertyOption == ApplicationSiteOption.Parcel)
                        PrimarySite = "parcel";
                    else if (oTemplateSetup.PropertyOption == ApplicationSiteOption.Property)
                        PrimarySite = "property";
                    else if (oTemplateSetup.PropertyOption == ApplicationSiteOption.Asset)
                        PrimarySite = "asset";
                }

                // Values are read through IDictionaryEnumerator.Value, so the list is enumerated
                // as key and value pairs.
                oEnum = (IDictionaryEnumerator)propList.GetEnumerator();

                while (oEnum.MoveNext())
                {
                    // Type checks run in the order parcel, address, property, asset; a value that
                    // matches none is still added, carrying only its numbered key and the
                    // linked-location flag.
                    IAssociatedProperty oAssociatedProperties = NewComponent<IAssociatedProperty>();
                    if (oAssociatedProperties != null)
                    {
                        if (oEnum.Value is IParcel)
                        {
                            oAssociatedProperties.Parcel.ParcelKey = ((IParcel)oEnum.Value).ParcelKey;
                            oAssociatedProperties.Type = ApplicationSiteOption.Parcel;
                        }
                        else if (oEnum.Value is IAddress)
                        {
                            oAssociatedProperties.Address.AddressKey = ((IAddress)oEnum.Value).AddressKey;
                            oAssociatedProperties.Type = ApplicationSiteOption.Address;
                        }
                        else if (oEnum.Value is IPropertyInformation)
                        {
                            oAssociatedProperties.Property.PropertyKey = ((IPropertyInformation)oEnum.Value).PropertyKey;
                            oAssociatedProperties.Type = ApplicationSiteOption.Property;
                        }
                        else if (oEnum.Value is IAsset || oEnum.Value is IBaseAsset)
                        {
                            // IBaseAsset is tested first, so a value that implements both
                            // interfaces takes its key from IBaseAsset.
                            if (oEnum.Value is IBaseAsset)
                            {
                                oAssociatedProperties.Asset.AssetKey = ((IBaseAsset)oEnum.Value).AssetKey;
                            }
                            else
                            {
                                oAssociatedProperties.Asset.AssetKey = ((IAsset)oEnum.Value).AssetKey;
                            }

                            oAssociatedProperties.Type = ApplicationSiteOption.Asset;
                        }

                        //Assign Keys in integer incremental
                        oAssociatedProperties.AssociatedPropertyKey = sKey;
                        oAssociatedProperties.isLinkedLocation = false;
                        sKey = sKey + 1;
                        oUse.AssociatedProperties.Add(oAssociatedProperties);
                    }
                }

                // Points at the first associated property and uses the template's site type, not
                // the type of the first item; under a parcel option this gives "parcel_1".
                this.PrimarySiteKey = PrimarySite + "_1";
            }
            else
            {
                // With an empty list this loop does not run, and no primary site or key is set.
                oEnum = (IDictionaryEnumerator)propList.GetEnumerator();
                while (oEnum.MoveNext())
                {
                    if (oEnum.Value is IParcel)
                    {
                        // On the first item the site is placed on the application itself and
                        // becomes primary; later parcels only add their key to ar1.
                        if (primary)
                        {
                            ar1.Add(((IParcel)oEnum.Value).ParcelKey);
                        }
                        else
                        {
                            sProp = "parcel";
                            this.PrimarySite = sProp;
                            oUse.Parcel = (IParcel)oEnum.Value;
                            // A parcel with key 42, for example, gives "parcel_42".
                            this.PrimarySiteKey = PrimarySite + "_" + oUse.Parcel.ParcelKey.ToString();
                        }
                    }
                    else if (oEnum.Value is IAddress)
                    {
                        if (primary)
                        {
                            ar2.Add(((IAddress)oEnum.Value).AddressKey);
                        }
                        else
                        {
                            sProp = "address";
                            this.PrimarySite = sProp;
                            oUse.Address = (IAddress)oEnum.Value;
                            this.PrimarySiteKey = PrimarySite + "_" + oUse.Address.AddressKey.ToString();
                        }
                    }
                    else if (oEnum.Value is IPropertyInformation)
                    {
                        if (primary)
                        {
                            ar3.Add(((IPropertyInformation)oEnum.Value).PropertyKey);
                        }
                        else
                        {
                            sProp = "property";
                            this.PrimarySite = sProp;
                            oUse.Property = (IPropertyInformation)oEnum.Value;
                            this.PrimarySiteKey = PrimarySite + "_" + oUse.Property.PropertyKey.ToString();
                        }
                    }
                    else if (oEnum.Value is IAsset || oEnum.Value is IBaseAsset)
                    {

                        // The starting value 1 is always replaced by one of the two branches
                        // below.
                        int assetKey = 1;
                        if (oEnum.Value is IBaseAsset)
                        {
                            assetKey = ((IBaseAsset)oEnum.Value).AssetKey;
                        }
                        else
                        {
                            assetKey = ((IAsset)oEnum.Value).AssetKey;
                        }
                        // The first asset sets the application's asset key; any later assets are
                        // only stored in ar4.
                        if (primary)
                            ar4.Add(assetKey);
                        else
                        {
                            sProp = "asset";
                            PrimarySite = sProp;
                            oUse.Asset.AssetKey = assetKey;
                            this.PrimarySiteKey = PrimarySite + "_" + oUse.Asset.AssetKey.ToString();
                        }
                    }
                    // flip the flag
                    if (!primary)
                        primary = true;
                }
            }

            // The steps chain here: linked properties, then current owners, then applicant setup
            // and showing the page, each only after the previous one succeeds; a failure is
            // returned without showing the page.
            if (result.IsSuccess)
            {
                result = oUse.FillLinkedProperties();

                if (result.IsSuccess)
                {
                    result = oUse.FillPrimarySiteCurrentOwners();

                    if (result.IsSuccess)
                    {
                        #region Applicant

                        // The primary applicant component is cleared and given the Owner type as a
                        // default. Fields from the applicant flagged as primary in the application
                        // then overwrite it. When several are flagged the last one wins, and when
                        // none is flagged it stays at the Owner default.
                        IApplicant iPrimaryApplicant = (IApplicant)CompList.GetByID(m_COMPID_PRIMARYAPPLICANT);
                        if (iPrimaryApplicant != null)
                        {
                            iPrimaryApplicant.Clear();
                            iPrimaryApplicant.ApplicantType = UseApplicantType.Owner;
                        }

                        foreach (IApplicant applicant in oUse.Applicants)
                        {
                            if (applicant.IsPrimaryApplicant)
                            {
                                iPrimaryApplicant.ApplicantType = applicant.ApplicantType;
                                iPrimaryApplicant.Capacity = applicant.Capacity;
                                iPrimaryApplicant.Comments = applicant.Comments;
                                iPrimaryApplicant.Contact = applicant.Contact;
                                iPrimaryApplicant.EffectiveDate = applicant.EffectiveDate;
                                iPrimaryApplicant.ExpireDate = applicant.ExpireDate;
                                iPrimaryApplicant.IsPrimaryApplicant = applicant.IsPrimaryApplicant;
                                iPrimaryApplicant.IsRespAccountHolder = applicant.IsRespAccountHolder;
                            }
                        }
                        #endregion

                        //for each properties
                        ht.Add(ApplicationSiteOption.Parcel, ar1);
                        ht.Add(ApplicationSiteOption.Address, ar2);
                        ht.Add(ApplicationSiteOption.Property, ar3);
                        ht.Add(ApplicationSiteOption.Asset, ar4);
                        SaveStateValue("htPropKeys", ht);

                        // Saves the create-multiple flag as "isGroup" beside the key table, so
                        // both are available from saved state.
                        SaveStateValue("isGroup", isCreateMultiple);

                        //the last site
                        this.LastSiteKey = this.PrimarySiteKey;

                        AddCurrentPage("StartUseApplication.aspx");

                        // Show Use Application Page
                        if (openNewWindow)
                            result = OpenWindow(PagePath + "/StartUseApplication.aspx", 932, 736);
                        else
                            result = SetViewPage(PagePath + "/StartUseApplication.aspx");

                        SaveStateValue("EstimationName", "");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates and loads the template setup for the use application family and maps its
        /// property option to a type string through propType. An unknown option, or a setup that is
        /// not created, leaves the caller's value unchanged. The method always returns Success.
        /// </summary>
        private Result SetPrimarySite(ref string propType)
        {
            Result result = Result.Success;
            //Set Property Type for location output parameter
            ITemplateSetup oTemplateSetup = (ITemplateSetup)ServerApplication.NewComponent("Welririx.CDR.TemplateSetup", null, CurrentUser);
            if (oTemplateSetup != null)
            {
                oTemplateSetup.PrimaryKey = CDRProductFamily.UseApplication; //Product Family Use Application
                oTemplateSetup.LoadByKey();
                if (oTemplateSetup.PropertyOption == ApplicationSiteOption.Address)
                    propType = "address";
                else if (oTemplateSetup.PropertyOption == ApplicationSiteOption.Parcel)
                    propType = "parcel";
                else if (oTemplateSetup.PropertyOption == ApplicationSiteOption.Property)
                    propType = "property";
                else if (oTemplateSetup.PropertyOption == ApplicationSiteOption.Asset)
                    propType = "asset";
            }
            return result;
        }

        /// <summary>
        /// Initialise the Use Application. Need to fill all components necessary for authorisation.
        /// </summary>
        /// <returns></returns>
        public override Result InitView()
        {
            Result result = Result.Success;
            // Called before any state is reset in this method.
            GetCurrentPage();
            SaveStateValue(DATAMINERFLAG, false);

            //reset TabPageState
            TabPageState oTabPageState = new TabPageState();
            SaveStateValue("TabPageState", oTabPageState);

            // PrimarySite defaults to "address"; the switch maps the template option, and any
            // option not listed falls to "address".
            this.PrimarySite = "address";
            ITemplateSetup oTemplateSetup = (ITemplateSetup)CompList.GetByID(m_TEMPLATESETUP);
            if (oTemplateSetup != null)
            {
                switch (oTemplateSetup.PropertyOption)
                {
                    case ApplicationSiteOption.Parcel:
                        PrimarySite = "parcel";
                        break;
                    case ApplicationSiteOption.Property:
                        PrimarySite = "property";
                        break;
                    case ApplicationSiteOption.Asset:
                        PrimarySite = "asset";
                        break;
                    case ApplicationSiteOption.Address:
                    default:
                        PrimarySite = "address";
                        break;
                }
            }
            // The key always uses 1, so a parcel option gives "parcel_1", and LastSiteKey copies
            // it.
            this.PrimarySiteKey = PrimarySite + "_1";
            this.LastSiteKey = this.PrimarySiteKey;

            //set view up
            if (IsPopup)
            {
                result = OpenWindow(PagePath + "/StartUseApplication.aspx", 932, 736);
            }
            else
            {
                result = SetViewPage(PagePath + "/StartUseApplication.aspx");
            }
            //reset the javascript redirect for close button
            AddCurrentPage("StartUseApplication.aspx");
            SaveStateValue("EstimationName", "");
            // Clears the "JobEstimation" component when it exists, so an earlier estimate is not
            // carried into the new application.
            IEstimatedValuation oEstimation = (IEstimatedValuation)CompList.GetByID("JobEstimation");
            if (oEstimation != null)
                oEstimation.Clear();

            return result;
        }

        /// <summary>
        /// Overload: InitView with input parameters
        /// </summary>
        /// <param name="xCoordinate"></param>
        /// <param name="yCoordinate"></param>
        /// <returns></returns>
        public Result InitView(double xCoordinate, double yCoordinate)
        {
            Result oRes = Result.Success;

            // Results are combined with +=, and the page is opened as a popup through
            // InitView(true) only when setting the map location succeeded.
            oRes += this.OnMapDrawerSetLocationXY(xCoordinate, yCoordinate);
            if (oRes.IsSuccess)
                oRes += this.InitView(true);

            return oRes;

        }
        /// <summary>
        /// Overload: InitView with input parameters
        /// </summary>
        /// <param name="isPopup"></param>
        /// <returns></returns>
        public Result InitView(bool isPopup)
        {
            // Stored before the call, because the parameterless InitView reads IsPopup to choose
            // window or page.
            IsPopup = isPopup;
            
            return this.InitView();
           

        }

        /// <summary>
        /// InitView a copy of the initialise application applet with new application type
        /// </summary>
        /// <returns></returns>
        public Result InitView(string sAppType, int iAssetKey)
        {
            //Create Server side
            Result oRes = Result.Success;
            SaveStateValue(DATAMINERFLAG, false);

            //reset TabPageState
            TabPageState oTabPageState = new TabPageState();
            SaveStateValue("TabPageState", oTabPageState);

            // When the application component is not found, nothing runs and Success is returned.
            IUseApplication oUse = (IUseApplication)CompList.GetByID(m_CDRUSE);
            if (oUse != null)
            {
                // The asset overload resets the same state again, links the asset and opens the
                // start page in a window.
                oRes = InitView(iAssetKey, true);
                if (oRes.IsSuccess)
                {
                    // The application type is loaded by its name; only a successful load that
                    // finds data copies its key to the application and to APTypeKey, otherwise the
                    // type stays unset while the page remains open.
                    IApplicationType oApplicationType = (IApplicationType)NewComponent("Welririx.CDR.Use.ApplicationType");

                    if (oApplicationType != null)
                    {
                        oApplicationType.ApplicationType = sAppType;
                        oRes += oApplicationType.LoadByID();
                        if (oRes.IsSuccess && !oRes.IsNoDataFound)
                        {

                            oUse.ApplicationType.ApplicationTypeKey = oApplicationType.ApplicationTypeKey;
                            oUse.Asset.AssetKey = iAssetKey;
                            APTypeKey = oApplicationType.ApplicationTypeKey;
                        }
                    }
                }
            }
            return oRes;
        }

        /// <summary>
        /// InitView a copy of the initialise application applet
        /// </summary>
        /// <returns></returns>
        public Result InitView(IUseApplication copyApp, int nEstimateKey)
        {
            // A new detail collection is created so this copy path can reach the overload that
            // takes copied details.
            IApplicationDetailCollection copiedDetails = (IApplicationDetailCollection)NewComponent("Welririx.CDR.Use.ApplicationDetailCollection");

            return InitView(copyApp, copiedDetails, nEstimateKey);
        }

        /// <summary>
        /// InitView a copy of the initialise application applet
        /// </summary>
        /// <returns></returns>
        public Result InitView(IUseApplication copyApp, IApplicationDetailCollection copiedDetails, int nEstimateKey)
        {
            // Adds a new plan copy collection and continues down the copy chain.
            return InitView(copyApp, copiedDetails, nEstimateKey, NewComponent<IPlanCopyCollection>());
        }

        /// <summary>
        /// Set Initial Primary Site based on Use Application Header
        /// </summary>
        /// <returns></returns>
        private Result SetInitPrimarySite(IUseApplication oUse)
        {
            // Checks the address, parcel, property and asset keys in that order, and the first key
            // greater than 1 wins; the asset key counts only when HasAsset is true. Example:
            // address key 1 and parcel key 57 give "parcel_57". If none qualifies, the template's
            // option picks the type with key "_1", and LastEnteredSite is cleared from state
            // instead of being set.
            Result oRes = Result.Success;
            SiteStruct oPrimarySite = new SiteStruct();

            if (oUse.Address.AddressKey > 1)
            {
                PrimarySite = "address";
                this.PrimarySiteKey = PrimarySite + "_" + oUse.Address.AddressKey.ToString();
                oPrimarySite.SiteOption = ApplicationSiteOption.Address;
                oPrimarySite.Key = oUse.Address.AddressKey;
            }
            else if (oUse.Parcel.ParcelKey > 1)
            {
                PrimarySite = "parcel";
                this.PrimarySiteKey = PrimarySite + "_" + oUse.Parcel.ParcelKey.ToString();
                oPrimarySite.SiteOption = ApplicationSiteOption.Parcel;
                oPrimarySite.Key = oUse.Parcel.ParcelKey;
            }
            else if (oUse.Property.PropertyKey > 1)
            {
                PrimarySite = "property";
                this.PrimarySiteKey = PrimarySite + "_" + oUse.Property.PropertyKey.ToString();
                oPrimarySite.SiteOption = ApplicationSiteOption.Property;
                oPrimarySite.Key = oUse.Property.PropertyKey;
            }
            else if (oUse.Asset.AssetKey > 1 && HasAsset)
            {
                PrimarySite = "asset";
                this.PrimarySiteKey = PrimarySite + "_" + oUse.Asset.AssetKey.ToString();
                oPrimarySite.SiteOption = ApplicationSiteOption.Asset;
                oPrimarySite.Key = oUse.Asset.AssetKey;
            }
            else
            {
                ITemplateSetup oTemplateSetup = (ITemplateSetup)CompList.GetById<ITemplateSetup>(m_TEMPLATESETUP);
                PrimarySite = "address";
                if (oTemplateSetup.PropertyOption == ApplicationSiteOption.Address)
                    PrimarySite = "address";
                else if (oTemplateSetup.PropertyOption == ApplicationSiteOption.Parcel)
                    PrimarySite = "parcel";
                else if (oTemplateSetup.PropertyOption == ApplicationSiteOption.Property)
                    PrimarySite = "property";
                else if (oTemplateSetup.PropertyOption == ApplicationSiteOption.Asset)
                    PrimarySite = "asset";

                this.PrimarySiteKey = this.PrimarySite + "_1";
            }

            this.LastSiteKey = this.PrimarySiteKey;
            // Only a real key, meaning one greater than 1, is stored as LastEnteredSite.
            if (oPrimarySite.Key > 1)
                this.LastEnteredSite = oPrimarySite;
            else
                this.ClearStateValue("LastEnteredSite");

            return oRes;
        }

        /// <summary>
        /// InitView a copy of the initialise application applet
        /// Given user group as well as copied app
        /// </summary>
        /// <returns></returns>
        public Result InitView(IUseApplication copyApp, IApplicationDetailCollection copiedDetails,
            int nEstimateKey, IPlanCopyCollection objCopiedPlanCopies)
        {
            // Passes false as the leading argument along with the copied application, details,
            // estimate key and plan copies.
            return InitView(false, copyApp, copiedDetails, nEstimateKey, objCopiedPlanCopies);
        }
    }
}
