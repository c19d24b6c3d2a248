// Stand-in for the platform's SearchApplet: a lookup view (shown in web/Platform/AppletView.aspx)
// whose grid "gdSearch" lists the store rows that match the conditions the subclass gives; Select
// hands the grid's state, with the chosen row, back to the applet that opened the lookup.
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
    public class SearchApplet : VisualApplet
    {
        protected override string PageUrl
        {
            get { return (string)GetStateValue("PageUrl"); }
            set { SaveStateValue("PageUrl", value); }
        }

        /// <summary>Opens the lookup's view; with searchAtOnce its grid is filled when first shown.</summary>
        public Result InitView(bool modal, bool searchAtOnce, string pageUrl)
        {
            PageUrl = pageUrl;
            SaveStateValue("SearchAtOnce", searchAtOnce);
            Result result = SetDefaultValues();
            return result + SetViewPage("~/Platform/AppletView.aspx");
        }

        protected override Result InitialLoad()
        {
            return (bool)GetStateValue("SearchAtOnce") ? PerformSearch(new DBOperativeCollection(), false) : Result.Success;
        }

        /// <summary>Fills the grid with the rows of its table (the first part of its columns' Bind) that meet every condition.</summary>
        protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Grid grid = (Grid)FindControl("gdSearch");
            List<Dictionary<string, object>> rows = DataStore.Select(grid.Columns[0].Bind.Split('.')[0], r => wheres.All(w => w.Matches(r)));
            GridState state = new GridState();
            foreach (Dictionary<string, object> row in rows)
            {
                GridState.GridRow gridRow = new GridState.GridRow();
                foreach (GridColumn column in grid.Columns)
                    gridRow.Cells.Add(new GridState.GridCell { Column = column, Value = PropertyPath.Eval(row, column.Bind.Substring(column.Bind.IndexOf('.') + 1)) });
                state.Rows.Add(gridRow);
            }
            SetControlValue("gdSearch", state);
            return rows.Count == 0 ? Result.NoDataFound : Result.Success;
        }

        public Result OnSelect()
        {
            return CloseView(GetControlValue("gdSearch"));
        }

        public Result OnCancel()
        {
            return CloseView();
        }
    }
}
