/*
 * Drives a child applet that lets a user view and change the contractor licenses linked to a use
 * application. SetDefaultValues empties the component list and registers a new UseApplication
 * component under "UseApplication". It also resets the page-navigation stack and the stored
 * applicant key. InitView then loads the application by key and opens the license grid page, while
 * InitialLoad sets add and delete on the edit grid from access rights built from the application's
 * type and status code. Selecting an applicant in the search grid (OnLicProfSelect) stores its key
 * in applet state and fills the edit grid; OnContractorLicenseAdd opens a license popup for that
 * applicant, and the popup's close handler links the chosen license and rebuilds the grid. The
 * handlers share three things between calls: the page stack, the applicant key (where 1 or less
 * means none is selected), and the component list.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Collections;
using Welririx.Core.Exceptions;
using Welririx.Core.Security.Authorization;

using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.UIBinding;

namespace Welririx.CDR.Use
{

    /// <summary>
    ///     Use Change Contractor license form class
    /// </summary>
    public class UseChangeContractorLicenseApplet : ChildVisualApplet
    {


        #region Private member variables
        /// <summary>
        /// Component ID under which the use application is stored in CompList; InitialLoad,
        /// InitView and every event handler fetch it by this ID.
        /// </summary>
        private const string m_APUSE = "UseApplication";
        /// <summary>
        /// State key for the Stack of page names used by the previous-page navigation methods.
        /// </summary>
        private const string m_PAGENAV = "PageNav";
        /// <summary>
        /// State key for the selected applicant; it is also compared with grid column Bind values,
        /// so the search grid's applicant key column must bind to this exact name.
        /// </summary>
        private const string m_ApplicantKey = "ApplicantKey";

        #endregion


        #region Class constructor, destructor

        /// <summary>
        ///     Default Class Constructor
        /// </summary>
        public UseChangeContractorLicenseApplet()
        {
        }
        #endregion


        #region Private methods

        #region Initialization

        /// <summary>
        ///     Clean up stateful variables
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Base cleanup runs first, then the applet's own keys are removed, including a
            // "parentPage" value cleared by its literal name.
            base.CleanUpStateSettings();
            ClearStateValue(m_PAGENAV);
            ClearStateValue(m_ApplicantKey);
            ClearStateValue(("parentPage"));
        }

        /// <summary>
        ///     Set default values for applet.  Loads the components onto the applet and sets
        ///     them to new versions except the parent component.   The ID's specified on the
        ///     components must match the data source ID's set on the controls in the .aspx screen.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result oResult = Result.Success;

            try
            {
                //Reset PageNav stack
                System.Collections.Stack stack = new System.Collections.Stack();
                // An empty stack is stored so navigation starts with no history; AddCurrentPage
                // later pushes onto this stored instance.
                if (stack != null)
                    SaveStateValue(m_PAGENAV, stack);

                // Seeds the applicant key with 1, the value the handlers treat as no applicant, so
                // OnContractorLicenseAdd shows a message until a search-grid row is picked.
                SaveStateValue(m_ApplicantKey, 1);

                //Load components onto the applet
                oResult = base.SetDefaultValues();

                // The list is emptied after the base defaults so the use application, registered
                // under m_APUSE, is its only component.
                if (CompList != null)
                    CompList.Clear();

                // The component is created unloaded; its key is assigned and loaded later in
                // InitView.
                CompList.Add(NewComponent("Welririx.CDR.Use.UseApplication", Context.CurrentUser), m_APUSE);
            }
            catch (System.Exception ex)
            {
                //Client will receive the error in a standard small popup window.
                OpenErrorBox(ex);
            }

            // Exceptions are shown through OpenErrorBox instead of being thrown, so the caller
            // gets the last result assigned before the failure, Success if base.SetDefaultValues
            // had not yet returned.
            return oResult;
        }

        /// <summary>
        ///     Load of the applet
        /// </summary>
        protected override Result InitialLoad()
        {
            Result oResult = Result.Success;

            // Results are combined with +, so a failed base load carries into oResult and skips
            // the component and grid setup below.
            oResult = oResult + base.InitialLoad();

            if (oResult.IsSuccess)
            {
                IUseApplication useApplication = (IUseApplication)CompList.GetByID(m_APUSE);

                // Reloads only when the key is above 1, that is after InitView has set a real key;
                // otherwise the component keeps its default values.
                if (useApplication != null && useApplication.UseApplicationKey > 1)
                    oResult = useApplication.LoadByKey();

                // Page controls are looked up by their decorated names; rights are applied only
                // when both the search grid and the edit grid exist on the current page.
                Grid grid = FindControl(GetDecoratedName("GDUseContractorLicenseGrid0")) as Grid;
                Grid edit = FindControl(GetDecoratedName("GDUseContractorLicenseGridEdit0")) as Grid;
                if (grid != null && edit != null)
                {
                    string ap_type = useApplication.ApplicationType.ApplicationType;

                    // HaveAccRight gets two right paths, one built from the application type and
                    // one from the current status code; for example, a status code "S" ends the
                    // second path in ".../Add/Status/S".
                    edit.CanAdd =
                        CurrentUser.HaveAccRight(
                            "CDR/Use/Application Types/" + ap_type + "/Application/View Application/Action Menu/Change Associated Licenses/Add",
                            "CDR/Use/Status Codes/Application/View Application/Action Menu/Change Associated Licenses/Add/Status/" + useApplication.UseApplicationStatus.Code);

                    // Delete uses the same pair of paths with Delete in place of Add.
                    edit.CanDelete =
                          CurrentUser.HaveAccRight(
                              "CDR/Use/Application Types/" + ap_type + "/Application/View Application/Action Menu/Change Associated Licenses/Delete",
                              "CDR/Use/Status Codes/Application/View Application/Action Menu/Change Associated Licenses/Delete/Status/" + useApplication.UseApplicationStatus.Code);
                }
            }
            return (oResult);
        }
        #endregion

        #region Public methods
        /// <summary>
        ///     Initializes applet data based upon supplied key
        /// </summary>
        /// <param name="objKey">key</param>
        /// <returns>returns Result</returns>
        public override Result InitView(object objKey)
        {
            Result oResult = Result.Success;

            try
            {
                // The key must be a boxed int; any other type throws here, the catch shows an
                // error box, and Success is returned.
                int nUseApplicationKey = (int)objKey;

                //Loads the use application into the applet state. 
                //The containers on the page resident within the applet tags are 
                //bound to the applet state.
                IUseApplication useApplication = (IUseApplication)CompList.GetByID(m_APUSE);
                useApplication.UseApplicationKey = nUseApplicationKey;
                oResult = useApplication.LoadByKey();

                if (oResult.IsSuccess)
                {
                    // The grid page opens only after a successful load, in an 800 by 636 window,
                    // and its name becomes the first entry on the navigation stack.
                    oResult = OpenWindow(PagePath + "/UseContractorLicenseGrid.aspx", 800, 636);
                    AddCurrentPage("UseContractorLicenseGrid.aspx");
                }
            }
            catch (System.Exception ex)
            {
                OpenErrorBox(ex);
            }
            return oResult;

        }

        #endregion

        #region PageFlowLogic
        /// <summary>
        ///     Add current page name to stack
        /// </summary>
        private void AddCurrentPage(string sCurrentPageUrl)
        {
            // Reads the stack saved by SetDefaultValues; once OnContractorLicenseEditClose stores
            // null, the push is skipped.
            System.Collections.Stack stackPageUrl = (System.Collections.Stack)GetStateValue(m_PAGENAV);

            if (stackPageUrl != null)
                stackPageUrl.Push(sCurrentPageUrl);
        }

        /// <summary>
        ///     Get previous page url from stack
        /// </summary>
        private string GetPreviousPage()
        {
            string sPreviousPage = "";

            System.Collections.Stack stackPageUrl = (System.Collections.Stack)GetStateValue(m_PAGENAV);
            // Needs at least two entries: the top (current page) is popped and the new top is
            // returned without removal, becoming current. Example: with Edit on top of Grid, Edit
            // is popped and Grid returned, leaving one entry; with a single entry, an empty string
            // is returned and the stack is unchanged.
            if (stackPageUrl != null && stackPageUrl.Count > 1)
            {
                stackPageUrl.Pop();
                sPreviousPage = (string)stackPageUrl.Peek();
            }

            return (sPreviousPage);
        }

        /// <summary>
        ///     Get current page
        /// </summary>
        private string GetCurrentPage()
        {
            string sCurrentPage = "";

            System.Collections.Stack stackPageUrl = (System.Collections.Stack)GetStateValue(m_PAGENAV);
            if (stackPageUrl != null)
            {
                // Returns the top entry without removing it; Peek requires the stack to hold at
                // least one page.
                sCurrentPage = (string)stackPageUrl.Peek();
            }

            return (sCurrentPage);
        }

        #endregion

        #region AX Events

        /// <summary>
        /// Close applet, when Close is clicked
        /// </summary>
        public void OnContractorLicenseEditClose()
        {
            // The component is fetched before CompList.Clear so its key is still available for
            // CloseView.
            IUseApplication useApplication = (IUseApplication)CompList.GetByID(m_APUSE);

            CompList.Clear();
            // Storing null drops the navigation history; AddCurrentPage and GetPreviousPage then
            // do nothing until SetDefaultValues saves a new stack.
            SaveStateValue(m_PAGENAV, null);

            // The application key is handed back only when a parent delegate exists and the key is
            // above 1; otherwise the view closes without a key.
            if (ParentDelegate != null && useApplication.UseApplicationKey > 1)
                this.CloseView(useApplication.UseApplicationKey);
            else
                this.CloseView();

        }

        /// <summary>
        /// Navigate to previous page, when Previous button is clicked
        /// </summary>
        public void OnChangeContractorLicensePrevious()
        {
            string sPreviousPage = "";
            string sUrl = "";

            sPreviousPage = GetPreviousPage();

            // An empty string from GetPreviousPage means no earlier page, so the view stays where
            // it is.
            if (sPreviousPage.Length > 0)
            {
                sUrl = PagePath + "/" + sPreviousPage;
                SetViewPage(sUrl);
            }
        }

        /// <summary>
        /// AX event for adding contactor license
        /// </summary>
        public Result OnContractorLicenseAdd()
        {
            Result oResult = Result.Success;

            // A fresh Applicant component is created on each call rather than taken from CompList.
            IApplicant applicant = (IApplicant)ServerApplication.NewComponent("Welririx.CDR.Use.Applicant",
                                                                              null, CurrentUser);
            if (applicant != null)
            {
                // The key comes from state written by OnLicProfSelect or GetSelectedApplicant;
                // SetDefaultValues seeds it with 1, so the int cast has a value before any
                // selection.
                applicant.ApplicantKey = (int)GetStateValue(m_ApplicantKey);

                if (applicant.ApplicantKey <= 1)
                {
                    OpenMessageBox("There is no selected applicant.");
                }
                else
                {
                    oResult = applicant.LoadByKey();

                    if (oResult.IsSuccess)
                    {
                        // The popup receives the applicant contact's identity key, and
                        // OnContractorLicensePopupClose is called when it closes.
                        oResult = CallChildApplet("Welririx.Resources.ContactLicensePopupApplet",
                                                  new EventDelegate(OnContractorLicensePopupClose),
                                                  applicant.Contact.Identity.IdentityKey);
                    }
                }

            }

            return (oResult);
        }


        /// <summary>
        ///     Delegate for popup for contactor for applicant
        ///     This method displays all licenses for selected applicant in "Search" grid,
        ///     If user selects license from "Search" grid and click Ok, license selected is linked
        ///     with the use application and the edit grid is refreshed.
        /// </summary>
        public Result OnContractorLicensePopupClose(params object[] info)
        {
            Result oResult = Result.Success;

            // The popup's selection arrives as a GridState in the first argument; any other
            // payload is ignored and Success is returned.
            if (info != null && info.Length > 0)
            {
                if (info[0] is GridState)
                {
                    GridState grid = info[0] as GridState;
                    if (grid != null && grid.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow row in grid.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                // Only the cell bound to ContractorsLicense.ContractorsLicenseKey
                                // is used; its value goes through int.Parse, so a non-numeric
                                // value throws.
                                if (cell.Column.ID != null && cell.Column.Bind.CompareTo("ContractorsLicense.ContractorsLicenseKey") == 0)
                                {
                                    int contractors_license_key = int.Parse(cell.Value.ToString());
                                    // A key of 1 or less ends the scan of this row's cells without
                                    // linking anything; the remaining selected rows are still
                                    // visited.
                                    if (contractors_license_key <= 1)
                                    {
                                        break;
                                    }

                                    IUseApplication useApplication = (IUseApplication)CompList.GetByID(m_APUSE);
                                    IApplicantLicenseCheck applicantLicenseCheck = (IApplicantLicenseCheck)ServerApplication.
                                        NewComponent("Welririx.CDR.Use.ApplicantLicenseCheck", null, CurrentUser);

                                    if (applicantLicenseCheck == null || useApplication == null)
                                    {
                                        break;
                                    }

                                    // The new check records the license key and the owning
                                    // application, and Add persists it.
                                    applicantLicenseCheck.RequiredContractorLicense.ContractorsLicenseKey = contractors_license_key;
                                    applicantLicenseCheck.UseApplication = useApplication;
                                    oResult = applicantLicenseCheck.Add();

                                    if (oResult.IsSuccess)
                                        oResult = oResult + useApplication.ApplicantLicenseChecks.Load();

                                    if (oResult.IsSuccess)
                                        oResult = oResult + OnLicProfSelect(); //refresh grid_edit

                                    // After a failed add, reload or refresh, the state transition
                                    // is skipped for this row and the failed result is kept.
                                    if (!oResult.IsSuccess)
                                        break;

                                    // ProcessNextState runs only after a successful add and
                                    // refresh; its result is combined into oResult.
                                    oResult = oResult + useApplication.ProcessNextState();

                                    // This break leaves only the cell loop, so each selected row
                                    // links at most one license, and later rows run with oResult
                                    // carrying earlier results.
                                    break; //only one column selected

                                }
                            }
                        }

                    }
                }
            }

            return (oResult);
        }

        /// <summary>
        ///     Try to remove the contactor license
        /// </summary>
        public Result OnContractorLicenseDelete()
        {
            Result oResult = Result.Success;
            IUseApplication useApplication = (IUseApplication)CompList.GetByID(m_APUSE);

            if (useApplication != null)
            {
                string gridname = "GDUseContractorLicenseGridEdit0";

                // The edit grid's state is read by its undecorated name here, while InitialLoad
                // finds the control through GetDecoratedName.
                GridState gridState = (GridState)GetControlValue(gridname);
                if (gridState != null)
                {
                    System.Collections.ArrayList DeletedKeys = gridState.DeletedKeys;
                    // Removal happens only when exactly one row was deleted in the grid; zero or
                    // several deleted keys leave the data unchanged and return Success.
                    if (DeletedKeys.Count == 1)
                    {
                        int deleted_contractors_license_key = int.Parse(DeletedKeys[0].ToString());
                        // Row keys in the edit grid are contractor license keys (set in
                        // OnLicProfSelect), matched against each check's required license; only
                        // the first matching check is deleted.
                        foreach (IApplicantLicenseCheck applicant_license_check in useApplication.ApplicantLicenseChecks)
                        {
                            if (applicant_license_check.RequiredContractorLicense.ContractorsLicenseKey == deleted_contractors_license_key)
                            {
                                oResult = applicant_license_check.Delete();
                                break;
                            }
                        }
                    }
                }
            }

            return (oResult);

        }

        /// <summary>
        ///     Select contractor license for applicant
        ///     refresh edit grid with licenses by selected applicant.
        /// </summary>
        public Result OnLicProfSelect()
        {
            Result oResult = Result.Success;
            // Both grids are fetched through GetControlValueContaining rather than the exact-name
            // lookup used by the delete handler.
            GridState gridstateSearchResult = (GridState)GetControlValueContaining("GDUseContractorLicenseGrid0");
            GridState gridstateValidLicense = (GridState)GetControlValueContaining("GDUseContractorLicenseGridEdit0");
            IApplicant applicant = (IApplicant)ServerApplication.NewComponent("Welririx.CDR.Use.Applicant",
                                                                              null, CurrentUser);
            IUseApplication useApplication = (IUseApplication)CompList.GetByID(m_APUSE);

            IContractorsLicenseCollection contractorsLicenseCollection =
                (IContractorsLicenseCollection)NewComponent("Welririx.Resources.ContractorsLicenseCollection");
            // If any grid or component is missing, nothing is cleared or refreshed and Success is
            // returned.
            if (gridstateSearchResult != null && gridstateValidLicense != null &&
                applicant != null && useApplication != null && contractorsLicenseCollection != null)
            {
                // The edit grid is emptied first, so every branch below rebuilds it from nothing.
                gridstateValidLicense.ClearData();
                if (gridstateSearchResult.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow row in gridstateSearchResult.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            // The applicant key is read from the column bound to "ApplicantKey"
                            // and saved for OnContractorLicenseAdd; with several selected rows,
                            // the last row's key wins.
                            if (cell.Column.ID != null && cell.Column.Bind.CompareTo(m_ApplicantKey) == 0)
                            {
                                applicant.ApplicantKey = int.Parse(cell.Value.ToString());
                                SaveStateValue(m_ApplicantKey, applicant.ApplicantKey);
                                break; //only one col
                            }
                        }
                    }

                    // A key of 1 or less means no usable applicant, so the grid stays empty and
                    // the stored key is reset to 1.
                    if (applicant.ApplicantKey > 1)
                    {
                        gridstateValidLicense.ClearData();
                        oResult = applicant.LoadByKey();
                        // A load that succeeds but finds no data goes to the else branch, which
                        // resets the stored applicant key.
                        if (oResult.IsSuccess && (!oResult.IsNoDataFound))
                        {
                            // Fills the collection with every license of the applicant's contact
                            // identity; failures are added to oResult and skip the row building.
                            oResult = oResult +
                                      applicant.Contact.Identity.GetContractorsLicenses(ref contractorsLicenseCollection);

                            if (oResult.IsSuccess)
                            {
                                foreach (IContractorsLicense contractors_license in contractorsLicenseCollection)
                                {
                                    // Check if this contractors license has been already associated with this use application, 
                                    // If not , we don't need display this license as list for adding use application contractors license.
                                    bool bAssociated = false;
                                    foreach (IApplicantLicenseCheck applicant_license_check in useApplication.ApplicantLicenseChecks)
                                    {
                                        if (applicant_license_check.RequiredContractorLicense.ContractorsLicenseKey ==
                                            contractors_license.ContractorsLicenseKey)
                                        {
                                            bAssociated = true; //it is associated
                                            break;
                                        }
                                    }

                                    // Licenses not yet linked to this application are skipped.
                                    // Example: the applicant holds licenses 10, 11 and 12 and the
                                    // application has a check only for 11, so one row keyed "11"
                                    // is added.
                                    if (!bAssociated) continue;

                                    // The row key is the license key, which
                                    // OnContractorLicenseDelete later reads back from DeletedKeys.
                                    string piRowRef = gridstateValidLicense.AddRow(contractors_license.ContractorsLicenseKey.ToString());
                                    gridstateValidLicense.SetCellData(piRowRef, "gcLicNumber",
                                                                      contractors_license.LicenseNumber.ToString());
                                    gridstateValidLicense.SetCellData(piRowRef, "gcLicType",
                                                                      contractors_license.LicenseType.Code);
                                    gridstateValidLicense.SetCellData(piRowRef, "gcLastName",
                                                                      contractors_license.Licensee.LastName);
                                    gridstateValidLicense.SetCellData(piRowRef, "gcFirstName",
                                                                      contractors_license.Licensee.FirstName);
                                    gridstateValidLicense.SetCellData(piRowRef, "gcExpire",
                                                                      contractors_license.ExpireDate.ToString());
                                    // The inactive flag is shown as the text Yes or No.
                                    gridstateValidLicense.SetCellData(piRowRef, "gcIsInactive",
                                                                      contractors_license.IsInactive ? "Yes" : "No");
                                    gridstateValidLicense.SetCellData(piRowRef, "gcInactiveDate",
                                                                      contractors_license.InactiveDate.ToString());
                                    gridstateValidLicense.SetCellData(piRowRef, "GDColLicenseCheckKey",
                                                                      contractors_license.ContractorsLicenseKey.ToString());

                                }

                            }
                        }
                        else
                        {
                            //applicant has no data
                            gridstateValidLicense.ClearData();
                            SaveStateValue(m_ApplicantKey, 1);
                        }
                    }
                    else
                    {
                        gridstateValidLicense.ClearData();
                        SaveStateValue(m_ApplicantKey, 1);
                    }
                }
                else  // Try to remove all rows
                {
                    // With no row selected in the search grid, the edit grid is emptied and the
                    // applicant key is reset to 1.
                    gridstateValidLicense.ClearData();
                    SaveStateValue(m_ApplicantKey, 1);
                }

                //Refresh the grid view with data
                oResult = oResult + gridstateValidLicense.Refresh(true);
            }
            return (oResult);
        }
        #endregion


        #region SupportMethods

        /// <summary>
        /// Stores the applicant selected in the search grid, as OnLicProfSelect does, but without
        /// loading the applicant or filling the edit grid. With no selection it warns, resets the
        /// key to 1 and returns NoDataFound; a missing grid returns Success with state unchanged.
        /// </summary>
        private Result GetSelectedApplicant()
        {
            Result oResult = Result.Success;

            string gridname = "GDUseContractorLicenseGrid0";
            // The as cast gives null for a missing or non-GridState value, and the method then
            // returns Success.
            GridState grid = GetControlValue(gridname) as GridState;

            if (grid != null)
            {
                if (grid.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow row in grid.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            // As in OnLicProfSelect, only the column bound to "ApplicantKey" is
                            // read, and with several selected rows the last one's key is what
                            // remains in state.
                            if (cell.Column.ID != null && cell.Column.Bind.CompareTo(m_ApplicantKey) == 0)
                            {
                                int selected_applicant_key = int.Parse(cell.Value.ToString());
                                SaveStateValue(m_ApplicantKey, selected_applicant_key);
                                break; //only one column selected
                            }
                        }
                    }
                }
                else
                {
                    OpenMessageBox("There is no selected applicant.");
                    SaveStateValue(m_ApplicantKey, 1);
                    oResult = Result.NoDataFound;
                }

            }

            return (oResult);
        }
        #endregion


        #endregion
    }

}
