// Stand-in for the platform's Resources product: a contractor's licence (its number, type, expiry,
// inactive flag and date) issued to an identity, and the licences of one identity.
using System;
using System.Collections;
using Welririx.Core;

namespace Welririx.Resources
{
    /// <summary>
    /// A contractor's licence: number, type, expiry, whether (and since when) it is inactive, and its licensee.
    /// </summary>
    public interface IContractorsLicense
    {
        int ContractorsLicenseKey { get; set; }
        string LicenseNumber { get; set; }
        ContractorsLicenseType LicenseType { get; }
        DateTime ExpireDate { get; set; }
        bool IsInactive { get; set; }
        DateTime InactiveDate { get; set; }
        IIdentity Licensee { get; }
    }

    public class ContractorsLicense : Component, IContractorsLicense
    {
        public int ContractorsLicenseKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public string LicenseNumber
        {
            get { return GetValue<string>("LicenseNumber"); }
            set { SetValue("LicenseNumber", value); }
        }

        public ContractorsLicenseType LicenseType
        {
            get { return Ref<ContractorsLicenseType>("LicenseType"); }
            set { SetRef("LicenseType", value); }
        }

        public DateTime ExpireDate
        {
            get { return GetValue<DateTime>("ExpireDate"); }
            set { SetValue("ExpireDate", value); }
        }

        public bool IsInactive
        {
            get { return GetValue<bool>("IsInactive"); }
            set { SetValue("IsInactive", value); }
        }

        public DateTime InactiveDate
        {
            get { return GetValue<DateTime>("InactiveDate"); }
            set { SetValue("InactiveDate", value); }
        }

        public IIdentity Licensee
        {
            get { return Ref<Identity>("Licensee"); }
            set { SetRef("Licensee", value); }
        }
    }

    /// <summary>
    /// Contractors' licences (e.g. those of one licensee).
    /// </summary>
    public interface IContractorsLicenseCollection : IEnumerable
    {
    }

    public class ContractorsLicenseCollection : ComponentCollection<ContractorsLicense>, IContractorsLicenseCollection
    {
    }
}
