/*
 * Links a Use application to a contractor's licence that the application requires of its
 * applicants. Both are kept as component references. The licence has no setter, so it is only read
 * from stored data. Add and Delete come from the base component.
 */
using Welririx.Core;
using Welririx.Resources;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A contractor's licence that a Use application requires of its applicants.
    /// </summary>
    public interface IApplicantLicenseCheck
    {
        IUseApplication UseApplication { get; set; }
        IContractorsLicense RequiredContractorLicense { get; }
        Result Add();
        Result Delete();
    }

    public class ApplicantLicenseCheck : CDRComponent, IApplicantLicenseCheck
    {
        public IUseApplication UseApplication
        {
            get { return Ref<UseApplication>("UseApplication"); }
            set { SetRef("UseApplication", value); }
        }

        public IContractorsLicense RequiredContractorLicense
        {
            get { return Ref<ContractorsLicense>("RequiredContractorLicense"); }
        }
    }
}
