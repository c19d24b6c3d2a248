// Stand-in for the platform's Grid: a table of the rows of its GridState (kept in view state)
// under its columns, one of which the user selects with a radio button.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Welririx.UI.Web.Controls
{
    [ParseChildren(true), PersistChildren(false)]
    public class Grid : WebControl, IValueControl, IPostBackDataHandler
    {
        private readonly List<GridColumn> m_columns = new List<GridColumn>();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<GridColumn> Columns { get { return m_columns; } }

        /// <summary>The grid's GridState.</summary>
        public object Value
        {
            get { return ViewState["State"]; }
            set { ViewState["State"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.RegisterRequiresPostBack(this);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            GridState state = Value as GridState;
            for (int i = 0; state != null && i < state.Rows.Count; i++)
                state.Rows[i].Selected = postCollection[UniqueID] == i.ToString();
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<table id=\"" + ClientID + "\" class=\"wx-grid\"><tr><th></th>");
            foreach (GridColumn column in m_columns)
                writer.Write("<th>" + HttpUtility.HtmlEncode(column.Title) + "</th>");
            writer.Write("</tr>");
            GridState state = Value as GridState;
            for (int i = 0; state != null && i < state.Rows.Count; i++)
            {
                writer.Write("<tr><td><input type=\"radio\" name=\"" + UniqueID + "\" value=\"" + i + "\"" + (state.Rows[i].Selected ? " checked=\"checked\"" : "") + " /></td>");
                foreach (GridState.GridCell cell in state.Rows[i].Cells)
                    writer.Write("<td>" + HttpUtility.HtmlEncode(cell.Value) + "</td>");
                writer.Write("</tr>");
            }
            writer.Write("</table>");
        }
    }

    /// <summary>A column of a grid: its id, the property path it shows and its title.</summary>
    [Serializable]
    public class GridColumn
    {
        public string ID { get; set; }
        public string Bind { get; set; }
        public string Title { get; set; }
    }
}
