// Stand-in for the platform's window that holds a contained applet for a key, as the information
// viewer's tabs hold theirs (web/Platform/ContainedApplet.aspx): the applet named, opened in the
// container with InitViewEx(key, container).
using Welririx.Core;

namespace Welririx.UI.Web
{
    public class ContainedAppletHostApplet : VisualApplet
    {
        public Result InitView(string applet, object key)
        {
            SaveStateValue("Applet", applet);
            SaveStateValue("Key", key);
            return SetViewPage("~/Platform/ContainedApplet.aspx");
        }

        protected override Result InitialLoad()
        {
            ContainedVisualApplet applet = AppletHost.Create((string)GetStateValue("Applet")) as ContainedVisualApplet;
            if (applet == null)
                return new Result(1, ResultSeverity.Error, "No contained applet " + GetStateValue("Applet") + ".");
            return applet.InitViewEx(GetStateValue("Key"), FindContainer("uccApplet"));
        }
    }
}
