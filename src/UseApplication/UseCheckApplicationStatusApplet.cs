/*
 * Builds a status screen for one use application: it loads the record, asks it for its
 * status-check rows, and splits those rows into separate grids for inspections, reviews, fees,
 * conditions, open cases, required fields, required licenses and formula checks. InitView loads
 * the record and opens the page, and the parameterless InitialLoad swaps the status-grid control
 * in. The id overload of InitialLoad, for "uccStatusGrids", decides which grids are visible
 * (ShowGrids) and fills them through LoadStatusGrid, LoadGridWithStyle and the per-type
 * Load*StatusGrid methods. Shared state holds the show-all flag, the milestone key, the visibility
 * struct and a running top offset that stacks placed grids 400 apart. Zoom delegates reload the
 * application and rebuild one grid when the milestone has not moved.
 */
namespace Welririx.CDR.Use
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Drawing;
    using System.Xml.Linq;

    using Welririx.Applet;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.CDR.Common;
    using Welririx.CDR.CodeEnforcement;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Layout;
    using Welririx.Security.Client;

    /// <summary>
    /// Child applet whose component list holds one UseApplication component under the ID m_Use.
    /// Every grid loader and zoom delegate fetches it from the list with GetByID instead of keeping
    /// its own reference.
    /// </summary>
    public class UseCheckApplicationStatusApplet : ChildVisualApplet
    {
        /// <summary>
        /// Vertical step between stacked grids, also reused as a column width in several sub-grids.
        /// Each read of GridTop moves the stored offset down by this amount.
        /// </summary>
        private const int m_GridSpacing = 400;

        /// <summary>
        /// State keys. GridTop holds the next grid's top offset, CurrentMS holds the process-state
        /// key captured when the grids were built, ShowGrid holds the ShowUseGrid visibility struct
        /// and ShowAll holds the checkbox value.
        /// </summary>
        private const string m_GridTop = "GridTop";
        private const string m_CurrentMilestone = "CurrentMS";
        /// <summary>
        /// Not a state key: this is the CompList ID under which SetDefaultValues adds the
        /// application component.
        /// </summary>
        private const string m_Use = "UseApplication";
        private const string m_ShowGrid = "ShowGrid";
        private const string m_ShowAllFlag = "ShowAll";

        #region Properties
        /// <summary>
        /// Mirrors the cbShowAll checkbox in state. The getter unboxes without a null check, so the
        /// value must be written (by InitialLoad or OnShowAllChecked) before any read, or the cast
        /// throws.
        /// </summary>
        public bool ShowAllFlag
        {
            get { return (bool)GetStateValue(m_ShowAllFlag); }
            set { SaveStateValue(m_ShowAllFlag, value); }
        }

        /// <summary>
        /// Reading has a side effect. Each get returns the stored offset and stores that value plus
        /// 400. After GridTop = 0, three reads return 0, 400 and 800 and leave 1200 stored.
        /// </summary>
        public int GridTop
        {
            get
            {
                int i = (int)GetStateValue(m_GridTop);
                // The offset is advanced before returning, so each SetGridTop call places the
                // following grid one step lower. Any extra read, even one made only to inspect the
                // value, also shifts later grids down.
                SaveStateValue(m_GridTop, i + m_GridSpacing);
                return i;
            }
            set
            {
                // Assigning resets the offset. InitialLoad(string) assigns 0 before the first grid
                // is placed.
                SaveStateValue(m_GridTop, value);
            }
        }
        #endregion

        #region Enums
        public enum CustomResultCodes
        {
            GridStateIsNull,
            ComponentFromCompListIsNull
        }

        /// <summary>
        /// Selects which grids a load pass rebuilds. The members are distinct bits and All covers
        /// every one of them, but LoadGridWithStyle tests each with ==, so callers pass exactly one
        /// member or All.
        /// </summary>
        public enum UseGridFlags
        {
            Conditions = 0x01,
            Fees = 0x02,
            Inspections = 0x04,
            Miscellaneous = 0x08,
            OpenCases = 0x10,
            ProfessionalLicenses = 0x20,
            RequiredFields = 0x40,
            Reviews = 0x80,
            All = 0x1fff
        }
        #endregion

        #region Constructors and destructors
        public UseCheckApplicationStatusApplet() : base() { }
        #endregion

        #region Protected and Public methods
        /// <summary>
        /// Removes the four state values this applet owns after the base cleanup.
        /// InitialLoad(string) writes all four again, and the zoom delegates and LoadGridWithStyle
        /// read them without null checks.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue(m_ShowGrid);
            ClearStateValue(m_CurrentMilestone);
            ClearStateValue(m_GridTop);
            ClearStateValue(m_ShowAllFlag);
        }
        /// <summary>
        /// Resets the component list so it holds a fresh UseApplication component under m_Use. An
        /// exception is shown in an error box and swallowed, so the returned Result reflects only
        /// the base call.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result resultStatus = Result.Success;

            try
            {
                resultStatus = base.SetDefaultValues();

                // Clearing first means that setting defaults more than once still leaves a single
                // application component under m_Use.
                if (this.CompList != null)
                {
                    this.CompList.Clear();
                }

                this.CompList.Add(this.NewComponent("Welririx.CDR.Use.UseApplication", this.Context.CurrentUser), m_Use);
            }
            catch (Exception err)
            {
                OpenErrorBox(err);
            }

            return resultStatus;
        }
        /// <summary>
        /// Appends newCode only when no equal string is already in the list, using a linear scan
        /// that stops at the first match. Starting from {"Open"}, adding "Open" leaves one entry
        /// and adding "Closed" gives {"Open","Closed"}.
        /// </summary>
        void CheckBeforeAdd(ArrayList statusCodes, string newCode)
        {
            bool add = true;
            // foreach casts each element to string, so the list must contain only strings.
            foreach (string str in statusCodes)
            {
                if (str == newCode)
                {
                    add = false;
                    break;
                }
            }

            if (add)
            {
                statusCodes.Add(newCode);
            }
        }
        /// <summary>
        /// Gathers the distinct case-info status codes for the application's current process state;
        /// LoadStatusGrid passes them to CheckApplicationStatus. The list comes back empty unless
        /// three conditions all hold: the user has the Code Enforcement license, the status code
        /// component can be created, and the process state key is above 1.
        /// </summary>
        protected ArrayList GetStatusCheckStatusCodes(IUseApplication objAppl)
        {
            ArrayList statusCodes = new ArrayList();

            if (CurrentUser.HasLicense("CDR Code Enforcement"))
            {
                // The created collection is only tested for null. It gates the gathering below,
                // which reads its codes from the application's process state instead.
                IStatusCodeCollection CaseStatuses = (IStatusCodeCollection)NewComponent("Welririx.CDR.CodeEnforcement.StatusCodeCollection", CurrentUser);

                if (CaseStatuses != null)
                {
                    // A key of 1 or less adds nothing. A key of 2 or more walks every status check
                    // configured for that state.
                    if (objAppl.ProcessState.ProcessStateKey > 1)
                    {
                        foreach (IProcessStateStatusCheck check in objAppl.ProcessState.ProcessStateStatusChecks)
                        {
                            // Each status check can hold several case status checks.
                            // CheckBeforeAdd drops repeats across all of them, so two checks
                            // naming the same code contribute it once.
                            foreach (IProcessStateCaseStatusCheck caseStatus in check.ProcessStateCaseStatusChecks)
                            {
                                CheckBeforeAdd(statusCodes, caseStatus.CaseInfoStatus);
                            }
                        }
                    }
                }
            }

            return statusCodes;
        }

        /// <summary>
        /// Runs when a view with the given id loads. For "uccStatusGrids" after a successful base
        /// load, it resets the stacking offset, stores the checkbox and the milestone, computes
        /// grid visibility, then fills every grid. Any other id returns the base result unchanged.
        /// </summary>
        protected override Result InitialLoad(string id)
        {
            Result result = Result.Success;
            result = base.InitialLoad(id);

            if (id == "uccStatusGrids" && result.IsSuccess)
            {
                // Resetting to 0 before any grid is positioned makes the first SetGridTop call
                // return 0, so the first visible grid sits at the top of its container.
                GridTop = 0;

                if (result.IsSuccess)
                {
                    IUseApplication objUse = (IUseApplication)this.CompList.GetByID(m_Use);

                    if (objUse != null)
                    {
                        // cbShowAll must hold a bool here or the cast throws.
                        ShowAllFlag = (bool)GetControlValue("cbShowAll");

                        // Stored so the zoom delegates can later tell whether the application's
                        // process state changed while the user drilled into an item.
                        SaveStateValue(m_CurrentMilestone, objUse.ProcessState.ProcessStateKey);

                        // ShowGrids must run first. LoadGridWithStyle unboxes the ShowUseGrid
                        // struct that ShowGrids saves, and that unboxing fails when the struct is
                        // absent.
                        result = ShowGrids(objUse);
                        if (result.IsSuccess)
                        {
                            // All rebuilds every grid on the first load. The zoom delegates later
                            // pass a single member to rebuild one grid.
                            result = LoadStatusGrid(ShowAllFlag, UseGridFlags.All);
                        }

                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Parameterless load. It advances the application with ProcessNextState, captures the
        /// checkbox, and swaps UseStatusGrids.ascx into the uccStatusGrids container. Each step
        /// runs whatever the earlier results were, and their Results are combined with +=.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            result += base.InitialLoad();

            // Relies on SetDefaultValues having added the component under m_Use.
            IUseApplication objUse = (IUseApplication)this.CompList.GetByID(m_Use);

            result += objUse.ProcessNextState();

            ShowAllFlag = (bool)GetControlValue("cbShowAll");

            result += this.SwapView("uccStatusGrids", this.PagePath + "/UseStatusGrids.ascx");

            return result;
        }

        #region Public methods
        /// <summary>
        /// Entry point. It sets the application key, loads the record, and then either opens the
        /// status page in an 800 by 636 window (modal) or makes it this applet's view page. A
        /// failed load is turned into an exception so it reaches the same error box as other
        /// failures, and the failing Result is still returned.
        /// </summary>
        public Result InitView(bool bModal, object objKey)
        {
            Result resultStatus = Result.Success;
            try
            {
                IUseApplication objAppl = (IUseApplication)CompList.GetByID(m_Use);
                // objKey must be a boxed int. Any other type makes the cast throw, and the catch
                // below shows that in the error box.
                objAppl.UseApplicationKey = (int)objKey;

                resultStatus = objAppl.LoadByKey();

                if (resultStatus.IsSuccess)
                {
                    if (bModal)
                    {
                        resultStatus = this.OpenWindow(this.PagePath + "/UseCheckApplicationStatus.aspx", 800, 636);
                    }
                    else
                    {
                        SetViewPage(this.PagePath + "/UseCheckApplicationStatus.aspx");
                    }
                }
                else
                {
                    // Throwing here skips the page opening. The Result already assigned from
                    // LoadByKey is what the method returns after the catch.
                    throw new Exception(resultStatus.Description);
                }

            }
            catch (Exception iErr)
            {
                OpenErrorBox(iErr);
            }

            return resultStatus;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Fills the miscellaneous grid with the "Formula" rows. Unlike the other loaders it builds
        /// no sub-grid: every Formula row becomes a master row, whatever its key. The first column
        /// of each master row takes row[3], the item status, instead of row[0].
        /// </summary>
        public Result LoadMiscellaneousStatusGrid(DataTable dtStatus, bool bShowGrid)
        {
            Result resultStatus = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            // Suffix M gives column names such as gcStatusM and gcProcessStateKeyM, matching the
            // names the grid's columns use.
            resultStatus += InitilizeDatatable(ref dtMaster, ref dtChild, "Formula");

            foreach (DataRow row in dtStatus.Rows)
            {
                // Rows are copied by position, so position 4 of a status row lands in the gcType
                // column. Its text decides which grid the row belongs to.
                if (row[4].ToString() == "Formula")
                {
                    // Eleven values fill the first eleven of the twelve master columns;
                    // gcItemTypeM keeps its default value.
                    dtMaster.Rows.Add(
                        row[3],
                        row[1],
                        row[2],
                        row[3],
                        row[4],
                        row[5],
                        row[6],
                        row[7],
                        row[8],
                        row[9],
                        row[10]);
                }
            }


            Grid grid = (Grid)FindControl("gMiscStatus");
            GroupBox gb;

            // When this grid is not to be shown, it is taken out of the status group box. It then
            // does not render and does not consume a stacking slot, because SetGridTop is never
            // reached for it.
            if (grid != null && !bShowGrid)
            {
                gb = (GroupBox)FindControl("gbStatus");
                if (gb != null)
                {
                    gb.Controls.Remove(grid);
                }
            }

            // With no Formula rows nothing is filled and GridTop is not advanced, so no gap is
            // left for this grid.
            if (dtMaster.Rows.Count > 0)
            {
                if (bShowGrid)
                {
                    if (grid != null)
                    {
                        // Places this grid at the current offset and advances the offset for
                        // whichever grid is placed next.
                        SetGridTop(grid);
                        grid.AddData(dtMaster);

                        for (int i = 0; i < dtMaster.Rows.Count;i++ )
                        {
                            // ItemArray[3] is gcItemStatusM. A status containing "Pending"
                            // anywhere, e.g. "Awaiting Pending Fee", turns the status cell red.
                            // ItemArray[7], gcProcessStateKeyM, identifies the row.
                            if (dtMaster.Rows[i].ItemArray[3].ToString().IndexOf("Pending") != -1)
                            {
                                grid.State.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
                                    "gcStatusM", Color.Red);
                            }
                        }
                    }
                    else
                    {
                        // When no Grid control is found on this request, the saved GridState found
                        // by name is filled instead and refreshed so the new rows show. This path
                        // applies no cell colouring.
                        GridState gs = (GridState)GetControlValueContaining("gMiscStatus");
                        if (gs != null)
                        {
                            gs.AddData(dtMaster);
                            gs.Refresh(true);
                        }
                    }
                }


            }

            return resultStatus;
        }

        /// <summary>
        /// Fills the required-fields grid from "Required" rows, all as master rows. Visibility
        /// follows the data rather than bShowGrid: the grid is removed when there are no rows and
        /// filled otherwise.
        /// </summary>
        public Result LoadRequiredFieldsStatusGrid(DataTable dtStatus, bool bShowGrid)
        {
            Result resultStatus = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            // Suffix RF yields names such as gcStatusRF, which the colouring calls below address.
            resultStatus += InitilizeDatatable(ref dtMaster, ref dtChild, "Required");

            foreach (DataRow row in dtStatus.Rows)
            {
                if (row[4].ToString() == "Required")
                {
                    dtMaster.Rows.Add(
                        row[3],
                        row[1],
                        row[2],
                        row[3],
                        row[4],
                        row[5],
                        row[6],
                        row[7],
                        row[8],
                        row[9],
                        row[10]);
                }
            }

            Grid grid = (Grid)FindControl("gRequiredStatus");

            // A found grid is removed when there are zero rows. If the grid is not found and there
            // are zero rows, nothing happens at all.
            if (grid != null && dtMaster.Rows.Count == 0)
            {
                GroupBox gb = (GroupBox)FindControl("gbStatus");
                if (gb != null)
                {
                    gb.Controls.Remove(grid);
                }
            }
            else if (dtMaster.Rows.Count > 0)
            {
                if (grid != null)
                {
                    // Positioning happens only when the grid control exists. The GridState
                    // fallback below leaves GridTop untouched.
                    SetGridTop(grid);
                    grid.AddData(dtMaster);

                    for (int i = 0; i < dtMaster.Rows.Count; i++)
                    {
                        // When gcStatusRF (position 0) equals "Successful", the status cell is
                        // painted black. Any other value, including an empty one, paints it red.
                        if (dtMaster.Rows[i].ItemArray[0].ToString() != "Successful")
                        {
                            grid.State.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
                                "gcStatusRF", Color.Red);
                        }
                        else
                        {
                            grid.State.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
                               "gcStatusRF", Color.Black);
                        }
                    }
                }

                else
                {
                    // Fallback when the control is absent: the saved state is filled and
                    // refreshed, again without colouring.
                    GridState gs = (GridState)GetControlValueContaining("gRequiredStatus");
                    if (gs != null)
                    {
                        gs.AddData(dtMaster);
                        gs.Refresh(true);
                    }
                }
            }

            return resultStatus;
        }

        /// <summary>
        /// Builds the open-case grid. An "Open Case" row whose key is "0" becomes a master row; one
        /// with any other key becomes a child row shown in a sub-grid. Master status cells are
        /// coloured by outcome, and the grid state is refreshed once at the end.
        /// </summary>
        public Result LoadOpenCaseStatusGrid(DataTable dtStatus, bool bShowGrid)
        {
            Result resultStatus = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            resultStatus += InitilizeDatatable(ref dtMaster, ref dtChild, "Open Case");

            foreach (DataRow row in dtStatus.Rows)
            {
                // The key text decides the table: "15" sends a row to dtChild and "0" sends it to
                // dtMaster. A DBNull key prints as an empty string, which is not "0", so that row
                // also goes to dtChild.
                if (row[4].ToString() == "Open Case" && row[5].ToString() != "0")
                {
                    // Only child rows pass their due date through IsMinDate, so a minimum-date
                    // placeholder shows as blank in the sub-grid.
                    dtChild.Rows.Add(
                        row[0],
                        row[1],
                        row[2],
                        row[3],
                        row[4],
                        row[5],
                        row[6],
                        row[7],
                        row[8],
                        IsMinDate(row[9].ToString()),
                        row[10]);

                }
                else if (row[4].ToString() == "Open Case")
                {
                    // Master rows copy their due date unchanged.
                    dtMaster.Rows.Add(
                        row[0],
                        row[1],
                        row[2],
                        row[3],
                        row[4],
                        row[5],
                        row[6],
                        row[7],
                        row[8],
                        row[9],
                        row[10]);
                }

            }

            Grid grid = (Grid)FindControl("gOpenCaseStatus");

            // A hidden grid is removed from the group box before any data work, so a later fill
            // never targets a removed control.
            if (grid != null && !bShowGrid)
            {
                GroupBox gb = (GroupBox)FindControl("gbStatus");
                if (gb != null)
                {
                    gb.Controls.Remove(grid);
                }
            }

            if (dtMaster.Rows.Count > 0)
            {
                if (bShowGrid)
                {
                    // oGrid holds either the Grid control or its saved GridState, and
                    // LoadOpenCaseSubGrids tells the two apart with as-casts. gridState refers to
                    // state on both paths, so the colouring loop below works either way.
                    object oGrid = null;
                    GridState gridState = null;

                    if (grid != null)
                    {
                        SetGridTop(grid);
                        gridState = grid.State;
                        oGrid = grid;
                    }
                    else
                    {
                        gridState = (GridState)GetControlValueContaining("gOpenCaseStatus");
                        oGrid = gridState;
                    }

                    // Neither a control nor saved state was found, so nothing is filled or
                    // coloured and the Result stays as built so far.
                    if (oGrid != null)
                    {
                        // Master and child data are loaded first. The loop then targets master
                        // rows by their gcProcessStateKeyOC value at position 7.
                        resultStatus += LoadOpenCaseSubGrids(oGrid, dtMaster, dtChild);

                        for (int i = 0; i < dtMaster.Rows.Count; i++)
                        {
                            if (dtMaster.Rows[i].ItemArray[0].ToString() != "Successful")
                            {
                                gridState.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
                                    "gcStatusOC", Color.Red);
                            }
                            else
                            {
                                gridState.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
                                  "gcStatusOC", Color.Black);
                            }
                        }

                        // A single refresh after colouring pushes the final data and colours to
                        // the grid. On the GridState path the sub-grid loader has already
                        // refreshed once.
                        gridState.Refresh(true);
                    }
                }
            }

            return resultStatus;
        }

        /// <summary>
        /// Adds master rows and, when there are children, a sub-grid bound to dtChild through
        /// gcProcessStateKeyOC, so a master row groups the child rows that share its process state
        /// key. Child rows are black when "Successful" and red otherwise. The GridState path
        /// reloads data and sub-data but adds no columns.
        /// </summary>
        public Result LoadOpenCaseSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            Result resultStatus = Result.Success;

            Grid grid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (grid != null)
                {
                    grid.AddData(dtMaster);

                    // Sets the whole grid's default text colour to red; the loop below sets black
                    // on each successful child row.
                    grid.ForeColor = Color.Red;

                    // Without child rows no sub-column binding is added, so the grid shows master
                    // rows only.
                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind bind1 = new GridSubColumnBind();
                        grid.Columns.Add(bind1);

                        // PrimaryColumn names the column whose value links master and child rows.
                        // Both tables carry gcProcessStateKeyOC at position 7 because
                        // InitilizeDatatable gives them the same leading columns.
                        bind1.PrimaryColumn = "gcProcessStateKeyOC";
                        grid.SubDataSource = dtChild;

                        GridColumn col;

                        // The hidden key column supplies the value that the zoom on the
                        // description column reads.
                        col = new GridColumn("gcKeyOC", "Number", "gcKeyOC");
                        col.DataType = DataType.String;
                        col.HideAlways = true;
                        bind1.Columns.Add(col);

                        // Clicking the description zooms to the case viewer applet using the
                        // hidden gcKeyOC value, and names ZoomOpenCaseDelegate as the method tied
                        // to that zoom.
                        col = new GridColumn("gcItemDescriptionOC", "Number", "gcItemDescriptionOC");
                        col.Width = 500;
                        col.ZoomColumn = "gcKeyOC";
                        col.ZoomDelegate = "ZoomOpenCaseDelegate";
                        col.Zoom = "Welririx.CDR.CodeEnforcement.CaseViewerApplet";
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcItemStatusOC", "Status", "gcItemStatusOC");
                        col.Width = m_GridSpacing;
                        bind1.Columns.Add(col);

                        // Hidden link column. Its name must match PrimaryColumn above and the
                        // child table's column.
                        col = new GridColumn("gcProcessStateKeyOC", "gcProcessStateKey", "gcProcessStateKeyOC");
                        col.HideAlways = true;
                        bind1.Columns.Add(col);

                        bind1.AddStyleColumn();
                    }

                    // Colours each child row by its own status. With an empty dtChild the loop
                    // does nothing.
                    foreach (DataRow row in dtChild.Rows)
                    {
                        grid.SetRowForeground(row, row["gcStatusOC"].ToString() == 
                            "Successful" ? 
                            System.Drawing.Color.Black : System.Drawing.Color.Red);
                    }
                }
                else
                {
                    GridState gs = oGrid as GridState;

                    if (gs != null)
                    {
                        // Data is added before the sub-source is set and the state refreshed, so
                        // both tables appear together.
                        gs.AddData(dtMaster);

                        gs.SubDataSource = dtChild;
                        gs.Refresh(true);

                        foreach (DataRow row in dtChild.Rows)
                        {
                            gs.SetRowForeground(row, row["gcStatusOC"].ToString() ==
                            "Successful" ?
                            System.Drawing.Color.Black : System.Drawing.Color.Red);
                        }

                    }
                }
            }

            return resultStatus;
        }

        /// <summary>
        /// Handler named by the open-case zoom column. It reloads the application by its current
        /// key with collections processed recursively. If the process state still matches
        /// CurrentMS, only the open-case grid is rebuilt. Otherwise the status grid control is
        /// swapped in again and the status, process state and comments fields are set from the
        /// reloaded record.
        /// </summary>
        public Result ZoomOpenCaseDelegate()
        {
            Result resultStatus = Result.Success;

            // The starting 1 is replaced by the component's key before it is ever used.
            int iKey = 1;
            IUseApplication objUse = (IUseApplication)CompList.GetByID(m_Use);

            if (objUse != null)
            {
                iKey = objUse.UseApplicationKey;

                // Clear wipes the component, so the key is saved first and written back before
                // LoadByKey.
                objUse.Clear();
                objUse.ProcessCollectionsRecursively = true;
                objUse.UseApplicationKey = iKey;

                resultStatus = objUse.LoadByKey();
                // A successful call that found no data skips all refreshing and returns that
                // Result.
                if (resultStatus.IsSuccess && !resultStatus.IsNoDataFound)
                {
                    // CurrentMS is unboxed without a check, so InitialLoad(string) must already
                    // have stored it.
                    int iCurrentMilestone = (int)GetStateValue(m_CurrentMilestone);

                    if (iCurrentMilestone == objUse.ProcessState.ProcessStateKey)
                    {
                        // The milestone is unchanged, so the set of visible grids is unchanged,
                        // and only this grid's rows are reloaded using the stored ShowUseGrid.
                        resultStatus = LoadStatusGrid(ShowAllFlag, UseGridFlags.OpenCases);
                    }
                    else
                    {
                        // The milestone has moved, so the whole grid control is swapped in again.
                        // GetDecoratedName turns the plain control names into this applet's names
                        // for the header fields.
                        resultStatus += this.SwapView("uccStatusGrids", PagePath + "/UseStatusGrids.ascx");

                        SetControlValue(GetDecoratedName("ebStatus"), objUse.UseApplicationStatus.Code);
                        SetControlValue(GetDecoratedName("ebProcessState"), objUse.ProcessState.Code);
                        SetControlValue(GetDecoratedName("hcComments"), objUse.ProcessState.Comments);
                    }
                }
            }

            return resultStatus;
        }

        /// <summary>
        /// Same split as the open-case loader, applied to "Condition" rows: key "0" goes to master
        /// and any other key goes to child. Child due dates are copied unchanged, without
        /// IsMinDate.
        /// </summary>
        public Result LoadConditionStatusGrid(DataTable dtStatus, bool bShowGrid)
        {
            Result resultStatus = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            // Suffix C gives names such as gcStatusC and gcProcessStateKeyC, which the sub-grid
            // binding and the colouring rely on.
            resultStatus += InitilizeDatatable(ref dtMaster, ref dtChild, "Condition");

            foreach (DataRow row in dtStatus.Rows)
            {
                if (row[4].ToString() == "Condition" && row[5].ToString() != "0")
                {
                    dtChild.Rows.Add(
                        row[0],
                        row[1],
                        row[2],
                        row[3],
                        row[4],
                        row[5],
                        row[6],
                        row[7],
                        row[8],
                        row[9],
                        row[10]);

                }
                else if (row[4].ToString() == "Condition")
                {
                    dtMaster.Rows.Add(
                        row[0],
                        row[1],
                        row[2],
                        row[3],
                        row[4],
                        row[5],
                        row[6],
                        row[7],
                        row[8],
                        row[9],
                        row[10]);
                }


            }

            Grid grid = (Grid)FindControl("gCondStatus");

            // The grid is removed only when it was found and is flagged hidden. A missing control
            // with the flag off has nothing to remove.
            if (grid != null && !bShowGrid)
            {
                GroupBox gb = (GroupBox)FindControl("gbStatus");
                if (gb != null)
                {
                    gb.Controls.Remove(grid);
                }
            }


            if (dtMaster.Rows.Count > 0)
            {
                if (bShowGrid)
                {
                    object oGrid = null;
                    GridState gridState = null;

                    if (grid != null)
                    {

                        // Positions the conditions grid below any grid placed earlier in the same
                        // pass.
                        SetGridTop(grid);

                        gridState = grid.State;
                        oGrid = grid;
                    }
                    else
                    {
                        gridState = (GridState)GetControlValueContaining("gCondStatus");
                        oGrid = gridState;
                    }

                    if (oGrid != null)
                    {
                        // Sub-grid setup and data loading happen before master cells are coloured
                        // by gcStatusC.
                        resultStatus += LoadConditionSubGrids(oGrid, dtMaster, dtChild);

                        for (int i = 0; i < dtMaster.Rows.Count; i++)
                        {
                            if (dtMaster.Rows[i].ItemArray[0].ToString() != "Successful")
                            {
                                gridState.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
                                    "gcStatusC", Color.Red);
                            }
                            else
                            {
                                gridState.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
                                  "gcStatusC", Color.Black);
                            }
                        }

                        // Refreshes once after colouring so the state carries the final colours.
                        gridState.Refresh(true);
                    }


                }
            }

            return resultStatus;
        }

        /// <summary>
        /// Works like the open-case sub-grid loader but hides the binding itself, marks the
        /// description for HTML editing, and sets gcKeyC as a zoom column without naming a zoom
        /// applet or delegate. The default grid colour is not changed here.
        /// </summary>
        public Result LoadConditionSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            Result resultStatus = Result.Success;

            Grid grid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (grid != null)
                {
                    grid.AddData(dtMaster);

                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind bind1 = new GridSubColumnBind();
                        grid.Columns.Add(bind1);

                        // Master and child rows are linked through gcProcessStateKeyC, found at
                        // position 7 in both tables.
                        bind1.PrimaryColumn = "gcProcessStateKeyC";
                        bind1.HideAlways = true;
                        grid.SubDataSource = dtChild;

                        GridColumn col;

                        col = new GridColumn("gcKeyC", "Number", "gcKeyC");
                        col.HideAlways = true;
                        col.ZoomColumn = "gcKeyC";
                        col.DataType = DataType.String;
                        bind1.Columns.Add(col);

                        // The type column is set up but always hidden, so its width has no visible
                        // effect.
                        col = new GridColumn("gcTypeC", "Type", "gcTypeC");
                        col.HideAlways = true;
                        col.Width = 100;
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcItemDescriptionC", "Description", "gcItemDescriptionC");
                        col.Width = m_GridSpacing;
                        col.UseHTMLEditor = true;
                        bind1.Columns.Add(col);

                        // The hidden gcStatusC column holds the value that the row colouring below
                        // tests, while gcItemStatusC is the visible status text.
                        col = new GridColumn("gcStatusC", "Status", "gcStatusC");
                        col.HideAlways = true;
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcItemStatusC", "Status", "gcItemStatusC");
                        col.Width = m_GridSpacing;
                        bind1.Columns.Add(col);

                        // The caption "gcProcessStateKeyFee" is never seen because the column is
                        // always hidden. Linking uses the column name gcProcessStateKeyC.
                        col = new GridColumn("gcProcessStateKeyC", "gcProcessStateKeyFee", "gcProcessStateKeyC");
                        col.HideAlways = true;
                        bind1.Columns.Add(col);

                        bind1.AddStyleColumn();
                    }

                    foreach (DataRow row in dtChild.Rows)
                    {
                        // A child row is black only when gcStatusC is exactly "Successful"; any
                        // other text, including "Passed", makes it red.
                        grid.SetRowForeground(row, row["gcStatusC"].ToString() == 
                            "Successful" ? 
                            System.Drawing.Color.Black : System.Drawing.Color.Red);
                    }
                }
                else
                {
                    GridState gs = oGrid as GridState;

                    if (gs != null)
                    {
                        gs.AddData(dtMaster);

                        gs.SubDataSource = dtChild;
                        gs.Refresh(true);

                        foreach (DataRow row in dtChild.Rows)
                        {
                            gs.SetRowForeground(row, row["gcStatusC"].ToString() == 
                                "Successful" ? 
                                System.Drawing.Color.Black : System.Drawing.Color.Red);
                        }
                    }
                }


            }

            return resultStatus;
        }

        /// <summary>
        /// Builds the professional-license grid from "Required License" rows, with key "0" going to
        /// master and other keys to child. The type text must match exactly, including the space
        /// and the capitals.
        /// </summary>
        public Result LoadLicenseStatusGrid(DataTable dtStatus, bool bShowGrid)
        {

            Result resultStatus = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            // "Required License" maps to suffix PF, so this grid's columns are named gcStatusPF,
            // gcKeyPF and so on.
            resultStatus += InitilizeDatatable(ref dtMaster, ref dtChild, "Required License");

            foreach (DataRow row in dtStatus.Rows)
            {
                // Only "Required License" rows are considered. "Required" rows belong to the
                // required-fields grid, because the equality test does not match the longer text.
                if (row[4].ToString() == "Required License" && row[5].ToString() != "0")
                {
                    dtChild.Rows.Add(
                        row[0],
                        row[1],
                        row[2],
                        row[3],
                        row[4],
                        row[5],
                        row[6],
                        row[7],
                        row[8],
                        row[9],
                        row[10]);

                }
                else if (row[4].ToString() == "Required License")
                {
                    dtMaster.Rows.Add(
                        row[0],
                        row[1],
                        row[2],
                        row[3],
                        row[4],
                        row[5],
                        row[6],
                        row[7],
                        row[8],
                        row[9],
                        row[10]);
                }

            }

            Grid grid = (Grid)FindControl("gLicenseStatus");

            // Hidden here means removed from gbStatus. The rows built above are then simply
            // dropped.
            if (grid != null && !bShowGrid)
            {
                GroupBox gb = (GroupBox)FindControl("gbStatus");
                if (gb != null)
                {
                    gb.Controls.Remove(grid);
                }
            }

            if (dtMaster.Rows.Count > 0)
            {
                if (bShowGrid)
                {
                    object oGrid = null;
                    GridState gridState = null;

                    if (grid != null)
                    {

                        // Stacks this grid below any grid already placed in the same pass.
                        SetGridTop(grid);

                        gridState = grid.State;
                        oGrid = grid;
                    }
                    else
                    {
                        gridState = (GridState)GetControlValueContaining("gLicenseStatus");
                        oGrid = gridState;
                    }

                    if (oGrid != null)
                    {

                        // Sub-grid and data go in before the status cells of master rows are
                        // coloured by gcStatusPF.
                        resultStatus += LoadLicenseSubGrids(oGrid, dtMaster, dtChild);


                        for (int i = 0; i < dtMaster.Rows.Count; i++)
                        {
                            if (dtMaster.Rows[i].ItemArray[0].ToString() != "Successful")
                            {
                                gridState.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), 
                                    "gcStatusPF", Color.Red);
                            }
                            else
                            {
                                gridState.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), 
                                    "gcStatusPF", Color.Black);
                            }
                        }

                        // Final refresh so the grid state reflects the colours just set.
                        gridState.Refresh(true);


                    }

                }

            }

            return resultStatus;


        }


        /// <summary>
        /// Adds master rows and, when children exist, a hidden sub-column binding on
        /// gcProcessStateKeyPF with key, description, status and link columns. Children are black
        /// only when gcStatusPF is "Successful".
        /// </summary>
        public Result LoadLicenseSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            Result resultStatus = Result.Success;

            Grid grid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (grid != null)
                {
                    grid.AddData(dtMaster);

                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind bind1 = new GridSubColumnBind();
                        grid.Columns.Add(bind1);

                        // gcProcessStateKeyPF links each child to its master row; both tables have
                        // it at position 7.
                        bind1.PrimaryColumn = "gcProcessStateKeyPF";
                        bind1.HideAlways = true;
                        grid.SubDataSource = dtChild;

                        GridColumn col;

                        col = new GridColumn("gcKeyPF", "Number", "gcKeyPF");
                        col.HideAlways = true;
                        col.ZoomColumn = "gcKeyPF";
                        col.DataType = DataType.String;
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcItemDescriptionPF",
                            "Required License", "gcItemDescriptionPF");
                        col.Width = 700;
                        // The 400px Unit replaces the 700 set just above, so the column renders
                        // 400px wide.
                        col.Width = System.Web.UI.WebControls.Unit.Parse("400px");
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcItemStatusPF", "Status", "gcItemStatusPF");
                        col.Width = m_GridSpacing;
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcProcessStateKeyPF", "gcProcessStateKey", "gcProcessStateKeyPF");
                        col.HideAlways = true;
                        bind1.Columns.Add(col);

                        bind1.AddStyleColumn();
                    }

                    foreach (DataRow row in dtChild.Rows)
                    {
                        // Each child row gets black or red according to its own gcStatusPF,
                        // independent of the master row's colour.
                        grid.SetRowForeground(row, row["gcStatusPF"].ToString() ==
                            "Successful" ?
                            System.Drawing.Color.Black : System.Drawing.Color.Red);
                    }
                }
                else
                {
                    GridState gs = oGrid as GridState;

                    if (gs != null)
                    {
                        // GridState path: data is reloaded and refreshed without adding columns,
                        // then child rows are coloured.
                        gs.AddData(dtMaster);

                        gs.SubDataSource = dtChild;
                        gs.Refresh(true);

                        foreach (DataRow row in dtChild.Rows)
                        {
                            gs.SetRowForeground(row, row["gcStatusPF"].ToString() ==
                                "Successful" ?
                                System.Drawing.Color.Black : System.Drawing.Color.Red);
                        }
                    }
                }


            }
            return resultStatus;
        }

        /// <summary>
        /// Builds the fee grid from "Fee" rows, with key "0" going to master and other keys to
        /// child. Master status cells are coloured by gcStatusFee; child rows are coloured in
        /// LoadFeeSubGrids.
        /// </summary>
        public Result LoadFeeStatusGrid(DataTable dtStatus, bool bShowGrid)
        {

            Result resultStatus = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            // "Fee" keeps its whole name as the suffix, giving gcStatusFee, gcKeyFee and
            // gcProcessStateKeyFee.
            resultStatus += InitilizeDatatable(ref dtMaster, ref dtChild, "Fee");

            foreach (DataRow row in dtStatus.Rows)
            {
                if (row[4].ToString() == "Fee" && row[5].ToString() != "0")
                {
                    dtChild.Rows.Add(
                        row[0],
                        row[1],
                        row[2],
                        row[3],
                        row[4],
                        row[5],
                        row[6],
                        row[7],
                        row[8],
                        row[9],
                        row[10]);

                }
                else if (row[4].ToString() == "Fee")
                {
                    dtMaster.Rows.Add(
                        row[0],
                        row[1],
                        row[2],
                        row[3],
                        row[4],
                        row[5],
                        row[6],
                        row[7],
                        row[8],
                        row[9],
                        row[10]);
                }

            }

            Grid grid = (Grid)FindControl("gFeeStatus");

            // Removing the control when hidden happens before the row-count check, so an empty
            // hidden grid is removed too.
            if (grid != null && !bShowGrid)
            {
                GroupBox gb = (GroupBox)FindControl("gbStatus");
                if (gb != null)
                {
                    gb.Controls.Remove(grid);
                }
            }


            if (dtMaster.Rows.Count > 0)
            {
                if (bShowGrid)
                {
                    object oGrid = null;
                    GridState gridState = null;

                    if (grid != null)
                    {

                        // Places the fee grid at the next free offset and advances it.
                        SetGridTop(grid);

                        gridState = grid.State;
                        oGrid = grid;
                    }
                    else
                    {
                        gridState = (GridState)GetControlValueContaining("gFeeStatus");
                        oGrid = gridState;
                    }

                    if (oGrid != null)
                    {

                        // Fills the grid and its sub-grid before the master colouring below.
                        resultStatus += LoadFeeSubGrids(oGrid, dtMaster, dtChild);

                        for (int i = 0; i < dtMaster.Rows.Count; i++)
                        {
                            // Master cells use only "Successful" as the black case. Child rows in
                            // LoadFeeSubGrids also accept "Passed".
                            if (dtMaster.Rows[i].ItemArray[0].ToString() != "Successful")
                            {
                                gridState.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
                                    "gcStatusFee", Color.Red);
                            }
                            else
                            {
                                gridState.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
                                    "gcStatusFee", Color.Black);
                            }
                        }

                        gridState.Refresh(true);
                    }

                }

            }
            return resultStatus;
        }

        /// <summary>
        /// Adds fee master rows and, when children exist, a hidden sub-column binding on
        /// gcProcessStateKeyFee. Child rows count as satisfied when their status is "Successful" or
        /// "Passed"; both show black and anything else shows red.
        /// </summary>
        public Result LoadFeeSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            Result resultStatus = Result.Success;

            Grid grid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (grid != null)
                {
                    grid.AddData(dtMaster);

                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind bind1 = new GridSubColumnBind();
                        grid.Columns.Add(bind1);

                        // The link column name matches the hidden gcProcessStateKeyFee column
                        // added last and position 7 of both tables.
                        bind1.PrimaryColumn = "gcProcessStateKeyFee";
                        bind1.HideAlways = true;
                        grid.SubDataSource = dtChild;

                        GridColumn col;

                        col = new GridColumn("gcKeyFee", "Number", "gcKeyFee");
                        col.HideAlways = true;
                        col.ZoomColumn = "gcKeyFee";
                        col.DataType = DataType.String;
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcItemDescriptionFee", "Description", "gcItemDescriptionFee");
                        col.Width = 700;
                        // The Unit assignment overrides the 700 set just before, leaving the
                        // description 400px wide.
                        col.Width = System.Web.UI.WebControls.Unit.Parse("400px");
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcItemStatusFee", "Status", "gcItemStatusFee");
                        col.Width = m_GridSpacing;
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcProcessStateKeyFee", "gcProcessStateKeyFee", "gcProcessStateKeyFee");
                        col.HideAlways = true;
                        bind1.Columns.Add(col);

                        bind1.AddStyleColumn();
                    }

                    foreach (DataRow row in dtChild.Rows)
                    {
                        // "Passed" is accepted alongside "Successful" here, unlike the condition
                        // and license sub-grids.
                        grid.SetRowForeground(row, row["gcStatusFee"].ToString() == "Successful"
                            || row["gcStatusFee"].ToString() == "Passed"
                             ? System.Drawing.Color.Black : System.Drawing.Color.Red);
                    }


                }
                else
                {
                    GridState gs = oGrid as GridState;

                    if (gs != null)
                    {
                        // GridState path: master data first, then sub-data, then a refresh, then
                        // colouring of the child rows.
                        gs.AddData(dtMaster);

                        gs.SubDataSource = dtChild;
                        gs.Refresh(true);


                        foreach (DataRow row in dtChild.Rows)
                        {
                            gs.SetRowForeground(row, row["gcStatusFee"].ToString() == "Successful"
                                || row["gcStatusFee"].ToString() == "Passed"
                                 ? System.Drawing.Color.Black : System.Drawing.Color.Red);
                        }
                    }

                }
            }

            return resultStatus;
        }

        /// <summary>
        /// Builds the review grid from "Review" rows. Child rows copy fourteen fields, filling the
        /// extra gcSeriesNumR and gcIsPartialR columns, and run the due date through IsMinDate.
        /// Master rows copy twelve fields, filling every master column.
        /// </summary>
        public Result LoadReviewStatusGrid(DataTable dtStatus, bool bShowGrid)
        {
            Result resultStatus = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            // Suffix R names the columns gcStatusR, gcKeyR and so on, which the review sub-grid
            // columns reference.
            resultStatus += InitilizeDatatable(ref dtMaster, ref dtChild, "Review");

            foreach (DataRow row in dtStatus.Rows)
            {
                // Indexing row[13] needs a status table with at least fourteen columns. This
                // matters only once a Review row is met, because the && and else-if tests stop
                // evaluation for other types first.
                if (row[4].ToString() == "Review" && row[5].ToString() != "0")
                {
                    dtChild.Rows.Add(
                            row[0],
                            row[1],
                            row[2],
                            row[3],
                            row[4],
                            row[5],
                            row[6],
                            row[7],
                            row[8],
                            IsMinDate(row[9].ToString()),
                            row[10],
                            row[11],
                            row[12],
                            row[13]);

                }
                else if (row[4].ToString() == "Review")
                {
                    dtMaster.Rows.Add(
                        row[0],
                        row[1],
                        row[2],
                        row[3],
                        row[4],
                        row[5],
                        row[6],
                        row[7],
                        row[8],
                        row[9],
                        row[10],
                        row[11]);
                }
            }

            // The review grid control is named grevStatus, the same name DecorateGrid looks up.
            Grid grid = (Grid)FindControl("grevStatus");

            if (grid != null && !bShowGrid)
            {
                GroupBox gb = (GroupBox)FindControl("gbStatus");
                if (gb != null)
                {
                    gb.Controls.Remove(grid);
                }
            }

            if (dtMaster.Rows.Count > 0)
            {
                if (bShowGrid)
                {
                    object oGrid = null;
                    GridState gridState = null;

                    if (grid != null)
                    {

                        // Positions the review grid at the current offset. Since inspections load
                        // first in LoadGridWithStyle, reviews sit below a placed inspection grid.
                        SetGridTop(grid);

                        gridState = grid.State;
                        oGrid = grid;
                    }
                    else
                    {
                        gridState = (GridState)GetControlValueContaining("grevStatus");
                        oGrid = gridState;
                    }

                    if (oGrid != null)
                    {

                        // The sub-grid is set up before master cells are coloured by gcStatusR.
                        resultStatus += LoadReviewSubGrids(oGrid, dtMaster, dtChild);

                        for (int i = 0; i < dtMaster.Rows.Count; i++)
                        {
                            if (dtMaster.Rows[i].ItemArray[0].ToString() != "Successful")
                            {
                                gridState.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
                                    "gcStatusR", 
                                    Color.Red);
                            }
                            else
                            {
                                gridState.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
                                    "gcStatusR", 
                                    Color.Black);
                            }
                        }

                        gridState.Refresh(true);
                    }


                }

            }


            return resultStatus;
        }

        /// <summary>
        /// Adds review master rows in red by default and, when children exist, a sub-grid linked on
        /// gcProcessStateKeyR. Its visible key column zooms to the review viewer applet and names
        /// ZoomReviewDelegate, and the sub-grid shows type, series number, description, assignee,
        /// due date and status. Children are black when "Successful" or "Passed".
        /// </summary>
        public Result LoadReviewSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            Result resultStatus = Result.Success;

            Grid grid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (grid != null)
                {
                    grid.AddData(dtMaster);

                    // Red becomes the default text colour for the grid; successful child rows are
                    // set to black below.
                    grid.ForeColor = Color.Red;

                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind bind1 = new GridSubColumnBind();
                        grid.Columns.Add(bind1);

                        bind1.PrimaryColumn = "gcProcessStateKeyR";
                        grid.SubDataSource = dtChild;

                        GridColumn col;

                        col = new GridColumn("gcKeyR", "Number", "gcKeyR");
                        // The key column is its own zoom source here and stays visible, unlike the
                        // hidden keys of the condition, license and fee sub-grids.
                        col.ZoomColumn = "gcKeyR";
                        col.ZoomDelegate = "ZoomReviewDelegate";
                        col.Zoom = "Welririx.CDR.Use.UseReviewViewerApplet";
                        col.DataType = DataType.String;
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcItemTypeR", "Type", "gcItemTypeR");
                        col.Width = 100;
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcSeriesNumR", "#", "gcSeriesNumR");
                        col.Width = 30;
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcItemDescriptionR", "Description", "gcItemDescriptionR");
                        col.Width = 200;
                        col.UseHTMLEditor = true;


                        bind1.Columns.Add(col);

                        col = new GridColumn("gcAssignedToR", "Assigned To", "gcAssignedToR");
                        col.Width = 100;
                        bind1.Columns.Add(col);

                        // No width is set for the due date. Minimum-date values were already
                        // blanked by IsMinDate when the child rows were built.
                        col = new GridColumn("gcDueDateR", "Due Date", "gcDueDateR");
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcItemStatusR", "Status", "gcItemStatusR");
                        col.Width = 100;
                        bind1.Columns.Add(col);

                        // Hidden link column, matching PrimaryColumn and position 7 of both
                        // tables.
                        col = new GridColumn("gcProcessStateKeyR", "gcProcessStateKeyR", "gcProcessStateKeyR");
                        col.HideAlways = true;
                        bind1.Columns.Add(col);

                        bind1.AddStyleColumn();
                    }

                    foreach (DataRow row in dtChild.Rows)
                    {
                        grid.SetRowForeground(row, row["gcStatusR"].ToString() == "Successful"
                            || row["gcStatusR"].ToString() == "Passed"
                             ? System.Drawing.Color.Black : System.Drawing.Color.Red);
                    }

                }
                else
                {
                    GridState gs = oGrid as GridState;

                    if (gs != null)
                    {
                        // GridState path: reloads master and sub-data and refreshes without
                        // rebuilding columns, then colours child rows.
                        gs.AddData(dtMaster);

                        gs.SubDataSource = dtChild;
                        gs.Refresh(true);

                        foreach (DataRow row in dtChild.Rows)
                        {
                            gs.SetRowForeground(row, row["gcStatusR"].ToString() == "Successful"
                            || row["gcStatusR"].ToString() == "Passed"
                             ? System.Drawing.Color.Black : System.Drawing.Color.Red);
                        }
                    }
                }
            }

            return resultStatus;
        }

        /// <summary>
        /// Handler named by the review zoom column. It reloads the application recursively under
        /// the same key. If the process state still equals CurrentMS, only the review grid is
        /// rebuilt; otherwise the grid control is swapped in again and the header fields are
        /// refreshed.
        /// </summary>
        public Result ZoomReviewDelegate()
        {
            Result resultStatus = Result.Success;

            int iKey = 1;
            IUseApplication objUse = (IUseApplication)CompList.GetByID(m_Use);

            if (objUse != null)
            {
                iKey = objUse.UseApplicationKey;

                // The key is read before Clear and restored after it, because Clear resets the
                // component.
                objUse.Clear();
                objUse.ProcessCollectionsRecursively = true;
                objUse.UseApplicationKey = iKey;

                resultStatus = objUse.LoadByKey();
                if (resultStatus.IsSuccess && !resultStatus.IsNoDataFound)
                {
                    // The unboxing needs CurrentMS to have been stored by InitialLoad(string).
                    int iCurrentMilestone = (int)GetStateValue(m_CurrentMilestone);
                    if (iCurrentMilestone == objUse.ProcessState.ProcessStateKey)
                    {
                          // Reviews selects only LoadReviewStatusGrid in LoadGridWithStyle.
                          resultStatus = LoadStatusGrid(ShowAllFlag, UseGridFlags.Reviews);
                    }
                    else
                    {
                        resultStatus += this.SwapView("uccStatusGrids", PagePath + "/UseStatusGrids.ascx");

                        SetControlValue(GetDecoratedName("ebStatus"), objUse.UseApplicationStatus.Code);
                        SetControlValue(GetDecoratedName("ebProcessState"), objUse.ProcessState.Code);
                        SetControlValue(GetDecoratedName("hcComments"), objUse.ProcessState.Comments);
                    }
                }

            }

            return resultStatus;
        }

        /// <summary>
        /// Builds the inspection grid from "Inspection" rows, splitting them the same way as
        /// reviews. Child rows carry fourteen fields and a cleaned due date, and master rows carry
        /// twelve.
        /// </summary>
        public Result LoadInspectionStatusGrid(DataTable dtStatus, bool bShowGrid)
        {
            Result resultStatus = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            resultStatus += InitilizeDatatable(ref dtMaster, ref dtChild, "Inspection");

            foreach (DataRow row in dtStatus.Rows)
            {
                if (row[4].ToString() == "Inspection" && row[5].ToString() != "0")
                {
                    dtChild.Rows.Add(
                                row[0],
                                row[1],
                                row[2],
                                row[3],
                                row[4],
                                row[5],
                                row[6],
                                row[7],
                                row[8],
                                IsMinDate(row[9].ToString()),
                                row[10],
                                row[11],
                                row[12],
                                row[13]);

                }
                else if (row[4].ToString() == "Inspection")
                {
                    dtMaster.Rows.Add(
                        row[0],
                        row[1],
                        row[2],
                        row[3],
                        row[4],
                        row[5],
                        row[6],
                        row[7],
                        row[8],
                        row[9],
                        row[10],
                        row[11]);
                }

            }

            Grid grid = (Grid)FindControl("gInspStatus");

            // Removal is tied to the flag from ShowUseGrid.Inspections, set in ShowGrids by an
            // effective Inspection check.
            if (grid != null && !bShowGrid)
            {
                GroupBox gb = (GroupBox)FindControl("gbStatus");
                if (gb != null)
                {
                    gb.Controls.Remove(grid);
                }
            }


            if (dtMaster.Rows.Count > 0)
            {
                if (bShowGrid)
                {
                    object oGrid = null;
                    GridState gridState = null;

                    if (grid != null)
                    {
                        // First in LoadGridWithStyle's order, so on a full load a placed
                        // inspection grid takes offset 0.
                        SetGridTop(grid);

                        gridState = grid.State;
                        oGrid = grid;
                    }
                    else
                    {
                        gridState = (GridState)GetControlValueContaining("gInspStatus");
                        oGrid = gridState;
                    }

                    if (oGrid != null)
                    {

                        // The sub-grid is loaded before master status cells are coloured by
                        // gcStatusI.
                        resultStatus += LoadInspectionsSubGrids(oGrid, dtMaster, dtChild);

                        for (int i = 0; i < dtMaster.Rows.Count; i++)
                        {
                            if (dtMaster.Rows[i].ItemArray[0].ToString() != "Successful")
                            {
                                gridState.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
                                    "gcStatusI", Color.Red);
                            }
                            else
                            {
                                gridState.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusI", Color.Black);
                            }
                        }

                        gridState.Refresh(true);
                    }


                }
            }

            return resultStatus;
        }

        /// <summary>
        /// Adds inspection master rows and, when children exist, a sub-grid linked on
        /// gcProcessStateKeyI. Its key column zooms to the inspection viewer applet and names
        /// ZoomInspectionDelegate, and it adds type, series number, description, assignee,
        /// scheduled date, partial flag and status columns. Children are black when "Successful" or
        /// "Passed".
        /// </summary>
        public Result LoadInspectionsSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            Result resultStatus = Result.Success;

            Grid grid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (grid != null)
                {
                    grid.AddData(dtMaster);

                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind bind1 = new GridSubColumnBind();
                        grid.Columns.Add(bind1);

                        // The child table's gcProcessStateKeyI at position 7 links each inspection
                        // item to its master row.
                        bind1.PrimaryColumn = "gcProcessStateKeyI";
                        grid.SubDataSource = dtChild;

                        GridColumn col;

                        col = new GridColumn("gcKeyI", "Number", "gcKeyI");
                        col.ZoomColumn = "gcKeyI";
                        col.ZoomDelegate = "ZoomInspectionDelegate";
                        col.Zoom = "Welririx.CDR.Use.UseInspectionViewerApplet";
                        col.DataType = DataType.String;
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcItemTypeI", "Type", "gcItemTypeI");
                        col.Width = 100;
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcSeriesNumI", "#", "gcSeriesNumI");
                        col.Width = 30;
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcItemDescriptionI", "Description", "gcItemDescriptionI");
                        col.Width = 200;
                        col.UseHTMLEditor = true;
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcAssignedToI", "Assigned To", "gcAssignedToI");
                        col.Width = 100;
                        bind1.Columns.Add(col);

                        // The caption reads "Scheduled" for inspections, although the column name
                        // is gcDueDateI.
                        col = new GridColumn("gcDueDateI", "Scheduled", "gcDueDateI");
                        bind1.Columns.Add(col);

                        // Shows the gcIsPartialI value copied from position 13 of the status row.
                        col = new GridColumn("gcIsPartialI", "Partial", "gcIsPartialI");
                        col.Width = 50;
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcItemStatusI", "Status", "gcItemStatusI");
                        col.Width = 100;
                        bind1.Columns.Add(col);

                        col = new GridColumn("gcProcessStateKeyI", "gcProcessStateKeyI", "gcProcessStateKeyI");
                        col.HideAlways = true;
                        bind1.Columns.Add(col);

                        bind1.AddStyleColumn();
                    }
                    // Child colouring runs for both the Grid path and, further down, the GridState
                    // path.
                    foreach (DataRow row in dtChild.Rows)
                    {
                        grid.SetRowForeground(row, row["gcStatusI"].ToString() == 
                            "Successful"
                            || row["gcStatusI"].ToString() ==
                            "Passed" ?
                            System.Drawing.Color.Black : System.Drawing.Color.Red);
                    }
                }
                else
                {
                    GridState gs = oGrid as GridState;
                    
                    if (gs != null)
                    {
                        // GridState path: data, sub-data and refresh come before the child rows
                        // are coloured.
                        gs.AddData(dtMaster);

                        gs.SubDataSource = dtChild;
                        gs.Refresh(true);

                        foreach (DataRow row in dtChild.Rows)
                        {
                            gs.SetRowForeground(row, row["gcStatusI"].ToString() == 
                                "Successful" 
                                || row["gcStatusI"].ToString() ==
                                "Passed" ?
                                System.Drawing.Color.Black : System.Drawing.Color.Red);
                        }
                    }
                }


            }

            return resultStatus;
        }

        /// <summary>
        /// Handler named by the inspection zoom column. It reloads the application recursively,
        /// rebuilds only the inspection grid if the process state still equals CurrentMS, and
        /// otherwise swaps the grid control in again and refreshes the header fields.
        /// </summary>
        public Result ZoomInspectionDelegate()
        {
            Result resultStatus = Result.Success;

            int iKey = 1;
            IUseApplication objUse = (IUseApplication)CompList.GetByID(m_Use);

            if (objUse != null)
            {
                iKey = objUse.UseApplicationKey;

                // The key must be restored after Clear or LoadByKey would run without it.
                objUse.Clear();
                objUse.ProcessCollectionsRecursively = true;
                objUse.UseApplicationKey = iKey;

                resultStatus = objUse.LoadByKey();
                if (resultStatus.IsSuccess && !resultStatus.IsNoDataFound)
                {
                    int iCurrentMilestone = (int)GetStateValue(m_CurrentMilestone);
                    if (iCurrentMilestone == objUse.ProcessState.ProcessStateKey)
                    {
                         // Inspections selects only LoadInspectionStatusGrid, leaving the other
                         // grids as they are.
                         resultStatus = LoadStatusGrid(ShowAllFlag, UseGridFlags.Inspections);
                    }
                    else
                    {
                        resultStatus += this.SwapView("uccStatusGrids", PagePath + "/UseStatusGrids.ascx");

                        SetControlValue(GetDecoratedName("ebStatus"), objUse.UseApplicationStatus.Code);
                        SetControlValue(GetDecoratedName("ebProcessState"), objUse.ProcessState.Code);
                        SetControlValue(GetDecoratedName("hcComments"), objUse.ProcessState.Comments);
                    }
                }

            }
            return resultStatus;
        }

        /// <summary>
        /// Checkbox handler: it stores the new cbShowAll value and swaps the status grid control in
        /// again. The stored flag is what the zoom delegates later pass to LoadStatusGrid.
        /// </summary>
        public Result OnShowAllChecked()
        {
            Result resultStatus = Result.Success;

            ShowAllFlag = (bool)GetControlValue("cbShowAll");

            resultStatus += this.SwapView("uccStatusGrids", PagePath + "/UseStatusGrids.ascx");

            return resultStatus;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Decides which grids are visible and saves the result as a ShowUseGrid in state. If the
        /// application's current milestone is not valid, only the miscellaneous grid is shown.
        /// Otherwise the status checks for the current process state are loaded, and each effective
        /// check turns on the grid for its type. RequiredFields is never turned on here, and
        /// LoadRequiredFieldsStatusGrid does not read it.
        /// </summary>
        private Result ShowGrids(IUseApplication oUse)
        {
            Result resultStatus = Result.Success;

            ShowUseGrid displayGrids = new ShowUseGrid();
            // Every flag starts false, so a grid is shown only if a check below enables it. A
            // failed or empty load leaves them all false.
            displayGrids.Conditions = false;
            displayGrids.Fees = false;
            displayGrids.Inspections = false;
            displayGrids.Miscellaneous = false;
            displayGrids.OpenCases = false;
            displayGrids.ProfesionalLicenses = false;
            displayGrids.RequiredFields = false;
            displayGrids.Reviews = false;

            if (!oUse.IsCurrentMilestoneValid())
            {
                displayGrids.Miscellaneous = true;
            }
            else
            {
                // The collection is loaded for the application's current process state key.
                IProcessStateStatusCheckCollection pssCheck =
                    (IProcessStateStatusCheckCollection) ServerApplication.NewComponent("Welririx.CDR.Use.ProcessStateStatusCheckCollection", null, CurrentUser);

                if (pssCheck != null)
                {
                    pssCheck.ProcessState = oUse.ProcessState.ProcessStateKey;
                    resultStatus = pssCheck.Load();
                    // Requires success and also a Result other than NoDataFound, so an empty check
                    // list enables nothing.
                    if (resultStatus.IsSuccess && resultStatus != Result.NoDataFound)
                    {
                        foreach (IProcessStateStatusCheck psc in pssCheck)
                        {
                            // Checks that are not effective are ignored, whatever their type.
                            if (psc.IsEffective)
                            {
                                if (psc.CheckType == CheckApplication.CheckTypeCode.OpenCase)
                                    displayGrids.OpenCases = true;
                                // Mandatory and Permit checks share the conditions grid. Several
                                // effective checks of one type simply set the same flag again.
                                if (psc.CheckType == CheckApplication.CheckTypeCode.Mandatory || psc.CheckType == CheckApplication.CheckTypeCode.Permit)
                                    displayGrids.Conditions = true;
                                if (psc.CheckType == CheckApplication.CheckTypeCode.Fees)
                                    displayGrids.Fees = true;
                                if (psc.CheckType == CheckApplication.CheckTypeCode.Inspection)
                                    displayGrids.Inspections = true;
                                if (psc.CheckType == CheckApplication.CheckTypeCode.Review)
                                    displayGrids.Reviews = true;
                                if (psc.CheckType == CheckApplication.CheckTypeCode.Formula)
                                    displayGrids.Miscellaneous = true;
                                if (psc.CheckType == CheckApplication.CheckTypeCode.RequiredLicense)
                                    displayGrids.ProfesionalLicenses = true;
                            }
                        }
                    }
                }
            }

            // Saved whatever the load result, so LoadGridWithStyle finds a struct once this has
            // run.
            SaveStateValue(m_ShowGrid, displayGrids);
            return resultStatus;
        }
        /// <summary>
        /// Asks the application for its status rows, using case status codes from
        /// GetStatusCheckStatusCodes, then hands them to LoadGridWithStyle with the given flags.
        /// The Result of CheckApplicationStatus is not inspected; only the returned table decides.
        /// With no rows, no grid is touched and Success is returned.
        /// </summary>
        private Result LoadStatusGrid(bool bShowAll, UseGridFlags flags)
        {
            Result resultStatus = Result.Success;

            IUseApplication objUse = (IUseApplication)CompList.GetByID(m_Use);

            if (objUse != null)
            {
                DataTable dtStatus = new DataTable();

                // dtStatus is passed by ref, so the call may replace the empty table, even with
                // null, which the test below allows for.
                objUse.CheckApplicationStatus(bShowAll, ref dtStatus, GetStatusCheckStatusCodes(objUse));

                if (dtStatus != null && dtStatus.Rows.Count > 0)
                {
                    resultStatus = LoadGridWithStyle(dtStatus, bShowAll, flags);
                }

            }

            return resultStatus;
        }

        /// <summary>
        /// Calls each per-type loader whose flag matches, in a fixed order: inspections, reviews,
        /// fees, conditions, open cases, required fields, licenses, miscellaneous. This is the
        /// stacking order, because each loader that places a grid advances GridTop. Each call
        /// overwrites resultStatus, so the Result returned is that of the last loader that ran.
        /// </summary>
        private Result LoadGridWithStyle(DataTable dtStatus, bool bColorTitleBackGround, UseGridFlags flags)
        {

            Result resultStatus = Result.Success;

            // The unboxing throws if ShowGrids has not stored the struct.
            ShowUseGrid showGridValues = (ShowUseGrid)GetStateValue(m_ShowGrid);

            if (flags == UseGridFlags.Inspections || flags == UseGridFlags.All)
                resultStatus = LoadInspectionStatusGrid(dtStatus, showGridValues.Inspections);

            if (flags == UseGridFlags.Reviews || flags == UseGridFlags.All)
                resultStatus = LoadReviewStatusGrid(dtStatus, showGridValues.Reviews);

            if (flags == UseGridFlags.Fees || flags == UseGridFlags.All)
                resultStatus = LoadFeeStatusGrid(dtStatus, showGridValues.Fees);

            if (flags == UseGridFlags.Conditions || flags == UseGridFlags.All)
                resultStatus = LoadConditionStatusGrid(dtStatus, showGridValues.Conditions);


            // Without the Code Enforcement license the open-case grid is removed outright,
            // whatever the flags or ShowUseGrid say.
            if (CurrentUser.HasLicense("CDR Code Enforcement"))
            {
                if (flags == UseGridFlags.OpenCases || flags == UseGridFlags.All)
                    resultStatus = LoadOpenCaseStatusGrid(dtStatus, showGridValues.OpenCases);
            }
            else
            {
                Grid grid = (Grid)FindControl("gOpenCaseStatus");

                if (grid != null)
                {
                    GroupBox gb = (GroupBox)FindControl("gbStatus");
                    if (gb != null)
                    {
                        gb.Controls.Remove(grid);
                    }
                }
            }

            // Required fields are passed their flag, but that loader decides visibility from its
            // row count.
            if (flags == UseGridFlags.RequiredFields || flags == UseGridFlags.All)
                resultStatus = LoadRequiredFieldsStatusGrid(dtStatus, showGridValues.RequiredFields);

            if (flags == UseGridFlags.ProfessionalLicenses || flags == UseGridFlags.All)
                resultStatus = LoadLicenseStatusGrid(dtStatus, showGridValues.ProfesionalLicenses);

            if (flags == UseGridFlags.Miscellaneous || flags == UseGridFlags.All)
                resultStatus = LoadMiscellaneousStatusGrid(dtStatus, showGridValues.Miscellaneous);

            return resultStatus;
        }

        /// <summary>
        /// Colours the rows of the review grid by position. Rows with "Y" in column 1 get a light
        /// background and a row style. Otherwise, a "Failed" value in column 0 turns the row red.
        /// Then the gcItemStatus cell turns red when column 3 contains "Pending" after its first
        /// character. A failed grid call skips the Pending check for that row.
        /// </summary>
        public Result DecorateGrid(DataTable dtChild)
        {
            Result resultStatus = Result.Success;

            bool bAltColors = true;

            Grid grid = (Grid)FindControl("grevStatus");

            int iCounter = 0;

            if (grid != null)
            {
                foreach (DataRow row in dtChild.Rows)
                {
                    string strRow = "";

                    // Rows are addressed by generated keys starting at zero, so the third table
                    // row is "_AUTOKEY_2".
                    strRow = "_AUTOKEY_" + iCounter.ToString();
                    if (strRow != null && strRow.Length > 0)
                    {
                        if (row[1].ToString() == "Y")
                        {
                            if (bAltColors)
                            {
                                resultStatus = grid.SetRowBackground(strRow, Color.FromArgb(240, 238, 230));
                            }

                            // The style is applied only if setting the background succeeded.
                            if (resultStatus.IsSuccess) resultStatus = grid.SetRowStyle(strRow, true, false, false);
                        }
                        else if (row[0].ToString() == "Failed")
                        {
                            resultStatus = grid.SetRowForeground(strRow, Color.Red);
                        }


                        if (resultStatus.IsSuccess)
                        {
                            // IndexOf > 0 excludes a match at position 0: "Pending" gives 0 and is
                            // skipped, while "Not Pending" gives 4 and is coloured.
                            if (row[3].ToString().IndexOf("Pending") > 0)
                            {
                                resultStatus = grid.SetCellForeground(strRow, "gcItemStatus", Color.Red);
                            }
                        }
                    }
                    // The counter advances for every row, styled or not, so keys stay aligned with
                    // row positions.
                    iCounter++;
                }
            }
            return resultStatus;
        }

        /// <summary>
        /// Creates empty master and child tables whose column names carry a suffix for the status
        /// type, e.g. "Open Case" gives gcStatusOC through gcItemTypeOC, matching that grid's
        /// column names. The master table has 12 columns; the child table has the same 12 plus
        /// gcSeriesNum and gcIsPartial. Loaders copy status rows into these columns by position and
        /// read ItemArray[0], [3] and [7], so the order must not change.
        /// </summary>
        public Result InitilizeDatatable(ref DataTable dtMaster, ref DataTable dtChild, string StatusType)
        {
            string sType = "";
            Result resultStatus = Result.Success;
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();

            // A type not listed here leaves the suffix empty, producing plain names such as
            // gcStatus that no grid in this class uses.
            switch (StatusType)
            {
                case "Review":
                    sType = "R";
                    break;
                case "Inspection":
                    sType = "I";
                    break;
                case "Fee":
                    sType = "Fee";
                    break;
                case "Condition":
                    sType = "C";
                    break;
                case "Open Case":
                    sType = "OC";
                    break;
                case "Required":
                    sType = "RF";
                    break;
                case "Required License":
                    sType = "PF";
                    break;
                case "Formula":
                    sType = "M";
                    break;
            }

            resultStatus = Result.Success;

            dt.Columns.Add("gcStatus" + sType, typeof(string));
            dt.Columns.Add("gcTitle" + sType, typeof(string));
            dt.Columns.Add("gcItemDescription" + sType, typeof(string));
            dt.Columns.Add("gcItemStatus" + sType, typeof(string));
            dt.Columns.Add("gcType" + sType, typeof(string));
            // gcKey and gcProcessStateKey are typed int, so the values copied into positions 5 and
            // 7 must convert to int or Rows.Add throws; DBNull is accepted. The other columns hold
            // strings.
            dt.Columns.Add("gcKey" + sType, typeof(int));
            dt.Columns.Add("gcDPDesc" + sType, typeof(string));
            dt.Columns.Add("gcProcessStateKey" + sType, typeof(int));
            dt.Columns.Add("gcAssignedTo" + sType, typeof(string));
            dt.Columns.Add("gcDueDate" + sType, typeof(string));
            dt.Columns.Add("gcSop" + sType, typeof(string));
            dt.Columns.Add("gcItemType" + sType, typeof(string));

            // Copy produces a separate table with the same schema, which replaces whatever table
            // the caller passed in by ref.
            dtMaster = dt.Copy();

            dt2.Columns.Add("gcStatus" + sType, typeof(string));
            dt2.Columns.Add("gcTitle" + sType, typeof(string));
            dt2.Columns.Add("gcItemDescription" + sType, typeof(string));
            dt2.Columns.Add("gcItemStatus" + sType, typeof(string));
            dt2.Columns.Add("gcType" + sType, typeof(string));
            dt2.Columns.Add("gcKey" + sType, typeof(int));
            dt2.Columns.Add("gcDPDesc" + sType, typeof(string));
            dt2.Columns.Add("gcProcessStateKey" + sType, typeof(int));
            dt2.Columns.Add("gcAssignedTo" + sType, typeof(string));
            dt2.Columns.Add("gcDueDate" + sType, typeof(string));
            dt2.Columns.Add("gcSop" + sType, typeof(string));
            dt2.Columns.Add("gcItemType" + sType, typeof(string));
            dt2.Columns.Add("gcSeriesNum" + sType, typeof(string));
            dt2.Columns.Add("gcIsPartial" + sType, typeof(string));

            // The child table starts with the same 12 columns in the same order as the master, so
            // position 7 links the two.
            dtChild = dt2.Copy();

            return resultStatus;
        }

        /// <summary>
        /// Returns the date text unchanged unless it is empty or appears inside the current
        /// culture's string for DateTime.MinValue; in those cases it returns an empty string. So
        /// MinValue's own text, or any fragment of it, is blanked, while text found nowhere in it
        /// passes through as given.
        /// </summary>
        private string IsMinDate(string date)
        {
            string strDate = "";
            string strMinDate;
            int iLength;

            DateTime DefaultMinDate = System.DateTime.MinValue;

            strMinDate = DefaultMinDate.ToString();
            iLength = date.Length;

            // IndexOf tests for containment rather than equality, so a short value that happens to
            // occur inside the MinValue text is also blanked.
            if (iLength > 0 && strMinDate.IndexOf(date) == -1)
            {
                strDate = date;
            }

            return strDate;
        }

        /// <summary>
        /// Writes the current offset to the grid's inline Top style and, through the GridTop
        /// getter, moves the offset 400 lower for the next grid. The number is written without a
        /// unit, e.g. "400".
        /// </summary>
        private void SetGridTop(Grid grid)
        {
            grid.Style["Top"] = GridTop.ToString();

        }
        #endregion

        #region Structs
        /// <summary>
        /// Visibility flags for each grid type, built by ShowGrids and kept in state. Because this
        /// is a struct, each read from state yields an unboxed copy, so changing a field after
        /// reading it does not change the stored value.
        /// </summary>
        public struct ShowUseGrid
        {
            public bool Conditions;
            public bool Fees;
            public bool Inspections;
            public bool Miscellaneous;
            public bool OpenCases;
            public bool ProfesionalLicenses;
            public bool RequiredFields;
            public bool Reviews;
        }

        #endregion
        #endregion
    }
}
