// Stand-in for the platform's VisualDelegate: a handle on an applet that another holds (its
// instance id, its class name as moniker, and the component path it is bound to).
namespace Welririx.UI.Web
{
    public class VisualDelegate
    {
        internal VisualDelegate(VisualApplet applet)
        {
            Applet = applet;
        }

        internal VisualApplet Applet { get; private set; }

        public string AppletID { get { return Applet.VContext.InstanceId; } }

        public string Moniker { get { return Applet.GetType().FullName; } }

        public string Bind { get { return Applet.Bind; } }
    }
}
