// Stand-in for the platform's Page: the page of the applet that AppletHost shows now. It keeps
// the values the browser posts, lets the applet fill the page before it renders, and shows the
// applet's messages at the top of the form.
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;

namespace Welririx.UI.Web.Controls
{
    public class Page : System.Web.UI.Page
    {
        public VisualApplet Applet { get; private set; }

        protected override void OnPreInit(EventArgs e)
        {
            Applet = AppletHost.Current;
            if (Applet == null)
                Response.Redirect("~/Default.aspx");
            Applet.AttachView(this, "");
            base.OnPreInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (IsPostBack)
                Applet.CaptureValues();
        }

        protected override void OnPreRender(EventArgs e)
        {
            Applet.ShowView();
            AppletHost.GoNext();
            base.OnPreRender(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            StringWriter page = new StringWriter();
            base.Render(new HtmlTextWriter(page));
            string html = page.ToString();
            string messages = string.Concat(AppletHost.Messages.Select(m => "<div class=\"wx-message\">" + HttpUtility.HtmlEncode(m) + "</div>"));
            AppletHost.Messages.Clear();
            writer.Write(html.Insert(html.IndexOf('>', html.IndexOf("<form")) + 1, messages));
        }
    }
}
