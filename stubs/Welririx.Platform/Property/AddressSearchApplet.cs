// Stand-in for the platform's address search applet: the address fields of a search form
// (web/Platform/AddressSearch.ascx), in a container of the search's view. The search asks it for
// the conditions its fields give on the address at a path (house number, street, city).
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

        /// <summary>A condition on the address at the path per field filled in (its values are the applet's own).</summary>
        public override Result GetSearchParams(IDictionaryEnumerator values, string product, string path, object tables, DBOperativeCollection where, object builder, bool isPrimary)
        {
            foreach (string field in new[] { "HouseNumber", "StreetName", "City" })
            {
                string value = Converter.CastToString(GetControlValue("eb" + field)).Trim();
                if (value.Length > 0)
                    where.Add(new IDOperativeByCommonID(product, path + "." + field, ComparisonOperator.Like, value));
            }
            return Result.Success;
        }
    }
}
