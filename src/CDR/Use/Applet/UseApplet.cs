/*
 * Server-side handlers for a use-application screen, most of which fetch the current
 * IUseApplication from the applet's component list by the m_CDRUSE id, change it or the page, and
 * return a Result. Popups come in pairs: an opener calls CallChildApplet with a child applet name,
 * an argument array and, when data comes back, an EventDelegate naming the matching Closed method,
 * which reads a GridState from its first argument. UseApplicationsPopup and OnEstimationPopup pass
 * the id of the calling control to their close handlers through the session entry named by
 * SessionPopupSource. The estimation and property-ID handlers share page state through
 * SaveStateValue and GetStateValue keys such as EstimationKey, EstimationName and ValuationCopied.
 * The map-drawer handlers add or remove associated sites keyed by address, parcel, property or
 * asset.
 */
namespace Welririx.CDR.Use
{
    #region Using Directives
    using System;
    using System.Collections;
    using System.Xml;
    using System.Web;
    using System.Web.UI.WebControls;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.Core.Subs;
    using Welririx.CDR;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Events;
    using Welririx.UI.Web.Controls;
    using Welririx.AssetManagement;
    using Welririx.Address;
    using Welririx.UI.Web.DetailPages;
    using Welririx.CDRResidentCmn;
    using Welririx.CDR.BZCommon;
    #endregion

