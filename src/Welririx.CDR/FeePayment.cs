using System;
using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// A payment made on an application's fees.
    /// </summary>
    public interface IFeePayment
    {
        int PaymentKey { get; set; }
        PaymentStatus PaymentStatus { get; set; }
    }

    public class FeePayment : CDRComponent, IFeePayment
    {
        public int PaymentKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public int Application
        {
            get { return GetValue<int>("Application"); }
        }

        public PaymentStatus PaymentStatus
        {
            get { return GetValue<PaymentStatus>("PaymentStatus"); }
            set { SetValue("PaymentStatus", value); }
        }

        public decimal Amount
        {
            get { return GetValue<decimal>("Amount"); }
        }

        public DateTime PaymentDate
        {
            get { return GetValue<DateTime>("PaymentDate"); }
        }
    }
}
