using Welririx.Core;
using Welririx.Search;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Lookup of the valuation setups (use group, construction type, modifier and multiplier).
    /// The selected row is handed back as a GridState with a cell bound to
    /// "ValuationSetup.ValuationSetupKey".
    /// </summary>
    public class UseValuationSetupPopupApplet : SearchApplet
    {
        public UseValuationSetupPopupApplet()
        {
            DefaultTitle = "Valuation Setup Popup";
        }

        public Result InitView(bool modal)
        {
            return InitView(modal, true, PagePath + "/UseValuationSetupPopup.ascx");
        }
    }
}
