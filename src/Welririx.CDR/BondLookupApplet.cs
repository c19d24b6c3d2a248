using Welririx.Core;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR
{
    /// <summary>
    /// Lookup of the bonds (by bond number or surety). Closes with the key of the bond picked.
    /// </summary>
    public class BondLookupApplet : SearchApplet
    {
        public BondLookupApplet()
        {
            DefaultTitle = "Bond Lookup";
        }

        public Result InitView(bool modal, bool searchNow)
        {
            return InitView(modal, searchNow, PagePath + "/BondLookup.ascx");
        }

        public override Result OnSelect()
        {
            GridState state = GetControlValue(SearchGridId) as GridState;
            if (state == null || state.SelectedKey == null)
                return CloseView();
            return CloseView(Converter.CastToInt(state.SelectedKey));
        }
    }
}
