/*
 * Holds the payment side of an application's fee account: payments with their status and comments,
 * ledger entries, and deposit accounts. Each type reads and writes named fields through the
 * CDRComponent GetValue and SetValue accessors, with the row key kept in PrimaryKey. A
 * FeeTransaction has no public setters, so its fields are filled by the static Write, which builds
 * the entry and stores it in one call. Balances here are computed from stored fields, not stored
 * themselves.
 */
using System;
using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// A payment made on an application's fees.
    /// </summary>
    public interface IFeePayment
    {
        /// <summary>
        /// The payment's row key, the same value as the component's PrimaryKey.
        /// </summary>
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

        /// <summary>
        /// Application, Amount and PaymentDate have internal setters, so code outside this assembly
        /// can change only the status and comments of a payment.
        /// </summary>
        public int Application
        {
            get { return GetValue<int>("Application"); }
            internal set { SetValue("Application", value); }
        }

        public PaymentStatus PaymentStatus
        {
            get { return GetValue<PaymentStatus>("PaymentStatus"); }
            set { SetValue("PaymentStatus", value); }
        }

        public decimal Amount
        {
            get { return GetValue<decimal>("Amount"); }
            internal set { SetValue("Amount", value); }
        }

        public DateTime PaymentDate
        {
            get { return GetValue<DateTime>("PaymentDate"); }
            internal set { SetValue("PaymentDate", value); }
        }

        /// <summary>Who paid, or why a payment was reversed.</summary>
        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }
    }

    /// <summary>One entry of an application's fee account: a fee assessed, a payment, a payment reversed.</summary>
    public class FeeTransaction : CDRComponent
    {
        /// <summary>
        /// The entry's fields are read-only; Write fills them when the entry is created.
        /// </summary>
        public DateTime TransactionDate
        {
            get { return GetValue<DateTime>("TransactionDate"); }
        }

        public string TransactionType
        {
            get { return GetValue<string>("TransactionType"); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        public decimal Amount
        {
            get { return GetValue<decimal>("Amount"); }
        }

        /// <summary>
        /// Stamps the entry with the server's current date and time (GetDateNow, not GetDateToday)
        /// and stores the amount exactly as given, with no sign applied for its type. The Result of
        /// Add is returned unchanged, so a failed insert reaches the caller.
        /// </summary>
        internal static Result Write(int application, string type, string description, decimal amount)
        {
            FeeTransaction entry = new FeeTransaction();
            entry.SetValue("Application", application);
            entry.SetValue("TransactionDate", ServerApplication.GetDateNow());
            entry.SetValue("TransactionType", type);
            entry.SetValue("Description", description);
            entry.SetValue("Amount", amount);
            return entry.Add();
        }
    }

    /// <summary>A deposit account of an application: what was deposited, what of it was applied to fees.</summary>
    public class DepositAccount : CDRComponent
    {
        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        public DateTime DepositDate
        {
            get { return GetValue<DateTime>("DepositDate"); }
        }

        public decimal Deposited
        {
            get { return GetValue<decimal>("Deposited"); }
        }

        public decimal Applied
        {
            get { return GetValue<decimal>("Applied"); }
        }

        /// <summary>
        /// Computed on each read: 500 deposited and 320 applied gives 180; if Applied exceeds
        /// Deposited the result is negative.
        /// </summary>
        public decimal Balance
        {
            get { return Deposited - Applied; }
        }
    }
}
