// Stand-in for the platform's Grid: a table of the rows of its GridState under its columns. A grid
// bound to a component collection ("UseApplication.Applicants") shows one row per component (the
// row's key is the component's PrimaryKey, or the value at KeyBind), its columns bound to paths
// within the component; the applet may also fill the state itself (AddRow/AddData). The user
// selects rows with check boxes; the Add, Change and Delete buttons (where the markup names
// their methods and the state allows them) call the applet's method with the selected key (a
// method that takes a GridState gets the state; Change does nothing with no row selected). A column with ZoomDelegate shows its cells as
// links that select the row and call that method with the row's key; a column with Zoom opens that applet with the
// row's key (or the value of its ZoomColumn), and ZoomDelegate is then called when it closes. Under
// a row show the sub-rows (SubDataSource) that belong to it, under the sub-columns (whose Zoom works the same).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
    [ParseChildren(true), PersistChildren(false)]
    public class Grid : WebControl, IValueControl, IBound, IPostBackDataHandler, IPostBackEventHandler, IAttributeTarget
    {
        private readonly List<GridColumn> m_columns = new List<GridColumn>();
        private GridState m_state;

        public Grid()
        {
            CanAdd = CanEdit = CanDelete = true;
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<GridColumn> Columns { get { return m_columns; } }

        public string Bind { get; set; }
        public string KeyBind { get; set; }
        /// <summary>The id of the column whose value is the row's key.</summary>
        public string PrimaryColumn { get; set; }
        public string Title { get; set; }
        public string AddMethod { get; set; }
        public string ChangeMethod { get; set; }
        public string DeleteMethod { get; set; }
        public bool CanAdd { get; set; }
        public bool CanEdit { get; set; }
        public bool CanDelete { get; set; }
        public bool FollowsBottomEdge { get; set; }
        public bool FollowsRightEdge { get; set; }

        public GridState State
        {
            get
            {
                if (m_state == null)
                {
                    VisualApplet owner = AppletHost.OwnerOf(this);
                    m_state = (owner == null ? null : owner.VContext.ControlValues[ID] as GridState) ?? NewState();
                }
                return m_state;
            }
        }

        /// <summary>The grid's GridState.</summary>
        public object Value
        {
            get { return State; }
            set { m_state = value as GridState ?? NewState(); }
        }

        private GridState NewState()
        {
            return new GridState { ID = ID, CanAdd = CanAdd, CanEdit = CanEdit, CanDelete = CanDelete, Columns = new GridState.ColumnList(m_columns), PrimaryColumn = PrimaryColumn };
        }

        /// <summary>The state that shows a bound collection: the rows anew, the selection kept.</summary>
        internal GridState StateOf(object source, GridState old)
        {
            GridState state = old ?? NewState();
            state.ID = ID;
            state.Columns = new GridState.ColumnList(m_columns);
            state.KeyBind = KeyBind;
            state.Source = source;
            state.Refresh(true);
            return state;
        }

        /// <summary>"HideColumn:&lt;id&gt;" hides or shows a column.</summary>
        public bool SetAttribute(string attribute, object value)
        {
            if (!attribute.StartsWith("HideColumn:"))
                return false;
            foreach (GridColumn column in m_columns.Where(c => c.ID == attribute.Substring(11)))
                column.HideAlways = (bool)PropertyPath.ConvertTo(value, typeof(bool));
            return true;
        }

        /// <summary>The columns' ids as the rows' cells' ids (the columns' Bind is then only a path).</summary>
        public bool UseBindForId { get; set; }

        public Result AddData(DataTable table) { return State.AddData(table); }
        public string AddRow(object key) { return State.AddRow(key); }
        public Result SetCellData(string row, string column, object value) { return State.SetCellData(row, column, value); }
        public Result SetCellForeground(string row, string column, Color color) { return State.SetCellForeground(row, column, color); }
        public Result SetRowForeground(object row, Color color) { return State.SetRowForeground(row, color); }
        public Result SetRowBackground(object row, Color color) { return State.SetRowForeground(row, color); }
        public Result SetRowStyle(string row, bool bold, bool italic, bool underline) { return State.SetRowStyle(row, bold, italic, underline); }
        public DataTable SubDataSource { get { return State.SubDataSource; } set { State.SubDataSource = value; } }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.RegisterRequiresPostBack(this);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string[] selected = postCollection.GetValues(UniqueID) ?? new string[0];
            for (int i = 0; i < State.Rows.Count; i++)
                State.Rows[i].Selected = selected.Contains(i.ToString());
            foreach (string key in postCollection.AllKeys.Where(k => k != null && k.StartsWith(UniqueID + "$")))
            {
                m_action = key.Substring(UniqueID.Length + 1);
                Page.RegisterRequiresRaiseEvent(this);
            }
            return false;
        }

        private string m_action;

        public void RaisePostDataChangedEvent()
        {
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            GridState state = State;
            if (m_action.StartsWith("zoom_"))
            {
                int index;
                string[] parts = m_action.Split('_');
                GridColumn column = m_columns.FirstOrDefault(c => c.ID == parts[1]);
                for (int i = 0; i < state.Rows.Count; i++)
                    state.Rows[i].Selected = parts[2] == i.ToString();
                if (column != null && int.TryParse(parts[2], out index) && index < state.Rows.Count && column.Zoom != null)
                    AppletHost.Zoom(this, column.Zoom, column.ZoomDelegate, column.ZoomColumn == null ? state.Rows[index].Key : state.Rows[index][column.ZoomColumn]);
                else if (column != null && int.TryParse(parts[2], out index) && index < state.Rows.Count)
                    AppletHost.Raise(this, column.ZoomDelegate, state.Rows[index].Key);
                return;
            }
            if (m_action.StartsWith("subzoom_"))
            {
                int index;
                string[] parts = m_action.Split('_');
                GridColumn column = state.SubColumns == null ? null : state.SubColumns.Columns.OfType<GridColumn>().FirstOrDefault(c => c.ID == parts[1]);
                if (column != null && int.TryParse(parts[2], out index) && index < state.SubDataSource.Rows.Count)
                    AppletHost.Zoom(this, column.Zoom, column.ZoomDelegate, state.SubDataSource.Rows[index][column.ZoomColumn ?? column.Bind]);
                return;
            }
            if (m_action == "delete")
            {
                state.DeletedKeys = new ArrayList(state.SelectedRows.Select(r => r.Key).ToList());
                foreach (GridState.GridRow row in state.SelectedRows)
                    state.Rows.Remove(row);
            }
            if (m_action == "change" && state.SelectedKey == null)
                return;
            string method = m_action == "add" ? AddMethod : m_action == "change" ? ChangeMethod : DeleteMethod;
            AppletHost.Raise(this, method, m_action == "delete" ? state : state.SelectedKey);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            GridState state = State;
            List<GridColumn> shown = m_columns.Where(c => !c.HideAlways).ToList();
            writer.Write("<table id=\"" + ClientID + "\" class=\"wx-grid\">");
            if (Title != null)
                writer.Write("<caption>" + HttpUtility.HtmlEncode(Title) + "</caption>");
            writer.Write("<tr><th></th>");
            foreach (GridColumn column in shown)
                writer.Write("<th>" + HttpUtility.HtmlEncode(column.Title) + "</th>");
            writer.Write("</tr>");
            for (int i = 0; i < state.Rows.Count; i++)
            {
                GridState.GridRow row = state.Rows[i];
                writer.Write("<tr" + (row.Color.IsEmpty ? "" : " style=\"color:" + ColorTranslator.ToHtml(row.Color) + "\"") + "><td><input type=\"checkbox\" name=\"" + UniqueID + "\" value=\"" + i + "\""
                    + (row.Selected ? " checked=\"checked\"" : "") + (Enabled ? "" : " disabled=\"disabled\"") + " /></td>");
                foreach (GridColumn column in shown)
                {
                    GridState.GridCell cell = row.Cells.FirstOrDefault(c => c.ColumnId == column.ID);
                    string text = cell == null ? "" : Format(cell.Value);
                    writer.Write("<td" + (cell == null || cell.Color.IsEmpty ? "" : " style=\"color:" + ColorTranslator.ToHtml(cell.Color) + "\"") + ">");
                    if ((column.ZoomDelegate != null || column.Zoom != null) && text.Length > 0)
                        writer.Write("<input type=\"submit\" class=\"wx-link\" name=\"" + UniqueID + "$zoom_" + column.ID + "_" + i + "\" value=\"" + HttpUtility.HtmlAttributeEncode(text) + "\" />");
                    else
                        writer.Write(HttpUtility.HtmlEncode(text));
                    writer.Write("</td>");
                }
                writer.Write("</tr>");
                WriteSubRows(writer, row);
            }
            writer.Write("</table>");
            if (!Enabled)
                return;
            WriteButton(writer, "add", "Add", AddMethod != null && state.CanAdd);
            WriteButton(writer, "change", "Change", ChangeMethod != null && state.CanEdit);
            WriteButton(writer, "delete", "Delete", DeleteMethod != null && state.CanDelete);
        }

        /// <summary>The rows of the SubDataSource that belong to the row (the same value in the sub-columns' PrimaryColumn), under the
        /// sub-columns; a sub-column with Zoom shows its cells as links that open that applet.</summary>
        private void WriteSubRows(HtmlTextWriter writer, GridState.GridRow row)
        {
            GridSubColumnBind sub = m_columns.OfType<GridSubColumnBind>().FirstOrDefault() ?? State.SubColumns;
            if (sub == null || State.SubDataSource == null)
                return;
            State.SubColumns = sub;
            DataRowCollection rows = State.SubDataSource.Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                if (DataStore.Text(rows[i][sub.PrimaryColumn]) != DataStore.Text(row[sub.PrimaryColumn]))
                    continue;
                writer.Write("<tr class=\"wx-subrow\"><td></td>");
                foreach (GridColumn column in sub.Columns.OfType<GridColumn>().Where(c => !c.HideAlways))
                {
                    string text = Format(rows[i][column.Bind]);
                    writer.Write("<td>" + (column.Zoom != null && text.Length > 0
                        ? "<input type=\"submit\" class=\"wx-link\" name=\"" + UniqueID + "$subzoom_" + column.ID + "_" + i + "\" value=\"" + HttpUtility.HtmlAttributeEncode(text) + "\" />"
                        : HttpUtility.HtmlEncode(text)) + "</td>");
                }
                writer.Write("</tr>");
            }
        }

        private void WriteButton(HtmlTextWriter writer, string action, string text, bool shown)
        {
            if (shown)
                writer.Write("<input type=\"submit\" name=\"" + UniqueID + "$" + action + "\" value=\"" + text + "\" /> ");
        }

        private static string Format(object value)
        {
            if (value is DateTime)
                return (DateTime)value == DateTime.MinValue ? "" : ((DateTime)value).ToString(((DateTime)value).TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm");
            if (value is bool)
                return (bool)value ? "Yes" : "No";
            return DataStore.Text(value);
        }
    }

    /// <summary>A column of a grid: its id, the property path (or data column) it shows, its title.</summary>
    public class GridColumn : Control
    {
        public GridColumn()
        {
        }

        public GridColumn(string id, string title, string bind)
        {
            ID = id;
            Title = title;
            Bind = bind;
        }

        public string Bind { get; set; }
        public string Title { get; set; }
        public Welririx.Core.DataType DataType { get; set; }
        public bool HideAlways { get; set; }
        public bool UseHTMLEditor { get; set; }
        public Unit Width { get; set; }
        /// <summary>The applet a zoom of the column opens (its key is in the ZoomColumn).</summary>
        public string Zoom { get; set; }
        public string ZoomColumn { get; set; }
        /// <summary>The applet method a click on a cell of the column calls with the row's key.</summary>
        public string ZoomDelegate { get; set; }
    }

    /// <summary>A column of a grid whose rows have sub-rows (from the grid's SubDataSource).</summary>
    public class GridSubColumnBind : GridColumn
    {
        public GridSubColumnBind()
        {
            Columns = new ArrayList();
            HideAlways = true;
        }

        public ArrayList Columns { get; private set; }
        public string PrimaryColumn { get; set; }

        public void AddStyleColumn()
        {
        }
    }
}
