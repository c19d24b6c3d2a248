// Stand-in for the platform's Page: the page of the applet that AppletHost shows now. It keeps
// the values the browser posts, lets the applet fill the page before it renders, applies the
// commands the applet adds, and shows the applet's messages and open question at the top of
// the form. InfoViewerPage is the page of an information viewer (the same here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
    public class Page : System.Web.UI.Page
    {
        private VisualApplet m_commandOwner;

        /// <summary>The applet that shows this page in the current request.</summary>
        internal VisualApplet OwnerApplet { get; private set; }

        /// <summary>The class of the applet the page belongs to.</summary>
        public string Applet { get; set; }

        public string HeaderTitle { get; set; }

        /// <summary>The view page shown now (the applet's page, else this page's path).</summary>
        public string ViewPage
        {
            get { return OwnerApplet != null && OwnerApplet.CurrentPage != null ? OwnerApplet.CurrentPage : AppRelativeVirtualPath ?? ""; }
        }

        /// <summary>The applet whose view the next command applies to.</summary>
        internal VisualApplet CommandOwner
        {
            get { return m_commandOwner ?? OwnerApplet; }
            set { m_commandOwner = value; }
        }

        public CommandList Commands
        {
            get { return new CommandList(CommandOwner == null ? new List<Command>() : CommandOwner.Commands); }
        }

        /// <summary>Applies a command to the view of the applet that adds it.</summary>
        public Result AddCommand(Command command)
        {
            VisualApplet owner = CommandOwner;
            if (owner == null)
                return new Result(1, ResultSeverity.Error, "No applet for the command.");
            owner.Commands.Add(command);
            return command.Apply(owner);
        }

        protected override void OnPreInit(EventArgs e)
        {
            OwnerApplet = AppletHost.Current;
            if (OwnerApplet == null)
                Response.Redirect("~/Default.aspx");
            OwnerApplet.AttachView(this);
            base.OnPreInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
                return;
            OwnerApplet.CaptureValues(this);
            string answer = Request.Form.AllKeys.FirstOrDefault(k => k != null && k.StartsWith("wxAnswer$"));
            if (answer != null)
                AppletHost.Answer(answer.Substring(9));
        }

        protected override void OnPreRender(EventArgs e)
        {
            OwnerApplet.ShowView(this, null);
            OwnerApplet.Commands.Clear();
            AppletHost.GoNext();
            if (HeaderTitle != null && Header != null)
                Title = HeaderTitle;
            base.OnPreRender(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            StringWriter page = new StringWriter();
            base.Render(new HtmlTextWriter(page));
            string html = page.ToString();
            string messages = string.Concat(AppletHost.Messages.Select(m => "<div class=\"wx-message\">" + HttpUtility.HtmlEncode(m) + "</div>"));
            AppletHost.Messages.Clear();
            AppletHost.Question question = AppletHost.OpenQuestion;
            if (question != null)
                messages += "<div class=\"wx-question\">" + HttpUtility.HtmlEncode(question.Text) + " "
                    + string.Concat(question.Buttons.Select(b => "<input type=\"submit\" name=\"wxAnswer$" + b + "\" value=\"" + b + "\" /> ")) + "</div>";
            int form = html.IndexOf("<form");
            writer.Write(form < 0 ? messages + html : html.Insert(html.IndexOf('>', form) + 1, messages));
        }
    }

    public class InfoViewerPage : Page
    {
        public bool HasHeader { get; set; }
    }

    /// <summary>The commands added to a page.</summary>
    public class CommandList
    {
        public CommandList(List<Command> items)
        {
            Items = items.ToList();
        }

        public List<Command> Items { get; private set; }
    }
}
