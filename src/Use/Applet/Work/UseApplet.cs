/*
 * Drives the start page of a use application. Event handlers react to parcel and project number
 * edits, open lookup popups and copy their picks back, keep agency detail records and their
 * swapped-in page extensions in line with the application type, and manage plan copy records. The
 * use application component, fetched from CompList by m_CDRUSE, is the state most handlers share,
 * along with PrimarySite, PrimarySiteKey and LastSiteKey for the chosen site. Popup openers store
 * the calling control's ID in session under SessionPopupSource before calling a child applet, and
 * the matching close handler reads and removes it to know which control to fill. Project number
 * changes run through CheckProjectNumber, which may switch the primary site to the project's
 * address, parcel or property.
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;
using System.Web.UI;
using Welririx.CDR.Address;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.Use
{
	/// <summary>
	/// CDR Use Applet
	/// </summary>
	public partial class UseApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
	{
        /// <summary>
        /// Looks up the parcel typed into the control whose ID contains ebParcelID and brings the
        /// use application's parcel and linked site data in line with it. A found parcel sets the
        /// key and reloads the site grids. An empty lookup with non-blank text raises a validation
        /// message and returns early, while an empty lookup with blank text clears the parcel. Both
        /// successful paths rebuild PrimarySiteKey and reset the data-miner flag when the site
        /// changed.
        /// </summary>
        public Result OnParcelIDChanged()
        {
            Result result = Result.Success;
            var parcelId = (string) GetControlValueContaining("ebParcelID");
            // A new parcel component is created for the current user on each call, and only its
            // loaded key is copied to the use application.
            IParcel parcelComp = (IParcel)ServerApplication.NewComponent("Welririx.Property.Parcel", null, CurrentUser);

            parcelComp.ParcelID = parcelId;
            // The lookup is by the typed ID, and the result tells a hit apart from a successful
            // lookup that found nothing; the two branches below handle these cases separately.
            result = parcelComp.LoadByID();
            if ((result.IsSuccess) && (!result.IsNoDataFound))
            {
                var cdrUse = (IUseApplication)CompList.GetByID(m_CDRUSE);
                // Keys of 1 or less are treated as no parcel throughout this class, so 1 is the
                // default, and the loaded key replaces it only when it is above 1.
                cdrUse.Parcel.ParcelKey = 1;
                if (parcelComp.ParcelKey > 1)
                {
                    cdrUse.Parcel.ParcelKey = parcelComp.ParcelKey;
                }

                // Linked location data is filled for the parcel, and the site grids reload only if
                // that step succeeded.
                result = FillLinkedLocation(ApplicationSiteOption.Parcel, parcelComp.ParcelKey);
                if (result.IsSuccess)
                {
                    result = LoadSitesGrids();
                }

                // The key pairs the primary site kind with the parcel key. For example, it is
                // "parcel_42" when PrimarySite is "parcel" and the key is 42. PrimarySite itself
                // is set by CheckProjectNumber.
                PrimarySiteKey = PrimarySite + "_" + parcelComp.ParcelKey;
                // Only a change of site clears DATAMINERFLAG, so re-entering the same parcel keeps
                // the saved flag.
                if (PrimarySiteKey != LastSiteKey)
                {
                    SaveStateValue(DATAMINERFLAG, false);
                    LastSiteKey = PrimarySiteKey;
                }
            }
            else if (result.IsSuccess) //no data found
            {
                // Non-blank text that matched no parcel is an input error; the method stops here
                // and leaves the use application's parcel as it was.
                if (parcelId.Trim() != "") //the user typed something we couldn't find
                {
                    SetValidationMessage(GetDecoratedName("ebParcelID"), parcelId + " is an invalid value for Parcel");
                    result = SetSingleControlValidationMessage(GetDecoratedName("ebParcelID"));
                    return result;
                }
                
                // A blank entry means the parcel was removed, so the application's parcel is
                // cleared and the linked location is refilled with the key held by the unloaded
                // component.
                var cdrUse = (IUseApplication)CompList.GetByID(m_CDRUSE);
                if (cdrUse != null)
                {
                    cdrUse.Parcel.Clear();
                }
                result = FillLinkedLocation(ApplicationSiteOption.Parcel, parcelComp.ParcelKey);
                PrimarySiteKey = PrimarySite + "_" + parcelComp.ParcelKey;
                if (PrimarySiteKey != LastSiteKey)
                {
                    SaveStateValue(DATAMINERFLAG, false);
                    LastSiteKey = PrimarySiteKey;
                }
            }
            return result;
        }

        /// <summary>
        /// Opens the project application lookup popup; ProjectPopupClosed receives the selection.
        /// </summary>
        public Result OnProjectPopup()
        {
            Result result = Result.Success;
            object[] param = new object[]{true,false,false};
            
            // Remembers which control raised the popup so that the close handler can write the
            // chosen value back into it.
            this.VContext.Session[SessionPopupSource] = VContext.SourceID; 
            result = CallChildApplet("Welririx.CDR.Project.ProjApplicationsPopupApplet", ProjectPopupClosed,
                param);
            return result;
        }

        /// <summary>
        /// Opens the filter code popup for work type, passing the APAndWork group and the current
        /// AP type and work type values as the starting filter; OnFilterCodePopupClosed writes the
        /// choice back.
        /// </summary>
        public Result OnWorkTypePopup()
        {
            Result result = Result.Success;
            this.VContext.Session[SessionPopupSource] = VContext.SourceID; 
            result = CallChildApplet("Welririx.CDR.Use.UseFilterCodePopupApplet", OnFilterCodePopupClosed,
                                     CDRFilterCodeGroupType.APAndWork,GetControlValue(GetDecoratedName("APTypeEditBox")),GetControlValue(GetDecoratedName("WorkTypeEditBox")));

            return result;
        }

        /// <summary>
        /// Opens the same filter code popup for occupancy type, choosing its arguments according to
        /// which of the AP type and work type boxes are filled.
        /// </summary>
        public Result OnOccupancyTypePopup()
        {
            Result result = Result.Success;
            this.VContext.Session[SessionPopupSource] = VContext.SourceID; 
            //change the popup values look up for occupancy type
            if (((string)GetControlValue(GetDecoratedName("APTypeEditBox"))).Trim() != "" && ((string)GetControlValue(GetDecoratedName("WorkTypeEditBox"))).Trim() != "")
            {
                // When both AP type and work type are filled, the three current box values are
                // passed with no group type argument.
                result = CallChildApplet("Welririx.CDR.Use.UseFilterCodePopupApplet", OnFilterCodePopupClosed,
                                         GetControlValue(GetDecoratedName("APTypeEditBox")), GetControlValue(GetDecoratedName("WorkTypeEditBox")), GetControlValue(GetDecoratedName("OccupancyTypeEditBox")));

            }
            else if (((string)GetControlValue(GetDecoratedName("WorkTypeEditBox"))).Trim() != "")
            {
                // When only work type is filled, the WorkAndOccupancy group narrows the lookup by
                // work type.
                result = CallChildApplet("Welririx.CDR.Use.UseFilterCodePopupApplet", OnFilterCodePopupClosed,
                 CDRFilterCodeGroupType.WorkAndOccupancy, GetControlValue(GetDecoratedName("WorkTypeEditBox")), GetControlValue(GetDecoratedName("OccupancyTypeEditBox")));

            }
            else
            {
                // Otherwise the APAndOccupancy group is used with the AP type value, which may be
                // blank.
                result = CallChildApplet("Welririx.CDR.Use.UseFilterCodePopupApplet", OnFilterCodePopupClosed,
                 CDRFilterCodeGroupType.APAndOccupancy, GetControlValue(GetDecoratedName("APTypeEditBox")), GetControlValue(GetDecoratedName("OccupancyTypeEditBox")));


            }
            return result;
        }

        /// <summary>
        /// Writes the first returned value into the control recorded under SessionPopupSource,
        /// removes that session entry and queues a focus command for the control. When the popup
        /// returns nothing, no control changes and the session entry stays in place.
        /// </summary>
        public Result OnFilterCodePopupClosed(params object[] info)
        {
            Result result = Result.Success;
            if (info != null && info.Length > 0)
            {

                var controlId = (string)this.VContext.Session[SessionPopupSource];
                this.VContext.Session.Remove(SessionPopupSource);
                this.SetControlValue(controlId, info[0].ToString());
                result = Page.AddCommand(new CmdSetFocus(controlId));

            }
            return result;
        }

        /// <summary>
        /// Takes the grid state returned by the project popup, copies the application number of the
        /// selected row into the control that opened it, then runs the project number change logic.
        /// Anything other than a GridState in the first slot is ignored, and Success is returned.
        /// </summary>
        public Result ProjectPopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                var controlId = (string) this.VContext.Session[SessionPopupSource];
                this.VContext.Session.Remove(SessionPopupSource);

                GridState dsResult = info[0] as GridState;
                if (dsResult != null)
                    if (dsResult.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow dr in dsResult.SelectedRows)
                        {
                            foreach (GridState.GridCell drc in dr.Cells)
                            {
                                // The match is on the column's binding path, not its position. The
                                // first matching cell in the first selected row wins and the
                                // method returns at once, so further selected rows are not read.
                                if (drc.Column.ID != null && drc.Column.Bind.CompareTo("ProjectApplication.ApplicationNumber") == 0)
                                {
                                    this.SetControlValue(controlId, drc.Value.ToString());
                                    return OnProjectNumberChange();
                                }
                            }
                        }

                    }

            }

            return Result.Success;
        }

        /// <summary>
        /// Validation path: checks the project number with messages enabled, so an unknown or
        /// expired number sets a validation message on ebProjNumber.
        /// </summary>
        public Result OnProjectNumberValidate()
        {
            Result result = Result.Success;

            result = CheckProjectNumber(true);

            return result;
        }


        /// <summary>
        /// Change path: child applets must validate first. Only then is the number checked with
        /// messages disabled, which still links the project and may switch the primary site.
        /// </summary>
        public Result OnProjectNumberChange()
        {
            Result result = Result.Success;

            result = ValidateChildApplets();
            if (result.IsSuccess)
                result = CheckProjectNumber(false);

            return result;
        }

        /// <summary>
        /// Resolves the project application number in ebProjNumber and applies it to the use
        /// application. A known, unexpired project replaces the associated project list with one
        /// link to it. Unless the project has an address, a parcel and a property all set, the
        /// first one set among address, parcel and property becomes the primary site and the other
        /// two are cleared. bValidate only controls whether unknown or expired numbers produce
        /// messages, and a blank number clears the associations.
        /// </summary>
        private Result CheckProjectNumber(bool bValidate)
        {
            Result result = Result.Success;
            var cdrUse = (IUseApplication)CompList.GetByID(m_CDRUSE);

            if (result.IsSuccess)
            {
                try
                {
                    Welririx.CDR.Project.IProjectApplication projAppl = (Welririx.CDR.Project.IProjectApplication)NewComponent("Welririx.CDR.Project.ProjectApplication", CurrentUser);

                    projAppl.ApplicationNumber = (string)GetControlValue("ebProjNumber");
                    // Null, empty and a single space all count as no number entered.
                    if (projAppl.ApplicationNumber != null
                       && projAppl.ApplicationNumber.Length > 0
                       && projAppl.ApplicationNumber.CompareTo(" ") != 0)
                    {
                        // If the entered application number does not exist in the database we do not want
                        // any data from the FindByKey to carry into the main use use record clear it.
                        Result ckResult = projAppl.CheckInDatabase();
                        // When CheckInDatabase reports this key-change code, nothing is loaded and
                        // the use application is left unchanged.
                        if (ckResult.Code != (long)Welririx.CDR.CDRResultCodes.CDR_ATTEMPT_TO_CHANGE_KEY_OF_EXSISTING_RECORD)
                        {
                            result = projAppl.LoadByID();
                            if (result.IsSuccess && result.Code != Result.NoDataFound.Code)
                            {
                                #region Check Project Exp date
                                // An expiry equal to the default DateTime date means no expiry is
                                // set. Otherwise a project counts as expired when its expiry date
                                // is today or earlier, because the comparison uses >= on dates
                                // only.
                                DateTime curDate = DateTime.Now;
                                DateTime dfltDate = DateTime.Parse("01/01/0001");
                                bool expiredAppl = false;
                                if (projAppl.ExpireDateTime.Date != dfltDate.Date)
                                {
                                    if (curDate.Date >= projAppl.ExpireDateTime.Date)
                                    {
                                        expiredAppl = true;
                                        // Outside validation an expired project is skipped without
                                        // a message: no link is made and the site does not change.
                                        if (bValidate)
                                        {
                                            string strExpiredCondition = "";
                                            //IsValid and Validate both need to localize this error message
                                            Result localizeResult = LoadLocalString(ref strExpiredCondition, "ExpiredProject");
                                            // Falls back to a fixed English text when no localized
                                            // string exists.
                                            if (localizeResult.IsNoDataFound)
                                            {
                                                strExpiredCondition = "Expired Project Application";
                                            }

                                            this.SetValidationMessage("ebProjNumber", strExpiredCondition);
                                            result = Result.NoDataFound;
                                        }
                                    }
                                }
                                #endregion Check Project Exp date
                                if (!expiredAppl)
                                {
                                    if (cdrUse != null)
                                    {
                                        // After this step the list holds only the new link, or
                                        // nothing if the link component could not be created.
                                        cdrUse.AssociatedProjectApplications.Clear();

                                        Welririx.CDR.Project.IProjectUseApplication projUseApp =
                                            (Welririx.CDR.Project.IProjectUseApplication)NewComponent("Welririx.CDR.Project.ProjectUseApplication");
                                        if (projUseApp != null)
                                        {
                                            projUseApp.ProjectApplication.ProjectApplicationKey = projAppl.ProjectApplicationKey;
                                            cdrUse.AssociatedProjectApplications.Add(projUseApp);
                                        }
                                    }

                                    // A project with address, parcel and property all set returns
                                    // here. The primary site and the associated location stay
                                    // untouched, and the final validation message update is
                                    // skipped.
                                    if ((projAppl.Address.AddressKey > 1) && (projAppl.Parcel.ParcelKey > 1) && (projAppl.Property.PropertyKey > 1))
                                    { 
                                        return result; 
                                    }


                                    // Priority is address, then parcel, then property. The first
                                    // key above 1 decides PrimarySite, which later feeds
                                    // PrimarySiteKey in OnParcelIDChanged.
                                    if (projAppl.Address.AddressKey > 1)
                                    {
                                        PrimarySite = "address";
                                        cdrUse.Address.AddressKey = projAppl.Address.AddressKey;
                                        result = cdrUse.Address.LoadByKey();
                                        // Only one site kind stays loaded: the other two are
                                        // cleared even if loading the address failed.
                                        cdrUse.Parcel.Clear();
                                        cdrUse.Property.Clear();
                                        if (result.IsSuccess)
                                        {
                                            result = FillLinkedLocation(ApplicationSiteOption.Address, projAppl.Address.AddressKey);
                                            if (result.IsSuccess)
                                            {
                                                result = LoadSitesGrids();
                                            }
                                        }

                                    }
                                    else if (projAppl.Parcel.ParcelKey > 1)
                                    {
                                        PrimarySite = "parcel";
                                        cdrUse.Parcel.ParcelKey = projAppl.Parcel.ParcelKey;
                                        result = cdrUse.Parcel.LoadByKey();
                                        cdrUse.Address.Clear();
                                        cdrUse.Property.Clear();
                                        if (result.IsSuccess)
                                        {
                                            result = FillLinkedLocation(ApplicationSiteOption.Parcel, projAppl.Parcel.ParcelKey);
                                            if (result.IsSuccess)
                                            {
                                                result = LoadSitesGrids();
                                            }
                                        }
                                    }
                                    else if (projAppl.Property.PropertyKey > 1)
                                    {
                                        PrimarySite = "property";
                                        cdrUse.Property.PropertyKey = projAppl.Property.PropertyKey;
                                        result = cdrUse.Property.LoadByKey();
                                        cdrUse.Address.Clear();
                                        cdrUse.Parcel.Clear();
                                        if (result.IsSuccess)
                                        {
                                            result = FillLinkedLocation(ApplicationSiteOption.Property, projAppl.Property.PropertyKey);
                                            if (result.IsSuccess)
                                            {
                                                result = LoadSitesGrids();
                                            }
                                        }
                                    }

                                }
                            }

                            else if (result.IsSuccess && result.Code == Result.NoDataFound.Code)
                            {
                                // The number was looked up but not found. Only validation reports
                                // this, and the use application keeps its previous project links.
                                if (bValidate)
                                {
                                    string strInvalidCondition = "";
                                    //IsValid and Validate both need to localize this error message
                                    Result localizeResult = LoadLocalString(ref strInvalidCondition, "InvalidProjectNo");
                                    if (localizeResult.IsNoDataFound)
                                    {
                                        strInvalidCondition = "Invalid Project Number";
                                    }
                                    this.SetValidationMessage(GetDecoratedName("ebProjNumber"),
                                       strInvalidCondition);
                                }
                            }
                        }
                    }
                    else
                    {
                        // An empty number removes any project link from the use application.
                        cdrUse.AssociatedProjectApplications.Clear();
                    }
                }
                catch (Exception e) { OpenErrorBox(e); }
            }

            // A failure above skips this step. On success, the pending validation message for
            // ebProjNumber is applied and its result is added in.
            if (result.IsSuccess)
                result += SetSingleControlValidationMessage(GetDecoratedName("ebProjNumber"));
            return result;
        }

        /// <summary>
        /// Builds page extensions for the use application's detail records that are shown in the
        /// start application and name a class, then swaps them into the uccDetailSwap control.
        /// Details are read in display order, and when none qualify nothing is swapped. A missing
        /// use application returns an error result.
        /// </summary>
        public Result AddAgencyDetailRecords()
        {
            Result res = Result.Success;
            AgencyPageExtensionColl pageExts = null;
            ArrayList agencyPgExtList = new ArrayList();
            ArrayList agencyCompList = new ArrayList();
            
            IUseApplication useAppl = (IUseApplication)CompList.GetByID(m_CDRUSE);
            if (useAppl != null)
            {
                bool detailExtFound = false;
                agencyCompList = new ArrayList();
                IApplicationDetailCollection appDetails;

                res = useAppl.ApplicationDetails.GetSortedListByDisplayOrder(out appDetails);
                if (res.IsSuccess && appDetails != null)
                {
                    foreach (IApplicationDetail appDetail in appDetails)
                    {
                        // A detail needs both the shown flag and a non-empty class name. Its class
                        // name and the detail itself are added at the same index of the two lists.
                        if (appDetail.ApplicationDetailType.IsShownInStartApplication && appDetail.ApplicationDetailType.ClassName.Length > 0)
                        {
                            agencyPgExtList.Add(appDetail.ApplicationDetailType.ClassName);
                            agencyCompList.Add(appDetail);
                            detailExtFound = true;
                        }
                    }

                    if (detailExtFound)
                    {
                        res = ServerApplication.GetPageExtensionCollection(agencyPgExtList, out pageExts);
                        if ((pageExts != null) && res.IsSuccess)
                        {
                            // match child component with its type component
                            int i = 0;
                            foreach (AgencyPageExtension pgExt in pageExts)
                            {
                                // Each extension gets the detail at the same position, so this
                                // relies on the returned collection keeping the order of the class
                                // names passed in.
                                pgExt.ParentComponent = (IComponent)agencyCompList[i++];
                            }

                            CmdSwapAgencyView swapCmd;
                            res += ServerControlUtils.SwapPageExtension(pageExts, VContext,
                                   GetDecoratedName("uccDetailSwap"), out swapCmd
                                );
                        }

                    }

                }
            }

            else
            {
                res = new Result(this, 4166003, ResultSeverity.Error,
                 "Use application missing from component list");
            }
            return res;

        }

        /// <summary>
        /// Brings the use application's detail records in line with the detail types that currently
        /// apply to its application type, then rebuilds the detail page extensions. A type applies
        /// when it is shown in the start application, has an initial or blank add-on process state,
        /// is effective, and either has no condition formula or its formula returns true for the
        /// use application. Missing types get new records and records of types that no longer apply
        /// are removed. Unless bFirstLoadedFromRuleSwp is set, the detail keys are also renumbered
        /// and the details tab refilled.
        /// </summary>
        public Result ReloadAgencyDetailRecords(bool bFirstLoadedFromRuleSwp)
        {
            Result res = Result.Success;
            object result = null;

            IUseApplication useAppl = (IUseApplication)CompList.GetByID(m_CDRUSE);
            if (useAppl != null)
            {
                AgencyPageExtensionColl pageExts = null;
                ArrayList agencyPgExtList = new ArrayList();
                ArrayList agencyCompList = new ArrayList();
                bool detailExtFound = false;

                IApplicationDetailTypeCollection curDetailTypeColl = (IApplicationDetailTypeCollection)NewComponent("Welririx.CDR.Use.ApplicationDetailTypeCollection");
                foreach (IApplicationDetailType appDetailType in useAppl.ApplicationType.ApplicationDetailTypes)
                {
                    if (appDetailType.IsShownInStartApplication)
                    {
                        if ((appDetailType.AddOnProcessState.IsInitialProcessState || appDetailType.AddOnProcessState.Code.Trim() == ""))
                        {
                            if (appDetailType.IsEffective)
                            {
                                // Handler keys of 1 or less mean no condition. Otherwise the
                                // formula handler is invoked with the use application, and only a
                                // boolean true return admits the type, so a null or non-boolean
                                // return leaves it out.
                                if (appDetailType.AddOnConditionFormula.HandlerKey > 1)
                                {
                                    bool bConditionMet = false;
                                    res = Welririx.Core.ServerApplication.InvokeSpecificEvent(appDetailType.AddOnConditionFormula.HandlerKey, CurrentUser.UserInfo, ref result, new object[] { useAppl });
                                    if (res.IsSuccess && result != null && result.GetType() == typeof(bool))
                                    {
                                        bConditionMet = (bool)result;
                                    }

                                    if (bConditionMet)
                                    {
                                        curDetailTypeColl.Add(appDetailType);
                                    }
                                }
                                else
                                {
                                    curDetailTypeColl.Add(appDetailType);
                                }

                            }
                        }
                    }
                }

                if (res.IsSuccess)
                {
                    foreach (IApplicationDetailType curAppDetailType in curDetailTypeColl)
                    {
                        // bFound stays true when no existing detail uses this type, which means a
                        // record must be created.
                        bool bFound = true;
                        foreach (IApplicationDetail appExistDetail in useAppl.ApplicationDetails)
                        {
                            if (appExistDetail.ApplicationDetailType.ApplicationDetailTypeKey == curAppDetailType.ApplicationDetailTypeKey)
                            {
                                bFound = false;
                                break;
                            }
                        }
                        if (bFound)
                        {
                            IApplicationDetail newAppDetail = (IApplicationDetail)NewComponent("Welririx.CDR.Use.ApplicationDetail");
                            if (newAppDetail != null)
                            {
                                newAppDetail.UseApplication = useAppl;
                                newAppDetail.ApplicationDetailType.ApplicationDetailTypeKey = curAppDetailType.ApplicationDetailTypeKey;
                                if (res.IsSuccess)
                                {
                                    res = useAppl.ApplicationDetails.Add(newAppDetail);
                                }
                                if (res.HasFailed)
                                {
                                    break;
                                }
                                detailExtFound = true;
                            }
                        }
                    }

                    // remove unused data keys and redo details key
                    if (res.IsSuccess)
                    {
                        if (!bFirstLoadedFromRuleSwp)
                        {
                            // Keys are renumbered from 2 upward in collection order; for example,
                            // three details get 2, 3 and 4. This gives every record, including
                            // those just added, a distinct key before the removal by key below.
                            int tmpKey = 1;
                            foreach (IApplicationDetail tmpAppDetail in useAppl.ApplicationDetails)
                            {
                                tmpKey++;
                                tmpAppDetail.ApplicationDetailKey = tmpKey;
                            }
                        }

                        // Keys to delete are gathered first and removed after the loop, so the
                        // collection is not changed while it is being enumerated.
                        ArrayList deleteArrayList = new ArrayList();
                        foreach (IApplicationDetail appDetail in useAppl.ApplicationDetails)
                        {
                            bool bFound = true;
                            foreach (IApplicationDetailType appDetailType in curDetailTypeColl)
                            {
                                if (appDetail.ApplicationDetailType.ApplicationDetailTypeKey == appDetailType.ApplicationDetailTypeKey)
                                {
                                    bFound = false;
                                    break;
                                }
                            }
                            if (bFound)
                            {
                                detailExtFound = true;
                                deleteArrayList.Add(appDetail.ApplicationDetailKey);
                            }
                        }
                        foreach (object delAppDetailKey in deleteArrayList)
                        {
                            // Only integer keys are removed, and RemoveByKey takes the cast int.
                            if (delAppDetailKey is Int32)
                            {
                                int tmpDelKey = Converter.CastToInt(delAppDetailKey);
                                useAppl.ApplicationDetails.RemoveByKey(tmpDelKey);
                            }
                        }

                        // The page extensions are rebuilt only when a record was added or marked
                        // for removal, or on the first load from the rule swap.
                        if (detailExtFound || bFirstLoadedFromRuleSwp)
                        {
                            //tab is not set up automaticlly so we need to manually call FillTab
                            if (!bFirstLoadedFromRuleSwp)
                            {
                                res = FillTab(GetDecoratedName("tpApplInfo"), "tpgApplDetails",
                                      this.PagePath + "/StartUseDetailsTab.ascx");
                            }

                            // Same pairing as AddAgencyDetailRecords, over the updated details in
                            // display order: the extension at index i is bound to the detail at
                            // index i.
                            agencyCompList = new ArrayList();
                            IApplicationDetailCollection appDetails;
                            res = useAppl.ApplicationDetails.GetSortedListByDisplayOrder(out appDetails);
                            if (res.IsSuccess && appDetails != null)
                            {
                                foreach (IApplicationDetail appDetail in appDetails)
                                {
                                    if (appDetail.ApplicationDetailType.IsShownInStartApplication && appDetail.ApplicationDetailType.ClassName.Length > 0)
                                    {
                                        agencyPgExtList.Add(appDetail.ApplicationDetailType.ClassName);
                                        agencyCompList.Add(appDetail);
                                        detailExtFound = true;
                                    }
                                }

                                if (detailExtFound)
                                {
                                    res = ServerApplication.GetPageExtensionCollection(agencyPgExtList, out pageExts);
                                    if ((pageExts != null) && res.IsSuccess)
                                    {
                                        // match child component with its type component
                                        int i = 0;
                                        foreach (AgencyPageExtension pgExt in pageExts)
                                        {
                                            pgExt.ParentComponent = (IComponent)agencyCompList[i++];
                                        }

                                        CmdSwapAgencyView swapCmd;
                                        res += ServerControlUtils.SwapPageExtension(pageExts, VContext,
                                               GetDecoratedName("uccDetailSwap"), out swapCmd
                                            );
                                    }

                                }


                            }

                        }

                    }

                }
            }
            else
            {
                res = new Result(this, CDRResultCodes.CDR_INTERNAL_APPLET_ERROR, ResultSeverity.Error, "Use application missing from component list");
            }
            return res;
        }

        /// <summary>
        /// Handler for Copy Info hyper link
        /// </summary>
        /// <returns></returns>
        public Result OnCopyInfo()
        {
            Result result = Result.Success;
            // Only a plan count above zero opens the popup; otherwise the method returns Success
            // without doing anything.
            int intNumOfPlans = Converter.CastToInt(GetControlValueContaining("NoOfPlanEditBox"));

            if (intNumOfPlans > 0)
            {
                // Opens the plan copy page as a 780 by 431 modal window. On success the page is
                // registered, the shared plan copy component is cleared for fresh input and
                // EditPlanCopyPage is flagged in state.
                result += OpenModalWindow(this.PagePath + "/" + m_PLANCOPY_POPUPPAGE, 780, 431, WINDOW_TITLE);
                if (result.IsSuccess)
                {
                    AddCurrentPage(m_PLANCOPY_POPUPPAGE);
                    IPlanCopy planCopy = (IPlanCopy)
                                 CompList.GetByID(m_COMPID_PLANCOPY);
                    if (planCopy != null)
                    {
                        result += planCopy.Clear();
                    }
                    SaveStateValue("EditPlanCopyPage", true);
                }
            }


            return result;
        }

        /// <summary>
        /// Resizes the plan copy collection to the use application's NumberOfPlans. Excess copies
        /// are removed from the end, missing ones are added with following copy numbers and Created
        /// status, and the plan copy template link is then enabled. A target equal to
        /// NullDefault.IntDefault empties the collection and disables the link instead.
        /// </summary>
        public Result OnChangeNumberOfPlanCopies()
        {
            Result result = Result.Success;

            IPlanCopyCollection planCopyColl = (IPlanCopyCollection)
                 CompList.GetByID(m_COMPID_PLANCOPIES); //Storing all the changes in Plan components.
            if (planCopyColl != null)
            {
                IUseApplication useAppl = (IUseApplication)CompList.GetByID(m_CDRUSE);

                if (useAppl != null)
                {
                    //Get new copies to create record for from number of copies entered on form.
                    int intToBeNumOfPlans = useAppl.NumberOfPlans;
                    int intCurNumOfPlans = NullDefault.IntDefault;
                    intCurNumOfPlans = planCopyColl.Count;
                    if (intToBeNumOfPlans >= 0)
                    {
                        //Clear out all the plan copies that already exsit in memory
                        if (intToBeNumOfPlans == NullDefault.IntDefault)
                        {
                            result += planCopyColl.Clear();
                            if (result.IsSuccess)
                            {
                                result += DisableHyperLink( GetDecoratedName(strPlanCopyTemplateId));
                            }
                        }
                        else if (intCurNumOfPlans > intToBeNumOfPlans) //Existing plan copies exceeds newly entered number of copies, terminate the excess
                        {
                            // Removing from the highest index down keeps the lower indices valid;
                            // for example, cutting 5 copies to 3 removes indices 4 and then 3.
                            for (int i = intCurNumOfPlans - 1; i >= intToBeNumOfPlans; i--)
                            {
                                result += planCopyColl.Remove(planCopyColl[i]);
                                if (result.HasFailed)
                                {
                                    break;
                                }
                            }
                            if (result.IsSuccess)
                            {
                                result += EnableHyperLink(GetDecoratedName(strPlanCopyTemplateId));
                            }
                        }
                        else //Newly entered copies number exceeds the number of copies records in memory
                        {
                            // New copy numbers continue after the current count.
                            int intCopyNumber = NullDefault.IntDefault;
                            if (intCurNumOfPlans != NullDefault.IntDefault)
                            {
                                intCopyNumber = intCurNumOfPlans;
                            }
                            else
                            {
                                intCopyNumber = 0;
                            }
                            // The target count is decremented instead of the current count being
                            // incremented, so exactly target minus current copies are added. With
                            // 2 existing and 5 wanted, copies 3, 4 and 5 are created.
                            while (intToBeNumOfPlans > intCurNumOfPlans)
                            {
                                IPlanCopy newPlanCopy = (IPlanCopy)
                                    ServerApplication.NewComponent("Welririx.CDR.PlanCopy", null, this.CurrentUser);
                                intCopyNumber++;
                                newPlanCopy.CommonPlanCopy.CopyNumber = intCopyNumber;
                                newPlanCopy.CommonPlanCopy.CopyStatus = CopyStatus.Created;
                                newPlanCopy.CommonPlanCopy.CommonPlanCopyKey = 0;
                                newPlanCopy.CommonPlanCopy.CopyStatusDateTime = DateTime.Now;
                                result += planCopyColl.Add(newPlanCopy);
                                // A failed add stops the loop, keeps the copies added so far and
                                // skips enabling the link.
                                if (result.HasFailed)
                                {
                                    break;
                                }
                                intToBeNumOfPlans--;
                            }

                            if (result.IsSuccess)
                            {
                                result += EnableHyperLink(GetDecoratedName(strPlanCopyTemplateId));
                            }
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Handler for 'Close' of Plan Copy Edit
        /// </summary>
        /// <returns></returns>
        public Result OnClosePlanCopy()
        {
            Result result = Result.Success;

            result += CloseWindow();
            return result;
        }
        
	}
}
