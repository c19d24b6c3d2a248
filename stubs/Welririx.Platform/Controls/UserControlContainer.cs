// Stand-in for the platform's UserControlContainer: shows the view (user control) of the
// contained applet that was opened in it.
using System;
using System.Linq;
using System.Web.UI;

namespace Welririx.UI.Web.Controls
{
    public class UserControlContainer : System.Web.UI.WebControls.PlaceHolder, INamingContainer
    {
        /// <summary>The applet shown in this container in the current request.</summary>
        internal VisualApplet Applet { get; private set; }

        internal void Show(VisualApplet applet)
        {
            Applet = applet;
            Controls.Clear();
            Control view = Page.LoadControl(applet.ViewUrl);
            view.ID = "view";
            Controls.Add(view);
            applet.AttachView(view, ID + "_");
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            VisualApplet owner = AppletHost.OwnerOf(this);
            VisualApplet child = owner == null ? null : owner.Children.FirstOrDefault(c => c.ContainerId == ID);
            if (child != null)
                Show(child);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Applet != null && Page.IsPostBack)
                Applet.CaptureValues();
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (Applet != null)
                Applet.ShowView();
            base.OnPreRender(e);
        }
    }
}
