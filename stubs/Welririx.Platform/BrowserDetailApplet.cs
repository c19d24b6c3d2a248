// Stand-in for the platform's BrowserDetailApplet: a panel that another screen (the map browser)
// hosts for the record of a key; PrimaryKey is the key of the record it shows.
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Applet
{
    public class BrowserDetailApplet : ContainedVisualApplet
    {
        protected int PrimaryKey
        {
            get { return GetStateValue<int>("PrimaryKey"); }
            set { SaveStateValue("PrimaryKey", value); }
        }
    }
}
