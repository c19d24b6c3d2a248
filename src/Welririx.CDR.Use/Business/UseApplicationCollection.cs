using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Use applications worked on together: the ones added, or the ones a search finds.
    /// </summary>
    public interface IUseApplicationCollection : IComponentCollection, IEnumerable<IUseApplication>
    {
        IUseApplication this[int index] { get; }
        Result Clear();
        /// <summary>
        /// Loads (up to maxRows) the applications that meet the application conditions and,
        /// when there are site conditions, those on the primary address or on the associated sites.
        /// </summary>
        Result LoadByLinkedAssociatedAddress(DBOperativeCollection ownership, DBOperativeCollection application,
            DBOperativeCollection address, DBOperativeCollection associatedSites, int maxRows);
        /// <summary>Gives each application a copy of the applicant; the ones it fails for go to failed.</summary>
        Result AddApplicantToAll(IApplicant applicant, ISupervisorApproval approval, object transferType, ref IUseApplicationCollection failed);
        Result BeginTransaction(string name);
        Result CommitTransaction(string name);
        Result RollBackTransaction(string name);
    }

    public class UseApplicationCollection : ComponentCollection<UseApplication>, IUseApplicationCollection
    {
        IUseApplication IUseApplicationCollection.this[int index]
        {
            get { return this[index]; }
        }

        IEnumerator<IUseApplication> IEnumerable<IUseApplication>.GetEnumerator()
        {
            return GetEnumerator();
        }

        public new Result Clear()
        {
            base.Clear();
            return Result.Success;
        }

        public Result LoadByLinkedAssociatedAddress(DBOperativeCollection ownership, DBOperativeCollection application,
            DBOperativeCollection address, DBOperativeCollection associatedSites, int maxRows)
        {
            base.Clear();
            bool bySite = address.Count > 0 || associatedSites.Count > 0;
            foreach (UseApplication found in Component.Select<UseApplication>(application))
                if (Count < maxRows && (!bySite || (address.Count > 0 && address.Matches(found)) || (associatedSites.Count > 0 && associatedSites.Matches(found))))
                    Add(found);
            return Count == 0 ? Result.NoDataFound : Result.Success;
        }

        public Result AddApplicantToAll(IApplicant applicant, ISupervisorApproval approval, object transferType, ref IUseApplicationCollection failed)
        {
            Result result = Result.Success;
            foreach (UseApplication application in this)
            {
                Result added = AddApplicant(application, applicant, approval, transferType);
                if (!added.IsSuccess)
                    failed.Add(application);
                result += added.IsSuccess ? added : Result.Success;
            }
            return result;
        }

        /// <summary>
        /// Adds a copy of the applicant to the application, unless its contact is an applicant
        /// there already; a primary (account-responsible) applicant takes over from the one before.
        /// </summary>
        private static Result AddApplicant(UseApplication application, IApplicant applicant, ISupervisorApproval approval, object transferType)
        {
            foreach (IApplicant other in application.Applicants)
                if (other.Contact.ContactKey == applicant.Contact.ContactKey)
                    return new Result(1, ResultSeverity.Error, "The contact is an applicant of application " + application.ApplicationNumber + " already.");
            Applicant copy = new Applicant();
            Result result = copy.CopyFrom(applicant);
            copy.UseApplication = application;
            foreach (IApplicant other in application.Applicants)
            {
                if (copy.IsPrimaryApplicant)
                    other.IsPrimaryApplicant = false;
                if (copy.IsRespAccountHolder)
                    other.IsRespAccountHolder = false;
            }
            result += application.Applicants.Add(copy);
            if (result.IsSuccess && copy.IsRespAccountHolder)
                result += application.ProcessBillingAccountTransfer(approval, transferType);
            return result.IsSuccess ? application.UpdateApplication() : result;
        }
    }
}
