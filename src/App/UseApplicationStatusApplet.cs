/*
 * Shows a status view for one use application and lets the user go on to a status check. InitView
 * stores the caller's messages and keys in applet state and loads the UseApplication component
 * kept in CompList. It then opens UseApplicationStatus.aspx as a modal window or as the current
 * page. InitialLoad later reads that state back onto the page's text buttons. CleanUpStateSettings
 * clears the same six keys, and OnCheckApplicationStatus hands the loaded key to a child applet.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Use
{
    public class UseApplicationStatusApplet : Welririx.UI.Web.ChildVisualApplet
    {
        /// <summary>
        /// CompList id of the UseApplication component that SetDefaultValues registers and the
        /// other methods look up.
        /// </summary>
        private const string m_APUSE = "UseApplication";

        public UseApplicationStatusApplet()
            : base()
        {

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

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            // These six keys are exactly the ones InitView writes, so a later InitialLoad cannot
            // pick up messages or keys left from an earlier use.
            ClearStateValue("BeginMessage");
            ClearStateValue("EndMessage");
            ClearStateValue("ZoomMessage");
            ClearStateValue("TheKey");
            ClearStateValue("ZoomMoniker");
            ClearStateValue("ZoomKey");
        }

        #endregion
        #region Applet Initialization/Clean Up

        protected override Result SetDefaultValues()
        {
            // Notes:
            // Initalize your components and object collection in this method
            // Facilitates the Clean Up Operation due to user event
            // Default values serves as a backup in case CleanUpStateSettings() does not execute

            Result res = Result.Success;
            try
            {
                res = base.SetDefaultValues();

                // Empties the list before adding, so each reset leaves exactly one component under
                // m_APUSE.
                if (CompList != null)
                {
                    CompList.Clear();
                }

                CompList.Add(
                        this.NewComponent("Welririx.CDR.Use.UseApplication", Context.CurrentUser),
                        m_APUSE);
            }
            catch (Exception exp)
            {
                base.OpenErrorBox(exp);
            }

            return res;
        }

        /// <summary>
        /// The page has been built by now, so the values saved in InitView can be pushed onto its
        /// controls. A button that FindControl does not find is skipped.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;

            res += base.InitialLoad();

            if (res.IsSuccess)
            {
                string bm = (string)GetStateValue("BeginMessage");
                string zm = (string)GetStateValue("ZoomMessage");
                string em = (string)GetStateValue("EndMessage");
                string moniker = (string)GetStateValue("ZoomMoniker");
                // A key that was never saved comes back null and falls back to 0. With zoomKey 0
                // the zoom text below is left as it is.
                int theKey = (int)(GetStateValue("TheKey") ?? 0);
                int zoomKey = (int)(GetStateValue("ZoomKey") ?? 0);


                TextButton tbBM = (TextButton)FindControl("tbBeginMsg");
                TextButton tbEM = (TextButton)FindControl("tbEndMsg");
                TextButton tbZM = (TextButton)FindControl("tbZoomMsg");


                if (tbBM != null)
                {
                    // A non-empty begin or end message replaces the button text and drops the
                    // underline. With a null or empty message the button keeps its markup text.
                    if ((bm != null) && (bm.Length > 0))
                    {
                        tbBM.Text = bm;
                        tbBM.Font.Underline = false;
                    }
                }

                if (tbZM != null)
                {
                    // The zoom text needs all three: a zoom key above 1, a zoom message and a
                    // moniker. If InitView was called with bAddZoom false, ZoomMessage is never
                    // saved, zm is null and the button is left alone.
                    if (((zoomKey > 1) && (zm != null) && (zm.Length > 0)
                        && (moniker != null) && (moniker.Length > 0)))
                    {
                        tbZM.Text = zm;
                    }
                }

                if (tbEM != null)
                {
                    if ((em != null) && (em.Length > 0))
                    {
                        tbEM.Text = em;
                        tbEM.Font.Underline = false;
                    }

                }

            }

            return res;
        }

        #endregion
        #region View Operations
        /// <summary>
        /// Only non-null arguments are saved, so a null leaves any earlier state value in place.
        /// The application is loaded before any window is opened.
        /// </summary>
        public Result InitView(bool bModal, bool bAddZoom, object objKey, string sBeginMessage, string sZoom, string sEndMessage, string sZoomMoniker, object objZoomKey)
        {
            Result res = Result.Success;
            try
            {
                if (sBeginMessage != null)
                    SaveStateValue("BeginMessage", sBeginMessage);
                if (sZoom != null)
                {
                    // The zoom message is stored only when bAddZoom is true. A non-null sZoom is
                    // otherwise ignored.
                    if (bAddZoom)
                        SaveStateValue("ZoomMessage", sZoom);
                }
                if (sEndMessage != null)
                    SaveStateValue("EndMessage", sEndMessage);
                if (objKey != null)
                    SaveStateValue("TheKey", (int)objKey);

                if (sZoomMoniker != null)
                    SaveStateValue("ZoomMoniker", sZoomMoniker);
                if (objZoomKey != null)
                    SaveStateValue("ZoomKey", (int)objZoomKey);

                int key = (int)objKey;

                IUseApplication currentUseApplication = (IUseApplication)CompList.GetByID(m_APUSE);
                currentUseApplication.UseApplicationKey = key;

                res = currentUseApplication.LoadByKey();

                if (res.IsSuccess)
                {
                    if (bModal)
                    {
                        // Modal callers get a 770 by 386 window. Other callers have the same page
                        // set as the view.
                        res = OpenModalWindow(PagePath + "/UseApplicationStatus.aspx", 770, 386, "Use Application Status");
                    }
                    else
                        SetViewPage(PagePath + "/UseApplicationStatus.aspx");
                }
                else
                {
                    // A failed load is raised as an exception so that its description reaches the
                    // error box below. The failed result is still what is returned.
                    throw new Exception(res.Description);
                }

            }
            catch (Exception exp)
            {
                base.OpenErrorBox(exp);
            }

            return res;
        }

        public void OnAPStatusClose()
        {
            // You must call this if your applet is a PopUp or Modal applet

            CompList.Clear();
            CloseView();
        }

        public Result OnCheckStatus()
        {
            Result res = Result.Success;
            // Passes the method name OnCheckApplicationStatus and an empty argument array to
            // CloseModalView. This method itself always returns Success.
            CloseModalView("OnCheckApplicationStatus", new object[0]);

            return res;
        }

        public Result OnCheckApplicationStatus()
        {
            // Check application status
            Result res = Result.Success;

            IUseApplication useappl = (IUseApplication)CompList.GetByID(m_APUSE);

            if (useappl != null)
            {
                // Keys of 1 or less start no child applet, and Success is returned.
                if (useappl.UseApplicationKey > 1)
                {
                    res = CallChildApplet("Welririx.CDR.Use.UseCheckApplicationStatusApplet", null,
                                            true, useappl.UseApplicationKey);
                }
            }

            return res;
        }

        #endregion



    }
}
