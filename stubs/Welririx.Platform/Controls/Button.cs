// Stand-in for the platform's Button: a click calls the applet method that Method names.
using System;

namespace Welririx.UI.Web.Controls
{
    public class Button : System.Web.UI.WebControls.Button
    {
        public string Method { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            AppletHost.Raise(this, Method, ID);
        }
    }
}
