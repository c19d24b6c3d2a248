// Stand-in for the platform's CheckBox and DropDownBox: values an applet reads and sets (bound to
// a component path or not); a change on a post-back calls the applet method ChangeMethod names (a
// CheckBox's SelectMethod or DeselectMethod too).
// A DropDownBox takes its items from the markup (DropDownItem) and from AddItem, and with ItemsFrom
// ("Table.Field") from the rows of the store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
    public class CheckBox : System.Web.UI.WebControls.CheckBox, IValueControl, IBound
    {
        public string Bind { get; set; }
        public string ChangeMethod { get; set; }
        /// <summary>The applet methods a change calls when the box was checked, and when it was unchecked.</summary>
        public string SelectMethod { get; set; }
        public string DeselectMethod { get; set; }

        public object Value
        {
            get { return Checked; }
            set { Checked = value is bool ? (bool)value : (bool)PropertyPath.ConvertTo(value, typeof(bool)); }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            if (ChangeMethod != null)
                AppletHost.Raise(this, ChangeMethod, Checked);
            if ((Checked ? SelectMethod : DeselectMethod) != null)
                AppletHost.Raise(this, Checked ? SelectMethod : DeselectMethod, null);
        }
    }

    public class DropDownItem
    {
        public string ID { get; set; }
        public string Text { get; set; }
        public string Value { get; set; }
        public string Image { get; set; }
    }

    [ParseChildren(true, "DropDownItems"), PersistChildren(false)]
    public class DropDownBox : DropDownList, IValueControl, IBound, IValidated
    {
        private readonly List<DropDownItem> m_items = new List<DropDownItem>();

        public string Bind { get; set; }
        public string ChangeMethod { get; set; }
        public string ItemsFrom { get; set; }
        public bool Required { get; set; }
        public string DefaultValue { get; set; }
        public string ValidationMessage { get; set; }
        public bool IsVisible { get { return Visible; } set { Visible = value; } }

        /// <summary>The items of the markup (not named Items, which the list box has: Mono's page parser finds both).</summary>
        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public List<DropDownItem> DropDownItems { get { return m_items; } }

        /// <summary>Adds an item (kept while the page is posted back).</summary>
        public Result AddItem(DropDownItem item)
        {
            List<string> added = (List<string>)ViewState["Added"] ?? new List<string>();
            added.Add((item.Value ?? item.Text) + "\n" + (item.Text ?? item.Value));
            ViewState["Added"] = added;
            Fill();
            return Result.Success;
        }

        /// <summary>Removes the item of that text (a command sets it).</summary>
        public string RemovedItem
        {
            get { return (string)ViewState["Removed"]; }
            set { ViewState["Removed"] = value; Fill(); }
        }

        public object Value
        {
            get { return SelectedValue; }
            set
            {
                Fill();
                if (value == null)
                    ClearSelection();
                string text = value == null ? "" : DataStore.Text(value);
                ListItem item = base.Items.FindByValue(text);
                if (item != null)
                    SelectedValue = text;
            }
        }

        public string Validate()
        {
            return Required && string.IsNullOrEmpty(SelectedValue) ? "Required Field" : null;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Fill();
        }

        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
            Fill();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack && DefaultValue != null && base.Items.FindByValue(DefaultValue) != null)
                SelectedValue = DefaultValue;
        }

        private void Fill()
        {
            string selected = base.Items.Count == 0 ? null : SelectedValue;
            base.Items.Clear();
            foreach (DropDownItem item in m_items)
                base.Items.Add(new ListItem(item.Text ?? item.Value, item.Value ?? item.Text));
            foreach (string added in (List<string>)ViewState["Added"] ?? new List<string>())
                if (base.Items.FindByValue(added.Split('\n')[0]) == null)
                    base.Items.Add(new ListItem(added.Split('\n')[1], added.Split('\n')[0]));
            if (ItemsFrom != null)
            {
                string[] parts = ItemsFrom.Split('.');
                foreach (Dictionary<string, object> row in DataStore.Select(parts[0], r => true))
                    base.Items.Add(DataStore.Text(row[parts[1]]));
            }
            ListItem removed = RemovedItem == null ? null : base.Items.FindByText(RemovedItem);
            if (removed != null)
                base.Items.Remove(removed);
            if (selected != null && base.Items.FindByValue(selected) != null)
                SelectedValue = selected;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (ChangeMethod != null)
                AppletHost.Raise(this, ChangeMethod, SelectedValue);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (ValidationMessage != null)
                writer.Write(" <span class=\"wx-validation\">" + System.Web.HttpUtility.HtmlEncode(ValidationMessage) + "</span>");
        }
    }
}
