using Welririx.Core;
using Welririx.Search;

namespace Welririx.CDR
{
    /// <summary>
    /// Lookup of the parcels (by parcel ID). Closes with the grid's state, its selected row the parcel picked.
    /// </summary>
    public class ParcelSearchPopupApplet : SearchApplet
    {
        public ParcelSearchPopupApplet()
        {
            DefaultTitle = "Parcel Lookup";
        }

        public Result InitView(bool modal)
        {
            return InitView(modal, true, PagePath + "/ParcelSearchPopup.ascx");
        }
    }
}
