using System.Collections.Generic;
using System.Data;
using System.Linq;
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
        Result LoadFeeTransactionsBilling(ref DataTable transactions);
        Result GroupAddAttachments(IApplication source);
        Result GroupAddBonds(IApplication source);
    }

    public class Application : CDRComponent, IApplication
    {
        public int ApplicationKey
        {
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
            get { return Owned<FeeCollection>("Application"); }
        }

        public IEnumerable<IFeePayment> FeePayments
        {
            get { return Owned<ComponentCollection<FeePayment>>("Application"); }
        }

        /// <summary>What the fees of the application still ask to be paid.</summary>
        public decimal TotalUnpaidFees
        {
            get { return Owned<FeeCollection>("Application").Sum(f => f.Balance); }
        }

        public IPlanCopyCollection PlanCopies
        {
            get { return Owned<PlanCopyCollection>("Application"); }
        }

        public IApplicationPropertyCollection ApplicationProperties
        {
            get { return Owned<ApplicationPropertyCollection>("Application"); }
        }

        public IComponentCollection ApplicationAttachments
        {
            get { return Owned<ComponentCollection<ApplicationAttachment>>("Application"); }
        }

        public IComponentCollection BondApplications
        {
            get { return Owned<ComponentCollection<BondApplication>>("Application"); }
        }

        /// <summary>The links of the application to the application groups it is in.</summary>
        public IComponentCollection ApplicationGroupLinks
        {
            get { return Owned<ComponentCollection<ApplicationGroupLink>>("Application"); }
        }

        /// <summary>Deletes the record with the plan copies, properties, attachments and bonds it holds.</summary>
        public override Result Delete()
        {
            object[] held = { PlanCopies, ApplicationProperties, ApplicationAttachments, BondApplications };
            return base.Delete();
        }

        /// <summary>The fees and payments of the application, in the order they were made.</summary>
        public Result LoadFeeTransactionsBilling(ref DataTable transactions)
        {
            transactions = new DataTable();
            transactions.Columns.Add("TransactionDate", typeof(System.DateTime));
            transactions.Columns.Add("TransactionType", typeof(string));
            transactions.Columns.Add("Description", typeof(string));
            transactions.Columns.Add("Amount", typeof(decimal));
            foreach (Fee fee in Owned<FeeCollection>("Application"))
                transactions.Rows.Add(fee.AssessedDate, "Fee", fee.Description, fee.Amount);
            foreach (FeePayment payment in Owned<ComponentCollection<FeePayment>>("Application"))
                transactions.Rows.Add(payment.PaymentDate, "Payment", payment.PaymentStatus.ToString(), -payment.Amount);
            transactions.DefaultView.Sort = "TransactionDate";
            transactions = transactions.DefaultView.ToTable();
            return transactions.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
        }

        /// <summary>Gives this application the attachments of the source application.</summary>
        public Result GroupAddAttachments(IApplication source)
        {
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
            foreach (BondApplication bond in ((Application)source).BondApplications)
            {
                BondApplication copy = new BondApplication();
                copy.CopyFrom(bond);
                BondApplications.Add(copy);
            }
            return Update();
        }
    }
}
