// Stand-in for the platform's grid state: the rows a grid shows (cells by column, each row with
// its key), which of them the user selected, which were deleted, and where the rows come from (a
// bound component collection, a data table, or rows the applet added).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
    public class GridState
    {
        public GridState()
        {
            Rows = new GridRowCollection();
            Columns = new ColumnList();
            DeletedKeys = new ArrayList();
            CanAdd = CanEdit = CanDelete = true;
        }

        public string ID { get; set; }
        public ColumnList Columns { get; set; }
        public GridRowCollection Rows { get; private set; }
        public ArrayList DeletedKeys { get; set; }
        public bool CanAdd { get; set; }
        public bool CanEdit { get; set; }
        public bool CanDelete { get; set; }
        /// <summary>The column whose value is a row's key when rows come from a data table.</summary>
        public string PrimaryColumn { get; set; }
        public DataTable SubDataSource { get; set; }
        /// <summary>The sub-columns the sub-rows were last shown under (their zooms work on the next request).</summary>
        internal GridSubColumnBind SubColumns { get; set; }
        /// <summary>The component collection the grid is bound to, if any.</summary>
        public object DataSource { get { return Source; } }
        internal object Source { get; set; }
        internal string KeyBind { get; set; }

        public GridRowCollection SelectedRows
        {
            get
            {
                GridRowCollection selected = new GridRowCollection();
                selected.AddRange(Rows.Where(r => r.Selected));
                return selected;
            }
        }

        public GridRowCollection AddedRows
        {
            get
            {
                GridRowCollection added = new GridRowCollection();
                added.AddRange(Rows.Where(r => r.IsAdded));
                return added;
            }
        }

        public GridRowCollection UpdatedRows
        {
            get
            {
                GridRowCollection updated = new GridRowCollection();
                updated.AddRange(Rows.Where(r => r.IsUpdated));
                return updated;
            }
        }

        /// <summary>The key of the (first) selected row, or null.</summary>
        public object SelectedKey
        {
            get { return Rows.Where(r => r.Selected).Select(r => r.Key).FirstOrDefault(); }
        }

        /// <summary>Shows the bound collection's components anew (a component bound alone is one row), keeping the selection.</summary>
        public Result Refresh(bool keepSelection)
        {
            IEnumerable items = Source as IEnumerable ?? (Source is Component ? new[] { Source } : null);
            if (items == null || Source is string)
                return Result.Success;
            HashSet<string> selected = new HashSet<string>(Rows.Where(r => r.Selected).Select(r => DataStore.Text(r.Key)));
            Rows.Clear();
            foreach (object item in items)
            {
                GridRow row = new GridRow { Key = KeyBind != null ? PropertyPath.Eval(item, KeyBind) : PropertyPath.Eval(item, "PrimaryKey") };
                foreach (GridColumn column in Columns.OfType<GridColumn>())
                    row.Cells.Add(new GridCell { Column = column, Value = column.Bind == null ? null : PropertyPath.Eval(item, column.Bind) });
                row.Selected = keepSelection && selected.Contains(DataStore.Text(row.Key));
                Rows.Add(row);
            }
            return Result.Success;
        }

        /// <summary>Shows the table: a row per row of the table (cells by the column names), in place of the rows
        /// shown before; the key is the primary column's value.</summary>
        public Result AddData(DataTable table)
        {
            Rows.Clear();
            foreach (DataRow data in table.Rows)
            {
                GridRow row = new GridRow();
                foreach (DataColumn column in table.Columns)
                    row.Cells.Add(new GridCell { Column = ColumnOf(column.ColumnName), Value = data[column] is DBNull ? null : data[column] });
                string keyColumn = PrimaryColumn ?? table.Columns[0].ColumnName;
                row.Key = table.Columns.Contains(keyColumn) ? data[keyColumn] : null;
                Rows.Add(row);
            }
            return Result.Success;
        }

        /// <summary>Adds an empty row with the key; returns the reference the cell setters take.</summary>
        public string AddRow(object key)
        {
            Rows.Add(new GridRow { Key = key, IsAdded = true });
            return DataStore.Text(key);
        }

        public Result SetCellData(string row, string column, object value)
        {
            GridRow found = Find(row);
            if (found == null)
                return new Result(1, ResultSeverity.Error, "No row " + row + ".");
            GridCell cell = found.Cells.FirstOrDefault(c => c.ColumnId == column);
            if (cell == null)
                found.Cells.Add(cell = new GridCell { Column = ColumnOf(column) });
            cell.Value = value;
            found.IsUpdated |= !found.IsAdded;
            return Result.Success;
        }

        public Result SetCellValue(string row, object column, object value)
        {
            GridColumn asColumn = column as GridColumn;
            return SetCellData(row, asColumn != null ? asColumn.ID : DataStore.Text(column), value);
        }

        /// <summary>Shows a row's text bold, italic or underlined.</summary>
        public Result SetRowStyle(string row, bool bold, bool italic, bool underline)
        {
            GridRow found = Find(row);
            if (found != null)
                found.Style = (bold ? "font-weight:bold;" : "") + (italic ? "font-style:italic;" : "") + (underline ? "text-decoration:underline;" : "");
            return Result.Success;
        }

        public Result SetCellForeground(string row, string column, Color color)
        {
            GridRow found = Find(row);
            GridCell cell = found == null ? null : found.Cells.FirstOrDefault(c => c.ColumnId == column);
            if (cell != null)
                cell.Color = color;
            return Result.Success;
        }

        /// <summary>Colours a row (given by its reference or as the data row it came from).</summary>
        public Result SetRowForeground(object row, Color color)
        {
            DataRow data = row as DataRow;
            string reference = data == null ? DataStore.Text(row) : DataStore.Text(data[PrimaryColumn ?? data.Table.Columns[0].ColumnName]);
            GridRow found = Find(reference);
            if (found != null)
                found.Color = color;
            return Result.Success;
        }

        public Result ClearData()
        {
            Rows.Clear();
            DeletedKeys.Clear();
            return Result.Success;
        }

        public Result ClearSelections()
        {
            foreach (GridRow row in Rows)
                row.Selected = false;
            return Result.Success;
        }

        private GridRow Find(string reference)
        {
            return Rows.FirstOrDefault(r => DataStore.Text(r.Key) == reference);
        }

        private GridColumn ColumnOf(string id)
        {
            return Columns.OfType<GridColumn>().FirstOrDefault(c => c.ID == id)
                ?? Columns.OfType<GridSubColumnBind>().SelectMany(b => b.Columns.OfType<GridColumn>()).FirstOrDefault(c => c.ID == id)
                ?? new GridColumn(id, id, id);
        }

        public class GridRowCollection : List<GridRow>
        {
        }

        /// <summary>The columns of a grid state: by position, or by id.</summary>
        public class ColumnList : ArrayList
        {
            public ColumnList()
            {
            }

            public ColumnList(ICollection columns) : base(columns)
            {
            }

            public object this[object key]
            {
                get { return key is int ? this[(int)key] : this.OfType<GridColumn>().FirstOrDefault(c => c.ID == DataStore.Text(key)); }
            }
        }

        public class GridRow
        {
            public GridRow()
            {
                Cells = new GridCellCollection();
            }

            public object Key { get; set; }
            public GridCellCollection Cells { get; private set; }
            public bool Selected { get; set; }
            public bool IsAdded { get; set; }
            public bool IsUpdated { get; set; }
            public Color Color { get; set; }
            public string Style { get; set; }

            /// <summary>The value of the row's cell of the column.</summary>
            public object this[string column]
            {
                get { return Cells.Where(c => c.ColumnId == column).Select(c => c.Value).FirstOrDefault(); }
            }
        }

        /// <summary>The cells of a row; by name, the cell of the column of that id or bound to that path (within the row's component).</summary>
        public class GridCellCollection : List<GridCell>
        {
            public GridCell this[string column]
            {
                get { return this.FirstOrDefault(c => c.ColumnId == column) ?? this.FirstOrDefault(c => c.Column != null && c.Column.Bind != null && (c.Column.Bind == column || c.Column.Bind.EndsWith("." + column))) ?? new GridCell(); }
            }
        }

        public class GridCell
        {
            public GridColumn Column { get; set; }
            public string ColumnId { get { return Column == null ? null : Column.ID; } }
            public object Value { get; set; }
            public Color Color { get; set; }
        }
    }
}
