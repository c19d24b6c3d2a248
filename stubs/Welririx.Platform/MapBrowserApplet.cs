// Stand-in for the platform's map browser: beside its map it shows the panel (a BrowserDetailApplet
// of a product) of the record a map feature stands for. The map is not rebuilt: the user gives the
// record's key as the map would hand it (a number, text or a decimal) and the browser's action, and
// Show opens the panel for it (web/Platform/MapBrowser.aspx).
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Applet
{
    public class MapBrowserApplet : VisualApplet
    {
        /// <summary>Opens the browser for panels of the class named.</summary>
        public Result InitView(string panel)
        {
            SaveStateValue("Panel", panel);
            SetControlValue("lbPanel", panel);
            return SetViewPage("~/Platform/MapBrowser.aspx");
        }

        /// <summary>Opens the panel for the key given, as a key of the kind (Number, Text or Decimal), with the action given.</summary>
        public Result OnShow(string kind)
        {
            string text = Converter.CastToString(GetControlValue("ebKey")).Trim();
            object key = kind == "Number" ? PropertyPath.ConvertTo(text, typeof(int)) : kind == "Decimal" ? PropertyPath.ConvertTo(text, typeof(decimal)) : text;
            foreach (VisualApplet old in Children.ToList())
                old.Remove();
            VisualApplet panel = AppletHost.Create(GetStateValue<string>("Panel"));
            if (panel == null)
                return new Result(1, ResultSeverity.Error, "No applet " + GetStateValue<string>("Panel") + ".");
            AddChild(panel);
            return (Result)panel.GetType().GetMethod("InitViewEx", new[] { typeof(object), typeof(string), typeof(string) })
                .Invoke(panel, new[] { key, "uccDetail", Converter.CastToString(GetControlValue("ebAction")) });
        }
    }
}
