/*
 * A popup that searches status codes linked to use application types. Each InitView overload sets
 * the page variant and sets the initial-load flag, so the first search uses values passed in by
 * the caller instead of values read from the form. When showTypeWindow is true, the application
 * type code is kept in applet state. When it is false, the application type is loaded and its key
 * is kept in session. PerformSearch builds the where collection from these values, then adds
 * effective-date and expire-date windows and a StartsWith test on the code.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Business.Utility;
using Welririx.Search;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Applet file responsible for the Status Code Popup Functionality
    /// </summary>
    public class UseStatusCodeAppPopupApplet : SearchApplet
    {
        private const string m_STATUSCODELINK = "StatusCodeLink";
        private const string m_PAGENAV = "PageNav";
        private const string m_INITLOAD = "InitialLoad";
        private const string m_APPLTYPE = "UseApplType";
        /// <summary>
        /// This is a plain field set only by InitView. True selects UseStatusCodeAppPopup.ascx, and
        /// false selects the WApType variant.
        /// </summary>
        private bool ShowApTypeControl;

        public UseStatusCodeAppPopupApplet()
        {
            SearchPerformToWindow = true;
        }
        protected override string PageUrl
        {
            get
            {
                if (ShowApTypeControl)
                {
                    return (PagePath + "/UseStatusCodeAppPopup.ascx");
                }
                else
                {
                    return (PagePath + "/UseStatusCodeAppPopupWApType.ascx");
                }
            }

        }


        /// <summary>
        /// The key is unique per applet instance. It holds the ApplicationTypeKey stored when the
        /// type window is not shown.
        /// </summary>
        protected string SessionApplTypeKey
        {
            get { return VContext.InstanceId + "_APPLTYPEKEY"; }
        }

        protected string UseApplType
        {
            // Returns an empty string when nothing is stored, so PerformSearch can test Length
            // without a null check.
            get
            {
                if( GetStateValue(m_APPLTYPE) != null )
                    return GetStateValue(m_APPLTYPE).ToString();
                else
                    return "";
            }
            set
            {
                SaveStateValue(m_APPLTYPE, value);
            }
        }
        protected override void CleanUpStateSettings()
        {
            // The session is checked for null because CleanUpStateSettings may run without one.
            if ((VContext.Session != null) && (VContext.Session[SessionApplTypeKey] != null))
            {
                VContext.Session.Remove(SessionApplTypeKey);

            }
            base.CleanUpStateSettings();
            ClearStateValue(m_PAGENAV);
            ClearStateValue(m_INITLOAD);
            ClearStateValue(m_APPLTYPE);
        }

        public Result InitView(bool modal, string applType, bool showTypeWindow)
        {
            ShowApTypeControl = showTypeWindow;
            if (showTypeWindow)
            {
                UseApplType = applType;
            }
            else
            {
                // The key is put in session whatever LoadByID returns.
                IApplicationType appType = (IApplicationType)ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationType",
                                                                                      null, CurrentUser);
                if (appType != null)
                {
                    appType.ApplicationType = applType;
                    appType.LoadByID();
                    VContext.Session[SessionApplTypeKey] = appType.ApplicationTypeKey;
                }
            }
            // This relies on the StatusCodeLink component that SetDefaultValues adds to CompList.
            IStatusCodeLink statCodeLink = CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
            statCodeLink.UseTypeKey.ApplicationType = applType;
            // Makes the next PerformSearch take the passed values instead of reading ebStatusCode
            // and ebApplType.
            SaveStateValue(m_INITLOAD, true);
            return base.InitView(modal, true, PageUrl, new DBOperativeCollection());
        }
        public Result InitView(bool modal, string applType, bool showTypeWindow, string StatusCode)
        {
            ShowApTypeControl = showTypeWindow;
            // A null or empty status code falls back to the three-argument overload, so no code
            // filter is set.
            if (!String.IsNullOrEmpty(StatusCode))
            {

                IStatusCodeLink statCodeLink = CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
                statCodeLink.StatusCode.Code = StatusCode;
                statCodeLink.UseTypeKey.ApplicationType = applType;
                DBOperativeCollection dBOps = new DBOperativeCollection();
                // This becomes entry 0 of wheres. During the initial load, PerformSearch removes
                // entry 0 and reads its Value back as the status code to match.
                dBOps.Add(new IDOperativeByCommonID("CDR.Use", "StatusCodeLink.StatusCode.Code", ComparisonOperator.EqualTo, StatusCode));
                if (showTypeWindow)
                {
                    UseApplType = applType;
                }
                else
                {
                    IApplicationType appType = (IApplicationType)ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationType",
                                                                                          null, CurrentUser);
                    if (appType != null)
                    {
                        appType.ApplicationType = applType;
                        appType.LoadByID();
                        VContext.Session[SessionApplTypeKey] = appType.ApplicationTypeKey;
                    }
                }
                SaveStateValue(m_INITLOAD, true);
                return base.InitView(modal, true, PageUrl, dBOps);
            }
            else
                return InitView(modal, applType, showTypeWindow);
        }

        #region Local methods
        /// <summary>
        /// Sets the defaults for text boxes on form.
        /// </summary>
        /// <returns>Welririx.Core.Result</returns>
        protected override Result SetDefaultValues()
        {
            Result hr = Result.Success;

            try
            {
                // Every reset stores a fresh, empty navigation stack.
                Stack navigationHistory = new Stack();
                if (navigationHistory != null)
                {
                    SaveStateValue(m_PAGENAV, navigationHistory);
                }
                hr = base.SetDefaultValues();

                if (CompList != null)
                {
                    // The component list is emptied so that only one StatusCodeLink is registered
                    // under its id.
                    CompList.Clear();
                }

                CompList.Add(NewComponent("Welririx.CDR.Use.StatusCodeLink", Context.CurrentUser), m_STATUSCODELINK);
            }
            catch (Exception ex)
            {
                // Exceptions are shown in an error box, and hr keeps whatever value it had when
                // the exception was thrown.
                OpenErrorBox(ex);
            }
            return hr;
        }

        public override Result ClearForm()
        {
            IStatusCodeLink statCodeLink = CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
            statCodeLink.Clear();
            return base.ClearForm();
        }

        #endregion


        /// <summary>
        /// this method takes the 'Where' clause that is applied to the collection and adds the status code, application type and date filters to the query
        /// </summary> 
        /// <returns>Welririx.Core.Result</returns>
        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Result hr = Result.Success;
            string sName = "";
            // The unboxing cast needs the initial-load flag to be in state as a bool; InitView
            // sets it.
            bool bInitLoad = (bool)GetStateValue(m_INITLOAD);
            if (!bInitLoad)
            {
                IStatusCodeLink statCodeLink = CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
                statCodeLink.StatusCode.Code = GetControlValContaining<string>("ebStatusCode");
                statCodeLink.UseTypeKey.ApplicationType = GetControlValContaining<string>("ebApplType");
            }

            if (wheres == null)
            {
                wheres = new DBOperativeCollection();
            }
            else if (wheres.Count > 0)
            {
                // Example of an initial load: with wheres [Code=ABC, X], sName becomes ABC and
                // entry 0 is removed, leaving [X]. The count is then 1, so X is removed as well.
                // Code=ABC is added back, plus an application type test when UseApplType is, for
                // example, R.
                if (bInitLoad)
                {
                    if ((wheres[0].Value == null) || (wheres[0].Value.ToString().Length == 0))
                    {
                        sName = "";
                    }
                    else
                    {
                        sName = wheres[0].Value.ToString();
                    }
                    wheres.RemoveAt(0);
                }
            }

            if (wheres != null)
            {
                if (VContext.Session != null)
                {
                    if (bInitLoad)
                    {
                        if (wheres.Count == 1)
                            wheres.RemoveAt(0);
                        if (sName.Length > 0)
                        {
                            wheres.Add(new IDOperativeByCommonID("CDR.Use", "StatusCodeLink.StatusCode.Code", ComparisonOperator.EqualTo, sName));
                        }

                        if (UseApplType.Length > 0)
                        {
                            wheres.Add(new IDOperativeByCommonID("CDR.Use", "StatusCodeLink.UseTypeKey.ApplicationType", ComparisonOperator.EqualTo, UseApplType));
                        }

                        // The flag is cleared, so every later search reads the status code and
                        // application type from the form controls.
                        SaveStateValue(m_INITLOAD, false);
                    }

                    if (VContext.Session[SessionApplTypeKey] != null)
                    {
                        int applTypeKey = (int)VContext.Session[SessionApplTypeKey];
                        // Only keys greater than 1 add an ApplicationTypeKey filter.
                        if (applTypeKey > 1)
                            wheres.Add(new IDOperativeByCommonID("CDR.Use", "StatusCodeLink.UseTypeKey.ApplicationTypeKey", ComparisonOperator.EqualTo, applTypeKey));

                    }
                    DBOperativeCollection dboEffective = new DBOperativeCollection();
                    dboEffective.Add(new IDOperativeByCommonID("CDR.Use", "StatusCodeLink.StatusCode.EffectiveDate", ComparisonOperator.NotNull, "null"));
                dboEffective.Add(new IDOperativeByCommonID("CDR.Use", "StatusCodeLink.StatusCode.EffectiveDate", ComparisonOperator.LessThanOrEqualTo, ServerApplication.GetDateToday()));
                    // Concatinator.Or joins the two tests inside each nested group. A code
                    // therefore matches when its effective date is null or not after today, and
                    // its expire date is null or not before today.
                    wheres.Add(new IDOpNestCollection(dboEffective, Concatinator.Or, Concatinator.Default));

                    DBOperativeCollection dboExpired = new DBOperativeCollection();
                    dboExpired.Add(new IDOperativeByCommonID("CDR.Use", "StatusCodeLink.StatusCode.ExpireDate", ComparisonOperator.NotNull, "null"));
                    dboExpired.Add(new IDOperativeByCommonID("CDR.Use", "StatusCodeLink.StatusCode.ExpireDate", ComparisonOperator.GreaterThanOrEqualTo, ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(dboExpired, Concatinator.Or, Concatinator.Default));
                    wheres.Add(new IDOperativeByCommonID("CDR.Use", "StatusCodeLink.StatusCode.Code", ComparisonOperator.StartsWith, " "));
                }
                // wheres is never null here because a null input is replaced with a new collection
                // above.
                hr = base.PerformSearch(wheres, substitute);

            }
            return hr;
        }

    }
}
