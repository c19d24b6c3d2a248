// Stand-in for the platform's ChildVisualApplet: an applet another opens (CallChildApplet) to show
// its own page; InitView(key) takes the key of what it shows.
using Welririx.Core;

namespace Welririx.UI.Web
{
    public class ChildVisualApplet : VisualApplet
    {
        public virtual Result InitView(object key)
        {
            return InitView();
        }
    }
}
