/*
 * Runs a popup search over the ApplicationType domain of the CDR.Use product and shows the matches
 * in a grid. The InitView overloads save AccessPath, RestrictResults or UseJobEst in applet state,
 * then load UseApplTypePopup.ascx, with a starting criterion when one is given. PerformSearch
 * drops an empty leading criterion and adds effective and expire date windows unless the
 * ckEffectiveOnly box exists and is unchecked. When RestrictResults is set, LoadGridData removes
 * rows the user has no right to before the grid is filled. CleanUp tells a UseApplet parent that
 * the popup closed, and CleanUpStateSettings clears the three state keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Resources;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Search;
using System.Data;

namespace Welririx.CDR.Use
{
    public class UseApplTypePopupApplet : SearchApplet
    {

        #region Properties

        /// <summary>
        /// Suffix added to each type's access-right path in RemoveTypesWithoutAccess. It reads as
        /// an empty string when nothing is saved, so the bare type path is checked.
        /// </summary>
        protected string AccessPath
        {
            get
            {
                if (GetStateValue("AccessPath") != null)
                    return (string)GetStateValue("AccessPath");
                else
                    return "";
            }
            set
            {
                SaveStateValue("AccessPath", value);
            }
        }

        protected bool RestrictResults
        {
            get
            {
                // The null test short-circuits before the cast, so a flag that was never saved
                // reads as false instead of throwing.
                return (GetStateValue("RestrictResults") != null && (bool)GetStateValue("RestrictResults"));
            }
            set
            {
                SaveStateValue("RestrictResults", value);
            }
        }

        /// <summary>
        /// Set only by InitView(bool, bool) and cleared on cleanup under the same UseJobEst key.
        /// </summary>
        protected bool UseJobEstimation {
            get
            {
                return ( GetStateValue("UseJobEst") != null && (bool) GetStateValue("UseJobEst"));
            }
            set {
                SaveStateValue("UseJobEst", value);
            }
        }
        #endregion


        public UseApplTypePopupApplet()
        {
            DefaultTitle = "Use Application Type Popup";
        }

        #region Result Overrides

        public override Result CleanUp()
        {
            Result eRes = Result.Success;

            // Only a parent with exactly this moniker is notified, and the notice goes out before
            // the base cleanup runs.
            if (ParentDelegate.Moniker == "Welririx.CDR.Use.UseApplet")
                CallParentDelegate("APTypePopupClosed", null);

            eRes = base.CleanUp();

            return eRes;
        }

        /// <summary>
        /// Each state key the properties write is cleared here, so a new state-backed property
        /// needs a matching ClearStateValue call.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("AccessPath");
            ClearStateValue("RestrictResults");
            ClearStateValue("UseJobEst");
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Sets only UseJobEstimation. AccessPath and RestrictResults keep whatever values are
        /// already in state.
        /// </summary>
        public Result InitView(bool modal, bool bUseJobEst)
        {
             UseJobEstimation = bUseJobEst;
             return InitView(modal, true, PagePath + "/UseApplTypePopup.ascx");
        }

        public override Result InitView()
        {
            return InitView(true, PagePath + "/UseApplTypePopup.ascx");
        }

        /// <summary>
        /// Turns access filtering off. With AccessPath null the getter yields "", and LoadGridData
        /// skips RemoveTypesWithoutAccess.
        /// </summary>
        public Result InitView(bool modal)
        {
            AccessPath = null;
            RestrictResults = false;

            return InitView(modal, true, PagePath + "/UseApplTypePopup.ascx");
        }

        /// <summary>
        /// Turns access filtering on with the given suffix. For example, AccPath "/Edit" makes each
        /// row check "CDR/Use/Application Types/&lt;type&gt;/Edit".
        /// </summary>
        public Result InitView(bool modal, string AccPath)
        {
            AccessPath = AccPath;
            RestrictResults = true;

            return InitView(modal, true, PagePath + "/UseApplTypePopup.ascx");
        }

        public Result InitView(bool modal, string AccPath, string sApplType)
        {
            // If a value is passed for the application type, perform a search as soon as the applet loads. 
            if (!String.IsNullOrEmpty(sApplType))
            {
                // The edit box is filled so that the criterion shown matches the equality filter
                // passed to the first search.
                SetControlValue("ebApplType", sApplType);
                DBOperativeCollection wheres = new DBOperativeCollection();
                wheres.Add(new IDOperativeByCommonID("CDR.Use", "ApplicationType.ApplicationType", ComparisonOperator.Equal, sApplType));
                AccessPath = AccPath;
                RestrictResults = true; 
                return InitView(modal, true, PagePath + "/UseApplTypePopup.ascx", wheres);
            }
            else
                return InitView(modal, AccPath);
        }

        #endregion
        #region Overrides

        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Result eRes = Result.Success;

            string productCode = "CDR.Use";
            string domainName = "ApplicationType";

            //if the first parameter has an empty value, remove it.
            if (wheres == null)
                wheres = new DBOperativeCollection();
            else if (wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
                wheres.RemoveAt(0);

            // Here wheres is never null. Only index 0 was tested for an empty value, so an empty
            // later criterion still reaches the search.
            if (wheres != null)
            {
                    // A missing ckEffectiveOnly control counts as checked, so the date window
                    // applies by default. When the control exists, its value is cast to bool.
                    string ckName = GetDecoratedName("ckEffectiveOnly");
                    if (ckName == null || (bool)GetControlValue(ckName)){
                        DBOperativeCollection Dates = new DBOperativeCollection();
                        // Each nest joins its two tests with OR and is attached with And, so a
                        // type passes only if EffectiveDate is null or no later than GetDateNow,
                        // and ExpireDate is null or no earlier than GetDateToday. A type that
                        // expired yesterday is dropped.
                        Dates.Add(new IDOperativeByCommonID(productCode, domainName + ".EffectiveDate", ComparisonOperator.IsNull, "null"));
                        Dates.Add(new IDOperativeByCommonID(productCode, domainName + ".EffectiveDate", ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateNow()));
                        wheres.Add(new IDOpNestCollection(Dates, Concatinator.OR, Concatinator.And));

                        DBOperativeCollection ExpDates = new DBOperativeCollection();
                        ExpDates.Add(new IDOperativeByCommonID(productCode, domainName + ".ExpireDate", ComparisonOperator.IsNull, "null"));
                        ExpDates.Add(new IDOperativeByCommonID(productCode, domainName + ".ExpireDate", ComparisonOperator.GreaterThanOrEqual, ServerApplication.GetDateToday()));
                        wheres.Add(new IDOpNestCollection(ExpDates, Concatinator.OR, Concatinator.And));
                    }

                    eRes = base.PerformSearch(wheres, substitute);
            }

            return eRes;
        }

        protected override Result LoadGridData(DataTablePager table, GridState gridState)
        {
            Result eRes = Result.Success;

            // Rows are pruned in memory before the table goes to the base LoadGridData, and the
            // two results are combined with +=.
            if (RestrictResults)
                eRes += RemoveTypesWithoutAccess(ref table);

            eRes += base.LoadGridData(table, gridState);

            return eRes;
        }

        #endregion

        #region Private Methods

        private Result RemoveTypesWithoutAccess(ref DataTablePager table)
        {
            Result eRes = Result.Success;

            ArrayList removeRows = new ArrayList();
            string appltype = null;
            // Rows are collected first and removed in a second loop, because removing rows from a
            // DataRowCollection while enumerating it with foreach throws
            // InvalidOperationException.
            foreach (DataRow dRow in table.Rows)
            {
                appltype = dRow["APTYPE"].ToString();
                // Example: APTYPE "BLD" with AccessPath "/Edit" checks "CDR/Use/Application
                // Types/BLD/Edit". With no AccessPath saved it checks "CDR/Use/Application
                // Types/BLD".
                if (! CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appltype + AccessPath))
                    removeRows.Add(dRow);
            }

            foreach (DataRow remRow in removeRows)
            {
                table.Rows.Remove(remRow);
            }

            // Always returns Success. A denied right removes the row rather than failing the load.
            return eRes;
        }
        #endregion

    }
}
