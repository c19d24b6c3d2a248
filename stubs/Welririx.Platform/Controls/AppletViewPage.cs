// Stand-in for the platform's window of an applet whose view is a user control (a lookup, for
// one): web/Platform/AppletView.aspx shows the view the applet's PageUrl names.
using System;
using System.Web.UI;

namespace Welririx.UI.Web.Controls
{
    public class AppletViewPage : Page
    {
        protected override void OnInit(EventArgs e)
        {
            Control view = LoadControl(OwnerApplet.ViewUrl);
            view.ID = "view";
            Form.Controls.Add(view);
            base.OnInit(e);
        }
    }
}
