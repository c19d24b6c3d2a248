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

    /// <summary>A fee assessed on an application (of a fee code), and what of it is paid.</summary>
    public class Fee : CDRComponent
    {
        public int FeeKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public int Application
        {
            get { return GetValue<int>("Application"); }
            internal set { SetValue("Application", value); }
        }

        public FeeCode FeeCode
        {
            get { return Ref<FeeCode>("FeeCode"); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        public decimal Amount
        {
            get { return GetValue<decimal>("Amount"); }
            set { SetValue("Amount", value); }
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

        /// <summary>The key of the payment that paid the fee (1 or less: not paid).</summary>
        public int FeePayment
        {
            get { return GetValue<int>("FeePayment"); }
        }

        /// <summary>The fee is paid (in full) by the payment, or again unpaid (payment 0).</summary>
        internal void PaidBy(int paymentKey)
        {
            SetValue("FeePayment", paymentKey);
            SetValue("AmountPaid", paymentKey > 1 ? Amount : 0M);
        }

        /// <summary>Takes the description of its fee code and today's date, for assessing it.</summary>
        internal void Assess()
        {
            SetValue("Description", FeeCode.Description);
            SetValue("AssessedDate", ServerApplication.GetDateToday());
        }
    }

    /// <summary>A code of fees (e.g. "PERMIT").</summary>
    public class FeeCode : CodeLookup
    {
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
