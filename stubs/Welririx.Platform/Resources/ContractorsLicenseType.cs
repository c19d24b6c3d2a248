// Stand-in for the platform's Resources product: a type of contractor's licence (e.g. "ELEC").
using Welririx.Core;

namespace Welririx.Resources
{
    public class ContractorsLicenseType : Component
    {
        public string Code
        {
            get { return GetValue<string>("Code"); }
            set { SetValue("Code", value); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
            set { SetValue("Description", value); }
        }
    }
}
