/*
 * Shows validation errors in a modal page. InitView copies a three-table error list and a
 * primary-site label into applet state, then opens StartUseErrors.aspx. InitialLoad reads that
 * state back and adds one gdErrors row per error. Table 0 holds error codes, table 1 tab names and
 * table 2 descriptions, each keyed by row index. CleanUpStateSettings removes both state entries.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Common;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
    public class StartUseErrorsApplet : Welririx.UI.Web.ChildVisualApplet
    {
        public StartUseErrorsApplet()
            : base()
        {
        }

        public Result InitView(string sPrimarySite, Hashtable[] ValidationErrorList)
        {
            //Save error list
            if (sPrimarySite != null)
                this.SaveStateValue("PrimarySite", sPrimarySite);
            else
                this.SaveStateValue("PrimarySite", "address");

            // New tables, so state holds its own Hashtable objects rather than the caller's.
            Hashtable[] NewValidationErrorList = new Hashtable[] { new Hashtable(), new Hashtable(), new Hashtable() };

            if (NewValidationErrorList != null && ValidationErrorList != null)
            {
                // The count comes from table 0, and rows are copied by integer keys 0 to count-1.
                // With two errors, keys 0 and 1 are copied from each table. The input needs at
                // least three tables, and a missing key is copied as null.
                int nErrors = ValidationErrorList[0].Count;
                for (int i = 0; i < nErrors; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        NewValidationErrorList[j][i] = ValidationErrorList[j][i];
                    }
                }
            }

            // Saved even when no list was passed. Three empty tables then give an empty grid.
            this.SaveStateValue("ValidationErrorList", NewValidationErrorList);

            // Opens the errors page in a 510 by 336 modal window with the given title.
            return OpenModalWindow(PagePath + "/StartUseErrors.aspx", 510, 336, "Use Application Errors");

        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            this.ClearStateValue("ValidationErrorList");
            this.ClearStateValue("PrimarySite");
        }

        protected override Result InitialLoad()
        {
            //Fill in the error grid
            Grid errorGrid = (Grid)(FindControl(GetDecoratedName("gdErrors")));
            // If either the grid or the list is missing, nothing is filled and Success is still
            // returned.
            Hashtable[] ValidationErrorList = (Hashtable[])GetStateValue("ValidationErrorList");
            if (errorGrid != null && ValidationErrorList != null)
            {
                for (int i = 0; i < ValidationErrorList[0].Count; i++)
                {
                    // Each row is keyed by its index as text, such as "0" or "1".
                    string currRow = errorGrid.AddRow(i.ToString());
                    string pTabName = ValidationErrorList[1][i].ToString();
                    string pErrorDesc = ValidationErrorList[2][i].ToString();
                    // The description is appended to the tab name, so "Applicants" and "missing
                    // owner" give "Applicants: missing owner". An empty description leaves just
                    // the tab name.
                    if (pErrorDesc.Length > 0)
                        pTabName = pTabName + ": " + pErrorDesc;
                    // The table 0 value is unboxed to eValidationErrors, so it must hold that enum
                    // type.
                    errorGrid.SetCellData(currRow, "colError", ValidationErrorsToString((UseApplet.eValidationErrors)ValidationErrorList[0][i]));
                    errorGrid.SetCellData(currRow, "colDescription", pTabName);
                }
            }

            return Result.Success;
        }

        private string ValidationErrorsToString(UseApplet.eValidationErrors valError)
        {
            string primarySite = GetStateValue("PrimarySite").ToString();
            string retStr = "Invalid Value";
            if (primarySite == null)
                primarySite = "address";
            // Maps each code to a column label. PrimarySiteError uses the stored site label,
            // giving "Primary address" by default. Any other code gets "Invalid Value".
            if (valError == UseApplet.eValidationErrors.ApplicationTypeError)
                retStr = "Application Type";
            else if (valError == UseApplet.eValidationErrors.ProjectNumberError)
                retStr = "Project #";
            else if (valError == UseApplet.eValidationErrors.ApplicantError)
                retStr = "Applicant";
            else if (valError == UseApplet.eValidationErrors.InvalidJobEstimationError)
                retStr = "Valuation";
            else if (valError == UseApplet.eValidationErrors.PrimarySiteError)
                retStr = "Primary " + primarySite;
            else if (valError == UseApplet.eValidationErrors.AssociatedSiteError)
                retStr = "Associated Site";
            else if (valError == UseApplet.eValidationErrors.ConstraintError)
                retStr = "Constraint";
            else if (valError == UseApplet.eValidationErrors.AgencyError)
                retStr = "Agency";
            else if (valError == UseApplet.eValidationErrors.ApplicationError)
                retStr = "Add Application";
            else
                retStr = "Invalid Value";

            return retStr;
        }
    }
}
