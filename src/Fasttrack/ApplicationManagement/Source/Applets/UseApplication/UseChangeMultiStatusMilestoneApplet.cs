/*
 * Drives the popup that changes the application status and process state (milestone) of one or
 * several use applications. The two InitView overloads open the page and save the change mode
 * ("Single" or "Multiple"), the application type key and, in multiple mode, the selected keys in
 * persisted applet state. SaveStateSettings and RetrieveStateSettings carry the current status and
 * process-state codes between requests, and CleanUpStateSettings removes every key the applet
 * writes. Each picker popup records the triggering control's source ID in session, and its close
 * handler writes the picked key back to that control. OnChangeStateStatusSave checks the chosen
 * status against the status code links for the application type, then updates one application, or
 * in multiple mode only the keys the user holds rights for.
 */
namespace Welririx.CDR.Use
{
    using System;
    using Welririx.Core;
	using System.Collections;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.Core.Business;
	using Welririx.CDR.Common;

	/// <summary>
	/// UseChangeMultiStatusMilestoneApplet
	/// </summary>
	public class UseChangeStatusStateApplet : ChildVisualApplet
	{
        #region Members
        //Work objects 
        const string m_APUSE = "UseApplication";
        /// <summary>
        /// CompList ID of the status log component that SetDefaultValues creates and that the save
        /// passes to the update calls.
        /// </summary>
        const string m_STATLOG = "StatusLog";
        /// <summary>
        /// State key under which m_CurApplicationStatusVar is persisted and cleared.
        /// </summary>
        const string m_CurApplicationStatus = "CurAPUSEApplicationStatus";
        const string m_CurProcessState = "CurAPUSEProcessState";
        /// <summary>
        /// CompList ID of the status code collection that InitialLoad builds from the status code
        /// links.
        /// </summary>
        const string m_STATUS = "StatusCode";

        /// <summary>
        /// Status and process-state codes of the application loaded in InitView, written to applet
        /// state by SaveStateSettings and read back by RetrieveStateSettings, so they survive
        /// between requests.
        /// </summary>
        private string m_CurApplicationStatusVar = "";
        private string m_CurProcessStateVar = "";

        /// <summary>
        /// Store the source for launching the popup
        /// </summary>
        protected string SessionPopupSource
        {
            // The key is the context instance ID with "_SOURCE" appended, so each applet instance
            // has its own session slot; for an instance ID "A12" the key is "A12_SOURCE".
            get { return ((Welririx.Core.Context)VContext).InstanceId + "_SOURCE"; }
        }
        #endregion Members

        #region Methods
        /// <summary>
        /// Initialize the objects. Called after a new CompList is set
        /// </summary>
        /// <returns>Result object with the outcome of the process</returns>
        protected override Result SetDefaultValues()
        {
            Result oResult = Result.Success;

            // If base.SetDefaultValues throws, oResult is still Success when returned, because the
            // exception is only reported in the error box.
            try
            {
                // The base result is kept, and the two components are added under the IDs that
                // every later GetByID call uses.
                oResult = base.SetDefaultValues();

                //Clear out the list of componets
                if (this.CompList != null) this.CompList.Clear();

                //Get the UseApplication
                this.CompList.Add(this.NewComponent("Welririx.CDR.Use.UseApplication", this.Context.CurrentUser), m_APUSE);

                //Get a new staus log
                this.CompList.Add(this.NewComponent("Welririx.CDR.Use.StatusLog", this.Context.CurrentUser), m_STATLOG);
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return oResult;
        }

        /// <summary>
        /// Retrieve the persisted state
        /// </summary>
        /// <returns>True if successful</returns>
        protected override Result RetrieveStateSettings()
        {
            // Base state is restored first, then this applet's two codes; their values are
            // whatever SaveStateSettings last wrote.
            Result oResult = base.RetrieveStateSettings();

            //Retrieve the application status
            m_CurApplicationStatusVar = (string)this.GetStateValue(m_CurApplicationStatus);
            //Retrieve the process state
            m_CurProcessStateVar = (string)this.GetStateValue(m_CurProcessState);

            return oResult;
        }

        /// <summary>
        /// Save the state of the main component
        /// </summary>
        /// <param name="final">If true, remove state if all of same type component</param>
        protected override void SaveStateSettings(bool final)
        {
            // Pairs with RetrieveStateSettings: each key saved here must be read there under the
            // same name.
            base.SaveStateSettings(final);

            //Save the application status
            this.SaveStateValue(m_CurApplicationStatus, m_CurApplicationStatusVar);
            //Save the process state
            this.SaveStateValue(m_CurProcessState, m_CurProcessStateVar);
        }

        /// <summary>
        /// Override the clean up, remove all state for the components and this applet
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Every state key this applet writes, including CurrentPage, ChangeMode, APType,
            // MultiKeys and SameType from InitView, is cleared here; a new SaveStateValue key
            // needs a matching ClearStateValue.
            base.CleanUpStateSettings();

            //Clear the applicaiton status
            this.ClearStateValue(m_CurApplicationStatus);
            //Clear the process state
            this.ClearStateValue(m_CurProcessState);
            //Clear the Current page
            this.ClearStateValue("CurrentPage");
            //Clear the Multiple Keys
            this.ClearStateValue("MultiKeys");
            //Clear the Change Mode
            this.ClearStateValue("ChangeMode");
            //Clear the Change Type
            this.ClearStateValue("SameType");
            //Clear the Change Application Type
            this.ClearStateValue("APType");
            //Remove the popup source
            VContext.Session.Remove(this.SessionPopupSource);
        }

