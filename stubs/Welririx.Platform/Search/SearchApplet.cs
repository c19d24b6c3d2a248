// Stand-in for the platform's SearchApplet: a search or lookup view (a user control, shown in
// web/Platform/AppletView.aspx) whose grid "gdSearch" lists the stored components that match: the
// grid's Bind names the component class (or the first part of its columns' Bind does), and the
// conditions come from the subclass and from the view's bound search fields.
// Select hands the grid's state, with the chosen rows, back to the applet that opened the lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Search
{
    public class SearchApplet : VisualApplet
    {
        protected const string SearchGridId = "gdSearch";

        protected override string PageUrl
        {
            get { return (string)GetStateValue("PageUrl"); }
            set { SaveStateValue("PageUrl", value); }
        }

        public string DefaultTitle { get; set; }
        public bool SearchPerformToWindow { get; set; }
        public bool UseDistinctSelect { get; set; }

        public Result InitView(bool modal, string pageUrl)
        {
            return InitView(modal, false, pageUrl, null);
        }

        public Result InitView(bool modal, string pageUrl, DBOperativeCollection where)
        {
            return InitView(modal, true, pageUrl, where);
        }

        public Result InitView(bool modal, bool searchAtOnce, string pageUrl)
        {
            return InitView(modal, searchAtOnce, pageUrl, null);
        }

        /// <summary>Opens the view; with searchAtOnce its grid is filled (by the conditions given) when first shown.</summary>
        public Result InitView(bool modal, bool searchAtOnce, string pageUrl, DBOperativeCollection where)
        {
            PageUrl = pageUrl;
            SaveStateValue("SearchAtOnce", searchAtOnce);
            SaveStateValue("SearchWhere", where);
            Title = DefaultTitle;
            return SetViewPage("~/Platform/AppletView.aspx");
        }

        protected override Result InitialLoad()
        {
            if (!GetStateValue<bool>("SearchAtOnce"))
                return Result.Success;
            return PerformSearch((DBOperativeCollection)GetStateValue("SearchWhere") ?? new DBOperativeCollection(), false);
        }

        /// <summary>The Search button.</summary>
        public virtual Result PerformSearch()
        {
            return PerformSearch(new DBOperativeCollection(), false);
        }

        /// <summary>The conditions of the view's bound search fields that hold a value (while another
        /// page is shown, those of the last search from the view).</summary>
        private DBOperativeCollection FieldConditions()
        {
            if (FindControl(SearchGridId) == null)
                return (DBOperativeCollection)GetStateValue("SearchFields") ?? new DBOperativeCollection();
            DBOperativeCollection where = new DBOperativeCollection();
            foreach (Control control in ViewControls().Where(c => c is IBound && c is IValueControl && !(c is Grid)))
            {
                string bind = ((IBound)control).Bind;
                object value = ((IValueControl)control).Value;
                if (bind != null && !Component.IsEmptyValue(value) && !(value is bool && !(bool)value))
                    where.Add(new IDOperativeByCommonID("", bind, value is string ? ComparisonOperator.Like : ComparisonOperator.EqualTo, value));
            }
            SaveStateValue("SearchFields", where);
            return where;
        }

        /// <summary>The components that meet the conditions and those of the view's bound search fields.</summary>
        protected virtual Result PerformSearch(DBOperativeCollection where, bool substitute)
        {
            DBOperativeCollection fields = FieldConditions();
            return Search(c => fields.Matches(c) && (where == null || where.Matches(c)));
        }

        /// <summary>The search itself (a subclass's PerformSearch calls it with the conditions it built).</summary>
        protected Result PerformSearch(DBOperativeCollection where, bool substitute, SqlBuilder builder)
        {
            DBOperativeCollection fields = FieldConditions();
            return Search(c => fields.Matches(c) && (where == null || where.Matches(c)));
        }

        /// <summary>The components that meet any (Union) or all (Intersect) of the condition sets.</summary>
        protected Result PerformSearch(ArrayList wheres, SqlBuilder builder, UnionType union)
        {
            List<DBOperativeCollection> sets = wheres.OfType<DBOperativeCollection>().ToList();
            DBOperativeCollection fields = FieldConditions();
            return Search(c => fields.Matches(c) && (union == UnionType.Union ? sets.Any(s => s.Matches(c)) : sets.All(s => s.Matches(c))));
        }

        /// <summary>Fills the grid with the components that match; while another page is shown (a
        /// modal one), the grid as it was when the view was last shown.</summary>
        private Result Search(Func<Component, bool> match)
        {
            Grid grid = FindControl(SearchGridId) as Grid;
            if (grid != null)
                SaveStateValue("SearchGrid", grid);
            grid = (Grid)GetStateValue("SearchGrid");
            if (grid == null)
                return new Result(1, ResultSeverity.Error, "The view has no grid " + SearchGridId + ".");
            string className = grid.Bind ?? grid.Columns[0].Bind.Split('.')[0];
            Type type = ServerApplication.FindComponentType(className);
            if (type == null)
                return new Result(1, ResultSeverity.Error, "No component " + className + ".");
            DataTable table = new DataTable();
            table.Columns.Add("Key", typeof(object));
            foreach (GridColumn column in grid.Columns)
                table.Columns.Add(column.ID, typeof(object));
            foreach (Component component in Component.All(type).Where(match))
            {
                DataRow row = table.NewRow();
                row["Key"] = grid.KeyBind == null ? component.PrimaryKey : PropertyPath.Eval(component, grid.KeyBind);
                foreach (GridColumn column in grid.Columns)
                    row[column.ID] = PropertyPath.Eval(component, grid.Bind == null ? column.Bind.Substring(column.Bind.IndexOf('.') + 1) : column.Bind) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            GridState state = new GridState { ID = grid.ID, Columns = new GridState.ColumnList(grid.Columns), PrimaryColumn = "Key" };
            Result result = LoadGridData(new DataTablePager(table), state);
            SetControlValue(SearchGridId, state);
            return result.IsSuccess && state.Rows.Count == 0 ? Result.NoDataFound : result;
        }

        /// <summary>Puts the result rows into the grid's state.</summary>
        protected virtual Result LoadGridData(DataTablePager table, GridState gridState)
        {
            gridState.ClearData();
            return gridState.AddData(table.Table);
        }

        /// <summary>Empties the view's search fields and the grid (but those the subclass took care of), and the
        /// fields of the applets its containers show (an address search's).</summary>
        public virtual Result ClearForm()
        {
            foreach (Control control in ViewControls().Where(c => c is IValueControl && c.ID != null))
                if (!OnClearingControlValue(control.ID, ((IValueControl)control).Value))
                    SetControlValue(control.ID, control is Grid ? new GridState() : control is Welririx.UI.Web.Controls.CheckBox ? (object)false : null);
            foreach (VisualApplet child in Children.Where(c => c.ContainerId != null))
                foreach (EditBox field in child.ViewControls().OfType<EditBox>())
                    child.SetControlValue(field.ID, null);
            return Result.Success;
        }

        protected Result ForcedClearForm()
        {
            return ClearForm();
        }

        /// <summary>Lets a subclass give a control its own cleared value; true when it did (ClearForm then leaves the control).</summary>
        protected virtual bool OnClearingControlValue(string controlId, object currentValue)
        {
            return false;
        }

        public virtual Result CleanUp()
        {
            return Result.Success;
        }

        public Result OnSearch()
        {
            Result result = PerformSearch();
            return result.IsNoDataFound ? OpenMessageBox("No records found.") : result;
        }

        public Result OnClear()
        {
            return ClearForm();
        }

        public virtual Result OnSelect()
        {
            return CloseView(GetControlValue(SearchGridId));
        }

        public virtual Result OnCancel()
        {
            return CloseView();
        }
    }

    /// <summary>The platform's lookup of the values at a path ("UseApplication.Parcel.ParcelID"): its
    /// grid lists the components that hold the value (the parcels), each row keyed by the
    /// component's key, the value's column bound to "Parcel.ParcelID" (web/Platform/SystemSearch.ascx).</summary>
    public class SystemSearchApplet : SearchApplet
    {
        public Result InitView(string className, string bind)
        {
            SaveStateValue("Bind", bind);
            return InitView(true, true, "~/Platform/SystemSearch.ascx", null);
        }

        protected override Result InitialLoad()
        {
            Grid grid = (Grid)FindControl(SearchGridId);
            string[] parts = ((string)GetStateValue("Bind")).Split('.');
            string field = parts[parts.Length - 1], owner = parts[Math.Max(0, parts.Length - 2)];
            grid.Bind = null;
            grid.KeyBind = null;
            grid.Columns.Clear();
            grid.Columns.Add(new GridColumn("gcValue", field, owner + "." + field));
            return base.InitialLoad();
        }
    }
}
