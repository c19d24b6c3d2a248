// Stand-in for the platform's address search applet: the address criteria of a search page
// (web/Platform/AddressSearch.ascx, in a container of the search's view). The search asks it for
// the conditions its fields give on an address path (GetSearchParams): the house number, and the
// street and city as they start.
using System.Collections;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;

namespace Welririx.Property
{
    public class AddressSearchApplet : ContainedVisualApplet
    {
        protected override string PageUrl
        {
            get { return "~/Platform/AddressSearch.ascx"; }
        }

        /// <summary>Adds to the conditions those of the fields that hold a value, on the address at the path.</summary>
        public override Result GetSearchParams(IDictionaryEnumerator values, string product, string path, object tables, DBOperativeCollection where, object builder, bool isPrimary)
        {
            Add(where, product, path + ".HouseNumber", ComparisonOperator.EqualTo, "ebHouseNumber");
            Add(where, product, path + ".StreetName", ComparisonOperator.Like, "ebStreetName");
            Add(where, product, path + ".City", ComparisonOperator.Like, "ebCity");
            return Result.Success;
        }

        private void Add(DBOperativeCollection where, string product, string path, ComparisonOperator comparison, string controlId)
        {
            string value = Converter.CastToString(GetControlValue(controlId)).Trim();
            if (value.Length > 0)
                where.Add(new IDOperativeByCommonID(product, path, comparison, value));
        }
    }
}