        /// <summary>
        /// Custom initial load for the Applet and locate the Parent screen
        /// </summary>
        protected override Result InitialLoad()
        {
            Result oResult = Result.Success;

            // Results are combined with +=, so a failure in the base load or in the link load
            // stays in the returned result.
            oResult += base.InitialLoad();

            IStatusCodeCollection oStatusCodeCollection = (IStatusCodeCollection)this.NewComponent("Welririx.CDR.Use.StatusCodeCollection");
            IStatusCodeLinkCollection oStatusCodeLinkCollection = (IStatusCodeLinkCollection)this.NewComponent("Welririx.CDR.Use.StatusCodeLinkCollection");

            // The status code collection is filled only when the application and both collections
            // exist; otherwise no entry is added under m_STATUS.
            IUseApplication oUseApp = (IUseApplication)this.CompList.GetByID(m_APUSE);

            if (oUseApp != null && oStatusCodeCollection != null && oStatusCodeLinkCollection != null)
            {
                // The links are restricted to the application's type key before loading.
                oStatusCodeLinkCollection.UseTypeKey = oUseApp.ApplicationType.ApplicationTypeKey;

                // Retrieve the list.
                oResult += oStatusCodeLinkCollection.Load();
                // oResult includes the base result, so a failed base load leaves the collection
                // empty even when the link load itself succeeded.
                if (oResult.IsSuccess)
                {
                    foreach (Welririx.CDR.Use.IStatusCodeLink oLink in oStatusCodeLinkCollection)
                    {
                        oStatusCodeCollection.Add(oLink.StatusCode);
                    }
                }
                // The collection is registered even when the load failed, in which case it holds
                // no codes.
                this.CompList.Add(oStatusCodeCollection, m_STATUS);
            }

            return oResult;
        }

