/*
 * Keeps the common record of an application and its fee account. Fees, payments, fee transactions,
 * plan copies, properties, attachments and bonds are reached as collections related through the
 * field "Application". AddFee, PayFees and ReversePayment each change fees or payments and write
 * one entry to the fee transactions inside a named transaction, then go through Finish, which
 * commits or rolls back and reloads the application so its related collections match what is
 * stored. Fees and reversals enter the account as positive amounts, payments as negative ones.
 */
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR
{
    /// <summary>
    /// The common record of an application of any CDR product family: its account, fees,
    /// payments, plan copies, properties, attachments and bonds.
    /// </summary>
    public interface IApplication
    {
        int ApplicationKey { get; set; }
        CDRProductFamily CDRProductFamily { get; set; }
        /// <summary>The key of the application's billing account (1 or less: none).</summary>
        int Account { get; set; }
        bool ProcessCollectionsRecursively { get; set; }
        IFeeCollection Fees { get; }
        IEnumerable<IFeePayment> FeePayments { get; }
        decimal TotalUnpaidFees { get; }
        IPlanCopyCollection PlanCopies { get; }
        IApplicationPropertyCollection ApplicationProperties { get; }
        IComponentCollection ApplicationAttachments { get; }
        Result LoadByKey();
        /// <summary>Assesses a fee of the fee code and amount on the application.</summary>
        Result AddFee(string feeCode, decimal amount);
        /// <summary>Pays all the application's unpaid fees with one payment.</summary>
        Result PayFees(string comments);
        /// <summary>Reverses a payment in paid status: its fees are unpaid again.</summary>
        Result ReversePayment(int paymentKey, string comments);
        Result LoadFeeTransactionsBilling(ref DataTable transactions);
        Result GroupAddAttachments(IApplication source);
        Result GroupAddBonds(IApplication source);
    }

    public class Application : CDRComponent, IApplication
    {
        #region Properties
        public int ApplicationKey
        {
            // The application key is the component's primary key.
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public CDRProductFamily CDRProductFamily
        {
            get { return GetValue<CDRProductFamily>("CDRProductFamily"); }
            set { SetValue("CDRProductFamily", value); }
        }

        public int Account
        {
            get { return GetValue<int>("Account"); }
            set { SetValue("Account", value); }
        }

        public bool ProcessCollectionsRecursively { get; set; }

        /// <summary>The status of a code enforcement case (an application of the family Case).</summary>
        public string CaseStatus
        {
            get { return GetValue<string>("CaseStatus"); }
        }

        public IFeeCollection Fees
        {
            get { return Related<FeeCollection>("Application"); }
        }

        public IEnumerable<IFeePayment> FeePayments
        {
            get { return Related<ComponentCollection<FeePayment>>("Application"); }
        }

        /// <summary>What the stored fees of the application still ask to be paid (read anew each time).</summary>
        public decimal TotalUnpaidFees
        {
            // A new collection is loaded from storage on each read, so changes not yet stored are
            // not counted; e.g. stored balances 30, 0 and 12.50 give 42.50.
            get
            {
                decimal unpaid = 0M;
                FeeCollection fees = new FeeCollection { Application = PrimaryKey };
                fees.Load();
                foreach (Fee fee in fees)
                    unpaid += fee.Balance;
                return unpaid;
            }
        }

        /// <summary>The entries of the application's fee account, in the order they were made.</summary>
        public IEnumerable<FeeTransaction> FeeTransactions
        {
            // Sorted by ascending primary key through ByKey.
            get { return CDRUtils.Sorted(Related<ComponentCollection<FeeTransaction>>("Application"), ByKey); }
        }

        public IEnumerable<DepositAccount> DepositAccounts
        {
            get { return Related<ComponentCollection<DepositAccount>>("Application"); }
        }

        public IPlanCopyCollection PlanCopies
        {
            get { return Related<PlanCopyCollection>("Application"); }
        }

        public IApplicationPropertyCollection ApplicationProperties
        {
            get { return Related<ApplicationPropertyCollection>("Application"); }
        }

        public IComponentCollection ApplicationAttachments
        {
            get { return Related<ComponentCollection<ApplicationAttachment>>("Application"); }
        }

        public IComponentCollection BondApplications
        {
            get { return Related<ComponentCollection<BondApplication>>("Application"); }
        }

        /// <summary>The links of the application to the application groups it is in.</summary>
        public IComponentCollection ApplicationGroupLinks
        {
            get { return Related<ComponentCollection<ApplicationGroupLink>>("Application"); }
        }
        #endregion

        #region Methods
        /// <summary>Deletes the record with the plan copies, properties, attachments and bonds it holds.</summary>
        public override Result Delete()
        {
            object[] held = { PlanCopies, ApplicationProperties, ApplicationAttachments, BondApplications };
            return base.Delete();
        }

        public Result AddFee(string feeCode, decimal amount)
        {
            Fee fee = new Fee { Amount = amount };
            fee.FeeCode.Code = feeCode;
            // A blank code, or one that loads no fee code, is refused first; both checks come
            // before any transaction is begun, so a refused fee writes nothing.
            if (feeCode.Trim().Length == 0 || fee.FeeCode.Load().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "Invalid Fee Code.");
            if (amount <= 0)
                return new Result(1, ResultSeverity.Error, "The amount of a fee must be more than 0.");
            // The fee is assessed before it is tied to the application and added.
            fee.Assess();
            fee.Application = PrimaryKey;
            Result result = BeginTransaction("AddFee");
            result += fee.Add();
            // The account entry carries the fee's description and the positive amount.
            result += FeeTransaction.Write(PrimaryKey, "Fee", fee.Description, amount);
            return Finish("AddFee", result);
        }

        public Result PayFees(string comments)
        {
            List<Fee> unpaid = new List<Fee>();
            decimal amount = 0M;
            // Only fees with a positive balance are paid, and the payment is the sum of their
            // balances, e.g. balances 40, 0 and 10 give one payment of 50 covering two fees.
            foreach (Fee fee in Related<FeeCollection>("Application"))
                if (fee.Balance > 0)
                {
                    unpaid.Add(fee);
                    amount += fee.Balance;
                }
            if (unpaid.Count == 0)
                return new Result(1, ResultSeverity.Error, "The application has no unpaid fees.");
            FeePayment payment = new FeePayment
            {
                Application = PrimaryKey, Amount = amount, PaymentDate = ServerApplication.GetDateNow(),
                PaymentStatus = PaymentStatus.Paid, Comments = comments
            };
            Result result = BeginTransaction("PayFees");
            // The payment is added before the fees are marked, since each fee is marked with
            // payment.PaymentKey.
            result += payment.Add();
            foreach (Fee fee in unpaid)
            {
                fee.PaidBy(payment.PaymentKey);
                result += fee.Update();
            }
            // The entry is negative, e.g. -50, and reads "Payment" with the key, followed by ": "
            // and the comments when they are not blank.
            result += FeeTransaction.Write(PrimaryKey, "Payment", "Payment " + payment.PaymentKey + (comments.Trim().Length > 0 ? ": " + comments : ""), -payment.Amount);
            return Finish("PayFees", result);
        }

        public Result ReversePayment(int paymentKey, string comments)
        {
            FeePayment payment = new FeePayment { PaymentKey = paymentKey };
            // A payment that is not found and one of another application give the same error.
            if (payment.LoadByKey().IsNoDataFound || payment.Application != PrimaryKey)
                return new Result(1, ResultSeverity.Error, "Payment " + paymentKey + " is not a payment of the application.");
            if (payment.PaymentStatus != PaymentStatus.Paid)
                return new Result(1, ResultSeverity.Error, "Only a payment in paid status can be reversed.");
            payment.PaymentStatus = PaymentStatus.Reversed;
            payment.Comments = comments;
            Result result = BeginTransaction("ReversePayment");
            result += payment.Update();
            // Every fee of the application marked with this payment is set back to unpaid with
            // PaidBy(0).
            foreach (Fee fee in Related<FeeCollection>("Application"))
                if (fee.FeePayment == paymentKey)
                {
                    fee.PaidBy(0);
                    result += fee.Update();
                }
            // The positive entry offsets the negative one written when the payment was made, e.g.
            // +50 against -50.
            result += FeeTransaction.Write(PrimaryKey, "Reversal", "Payment " + paymentKey + " reversed" + (comments.Trim().Length > 0 ? ": " + comments : ""), payment.Amount);
            return Finish("ReversePayment", result);
        }

        /// <summary>Commits (or rolls back) the change and reloads the fees, payments and transactions.</summary>
        private Result Finish(string transaction, Result result)
        {
            // One failed step in the summed result rolls back the whole change; the reload runs
            // either way and its result is added to the one returned.
            if (result.IsSuccess)
                result += CommitTransaction(transaction);
            else
                RollBackTransaction(transaction);
            return result + LoadByKey();
        }

        private static int ByKey(FeeTransaction x, FeeTransaction y)
        {
            return x.PrimaryKey.CompareTo(y.PrimaryKey);
        }

        /// <summary>The fees and payments of the application, in the order they were made.</summary>
        public Result LoadFeeTransactionsBilling(ref DataTable transactions)
        {
            transactions = new DataTable();
            transactions.Columns.Add("TransactionDate", typeof(System.DateTime));
            transactions.Columns.Add("TransactionType", typeof(string));
            transactions.Columns.Add("Description", typeof(string));
            transactions.Columns.Add("Amount", typeof(decimal));
            // Fees go in as positive amounts on their assessed date; every payment, whatever its
            // status, goes in as a negative amount on its payment date with the status as its
            // description.
            foreach (Fee fee in Related<FeeCollection>("Application"))
                transactions.Rows.Add(fee.AssessedDate, "Fee", fee.Description, fee.Amount);
            foreach (FeePayment payment in Related<ComponentCollection<FeePayment>>("Application"))
                transactions.Rows.Add(payment.PaymentDate, "Payment", payment.PaymentStatus.ToString(), -payment.Amount);
            transactions.DefaultView.Sort = "TransactionDate";
            // The sorted view is copied into a new table that replaces the one passed in, so the
            // caller gets the rows ordered by date.
            transactions = transactions.DefaultView.ToTable();
            // With no fees and no payments the caller gets an empty table and NoDataFound.
            return transactions.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
        }

        /// <summary>Gives this application the attachments of the source application.</summary>
        public Result GroupAddAttachments(IApplication source)
        {
            // Each attachment is copied into a new component rather than moved, and the copies are
            // stored together by Update.
            foreach (ApplicationAttachment attachment in source.ApplicationAttachments)
            {
                ApplicationAttachment copy = new ApplicationAttachment();
                copy.CopyFrom(attachment);
                ApplicationAttachments.Add(copy);
            }
            return Update();
        }

        /// <summary>Gives this application the bonds of the source application.</summary>
        public Result GroupAddBonds(IApplication source)
        {
            // The source is cast to Application because BondApplications is not part of
            // IApplication.
            foreach (BondApplication bond in ((Application)source).BondApplications)
            {
                BondApplication copy = new BondApplication();
                copy.CopyFrom(bond);
                BondApplications.Add(copy);
            }
            return Update();
        }
        #endregion
    }
}
