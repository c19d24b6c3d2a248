using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.CDR
{
    /// <summary>
    /// Lookup of the application groups of a product family, by name. The selected rows are
    /// handed back as a GridState whose cells are bound to "ApplicationGroup.ApplicationGroupKey"
    /// and "ApplicationGroup.ApplicationGroupName".
    /// </summary>
    public class ApplicationGroupPopupApplet : SearchApplet
    {
        public Result InitView(bool modal, CDRProductFamily family)
        {
            return InitView(modal, family, "");
        }

        /// <summary>Opens the lookup listing the family's groups whose name starts with the name given.</summary>
        public Result InitView(bool modal, CDRProductFamily family, string groupName)
        {
            SaveStateValue("ProductFamily", family);
            SetControlValue("ebGroupName", groupName);

            DBOperativeCollection where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID("CDR", "ApplicationGroup.ApplicationGroupName", ComparisonOperator.Like, groupName));
            return InitView(modal, true, PagePath + "/ApplicationGroupPopup.ascx", where);
        }

        /// <summary>Searches only the groups of the product family.</summary>
        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            wheres.Add(new IDOperativeByCommonID("CDR", "ApplicationGroup.CDRProductFamily", ComparisonOperator.EqualTo, GetStateValue("ProductFamily")));
            return base.PerformSearch(wheres, substitute);
        }
    }
}
