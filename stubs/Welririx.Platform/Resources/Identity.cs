// Stand-in for the platform's Resources product: the identity of a person or organisation (names,
// contractor ID), which contacts refer to and contractors' licences are issued to.
using Welririx.Core;

namespace Welririx.Resources
{
    /// <summary>
    /// A person or organisation: its names, its contractor ID, and the contractors' licences it holds.
    /// </summary>
    public interface IIdentity
    {
        int IdentityKey { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string OrganizationName { get; set; }
        string ContractorId { get; set; }
        Result GetContractorsLicenses(ref IContractorsLicenseCollection licenses);
    }

    public class Identity : Component, IIdentity
    {
        public int IdentityKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public string FirstName
        {
            get { return GetValue<string>("FirstName"); }
            set { SetValue("FirstName", value); }
        }

        public string LastName
        {
            get { return GetValue<string>("LastName"); }
            set { SetValue("LastName", value); }
        }

        public string OrganizationName
        {
            get { return GetValue<string>("OrganizationName"); }
            set { SetValue("OrganizationName", value); }
        }

        public string ContractorId
        {
            get { return GetValue<string>("ContractorId"); }
            set { SetValue("ContractorId", value); }
        }

        /// <summary>Loads into licenses the contractors' licences issued to this identity.</summary>
        public Result GetContractorsLicenses(ref IContractorsLicenseCollection licenses)
        {
            ContractorsLicenseCollection own = licenses as ContractorsLicenseCollection ?? new ContractorsLicenseCollection();
            own.LoadWhere("Licensee", IdentityKey);
            licenses = own;
            return Result.Success;
        }
    }
}
