/*
 * Runs the search screen for use applications and the actions that work on its results grid.
 * PerformSearch turns the form's control values into database criteria and tables on a SqlBuilder,
 * then runs one query, or a union of two queries when the location type is "Y". Popup openers
 * store the calling control's ID in the session under SessionPopupSource, and the matching closed
 * handler reads that entry, removes it and writes the picked value back into that control. Grid
 * actions read the selected rows, check access rights per application type and status, and then
 * call a child applet, most of which report back through OnCallApplicationStatus. Deleting takes
 * three steps that share state values: OnDeleteApplication stores the key and opens a confirm
 * page, InitialLoad fills in the confirm text, and DeleteUseApplication runs DoUseDelete.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Property;
using Welririx.Search;
using Welririx.CDR;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Search applet for use applications.
	/// </summary>
	public class SearchUseApplicationsApplet : SearchApplet
	{
        /// <summary>
        /// Control-name suffix, matched with EndsWith because the real IDs carry container
        /// prefixes. This is the location-type dropdown: its value "Y" makes PerformSearch also
        /// match an application's own address, parcel, property and asset through a union query,
        /// and clearing the form sets it back to "Y".
        /// </summary>
        private const string m_SEARCHFORCONTROLID = "ddbLocationType";
        /// <summary>
        /// Suffix of the applicant-type dropdown. PerformSearch parses its value as a
        /// UseApplicantType, and clearing sets it to the integer value of UseApplicantType.Default,
        /// written as text.
        /// </summary>
        private const string m_APPLICANTCONTROLID = "ddbApplicantType";
        /// <summary>
        /// Suffix of the work order edit box. It is used only when the form is cleared, and the box
        /// is then set to a single space rather than an empty string.
        /// </summary>
        private const string m_WORKORDERCONTROLID = "ebWorkOrder";

        /// <summary>
        /// License name passed to HasPurchasedServerLicense. Asset controls stay visible only when
        /// this license is held and the template's ShowAsset flag is set.
        /// </summary>
        private const string m_Asset = "Asset Management";



		/// <summary>
		/// class constructor
		/// </summary>
        public SearchUseApplicationsApplet()
		{
		}

        /// <summary>
        /// Cached in applet state under "HasAsset". The first read loads the template and checks
        /// the license, and later reads return the stored bool. CleanUpStateSettings clears the
        /// key, so the next read computes the value again. The setter replaces the cached value
        /// without any check.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                // A null state value means the flag has not been computed yet. Once it is stored,
                // the cast in the final return relies on a bool being saved under this key.
                if (GetStateValue("HasAsset") == null)
                {
                    Result oResult = Result.Success;

                    // The template setup is loaded by key for the Use product family, so ShowAsset
                    // comes from that family's template.
                    ITemplateSetup tempSetup = NewComponent<ITemplateSetup>();
                    tempSetup.CDRProductFamily = CDRProductFamily.Use;
                    tempSetup.LoadByKey();
                    // Because of the short-circuit, the license is checked only when the template
                    // has ShowAsset set.
                    bool bHasLicense = tempSetup.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);
                    
                    SaveStateValue("HasAsset", bHasLicense);
                    return bHasLicense;
                }

                return (bool)GetStateValue("HasAsset");
            }
            set
            {
                SaveStateValue("HasAsset", value);
            }

        }

        /// <summary>
        /// cleanup
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // The base settings are cleared first, then the keys this applet adds: the current
            // page, the pending delete key and the cached asset flag.
            base.CleanUpStateSettings();
            ClearStateValue("CurrentPage");
            ClearStateValue("DeletedKey");
            ClearStateValue("HasAsset");
            // Removes a popup source left behind by a popup that never reached its closed handler.
            // Otherwise a later closed handler could write into a control from an earlier popup.
            VContext.Session.Remove(SessionPopupSource);
        }

        /// <summary>
        /// session key for popup grid
        /// </summary>
        protected String SessionPopupSource
        {
            // The instance ID prefix keeps the popup sources of two instances of this applet in
            // one session apart. For example, instance ID "A1" gives the session key "A1_SOURCE".
            get { return VContext.InstanceId + "_SOURCE"; }
        }

		/// <summary>
		/// called after constructor, initial loading of appet
		/// this is where you would build embedded applets and set their loading method
		/// which case you have access to the pages' parameters
		/// this is called before loadData and LoadUIElements
		/// </summary>
        /// <returns>A Result object</returns> 
        /// 
        public override Result InitView()
		{
            // The current page is recorded before the view is built. InitialLoad compares this
            // state value with the delete confirm page name to decide whether to fill in the
            // confirm prompt.
            SaveStateValue("CurrentPage", "SearchUseAssetApplications.ascx");
            return InitView(false, PagePath + "/SearchUseAssetApplications.ascx");
		}
		
		/// <summary>
		/// called for first transition to an applet each session
		/// used to load browser collection with additional data other than is in the entity
		/// </summary>
        /// <returns>A Result object</returns> 
        protected override Result InitialLoad()
		{
			Result oResult =  Result.Success;

            try
            {
                // Work on this applet's own controls runs only if the base load succeeded. A
                // failed base result is returned unchanged.
                oResult = base.InitialLoad();

                if (oResult.IsSuccess)
                {
                    // Assumes "CurrentPage" was saved by InitView or OnDeleteApplication. A
                    // missing value makes CompareTo throw, and the catch below shows that
                    // exception in an error box.
                    String sCurrentPage = (String)GetStateValue("CurrentPage");

                    if (sCurrentPage.CompareTo("UseApplicationDeleteConfirm.aspx") == 0)
                    {
                        // The unboxing cast expects the int that OnDeleteApplication saved. This
                        // branch runs only after that method has switched CurrentPage to the
                        // confirm page.
                        int nDeletedKey = (int)GetStateValue("DeletedKey");

                        TextButton tbUseDeleteConfirm = (TextButton)FindControl("tbUseDeleteConfirm");

                        // Keys of 1 or less are ignored, and the same threshold is used by the
                        // delete methods below. If the confirm button is not on the page, nothing
                        // is loaded.
                        if (tbUseDeleteConfirm != null && nDeletedKey > 1)
                        {
                            // The business object is created by type name through the server
                            // application for the current user, then cast to its interface.
                            IUseApplication oUseApp = (IUseApplication)ServerApplication.NewComponent("Welririx.CDR.Use.UseApplication", null, CurrentUser);
                            if (oUseApp != null)
                            {
                                oUseApp.UseApplicationKey = nDeletedKey;
                                oResult = oUseApp.LoadByKey();

                                if (oResult.IsSuccess)
                                {
                                    // The prompt shows the application number, not the key. For
                                    // example, number "U-100" gives "  Delete A/P # U-100?". If
                                    // the load fails, the button keeps its markup text.
                                    String strDeleteConfirm = "  Delete A/P # " + oUseApp.ApplicationNumber + "?";

                                    tbUseDeleteConfirm.Text = strDeleteConfirm;
                                    tbUseDeleteConfirm.Font.Underline = true;
                                }
                            }
                        }
                    }

                    // The related-records group is hidden for users without the work management
                    // license. If the group is not found, nothing changes.
                    GroupBox gbRelatedRecords = (GroupBox)FindControl("gbRelatedRecords");

                    if (gbRelatedRecords != null)
                    {
                        if (CurrentUser.HasLicense("Work Management") == false)
                        {
                            gbRelatedRecords.Visible = false;
                        }
                    }

                    // Reading HasAsset may load the template and check the license on first use.
                    // When it is false, the asset control is hidden so asset fields cannot be
                    // entered.
                    if (HasAsset == false)
                    {
                        AssetControl useAssetControl = (AssetControl)FindControl("UseAssetControl");

                        if (useAssetControl != null)
                        {
                            useAssetControl.Visible = false;
                        }
                    }
                }
            }
            catch (Exception oE)
            {
                // Any exception is shown in an error box rather than thrown. The returned result
                // is whatever was assigned last, so it can still read as success.
                OpenErrorBox(oE);
            }

            return oResult;
		}

        /// <summary>
        /// Open Parcel Search
        /// popup to display parcel search
        /// </summary>
        /// <returns>A Result object</returns> 
        public Result OnParcelPopup()
        {
            Result oResult = Result.Success;
            // The calling control's ID is stored before the popup opens. The closed handler needs
            // it to know which field receives the chosen parcel ID.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // Opens the system search on the parcel ID field of the use application entity.
            // OnParcelPopupClosed receives the result.
            oResult = SystemPopupSearch("Welririx.CDR.Use.UseApplication", "UseApplication.Parcel.ParcelID", new EventDelegate(OnParcelPopupClosed));
            return oResult;
        }

        /// <summary>
        /// Parcel search popup close
        /// popup to display parcel search
        /// </summary>
        /// <returns>A Result object</returns> 
        public Result OnParcelPopupClosed(params Object[] info)
        {
            Result oResult = Result.Success;

            // the parameter array will not be null if search success
            if ((info != null) && (info.Length > 0) 
                && (info[0] is GridState) && (VContext.Session[SessionPopupSource] != null))
            {
                
                // The session entry is read and then removed, so each popup result is applied only
                // once. A repeated callback then fails the null check above and does nothing.
                String sTargetControlID = VContext.Session[SessionPopupSource].ToString();
                
                // remove session
                VContext.Session.Remove(SessionPopupSource);

                // SelectedKey is the parcel's key. The parcel is loaded so that its readable
                // ParcelID, and not the numeric key, is written into the search field.
                GridState gsSearch = info[0] as GridState;
                if (gsSearch.SelectedKey != null)
                {
                    // create BO
                    IParcel oParcel = (IParcel)NewComponent("Welririx.Property.Parcel", CurrentUser);
                    if (oParcel != null)
                    {
                        // set keys
                        oParcel.ParcelKey = (int)gsSearch.SelectedKey;

                        oResult = oParcel.LoadByKey();

                        // If no parcel is found for the key, the field keeps its value and the
                        // no-data result is returned.
                        if (oResult.IsSuccess && (!oResult.IsNoDataFound))
                        {
                            // set the control value
                            oResult = this.SetControlValue(sTargetControlID, Converter.CastToString(oParcel.ParcelID));
                        }
                    }
                }
            } 
            return oResult;
        }

        /// <summary>
        /// Open Property ID Search
        /// popup to display property search
        /// </summary>
        /// <returns>A Result object</returns> 
        public Result OnPropertyPopup()
        {
            Result oResult = Result.Success;
            object[] arriParams = new object[1];
            // The single argument true is passed through to the property search popup applet,
            // which decides what it means.
            arriParams[0] = true;

            // Stores the source control so PropertyIDPopupClosed can write the chosen property ID
            // back into it.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            
            oResult = CallChildApplet("Welririx.CDR.PropertySearchPopupApplet", new EventDelegate(PropertyIDPopupClosed), arriParams);

            return oResult;
        }


        /// <summary>
        /// Open Property ID Search Closed Event
        /// </summary>
        /// <returns>A Result object</returns> 
        public Result PropertyIDPopupClosed(params Object[] info)
        {
            Result oResult = Result.Success;

            // the parameter array will not be null if search success
            if ((info != null) && (info.Length > 0)
                && (info[0] is GridState) && (VContext.Session[SessionPopupSource] != null))
            {

                // Same pattern as the parcel handler: the session entry is consumed once, and the
                // property is loaded by key so its PropertyID is shown instead of the key.
                String sTargetControlID = VContext.Session[SessionPopupSource].ToString();

                // remove session
                VContext.Session.Remove(SessionPopupSource);

                GridState gsSearch = info[0] as GridState;
                if (gsSearch.SelectedKey != null)
                {
                    // create BO
                    IPropertyInformation oProp = (IPropertyInformation)NewComponent("Welririx.Property.PropertyInformation", CurrentUser);
                    if (oProp != null)
                    {
                        // set keys
                        oProp.PropertyKey = (int)gsSearch.SelectedKey;

                        oResult = oProp.LoadByKey();

                        if (oResult.IsSuccess && (!oResult.IsNoDataFound))
                        {
                            // set the control value
                            oResult = this.SetControlValue(sTargetControlID, Converter.CastToString(oProp.PropertyID));
                        }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Open Work Type Filter Code
        /// </summary>
        /// <returns>A Result object</returns> 
        public Result OnWorkTypePopup()
        {
            Result oResult = Result.Success;

            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // The popup receives the filter group, then the value of the field one level above in
            // the chain (application type for work type), then the current value of the field
            // being edited.
            Object[] arrArguments = new object[3] { CDRFilterCodeGroupType.UseWorkType,
                this.GetControlValue(this.GetDecoratedName("ebApplType")),
                this.GetControlValue(this.GetDecoratedName("ebWorkType"))
                                                    };
            oResult = CallChildApplet("Welririx.CDR.Use.UseFilterCodePopupApplet", new EventDelegate(OnFilterCodePopupClosed), arrArguments);

            return oResult;
        }

        /// <summary>
        /// Open Occupancy Type Filter Code
        /// </summary>
        /// <returns>A Result object</returns> 
        public Result OnOccupancyTypePopup()
        {
            Result oResult = Result.Success;

            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // Mirrors OnWorkTypePopup one level down: work type is the field above, and occupancy
            // type is the one being edited. Both popups share OnFilterCodePopupClosed.
            Object[] arrArguments = new object[3] { CDRFilterCodeGroupType.UseOccupancyType,
                this.GetControlValue(this.GetDecoratedName("ebWorkType")),
                this.GetControlValue(this.GetDecoratedName("ebOccupancyType"))
                                                    };
            oResult = CallChildApplet("Welririx.CDR.Use.UseFilterCodePopupApplet", new EventDelegate(OnFilterCodePopupClosed), arrArguments);

            return oResult;
        }

        /// <summary>
        /// Closed Filter Code Popup
        /// </summary>
        /// <returns>A Result object</returns> 
        public Result OnFilterCodePopupClosed(params Object[] info)
        {
            Result oResult = Result.Success;

            // Unlike the grid-based closed handlers, this one accepts any first element and writes
            // its string form directly as the code. It does not check for a GridState or for the
            // session entry.
            if ((info != null) && (info.Length > 0))
            {
                String sTargetControlID = (String)VContext.Session[SessionPopupSource];

                // remove session
                VContext.Session.Remove(SessionPopupSource);

                SetControlValue(sTargetControlID, info[0].ToString());
               
                // Queues a focus command so the cursor goes back to the field that was just
                // filled.
                oResult = Page.AddCommand(new CmdSetFocus(sTargetControlID));
            }
            return oResult;
        }

		/// <summary>
		/// handler for search event
		/// </summary>
        /// <returns>A Result object</returns> 
        public override Result PerformSearch()
        {
            Result oResult = Result.Success;

            String strControlName = null, strControlValue = null;
            // Distinct selection stops an application from appearing more than once when joins to
            // applicants or associated properties match several rows.
            UseDistinctSelect = true;

            // Set when the location type is "Y" and at least one address, parcel, property or
            // asset criterion was found. It chooses the union branch at the end of the method.
            bool bJoinAddress = false;

            // Criteria are kept in separate collections so the end of the method can decide how to
            // combine them. dbocolLocation gathers associated-property criteria that are ORed when
            // there are several. dbocolRequiredParcel, dbocolProp and dbocolRequiredAssetType are
            // single-criterion fallbacks. dbocolParcel, dbocolAddressUse, dbocolAsset,
            // dbocolAddress and dbocolLocationForUnion target the application's own records for
            // the union's second query.
            DBOperativeCollection dbocolLocation = new DBOperativeCollection();
            DBOperativeCollection dbocolLocationForUnion = new DBOperativeCollection();
            DBOperativeCollection dbocolAssociatedAddress = new DBOperativeCollection();
            DBOperativeCollection dbocolAddress = new DBOperativeCollection();
            DBOperativeCollection dbocolRequiredParcel = new DBOperativeCollection();
            DBOperativeCollection dbocolParcel = new DBOperativeCollection();
            DBOperativeCollection dbocolProp = new DBOperativeCollection();
            DBOperativeCollection dbocolAddressUse = new DBOperativeCollection();
            DBOperativeCollection dbocolRequiredAssetType = new DBOperativeCollection();
            DBOperativeCollection dbocolAsset = new DBOperativeCollection();
            DBOperativeCollection dbocolLinkedLocation = new DBOperativeCollection();

            // Tables are registered on this builder only as criteria need them, so joins are added
            // only when they are used. The base UseApplication table is added after the loop.
            SqlBuilder oBuilder = new SqlBuilder(Context.CurrentUser.UsersDefaultProvider);

            // dbocolRequired holds the ANDed criteria of the main query. dbocolRequiredForUnion
            // becomes the second query when the union branch runs.
            DBOperativeCollection dbocolRequired = new DBOperativeCollection();
            DBOperativeCollection dbocolRequiredForUnion = new DBOperativeCollection();

            // Every posted control value is visited once. The location branch reads parcel,
            // property, address and asset values itself, so those criteria are built only when the
            // location-type control is among the posted values.
            IDictionaryEnumerator cEnumerator = this.VContext.ControlValues.GetEnumerator();
            if (cEnumerator != null)
            {
                while (cEnumerator.MoveNext()) // go through each vc/control
                {
                    strControlName = cEnumerator.Key.ToString();

                    // Applicant type
                    if (strControlName.EndsWith(m_APPLICANTCONTROLID))
                    {
                        if (String.IsNullOrWhiteSpace(cEnumerator.Value.ToString()) == false)
                        {
                            // Enum.Parse accepts either a member name or a numeric string. A value
                            // that is neither throws, and this method does not catch it.
                            UseApplicantType enAppType = (UseApplicantType)Enum.Parse(typeof(UseApplicantType), cEnumerator.Value.ToString());

                            // Only Primary, Professional and Owner add a criterion. Any other
                            // member, such as Default, adds nothing, so the search is not limited
                            // by applicant type.
                            if (enAppType == UseApplicantType.Primary)
                            {
                                dbocolRequired.Add(new IDOperativeByCommonID("CDR.Use",
                                    "UseApplication.Applicants.ApplicantType",
                                    ComparisonOperator.Equal,
                                    UseApplicantType.Primary));
                            }
                            else if (enAppType == UseApplicantType.Professional)
                            {
                                dbocolRequired.Add(new IDOperativeByCommonID("CDR.Use",
                                    "UseApplication.Applicants.ApplicantType",
                                    ComparisonOperator.Equal,
                                    UseApplicantType.Professional));
                            }
                            else if (enAppType == UseApplicantType.Owner)
                            {
                                dbocolRequired.Add(new IDOperativeByCommonID("CDR.Use",
                                    "UseApplication.Applicants.ApplicantType",
                                    ComparisonOperator.Equal,
                                    UseApplicantType.Owner));
                            }
                        }
                    }

                    // single form status
                    else if (strControlName.EndsWith("ddbApplStatus"))
                    {
                        strControlValue = cEnumerator.Value.ToString();
                        // The localized string under the key "None" is the label of the
                        // all-statuses choice. When the dropdown shows it, no status filter is
                        // added.
                        String strAllStatuses = "";
                        LoadLocalString(ref strAllStatuses, "None");

                        if (strControlValue.CompareTo(strAllStatuses) != 0)
                        {
                            dbocolRequired.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.ApplicationStatus",
                                ComparisonOperator.Equal,
                                strControlValue.ToString()));
                        }

                    }

                    // location type
                    else if (strControlName.EndsWith(m_SEARCHFORCONTROLID))
                    {
                        // The location type value is kept for the whole branch. Each later "Y"
                        // comparison decides whether the application's own records are matched as
                        // well.
                        strControlValue = cEnumerator.Value.ToString();

                        // This linked-location filter is always built. It is attached to the main
                        // query only when dbocolLocation has entries, meaning a parcel, property
                        // or asset criterion was found.
                        dbocolLinkedLocation.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.AssociatedProperties.isLinkedLocation",
                                ComparisonOperator.Equal,
                                strControlValue));

                        // The address search child applet turns the address fields into criteria.
                        // It is instantiated in a new VisualContext that shares this page and its
                        // data.
                        VisualDelegate oAddressDelegate = FindChild("Welririx.Property.AddressSearchApplet");
                        
                        VisualApplet oVisualApplet = null;

                        if (oAddressDelegate != null)
                        {
                            // The count is taken before the call, so that growth afterwards shows
                            // the address applet contributed at least one criterion.
                            int nOrigCount = dbocolAssociatedAddress.Count;

                            if (oResult.IsSuccess)
                            {
                                oResult = VisualApplet.GetAppletInstance(out oVisualApplet,
                            new VisualContext(null,
                                this.Page, null,
                                oAddressDelegate.AppletID,
                                oAddressDelegate.Moniker,
                                this.VContext.Data));
                            }

                            if (oVisualApplet != null && oResult.IsSuccess)
                            {
                                // The first call builds criteria on the associated-property
                                // address path and is given the full control-value enumerator.
                                oResult = oVisualApplet.GetSearchParams(
                                    this.VContext.ControlValues.GetEnumerator(),
                                    "CDR.Use",
                                    "UseApplication.AssociatedProperties.Address",
                                    null,
                                    dbocolAssociatedAddress,
                                    null,
                                    false);
                            }

                            // Joins are added only when address criteria exist. The count can grow
                            // only if GetSearchParams ran, so oVisualApplet is not null inside
                            // this block.
                            if (dbocolAssociatedAddress.Count > nOrigCount)
                            {
                                if (strControlValue.CompareTo("Y") == 0)
                                {
                                    bJoinAddress = true;

                                    // With "Y", the same address fields are built a second time
                                    // against the application's own address. The result goes into
                                    // dbocolAddress for the union query.
                                    oResult = oVisualApplet.GetSearchParams(
                                    this.VContext.ControlValues.GetEnumerator(),
                                    "CDR.Use",
                                    "UseApplication.Address",
                                    null,
                                    dbocolAddress,
                                    null,
                                    false);

                                    oBuilder.AddTableToQuery("CDR.Use", "UseApplication.Address");
                                }

                                oBuilder.AddTableToQuery("CDR.Use", "UseApplication.AssociatedProperties.Address");
                            }
                        }

                        // The parcel ID is found by a control-name fragment rather than by the
                        // enumerator's current entry. A null or empty value skips parcel criteria.
                        String strParcelId = (String)GetControlValueContaining("ebParcel");
                        if(strParcelId != null && strParcelId.Length > 0)
                        {
                            // The same parcel criterion goes into two collections.
                            // dbocolRequiredParcel is used when it is the only location criterion,
                            // and dbocolLocation is ORed with the others when there are several.
                            dbocolRequiredParcel.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.AssociatedProperties.Parcel.ParcelID",
                                ComparisonOperator.Contains,
                                strParcelId));
                            dbocolLocation.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.AssociatedProperties.Parcel.ParcelID",
                                ComparisonOperator.Contains,
                                strParcelId));

                            // With "Y", the application's own parcel is matched as well, using
                            // Contains. This feeds both dbocolParcel and the union's OR group.
                            if (strControlValue.CompareTo("Y") == 0)
                            {
                                bJoinAddress = true;

                                dbocolParcel.Add(new IDOperativeByCommonID("CDR.Use",
                                    "UseApplication.Parcel.ParcelID",
                                    ComparisonOperator.Contains,
                                    strParcelId));

                                dbocolLocationForUnion.Add(new IDOperativeByCommonID("CDR.Use",
                                    "UseApplication.Parcel.ParcelID",
                                    ComparisonOperator.Contains,
                                    strParcelId));
                                

                                oBuilder.AddTableToQuery("CDR.Use", "UseApplication.Parcel");
                            }

                            oBuilder.AddTableToQuery("CDR.Use", "UseApplication.AssociatedProperties.Parcel");
                        }

                        String strPropertyId = (String)GetControlValueContaining("ebProperty");
                        if (strPropertyId != null && strPropertyId.Length > 0)
                        {
                            // The property follows the parcel pattern. dbocolProp is the
                            // single-criterion fallback, and dbocolLocation is the OR group on
                            // associated properties.
                            dbocolProp.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.AssociatedProperties.Property.PropertyID",
                                ComparisonOperator.Contains,
                                strPropertyId));
                            dbocolLocation.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.AssociatedProperties.Property.PropertyID",
                                ComparisonOperator.Contains,
                                strPropertyId));

                            if (strControlValue.CompareTo("Y") == 0)
                            {
                                bJoinAddress = true;

                                // With "Y", the application's own property is matched too.
                                // dbocolAddressUse holds it for the union fallback, and
                                // dbocolLocationForUnion holds it for the union's OR group.
                                dbocolAddressUse.Add(new IDOperativeByCommonID("CDR.Use",
                                    "UseApplication.Property.PropertyID",
                                    ComparisonOperator.Contains,
                                    strPropertyId));

                                dbocolLocationForUnion.Add(new IDOperativeByCommonID("CDR.Use",
                                    "UseApplication.Property.PropertyID",
                                    ComparisonOperator.Contains,
                                    strPropertyId));

                                oBuilder.AddTableToQuery("CDR.Use", "UseApplication.Property");
                            }

                            oBuilder.AddTableToQuery("CDR.Use", "UseApplication.AssociatedProperties.Property");
                        }

                        // The asset control child is found by moniker prefix, and the NULL applet
                        // moniker is skipped. If several children match, the last one wins. If
                        // none match, FindChild gets an empty string.
                        String strAssetControlID = "";

                        foreach (VisualDelegate oChildDelegate in ChildDelegates)
                        {
                            if (oChildDelegate.Moniker.IndexOf("Welririx.AssetManagement.AssetControl_") > -1 && oChildDelegate.Moniker != "Welririx.AssetManagement.AssetControl_NULLApplet")
                            {
                                strAssetControlID = oChildDelegate.Moniker;
                            }
                        }

                        VisualDelegate oAssetChildDelegate = FindChild(strAssetControlID);

                        // Reset so that a failed asset lookup cannot reuse the address applet
                        // instance from above.
                        oVisualApplet = null;

                        if (oAssetChildDelegate != null)
                        {
                            int nOrigCount = dbocolRequiredAssetType.Count;

                            if (oResult.IsSuccess)
                            {
                                oResult = VisualApplet.GetAppletInstance(out oVisualApplet,
                                    new VisualContext(null,
                                        this.Page, null,
                                        oAssetChildDelegate.AppletID,
                                        oAssetChildDelegate.Moniker,
                                        this.VContext.Data));
                            }

                            if (oVisualApplet != null && oResult.IsSuccess)
                            {
                                // Unlike the address calls and the second asset call, this call is
                                // not given the control-value enumerator. Its criteria target the
                                // associated-properties path.
                                oResult = oVisualApplet.GetSearchParams(
                                    "CDR.Use",
                                    "UseApplication.AssociatedProperties",
                                    null,
                                    dbocolRequiredAssetType,
                                    null,
                                    false);

                            }

                            // Joins and grouping are added only if the asset applet added
                            // criteria, and that also means oVisualApplet was obtained.
                            if (dbocolRequiredAssetType.Count > nOrigCount)
                            {
                                if (strControlValue.CompareTo("Y") == 0)
                                {
                                    bJoinAddress = true;

                                    // With "Y", asset criteria are built again against the
                                    // application's own asset, then nested as one entry of the
                                    // union's location group.
                                    oResult = oVisualApplet.GetSearchParams(
                                    this.VContext.ControlValues.GetEnumerator(),
                                    "CDR.Use",
                                    "UseApplication",
                                    null,
                                    dbocolAsset,
                                    null,
                                    false);

                                    dbocolLocationForUnion.Add(new IDOpNestCollection(dbocolAsset,
                                        Concatinator.And,
                                        Concatinator.Or));

                                    oBuilder.AddTableToQuery("CDR.Use", "UseApplication.Asset");
                                }

                                // The associated asset criteria go into dbocolLocation as a single
                                // nested entry, so several asset conditions count as one location
                                // criterion when ORed with parcel and property.
                                dbocolLocation.Add(new IDOpNestCollection(dbocolRequiredAssetType,
                                        Concatinator.And,
                                        Concatinator.Or));

                                // Asset searches join the asset, its type, and the building floor
                                // and room on both the own-record and the associated-property
                                // paths.
                                oBuilder.AddTableToQuery("CDR.Use", "UseApplication.AssociatedProperties.Asset");
                                oBuilder.AddTableToQuery("CDR.Use", "UseApplication.Asset.AssetType");
                                oBuilder.AddTableToQuery("CDR.Use", "UseApplication.BuildingFloor");
                                oBuilder.AddTableToQuery("CDR.Use", "UseApplication.AssociatedProperties.BuildingFloor");
                                oBuilder.AddTableToQuery("CDR.Use", "UseApplication.BuildingRoom");
                                oBuilder.AddTableToQuery("CDR.Use", "UseApplication.AssociatedProperties.BuildingRoom");
                            }
                        }
                    }
                    // Primary applicant checkbox
                    else if (strControlName.EndsWith("cbPrimaryOnly"))
                    {
                        strControlValue = cEnumerator.Value.ToString();
                        // The checkbox posts "True" when checked. Any other value adds no
                        // primary-applicant filter.
                        if (strControlValue.CompareTo("True") == 0)
                        {
                            dbocolRequired.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.Applicants.IsPrimaryApplicant",
                                ComparisonOperator.Equal,
                                "Y"));
                        }
                    }
                }
            }

            // Status security is applied on every search. All status codes are loaded, and
            // applications in any status the user lacks the lookup right for are excluded. For
            // example, codes A, B and C with a right only for A give IsNotIn [B, C].
            IStatusCodeCollection stsCollection = (IStatusCodeCollection)ServerApplication.NewComponent("Welririx.CDR.Use.StatusCodeCollection", null, CurrentUser);

            if (stsCollection != null)
            {
                IList<string> statusList = new List<string>();
                string sSecurity = "CDR/Use/Status Codes/Application/Lookup Applications/Status/";

                // If loading the codes fails, no exclusion is added. The result is replaced later
                // by the search result.
                oResult = stsCollection.Load();

                if (oResult.IsSuccess)
                {
                    foreach (IStatusCode o in stsCollection)
                    {
                        if (!CurrentUser.HaveAccRight(sSecurity + o.Code))
                        {
                            statusList.Add(o.Code);
                        }
                    }

                    if (statusList.Count > 0)
                    {
                        dbocolRequired.Add(new IDOperativeByCommonID(
                            "CDR.Use",
                            "UseApplication.UseApplicationStatus",
                            ComparisonOperator.IsNotIn,
                            statusList));
                    }
                }
            }

            // The base table is registered after all optional joins, and it is needed in both
            // branches.
            oBuilder.AddTableToQuery("CDR.Use", "UseApplication");

            ArrayList oArrayList;

            if (bJoinAddress)
            {
               
                // The required criteria are copied before the location criteria are added. The
                // union query then shares only the applicant, status and security filters with the
                // main query.
                foreach (IDOperative oOp in dbocolRequired)
                {
                    dbocolRequiredForUnion.Add(oOp);
                }

                // Associated-property address criteria are ANDed only into the main query. The
                // application's own address criteria, below, go only into the union query.
                if (dbocolAssociatedAddress.Count > 0)
                {
                    dbocolRequired.Add(dbocolAssociatedAddress);
                }

                if (dbocolAddress.Count > 0)
                {
                    dbocolRequiredForUnion.Add(dbocolAddress);
                }

                // When there is more than one own-record criterion, they are ORed. When there is
                // exactly one, the first non-empty collection is used in the order property,
                // asset, parcel. For example, a parcel alone with "Y" leaves one entry here, and
                // dbocolParcel is added.
                if (dbocolLocationForUnion.Count > 1)
                {
                    dbocolRequiredForUnion.Add(new IDOpNestCollection(dbocolLocationForUnion,
                        Concatinator.Or,
                        Concatinator.Or));
                }
                else if (dbocolAddressUse.Count > 0)
                {
                    dbocolRequiredForUnion.Add(dbocolAddressUse);
                }
                else if (dbocolAsset.Count > 0)
                {
                    dbocolRequiredForUnion.Add(dbocolAsset);
                }
                else if (dbocolParcel.Count > 0)
                {
                    dbocolRequiredForUnion.Add(dbocolParcel);
                }

                // The main query follows the same shape. If parcel and property are both given,
                // dbocolLocation holds 2 entries, so an application matches if an associated
                // parcel or an associated property contains the typed text.
                if (dbocolLocation.Count > 1)
                {
                    dbocolRequired.Add(new IDOpNestCollection(dbocolLocation,
                        Concatinator.Or,
                        Concatinator.Or));
                }
                else if (dbocolRequiredParcel.Count > 0)
                {
                    dbocolRequired.Add(dbocolRequiredParcel);
                }
                else if (dbocolProp.Count > 0)
                {
                    dbocolRequired.Add(dbocolProp);
                }
                else if (dbocolRequiredAssetType.Count > 0)
                {
                    dbocolRequired.Add(dbocolRequiredAssetType);
                }

                // The linked-location filter is added only alongside a parcel, property or asset
                // criterion, never for an address alone.
                if (dbocolLocation.Count > 0)
                {
                    dbocolRequired.Add(dbocolLinkedLocation);
                }

                // The two criteria sets are passed as a list and combined with UnionType.Union, so
                // an application matching either query appears.
                oArrayList = new ArrayList();
                oArrayList.Add(dbocolRequired);
                oArrayList.Add(dbocolRequiredForUnion);

                oResult = PerformSearch(oArrayList, oBuilder, UnionType.Union);

            }
            else
            {
                // The non-union branch builds only the main query, with the same
                // associated-property rules as above.
                if (dbocolAssociatedAddress.Count > 0)
                {
                    dbocolRequired.Add(dbocolAssociatedAddress);
                }

                if (dbocolLocation.Count > 1)
                {
                    dbocolRequired.Add(new IDOpNestCollection(dbocolLocation,
                        Concatinator.Or,
                        Concatinator.Or));
                }
                else if (dbocolRequiredParcel.Count > 0)
                {
                    dbocolRequired.Add(dbocolRequiredParcel);
                }
                else if (dbocolProp.Count > 0)
                {
                    dbocolRequired.Add(dbocolProp);
                }
                else if (dbocolRequiredAssetType.Count > 0)
                {
                    dbocolRequired.Add(dbocolRequiredAssetType);
                }

                if (dbocolLocation.Count > 0)
                {
                    dbocolRequired.Add(dbocolLinkedLocation);
                }

                oResult = PerformSearch(dbocolRequired, false, oBuilder);
            }

            if (Page != null)
            {
                // After each search the tab pane with this fixed client ID switches to its "List"
                // tab, so results are shown even when the search ran from a callback.
                Page.AddCommand(new CmdSetCurrentTab(
                    "_ctl0_gdSearchTabPane",
                    "List"));
            }

            return oResult;
        }

        /// <summary>
        /// change permit information based on GIS grid.
        /// </summary>
        /// <returns>The result</returns>
        public Result OnChangeJobDescriptionFromGIS(ComponentList cl)
        {
            Result oResult = Result.Success;

            if (cl.Count > 0)
            {
                // Each component is cast to IUseApplication, and a component of any other type
                // throws. Only the keys are passed on.
                var qAPKeys = from IUseApplication pm in cl
                              select pm.UseApplicationKey;
                ArrayList arrAPKeys = new ArrayList(qAPKeys.ToList());
                oResult += ChangeAPInfo(arrAPKeys);
            }

            return oResult;
        }

        /// <summary>
        /// change permit information
        /// </summary>
        /// <returns>The result</returns>
        public Result OnChangeAPInfo()
        {
            Result oResult = Result.Success;

            int nSelectedKey = 0;
            bool bSameType = true;
            ArrayList oSelectedAp = new ArrayList();
            // The type-check outputs are not used here. Only the list of selected keys matters for
            // changing job descriptions.
            oSelectedAp = GetSelectedApplications(out bSameType, out nSelectedKey);
            oResult += ChangeAPInfo(oSelectedAp);
            return oResult;
        }

        /// <summary>
        /// change permit information based on selected ids.
        /// </summary>
        /// <returns>The result</returns>
        public Result ChangeAPInfo(ArrayList oSelectedAp)
        {
            Result oResult = Result.Success;
            int nSelectedKey = 0;

            // With several keys, every one is checked and the whole list goes to the child applet.
            // With one key, a single check is made. With no keys, nothing happens and success is
            // returned.
            if (oSelectedAp.Count > 1)
            {
                // For this action, the same menu path is used for the type right and for the
                // status right.
                bool bOKApType = CheckApTypeAccess(oSelectedAp, "Action Menu/Change Job Description", "Action Menu/Change Job Description", "Change Job Description");

                if (bOKApType)
                {
                    oResult = CallChildApplet("Welririx.CDR.Use.UseChangeAPInfoApplet", new EventDelegate(OnCallApplicationStatus), oSelectedAp);
                }
            }
            else if (oSelectedAp.Count == 1)
            {
                // Keys are unboxed as int. Both the grid path and the GIS path supply int keys.
                nSelectedKey = (int)oSelectedAp[0];
                if (nSelectedKey > 0)
                {
                    IUseApplication oUseApp = (IUseApplication)ServerApplication.NewComponent("Welririx.CDR.Use.UseApplication", null, CurrentUser);
                    if (oUseApp != null)
                    {
                        oUseApp.UseApplicationKey = nSelectedKey;
                        oUseApp.LoadByKey();

                        // Both the type-specific and the status-specific right paths are built
                        // from the loaded application. For example, type "Sign" and status "OPEN"
                        // give ".../Application Types/Sign/..." and ".../Status/OPEN".
                        bool bSecurityOK = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + oUseApp.ApplicationType.ApplicationType +
                                                                            "/Application/View Application/Action Menu/Change Job Description",
                                                                            "CDR/Use/Status Codes/Application/View Application/Action Menu/Change Job Description/Status/" +
                                                                                oUseApp.UseApplicationStatus.Code);


                        if (bSecurityOK)
                        {
                            oResult = CallChildApplet("Welririx.CDR.Use.UseChangeAPInfoApplet",
                                                            new EventDelegate(OnCallApplicationStatus),
                                                            nSelectedKey);

                        }
                        else
                        {
                            OpenMessageBox("User has insufficent access to Change Job Description.");
                        }

                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// change permit information based on GIS grid.
        /// </summary>
        /// <returns>The result</returns>
        public Result OnChangeSiteFromGIS(IUseApplication comp)
        {
            return ChangeSitePropertyInfo(comp.UseApplicationKey);
        }

        /// <summary>
        /// change permit information
        /// </summary>
        /// <returns>The result</returns>
        public Result OnChangeSitePropertyInfo()
        {
            int nSelectedKey = GetUseApplicationKey();
            return ChangeSitePropertyInfo(nSelectedKey);
        }

        /// <summary>
        /// change permit information based on selected key.
        /// </summary>
        /// <returns>The result</returns>
        public Result ChangeSitePropertyInfo(int nSelectedKey)
        {
            Result oResult = Result.Success;

            // This path requires a key above 1, while the list-based single-item paths accept any
            // key above 0.
            if (nSelectedKey > 1)
            {
                IUseApplication oUseApp = (IUseApplication)ServerApplication.NewComponent("Welririx.CDR.Use.UseApplication", null, CurrentUser);
                if (oUseApp != null)
                {
                    oUseApp.UseApplicationKey = nSelectedKey;
                    oResult = oUseApp.LoadByKey();

                    // A missing record shows an invalid-record message. Other load failures are
                    // returned without a message.
                    if (oResult.IsSuccess && !oResult.IsNoDataFound)
                    {
                        bool bSecurityOK = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + oUseApp.ApplicationType.ApplicationType +
                                                                            "/Application/View Application/Action Menu/Change Sites/Change Sites",
                                                                            "CDR/Use/Status Codes/Application/View Application/Action Menu/Change Sites/View/Status/" +
                                                                                oUseApp.UseApplicationStatus.Code);

                        if (bSecurityOK)
                        {
                            // The child applet's result is not assigned, so the method returns the
                            // load result.
                            CallChildApplet("Welririx.CDR.Use.UseChangeSitePropertyApplet",
                                                            new EventDelegate(OnCallApplicationStatus),
                                                            nSelectedKey);

                        }
                        else
                        {
                            OpenMessageBox("User has insufficent access to Change Application Type and Site.");
                        }
                    }
                    else if (oResult.IsNoDataFound)
                    {
                        OpenMessageBox("Invalid record selected");
                    }


                }
            }

            return oResult;
        }

        /// <summary>
        /// change applicants from GIS.
        /// </summary>
        /// <returns>The result</returns>
        public Result OnChangeApplicantsFromGIS(ComponentList cl)
        {
            Result oResult = Result.Success;

            if (cl.Count > 0)
            {
                var qAPKeys = from IUseApplication pm in cl
                              select pm.UseApplicationKey;
                ArrayList arrAPKeys = new ArrayList(qAPKeys.ToList());
                oResult += ChangeApplicants(arrAPKeys);
            }

            return oResult;
        }

        /// <summary>
        /// change applicants
        /// </summary>
        /// <returns>The result</returns>
        public Result OnChangeApplicants()
        {
            Result oResult = Result.Success;

            int nSelectedKey = 0;
            bool bSameType = true;
            ArrayList oSelectedAp = new ArrayList();
            oSelectedAp = GetSelectedApplications(out bSameType, out nSelectedKey);
            oResult += ChangeApplicants(oSelectedAp);
            return oResult;
        }

        /// <summary>
        /// change applicants based on selected ids.
        /// </summary>
        /// <returns>The result</returns>
        public Result ChangeApplicants(ArrayList oSelectedAp)
        {
            int nSelectedKey = 0;
            Result oResult = Result.Success;

            if (oSelectedAp.Count > 1)
            {
                // For this action, the type right and the status right use different menu paths:
                // "Change Applicants" for the type and "View" for the status.
                bool bOKApType = CheckApTypeAccess(oSelectedAp, "Action Menu/Change Applicants/Change Applicants", "Action Menu/Change Applicants/View", "Change Applicants");

                if (bOKApType)
                {
                    oResult = CallChildApplet("Welririx.CDR.Use.UseChangeApplicantsApplet", new EventDelegate(OnCallApplicationStatus), oSelectedAp);
                }
            }
            else if (oSelectedAp.Count == 1)
            {
                nSelectedKey = (int)oSelectedAp[0];
                if (nSelectedKey > 0)
                {
                    IUseApplication oUseApp = (IUseApplication)ServerApplication.NewComponent("Welririx.CDR.Use.UseApplication", null, CurrentUser);
                    if (oUseApp != null)
                    {
                        oUseApp.UseApplicationKey = nSelectedKey;
                        oUseApp.LoadByKey();

                        bool bSecurityOK = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + oUseApp.ApplicationType.ApplicationType +
                                                                            "/Application/View Application/Action Menu/Change Applicants/Change Applicants",
                                                                            "CDR/Use/Status Codes/Application/View Application/Action Menu/Change Applicants/View/Status/" +
                                                                                oUseApp.UseApplicationStatus.Code);

                        if (bSecurityOK)
                        {
                            // A milestone constraint is checked only when the application's
                            // process state key is above 1. Otherwise the change-applicants applet
                            // opens directly.
                            IConstraint oNewConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Use.Constraint", null, CurrentUser);

                            if (oNewConstraint != null && oUseApp.ProcessState.ProcessStateKey > 1)
                            {
                                DBOperativeCollection dbocol = new DBOperativeCollection();

                                // The constraint is looked up by the change-applicants control
                                // type and the application's current milestone.
                                dbocol.Add(new IDOperativeByCommonID("CDR.Use",
                                    "Constraint.ConstraintControlType",
                                    ComparisonOperator.Equal,
                                    CDRConstraintControlEnum.ChangeApplicants));

                                dbocol.Add(new IDOperativeByCommonID("CDR.Use",
                                    "Constraint.Milestone.ProcessStateKey",
                                    ComparisonOperator.Equal,
                                    oUseApp.ProcessState.ProcessStateKey));

                                oResult = oNewConstraint.Load(dbocol);

                                if (oResult.IsSuccess && !oResult.IsNoDataFound)
                                {
                                    // A constraint that is found blocks the change unless its
                                    // setting is AllowApplicantChange,
                                    // AmendAndAllowApplicantChange or Warning.
                                    if (oNewConstraint.Setting != CDRConstraintsEnum.AllowApplicantChange &&
                                        oNewConstraint.Setting != CDRConstraintsEnum.AmendAndAllowApplicantChange &&
                                        oNewConstraint.Setting != CDRConstraintsEnum.Warning)

                                    {
                                        OpenMessageBox("User has restricted constraint to Change Applicant.");
                                    }
                                    else
                                    {
                                        // This call passes no callback, and it adds a caller tag
                                        // as the second argument. Results from it therefore do not
                                        // come back through OnCallApplicationStatus.
                                        oResult = CallChildApplet("Welririx.CDR.Use.UseChangeApplicantsApplet", null, nSelectedKey, "SEARCHUSEAPPLICATIONS");
                                    }
                                }
                                else if (oResult.IsNoDataFound)
                                {
                                    // When no constraint exists for this milestone, the change is
                                    // allowed. A load failure other than no-data opens nothing and
                                    // returns that result.
                                    oResult = CallChildApplet("Welririx.CDR.Use.UseChangeApplicantsApplet", null, nSelectedKey, "SEARCHUSEAPPLICATIONS");
                                }
                            }
                            else
                            {
                                oResult = CallChildApplet("Welririx.CDR.Use.UseChangeApplicantsApplet", null, nSelectedKey, "SEARCHUSEAPPLICATIONS");
                            }

                        }
                        else
                        {
                            OpenMessageBox("User has insufficent access to Change Applicants.");
                        }

                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// change status states based on GIS grid.
        /// </summary>
        /// <returns>The result</returns>
        /// 
        public Result OnChangeMilestoneFromGIS(ComponentList cl)
        {
            Result oResult = Result.Success;

            //all pms selected from GIS must be the same type.
            if (cl.Count > 0)
            {
                // The type of the first component is the reference. For example, types 5, 5, 7
                // make bSameType false.
                var pm = (IUseApplication)(cl.First());
                int nFirstAPTypeKey = pm.ApplicationType.ApplicationTypeKey;
                bool bSameType = cl.All(x => ((IUseApplication)x).ApplicationType.ApplicationTypeKey == nFirstAPTypeKey);
                var qAPKeys = from IUseApplication aP in cl
                              select aP.UseApplicationKey;
                ArrayList arrAPKeys = new ArrayList(qAPKeys.ToList());
                // The first type key is passed even when the types differ. ChangeStatusState then
                // takes its error branch for several keys.
                oResult += ChangeStatusState(arrAPKeys, bSameType, nFirstAPTypeKey);
            }

            return oResult;
        }

        /// <summary>
        /// change status states
        /// </summary>
        /// <returns>The result</returns>
        public Result OnChangeStatusState()
        {
            Result oResult = Result.Success;
            int nSelectedKey = 0;
            bool bSameType = true;
            ArrayList oSelectedAp = new ArrayList();
            oSelectedAp = GetSelectedApplications(out bSameType, out nSelectedKey);
            // GetSelectedApplications sets the type key to 0 when the types differ, so the child
            // applet never gets a key from mixed rows.
            oResult += ChangeStatusState(oSelectedAp, bSameType, nSelectedKey);
            return oResult;
        }

        /// <summary>
        /// change status states based on selected ids.
        /// </summary>
        /// <returns>The result</returns>
        public Result ChangeStatusState(ArrayList oSelectedAp, bool bSameType, int nAPTypeKey)
        {

            int nSelectedKey = 0;
            Result oResult = Result.Success;
            
            // Several applications are allowed only if they share one application type. Then the
            // list, the flag and the type key all go to the child applet.
            if (oSelectedAp.Count > 1 && bSameType != false)
            {

                bool bOKApType = CheckApTypeAccess(oSelectedAp, "Action Menu/Change Appl Status and State", "Action Menu/Change Appl Status and State", "Change Application Status/Milestone");

                if (bOKApType)
                {
                    oResult = CallChildApplet("Welririx.CDR.Use.UseChangeStatusStateApplet", new EventDelegate(OnCallApplicationStatus), oSelectedAp, bSameType, nAPTypeKey);
                }
            }
            else if (oSelectedAp.Count > 1)
            {
                String sMsg = "Milestone and Application Status cannot be changed for selected applications with different application types";
                // Mixed types return an error result with this code and message and show the same
                // message. No child applet is opened.
                oResult = new Result(this, 4166030, ResultSeverity.Error, sMsg);
                OpenMessageBox(sMsg);
            }
            else if (oSelectedAp.Count == 1)
            {
                nSelectedKey = (int)oSelectedAp[0];
                if (nSelectedKey > 0)
                {
                    IUseApplication oUseApp = (IUseApplication)ServerApplication.NewComponent("Welririx.CDR.Use.UseApplication", null, CurrentUser);
                    if (oUseApp != null)
                    {
                        oUseApp.UseApplicationKey = nSelectedKey;
                        oUseApp.LoadByKey();

                        bool bSecurityOK = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + oUseApp.ApplicationType.ApplicationType +
                                                                            "/Application/View Application/Action Menu/Change Appl Status and State",
                                                                            "CDR/Use/Status Codes/Application/View Application/Action Menu/Change Appl Status and State/Status/" +
                                                                                oUseApp.UseApplicationStatus.Code);

                        if (bSecurityOK)
                        {
                            oResult = CallChildApplet("Welririx.CDR.Use.UseChangeStatusStateApplet", new EventDelegate(OnCallApplicationStatus), nSelectedKey);
                        }
                        else
                        {
                            OpenMessageBox("User has insufficent access to Change Application Status/Milestone.");
                        }

                    }
                }
            }

            return oResult;
        }


		/// <summary>
        /// open the delete confirmation for the selected use application
        /// </summary>
        /// <returns>The result</returns>
        public Result OnDeleteApplication()
        {
            Result oResult = Result.Success;

            int nSelectedKey = 0;

            // A key of 0 comes back when nothing is selected or more than one row is selected, so
            // the threshold below skips both cases.
            nSelectedKey = this.GetUseApplicationKey();

            if (nSelectedKey > 1)
            {
                // The key and the page name are saved before the modal opens. InitialLoad uses
                // them to fill in the confirm text, and DeleteUseApplication reads the key.
                SaveStateValue("DeletedKey", nSelectedKey);
                SaveStateValue("CurrentPage", "UseApplicationDeleteConfirm.aspx");

                // The confirm page opens in a 350 by 161 modal window.
                oResult = OpenModalWindow(PagePath + "/UseApplicationDeleteConfirm.aspx", 350, 161, "Use Application Delete Confirm");
            }

            return oResult;

        }

        /// <summary>
        /// create quick review to selected Use Applications in list
        /// </summary>
        public void OnCreateReview()
        {
            String strNumbers = null;

            // A null number means no row or more than one row was selected. The helper has already
            // shown a message in that case.
            strNumbers = GetUseApplicationNumber();
            if (strNumbers != null)
            {
                CallChildApplet("Welririx.CDR.Use.CreateUseReviewApplet", new EventDelegate(OnCallApplicationStatus), strNumbers);
            }
        }

        /// <summary>
        /// clear search form
        /// </summary>
        /// <returns>A Result object</returns>
        public Result OnClickClear()
        {
            Result oResult = Result.Success;

            bool bWork = CurrentUser.HasLicense("Work Management");

            // Clearing runs through the base ForcedClearForm. This class's OnClearingControlValue
            // override supplies special values for some controls.
            oResult += base.ForcedClearForm();

            return oResult;
        }

        /// <summary>
        /// Handler for Work Order Popup button.  
        /// </summary>
        /// <returns></returns>
        public Result OnWorkOrderPopup()
        {
            Result oResult = Result.Success;

            oResult += CallChildApplet("Welririx.WorkManagement.WorkOrderPopupApplet",
                                        new EventDelegate(WorkOrderPopupClosed));

            return oResult;
        }

        /// <summary>
        /// Move the returned selected work order into the text box.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Result WorkOrderPopupClosed( params Object[] info )
        {
            Result oResult = Result.Success;

            // the parameter array will not be null if search success
            if ((info != null) && (info.Length > 0)
                && (info[0] is GridState))
            {
                GridState gsWO = info[0] as GridState;

                if (gsWO.SelectedRows.Count > 0)
                {
                    // Every selected row writes its work order number into the source control, so
                    // with several rows the last one wins. The target comes from VContext.SourceID
                    // at close time, not from the session.
                    foreach (GridState.GridRow oRow in gsWO.SelectedRows)
                    {
                        foreach (GridState.GridCell oCell in oRow.Cells)
                        {
                            if (oCell.Column.ID != null && 
                                oCell.Column.Bind.CompareTo("WorkOrder.WorkOrderNumber") == 0)
                            {
                                // set the control value 
                                oResult = this.SetControlValue(VContext.SourceID, Converter.CastToString(oCell.Value));
                            }
                        }

                    }
                }

            }

            return oResult;
        }

        /// <summary>
        /// helper to set other controls to null or default
        /// </summary>
        /// <param name="sControlID"></param>
        /// <param name="objCurrentValue"></param>
        /// <returns></returns>
        protected override bool OnClearingControlValue(String sControlID, Object objCurrentValue)
        {
            bool bRet = false;

            // Returning true means this method handled the control, and false leaves it to the
            // default clearing. Labels and the grid name, map and tab pane controls are kept by
            // returning true without setting a value.
            if (sControlID.IndexOf("_lbl") > -1)
            {
                bRet = true;
            }
            else if (sControlID.IndexOf("_ddl") > -1)
            {
                // Dropdowns whose IDs contain "_ddl" are reset to the NULL applet moniker, with
                // the string's trailing space kept as it is.
                SetControlValue( sControlID, "Welririx.AssetManagement.AssetControl_NULLApplet ");
                bRet = true;
            }
            else if (sControlID.IndexOf("searchEditBoxGridName") > -1
                || sControlID.IndexOf("gdSearchMap") > -1
                || sControlID.IndexOf("gdSearchTabPane") > -1)
            {
                bRet = true;
            }
            else if (sControlID.EndsWith(m_APPLICANTCONTROLID))
            {
                // The applicant type goes back to the integer value of UseApplicantType.Default as
                // text, so PerformSearch adds no applicant-type filter.
                SetControlValueContaining(sControlID, Convert.ToInt32(UseApplicantType.Default).ToString()); 
                bRet = true;
            }
            else if (sControlID.EndsWith(m_SEARCHFORCONTROLID))
            {
                // After a clear the location type is "Y", so the next search again includes
                // own-location matching.
                SetControlValueContaining(m_SEARCHFORCONTROLID, "Y");
                bRet = true;
            }
            else if (sControlID.EndsWith(m_WORKORDERCONTROLID))
            {
                // The work order box gets a single space rather than an empty string.
                SetControlValueContaining(m_WORKORDERCONTROLID, " ");
                bRet = true;
            }
            else
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// create quick inspection to selected permit in list
        /// </summary>
        public void OnCreateInspection()
        {
            String strNumbers = null;

            // As with reviews, an inspection is created only for exactly one selected row,
            // identified by its application number.
            strNumbers = GetUseApplicationNumber();
            if (strNumbers != null)
            {
                CallChildApplet("Welririx.CDR.Use.CreateUseInspectionApplet", new EventDelegate(OnCallApplicationStatus), strNumbers);
            }
        }

        /// <summary>
        /// Handles cancel delete and closes modal
        /// </summary>
        public Result OnDeleteConfirmCancel()
        {
            return this.CloseView(false);
        }


        /// <summary>
        /// Handles delete confirmation and closes modal
        /// </summary>
        public Result OnDeleteConfirmOK()
        {
            // The string matches the name of DeleteUseApplication below, which carries out the
            // delete after the modal closes.
            return this.CloseModalView("DeleteUseApplication");
        }

        /// <summary>
        /// Performs the work delete
        /// </summary>
        /// <returns></returns>
        public Result DeleteUseApplication()
        {
            Result oResult = Result.Success;
            try
            {
                // Unboxes the key saved by OnDeleteApplication. If the key is missing, the cast
                // throws and the catch shows an error box.
                int nDeletedKey = (int)GetStateValue("DeletedKey");

                // Keys of 1 or less are ignored, the same threshold used when the key was saved.
                if (nDeletedKey > 1)
                { 
                    oResult = DoUseDelete(nDeletedKey);
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return oResult;
        }

        /// <summary>
        /// Shared callback for the change applets. With more than two arguments, elements 2 to 9
        /// are forwarded to the status applet, so that case expects at least ten. With exactly two,
        /// a success message is shown and the search runs again. Fewer than two do nothing.
        /// </summary>
        public Result OnCallApplicationStatus(params Object[] keys)
        {
            Result r = Result.Success;
            if (keys.Length > 2)
            {
                r = CallChildApplet("Welririx.CDR.Use.UseApplicationStatusApplet", null, keys[2], keys[3], keys[4],
                keys[5], keys[6], keys[7], keys[8], keys[9]);
            }
            else if (keys.Length > 1)
            {
                string msg = "Update successful";

                // The English default is replaced by the localized "UpdateSuccessful" string.
                msg = LoadLocalString("UpdateSuccessful");

                this.OpenMessageBox(msg);

                PerformSearch();
            }
            return r;
        }

        /// <summary>
        /// Open milestone search popup
        /// </summary>
        /// <returns>A Result object</returns> 
        public Result OnMileStonePopup()
        {
            Result oResult = Result.Success;
            // The popup receives true and, in the second slot, the key of the application type
            // typed on the form. If no component is created, that slot stays null.
            object[] arrMultSelAppParams = new object[2];
            arrMultSelAppParams[0] = true;
            IApplicationType oAppType = (IApplicationType)NewComponent("Welririx.CDR.Use.ApplicationType");
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // Reads the application type box by its full decorated ID rather than by suffix.
            String strAppType = (String)GetControlValue("_ctl0_SearchEdit_ebApplType");


            if (oAppType != null)
            {
                // A fresh component is loaded by the typed application type name, so the popup can
                // receive that type's key.
                if (!oAppType.IsLoaded)
                {
                    oAppType.ApplicationType = strAppType;
                    oAppType.Load();
                }
                arrMultSelAppParams[1] = oAppType.ApplicationTypeKey;
            }

            oResult = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new EventDelegate(MileStonePopupClosed), arrMultSelAppParams);
            return oResult;
        }

        /// <summary>
        /// Mile stone search popup close
        /// </summary>
        /// <returns>A Result object</returns>
        public Result MileStonePopupClosed(params Object[] info)
        {
            Result oResult = Result.Success;

            // the parameter array will not be null if search success
            if ((info != null) && (info.Length > 0)
                && (info[0] is GridState) && (VContext.Session[SessionPopupSource] != null))
            {

                String sTargetControlID = (String)VContext.Session[SessionPopupSource];

                // remove session
                VContext.Session.Remove(SessionPopupSource);

                GridState gsSearch = info[0] as GridState;
                if (gsSearch != null && gsSearch.SelectedKey != null)
                {
                    // Writes the selected key itself into the source control, not a display value,
                    // and returns that result at once.
                    return this.SetControlValue(sTargetControlID, Converter.CastToString(gsSearch.SelectedKey));
                }
            }
            return oResult;
        }

        public Result OnApplicationStatusPopupClose(params Object[] info)
        {
            Result oResult = Result.Success;

            // the parameter array will not be null if search success
            if ((info != null) && (info.Length > 0)
                && (info[0] is GridState) && (VContext.Session[SessionPopupSource] != null))
            {
                String sTargetControlID = VContext.Session[SessionPopupSource].ToString();

                // remove session
                VContext.Session.Remove(SessionPopupSource);

                GridState gsSearch = info[0] as GridState;
                if (gsSearch.SelectedRows.Count > 0)
                {
                    // Only the first selected row is used. The first cell bound to either status
                    // code column is written, and the loop then stops.
                    foreach (GridState.GridCell oCell in gsSearch.SelectedRows[0].Cells)
                    {
                        if (oCell.Column.ID != null)
                        {
                            if (oCell.Column.Bind.CompareTo("StatusCode.Code") == 0 || oCell.Column.Bind.CompareTo("StatusCodeLink.StatusCode.Code") == 0)
                            {
                                oResult = SetControlValue(sTargetControlID, oCell.Value.ToString());
                                break;
                            }
                        }
                    }

                }
            }

            return oResult;
        }

        public Result OnApplicationStatusPopup()
        {
            Result oResult = Result.Success;
            // The application type value is converted with ToString, so it must not be null at
            // this point.
            String strApplicationType = ((Object)GetControlValueContaining("ebApplType")).ToString();

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            if (strApplicationType != null && strApplicationType.Length > 0)
            {
                // When a type is given, the type-specific status popup opens with the arguments
                // true, the type and true. Otherwise the generic system search over status codes
                // is used.
                oResult = CallChildApplet("Welririx.CDR.Use.UseStatusCodeAppPopupApplet", new EventDelegate(OnApplicationStatusPopupClose), (Object)(true), strApplicationType, (Object)(true));

            }
            else
            {
                oResult = SystemPopupSearch("Welririx.CDR.Use.StatusCode", "StatusCode.Code", new EventDelegate(OnApplicationStatusPopupClose));
            }
            return oResult;
        }

        /// <summary>
        /// Add selected permits to an existing application group
        /// </summary>
        public void OnAddToGroup()
        {
            GridState gsSearch = (GridState)GetControlValueContaining("gdSearch");
            if (gsSearch != null)
            {
                if (gsSearch.SelectedRows.Count > 0)
                { 
                    // The group picker opens only when search rows are selected. Its closed
                    // handler reads those same rows again from the grid.
                    CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", new EventDelegate(OnGroupNamePopupClose), true, CDRProductFamily.Use);
                }
                else
                {
                    OpenSelectGridEntryMessageBox();
                }
            }
        }
        public Result OnGroupNamePopupClose(params Object[] val)
        {
            Result oResult = Result.Success;
            int[] nIDs = null;

            int nApGroupKey = 0;

            // For the chosen group's key cell, when the key is above 1, the selected search rows
            // are read into nIDs. A row without a key cell leaves 0 at its index.
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState gsSearch = val[0] as GridState;
                if (gsSearch != null && gsSearch.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow oRow in gsSearch.SelectedRows)
                    {
                        foreach (GridState.GridCell oCell in oRow.Cells)
                        {
                            if (oCell.Column.ID != null)
                            {
                                if (oCell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                {
                                    nApGroupKey = int.Parse(oCell.Value.ToString());
                                    if (nApGroupKey > 1)
                                    {
                                        GridState gsSelectedSearch = (GridState)GetControlValueContaining("gdSearch");

                                        if (gsSelectedSearch != null)
                                        {
                                            nIDs = new int[gsSelectedSearch.SelectedRows.Count];
                                            int i = 0;
                                            foreach (GridState.GridRow oSelRow in gsSelectedSearch.SelectedRows)
                                            {
                                                foreach (GridState.GridCell oSelCell in oSelRow.Cells)
                                                {
                                                    if (oSelCell.Column.ID != null && oSelCell.Column.Bind.CompareTo("UseApplication.UseApplicationKey") == 0)
                                                    {
                                                        nIDs[i] = int.Parse(oSelCell.Value.ToString());
                                                    }
                                                }
                                                i++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Each application is loaded so that its underlying Application key, not the use
            // application key, is linked to the group. Existing links are skipped, and oResult
            // holds the result of the last add.
            if (nIDs != null && nIDs.Length > 0)
            {
                for (int i = 0; i < nIDs.Length; ++i)
                {
                    IUseApplication oUseApp = (IUseApplication)ServerApplication.NewComponent("Welririx.CDR.Use.UseApplication", null, CurrentUser);
                    IApplicationGroupLink oApGroupLink = (IApplicationGroupLink)NewComponent("Welririx.CDR.ApplicationGroupLink", Context.CurrentUser);
                    if (oApGroupLink != null && oUseApp != null)
                    {
                        oUseApp.Clear();
                        oUseApp.UseApplicationKey = nIDs[i];
                        oUseApp.LoadByKey();
                        oApGroupLink.Application.ApplicationKey = oUseApp.Application.ApplicationKey;
                        oApGroupLink.ApplicationGroup.ApplicationGroupKey = nApGroupKey;

                        if (!oApGroupLink.CheckForDuplicate())
                        {
                            oResult = oApGroupLink.AddApplicationGroupLink();
                        }

                    }
                }
            }
            return oResult;
        }


        /// <summary>
        /// Open Group Name search popup
        /// </summary>
        /// <returns>A Result object</returns> 
        public Result OnGroupNamePopup()
        {
            Result oResult = Result.Success;
            String strGroupName = "";

            //Check for existing entry on the search page Application Group Name
            if (strGroupName != null)
            {
                // The group name box is read as the popup's starting filter. A single space, the
                // cleared value, counts as empty.
                strGroupName = ((Object)GetControlValue(GetDecoratedName("ebGroupName"))).ToString();
                if (strGroupName.CompareTo(" ") == 0)
                {
                    strGroupName = "";
                }
            }

            oResult = CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", new EventDelegate(OnGroupClosePopup), true, CDRProductFamily.Use, strGroupName);

            return oResult;
        }


        /// <summary>
        /// Application Group Popup search popup close
        /// </summary>
        /// <returns>A Result object</returns>
        public Result OnGroupClosePopup(params Object[] val)
        {
            Result oResult = Result.Success;

            // the parameter array will not be null if search success
            if (val != null && val.Length > 0 && val[0] is GridState)
            {

                GridState gsSearch = val[0] as GridState;
                if (gsSearch != null && gsSearch.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow oRow in gsSearch.SelectedRows)
                    {
                        foreach (GridState.GridCell oCell in oRow.Cells)
                        {
                            if (oCell.Column.ID != null)
                            {
                                if (oCell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                {
                                    // The chosen group key is kept in state under "ApGroupKey"
                                    // when it is above 1, and the group name is written into the
                                    // source control.
                                    int nApGroupKey = int.Parse(oCell.Value.ToString());
                                    if (nApGroupKey > 1)
                                    {
                                        this.SaveStateValue("ApGroupKey", nApGroupKey);
                                    }
                                }
                                else if (oCell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
                                {
                                    // set the control value
                                    this.SetControlValue(VContext.SourceID, oCell.Value.ToString());
                                }
                            }
                        }
                    }
                }
            }
            return oResult;
        }


        /// <summary>
        /// handle remove from group context menu from GIS
        /// </summary>
        /// <returns>A Result object</returns>
        public Result OnRemoveFromGroupFromGIS(IUseApplication comp)
        {
            // The GIS path passes no callback, so the search is not run again afterwards.
            return CallChildApplet("Welririx.CDR.Use.UseRemoveFromGroupApplet", null, (int)comp.UseApplicationKey);
        }

        /// <summary>
        /// remove permit from user defined group
        /// </summary>
        public void OnRemoveFromGroup()
        {
           
            GridState gsSearch = (GridState)GetControlValueContaining("gdSearch");
            if (gsSearch != null)
            {
                // Requires exactly one selected row. On close, OnRemoveApplcationGroupLink runs
                // the search again so the grid reflects the removal.
                int nSelectedKey = GetUseApplicationKey();
                if (nSelectedKey > 1)
                {
                    CallChildApplet("Welririx.CDR.Use.UseRemoveFromGroupApplet", new EventDelegate(OnRemoveApplcationGroupLink), nSelectedKey);
                }
            }
        }

        /// <summary>
        /// refresh the search after removing from a group
        /// </summary>
        /// <returns>A Result object</returns> 
        public Result OnRemoveApplcationGroupLink(params Object[] val)
        {
            Result oResult = Result.Success;

            GridState gsSearch = (GridState)GetControlValueContaining("gdSearch");
            if (gsSearch != null)
            {
                this.PerformSearch();
            }
            return oResult;
        }

        /// <summary>
        /// call a dependency that can be set up between use applications using the dependency relationship
        /// </summary>
        public Result OnSetParent()
        {
            Result oResult = Result.Success;

            GridState gsSearch = (GridState)GetControlValueContaining("gdSearch");
            if (gsSearch != null)
            {
                if (gsSearch.SelectedRows.Count > 0)
                {
                    ArrayList arriAPDependencies = new ArrayList();

                    foreach (GridState.GridRow oRow in gsSearch.SelectedRows)
                    {
                        // The key is read with the cell indexer by bind name. Keys of 1 or less
                        // are skipped, and the relationship applet opens only if at least one key
                        // remains.
                        if (int.Parse(oRow.Cells["UseApplication.UseApplicationKey"].Value.ToString()) > 1)
                        {
                            arriAPDependencies.Add(int.Parse(oRow.Cells["UseApplication.UseApplicationKey"].Value.ToString()));
                        }
                    }

                    if (arriAPDependencies.Count > 0)
                    {                        
                        oResult = CallChildApplet("Welririx.CDR.Use.UseGroupParentRelationshipApplet", null, arriAPDependencies);
                    }
                }
                else
                {
                    OpenSelectGridEntryMessageBox();
                }
            }
            return oResult;
        }

        private Result DoUseDelete(int nSelectedKey)
        {
            Result oResult = Result.Success;

            IUseApplication oUseApp = (IUseApplication)ServerApplication.NewComponent("Welririx.CDR.Use.UseApplication", null, CurrentUser);

            if (oUseApp != null)
            {
                oUseApp.UseApplicationKey = nSelectedKey;
                oResult = oUseApp.LoadByKey();

                if (oResult.IsSuccess)
                {
                    // The number is captured before the delete, because the failure message below
                    // needs it.
                    String strApplicationNumber = oUseApp.ApplicationNumber;

                    oResult = oUseApp.DeleteApplication();
                    if (oResult.IsSuccess)
                    {
                        String strResult = null;
                        // The fees still tied to the application decide which message is shown.
                        // With one or more fees the record is reported as marked deleted,
                        // otherwise as deleted. Both cases run the search again.
                        IFeeCollection oPmFees = (IFeeCollection)ServerApplication.NewComponent("Welririx.CDR.FeeCollection", null, CurrentUser);
                        oPmFees.Application = oUseApp.Application.ApplicationKey;
                        oResult = oPmFees.Load();

                        if (oPmFees.Count >= 1)  // found pm fee
                        {
                            oResult += LoadLocalString(ref strResult, "RecordMarkedAsDeleted");
                            OpenMessageBox(strResult);
                            this.PerformSearch();
                        }
                        else
                        {
                            oResult += LoadLocalString(ref strResult, "ApplicationDeleted");
                            OpenMessageBox(strResult);
                            this.PerformSearch();
                        }
                    }
                    else
                    { 
                        // On failure code 6012, the localized message is formatted with the
                        // application number, and the error description is appended. Success is
                        // returned because the message has already been shown. Other failures are
                        // returned unchanged.
                        if(oResult.Code == 6012)
                        {
                            String sMsg = null;
                            oResult += LoadLocalString(ref sMsg, "CannotDeleteAP");
                            if (sMsg != null && sMsg.Length > 0)
                            {
                                sMsg = string.Format(sMsg, strApplicationNumber);
                                StringBuilder sb = new StringBuilder();
                                sb.Append(sMsg);
                                sb.Append("<br><br>Error Message:" + oResult.Description);
                                OpenMessageBox(sb.ToString());
                                oResult = Result.Success;
                            }
                        }
                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// get the UseApplication Key from selected row
        /// </summary>
        /// <returns>A Use Application Key</returns>
        private int GetUseApplicationKey()
        {
            int nKey = 0;

            String strControlName = "";
            int rowCount = 0;

            // The first control value whose name ends in "gdSearch" is taken as the results grid.
            foreach (DictionaryEntry de in VContext.ControlValues)
            {
                if (de.Key.ToString().EndsWith("gdSearch"))
                {
                    strControlName = de.Key.ToString();
                    break;
                }
            }

            if (strControlName != null)
            {
                GridState gsSearch = GetControlValue(strControlName) as GridState;

                if (gsSearch != null)
                {
                    if (gsSearch.SelectedRows.Count > 0)
                    {

                        // Each selected row adds its key from the first cell bound to the key
                        // column, and the rows are counted. For example, rows with keys 10 and 12
                        // give a count of 2, so a warning is shown and 0 is returned.
                        foreach (GridState.GridRow oRow in gsSearch.SelectedRows)
                        {
                            foreach (GridState.GridCell oCell in oRow.Cells)
                            {
                                if (oCell.Column.ID != null)
                                {
                                    if (oCell.Column.Bind.CompareTo("UseApplication.UseApplicationKey") == 0)
                                    {
                                        nKey = int.Parse(oCell.Value.ToString());
                                        rowCount++;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        OpenSelectGridEntryMessageBox();
                    }
                }
            }

            if (rowCount > 1)
            {
                String sTextMsg = "Select only one item from the search grid.";
                // The English default is kept unless a localized "MultipleSelectWarning" string
                // replaces it.
                LoadLocalString(ref sTextMsg, "MultipleSelectWarning");
                OpenMessageBox(sTextMsg);
                nKey = 0;
            }

            return nKey;
        }

        private String GetUseApplicationNumber()
        {
            String sApplicationNumber = null;

            int rowCount = 0;

            String strControlName = "";

            foreach (DictionaryEntry de in VContext.ControlValues)
            {
                if (de.Key.ToString().EndsWith("gdSearch"))
                {
                    strControlName = de.Key.ToString();
                    break;
                }
            }

            if (strControlName != null)
            {
                GridState gsSearch = GetControlValue(strControlName) as GridState;

                if (gsSearch != null)
                {
                    if (gsSearch.SelectedRows.Count > 0)
                    {
                        // Works like GetUseApplicationKey but collects the application number.
                        // Zero rows show the select-a-row message, and more than one returns null
                        // after a warning.
                        foreach (GridState.GridRow oRow in gsSearch.SelectedRows)
                        {
                            foreach (GridState.GridCell oCell in oRow.Cells)
                            {
                                if (oCell.Column.ID != null)
                                {
                                    if (oCell.Column.Bind.CompareTo("UseApplication.ApplicationNumber") == 0)
                                    {
                                        sApplicationNumber = oCell.Value.ToString();
                                        rowCount++;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        OpenSelectGridEntryMessageBox();
                    }
                }
            }

            if (rowCount > 1)
            {
                String sTextMsg = "";
                sTextMsg = LoadLocalString("MultipleSelectWarning");
                OpenMessageBox(sTextMsg);
                sApplicationNumber = null;
            }

            return sApplicationNumber;
        }

        /// <summary>
        /// get the selected application keys plus information
        /// </summary>
        /// <param name="bSameType">out parameter</param>
        /// <param name="nAPTypeKey">out parameter</param>
        /// <returns>A key array</returns>
        private ArrayList GetSelectedApplications(out bool bSameType, out int nAPTypeKey)
        {
            ArrayList oAPs = new ArrayList();

            String strControlName = "";

            bSameType = true;
            nAPTypeKey = 0;

            foreach (DictionaryEntry de in VContext.ControlValues)
            {
                if (de.Key.ToString().EndsWith("gdSearch"))
                {
                    strControlName = de.Key.ToString();
                    break;
                }
            }

            if (strControlName != null)
            {
                GridState gsSearch = GetControlValue(strControlName) as GridState;

                if (gsSearch != null)
                {
                    if (gsSearch.SelectedRows.Count > 0)
                    {
                        int nFirstAPTypeKey = 0;
                        int nAPTypeKeyValue = 0;
                        // One key is added for each selected row that has a key cell, in the order
                        // the grid reports the selected rows.
                        oAPs = new ArrayList(gsSearch.SelectedRows.Count);

                        foreach (GridState.GridRow oRow in gsSearch.SelectedRows)
                        {
                            // At the start of each row, the previous row's type key becomes the
                            // comparison value, so each row is compared with the row before it.
                            // The first row compares against 0, which is skipped by the
                            // greater-than-1 check.
                            nFirstAPTypeKey = nAPTypeKeyValue;

                            foreach (GridState.GridCell oCell in oRow.Cells)
                            {
                                if (oCell.Column.ID != null)
                                {
                                    if (oCell.Column.Bind.CompareTo("UseApplication.UseApplicationKey") == 0)
                                    {
                                        oAPs.Add(int.Parse(oCell.Value.ToString()));
                                    }
                                    else if (oCell.Column.Bind.CompareTo("UseApplication.ApplicationType.ApplicationTypeKey") == 0)
                                    {
                                        nAPTypeKeyValue = int.Parse(oCell.Value.ToString());
                                        nAPTypeKey = nAPTypeKeyValue;
                                        // For example, types 5, 5, 7: the third row sees 5 against
                                        // 7, so bSameType becomes false. nAPTypeKey holds the last
                                        // row's type until the reset below.
                                        if (nFirstAPTypeKey > 1 && nAPTypeKeyValue != nFirstAPTypeKey)
                                        {
                                            bSameType = false;
                                        }
                                    }
                                }
                            }

                        }

                    }
                    else
                    {
                        OpenSelectGridEntryMessageBox();
                    }
                }
            }

            // Mixed types return a type key of 0, so callers never pass a key from mixed rows.
            if (bSameType == false)
            {
                nAPTypeKey = 0;
            }
            return oAPs;
        }

        private bool CheckApTypeAccess(ArrayList oSelectedAp, String typeMenuItem, String statusMenuItem, String msg)
        {

            int nSelectedKey = 0;

            String strApNumbers = "";
            bool bOKApType = true;

            // One component is reused for every key and cleared before each load, so values from
            // the previous application do not carry over.
            IUseApplication oUseApp = (IUseApplication)ServerApplication.NewComponent("Welririx.CDR.Use.UseApplication", null, CurrentUser);

            if (oUseApp != null)
            {
                for (int i = 0; i < oSelectedAp.Count; ++i)
                {
                    nSelectedKey = (int)oSelectedAp[i];
                    oUseApp.Clear();
                    oUseApp.UseApplicationKey = nSelectedKey;
                    oUseApp.LoadByKey();

                    bool bSecurityOK = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + oUseApp.ApplicationType.ApplicationType +
                            "/Application/View Application/" + typeMenuItem,
                            "CDR/Use/Status Codes/Application/View Application/" + statusMenuItem + "/Status/" +
                                oUseApp.UseApplicationStatus.Code);


                    // Applications that fail the check are collected as a comma-separated list of
                    // numbers, for example "U-1, U-3", so one message names all of them.
                    if (!bSecurityOK)
                    {
                        if (strApNumbers.Length > 0)
                        {
                            strApNumbers = strApNumbers + ", ";
                        }
                        strApNumbers = strApNumbers + oUseApp.ApplicationNumber;
                    }
                }

                // A single failure blocks the whole batch. The caller then opens no child applet.
                if (strApNumbers.Length > 0)
                {
                    bOKApType = false;
                    OpenMessageBox("User has insufficent access to " + msg + " for Applications " + strApNumbers);
                }

            }

            return bOKApType;

        }

        private void OpenSelectGridEntryMessageBox()
        {
            String strMsg = "";
            // Shows the localized "GridEntryMustBeSelected" text. All selection helpers use it
            // when no grid row is selected.
            strMsg = LoadLocalString("GridEntryMustBeSelected");
            OpenMessageBox(strMsg);
        }

    }


}
