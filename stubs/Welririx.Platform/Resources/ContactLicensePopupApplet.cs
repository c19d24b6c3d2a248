// Stand-in for the platform's Resources product: the lookup of the contractors' licences of one
// identity (web/Platform/ContactLicensePopup.ascx); Select hands the chosen row back.
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.Resources
{
    public class ContactLicensePopupApplet : SearchApplet
    {
        public Result InitView(int identityKey)
        {
            DBOperativeCollection where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID("Resources", "ContractorsLicense.Licensee.IdentityKey", ComparisonOperator.EqualTo, identityKey));
            return InitView(true, "~/Platform/ContactLicensePopup.ascx", where);
        }
    }
}