        /// <summary>
        /// InitView to locate the parent window and set the keys
        /// </summary>
        /// <param name="objKey"></param>
        /// <returns></returns>
        public override Result InitView(object objKey)
        {
            Result oResult = Result.Success;

            try
            {
                // objKey must be a boxed int; any other type throws an InvalidCastException, which
                // goes to the error box, and the method then returns Success.
                int oApplKey = (int)objKey;
                IUseApplication oApp = (IUseApplication)CompList.GetByID(m_APUSE);
                oApp.UseApplicationKey = oApplKey;

                oResult = oApp.LoadByKey();
                if (oResult.IsSuccess)
                {
                    // Both codes are captured from the loaded application before the window opens,
                    // so the state saved at the end of the request holds them.
                    m_CurApplicationStatusVar = oApp.UseApplicationStatus.Code.ToString();
                    m_CurProcessStateVar = oApp.ProcessState.Code.ToString();
                    // The single-application page opens at 800 by 636.
                    oResult = OpenWindow(this.PagePath + "/UseChangeStatusState.aspx", 800, 636);

                    this.SaveStateValue("CurrentPage","UseChangeStatusState.aspx");
                    // ChangeMode decides the save path and the source of the type key for
                    // ProcessStatePopup; APType is read by the status popup and by the save's code
                    // validation.
                    this.SaveStateValue("ChangeMode", "Single");

                    this.SaveStateValue("APType", oApp.ApplicationType.ApplicationTypeKey);
                }
                else
                {
                    // A failed load is turned into an exception so it is shown in the same error
                    // box; oResult already holds the failed result and is returned as such.
                    throw new Exception(oResult.Description);
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return oResult;
        }

        /// <summary>
        /// InitView to open the change window for several applications and set the keys
        /// </summary>
        /// <param name="oKeys"></param>
        /// <param name="bSameType"></param>
        /// <param name="nApTypeKey"></param>
        /// <returns></returns>
        public Result InitView(ArrayList oKeys, bool bSameType, int nApTypeKey)
        {
            Result oResult = Result.Success;

            // Only same-type selections open the multiple page; for mixed types an informational
            // result with a fixed code is returned instead and the window is not opened.
            if(bSameType)
            {
                oResult = OpenWindow(this.PagePath + "/UseChangeMultiStatusMilestone.aspx", 800, 636);
                this.SaveStateValue("CurrentPage","UseChangeMultiStatusMilestone.aspx");
            }
            else
            {
                oResult = new Result(this, 4166030L, ResultSeverity.Info, "Milestone and Application Status cannot be changed for selected applications with different application types");
            }

            // The keys and mode are stored only when the result reports success, so the save sees
            // MultiKeys, SameType and APType for the page that was opened.
            if (oResult.IsSuccess)
            {
                // Stored as the ArrayList itself; the save reads it back with an ArrayList cast.
                this.SaveStateValue("MultiKeys", oKeys);
                this.SaveStateValue("ChangeMode", "Multiple");
                this.SaveStateValue("SameType", bSameType);

                this.SaveStateValue("APType", nApTypeKey);
            }
            return oResult;
        }

        /// <summary>
        /// When the changoff is executed, this method gets called
        /// </summary>
        /// <returns>Result from the process</returns>
        public Result OnProcessStateTextChanged()
        {
            Result oResult = Result.Success;

            // The edit box is found by partial ID; an empty value leaves the application state
            // field unchanged.
            string oProcessState = (string)GetControlValueContaining("ebProcessStatus");
            //If the process state has a value populate
            if (oProcessState.Length > 0)
            {
                IUseApplication oApp = (IUseApplication)CompList.GetByID(m_APUSE);

                if (oApp != null)
                {
                    // The lookup object is created through ServerApplication, not NewComponent, so
                    // it is not part of CompList and is not persisted.
                    IApplicationProcessState oAppProcessState = (IApplicationProcessState)ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationProcessState", null, base.CurrentUser);

                    if (oAppProcessState != null)
                    {

                        // The process state is looked up by application type and code together.
                        oAppProcessState.ApplicationType.ApplicationTypeKey = oApp.ApplicationType.ApplicationTypeKey;
                        oAppProcessState.Code = oProcessState;
                        oResult = oAppProcessState.Load();
                        // Only a found process state with a non-blank status code overwrites
                        // ebApplicationState; otherwise the field keeps what the user entered.
                        if (oResult.IsSuccess && !oResult.IsNoDataFound
                            && oAppProcessState.UseApplicationStatus.Code.Length > 0 && oAppProcessState.UseApplicationStatus.Code.Trim() != "")
                        {
                            SetControlValue("ebApplicationState", oAppProcessState.UseApplicationStatus.Code);
                        }
                    }
                    else
                    {
                        // Only a message is shown; the returned result stays Success.
                        OpenMessageBox("Cannot create ProcessState Object");
                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// Called when the CancelButton is clicked
        /// </summary>
        public void OnChangeStateStatusCancel()
        {
            // Components are cleared before the view closes, so nothing from this popup is carried
            // forward.
            this.CompList.Clear();
            this.CloseView();
        }

        /// <summary>
        /// Called when the Save button is clicked
        /// </summary>
        /// <returns>Result from the process</returns>
        public Result OnChangeStateStatusSave()
        {
            Result oResult = Result.Success;

            //Get the useapplication
            IUseApplication oApp = (IUseApplication)CompList.GetByID(m_APUSE);

            if (oApp != null)
            {
                
                // This runs when the process state has a code but no key above 1, for example code
                // "X" with key 0; the code is checked for the application's type, and if it exists
                // the application's own ProcessState is reloaded by ID so the update has a key.
                // PopupClosed sets keys above 1 directly, so a picked state skips this branch.
                if (oApp.ProcessState.Code.Length > 0 && oApp.ProcessState.Code != " " && oApp.ProcessState.ProcessStateKey <= 1)
                {
                    IApplicationProcessState oAppProcessState = (IApplicationProcessState)ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationProcessState", null, base.CurrentUser);
                    if (oAppProcessState != null)
                    {

                        oAppProcessState.Code = oApp.ProcessState.Code;
                        oAppProcessState.ApplicationType = oApp.ApplicationType;
                        // The separate object only confirms that the code exists for this type;
                        // the result of reloading the application's ProcessState is not checked.
                        Result oRes = oAppProcessState.LoadByID();
                        if (oRes.IsSuccess && !oRes.IsNoDataFound)
                        {
                            // set the new process state key
                            oApp.ProcessState.LoadByID();
                        }
                    }
                }
                
                // If page validation fails, nothing is updated and Success is returned.
                if (ValidatePageControls())
                {
                    bool isCorrectStatus = false;
                    string changeMode = (string)GetStateValue("ChangeMode");

                    IStatusCodeLinkCollection oCollection = (IStatusCodeLinkCollection)this.NewComponent("Welririx.CDR.Use.StatusCodeLinkCollection");

                    if (oCollection != null)
                    {
                        // The links are matched to the application type in the loop below, using
                        // the APType state value rather than UseTypeKey.
                        oCollection.Load();

                        //Get New Status Code
                        string sNewStatusCode = oApp.UseApplicationStatus.Code;

                        //Get the correct application type for the change screen
                        int ApTypeKey = Converter.CastToInt(GetStateValue("APType"));

                        //validate
                        if (sNewStatusCode.Length > 0)
                        {
                            // For example, with APType 7 and new code "AC", the status is accepted
                            // only if some link pairs type 7 with "AC"; the first match ends the
                            // loop.
                            foreach (IStatusCodeLink oLink in oCollection)
                            {
                                if (oLink.UseTypeKey.ApplicationTypeKey == ApTypeKey
                                    && oLink.StatusCode.Code == sNewStatusCode)
                                {
                                    isCorrectStatus = true;
                                    break;
                                }
                            }
                        }
                        else if (sNewStatusCode.Length == 0 && changeMode.CompareTo("Multiple") == 0)
                        {
                            // An empty status is accepted only in multiple mode; in single mode it
                            // falls through to the "Invalid Status Code" message.
                            isCorrectStatus = true;
                        }
                    }

                    if (isCorrectStatus)
                    {
                        //Get the StatusLog
                        IStatusLog oStatusLog = (IStatusLog)this.CompList.GetByID(m_STATLOG);


                        if (oApp != null && oStatusLog != null)
                        {
                            if (changeMode.CompareTo("Single") == 0)
                            {
                                // Single mode updates the application in CompList with the status
                                // log; on success the popup closes with a message and the viewer
                                // applet for that key, and on failure it stays open and the result
                                // is returned.
                                oResult = oApp.UpdateProcessState(oStatusLog);
                                if (oResult.IsSuccess)
                                {
                                    int nUseAppKey = oApp.UseApplicationKey;
                                    string sAppNumber = oApp.ApplicationNumber;
                                    // and close the popup when the procedure is completed.
                                    CloseView(nUseAppKey, null, true, true, nUseAppKey, "Successfully changed the Application Status and Process State for Application #" + sAppNumber, "", "", "Welririx.CDR.Use.UseApplicationViewerApplet", nUseAppKey);
                                }
                            }
                            else
                            {
                                // Multiple mode collects the selected keys the user may change.
                                ArrayList oCorrectKeys = new ArrayList();
                                ArrayList oRestrictedKeys = new ArrayList();
                                if (oCorrectKeys != null && oRestrictedKeys != null)
                                {

                                    bool sameType = (bool)GetStateValue("SameType");
                                    ArrayList oKeys = (ArrayList)GetStateValue("MultiKeys");


                                    //Check keys to see which ones have access
                                    for (int j=0; j<oKeys.Count; j++)
                                    {
                                        // Each key loads a fresh application only for the rights
                                        // check; the edited values still come from oApp in
                                        // CompList.
                                        IUseApplication oUseApp = (IUseApplication)this.NewComponent("Welririx.CDR.Use.UseApplication");
                                        if (oUseApp != null)
                                        {
                                            oUseApp.UseApplicationKey = Converter.CastToInt(oKeys[j]);
                                            oUseApp.LoadByKey();

                                            // update the access rights
                                            bool oRights = CurrentUser.HaveAccRight("CDR/Use/Application Types/" +
                                                oUseApp.ApplicationType.ApplicationType + "/Application/View Application/" +
                                                "Action Menu/Change Appl Status and State",
                                                "CDR/Use/Status Codes/Application/View Application/" +
                                                "Action Menu/Change Appl Status and State/Status/" +
                                                oUseApp.UseApplicationStatus.Code);

                                            // The two right paths are built from the application's
                                            // type name and its current status code, and only keys
                                            // for which HaveAccRight returns true are collected.
                                            if (oRights)
                                            {
                                                oCorrectKeys.Add(oUseApp.UseApplicationKey);
                                            }
                                        }
                                    }

                                    //check whether user has the appropriate right for selected applications
                                    if (oCorrectKeys.Count < oKeys.Count)
                                    {
                                        // This is only a warning: with 5 selected keys and 3
                                        // permitted, the message appears and the 3 permitted
                                        // applications are still updated.
                                        this.OpenMessageBox("User has insufficient access to change all the applications' status");
                                    }

                                    // oApp supplies the new status and milestone applied to every
                                    // permitted key, and the third argument is the negation of the
                                    // stored SameType flag.
                                    oResult = oApp.UpdateStatusMilestoneForMultipleApplications(oCorrectKeys, oStatusLog, !sameType);
                                    if (oResult.IsSuccess)
                                    {
                                        // On success the popup closes with "Save"; on failure it
                                        // stays open and the result is returned.
                                        oResult = CloseView(true, "Save");
                                    }
                                    
                                 }
                            }
                        }
                    }
                    else
                    {
                        // The message is attached to the application state field, where the
                        // rejected code was entered.
                        SetValidationMessage("ebApplicationState", "Invalid Status Code");
                    }
                }

            }

            return oResult;
        }

        /// <summary>
        /// Called when the status popup button is pressed
        /// </summary>
        /// <returns>Result of the operation</returns>
        public Result OnApplicationStatusPopup()
        {
            Result oResult = Result.Success;

            string oAppType = string.Empty;
            // APType is unboxed as an int, so InitView must have stored it before this popup is
            // used.
            int intAppTypeKey = (int)GetStateValue("APType");

            // Only type keys above 1 are resolved to a type name; otherwise an empty type string
            // goes to the popup.
            if (intAppTypeKey > 1)
            {
                IApplicationType oApplicationType = (IApplicationType)this.NewComponent("Welririx.CDR.Use.ApplicationType");
                if (oApplicationType != null)
                {
                    oApplicationType.ApplicationTypeKey = intAppTypeKey;
                    oApplicationType.LoadByKey();
                    oAppType = oApplicationType.ApplicationType;
                }
                else
                {
                    // An error result here keeps the popup from opening.
                    oResult = new Result(this, 0L, ResultSeverity.Error, "OnApplicationStatusPopup: Unable to create an ApplicationType object.");
                }
            }

            if (oResult.IsSuccess)
            {
                // The triggering control's source ID is remembered under the per-instance key so
                // the close handler knows which control to fill.
                VContext.Session[SessionPopupSource] = this.VContext.SourceID;
                // OnApplicationStatusPopupClose is registered as the close callback, and the type
                // name is passed to the popup.
                oResult = this.CallChildApplet("Welririx.CDR.Use.UseStatusCodeAppPopupApplet", new EventDelegate(this.OnApplicationStatusPopupClose), true, oAppType, false);
            }

            return oResult;
        }

        /// <summary>
        /// Handles Closed event of the popup
        /// </summary>
        /// <param name="info">Contains the module type and information</param>
        /// <returns>Result of the operation</returns>
        public Result OnApplicationStatusPopupClose(params object[] info)
        {
            Result oResult = Result.Success;

            // Closes without a GridState, or after the source entry has been removed, do nothing
            // and return Success.
            if (info != null && info.Length > 0 && info[0] is Welririx.UI.Web.Controls.GridState
                && this.VContext.Session[SessionPopupSource] != null)
            {
                // set the selected value to the control
                string sSource = this.VContext.Session[SessionPopupSource].ToString();
                // The entry is removed before the control is set, so a later close cannot reuse
                // this source.
                VContext.Session.Remove(SessionPopupSource);

                Welririx.UI.Web.Controls.GridState state = info[0] as Welririx.UI.Web.Controls.GridState;
                if (state.SelectedKey != null)
                {
                    // The selected key is converted to a string and written into the control that
                    // opened the popup.
                    oResult = SetControlValue(sSource, Converter.CastToString(state.SelectedKey));
                }
            }

            return oResult;
        }

        /// <summary>
        /// Opens the process-state picker with a two-item argument array: true first, then the
        /// application type key, taken from the loaded application in single mode or from APType in
        /// multiple mode. The second item stays null when ChangeMode is missing, when no
        /// application is in CompList, or when APType is 1 or less.
        /// </summary>
        public Result ProcessStatePopup()
        {
            Result oResult = Result.Success;
            object[] Params = new object[2];
            Params[0] = true;

            string ChangeMode = (string)GetStateValue("ChangeMode");
            if (ChangeMode != null)
            {
                if (ChangeMode.CompareTo("Single") == 0)
                {
                    IUseApplication app = (IUseApplication)this.CompList.GetByID(m_APUSE);
                    if (app != null)
                    {
                        // The application is loaded only if it is not loaded yet, so its type key
                        // is available.
                        if (!app.IsLoaded)
                        {
                            app.LoadByKey();
                        }

                        Params[1] = app.ApplicationType.ApplicationTypeKey;
                    }
                }
                else
                {
                    int nAppTypeKey = (int)GetStateValue("APType");
                    if (nAppTypeKey > 1)
                    {
                        Params[1] = nAppTypeKey;
                    }
                }
            }

            // calling childapplet
            VContext.Session[SessionPopupSource] = this.VContext.SourceID;
            // The session source is recorded whatever the mode, and PopupClosed handles the
            // result.
            oResult = this.CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new EventDelegate(this.PopupClosed), Params);

            return oResult;
        }

        /// <summary>
        /// Handles Closed event of the popup
        /// </summary>
        /// <param name="info">Contains the module type and information</param>
        /// <returns>Result of the operation</returns>
        public Result PopupClosed(params object[] info)
        {
            Result oResult = Result.Success;

            // The same guard as the status popup close: a GridState is required and the session
            // source must still be present.
            if (info != null && info.Length > 0 && info[0] is Welririx.UI.Web.Controls.GridState
                && this.VContext.Session[SessionPopupSource] != null)
            {
                // set the selected value to the control
                string sSource = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);

                Welririx.UI.Web.Controls.GridState state = info[0] as Welririx.UI.Web.Controls.GridState;

                // The selected rows are searched for the cell bound to
                // "ApplicationProcessState.ProcessStateKey" to get the picked key.
                if (state != null && state.SelectedRows.Count > 0)
                {
                    foreach (Welririx.UI.Web.Controls.GridState.GridRow oRow in state.SelectedRows)
                    {
                        foreach (Welririx.UI.Web.Controls.GridState.GridCell oCell in oRow.Cells)
                        {
                            if (oCell.Column.ID != null && oCell.Column.Bind.CompareTo("ApplicationProcessState.ProcessStateKey") == 0)
                            {
                                // int.Parse throws if the cell value is not a whole number.
                                int nPsKey = int.Parse(oCell.Value.ToString());

                                // update the ApplicationProcessState value, so that the Update can use the key.
                                if (nPsKey > 1)
                                {
                                    // Keys of 1 or less are ignored, so neither the application
                                    // nor the status field changes for them.
                                    IUseApplication oApp = (IUseApplication)this.CompList.GetByID(m_APUSE);
                                    if (oApp != null)
                                    {
                                        // Setting the key here lets the save skip its code-based
                                        // lookup, which runs only for keys of 1 or less.
                                        oApp.ProcessState.ProcessStateKey = nPsKey;

                                        IApplicationProcessState oAppProcessState = (IApplicationProcessState)ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationProcessState", null, base.CurrentUser);
                                        if (oAppProcessState != null)
                                        {
                                            oAppProcessState.ProcessStateKey = nPsKey;
                                            oResult = oAppProcessState.LoadByKey();
                                            // When the picked state has a non-blank status code,
                                            // that code replaces the application state field.
                                            if (oResult.IsSuccess && !oResult.IsNoDataFound
                                                && oAppProcessState.UseApplicationStatus.Code.Length > 0
                                                && oAppProcessState.UseApplicationStatus.Code.Trim() != "")
                                            {
                                                // update the ApplicationState by the new value of ProcessState.
                                                SetControlValue("ebApplicationState", (string)oAppProcessState.UseApplicationStatus.Code);
                                                // These breaks leave only the cell loop; the row
                                                // loop goes on to the next selected row, so with
                                                // several rows selected the last matching row sets
                                                // the values.
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            OpenMessageBox("Cannot create ProcessState Object");
                                            break;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // After the scan, the selected key is written into the source control, and that
                // result replaces any result from the process-state lookup.
                if (state.SelectedKey != null)
                {
                    return SetControlValue(sSource, Converter.CastToString(state.SelectedKey));
                }
            }

            return oResult;
        }
        #endregion Methods
	}
}
