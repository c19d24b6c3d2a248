// Stand-in for the platform's buttons: a click calls the applet method that Method names (with
// Argument, if given). A TextButton is the same as a link, or a zoom link (Zoom); a MenuCommand is
// an entry of an action menu (a group of buttons); Enabled=false disables it.
using System;

namespace Welririx.UI.Web.Controls
{
    public class Button : System.Web.UI.WebControls.Button
    {
        public string Method { get; set; }
        /// <summary>A value the click hands to the method.</summary>
        public string Argument { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (Method != null)
                AppletHost.Raise(this, Method, Argument);
        }
    }

    public class MenuCommand : Button
    {
    }

    public class TextButton : System.Web.UI.WebControls.LinkButton
    {
        public string Method { get; set; }
        /// <summary>A zoom link: the applet's state values that name the applet a click opens and the key it opens it with.</summary>
        public string Zoom { get; set; }
        public string ZoomKey { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            VisualApplet applet = AppletHost.OwnerOf(this);
            if (Method != null)
                AppletHost.Raise(this, Method, null);
            else if (Zoom != null && applet != null)
                AppletHost.Zoom(this, applet.GetStateValue(Zoom) as string, null, applet.GetStateValue(ZoomKey));
        }
    }
}
