/*
 * Drives a popup search for use applications: it pre-filters the search, builds the query from the
 * form's controls, and fills calling controls from child popups. An InitView overload seeds the
 * search with an application-number filter taken from the calling control, or from an explicit
 * application number. It also records flags in applet state that PerformSearch reads later.
 * InitialLoad hides the asset control when asset support is off and fills the application-status
 * dropdown. PerformSearch turns control values, child-applet search parameters and status
 * permissions into one query, or into two intersected queries when linked locations are requested.
 * Each lookup button stores its source control id in session before opening a child popup, and the
 * matching close callback reads that id to write the chosen value back.
 */
using System;
using System.Collections;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.Collections;
using Welririx.Core.Data;
using Welririx.Core.Business;

using Welririx.CDR;
using Welririx.CDR.Use;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Extends the generic search applet, so paging, grid binding and the final query run happen in
    /// the base class through PerformSearch and InitView.
    /// </summary>
    public class UseApplicationsPopupApplet : Welririx.Search.SearchApplet
    {

        #region Private fields
        /// <summary>
        /// License name passed to HasPurchasedServerLicense when deciding whether asset search
        /// features are shown.
        /// </summary>
        private const string m_Asset = "Asset Management";
        #endregion

        #region Constructor.

        public UseApplicationsPopupApplet() : base()
        {
            this.DefaultTitle = "Application Popup";
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Computed once and cached in applet state under "HasAsset", so the template setup is
        /// loaded only on the first read until CleanUpStateSettings clears the key or the setter
        /// overwrites it.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                // A null state value means nothing has been cached yet, so a stored false is kept
                // and not recomputed.
                if (this.GetStateValue("HasAsset") == null)
                {
                    Result result = Result.Success;
                    ITemplateSetup templateSetup = NewComponent<ITemplateSetup>();
                    templateSetup.CDRProductFamily = CDRProductFamily.Use;
                    templateSetup.LoadByKey();

                    // Both conditions must hold: the Use template must enable assets and the user
                    // must hold the asset server license; either one being false hides the asset
                    // control in InitialLoad.
                    bool hasAssetPlan = templateSetup.ShowAsset && this.CurrentUser.HasPurchasedServerLicense(m_Asset);

                    this.SaveStateValue("HasAsset", hasAssetPlan);
                    return hasAssetPlan;
                }
                else
                    return (bool)this.GetStateValue("HasAsset");
            }
            set
            {
                this.SaveStateValue("HasAsset", value);
            }
        }

        /// <summary>
        /// Session key for the control that opened a popup, such as "&lt;InstanceId&gt;_SOURCE".
        /// Because it is scoped by instance id, two instances of this applet in one session keep
        /// separate source ids.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return this.VContext.InstanceId + "_SOURCE";
            }
        }
        #endregion

        #region - Code triggered by the InitView() overrides -

        /// <summary>
        /// Default entry point. If the calling control named by SourceID has a non-blank value,
        /// that value becomes a Like filter on the application number, so the grid opens already
        /// narrowed to matching applications.
        /// </summary>
        public override Result InitView()
        {
            string source = this.VContext.SourceID;

            DBOperativeCollection otmpwhere = new DBOperativeCollection();

            // A SourceID of null, empty or a single space means there is no calling control, and
            // the search starts unfiltered.
            if (source != null && source.Length > 0 && source != " ")
            {
                foreach (DictionaryEntry entry in this.VContext.ControlValues)
                {
                    if (entry.Key.ToString() == source)
                    {
                        string val = entry.Value.ToString();

                        if (val.Trim().Length > 0)
                        {
                            otmpwhere.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.ApplicationNumber", ComparisonOperator.Like, val));
                        }
                        // Stops at the first key that matches the source id, even when its value
                        // was blank and added no filter.
                        break;
                    }
                }
            }


            // Remembered in state so later requests know which search page is active.
            // CleanUpStateSettings clears it.
            this.SaveStateValue("CurrentPage", "SearchUseAssetApplications.ascx");

            // Passes the filter only when one was built, so an empty collection never reaches the
            // base class.
            if (otmpwhere.Count > 0)
                return base.InitView(true, PagePath + "/UseAssetApplicationsPopup.ascx", otmpwhere);
            else
                return base.InitView(true, PagePath + "/UseAssetApplicationsPopup.ascx");
        }

        /// <summary>
        /// Stores the expired-record flag in state before delegating. PerformSearch reads
        /// "DisplayExpired" later, so the flag must be saved before the search runs.
        /// </summary>
        public Result InitView(bool modal, bool bDisplayExpired)
        {
            this.SaveStateValue("DisplayExpired", bDisplayExpired);

            return this.InitView(modal);
        }

        /// <summary>
        /// Also sets "NoSourceField". When it is true, InitView(bool) ignores the calling control's
        /// value and opens the search unfiltered.
        /// </summary>
        public Result InitView(bool modal, bool bDisplayExpired, bool bNoSrcField)
        {
            this.SaveStateValue("NoSourceField", bNoSrcField);
            this.SaveStateValue("DisplayExpired", bDisplayExpired);

            return this.InitView(modal);
       }

        /// <summary>
        /// Same source-control prefill as the parameterless InitView, but it honours the
        /// NoSourceField flag and passes the caller's modal choice through. Flags saved by earlier
        /// calls stay in state until cleanup, so a later call without them still sees the old
        /// values.
        /// </summary>
        public Result InitView(bool modal)
        {
            string source = this.VContext.SourceID;

            DBOperativeCollection otmpwhere = new DBOperativeCollection();

            bool bNoSrcField = false;

            // A missing state value defaults to false, so the source control is used unless a
            // caller asked otherwise.
            if (this.GetStateValue("NoSourceField") != null)
            {
                bNoSrcField = (bool)this.GetStateValue("NoSourceField");
            }

            // Example: SourceID "ebAppNo" with a control value of "2023-1" adds ApplicationNumber
            // Like "2023-1". A value of "   " trims to empty and adds nothing.
            if (bNoSrcField == false && source != null && source.Length > 0 && source != " ")
            {
                foreach (DictionaryEntry entry in this.VContext.ControlValues)
                {
                    if (entry.Key.ToString() == source)
                    {
                        string val = entry.Value.ToString();

                        if (val.Trim().Length > 0)
                        {
                            otmpwhere.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.ApplicationNumber", ComparisonOperator.Like, val));
                        }
                        break;
                    }
                }
            }

            this.SaveStateValue("CurrentPage", "SearchUseAssetApplications.ascx");

            // The flag is checked again here so that the unfiltered overload is chosen whenever
            // source prefill is turned off.
            if (bNoSrcField == false && otmpwhere.Count > 0)
                return this.InitView(modal, true, PagePath + "/UseAssetApplicationsPopup.ascx", otmpwhere);
            else
                return this.InitView(modal, true, PagePath + "/UseAssetApplicationsPopup.ascx");
        }

        /// <summary>
        /// Opens the simpler UseApplicationsPopup.ascx page instead of the asset variant, with an
        /// exact Equal match on the given application number.
        /// </summary>
        public Result InitView(bool modal, string AppNo)
        {
            if (AppNo != null && AppNo.Length > 0 && AppNo != " ")
            {
                DBOperativeCollection otmpwhere = new DBOperativeCollection();

                otmpwhere.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.ApplicationNumber", ComparisonOperator.Equal, AppNo));

                // A non-blank number always opens modally and ignores the modal argument. Only the
                // blank-number branch honours it.
                return this.InitView(true, true, PagePath + "/UseApplicationsPopup.ascx", otmpwhere);
            }
            else
                return this.InitView(modal, true, PagePath + "/UseApplicationsPopup.ascx");
        }
        #endregion

        #region - Code triggered by control events -
        /// <summary>
        /// Initializes various dropdown boxes on the page.  Called from virtually every code path.  Additionally,
        /// if there are args that were passed up from within the applet framework that specify components with which
        /// to initialize the sub applets in their pane, this is the place that they are passed in.
        /// </summary>
        /// <returns>Success, Fail, etc.</returns>
        protected override Result InitialLoad()
        {
            Result retVal = Result.Success;

            // Hiding the asset control before base.InitialLoad runs keeps it hidden for the whole
            // page load when the license or template check fails.
            if(!HasAsset)
            {
                AssetControl ctrlAsset = FindControl("AssetControl1") as AssetControl;
                if (ctrlAsset != null)
                    ctrlAsset.Visible = false;
            }

            // The base result is folded into retVal, and the status dropdown is filled only if the
            // combined result is a success.
            retVal += base.InitialLoad();

            if(retVal.IsSuccess)
            {
                // Status codes are loaded through a component created for the current user. A null
                // component or a failed Load leaves the dropdown without its extra items.
                IStatusCodeCollection dbCol = (IStatusCodeCollection)this.NewComponent("Welririx.CDR.Use.StatusCodeCollection", this.CurrentUser);

                if (dbCol != null)
                {
                    retVal = dbCol.Load();

                    if (retVal.IsSuccess)
                    {
                        // The control is searched for across the whole page by child id, not only
                        // inside this applet.
                        Control ctrl = VisualApplet.FindControlChild(this.Page, "SearchCombo_ddbApplStatus") as Control;
                        
                        if (ctrl != null)
                        {

                            DropDownBox ddb = ctrl as DropDownBox;

                            if (ddb != null)
                            {
                                // Counter for item ids. It starts at 1 for the None entry and
                                // grows only when an item is actually added, so ids stay
                                // consecutive.
                                int iXX = 1;

                                DropDownItem dditem = new DropDownItem();
                                string sID = "ddiApplStatus";
                                string sNone = "";
                                string sDeleted = "";
                                this.LoadLocalString(ref sNone, "None");
                                this.LoadLocalString(ref sDeleted, "Deleted");

                                // The localized None entry is always first, with id
                                // "ddiApplStatus001" and the text None as its value.
                                dditem.ID = sID + "001";
                                dditem.Text = sNone;
                                dditem.Image = "";
                                dditem.Value = sNone;
                                ddb.AddItem(dditem);
                                iXX++;

                                foreach (IStatusCode obj in dbCol)
                                {
                                    string sSub = "";
                                    dditem = new DropDownItem();

                                    // Codes equal to the localized None or Deleted strings are
                                    // skipped, so None is not listed twice and Deleted is never
                                    // offered.
                                    if (obj.Code.ToString() != sNone && obj.Code.ToString() != sDeleted)
                                    {
                                        // Left-pads the counter to three digits: 2 becomes "002",
                                        // 10 becomes "010", and 100 or more is used as-is, such as
                                        // "100".
                                        if (iXX < 100)
                                        {
                                            sSub += "0";

                                            if (iXX < 10)
                                            {
                                                sSub += "0";
                                            }
                                        }

                                        sSub += iXX.ToString();

                                        dditem.ID = sID + sSub;
                                        dditem.Text = obj.Code;
                                        dditem.Value = obj.Code;
                                        ddb.AddItem(dditem);
                                        iXX++;
                                    }
                                }

                                ddb.FindControl(sNone);
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Cleans up any other state settings we may have used during our session.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // The base cleanup runs first, then this applet's own session entry and state keys are
            // removed, so a reopened popup starts without stale flags.
            base.CleanUpStateSettings();

            // Drops any source id left behind by a popup whose close callback never ran or did not
            // remove it.
            VContext.Session.Remove(SessionPopupSource);
            
            this.ClearStateValue("PageNav");
            this.ClearStateValue("CurrentPage");
            this.ClearStateValue("DisplayExpired");
            this.ClearStateValue("NoSourceField");
            // Clearing the cache makes the next HasAsset read recompute the license and template
            // check.
            this.ClearStateValue("HasAsset");
        }

        /// <summary>
        /// Resets all UI to base settings.
        /// </summary>
        /// <returns>Whether it succeeded or not.</returns>
        public override Result ClearForm()
        {
            return base.ClearForm();
        }

        /// <summary>
        /// Callback for when the Parcel ID dropdown was clicked.
        /// </summary>
        /// <returns>Info about the success / failure of the operation.</returns>
        public Result OnParcelPopup()
        {
            // Opens a system search over parcel ids. The calling control's id is saved in session
            // first so that OnParcelPopupClosed knows where to write the result.
            Result retVal = Result.Success;

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // The system search is bound to UseApplication.Parcel.ParcelID, and its close callback
            // receives the selected grid state.
            retVal = this.SystemPopupSearch("Welririx.CDR.Use.UseApplication", "UseApplication.Parcel.ParcelID", new EventDelegate(this.OnParcelPopupClosed));
            return retVal;
        }

        /// <summary>
        /// Callback for when the Parcel ID popup has closed.
        /// </summary>
        /// <param name="info">Should be a GridState.</param>
        /// <returns></returns>
        public Result OnParcelPopupClosed(params object[] info)
        {
            Result retVal = Result.Success;

            // Does nothing and returns Success unless a GridState arrives and a source id was
            // saved. Canceling the popup or calling this without OnParcelPopup therefore leaves
            // the form unchanged.
            if ((info != null) && (info.Length > 0) && (info[0] is GridState) && (VContext.Session[SessionPopupSource] != null))
            {
                string strSrc = VContext.Session[SessionPopupSource].ToString();
                // The source id is removed at once, so each opened popup fills its source control
                // at most once.
                VContext.Session.Remove(SessionPopupSource);

                GridState gs = info[0] as GridState;
                if (gs.SelectedKey != null)
                {
                    IParcel parcel = (IParcel)NewComponent("Welririx.Property.Parcel", this.CurrentUser);

                    if (parcel != null)
                    {
                        // SelectedKey is unboxed straight to int, so the grid must supply the
                        // parcel key as a boxed int.
                        parcel.ParcelKey = (int)gs.SelectedKey;
                        retVal = parcel.LoadByKey();

                        // The control is written only when a parcel row was actually found. A key
                        // with no row leaves the control as it was and returns the no-data result.
                        if (retVal.IsSuccess && retVal.IsNoDataFound == false)
                        {
                            retVal = this.SetControlValue(strSrc, Converter.CastToString(parcel.ParcelID));
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Callback for when property "popup" is desired.
        /// </summary>
        /// <returns>Info about the success / failure of the operation.</returns>
        public Result OnPropertyPopup()
        {
            Result retVal = Result.Success;
            object[] cParam = new object[1];
            
            // The single flag is passed to PropertySearchPopupApplet as its first argument. Its
            // meaning is defined by that applet.
            cParam[0] = true;

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // Unlike the parcel lookup, this opens a child applet rather than a system search, but
            // it returns through the same session-source pattern.
            retVal = this.CallChildApplet("Welririx.CDR.PropertySearchPopupApplet", new EventDelegate(PropertyIDPopupClosed), cParam);
            return retVal;
        }

        /// <summary>
        /// Callback for when the property "popup" has been closed.
        /// </summary>
        /// <param name="info">Should be a GridState.</param>
        /// <returns></returns>
        public Result PropertyIDPopupClosed(params object[] info)
        {
            Result retVal = Result.Success;

            // Same guard as the parcel callback: a GridState and a saved source id are both
            // required, otherwise nothing changes.
            if ((info != null) && (info.Length > 0) && (info[0] is GridState) && (VContext.Session[SessionPopupSource] != null))
            {
                string strSrc = VContext.Session[SessionPopupSource].ToString();
                VContext.Session.Remove(SessionPopupSource);

                GridState gs = info[0] as GridState;
                if (gs.SelectedKey != null)
                {
                    Welririx.Property.IPropertyInformation propinfo = (Welririx.Property.IPropertyInformation)NewComponent("Welririx.Property.PropertyInformation", this.CurrentUser);

                    if (propinfo != null)
                    {
                        // Loads the property by the selected key and writes its PropertyID, not
                        // the key, into the calling control.
                        propinfo.PropertyKey = (int) gs.SelectedKey;
                        retVal = propinfo.LoadByKey();

                        if (retVal.IsSuccess && retVal.IsNoDataFound == false)
                        {
                            retVal = this.SetControlValue(strSrc, Converter.CastToString(propinfo.PropertyID));
                        }
                    }
                }
            }
            return retVal;
        }
        #endregion

        /// <summary>
        /// Builds the full WHERE collections and table list from the form, then delegates execution
        /// to the base class. It runs either one query or two queries combined with
        /// UnionType.Intersect when any linked-location search was requested.
        /// </summary>
        protected override Result PerformSearch(DBOperativeCollection oWhere, bool substitute)
        {
            Result retVal = Result.Success;
            string sKey = null;
            string sField = null;

            // The DisplayExpired state defaults to true, so expired applications are shown unless
            // an InitView overload stored false.
            bool displayExpired = true;

            if (this.GetStateValue("DisplayExpired") != null)
            {
                displayExpired = (bool)this.GetStateValue("DisplayExpired");
            }

            // Distinct selection is turned on because joins to associated properties, assets,
            // floors and rooms can return one application several times.
            UseDistinctSelect = true;

            bool bLinked = false;

            DBOperativeCollection wherelinked1 = new DBOperativeCollection();
            DBOperativeCollection wherelinked2 = new DBOperativeCollection();

            DBOperativeCollection wherelocation = new DBOperativeCollection();
            DBOperativeCollection wherelocation1 = new DBOperativeCollection();
            DBOperativeCollection wherelocation2 = new DBOperativeCollection();

            DBOperativeCollection whereparcel = new DBOperativeCollection();
            DBOperativeCollection whereparcel1 = new DBOperativeCollection();
            DBOperativeCollection whereparcel2 = new DBOperativeCollection();

            DBOperativeCollection whereproperty = new DBOperativeCollection();
            DBOperativeCollection whereproperty1 = new DBOperativeCollection();
            DBOperativeCollection whereproperty2 = new DBOperativeCollection();

            DBOperativeCollection whereasset = new DBOperativeCollection();
            DBOperativeCollection whereasset1 = new DBOperativeCollection();
            DBOperativeCollection whereasset2 = new DBOperativeCollection();

            DBOperativeCollection wheretype = new DBOperativeCollection();

            SqlBuilder builder = new SqlBuilder(this.Context.CurrentUser.UsersDefaultProvider);

            // A null filter becomes an empty collection. A leading operative whose value is an
            // empty string is dropped, so a blank prefill does not restrict the search.
            if (oWhere == null)
                oWhere = new DBOperativeCollection();
            else if (oWhere.Count > 0 && oWhere[0].Value != null && oWhere[0].Value.ToString().Length == 0)
                oWhere.RemoveAt(0);

            // When expired records are hidden, the two expiry tests are nested as an OR group and
            // joined to the rest with AND. The result keeps applications with no expiry date or an
            // expiry after today.
            if (oWhere != null && displayExpired == false)
            {
                DBOperativeCollection whereexpire = new DBOperativeCollection();
                // display null or future expire dates
                whereexpire.Add(new IDOperativeByCommonID("CDR.Use",
                    "UseApplication.ExpireDateTime", ComparisonOperator.IsNull, "null"));
                whereexpire.Add(new IDOperativeByCommonID("CDR.Use",
                    "UseApplication.ExpireDateTime", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));

                oWhere.Add(new IDOpNestCollection(whereexpire,
                    Concatinator.Or, Concatinator.And));
            }

            // Every control value is scanned by key suffix, so decorated control names still
            // match.
            foreach (System.Collections.DictionaryEntry entry in this.VContext.ControlValues)
            {
                sKey = entry.Key.ToString();

                // Applicant-type filtering adds one Equal test for Organization, Consultant or
                // Owner. Any other parsed value adds no filter.
                if (sKey.EndsWith("ddbApplicantType"))
                {
                    if (!string.IsNullOrWhiteSpace(entry.Value.ToString()))
                    {
                        // Enum.Parse throws if the dropdown value is not a UseApplicantType name.
                        // A blank value is skipped before parsing.
                        UseApplicantType ApplicantType = (UseApplicantType)Enum.Parse(typeof(UseApplicantType), entry.Value.ToString());
                        if (ApplicantType == UseApplicantType.Organization)
                        {
                            oWhere.Add(new IDOperativeByCommonID("CDR.Use",
                                 "UseApplication.Applicants.ApplicantType", ComparisonOperator.Equal, UseApplicantType.Organization));
                        }
                        else if (ApplicantType == UseApplicantType.Consultant)
                        {
                            oWhere.Add(new IDOperativeByCommonID("CDR.Use",
                                                     "UseApplication.Applicants.ApplicantType", ComparisonOperator.Equal, UseApplicantType.Consultant));
                        }
                        else if (ApplicantType == UseApplicantType.Owner)
                        {
                            oWhere.Add(new IDOperativeByCommonID("CDR.Use",
                          "UseApplication.Applicants.ApplicantType", ComparisonOperator.Equal, UseApplicantType.Owner));
                        }
                    }
                }

                else if (sKey.EndsWith("ddbLocationType"))
                {
                    // The location-type value decides linked mode: "Y" asks for applications whose
                    // associated location is linked, and any other value uses isLinkedLocation =
                    // "N". Parcel, property and asset criteria are built only inside this branch,
                    // so they apply only when this dropdown is posted.
                    sField = entry.Value.ToString();
                    // The address search child applet, if present, supplies address criteria from
                    // the same control values.
                    VisualDelegate delegateAcupSplet = base.FindChild("Welririx.Property.AddressSearchApplet"); 
                    VisualApplet oAcupSplet = null;
                    if (delegateAcupSplet != null)
                    {
                        // Comparing the count before and after GetSearchParams tells whether the
                        // address applet added any criteria. Only then is the isLinkedLocation
                        // test added.
                        int before = wherelocation1.Count;
                        if (retVal.IsSuccess)
                        {
                            retVal = VisualApplet.GetAppletInstance(out oAcupSplet, new VisualContext( null, this.Page, null, delegateAcupSplet.AppletID, delegateAcupSplet.Moniker, this.VContext.Data));
                        }
                        if (oAcupSplet != null && retVal.IsSuccess)
                        {
                            retVal = oAcupSplet.GetSearchParams(this.VContext.ControlValues.GetEnumerator(), "CDR.Use", "UseApplication.AssociatedProperties.Address", null, wherelocation1, null, false);
                        }
                        int after = wherelocation1.Count;
                        if (after > before)
                        {
                            // In linked mode the address criteria are also built against the
                            // application's own address into wherelocation. That collection later
                            // feeds the second query of the intersect.
                            if (sField.CompareTo("Y") == 0)
                            {
                                bLinked = true;
                                wherelocation1.Add(new IDOperativeByCommonID("CDR.Use",
                                    "UseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equal, "Y"));

                                wherelocation2.Add(new IDOpNestCollection(wherelocation1,
                                    Concatinator.And, Concatinator.Or));

                                retVal = oAcupSplet.GetSearchParams(this.VContext.ControlValues.GetEnumerator(), "CDR.Use", "UseApplication.Address", null, wherelocation, null, false);
                                builder.AddTableToQuery("CDR.Use", "UseApplication.Address");
                            }
                            else
                            {
                                // For non-linked mode, only associated properties explicitly
                                // marked as not linked are matched.
                                wherelocation1.Add(new IDOperativeByCommonID("CDR.Use",
                                    "UseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equal, "N"));
                            }
                            // The associated-address table is joined whenever address criteria
                            // exist, in either mode.
                            builder.AddTableToQuery("CDR.Use", "UseApplication.AssociatedProperties.Address");
                        }
                    }

                    // Search parcel only.
                    string strParcelId = (string)GetControlValueContaining("ebParcel");

                    // The parcel text comes from any control whose name contains "ebParcel" and is
                    // matched with Like. It gets the same linked or non-linked treatment as the
                    // address criteria.
                    if (strParcelId != null && strParcelId.Length > 0)
                    {
                        whereparcel1.Add(new IDOperativeByCommonID("CDR.Use",
                            "UseApplication.AssociatedProperties.Parcel.ParcelID", ComparisonOperator.Like, strParcelId));

                        if (sField.CompareTo("Y") == 0)
                        {
                            bLinked = true;
                            whereparcel1.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equal, "Y"));

                            whereparcel2.Add(new IDOpNestCollection(whereparcel1,
                                Concatinator.And, Concatinator.Or));

                            // The linked case also matches the application's own parcel, and that
                            // test goes to the second query through whereparcel.
                            whereparcel.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.Parcel.ParcelID", ComparisonOperator.Like, strParcelId));
                            builder.AddTableToQuery("CDR.Use", "UseApplication.Parcel");
                        }
                        else
                        {
                            whereparcel1.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equal, "N"));
                        }
                        builder.AddTableToQuery("CDR.Use", "UseApplication.AssociatedProperties.Parcel");
                    }

                    // Search property only.
                    string strPropId = (string)GetControlValueContaining("ebProperty");

                    // Property ids follow the same pattern as parcels: Like on the associated
                    // property, with a direct application-property match added in linked mode.
                    if (strPropId != null && strPropId.Length > 0)
                    {
                        whereproperty1.Add(new IDOperativeByCommonID("CDR.Use",
                            "UseApplication.AssociatedProperties.Property.PropertyID", ComparisonOperator.Like, strPropId));

                        if (sField.CompareTo("Y") == 0)
                        {
                            bLinked = true;
                            whereproperty1.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equal, "Y"));

                            whereproperty2.Add(new IDOpNestCollection(whereproperty1,
                                Concatinator.And, Concatinator.Or));

                            whereproperty.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.Property.PropertyID", ComparisonOperator.Like, strPropId));
                            builder.AddTableToQuery("CDR.Use", "UseApplication.Property");
                        }
                        else
                        {
                            whereproperty1.Add(new IDOperativeByCommonID("CDR.Use",
                                "UseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equal, "N"));
                        }
                        builder.AddTableToQuery("CDR.Use", "UseApplication.AssociatedProperties.Property");
                    }

                    // Find asset applet live instance.

                    string strAssetAppletId = "";

                    // Picks the live asset control child by moniker prefix and skips the
                    // NULLApplet placeholder. If several match, the last one wins. If none match,
                    // the id stays empty and the asset block is skipped when FindChild returns
                    // null.
                    foreach (VisualDelegate vd in this.ChildDelegates)
                    {
                        if ((vd.Moniker.IndexOf("Welririx.AssetManagement.AssetControl_") > -1) && (vd.Moniker != "Welririx.AssetManagement.AssetControl_NULLApplet"))
                        {
                            strAssetAppletId = vd.Moniker;
                        }
                    }

                    VisualDelegate delegateAsset = base.FindChild(strAssetAppletId);

                    oAcupSplet = null;
                    if (delegateAsset != null)
                    {
                        // As with addresses, the asset applet's contribution is detected by the
                        // change in whereasset1's count.
                        int before = whereasset1.Count;
                        if (retVal.IsSuccess)
                        {
                            retVal = VisualApplet.GetAppletInstance(out oAcupSplet, new VisualContext( null, this.Page, null, delegateAsset.AppletID, delegateAsset.Moniker, this.VContext.Data));
                        }
                        if (oAcupSplet != null && retVal.IsSuccess)
                        {
                            retVal = oAcupSplet.GetSearchParams("CDR.Use", "UseApplication.AssociatedProperties", null, whereasset1, null, false);
                        }
                        int after = whereasset1.Count;
                        // Asset criteria pull in the asset, asset type, building floor and
                        // building room tables for both the application and its associated
                        // properties.
                        if (after > before)
                        {

                            if (sField.CompareTo("Y") == 0)
                            {
                                bLinked = true;

                                whereasset1.Add(new IDOperativeByCommonID("CDR.Use",
                                    "UseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equal, "Y"));
                                whereasset2.Add(new IDOpNestCollection(whereasset1,
                                    Concatinator.And, Concatinator.Or));

                                // In linked mode the asset applet is asked again with
                                // "UseApplication" as the base path, so that whereasset targets
                                // the application's own asset.
                                retVal = oAcupSplet.GetSearchParams(this.VContext.ControlValues.GetEnumerator(), "CDR.Use", "UseApplication", null, whereasset, null, false);
                                builder.AddTableToQuery("CDR.Use", "UseApplication.Asset");
                            }
                            else
                            {

                                whereasset1.Add(new IDOperativeByCommonID("CDR.Use",
                                    "UseApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equal, "N"));
                            }
                            builder.AddTableToQuery("CDR.Use", "UseApplication.AssociatedProperties.Asset");
                            builder.AddTableToQuery("CDR.Use", "UseApplication.Asset.AssetType");
                            builder.AddTableToQuery("CDR.Use", "UseApplication.BuildingFloor");
                            builder.AddTableToQuery("CDR.Use", "UseApplication.AssociatedProperties.BuildingFloor");
                            builder.AddTableToQuery("CDR.Use", "UseApplication.BuildingRoom");
                            builder.AddTableToQuery("CDR.Use", "UseApplication.AssociatedProperties.BuildingRoom");
                        }
                    }
                }
            }


            // oWhere is never null at this point, because it was replaced with an empty collection
            // above, so status permissions and the query always run.
            if (oWhere != null)
            {
                IStatusCodeCollection dbCol = (IStatusCodeCollection)ServerApplication.NewComponent("Welririx.CDR.Use.StatusCodeCollection", null, this.CurrentUser);

                if (dbCol != null)
                {
                    ArrayList denyrolestatuses = new System.Collections.ArrayList();
                    // The access right checked for each status is this prefix plus the status
                    // code. For example, code "Open" checks ".../Lookup Applications/Status/Open".
                    string sSearchPermission = "CDR/Use/Status Codes/Application/Lookup Applications/Status/";

                    retVal = dbCol.Load();

                    if (retVal.IsSuccess)
                    {
                        foreach (IStatusCode dbObj in dbCol)
                        {
                            // Every status the user lacks the right for goes into a NotIn list, so
                            // applications in those statuses never appear. If the user lacks none,
                            // no status filter is added.
                            if (this.CurrentUser.HaveAccRight(sSearchPermission + dbObj.Code) == false)
                            {
                                denyrolestatuses.Add(dbObj.Code);
                            }
                        }

                        if (denyrolestatuses.Count > 0)
                        {
                            oWhere.Add(new IDOperativeByCommonID("CDR.Use",
                            "UseApplication.UseApplicationStatus", ComparisonOperator.NotIn, denyrolestatuses));
                        }
                    }
                }

                // The base table and an ordering by the application key are added after all
                // optional joins, so results come back in key order.
                builder.AddTableToQuery("CDR.Use", "UseApplication");
                builder.AddOrderBy(new IDOperative("CDR.Use", "USEAPPL.APUSEKEY"));

                // Linked mode runs two filter sets. oWhere gets the shared filters plus the
                // associated-property groups. wheretype gets a copy of the shared filters plus the
                // direct application address, parcel, property and asset criteria.
                if (bLinked)
                {
                    // The shared filters are copied before the associated-property groups are
                    // appended to oWhere, so wheretype never contains them.
                    foreach (IDOperative dbOperative in oWhere)
                    {
                        wheretype.Add(dbOperative);
                    }

                    if (wherelocation1.Count > 0)
                    {
                        oWhere.Add(wherelocation1);
                    }

                    if (wherelocation.Count > 0)
                    {
                        wheretype.Add(wherelocation);
                    }

                    if (whereparcel1.Count > 0)
                    {
                        oWhere.Add(whereparcel1);
                    }

                    if (whereparcel.Count > 0)
                    {
                        wheretype.Add(whereparcel);
                    }

                    if (whereproperty1.Count > 0)
                    {
                        oWhere.Add(whereproperty1);
                    }

                    if (whereproperty.Count > 0)
                    {
                        wheretype.Add(whereproperty);
                    }
                    if (whereasset1.Count > 0)
                    {
                        oWhere.Add(whereasset1);
                    }

                    if (whereasset.Count > 0)
                    {
                        wheretype.Add(whereasset);
                    }

                    // The two collections are passed in this order. The base class combines the
                    // two result sets using UnionType.Intersect.
                    ArrayList ops = new System.Collections.ArrayList();

                    ops.Add(oWhere);
                    ops.Add(wheretype);

                    retVal = base.PerformSearch(ops, builder, UnionType.Intersect);
                }
                else
                {
                    // Without linked mode a single query is run, and every associated-property
                    // group is ANDed into oWhere.
                    if (wherelocation1.Count > 0)
                    {
                        oWhere.Add(wherelocation1);
                    }

                    if (whereparcel1.Count > 0)
                    {
                        oWhere.Add(whereparcel1);
                    }

                    if (whereproperty1.Count > 0)
                    {
                        oWhere.Add(whereproperty1);
                    }

                    if (whereasset1.Count > 0)
                    {
                        oWhere.Add(whereasset1);
                    }

                    // This overload receives the builder with all the tables added above. The
                    // substitute argument of this method is not passed on.
                    retVal = base.PerformSearch(oWhere, false, builder);
                }
            }

            return retVal;
        }



        /// <summary>
        /// Callback to when the GroupName popup is to be shown.
        /// </summary>
        /// <returns></returns>
        public Result OnGroupNamePopup()
        {
            Result retVal = Result.Success;
            string sGroupName = "";
            // Three arguments for the group popup: a flag, the Use product family, and the current
            // group name as a starting filter.
            object[] cParam = new object[3];

            if (sGroupName != null)
            {
                // A single space from the control is normalized to an empty string, so the popup
                // opens without a name filter.
                sGroupName = this.GetControlValue(GetDecoratedName("ebGroupName")).ToString();

                if (sGroupName.CompareTo(" ") == 0)
                {
                    sGroupName = "";
                }
            }

            cParam[0] = true;
            cParam[1] = CDRProductFamily.Use;
            cParam[2] = sGroupName;
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // The source id saved just before this call lets OnGroupClosePopup write the chosen
            // group name back into the calling control.
            retVal = this.CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", new EventDelegate(OnGroupClosePopup), cParam);
            return retVal;
        }

        /// <summary>
        /// Callback to when the GroupName popup has closed.  Sets the correct value in the controls.
        /// </summary>
        /// <param name="val">The value to set the controls to (should be a GridState object.)</param>
        /// <returns>Information of the success / failure of the operation.</returns>
        public Result OnGroupClosePopup(params object[] val)
        {
            Result retVal = Result.Success;

            // Walks every cell of every selected row. The key cell goes to state and the name cell
            // goes to the calling control. With several rows selected, the last row processed
            // wins.
            if ((val != null) && (val.Length > 0) && (val[0] is GridState))
            {
                GridState gs = val[0] as GridState;
                if (gs != null && gs.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow row in gs.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if (cell.Column.ID != null)
                            {
                                if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                {
                                    // int.Parse throws if the key cell does not hold an integer
                                    // string.
                                    int groupKey = int.Parse(cell.Value.ToString());

                                    // Only keys greater than 1 are stored under "ApGroupKey". A
                                    // key of 1 or less leaves any earlier stored key in place.
                                    if (groupKey > 1)
                                    {
                                        // save key for search later
                                        this.SaveStateValue("ApGroupKey", groupKey);
                                    }
                                }
                                else if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
                                {
                                    // Uses the saved source id if present and falls back to the
                                    // current SourceID. This callback does not remove the session
                                    // entry, so CleanUpStateSettings or the next popup replaces
                                    // it.
                                    this.SetControlValue((string)VContext.Session[SessionPopupSource] ?? this.VContext.SourceID, cell.Value.ToString());
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Callback to when the WorkType popup is to be shown.
        /// </summary>
        /// <returns>Information of the success / failure of the operation.</returns>
        public Result OnWorkTypePopup()
        {
            Result retVal = Result.Success;
            object[] cParam = new object[3];

            // The source id is saved before the popup opens so that OnFilterCodePopupClosed can
            // fill and focus the right control.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // Work types are filtered by the parent application type: the group type, the parent
            // code, then the current value.
            cParam[0] = CDRFilterCodeGroupType.ApplType;
            cParam[1] = (string)this.GetControlValue(GetDecoratedName("ebApplType"));
            cParam[2] = (string)this.GetControlValue(GetDecoratedName("ebWorkType"));
            retVal = this.CallChildApplet("Welririx.CDR.Use.UseFilterCodePopupApplet",
                new EventDelegate(OnFilterCodePopupClosed), cParam);

            return retVal;
        }

        /// <summary>
        /// Callback to when the OccupancyType popup is to be shown.
        /// </summary>
        /// <returns>Information of the success / failure of the operation.</returns>
        public Result OnOccupancyTypePopup()
        {
            Result retVal = Result.Success;
            object[] cParam = new object[3];

            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // Occupancy types are filtered by the chosen work type, which forms a cascade of
            // application type, then work type, then occupancy type.
            cParam[0] = CDRFilterCodeGroupType.WorkType;
            cParam[1] = (string)this.GetControlValue(GetDecoratedName("ebWorkType"));
            cParam[2] = (string)this.GetControlValue(GetDecoratedName("ebOccupancyType"));

            retVal = this.CallChildApplet("Welririx.CDR.Use.UseFilterCodePopupApplet",
                new EventDelegate(OnFilterCodePopupClosed), cParam);

            return retVal;
        }

        /// <summary>
        /// Callback to when the Filtered Code popups have been closed.
        /// </summary>
        /// <param name="info">The selected values.</param>
        /// <returns>Information of the success / failure of the operation.</returns>
        public Result OnFilterCodePopupClosed(params Object[] info)
        {
            Result retVal = Result.Success;

            // Any non-empty result is accepted. Its first element is written as text, and a null
            // first element would throw on ToString.
            if (info != null && info.Length > 0)
            {
                string strSrc = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);

                // The source id is read and removed before writing, so a second close for the same
                // popup has no target.
                retVal = this.SetControlValue(strSrc, info[0].ToString());
                // The returned Result is the outcome of queueing the focus command, which replaces
                // the result of SetControlValue.
                retVal = this.Page.AddCommand(new CmdSetFocus(strSrc));
            }

            return retVal;
        }

        /// <summary>
        /// Fills the calling control with the status code from the first selected row. It does
        /// nothing unless a GridState and a saved source id are both present.
        /// </summary>
        public Result OnApplicationStatusPopupClose(params object[] info)
        {
            Result retVal = Result.Success;

            if ((info != null) && (info.Length > 0) && (info[0] is GridState) && (VContext.Session[SessionPopupSource] != null))
            {
                string strSrc = VContext.Session[SessionPopupSource].ToString();
                VContext.Session.Remove(SessionPopupSource);
                GridState gs = info[0] as GridState;
                // Only the first selected row is used, even if more rows were chosen.
                if (gs.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridCell cell in (gs.SelectedRows[0]).Cells)
                    {
                        if (cell.Column.ID != null)
                        {
                            // Both bind paths are accepted because the two popups opened by
                            // OnApplicationStatusPopup expose the code under different column
                            // binds.
                            if (cell.Column.Bind.CompareTo("StatusCode.Code") == 0 || cell.Column.Bind.CompareTo("StatusCodeLink.StatusCode.Code") == 0)
                            {
                                retVal = this.SetControlValue(strSrc, cell.Value.ToString());
                                // Stops at the first matching cell, so only one code is written.
                                break;
                            }
                        }
                    }
                }

            }

            return retVal;
        }

        /// <summary>
        /// Chooses the status popup by whether an application type is entered. The child applet
        /// gets a flag, the type and another flag. The system search lists all status codes.
        /// </summary>
        public Result OnApplicationStatusPopup()
        {
            Result retVal = Result.Success;
            string applicationType = this.GetControlValueContaining("ebApplType").ToString();


            this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
            // The application type comes from any control whose name contains "ebApplType", and
            // ToString is called on its value before the emptiness check.
            if (applicationType != null && applicationType.Length > 0)
            {

                retVal = this.CallChildApplet("Welririx.CDR.Use.UseStatusCodeAppPopupApplet", new EventDelegate(OnApplicationStatusPopupClose), new object[] { true, applicationType, true });
            }
            else
            {
                // With no application type, the generic system search over StatusCode.Code is
                // used, and it returns through the same close callback.
                retVal = this.SystemPopupSearch("Welririx.CDR.Use.StatusCode", "StatusCode.Code", new EventDelegate(OnApplicationStatusPopupClose));
            }
            return retVal;
        }
    }
}
