using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>A bond (a surety's guarantee of an amount) that applications can be linked to.</summary>
    public class Bond : CDRComponent
    {
        public int BondKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public string BondNumber
        {
            get { return GetValue<string>("BondNumber"); }
        }

        public string Surety
        {
            get { return GetValue<string>("Surety"); }
        }

        public decimal Amount
        {
            get { return GetValue<decimal>("Amount"); }
        }
    }
}
