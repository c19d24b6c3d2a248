// Stand-in for the platform's containers of a view: a UserControlContainer shows either the view
// of an applet opened in it (a child applet of the view's applet; with AppletMoniker the container
// opens that applet itself, bound to the component path Bind), or a view (user control) that the
// view's applet swapped into it (SwapView). A TabPane shows the tab pages' titles as buttons and
// the current page's content; a click on a tab calls the applet method the page's Rule names
// (with the page's id), which fills the tab (FillTab) as a swap does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
    public class UserControlContainer : PlaceHolder, INamingContainer
    {
        private string m_shownUrl;
        private VisualApplet m_shownApplet;

        /// <summary>The class of the applet the container opens in itself.</summary>
        public string AppletMoniker { get; set; }
        /// <summary>The component path the applet in the container is bound to.</summary>
        public string Bind { get; set; }
        public string AppletId { get; set; }
        /// <summary>Whether the applet in the container must be given a value.</summary>
        public bool Required { get; set; }

        /// <summary>The applet whose view the container shows in the current request (null for a view of the owner's).</summary>
        internal VisualApplet Applet { get; private set; }

        internal VisualApplet Owner { get { return AppletHost.OwnerOf(this); } }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Fill();
        }

        /// <summary>Shows what the owner applet put in this container.</summary>
        internal void Fill()
        {
            VisualApplet owner = Owner;
            if (owner == null)
                return;
            VisualApplet child = owner.Children.FirstOrDefault(c => c.ContainerId == ID);
            if (child == null && AppletMoniker != null && owner.SwappedView(ID) == null)
                child = AppletHost.OpenIn(owner, AppletMoniker, ID, Bind);
            string url = child != null ? child.ViewUrl : owner.SwappedView(ID);
            if (url == m_shownUrl && child == m_shownApplet)
                return;
            if (Controls.Count > 0)
                (m_shownApplet ?? owner).DetachView(Controls[0]);
            Controls.Clear();
            Applet = child;
            m_shownUrl = url;
            m_shownApplet = child;
            if (url == null)
                return;
            Control view = Page.LoadControl(url);
            view.ID = "view";
            Controls.Add(view);
            (child ?? owner).AttachView(view);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Applet != null && Page.IsPostBack && Controls.Count > 0)
                Applet.CaptureValues(Controls[0]);
        }

        /// <summary>Whether the container shows nothing (no view swapped in, no applet opened in it).</summary>
        internal bool IsEmpty
        {
            get
            {
                Fill();
                return Controls.Count == 0;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            Fill();
            if (Controls.Count > 0)
                (Applet ?? Owner).ShowView(Controls[0], Applet == null ? ID : null);
            base.OnPreRender(e);
        }
    }

    public class TabPage : UserControlContainer
    {
        public TabPage()
        {
        }

        public TabPage(string id)
        {
            ID = id;
        }

        public string Title { get; set; }
        /// <summary>The applet method a click on the tab calls.</summary>
        public string Rule { get; set; }
        public string Method { get { return Rule; } set { Rule = value; } }
        /// <summary>The applet method called (with the page's id) each time the tab is shown anew, after its Rule.</summary>
        public string SelectMethod { get; set; }
        public string Icon { get; set; }
        public string Moniker { get; set; }
        public string TabId { get; set; }
    }

    [ParseChildren(false), PersistChildren(true)]
    public class TabPane : WebControl, INamingContainer, IPostBackDataHandler, IPostBackEventHandler, IAttributeTarget
    {
        private string m_clicked;

        public TabPane() : base(HtmlTextWriterTag.Div)
        {
        }

        public TabPageList Pages
        {
            get { return new TabPageList(this); }
        }

        /// <summary>The id (or title) of the current tab page (the first one until another is chosen).</summary>
        public string CurrentTab { get; set; }

        public TabPage Current
        {
            get { return Pages.FirstOrDefault(p => (p.ID == CurrentTab || p.Title == CurrentTab) && p.Visible) ?? Pages.FirstOrDefault(p => p.Visible); }
            set
            {
                CurrentTab = value == null ? null : value.ID;
                VisualApplet owner = AppletHost.OwnerOf(this);
                if (owner != null && value != null)
                    owner.SetTab(ID, value.ID);
            }
        }
        /// <summary>The pages added in code before (kept by the view's applet) come back.</summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            VisualApplet owner = AppletHost.OwnerOf(this);
            if (owner != null)
                foreach (KeyValuePair<string, object> kept in owner.AttributesOf(ID).Where(a => a.Key.StartsWith("Page:")))
                    SetAttribute(kept.Key, kept.Value);
        }

        /// <summary>A page added in code: the view's applet keeps it (an added page of an id there is already changes that one).</summary>
        internal void AddPage(TabPage page)
        {
            SetAttribute("Page:" + page.ID, page.Title + "\n" + page.Rule);
            VisualApplet owner = AppletHost.OwnerOf(this);
            if (owner != null)
                owner.SetAttributeOf(ID, "Page:" + page.ID, page.Title + "\n" + page.Rule);
        }

        /// <summary>The current page, when nothing fills it yet, is filled by its Rule and selected; the tab
        /// pane's value (kept by its applet) is the current page's title.</summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.RegisterRequiresPostBack(this);
            TabPage current = Current;
            VisualApplet owner = AppletHost.OwnerOf(this);
            if (current != null && current.Rule != null && owner != null && owner.SwappedView(current.ID) == null
                && !owner.Children.Any(c => c.ContainerId == current.ID))
                Select(owner, current);
            if (owner != null && Current != null)
                owner.SetValueOf(ID, Current.Title);
        }

        private void Select(VisualApplet owner, TabPage page)
        {
            if (page.Rule != null)
                AppletHost.Raise(this, page.Rule, page.ID);
            if (page.SelectMethod == null)
                return;
            owner.Preload(page.ID);
            AppletHost.Raise(this, page.SelectMethod, page.ID);
        }

        /// <summary>"ShowTab:&lt;id or title&gt;" shows or hides a tab page; "Page:&lt;id&gt;" (title and rule) adds one.</summary>
        public bool SetAttribute(string attribute, object value)
        {
            if (attribute.StartsWith("Page:"))
            {
                string[] parts = DataStore.Text(value).Split('\n');
                TabPage page = Pages.FirstOrDefault(p => p.ID == attribute.Substring(5));
                if (page == null)
                    Controls.Add(page = new TabPage(attribute.Substring(5)));
                page.Title = parts[0];
                page.Rule = parts[1].Length == 0 ? null : parts[1];
                return true;
            }
            if (!attribute.StartsWith("ShowTab:"))
                return false;
            string tab = attribute.Substring(8);
            foreach (TabPage page in Pages.Where(p => p.ID == tab || p.Title == tab))
                page.Visible = (bool)PropertyPath.ConvertTo(value, typeof(bool));
            return true;
        }

        public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            m_clicked = postCollection.AllKeys.Where(k => k != null && k.StartsWith(UniqueID + "$tab_")).Select(k => k.Substring(UniqueID.Length + 5)).FirstOrDefault();
            if (m_clicked != null)
                Page.RegisterRequiresRaiseEvent(this);
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        /// <summary>A click on a tab: it becomes the current one, and its Rule is called with its id.</summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            TabPage page = Pages.FirstOrDefault(p => p.ID == m_clicked);
            if (page == null)
                return;
            VisualApplet owner = AppletHost.OwnerOf(this);
            if (owner != null)
                owner.SetTab(ID, page.ID);
            CurrentTab = page.ID;
            if (owner != null)
                Select(owner, page);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            TabPage current = Current;
            writer.Write("<div class=\"wx-tabs\">");
            foreach (TabPage page in Pages.Where(p => p.Visible))
                writer.Write("<input type=\"submit\" name=\"" + UniqueID + "$tab_" + page.ID + "\" value=\"" + HttpUtility.HtmlAttributeEncode(page.Title ?? page.ID) + "\""
                    + (page == current ? " class=\"wx-current\" disabled=\"disabled\"" : "") + " /> ");
            writer.Write("</div>");
            if (current != null)
                current.RenderControl(writer);
        }
    }

    /// <summary>The pages of a tab pane; one added here is added to the pane and kept by its applet.</summary>
    public class TabPageList : List<TabPage>
    {
        private readonly TabPane m_pane;

        internal TabPageList(TabPane pane) : base(pane.Controls.OfType<TabPage>())
        {
            m_pane = pane;
        }

        public new void Add(TabPage page)
        {
            base.Add(page);
            m_pane.AddPage(page);
        }
    }

    /// <summary>Stand-in for the platform's GroupBox: a titled frame around controls; a collapsed one
    /// shows only its title and a button that opens it again.</summary>
    public class GroupBox : Panel, IPostBackEventHandler
    {
        public string GroupBoxTitle { get; set; }
        public bool Collapsed { get; set; }

        public void RaisePostBackEvent(string eventArgument)
        {
            VisualApplet owner = AppletHost.OwnerOf(this);
            if (owner != null)
                owner.SetAttributeOf(ID, "Collapsed", false);
            Collapsed = false;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(GroupBoxTitle))
                writer.Write("<h3>" + HttpUtility.HtmlEncode(GroupBoxTitle) + "</h3>");
            if (Collapsed)
                writer.Write("<input type=\"submit\" name=\"" + UniqueID + "\" value=\"Open\" />");
            else
                base.RenderContents(writer);
        }
    }

    /// <summary>Stand-in for the platform's GroupArea: an area of controls.</summary>
    public class GroupArea : Panel
    {
    }

    /// <summary>Stand-in for the platform's NavigationBar: a bar of buttons (and links).</summary>
    public class NavigationBar : Panel
    {
    }

    /// <summary>Stand-in for the platform's TextTemplate: a line of text with labels in it.</summary>
    public class TextTemplate : Panel
    {
        public List<Label> Labels
        {
            get { return Controls.OfType<Label>().ToList(); }
        }
    }

    /// <summary>Stand-in for the platform's layout of a search grid: a plain area.</summary>
    public class SearchGridLayout : Panel
    {
    }

    /// <summary>Stand-in for the platform's SearchRange: two edit boxes, from and to.</summary>
    public class SearchRange : Panel
    {
        public List<EditBox> Items
        {
            get { return Controls.OfType<EditBox>().ToList(); }
        }
    }

    /// <summary>Stand-in for the platform's map drawer: the map is not rebuilt; it shows a note.</summary>
    public class MapDrawer : Panel
    {
        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<em>(map not available)</em>");
        }
    }

    /// <summary>Stand-in for the platform's attachments control: the access ids it checks; no files are kept.</summary>
    public class AttachmentsCtl : Panel
    {
        public int AddAccessId { get; set; }
        public int DeleteAccessId { get; set; }
        public int ViewAccessId { get; set; }
    }

    /// <summary>Stand-in for the platform's List: a list box.</summary>
    public class List : ListBox
    {
    }

    /// <summary>Stand-in for the platform's DateTimeRadioButtonList: a radio button list.</summary>
    public class DateTimeRadioButtonList : RadioButtonList
    {
    }

    /// <summary>Stand-in for the platform's binding override of a container: which component path it binds.</summary>
    public class UCCBindOverride
    {
        public string Bind { get; set; }
        public string ControlId { get; set; }
    }
}

namespace Welririx.UI.Web.Controls
{
    /// <summary>Stand-in for the platform's scroll panel: a box that shows text (Inner) and scrolls.</summary>
    public class ScrollPanel : Panel
    {
        public string Inner { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write(HttpUtility.HtmlEncode(Inner ?? ""));
            base.RenderContents(writer);
        }
    }
}
