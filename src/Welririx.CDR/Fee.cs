using System;
using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// The fees of one application (set its key in Application, then Load).
    /// </summary>
    public interface IFeeCollection
    {
        int Application { get; set; }
        int Count { get; }
        Result Load();
    }

    /// <summary>A fee assessed on an application, and what of it is paid.</summary>
    public class Fee : CDRComponent
    {
        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        public decimal Amount
        {
            get { return GetValue<decimal>("Amount"); }
        }

        public decimal AmountPaid
        {
            get { return GetValue<decimal>("AmountPaid"); }
        }

        public DateTime AssessedDate
        {
            get { return GetValue<DateTime>("AssessedDate"); }
        }

        public decimal Balance
        {
            get { return Amount - AmountPaid; }
        }
    }

    public class FeeCollection : OwnedCollection<Fee>, IFeeCollection
    {
        public FeeCollection() : base("Application")
        {
        }

        public int Application
        {
            get { return OwnerKey; }
            set { OwnerKey = value; }
        }
    }
}
