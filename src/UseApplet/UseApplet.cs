/*
 * Drives the start flow of a use application, a business object held in the component list under
 * m_CDRUSE. The Rule_swp methods load a user control into an Appl Info tab and record client ID
 * prefixes for later lookups. The OnSelect handlers store the current tab in state and apply
 * constraints for the application type, guarded by TabPageState flags. Site constraints come from
 * a Constraint component looked up by control type and application type key. They decide which
 * info view is swapped in, whether the site type dropdown shows, and whether the associated-site
 * grid allows changes. Tab changes validate child applets first, then run this class's
 * ValidatePageControls, which checks the application type's expiry and access, work and occupancy
 * codes, and plan and page counts.
 */
using System;
using System.Data;
using System.Drawing;
using System.Data.SqlClient;
using Welririx.Core.Exceptions;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Core.SystemAdministration;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Madt;
using System.Web.UI;
using Welririx.DataMiner;
using Welririx.CDR;
using Welririx.Property;
using System.Xml;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Applet supports Use application flow.
    /// </summary>
    public partial class UseApplet : Welririx.CDR.CDRStartApplicationAppletBase ,
        Welririx.CDR.ILocationBasedStartProcess
    {
        #region Internal methods
        
        /// <summary>
        /// Swaps the information selections into blank or empty
        /// </summary>
        /// <param name="constraint">The constraint setting</param>
        /// <returns>Result</returns>
        private Result SwapInfoControl( CDRConstraintsEnum constraint )
        {
            // Each branch combines the results from SwapView and the queued client commands with
            // +, so the returned Result covers every step that branch took.
            Result nRes = Result.Success;

            // Any setting other than Blank picks an info view from PrimarySite. Required makes
            // that view's key field mandatory, and any other value, such as None, leaves it
            // optional.
            if (constraint != CDRConstraintsEnum.Blank)
            {
                // "property", "parcel" and "asset" each have their own view. Any other value,
                // including an address site, falls to the default address view.
                switch (PrimarySite)
                {
                    case "property":
                        // SiteTabDecorator is the client ID prefix captured in Rule_swpSites, so
                        // the swap targets the ctlInfo container inside the site tab. The plain
                        // assignment starts this branch's result afresh.
                        nRes = SwapView( SiteTabDecorator + "ctlInfo",
                                            PagePath + "/InfoProperty.ascx");

                         // Queues a client command that points the mdAddressGIS map drawer at the
                         // property edit detail key, so map selections feed the property view.
                         nRes += Page.AddCommand(new CmdSetMapDrawerID("mdAddressGIS",
                                                "CDR.Use.UseApplet:AddressEditDetail-Property", CurrentUser));

                        nRes += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"),
                                        "Visible", true));

                        // With Required the property ID box becomes mandatory. With None the
                        // attribute is set to false, which also clears any requirement set before.
                        nRes += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("hebPropertyID"),
                                        "Required", constraint == CDRConstraintsEnum.Required));

                        break;
                    case "parcel":
                        nRes = SwapView( SiteTabDecorator + "ctlInfo",
                                            PagePath + "/InfoParcel.ascx");

                        // Parcel version of the property branch: both the map drawer key and the
                        // required ID box switch to their parcel forms.
                        nRes += Page.AddCommand(new CmdSetMapDrawerID("mdAddressGIS",
                                                       "CDR.Use.UseApplet:AddressEditDetail-Parcel", CurrentUser));

                        nRes += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"),
                                        "Visible", true));

                        nRes += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcelID"),
                                        "Required", constraint == CDRConstraintsEnum.Required));
                        break;
                    case "asset":
                        // The asset view gets no map drawer command. Only the dropdown is shown
                        // and the asset control's own flag is set.
                        nRes = SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/InfoAsset.ascx");

                        nRes += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"),
                                        "Visible", true));


                        // The requirement goes onto the server-side asset control directly, not
                        // through a client command. If the control is not found after the swap,
                        // nothing is set.
                        AssetControl assetControl = (AssetControl)FindControl(GetDecoratedName("AssetControl1"));
                        if (assetControl != null)
                            assetControl.AssetRequired = constraint == CDRConstraintsEnum.Required;
                        break;

                    default:
                        // Any existing address child applet is removed before the address view is
                        // swapped in, so the new view starts without the old child.
                        VisualDelegate vdAddressGIS = FindChild(typeof(AddressFullApplet).FullName);
                        if (vdAddressGIS != null)
                            RemoveChild(vdAddressGIS.AppletID);

                        nRes = SwapView( SiteTabDecorator + "ctlInfo",
                                            PagePath + "/InfoAddress.ascx" );

                        // The address view gets its own map drawer key, in the same way as the
                        // property and parcel views.
                        nRes += Page.AddCommand(new CmdSetMapDrawerID("mdAddressGIS",
                                        "CDR.Use.UseApplet:AddressEditDetail-Address", CurrentUser));

                        nRes += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"),
                                        "Visible", true));


                        // The required flag goes on the address user control itself, and a missing
                        // control is skipped without error.
                        Welririx.Property.AddressControl oControl =
                            (Welririx.Property.AddressControl)FindControl(GetDecoratedName("uccUseApplicationAddress"));
                        if (oControl != null)
                            oControl.Required = constraint == CDRConstraintsEnum.Required;
                        break;
                }
            }
            else
            {
                // Blank shows the empty placeholder page and hides the site type dropdown, so no
                // site kind can be picked.
                nRes += SwapView( SiteTabDecorator + "ctlInfo",
                    PagePath + "/UseDetailBlankPage.ascx");
                nRes += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"),
                                        "Visible", false));                    
            }

            return nRes;
        }

        /// <summary>
        /// Gets the constraint setting based on control and use application setting 
        /// inputted from user.
        /// </summary>
        /// <param name="ctl">Constraint Control</param>
        /// <param name="setting">Constraint Setting</param>
        /// <returns>Result</returns>
        private Result GetConstraintSetting(CDRConstraintControlEnum ctl, out CDRConstraintsEnum setting)
        {
            Result nRes = Result.Success;
            // Callers get None whenever no constraint row applies, whatever value they passed in.
            setting = CDRConstraintsEnum.None;

            // Both the use application and a new Constraint component must exist. If either is
            // missing, the method returns Success with setting None.
            IUseApplication oUseApp = CompList.GetByID(m_CDRUSE) as IUseApplication;
            IConstraint oJobTypeConstraintFilter = ServerApplication.NewComponent("Welririx.CDR.Use.Constraint", null, CurrentUser) as IConstraint;
            
            // Only application type keys greater than 1 are queried. For a key of 1 or less no
            // lookup happens and the setting stays None.
            if (oJobTypeConstraintFilter != null && oUseApp != null &&
                oUseApp.ApplicationType.ApplicationTypeKey > 1)
            {
                DBOperativeCollection oOpCollection = new DBOperativeCollection();
                // The filter matches constraint rows for this control type (primary or secondary
                // site) and for this application's type key.
                oOpCollection.Add(new IDOperativeByCommonID("CDR.Use", "Constraint.ConstraintControlType",
                    ComparisonOperator.Equals, ctl));
                oOpCollection.Add(new IDOperativeByCommonID("CDR.Use", "Constraint.ApplicationTypeKey.ApplicationTypeKey",
                    ComparisonOperator.Equals, oUseApp.ApplicationType.ApplicationTypeKey));

                nRes = oJobTypeConstraintFilter.Load(oOpCollection);
                // A successful load that finds no row leaves setting at None. A failed load also
                // leaves None, and its result goes back to the caller.
                if (nRes.IsSuccess &&
                    !nRes.IsNoDataFound)
                    setting = oJobTypeConstraintFilter.Setting;
            }

            return nRes;
        }

        /// <summary>
        /// Applies the site tab constraints depending on the setting for that specific 
        /// use application type.  It is applied after the entire UI is loaded.
        /// </summary>
        /// <returns>Result</returns>
        private Result ApplyConstraintOnSiteTab()
        {
            Result nRes = Result.Success;

            // column name combined primary and secondary sites,
            // remain with the DM PrimarySiteSelect and ddbSiteType to simulate
            // combination of primary/secondary in a DDB

            // initial value for site type, in place of swapping views
            if (GetDecoratedName("ddbSiteType") != null)
                SetControlValue(GetDecoratedName("ddbSiteType"), PrimarySite);

            // GetConstraintSetting assigns the out value on entry, so this Blank initial value
            // never survives the call. A missing constraint arrives as None and takes the default
            // branch.
            CDRConstraintsEnum eSetting = CDRConstraintsEnum.Blank;
            nRes = GetConstraintSetting(CDRConstraintControlEnum.Primary, out eSetting);
            if (nRes.IsSuccess)
            {
                switch (eSetting)
                {
                    // Required: if an address child applet is present, its SetRequired is called
                    // with true. Otherwise the info view is swapped in with its key field
                    // required.
                    case CDRConstraintsEnum.Required:
                        VisualDelegate childApplet = FindChild(typeof(Welririx.Property.AddressFullApplet).FullName);
                        if (childApplet != null)
                            nRes += CallChildApplet(childApplet, "SetRequired", new object[] { true });
                        else
                            SwapInfoControl(eSetting);

                        // The dropdown is made visible here so it shows even if a Blank setting
                        // hid it before.
                        nRes += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"),
                           "Visible", true));

                        break;
                    case CDRConstraintsEnum.Blank:
                        // Blank clears the site data of the application and removes any asset or
                        // address child applet before the placeholder page is shown.
                        nRes += ClearAllSiteInformation(true);
                        nRes += SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/UseDetailBlankPage.ascx");
                        nRes += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"),
                           "Visible", false));

                        break;
                    // None, or any other non-Required setting, makes the address child optional.
                    // When no child exists, the optional info view is swapped in.
                    default:                        
                        childApplet = FindChild(typeof(Welririx.Property.AddressFullApplet).FullName);
                        if (childApplet != null)
                            nRes += CallChildApplet(childApplet, "SetRequired", new object[] { false });
                        else
                            SwapInfoControl(eSetting);
                        break;
                }
            }

            // The secondary lookup controls the associated-sites grid. Its result replaces the one
            // kept from the primary lookup.
            eSetting = CDRConstraintsEnum.Blank;
            nRes = GetConstraintSetting(CDRConstraintControlEnum.Secondary, out eSetting);

            // The grid may be stored as a GridState control value or, failing that, found as a
            // Grid control. Each case has its own branch.
            GridState grid = GetControlValue(GetDecoratedName("grAssocProp")) as GridState;
            if (nRes.IsSuccess)
            {
                if (grid != null)
                {
                    switch (eSetting)
                    {
                        // Blank makes the associated-site grid read-only by turning off add, edit
                        // and delete. Any other setting turns all three on.
                        case CDRConstraintsEnum.Blank:
                            grid.CanAdd = false;
                            grid.CanEdit = false;
                            grid.CanDelete = false;
                            break;
                        default:
                            grid.CanAdd = true;
                            grid.CanEdit = true;
                            grid.CanDelete = true;
                            break;
                    }

                    // Only the GridState path is refreshed here, so the changed permissions are
                    // pushed out.
                    nRes += grid.Refresh( true );
                }
                else
                {
                    // Fallback when no GridState is stored: the permissions are set on the Grid
                    // control directly, and no refresh is called.
                    Grid gridTemp = FindControl<Grid>(GetDecoratedName("grAssocProp"));
                    if (gridTemp != null)
                    {
                        switch (eSetting)
                        {
                            case CDRConstraintsEnum.Blank:
                                gridTemp.CanAdd = false;
                                gridTemp.CanEdit = false;
                                gridTemp.CanDelete = false;
                                break;
                            default:
                                gridTemp.CanAdd = true;
                                gridTemp.CanEdit = true;
                                gridTemp.CanDelete = true;
                                break;
                        }
                    }
                }
            }

            // The site grids reload whether or not either constraint lookup succeeded.
            nRes += LoadSitesGrids();

            
            return nRes;
        }

        /// <summary>
        /// Clears information on the site tab
        /// </summary>
        /// <returns>Result</returns>
        private Result ClearAllSiteInformation()
        {
            // Keeps the child applets in place and clears only their contents and the
            // application's site data.
            return ClearAllSiteInformation(false);
        }

        /// <summary>
        /// Clears information on the site tab and removes address full child if it exists
        /// </summary>
        /// <returns>Result</returns>
        private Result ClearAllSiteInformation(bool bRemoveChild)
        {
            Result nRes = Result.Success;
            IUseApplication oUseApp = CompList.GetByID(m_CDRUSE) as IUseApplication;
            if (oUseApp != null)
            {
                // The asset child is found by a name prefix and the address child by its full type
                // name. Each is cleared first and removed only when bRemoveChild is true. Nothing
                // happens at all without a use application.
                VisualDelegate assetApplet = FindChildContaining("Welririx.AssetManagement.AssetControl_");
                if (assetApplet != null)
                {
                    nRes = CallChildApplet(assetApplet, "ClearAssetControl");
                    if (bRemoveChild)
                        RemoveChild(assetApplet.AppletID);
                }
                VisualDelegate childApplet = FindChild(typeof(Welririx.Property.AddressFullApplet).FullName);
                if (childApplet != null)
                {
                    nRes = CallChildApplet(childApplet, "ClearAddress");
                    if (bRemoveChild)
                        RemoveChild(childApplet.AppletID);
                }

                // The site parts of the business object are emptied and the linear from/to
                // distances, in feet and meters, are reset to zero before the linked location is
                // cleared.
                oUseApp.Address.Clear();
                oUseApp.Parcel.Clear();
                oUseApp.Property.Clear();
                oUseApp.Asset.Clear();
                oUseApp.BuildingFloor.Clear();
                oUseApp.BuildingRoom.Clear();
                oUseApp.LinearFromFeet = 0;
                oUseApp.LinearFromMeters = 0;
                oUseApp.LinearToFeet = 0;
                oUseApp.LinearToMeters = 0;
                nRes = ClearLinkedLocation();
            }

            return nRes;
        }

        /// <summary>
        /// Clears all the associated sites on the site tab
        /// </summary>
        /// <returns>Result</returns>
        private Result ClearAllAssocSites()
        {
            Result nRes = Result.Success;
            IUseApplication oUseApp = CompList.GetByID(m_CDRUSE) as IUseApplication;
            if (oUseApp != null)
            {
                // Sites to remove are gathered into a separate collection, so the removal loop
                // never iterates the collection it changes. Associated sites flagged as the linked
                // location are not gathered and stay in place.
                IAssociatedPropertyCollection assocProps = NewComponent("Welririx.CDR.Use.AssociatedPropertyCollection", CurrentUser) as IAssociatedPropertyCollection;
                foreach (IAssociatedProperty assocProp in oUseApp.AssociatedProperties)
                {
                    if (!assocProp.isLinkedLocation)
                        assocProps.Add(assocProp);
                }
                foreach (IAssociatedProperty assocProp in assocProps)
                {
                    nRes = oUseApp.AssociatedProperties.Remove(assocProp);
                }
            }

            return nRes;
        }

        /// <summary>
        /// Clears all the applicants on the Appl Info Applicant tab
        /// </summary>
        /// <returns>Result</returns>
        private Result ClearAllApplicants()
        {
            Result nRes = Result.Success;
            IUseApplication oUseApp = CompList.GetByID(m_CDRUSE) as IUseApplication;
            if (oUseApp != null)
            {
                // Every applicant is first copied to a new collection. Each one is then removed
                // from the application's own collection, which leaves it empty.
                IApplicantCollection oCol =
                            (IApplicantCollection)NewComponent("Welririx.CDR.Use.ApplicantCollection", CurrentUser);
                foreach (IApplicant oApp in oUseApp.Applicants)
                {
                    oCol.Add(oApp);
                }
                foreach (IApplicant oApp in oCol)
                {
                    nRes = oUseApp.Applicants.Remove(oApp);
                }
            }

            return nRes;
        }
        #endregion

        #region Rule Methods

        /// <summary>
        /// Validate the controls on tab
        /// </summary>
        /// <param name="ids">Array of tab ids (tab selected and tab being left)</param>
        /// <returns>Result</returns>
        public Result OnValidateTabPage(params object[] ids)
        {
            Result nRes = Result.Success;

            // With no ids nothing is validated and Success is returned. ids[0] is the tab being
            // moved to.
            if (ids.Length > 0)
            {
                // ValidationType "Tab" makes ValidatePageControls skip the general-info checks
                // unless the current tab is the job description tab.
                ValidationType = "Tab";
                NextTab = (string)ids[0];
                nRes = ValidateChildApplets();
                // Any failure or warning from the child applets stops here, so the tab does not
                // change and the caller gets that result.
                if (!nRes.IsSuccess ||
                     nRes.Severity == ResultSeverity.Warning)
                    return nRes;

                IUseApplication oUseApp = CompList.GetByID(m_CDRUSE) as IUseApplication;

                // grid and general info validation
                if (oUseApp != null)
                {
                    // localization option
                    if (PrimarySite == "address" || PrimarySite == "asset")
                    {
                        // For address and asset sites, the linked location is rebuilt and the site
                        // grids reloaded before page validation. Parcel and property sites skip
                        // this.
                        nRes = FillLinkedLocation();
                        if (nRes.IsSuccess)
                            nRes = LoadSitesGrids();
                    }
                }

                // The tab switches only when page validation passes. Otherwise the validation
                // messages set during the checks stay on screen.
                if (ValidatePageControls())
                {
                    nRes += SetCurrentTab("tpApplInfo", (string)ids[0]);
                }
            }

            return nRes;
        }

        /// <summary>
        /// Rule to swap the Appl Info site tab
        /// </summary>
        /// <param name="keys">Array of Sequence Order (strings) ids</param>
        /// <returns>Result</returns>
        public Result Rule_swpSites(params object[] keys)
        {
            Result nRes = Result.Success;

            // keys[0] is the sequence order of the site tab. FillTab must load the site tab
            // control first, or ctlInfo cannot be found below.
            nRes = FillTab(GetDecoratedName("tpApplInfo"), (string)keys[0], PagePath + "/StartUseSiteTab.ascx");

            // The prefix is computed once. For example, a ClientID of "x_tab_ctlInfo" gives
            // "x_tab_", which SwapInfoControl puts in front of "ctlInfo" to reach the container.
            if (this.SiteTabDecorator == null)
            {
                Welririx.UI.Web.Controls.UserControlContainer controlSite = (Welririx.UI.Web.Controls.UserControlContainer)FindControl("ctlInfo");
                if (controlSite != null)
                    this.SiteTabDecorator = controlSite.ClientID.Substring(0, controlSite.ClientID.IndexOf("ctlInfo"));
            }

            // conditionally adding asset selection
            if(this.HasAsset)
            {
                // conditionally adding asset selection
                DropDownBox siteType = (DropDownBox)this.FindControl("ddbSiteType");
                // When HasAsset is set, an "asset" entry is appended to the site type dropdown so
                // the asset branch of SwapInfoControl can be chosen.
                DropDownItem ddiAsset = new DropDownItem();

                if (siteType != null &&
                     ddiAsset != null)
                {
                    ddiAsset.ID = "ddiAsset";
                    ddiAsset.Value = "asset";
                    ddiAsset.Text = "Asset";
                    ddiAsset.Image = "";
                    siteType.AddItem(ddiAsset);
                }
            }

            // initial value for site type, in place of swapping views
            SetControlValue("ddbSiteType", PrimarySite);

            return nRes;
        }

        /// <summary>
        /// Rule to swap the Appl Info Associated Applicants tab
        /// </summary>
        /// <param name="keys">Array of Sequence Order (strings)</param>
        /// <returns>Result</returns>
        public Result Rule_swpApplicants(params object[] keys)
        {
            Result nRes = Result.Success;

            // Loads the applicants tab control. keys[0] is that tab's sequence order.
            nRes += FillTab("tpApplInfo", (string)keys[0], PagePath + "/StartUseApplicantsTab.ascx");

            // ContactTabDecorator is derived once, like SiteTabDecorator: it is the part of the
            // uccApplicantSwap client ID before that name.
            if (this.ContactTabDecorator == null)
            {
                Welririx.UI.Web.Controls.UserControlContainer controlSwapApplicants = (Welririx.UI.Web.Controls.UserControlContainer)this.FindControl("uccApplicantSwap");
                if (controlSwapApplicants != null)
                    this.ContactTabDecorator = controlSwapApplicants.ClientID.Substring(0, controlSwapApplicants.ClientID.IndexOf("uccApplicantSwap"));
            }

            return nRes;
        }

        /// <summary>
        /// Use Applet method for additional validation.  Includes checking for application type for tab and general info.
        /// </summary>
        protected new bool ValidatePageControls()
        {
            // call to Base class to validate any required fields
            bool bControlsValid = base.ValidatePageControls();

            // Declared with new, so it hides the base method. Calls inside this class, such as the
            // one from OnValidateTabPage, reach this version, and it runs the base required-field
            // checks first.
            Result nRes = Result.Success;

            // bValidFields becomes false on any failed check below. The method returns true only
            // when both this flag and the base check pass.
            bool bValidFields = true;
            
            // do validation
            IUseApplication oUseApp = CompList.GetByID(m_CDRUSE) as IUseApplication;
            if (oUseApp != null)
            {              
                // A separate ApplicationType component is loaded by the entered type code, so
                // expiry and key can be checked without touching the application's own type
                // object.
                IApplicationType oAppTypeDomain = 
                    (IApplicationType)ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationType", null, CurrentUser);
                if (oAppTypeDomain != null)
                {
                    oAppTypeDomain.ApplicationType = oUseApp.ApplicationType.ApplicationType;
                    nRes += oAppTypeDomain.LoadByID();                    
                    if (nRes.IsSuccess)
                    {
                        if (!nRes.IsNoDataFound)
                        {
                            // An empty expire date means the type never expires. Because the
                            // comparison is >=, an expire date equal to today's date already
                            // counts as expired.
                            DateTime dExpire = oAppTypeDomain.ExpireDate;
                            DateTime dCurrent = DateTime.Now;

                            if (!Component.IsEmptyValue(dExpire.Date) &&
                                dCurrent.Date >= dExpire.Date)
                            {
                                string sError = "Expired Application Type";
                                SetValidationMessage(GetDecoratedName("APTypeEditBox"), sError);
                                bValidFields = false;
                            }
                            else
                            {
                                // A type that has not expired still needs the user's
                                // start-application right for that type. With that right, the
                                // application's own type object is reloaded.
                                if (CurrentUser.HasAccess("CDR", "Use", "Application Types",
                                        oUseApp.ApplicationType.ApplicationType,
                                        "Application", "Start Application", "Start Application"))                                
                                {
                                    nRes += oUseApp.ApplicationType.LoadByID();
                                }
                                else
                                {
                                    // set the control validation message
                                    string sError = "";
                                    // The no-access text comes from the localized strings and is
                                    // set on the type box only when that lookup succeeds. The
                                    // field is marked invalid either way.
                                    nRes += LoadLocalString(ref sError, "NoAccessAPType");
                                    if (nRes.IsSuccess)
                                        nRes += SetValidationMessage(GetDecoratedName("APTypeEditBox"), sError);

                                    bValidFields = false;
                                }
                            }
                        }

                        // only enable the button when appl type is valid
                        if (oAppTypeDomain.IsLoaded &&
                            oAppTypeDomain.ApplicationTypeKey > 1 && 
                            bValidFields != false)
                            nRes += Page.AddCommand(new CmdSetActionButtonAttribute("btnSave", true, "enabled", "true"));
                        else
                            nRes += Page.AddCommand(new CmdSetActionButtonAttribute("btnSave", true, "enabled", "false"));
                    }
                    else
                    {
                        // A failed type load throws an exception carrying the result description
                        // instead of returning false.
                        throw (new Exception(nRes.Description));
                    }
                }

                // general info validation
                if (this.ValidationType != "Tab" &&
                    this.ValidationType != "TypeChange" ||
                    ((string)this.GetStateValue(m_CurrentTab) == "tpgApplJobDescription" &&
                    this.ValidationType != "TypeChange"))
                {
                    // work type
                    if (oUseApp.WorkType.Code.Trim() != "")
                    {
                        // General info is checked when ValidationType is neither "Tab" nor
                        // "TypeChange", or when it is "Tab" and the current tab is the job
                        // description tab. Because && binds tighter than ||, "TypeChange" never
                        // reaches these checks. A blank work type code is not checked.
                        if (!CDRUtils.ValidateFilterCode(
                            CDRProductFamily.Use,
                            CDRFilterCodeGroupType.ApplicationTypeWorkType,
                            oUseApp.ApplicationType.ApplicationType,
                            oUseApp.WorkType.Code,
                            CurrentUser))
                        {
                            string sError = "Invalid Work Type";
                            SetValidationMessage(GetDecoratedName("WorkTypeEditBox"), sError);
                            bValidFields = false;
                        }
                    }

                    // occupancy type
                    if (oUseApp.OccupancyType.Code.Trim() != "")
                    {
                        // Occupancy uses one of three filters. With both a work type and an
                        // application type code, all three codes are checked together. With a work
                        // type but a blank application type, work type to occupancy is checked.
                        // With no work type, application type to occupancy is checked.
                        if (oUseApp.WorkType.Code.Trim() != "")
                        {
                            if (oUseApp.ApplicationType.ApplicationType.Trim() != "")
                            {
                                if (!CDRUtils.ValidateAppTypeWorkTypeOccTypeFilterCode(
                                    CDRProductFamily.Use,
                                    oUseApp.ApplicationType.ApplicationType,
                                    oUseApp.WorkType.Code,
                                    oUseApp.OccupancyType.Code,
                                    CurrentUser))
                                {
                                    string sError = "Invalid Occupancy Type";
                                    SetValidationMessage(GetDecoratedName("OccupancyTypeEditBox"), sError);
                                    bValidFields = false;
                                }
                            }
                            else
                            {
                                if (!CDRUtils.ValidateFilterCode(
                                            CDRProductFamily.Use,
                                            CDRFilterCodeGroupType.WorkTypeOccupancyType,
                                            oUseApp.WorkType.Code,
                                            oUseApp.OccupancyType.Code,
                                            CurrentUser))
                                {
                                    string sError = "Invalid Occupancy Type";
                                    SetValidationMessage(GetDecoratedName("OccupancyTypeEditBox"), sError);
                                    bValidFields = false;
                                }
                            }
                        }
                        else
                        {
                            if (!CDRUtils.ValidateFilterCode(
                                CDRProductFamily.Use,
                                CDRFilterCodeGroupType.ApplicationTypeOccupancyType,
                                oUseApp.ApplicationType.ApplicationType,
                                oUseApp.OccupancyType.Code,
                                CurrentUser))
                            {
                                string sError = "Invalid Occupancy Type";
                                SetValidationMessage(GetDecoratedName("OccupancyTypeEditBox"), sError);
                                bValidFields = false;
                            }
                        }
                    }

                    // The counts are read as text from controls whose IDs contain these names. Any
                    // "-" in the text counts as negative and is rejected, and an empty value is
                    // not checked.
                    string noOfPlans = Converter.CastToString(GetControlValueContaining("NoOfPlanEditBox"));
                    string noOfPages = Converter.CastToString(GetControlValueContaining("NoOfPgEditBox"));

                    if ( noOfPlans.Length > 0 && noOfPlans.Contains("-"))
                    {
                        string sKey = "NegativePlan";
                        // The resource key also serves as the fallback text passed to
                        // LoadLocalString.
                        this.Page.AddCommand(new CmdSetValidationMsg("NoOfPlanEditBox", LoadLocalString(sKey, sKey)));
                        bValidFields = false;
                    }

                    if (noOfPages.Length > 0 && noOfPages.Contains("-"))
                    {
                        string sKey = "NegativePage";
                        this.Page.AddCommand(new CmdSetValidationMsg("NoOfPgEditBox", LoadLocalString(sKey, sKey)));
                        bValidFields = false;
                    }
                }
            }

            // A false result from the base required-field checks wins, even when every check here
            // passed.
            if (bControlsValid)
                return bValidFields;

            return false;
        }
                

        /// <summary>
        /// Rule to swap the Appl Info Appl Job Description tab
        /// </summary>
        /// <param name="keys">Array of Sequence Order (strings)</param>
        /// <returns>Result</returns>
        public Result Rule_swpJobDescription(params object[] keys)
        {
            Result nRes = Result.Success;

            // Only loads the job description control. Its constraints are applied when the tab is
            // selected.
            nRes += FillTab("tpApplInfo", (string)keys[0], this.PagePath + "/StartUseJobDescriptionTab.ascx"); 

            return nRes;
        }

        /// <summary>
        /// Rule to swap the Appl Info Appl Details tab
        /// </summary>
        /// <param name="keys">Array of Sequence Order (strings)</param>
        /// <returns>Result</returns>
        public Result Rule_swpDetails(params object[] keys)
        {
            Result nRes = Result.Success;

            nRes = FillTab("tpApplInfo", (string)keys[0], this.PagePath + "/StartUseDetailsTab.ascx");

            // Agency detail records are reloaded, with true passed, only when the use application
            // exists.
            IUseApplication use = (IUseApplication)CompList.GetByID(m_CDRUSE);
            if (use != null)
            {
                nRes = ReloadAgencyDetailRecords(true);                                
            }
            return nRes;

        }

        /// <summary>
        /// Called by submit on tab flag settings to load the appropriate information
        /// </summary>
        /// <returns>Result</returns>
        public Result OnSelectSitesTab()
        {
            Result nRes = Result.Success;

            // save which tab is visible (there is a client side version in ddMenu_OnChange of the tabs)
            SaveStateValue(m_CurrentTab, "tpgApplSites");

            // clear values
            TabPageState oTabState = (TabPageState)GetStateValue("TabPageState");
            // Entering the sites tab marks the applicants tab as not loaded, so its constraints
            // run again on its next selection. SiteIsLoaded limits the site constraints to the
            // first selection while the flag stays set. With no TabPageState, they run every time.
            if (oTabState != null)
            {
                oTabState.ApplicantIsLoaded = false;

                if (oTabState.SiteIsLoaded)
                    return nRes;
                else
                    oTabState.SiteIsLoaded = true;
            }

            // apply constraints             
            nRes = ApplyConstraintOnSiteTab();


            return nRes;
        }

        /// <summary>
        /// Called by submit on tab flag settings to load the appropriate information
        /// </summary>
        /// <returns>Result</returns>
        public Result OnSelectApplicantsTab()
        {
            Result nRes = Result.Success;

            // save which tab is visible (there is a client side version in ddMenu_OnChange of the tabs)
            SaveStateValue(m_CurrentTab, "tpgApplApplicants");
            
            // clear values
            TabPageState oTabState = (TabPageState)GetStateValue("TabPageState");
            // ApplicantIsLoaded guards the constraint pass. OnSelectSitesTab clears it, so coming
            // back from the sites tab runs the applicant constraints again.
            if (oTabState != null)
            {
                if (oTabState.ApplicantIsLoaded)
                    return nRes;
                else
                    oTabState.ApplicantIsLoaded = true;
            }
            
            // apply constraints
            try
            {
                nRes += ApplyConstraintOnApplicantTab(false);
            }
            catch (Exception ex)
            {
                // An exception from the applicant constraints becomes a recoverable error result
                // with code -1 instead of being thrown further.
                nRes = new Result(-1, ResultSeverity.ErrorRecoverable, ex);
            }

            return nRes;
        }

        /// <summary>
        /// Called by submit on tab flag settings to load the appropriate information
        /// </summary>
        /// <returns>Result</returns>
        public Result OnSelectJobDescriptionTab()
        {
            Result nRes = Result.Success;

            // save which tab is visible (there is a client side version in ddMenu_OnChange of the tabs)
            SaveStateValue(m_CurrentTab, "tpgApplJobDescription");

            // clear values
            TabPageState oTabState = (TabPageState)GetStateValue("TabPageState");
            // The description constraints run only on a selection where DescriptionIsLoaded is not
            // yet set.
            if (oTabState != null)
            {
                if (oTabState.DescriptionIsLoaded)
                    return nRes;
                else
                    oTabState.DescriptionIsLoaded = true;
            }
                       
            // apply constraints
            nRes = ApplyConstraintOnJobDecsriptionTab();              	
                
            
            // fix Task# 32732, 32780 - job description overwrites plan copy entered
            // Task# 34074 - moving fix from job description dirty event to the select tab
            // -   job description copies plan copy info from app type default
            // -   recalculated in dirty event to account to changed field from user
            // -   move the recalc outside of the dirty event to preserve user resulting changes
            IPlanCopyCollection planCopies = CompList.GetByID(m_COMPID_PLANCOPIES) as IPlanCopyCollection;
            // Plan copy counts are recalculated after the constraints, only on a pass not stopped
            // by DescriptionIsLoaded, and only when the plan copy collection exists.
            if (planCopies != null)
            {
                nRes += OnChangeNumberOfPlanCopies();
            }
            
            return nRes;
        }

        /// <summary>
        /// Called by submit on tab flag settings to load the appropriate information
        /// </summary>
        /// <returns>Result</returns>
        public Result OnSelectWorkbenchTab()
        {
            // Marks that the details tab has been opened. It is set before any other step, so it
            // holds even when the method returns early.
            IsDetailTabClicked = true;
            // Agency details reload on every selection, because that call comes before the
            // DetailsIsLoaded check.
            Result nRes = Result.Success;

            // save which tab is visible (there is a client side version in ddMenu_OnChange of the tabs)
            SaveStateValue(m_CurrentTab, "tpgApplDetails");

            // reloads all the agency details, doing it this way to prevent too many unnecessary loads
            nRes += ReloadAgencyDetailRecords(false);

            // The before-workbench data miners run only while DATAMINERFLAG is false. The flag is
            // saved before they run, so a failure opens an error box but causes no rerun and does
            // not change the returned result.
            if (!(bool)this.GetStateValue(DATAMINERFLAG))
            {
                IUseApplication oApp = CompList.GetByID(m_CDRUSE) as IUseApplication;
                if (oApp != null)
                {
                    SaveStateValue(DATAMINERFLAG, true);
                    Result dmRes = oApp.ProcessesDataMiners("Welririx.CDR.Use.UseApplet:BeforeWorkbench", "GIS");
                    if (!dmRes.IsSuccess)
                        OpenErrorBox(dmRes);
                }
            }

            // clear values
            TabPageState oTabState = (TabPageState)GetStateValue("TabPageState");
            // DetailsIsLoaded only records that the first load happened. Both paths return the
            // same result.
            if (oTabState != null)
            {
                if (oTabState.DetailsIsLoaded)
                    return nRes;
                else
                    oTabState.DetailsIsLoaded = true;
            }

            return nRes;
        }

        /// <summary>
        /// Gets the flag status for an application type
        /// </summary>
        /// <param name="sApType">Application Type</param>
        /// <param name="bIsValid">Is a valid Application Type</param>
        /// <param name="bIsExpired">Is App Type expired</param>
        /// <param name="bIsEmpty">Is bank application Type or Not cehck for it</param>
        /// <param name="sMessage">Message to diplay if fails</param>
        /// <returns>Result</returns>
        private Result GetAPTypeValidationFlags(string sApType, 
                                                      ref bool bIsValid, 
                                                      ref bool bIsExpired,
                                                      ref bool bIsEmpty,
                                                      ref string sMessage)
        {                      
            Result nRes = Result.Success;
            Result nRes1 = Result.Success;
            // The outputs start as invalid, not expired, empty and with no message, so every path
            // out of the method leaves a defined set of values.
            bIsValid = false;
            bIsExpired = false;
            bIsEmpty = true;
            sMessage = "";

            bool bHasAccess = false;

            // Access is checked only for a non-empty type code that is not a single space.
            // Otherwise bHasAccess stays false.
            if (sApType != null &&
               sApType.Length > 0 &&
               sApType != " ")
            {
                bHasAccess = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApType + "/Application/Start Application/Start Application");
            }

            // The flags come from ValidateApplicationType on the application's current type, not
            // from sApType, and the type key is not updated.
            nRes1 = ValidateApplicationType(false, ref bIsValid, ref bIsExpired, ref bIsEmpty);
            
            // Message order: a valid, non-empty, unexpired type without access gets the no-access
            // text. A valid, expired type gets the expired text. An invalid type gets the invalid
            // text. An empty type is reported valid, so it gets no message.
            if (!bIsEmpty &&
                !bIsExpired && 
                 bIsValid != false &&
                !bHasAccess)
            {
                nRes1 = LoadLocalString (ref sMessage, "NoAccessAPType");
                // When the localized string is not found, a built-in English message is used
                // instead.
                if (nRes1.IsNoDataFound)
                    sMessage = "User does not have access rights to this application type.";
            }
            else if (!bIsEmpty &&
                    bIsExpired != false  &&
                    bIsValid != false)
            {
                nRes1 = LoadLocalString(ref sMessage, "ExpiredApplType");
                if (nRes1.IsNoDataFound)
                    sMessage = "Application type has expired";
            }
            else if (!bIsValid)
            {
                nRes1 = LoadLocalString(ref sMessage, "InvalidApplType");
                if (nRes1.IsNoDataFound)
                    sMessage = "Invalid application type";
            }

            return nRes;
        }

        /// <summary>
        /// Gets the constraint setting based on control and job type entered by the user
        /// </summary>
        /// <param name="bUpdateTypeKey">Should the code update the Type Key</param>
        /// <param name="bIsValid">Type is a valid active type</param>
        /// <param name="bIsExpired">Type has expired</param>
        /// <param name="bIsEmpty">Is bank application Type or Not cehck for it</param>
        /// <returns>Result</returns>
        private Result ValidateApplicationType(bool bUpdateTypeKey, 
                                                      ref bool bIsValid, 
                                                      ref bool bIsExpired,
                                                      ref bool bIsEmpty)
        {
            Result nRes = Result.Success;
            IUseApplication oUseApp = CompList.GetByID(m_CDRUSE) as IUseApplication;
            bIsExpired = false;
            bIsValid = false;
            bIsEmpty = true;

            if (oUseApp != null)
            {
                // An empty or single-space type counts as valid and empty, and no lookup is made.
                if (oUseApp.ApplicationType.ApplicationType.Length == 0 ||
                    oUseApp.ApplicationType.ApplicationType == " ")
                {
                    bIsValid = true;
                }
                else
                {
                    bIsEmpty = false;
                    
                    // If the ApplicationType component cannot be created, the type stays invalid
                    // and non-empty.
                    IApplicationType oAppTypeDomain = 
                        (IApplicationType)ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationType", null, CurrentUser);
                    
                    if (oAppTypeDomain != null)
                    {
                        oAppTypeDomain.ApplicationType = oUseApp.ApplicationType.ApplicationType;
                        nRes = oAppTypeDomain.LoadByID();
                        // Valid requires a successful load that found a row with a key greater
                        // than 1. Otherwise bIsValid and bIsExpired both stay false.
                        if (!nRes.HasFailed &&
                            nRes.IsSuccess &&
                            nRes.Code != Result.NoDataFound.Code &&
                            oAppTypeDomain.ApplicationTypeKey > 1)
                        {
                            // Same expiry rule as ValidatePageControls: no date means never
                            // expired, and a date equal to today's counts as expired. An expired
                            // type is still reported as valid.
                            DateTime dExpire = oAppTypeDomain.ExpireDate;
                            DateTime dCurrent = DateTime.Now;
                            if (!Component.IsEmptyValue(dExpire.Date))
                            {
                                if (dCurrent.Date >= dExpire.Date)
                                {
                                    bIsExpired = true;
                                }
                            }

                            // Only with bUpdateTypeKey is the looked-up key copied onto the
                            // application. GetAPTypeValidationFlags passes false.
                            if (bUpdateTypeKey)
                            {
                                oUseApp.ApplicationType.ApplicationTypeKey = oAppTypeDomain.ApplicationTypeKey;
                            }

                            bIsValid = true;
                        }
                    }
                }
            }

            return nRes;
        }

        /// <summary>
        /// Resets any Object Component Constraints that are still pending
        /// </summary>
        private void ResetConstraints()
        {
        }
        #endregion
    }
}
