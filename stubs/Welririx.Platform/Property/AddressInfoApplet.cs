// Stand-in for the platform's address information screen: it shows the panels that other products
// give for an address (here the one panel class named when it opens). The user gives the address's
// key and Show opens the panel for it (web/Platform/AddressInfo.aspx).
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Property
{
    public class AddressInfoApplet : VisualApplet
    {
        /// <summary>Opens the screen for panels of the class named.</summary>
        public Result InitView(string panel)
        {
            SaveStateValue("Panel", panel);
            SetControlValue("lbPanel", panel);
            return SetViewPage("~/Platform/AddressInfo.aspx");
        }

        /// <summary>Opens the panel for the address of the key given.</summary>
        public Result OnShow()
        {
            foreach (VisualApplet old in Children.ToList())
                old.Remove();
            ContainedVisualApplet panel = AppletHost.Create(GetStateValue<string>("Panel")) as ContainedVisualApplet;
            if (panel == null)
                return new Result(1, ResultSeverity.Error, "No panel " + GetStateValue<string>("Panel") + ".");
            AddChild(panel);
            return panel.InitViewEx(GetControlValue<int>("ebAddressKey"), FindContainer("uccPanel"));
        }
    }
}