    public partial class UseApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        /// <summary>
        /// User selected sites from a Map
        /// </summary>
        /// <param name="complist">Complist</param>
        /// <returns>Result</returns>
        /// CHG0061774
        [ServerMethod]
        public Result OnSelectFromMapDrawer(ComponentList complist)
        {
            // retVal is never reassigned in this method, so it returns Success; outcomes for each
            // item are reported through OnAssocPopupClosed and message boxes instead.
            Result retVal = Result.Success;
            IUseApplication useApplication = (IUseApplication)CompList.GetByID(m_CDRUSE);

            // The component list is walked as a dictionary and only each entry's Value is used;
            // the cast throws InvalidCastException if the returned enumerator is not an
            // IDictionaryEnumerator.
            IDictionaryEnumerator dictEnumerator = (IDictionaryEnumerator)complist.GetEnumerator();
            if (dictEnumerator != null)
            {
                while (dictEnumerator.MoveNext())
                {
                    // A new one-element argument array and a new IAssociatedProperty are built for
                    // each entry, so each map feature reaches OnAssocPopupClosed in its own call.
                    Object[] objArray = new Object[1];
                    IComponent retSecEntity = dictEnumerator.Value as IComponent;
                    IAssociatedProperty assocProp = NewComponent<IAssociatedProperty>();

                    if (retSecEntity != null)
                    {
                        // The type tests run in a fixed order: address, parcel, property, then
                        // asset. The asset branch is taken only when HasAsset is true. If no
                        // branch matches, assocProp keeps its default Type and keys and is still
                        // passed on.
                        if (retSecEntity is Welririx.Property.IAddress)
                        {
                            // Only the key is copied onto the association, into the field that
                            // matches the Type set next. OnRemoveFromMapDrawer switches on the
                            // same Type to decide which key field to compare.
                            assocProp.Address.AddressKey = ((Welririx.Property.IAddress)retSecEntity).AddressKey;
                            assocProp.Type = ApplicationSiteOption.Address;
                        }
                        else if (retSecEntity is Welririx.Property.IParcel)
                        {
                            assocProp.Parcel.ParcelKey = ((Welririx.Property.IParcel)retSecEntity).ParcelKey;
                            assocProp.Type = ApplicationSiteOption.Parcel;
                        }
                        else if (retSecEntity is Welririx.Property.IPropertyInformation)
                        {
                            assocProp.Property.PropertyKey = ((Welririx.Property.IPropertyInformation)retSecEntity).PropertyKey;
                            assocProp.Type = ApplicationSiteOption.Property;
                        }
                        else if (retSecEntity is IBaseAsset && HasAsset)
                        {
                            assocProp.Asset.AssetKey = ((IBaseAsset)retSecEntity).AssetKey;
                            assocProp.Type = ApplicationSiteOption.Asset;
                        }
                        objArray[0] = assocProp;
                        // A drawer selection of three sites therefore makes three separate
                        // OnAssocPopupClosed calls, each with the association as its only
                        // argument.
                        OnAssocPopupClosed(objArray);
                    }
                    else
                    {
                        // An entry whose value is not an IComponent only shows this message, and
                        // the loop goes on to the next entry.
                        OpenMessageBox("Unable to get Component from the CompList.");
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// User removed sites from a Map
        /// </summary>
        /// <param name="complist">Complist</param>
        /// <returns>Result</returns>
        /// CHG0061774
        [ServerMethod]
        public Result OnRemoveFromMapDrawer(ComponentList complist)
        {
            // With an empty list this returns Success. Otherwise it returns the Result of the last
            // RefreshAssocPropGrid call, which runs once per entry.
            Result retVal = Result.Success;
            IUseApplication useApplication = (IUseApplication)CompList.GetByID(m_CDRUSE);
            IDictionaryEnumerator complistEnumerator = (IDictionaryEnumerator)complist.GetEnumerator();
            // Matches are gathered into this separate collection and removed afterwards, so
            // AssociatedProperties is not changed while the foreach below is enumerating it.
            IAssociatedPropertyCollection assocPropColToRemove = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.Use.AssociatedPropertyCollection");
            if (complistEnumerator != null)
            {
                while (complistEnumerator.MoveNext())
                {
                    IComponent retSecEntity = complistEnumerator.Value as IComponent;

                    if (retSecEntity != null)
                    {
                        // Each current association is compared with the feature. It matches only
                        // when the feature's runtime type fits the association's Type and the keys
                        // are equal, so an address key never matches a parcel that has the same
                        // number.
                        foreach (IAssociatedProperty assocProp in useApplication.AssociatedProperties)
                        {
                            switch (assocProp.Type)
                            {
                                case ApplicationSiteOption.Address:
                                    if (retSecEntity is Welririx.Property.IAddress &&
                                        assocProp.Address.AddressKey == ((Welririx.Property.IAddress)retSecEntity).AddressKey)
                                    {
                                        assocPropColToRemove.Add(assocProp);
                                    }
                                    break;
                                case ApplicationSiteOption.Parcel:
                                    if (retSecEntity is Welririx.Property.IParcel &&
                                        assocProp.Parcel.ParcelKey == ((Welririx.Property.IParcel)retSecEntity).ParcelKey)
                                    {
                                        assocPropColToRemove.Add(assocProp);
                                    }
                                    break;
                                case ApplicationSiteOption.Property:
                                    if (retSecEntity is Welririx.Property.IPropertyInformation &&
                                        assocProp.Property.PropertyKey == ((Welririx.Property.IPropertyInformation)retSecEntity).PropertyKey)
                                    {
                                        assocPropColToRemove.Add(assocProp);
                                    }
                                    break;
                                case ApplicationSiteOption.Asset:
                                    if (retSecEntity is IBaseAsset &&
                                        assocProp.Asset.AssetKey == ((IBaseAsset)retSecEntity).AssetKey)
                                    {
                                        assocPropColToRemove.Add(assocProp);
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox("Unable to get UseApplication from the CompList.");
                    }
                    // The pending collection is created once, before the loop, so this pass
                    // removes the matches found for this entry and for every earlier one.
                    foreach (IAssociatedProperty assocProp in assocPropColToRemove)
                    {
                        useApplication.AssociatedProperties.Remove(assocProp);
                    }

                    // The grid is refreshed after every entry, and each refresh overwrites retVal.
                    retVal = this.RefreshAssocPropGrid();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Procedure to load the ApplicationType Popup
        /// </summary>
        [ServerMethod]
        public void APTypePopupSearch()
        {
            //CHG0061774 - starts
            IUseApplication useApplication = (IUseApplication)CompList.GetByID(m_CDRUSE);
            // With no application in the component list, no popup opens and nothing is reported,
            // because the method returns void.
            if (useApplication != null)
            {
                // The child receives true, this path string and the current type value, in that
                // order; the user's choice comes back through APTypePopupClosed.
                String path = "/Application/Start Application/Start Application";
                CallChildApplet("Welririx.CDR.Use.UseApplTypePopupApplet", new EventDelegate(APTypePopupClosed),
                                    new object[] { true, path, useApplication.ApplicationType.ApplicationType });
            }
            //CHG0061774 - ends
        }

        /// <summary>
        /// Procedure to set the ApplicationType value after closing the popup
        /// </summary>
        /// <param name="val"></param>
        /// <returns>Result</returns>
        [ServerMethod]
        public Result APTypePopupClosed(params object[] val)
        {
            Result retVal = Result.Success;
            // ValidationType is set before any check, so it stays TypeChange even when the method
            // returns early or fails.
            ValidationType = "TypeChange";
            try
            {
                IUseApplication useApplication = (IUseApplication)CompList.GetByID(m_CDRUSE);
                // A null argument array, or a missing application, skips everything and returns
                // Success.
                if (useApplication != null && val != null)
                {
                    // An empty argument array means no selection came back, so the type is taken
                    // from whatever the APTypeEditBox control currently holds.
                    if (val.Length > 0)
                    {
                        // If the first argument is not a GridState, this direct cast throws
                        // InvalidCastException, and the catch below turns it into a Severe Result.
                        GridState gridData = (GridState)val[0];
                        if (gridData != null && gridData.SelectedRows.Count > 0)
                        {
                            // Only the first selected row is used. Its cell bound to
                            // ApplicationType.ApplicationType supplies the new type string.
                            useApplication.ApplicationType.ApplicationType = (String)gridData.SelectedRows[0].Cells["ApplicationType.ApplicationType"].Value;
                            // When validation fails, the new type stays assigned on the
                            // application but APTypeChanged is skipped, and the Result points at
                            // the APTypeEditBox control.
                            if (!ValidatePageControls())
                            {
                                retVal = SetSingleControlValidationMessage(GetDecoratedName("APTypeEditBox"));
                                return retVal;
                            }
                            //Application Type is changed
                            retVal += APTypeChanged(useApplication);
                        }
                    }
                    else
                    {
                        useApplication.ApplicationType.ApplicationType = (String)GetControlValue(GetDecoratedName("APTypeEditBox"));
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including a bad cast of the popup data, becomes a Severe Result
                // with DEF_FAILURE instead of propagating to the caller.
                retVal = new Result(DataSpecs.DEF_FAILURE, ResultSeverity.Severe, e);
            }
            return retVal;
        }

        #region OpenPopup - Use Application
        /// <summary>
        /// Procedure to load the Use Application popup
        /// </summary>
        /// <returns></returns>
        [ServerMethod]
        public Result UseApplicationsPopup()
        {
            Result retVal = Result.Success;
            object[] param = { true };

            // The id of the control that raised the event is stored in session under
            // SessionPopupSource; PopupClosed reads it and removes it to learn which control to
            // fill.
            this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
            retVal = CallChildApplet("Welririx.CDR.Use.UseApplicationsPopupApplet", new EventDelegate(this.PopupClosed), param);

            return retVal;
        }

        /// <summary>
        /// Procedure to set the Use Application value after closing the popup
        /// </summary>
        /// <param name="info"></param>
        /// <returns>Result</returns>
        [ServerMethod]
        public Result PopupClosed(params object[] info)
        {
            // If the first argument is not a GridState, the session entry is left in place and
            // Success is returned.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                String controlName = (String)this.VContext.Session[this.SessionPopupSource];
                // The entry is removed as soon as it is read, so a later close handler that uses
                // SessionPopupSource does not find this control id.
                this.VContext.Session.Remove(this.SessionPopupSource);

                GridState gridData = info[0] as GridState;
                if (gridData != null)
                {
                    if (gridData.SelectedRows.Count > 0)
                    {
                        //Process Selected Value
                        foreach (GridState.GridRow row in gridData.SelectedRows)
                        {
                            //iterate the row cell
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                // A row's cells are scanned for the column bound to
                                // UseApplication.UseApplicationKey. The break after the match
                                // stops scanning that row, and the outer loop moves to the next
                                // selected row.
                                if ((cell.Column.ID != null) && (cell.Column.Bind.CompareTo("UseApplication.UseApplicationKey") == 0))
                                {
                                    // int.Parse throws FormatException on non-numeric cell text,
                                    // and nothing here catches it.
                                    int useApplicationKey = int.Parse((cell.Value).ToString());
                                    if (useApplicationKey > DataSpecs.DEF_PK_VALUE)
                                    {
                                        // Retrieve the selected query row information.
                                        IUseApplication useApplication = (IUseApplication)CompList.GetByID(m_CDRUSE);
                                        if (useApplication == null)
                                            break;
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    // Whatever the row scan found, the control is set to SelectedKey converted to
                    // a string; a GridState with no selected rows still reaches this call.
                    return SetControlValue(controlName, Converter.CastToString(gridData.SelectedKey));
                }
            }

            return Result.Success;
        }
        #endregion

        #region Application-Application Status Checker
        /// <summary>
        /// Procedure to open Application Status popup (by world application)
        /// </summary>
        /// <returns>Result</returns>
        [ServerMethod]
        public Result OnCheckApplicationStatus()
        {
            Result retVal = Result.Success;
            IUseApplication useApplication = (IUseApplication)CompList.GetByID(m_CDRUSE);
            // The status popup opens only when the application's key is above DEF_PK_VALUE;
            // otherwise Success is returned and nothing opens. No close delegate is passed, so
            // nothing is handled on return.
            if (useApplication != null && useApplication.UseApplicationKey > DataSpecs.DEF_PK_VALUE)
            {
                retVal = CallChildApplet("Welririx.CDR.Use.UseCheckApplicationStatusApplet", null, new object[] { true, useApplication.UseApplicationKey });
            }
            return retVal;
        }
        #endregion

        #region Execute Start/New Application
        //CHG05009249 - CHG05009248 - START
        /// <summary>
        /// Procedure to Start a new Use Application
        /// </summary>
        /// <returns></returns>
        [ServerMethod]
        public Result NewApp()
        {
            Result retVal = Result.Success;

            // Outside popup mode, OnHomeClick runs first. A new UseApplet is then opened as a
            // child with the same popup flag.
            if (!IsPopup)
            {
                OnHomeClick();
            }
            retVal = CallChildApplet("Welririx.CDR.Use.UseApplet", null, new object[] { IsPopup });
            return retVal;
        }
        //CHG05009249 - CHG05009248 - END
        #endregion

        #region Show Application Viewer
        /// <summary>
        /// Method to Show the Use Application Viewer window
        /// </summary>
        /// <returns></returns>
        [ServerMethod]
        public Result OnApplicationInfoViewer()
        {
            Result retVal = Result.Success;
            IUseApplication useApplication = (IUseApplication)(CompList.GetByID(m_CDRUSE));
            // This uses the same key guard as OnCheckApplicationStatus, and the viewer receives
            // only the key.
            if (useApplication != null && useApplication.UseApplicationKey > DataSpecs.DEF_PK_VALUE)
            {
                retVal = CallChildApplet("Welririx.CDR.Use.UseApplicationViewerApplet", null, new object[] { useApplication.UseApplicationKey });
            }
            return retVal;
        }
        #endregion

        #region Call to Pay Fee
        /// <summary>
        /// Method to call Pay Fee function
        /// </summary>
        /// <returns></returns>
        [ServerMethod]
        public Result PayFee()
        {
            Result retVal = Result.Success;
            IUseApplication useApplication = (IUseApplication)(CompList.GetByID(m_CDRUSE));
            if (useApplication != null && useApplication.UseApplicationKey > DataSpecs.DEF_PK_VALUE)
            {
                // The child fee applet receives only the key, and its Result is returned
                // unchanged.
                retVal = CallChildApplet("Welririx.CDR.Use.UseFeePayApplet", null, new object[] { useApplication.UseApplicationKey });
            }
            return retVal;
        }
        #endregion

        #region CHG0029262 - COPY INFO BUTTON
        /// <summary>
        ///  CHG0029262 - COPY INFO BUTTON
        /// </summary>
        /// <returns></returns>
        [ServerMethod]
        public Result NewAppSameInfo()
        {
            Result retVal = Result.Success;

            //CHG0067522.1 - Start
            IUseApplication useApplication = (IUseApplication)(CompList.GetByID(m_CDRUSE));
            // The application is reloaded by key first. Copying goes ahead only when that load
            // succeeds and finds data; otherwise the load's Result is returned.
            if (useApplication != null && useApplication.UseApplicationKey > DataSpecs.DEF_PK_VALUE)
            {
                retVal = useApplication.LoadByKey();
                if (retVal.IsSuccess && !retVal.IsNoDataFound)
                {
                    // The (int) unboxing cast requires the EstimationKey state to hold a boxed
                    // int.
                    int jEstKey = (int)GetStateValue("EstimationKey");
                    IApplicationDetailCollection copiedApplDetails = (IApplicationDetailCollection)GetStateValue("DetailCollection");
                    // When the state or component list has no collection, a new one is created in
                    // its place, so the child is not passed a null detail or copy collection from
                    // state.
                    if (copiedApplDetails == null)
                    {
                        copiedApplDetails = (IApplicationDetailCollection)NewComponent("Welririx.CDR.Use.ApplicationDetailCollection", CurrentUser.UserInfo);
                    }
                    IPlanCopyCollection copyApplCol = (IPlanCopyCollection)CompList.GetByID(m_COMPID_PLANCOPIES);
                    if (copyApplCol == null)
                    {
                        copyApplCol = (IPlanCopyCollection)NewComponent("Welririx.CDR.PlanCopyCollection");
                    }
                    CopyEnhancedCompDetails copyDetailCoreUtil = new CopyEnhancedCompDetails(this);
                    // The reloaded application's details are copied into copiedApplDetails. This
                    // Result is overwritten by the CallChildApplet Result, so the new UseApplet
                    // opens whatever the copy returned.
                    retVal = copyDetailCoreUtil.CopyStartDetails<IApplicationDetailTypeCollection>(copiedApplDetails, useApplication.ApplicationDetails, true);

                    // The child UseApplet receives, in order: the popup flag, the application, the
                    // copied details, the estimation key and the plan copies. The child must read
                    // its arguments in this same order.
                    retVal = CallChildApplet("Welririx.CDR.Use.UseApplet", null, new object[] { this.IsPopup, useApplication, copiedApplDetails, jEstKey, copyApplCol });
                }
            }
            //CHG0067522.1 - End

            return retVal;
        }
        #endregion

        #region Estimation
        /// <summary>
        /// Procedure to invoke Estimation popup
        /// </summary>
        /// <returns>Result</returns>
        [ServerMethod]
        public Result OnEstimationPopup()
        {
            Result retVal = Result.Success;
            // param[1] stays null when no application is loaded. Otherwise it carries the current
            // application type key.
            object[] param = { true, null };
            IUseApplication useApplication = (IUseApplication)(CompList.GetByID(m_CDRUSE));
            if (useApplication != null)
            {
                param[1] = useApplication.ApplicationType.ApplicationTypeKey;
            }
            // As in UseApplicationsPopup, the source control id goes into session.
            // EstimationPopupClosed uses it both as a guard and as the control that receives the
            // chosen name.
            this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
            retVal = CallChildApplet("Welririx.CDR.Use.UseEstimatedValuationPopupApplet", new EventDelegate(this.EstimationPopupClosed), param);

            return retVal;
        }

        /// <summary>
        /// Procedure to work upon return from Estimation Popup, Estimation Copied
        /// </summary>
        /// <param name="info"></param>
        /// <returns>Result</returns>
        [ServerMethod]
        public Result EstimationPopupClosed(params object[] info)
        {
            // All grid processing requires the session entry. Without it the grid data is ignored,
            // but the entry removal and OnEstimationChange below still run.
            if (info != null && info.Length > 0 && info[0] is GridState && this.VContext.Session[this.SessionPopupSource] != null)
            {
                String controlName = (String)this.VContext.Session[this.SessionPopupSource];

                GridState gridData = info[0] as GridState;
                if (gridData != null)
                {
                    if (gridData.SelectedRows.Count > 0)
                    {
                        //Process Selected Value
                        foreach (GridState.GridRow row in gridData.SelectedRows)
                        {
                            //iterate the row cell
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (cell.Column.ID != null)
                                {
                                    // The key cell saves EstimationKey and copies the valuation
                                    // onto the application; the name cell writes the name into the
                                    // source control. Unlike PopupClosed, there is no break here,
                                    // so every cell of every selected row is handled in grid
                                    // order.
                                    if (cell.Column.Bind.CompareTo("EstimatedValuation.EstimatedValuationKey") == 0)
                                    {
                                        //Set the Estimated Valuation Key in the state
                                        int estimatedValuationKey = int.Parse((cell.Value).ToString());
                                        //load Estimatated Valuation pertaining to the Estimation Key
                                        this.SaveStateValue("EstimationKey", estimatedValuationKey);
                                        // A key at or below DEF_PK_VALUE is still saved to state,
                                        // but nothing is loaded and ValuationCopied is left
                                        // unchanged.
                                        if (estimatedValuationKey > DataSpecs.DEF_PK_VALUE)
                                        {
                                            //CHG0067522 - Start
                                            IUseApplication useApplication = (IUseApplication)(CompList.GetByID(m_CDRUSE));
                                            //Initialize and LOAD EstimatedValuation
                                            IEstimatedValuation estimatedValuation = (IEstimatedValuation)ServerApplication.NewComponent("Welririx.CDR.Use.EstimatedValuation", null, CurrentUser);
                                            if (estimatedValuation != null)
                                            {
                                                // The valuation is loaded by the chosen key, and its
                                                // details are copied straight onto the current
                                                // application.
                                                estimatedValuation.EstimatedValuationKey = estimatedValuationKey;
                                                estimatedValuation.LoadByKey();
                                                estimatedValuation.CopyEstimatedValuationDetails(useApplication);
                                                // ValuationCopied becomes true after the copy;
                                                // OnEstimationChange sets it back to false when a
                                                // typed name matches no stored valuation.
                                                SaveStateValue("ValuationCopied", true);
                                            }
                                            //CHG0067522 - End
                                        }
                                    }
                                    //Set the Estimatation value
                                    else if (cell.Column.Bind.CompareTo("EstimatedValuation.Name") == 0)
                                    {
                                        // The source control takes the selected name as text; this
                                        // control is the one OnEstimationChange later reads
                                        // through ebEstimateName.
                                        SetControlValue(controlName, (cell.Value).ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The entry is removed before OnEstimationChange runs, so that method's guard sees no
            // source control and runs its name check.
            VContext.Session.Remove(this.SessionPopupSource);
            return OnEstimationChange();
        }

        /// <summary>
        /// Procedure to manipulate Property field based upon changes in Estimation Name field
        /// </summary>
        /// <returns>Result</returns>
        [ServerMethod]
        public Result OnEstimationChange()
        {
            Result retVal = Result.Success;

            // The name check is skipped while the session still names an ebEstimateName control as
            // the popup source. Once EstimationPopupClosed removes that entry, the check runs.
            if (this.VContext.Session[this.SessionPopupSource] == null
                || !this.VContext.Session[this.SessionPopupSource].ToString().Contains("ebEstimateName"))
            {
                // ToString here requires EstimationName to have been saved to state. Work
                // continues only when the typed name differs from that saved name, using a
                // case-sensitive comparison.
                string priorEstName = GetStateValue("EstimationName").ToString();
                string estName = GetControlValueContaining("ebEstimateName").ToString();
                // For example, a saved "Main St" and a typed "Main St" skip everything. A typed
                // "main st" passes this check, and the loop below compares names ignoring case.
                if (estName.CompareTo(priorEstName) != 0)
                {
                    IEstimatedValuationCollection estValCol = (IEstimatedValuationCollection)ServerApplication.NewComponent("Welririx.CDR.Use.EstimatedValuationCollection", null, CurrentUser);

                    if (estValCol != null)
                    {
                        bool foundMatch = false;
                        IUseApplication useApplication = (IUseApplication)(CompList.GetByID(m_CDRUSE));
                        //Have to reset the Detail Collection because the control actions for setting a new Estimated Valuation have just been executed.
                        useApplication.ClearEstimatedValuation();


                        // The collection is loaded with a single filter, EstimatedValuation.Name
                        // equal to the typed text. The loop then compares upper-cased names, and
                        // the first match ends the loop.
                        DBOperativeCollection operativeCollection = new DBOperativeCollection();
                        operativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "EstimatedValuation.Name", ComparisonOperator.EqualTo, estName));
                        estValCol.Load(operativeCollection);

                        foreach (IEstimatedValuation enumEstimatedValuation in estValCol)
                        {
                            //now check each row in the collection returned to see if name matches
                            if (enumEstimatedValuation.Name.ToUpper().CompareTo(estName.ToUpper()) == 0)
                            {
                                // On a match, the state takes the stored key and the stored
                                // spelling of the name, and the valuation's details are copied
                                // onto the application.
                                this.SaveStateValue("EstimationKey", enumEstimatedValuation.EstimatedValuationKey);
                                this.SaveStateValue("EstimationName", enumEstimatedValuation.Name);
                                enumEstimatedValuation.CopyEstimatedValuationDetails(useApplication);
                                this.SaveStateValue("ValuationCopied", true);
                                foundMatch = true;
                                break;
                            }
                        }

                        // With no match, the application loses its estimate details and name, and
                        // EstimationName takes the typed text. Retyping the same text therefore
                        // fails the comparison above and does nothing.
                        if (!foundMatch)
                        {
                            //This Estimated Valuation is new
                            useApplication.ClearEstimatedValuation();
                            //clear the application name
                            useApplication.ApplicationName = "";
                            //remove the estimation key from the state
                            this.SaveStateValue("EstimationKey", 1);
                            //save current estimation name
                            this.SaveStateValue("EstimationName", estName);
                            // ValuationCopied false records that the current details did not come
                            // from a stored valuation.
                            SaveStateValue("ValuationCopied", false);

                            //set the error message
                            if (estName.Length > 0 && estName.CompareTo(" ") != 0)
                            {
                                string errorMsg = "";
                                Result msgRes = LoadLocalString(ref errorMsg, "InvldJobEstName");
                                if (msgRes.IsNoDataFound)
                                    errorMsg = "Invalid Job Estimation Name";
                                SetValidationMessage(GetDecoratedName("ebEstimateName"), errorMsg);
                            }
                        }
                    }
                }
            }

            return retVal;
        }
        #endregion

        #region Property Grid
        /// <summary>
        /// Grid Property Add 
        /// </summary>
        /// <returns>Result</returns>
        [ServerMethod]
        public Result OnPropertyAdd()
        {
            Result retVal = Result.Success;

            IUseApplication useApplication = (IUseApplication)(CompList.GetByID(m_CDRUSE));
            if (useApplication != null)
            {
                // The grid is located by a partial control id and cast to GridState. Only rows
                // added since the last round trip are processed.
                GridState gridState = (GridState)GetControlValueContaining("gPropertiesGrid");
                if (gridState != null)
                {
                    foreach (GridState.GridRow row in gridState.AddedRows)
                    {
                        IApplicationProperty appProp = null;
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            // In each added row only the gcPropertyID cell is used. A new
                            // ApplicationProperty is loaded by that ID and appended to the
                            // application's properties, the grid is refreshed, and the break moves
                            // on to the next row.
                            if (cell.Column.ID == "gcPropertyID")
                            {
                                IApplicationPropertyCollection colAppProp = useApplication.Application.ApplicationProperties;
                                appProp = (IApplicationProperty)NewComponent("Welririx.CDR.ApplicationProperty");
                                appProp.Property.PropertyID = ((cell.Value).ToString());
                                appProp.Property.LoadByID();
                                colAppProp.Add(appProp);
                                gridState.Refresh(true);
                                break;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Grid Property On Change 
        /// </summary>
        /// <returns>Result</returns>
        [ServerMethod]
        public Result OnPropertyChange()
        {
            Result retVal = Result.Success;

            IUseApplication useApplication = (IUseApplication)(CompList.GetByID(m_CDRUSE));
            if (useApplication != null)
            {
                GridState gridState = (GridState)GetControlValueContaining("gPropertiesGrid");
                if (gridState != null)
                {
                    // appProp is declared outside the row loop, so it carries over between rows. A
                    // row's gcPropertyKey cell must come before its gcPropertyID cell for the new
                    // ID to reach the matching property.
                    IApplicationProperty appProp = null;
                    foreach (GridState.GridRow row in gridState.UpdatedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if (cell.Column.ID == "gcPropertyKey")
                            {
                                foreach (IApplicationProperty item in useApplication.Application.ApplicationProperties)
                                {
                                    // int.Parse throws on non-numeric key text. The first
                                    // application property with that key is kept.
                                    if (item.Property.PropertyKey == int.Parse(((cell.Value).ToString())))
                                    {
                                        appProp = item;
                                        break;
                                    }
                                }
                            }
                            else if (cell.Column.ID == "gcPropertyID")
                            {
                                // If no property has been found yet, the ID cell ends the scan of
                                // that row. Otherwise the property is reloaded by the new ID and
                                // the grid is refreshed.
                                if (appProp == null)
                                    break;
                                appProp.Property.PropertyID = ((cell.Value).ToString());
                                appProp.Property.LoadByID();
                                gridState.Refresh(true);
                                break;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Grid Property Delete 
        /// </summary>
        /// <returns>Result</returns>
        [ServerMethod]
        public Result OnPropertyDelete()
        {
            Result retVal = Result.Success;

            IUseApplication useApplication = (IUseApplication)(CompList.GetByID(m_CDRUSE));
            if (useApplication != null)
            {
                GridState gridState = (GridState)GetControlValueContaining("gPropertiesGrid");
                if (gridState != null)
                {
                    // DeletedKeys holds property keys as objects, and each one is parsed to int.
                    // The first application property with that key is removed.
                    foreach (object item in gridState.DeletedKeys)
                    {
                        int propertyKey = int.Parse(item.ToString());
                        foreach (IApplicationProperty appProp in useApplication.Application.ApplicationProperties)
                        {
                            if (appProp.Property.PropertyKey == propertyKey)
                            {
                                useApplication.Application.ApplicationProperties.Remove(appProp);
                                gridState.Refresh(true);
                                // Breaking right after Remove stops the foreach before it can move
                                // over the collection it just changed.
                                break;
                            }
                        }
                    }
                }
            }

            return retVal;
        }
        #endregion

        #region Property ID
        /// <summary>
        /// Procedure to load the popup
        /// </summary>
        /// <returns>Result</returns>
        [ServerMethod]
        public Result PropertyIDPopupSearch()
        {
            Result retVal = Result.Success;
            object[] param = { true };

            // Only the popup flag is passed; the selected property comes back through
            // PropertyIDPopupClosed.
            retVal = CallChildApplet("Welririx.CDR.PropertySearchPopupApplet", new EventDelegate(PropertyIDPopupClosed), param);

            return retVal;
        }

        /// <summary>
        /// Procedure to set the value of key after closing the popup
        /// </summary>
        /// <param name="val"></param>
        /// <returns>Result</returns>
        [ServerMethod]
        public Result PropertyIDPopupClosed(params object[] val)
        {
            Result retVal = Result.Success;

            IUseApplication useApplication = (IUseApplication)(CompList.GetByID(m_CDRUSE));
            // The key is reset first, so a popup that returns nothing, or returns an argument
            // whose text is "null", leaves the application with DEF_PK_VALUE as its property key.
            useApplication.Property.PropertyKey = DataSpecs.DEF_PK_VALUE;

            if (val != null && val.Length > 0 && val[0].ToString() != "null")
            {
                // The first argument is cast to GridState, and its SelectedKey is unboxed as an
                // int.
                int propertyKey = (int)((GridState)val[0]).SelectedKey;
                if (propertyKey > DataSpecs.DEF_PK_VALUE)
                {
                    useApplication.Property.PropertyKey = propertyKey;
                    retVal = useApplication.Property.LoadByKey();

                    if (retVal.IsSuccess && !retVal.IsNoDataFound)
                    {
                        // After the property loads, the linked location is filled for the Property
                        // option, and the site grids are reloaded only if that step succeeded; the
                        // Result of the last step taken is returned.
                        retVal = FillLinkedLocation(ApplicationSiteOption.Property, propertyKey);

                        if (retVal.IsSuccess)
                        {
                            retVal = LoadSitesGrids();
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Procedure to set the value of PropertyID after closing popup
        /// </summary>
        /// <returns>Result</returns>
        [ServerMethod]
        public Result OnPropertyIDChanged()
        {
            Result retVal = Result.Success;
            // The typed ID is looked up through a separate PropertyInformation component, not
            // through the application's own Property.
            String propertyID = (String)GetControlValueContaining("hebPropertyID");
            Welririx.Property.IPropertyInformation propInfo = (Welririx.Property.IPropertyInformation)ServerApplication.NewComponent("Welririx.Property.PropertyInformation", null, this.CurrentUser);
            propInfo.PropertyID = propertyID;
            retVal = propInfo.LoadByID();


            // There are three outcomes: found, lookup succeeded with no data, or lookup failed. A
            // failed lookup skips both branches and returns its Result with nothing changed.
            if (retVal.IsSuccess && !retVal.IsNoDataFound)
            {
                IUseApplication useApplication = (IUseApplication)(CompList.GetByID(m_CDRUSE));
                useApplication.Property.PropertyKey = DataSpecs.DEF_PK_VALUE;

                // The key is copied only when it is above DEF_PK_VALUE, but FillLinkedLocation
                // below receives the looked-up key either way.
                if (propInfo.PropertyKey > DataSpecs.DEF_PK_VALUE)
                {
                    useApplication.Property.PropertyKey = propInfo.PropertyKey;
                }
                retVal = FillLinkedLocation(ApplicationSiteOption.Property, propInfo.PropertyKey);

                if (retVal.IsSuccess)
                {
                    retVal = LoadSitesGrids();
                }

                // PrimarySiteKey joins the primary site and the property key. For example, a
                // PrimarySite of P with key 42 gives "P_42". When this differs from LastSiteKey,
                // the DATAMINERFLAG state is set to false and the new key is remembered.
                PrimarySiteKey = this.PrimarySite + "_" + propInfo.PropertyKey.ToString();
                if (PrimarySiteKey != LastSiteKey)
                {
                    //SetDataMinerSearchResultFlag() -saves state to FALSE- calculateSiteCountOfSearch() -REQUIRES FLAG to be TRUE-
                    this.SaveStateValue(DATAMINERFLAG, false);
                    LastSiteKey = PrimarySiteKey;
                }
            }
            else if (retVal.IsSuccess)
            {
                // Non-blank text that found nothing sets a message naming that text and returns
                // the single-control validation Result, leaving the application's property as it
                // was.
                if (propertyID.Trim() != "")
                {
                    this.SetValidationMessage(GetDecoratedName("hebPropertyID"), propertyID + " is an invalid value for Property");
                    retVal = SetSingleControlValidationMessage(this.GetDecoratedName("hebPropertyID"));
                    return retVal;
                }
                else
                {
                    // Blank text clears the application's property instead, after a null check.
                    IUseApplication useApplication = (IUseApplication)(CompList.GetByID(m_CDRUSE));
                    if (useApplication != null) //CHG0054266 - (Chg05006523)
                        useApplication.Property.Clear();
                }

                //Primary Site is changed
                retVal = FillLinkedLocation(ApplicationSiteOption.Property, propInfo.PropertyKey);
                //IDENTIFIES WHETHER PROPERTYKEY HAS CHANGED
                PrimarySiteKey = this.PrimarySite + "_" + propInfo.PropertyKey.ToString();
                // In the no-data path, FillLinkedLocation and the site key use whatever
                // PropertyKey the empty lookup left in propInfo. The flag reset then follows the
                // same comparison as in the found path.
                if (PrimarySiteKey != LastSiteKey)
                {
                    //SetDataMinerSearchResultFlag() -saves state to FALSE- calculateSiteCountOfSearch() -REQUIRES FLAG to be TRUE-
                    this.SaveStateValue(DATAMINERFLAG, false);
                    LastSiteKey = PrimarySiteKey;
                }
            }
            // In the found path this is the Result of the last step taken: FillLinkedLocation, or
            // LoadSitesGrids when that ran. In the blank-text path it is FillLinkedLocation's
            // Result.
            return retVal;
        }
        #endregion
    }
}
