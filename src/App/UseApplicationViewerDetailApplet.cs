/*
 * Shows and edits one application detail in an info-viewer window. InitView loads the detail by
 * key, stores it in CompList under m_DETAIL_ID and opens UseApplicationViewerDetail.aspx. On each
 * load or record move, the applet rebuilds the details tab and any page extensions for the detail
 * type, and sets the comments' visibility. It enables or disables the save buttons through
 * HasAccess. HasAccess combines the access path of the detail type with a path keyed on the
 * application's current status code. OnSave writes the detail, moves the parent application to its
 * next state and can close the window, asking the viewer parent to reload first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Session;
using WebControl = System.Web.UI.WebControls;

namespace Welririx.CDR.Use
{
    public class UseApplicationViewerDetailApplet : Welririx.UI.Web.InfoViewerApplet
    {
        /// <summary>The component list id for Application Detail user control's data source</summary>
        private const string m_DETAIL_ID = "ApplicationDetail";
        /// <summary>The moniker for the nav bar</summary>
        private const string m_NAVBARID = "nbDetail";
        /// <summary>Save button on the nav bar</summary>
        private const string m_SAVEBUTTONID = "btSaveOnNav";
        /// <summary>Save&Close button on the nav bar</summary>
        private const string NavBarSaveNCloseButton = "btnSaveClose";

        public UseApplicationViewerDetailApplet() : base()
        { 
        }

        protected string SessionPopupSource
        {
            get
            {
                // Built from the instance id, so each applet instance has its own key.
                return VContext.InstanceId + "_SOURCE";
            }
        }

        #region Applet Life Cycle Events

        protected override Result RetrieveStateSettings()
        {
            Result res = base.RetrieveStateSettings();
            return res;
        }

        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }

        protected override Result SetDefaultValues()
        {
            // Notes:
            // Initalize your components and object collection in this method
            // Facilitates the Clean Up Operation due to user event
            // Default values serves as a backup in case CleanUpStateSettings() does not execute

            Result res = base.SetDefaultValues();

            // Turns on web plus logic validation only when the base defaults succeeded.
            if (res.IsSuccess)
            {
                PageValidationMode = PageValidationMode.WebAndLogic;
            }

            return res;
        }
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }

        #endregion

        #region Private methods
        /// <summary>Enable/Disable Save button on the nav bar</summary>
        /// <param name="Disable">if true, disables the button, if false, enables it</param>
        private Result DisableSaveButton(bool Disable)
        {
            // Sends one disable or enable command for each of the two save buttons, so both always
            // share the same state.
            Result res = Result.Success;

            res += Page.AddCommand(new CmdSetInternalButtonDisabled(m_SAVEBUTTONID, Disable));
            res += Page.AddCommand(new CmdSetInternalButtonDisabled(NavBarSaveNCloseButton, Disable));
            return res;
        }

        /// <summary>
        /// Searches the control tree depth first and returns the first NavigationBar reached, which
        /// may be cont itself. Returns null when the subtree has none.
        /// </summary>
        private NavigationBar findNavBar(System.Web.UI.Control cont)
        {
            if (cont is NavigationBar)
                return cont as NavigationBar;

            if (cont.HasControls())
            {
                for (int j = 0; j < cont.Controls.Count; j++)
                {
                    NavigationBar nb = findNavBar(cont.Controls[j]);
                    if (nb != null)
                        return nb;
                }
            }

            return null;
        }
        #endregion Private methods

        #region Public methods
        public override Result InitView(object vals)
        {
            //-----------------------------------------------------------
            //	Preparations for all path
            //-----------------------------------------------------------			
            Result res = Result.Success;

            //Client state cleanup
            InitInfoViewer(vals, m_DETAIL_ID);

            //-----------------------------------------------------------
            //	UseApplication Type-based logic
            //-----------------------------------------------------------	
            try
            {
                IApplicationDetail dtl = (IApplicationDetail)NewComponent("Welririx.CDR.Use.ApplicationDetail");
                if (dtl != null)
                {
                    // vals must convert to an integer key. A non-numeric value makes int.Parse
                    // throw, and the catch below shows it in an error box.
                    dtl.ApplicationDetailKey = int.Parse(vals.ToString());

                    res = dtl.LoadByKey();                    

                    // The detail goes into CompList and the 685 by 536 window opens only after a
                    // successful load, so InitialLoad always finds a loaded detail.
                    if (res.IsSuccess)
                    {
                        CompList.Add(dtl,m_DETAIL_ID);
                        OpenWindow(PagePath + "/UseApplicationViewerDetail.aspx", 685, 536);
                    }
                }


            }
            catch (System.Exception excep)
            {
                OpenErrorBox(excep);
            }

            return res;
        }
        #endregion Public methods

        #region Event Handlers

        protected override Result InitialLoad()
        {
            Result res = Result.Success;

            try
            {
                IApplicationDetail dtl = (IApplicationDetail)CompList.GetByID(m_DETAIL_ID);
                // The buttons are disabled unless the user has Update access for this detail and
                // its status. An exception here goes to the error box, and base.InitialLoad still
                // runs afterward.
                res += DisableSaveButton(!HasAccess("Update", dtl));
            }
            catch (System.Exception excep)
            {
                OpenErrorBox(excep);
            }

            res += base.InitialLoad();               

            return res;
        }

        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            Result res = Result.Success;

            IApplicationDetail dtl = (IApplicationDetail)CompList.GetByID(m_DETAIL_ID);
            if (dtl != null)
            {
                if (val != null && val.ToString().Length > 0)
                    res += dtl.RemoveAgencyChildren(); //this resets the event flag for the Business Object. Since this applet is inherited, the access for the event flag can't be set to private meaning the class definition is off limit.
                        
                res += base.InfoPreviousButtonClicked(val, windowClosed);

                // A null or empty val skips the refresh. A non-empty val redraws the window from
                // VContext.Data and then rebuilds the details tab, comments visibility and
                // save-button state for the record now shown.
                if (val != null && val.ToString().Length > 0)
                {
                    res += ToWindow(VContext.Data);

                    if (res.IsSuccess)
                    {
                        Rule_swpDetails();
                        OnSelectComments();
                        res += DisableSaveButton(!HasAccess("Update", dtl));
                    }
                }
            }
            return res;
        }

        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            Result res = Result.Success;

            IApplicationDetail dtl = (IApplicationDetail)CompList.GetByID(m_DETAIL_ID);
            if (dtl != null)
            {
                if (val != null && val.ToString().Length > 0)
                    res += dtl.RemoveAgencyChildren(); //this resets the event flag for the Business Object. Since this applet is inherited, the access for the event flag can't be set to private meaning the class definition is off limit.

                res += base.InfoNextButtonClicked(val, windowClosed);

                // Same refresh as InfoPreviousButtonClicked, run after the base moves forward.
                if (val != null && val.ToString().Length > 0)
                {
                    res += ToWindow(VContext.Data);

                    if (res.IsSuccess)
                    {
                        Rule_swpDetails();
                        OnSelectComments();
                        res += DisableSaveButton(!HasAccess("Update", dtl));
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Both paths must pass. The first is the detail type's own access path with its last
        /// element swapped for UpdateView. For example, a path ending in the detail's item, checked
        /// for "Update", is checked with "Update" in that last place. The second is a fixed
        /// seven-element path that ends in the application's current status code. If the access
        /// path cannot be read, the user gets a message box and the method returns false.
        /// </summary>
        public bool HasAccess(string UpdateView, IApplicationDetail dtl)
        {
            bool ret = false;
            IList<string> AccessList;
            
            //Active, Expired, Final, Void, Withdrawn or Pending
            //	Code, Description
            //      UseApplicationStatusKey
            //      CommissionCode
            //      IsActiveStatus
            //      IsFinalStatus
            //      MockAgencyAppStatus
            //      ParentCode
            //      StandardCode
            //      SubSystem 
            IList<string> statusAccess = new List<string>();
            statusAccess.Add("CDR");
            statusAccess.Add("Use");
            statusAccess.Add("Status Codes");
            statusAccess.Add("Application Detail");
            statusAccess.Add(UpdateView);
            statusAccess.Add("Status");
            statusAccess.Add(dtl.UseApplication.UseApplicationStatus.Code);

            Result res = CurrentUser.GetAccessPath(dtl.ApplicationDetailType.AccessItem.AccessId, out AccessList);
            if (res.IsSuccess)
            {
     
                //The last element of AccessList is the detail.
                int lastElem = AccessList.Count - 1;
                // The last element must be removed before UpdateView is appended, or the path
                // would still end in the detail's item.
                AccessList.RemoveAt(lastElem);
                AccessList.Add(UpdateView);

                //view checking
                if (CurrentUser.HasAccess(AccessList) && CurrentUser.HasAccess(statusAccess))
                {
                    ret = true;
                }

            }
            else
            {
                OpenMessageBox("There was a problem getting the access id from the application detail type. " + res.Description);
            }
            return ret;
        }

        public Result Rule_swpDetails()
        {
            Result res = Result.Success;

            string holdername = "tbDetail";
            // The details tab is always refilled. Extensions are added only when the detail type
            // names a class and the user has View access.
            res += this.FillTab(GetDecoratedName("tpViewerDetail"), holdername, PagePath + "/UseApplicationViewerDetailsTab.ascx");
            if (res.IsSuccess)
            {
                IApplicationDetail dtl = (IApplicationDetail)CompList.GetByID(m_DETAIL_ID);
                if (dtl.ApplicationDetailType.ClassName.Length > 0)
                {
                    AgencyPageExtensionColl EColl;
                    ArrayList SL = new ArrayList();
                    SL.Add(dtl.ApplicationDetailType.ClassName);

                    if (HasAccess("View", dtl))
                    {
                        // This call's result replaces the tab-fill result instead of being added
                        // to it.
                        res = ServerApplication.GetPageExtensionCollection(SL, out EColl);

                        if (EColl != null)
                        {
                            object UCC = FindControl("UserControlUcc");
                            if (UCC != null)
                            {
                                UserControlContainer cont = UCC as UserControlContainer;
                                // Sets the container's applet id and moniker to this instance
                                // before the extension controls are added into it.
                                cont.AppletId = VContext.InstanceId;
                                cont.AppletMoniker = "Welririx.CDR.Use.UseApplicationViewerDetailApplet";

                                res += ServerControlUtils.AddPageExtensionCollection(EColl, "UseApplicationViewerDetail.aspx", (System.Web.UI.Control)UCC);
                            }
                        }
                    }
                }
            }

            return res;
        }

        public Result Rule_swpComments()
        {
            Result res = Result.Success;

            string holdername = "tbComment";
            res += this.FillTab(GetDecoratedName("tpViewerDetail"), holdername, PagePath + "/UseApplicationViewerDetailCommentsTab.ascx");

            return res;
        }

        public Result OnSelectComments()
        {
            Result res = Result.Success;

            IApplicationDetail dtl = (IApplicationDetail)CompList.GetByID(m_DETAIL_ID);
            System.Web.UI.Control comments = FindControl("hcComments"); 
            HTMLComments htmlC = comments as HTMLComments;
            if (htmlC != null)
            {
                htmlC.Visible = HasAccess("View", dtl);
            }
            else
            {
                // If the comments control is not a page control, its visibility is set through its
                // decorated name. If that name is also missing, the comments tab is loaded first.
                string decoName = GetDecoratedName("hcComments");
                if (decoName != null)
                {
                    res += SetControlAttribute(decoName, "visible", HasAccess("View", dtl));
                }
                else
                {
                    // The method calls itself only once the control or its decorated name exists,
                    // so the recursive call takes one of the branches above and does not load the
                    // tab again.
                    res += Rule_swpComments();
                    //call itself once the comments control can be found
                    if (res.IsSuccess && (FindControl("hcComments") is HTMLComments || GetDecoratedName("hcComments") != null))
                        res += OnSelectComments();
                }
            }

            return res;
        }

        public Result OnClickSaveAndClose()
        {
            Result res = Result.Success;

            res += OnSave("Save&Close");

            return res;
        }

        public Result OnSave(params object[] objValues)
        {
            Result res = Result.Success;

            //validate the controls first
            if (this.ValidatePageControls())
            {
                IApplicationDetail dtl = (IApplicationDetail)CompList.GetByID(m_DETAIL_ID);

                if (dtl != null)
                {
                    string sButVal = NullDefault.StringDefault;

                    // The first argument names the button. OnClickSaveAndClose passes
                    // "Save&Close", and any other value or none only saves.
                    if (objValues != null && objValues.Length > 0)
                        sButVal = Converter.CastToString(objValues[0]);

                    res = dtl.UpdateApplicationDetail();


                    if (res.IsSuccess)
                    {
                        // The parent application is loaded on demand so that ProcessNextState
                        // works on current data. That step and DefaultSaveRule run only if the
                        // step before them succeeded.
                        if(!dtl.UseApplication.IsLoaded)
                                dtl.UseApplication.Load();

                        res += dtl.UseApplication.ProcessNextState();

                        if (res.IsSuccess)
                        {
                            res = DefaultSaveRule();
                        }
                    }
                    
                    // The applet is marked clean only after the whole save chain succeeded.
                    if (res.IsSuccess)
                    {
                        // reset Applet cleanness
                        IsClean = true;
                    }


                    if (res.IsSuccess)
                    {
                        if (sButVal.Equals("Save&Close"))
                        {
                            // The parent viewer applet is asked to reload only when it is the
                            // parent, so it shows the saved state. The window then closes.
                            if (ParentDelegate != null && ParentDelegate.Moniker == "Welririx.CDR.Use.UseApplicationViewerApplet")
                            {
                                res += CallParentDelegate("OnApplicationReload", null);
                            }
                            res += CloseModalView();
                        }
                    }
                }
            }
            return res;
        }

        public Result OnClose()
        {
            Result res = Result.Success;

            // Asks a viewer-applet parent to reload before closing, as Save&Close does. The window
            // closes even if that reload fails.
            if (ParentDelegate != null && ParentDelegate.Moniker == "Welririx.CDR.Use.UseApplicationViewerApplet")
            {
                res += CallParentDelegate("OnApplicationReload", null);
            }

            res += CloseModalView();

            return res;
        }


        #endregion Event Handlers
    }
}
