/*
 * Defines the applicants of a Use application and the collection that holds them. Applicant stores
 * its fields as the component's named values and references. It exposes one "UseApplication"
 * reference through both its Use interface and its common interface, and one primary flag under
 * two names. ApplicantCollection belongs to an application and offers lookup by key, lookup of the
 * primary or the account-responsible applicant, and copying of another collection one applicant at
 * a time. Capacity is resolved from its code before copying and before updating.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Data.Paging;
using Welririx.Resources;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// An applicant of a Use application: a contact, the kind of applicant it is and its
    /// capacity, whether it is the primary or the account-responsible applicant.
    /// </summary>
    public interface IApplicant : ICommonApplicant
    {
        int ApplicantKey { get; set; }
        IUseApplication UseApplication { get; set; }
        UseApplicantType ApplicantType { get; set; }
        Capacity Capacity { get; set; }
        string Comments { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
        bool IsAutoPopulated { get; set; }
        bool IsPrimaryApplicant { get; set; }
        bool AutoLoad { get; set; }
        Result LoadByKey();
        Result CopyFrom(object other);
        Result CopyFrom(object other, bool withKey);
        /// <summary>Takes the other applicant's values (with its key or not; its contact is kept either way).</summary>
        Result CopyFrom(object other, bool withKey, bool withContact);
        Result UpdateApplicant();
        Result DeleteApplicant();
        /// <summary>The applications the applicant's contact is an applicant of.</summary>
        Result LoadAPInfoByContractorID(out DataSetPager applications);
    }

    /// <summary>
    /// The applicants of a Use application.
    /// </summary>
    public interface IApplicantCollection : ICommonApplicantCollection, IEnumerable<IApplicant>
    {
        bool AutoPage { get; set; }
        void DisableAutoPage();
        Result Remove(object applicant);
        /// <summary>Takes copies (without keys) of the other collection's applicants.</summary>
        Result CopyFrom(IApplicantCollection other);
        Result CopyFrom(IApplicantCollection other, bool withKeys);
        /// <summary>The applicant of the key (NoDataFound when there is none).</summary>
        Result FindByKey<T>(object key, ref T applicant) where T : class;
        /// <summary>The primary applicant (an empty one and NoDataFound when there is none).</summary>
        Result GetPrimaryApplicant(out IApplicant applicant);
        /// <summary>The account-responsible applicant (an empty one and NoDataFound when there is none).</summary>
        Result GetRespAccountHolder(out IApplicant applicant);
    }

    public class Applicant : CDRComponent, IApplicant
    {
        /// <summary>
        /// withContact has no effect here; the call is forwarded to CopyFrom(other, withKey).
        /// </summary>
        public Result CopyFrom(object other, bool withKey, bool withContact)
        {
            return CopyFrom(other, withKey);
        }

        /// <summary>Takes the other applicant's values, its capacity looked up by the code typed.</summary>
        public override Result CopyFrom(object other)
        {
            // The capacity is resolved on the source applicant, not on this one, before the base
            // copy takes its values. A source that is not an Applicant is copied without this
            // step.
            Applicant applicant = other as Applicant;
            if (applicant != null)
                applicant.ResolveCode<Capacity>("Capacity");
            return base.CopyFrom(other);
        }

        #region Properties
        /// <summary>
        /// The key is the component's PrimaryKey, so setting either one changes both.
        /// </summary>
        public int ApplicantKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public IUseApplication UseApplication
        {
            get { return Ref<UseApplication>("UseApplication"); }
            set { SetRef("UseApplication", value); }
        }

        /// <summary>
        /// This shares the "UseApplication" reference with UseApplication, so the common and the
        /// Use interfaces read the same record.
        /// </summary>
        public ICommonApplication CommonApplication
        {
            get { return Ref<UseApplication>("UseApplication"); }
            set { SetRef("UseApplication", value); }
        }

        public IContact Contact
        {
            get { return Ref<Contact>("Contact"); }
            set { SetRef("Contact", value); }
        }

        public UseApplicantType ApplicantType
        {
            get { return GetValue<UseApplicantType>("ApplicantType"); }
            set { SetValue("ApplicantType", value); }
        }

        public Capacity Capacity
        {
            get { return Ref<Capacity>("Capacity"); }
            set { SetRef("Capacity", value); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }

        public DateTime EffectiveDate
        {
            get { return GetValue<DateTime>("EffectiveDate"); }
            set { SetValue("EffectiveDate", value); }
        }

        public DateTime ExpireDate
        {
            get { return GetValue<DateTime>("ExpireDate"); }
            set { SetValue("ExpireDate", value); }
        }

        public bool IsAutoPopulated
        {
            get { return GetValue<bool>("IsAutoPopulated"); }
            set { SetValue("IsAutoPopulated", value); }
        }

        public bool IsPrimaryApplicant
        {
            get { return GetValue<bool>("IsPrimaryApplicant"); }
            set { SetValue("IsPrimaryApplicant", value); }
        }

        /// <summary>
        /// Alias for the common applicant interface; it reads and writes the same stored value as
        /// IsPrimaryApplicant.
        /// </summary>
        public bool IsPrimary
        {
            get { return IsPrimaryApplicant; }
            set { IsPrimaryApplicant = value; }
        }

        public bool IsRespAccountHolder
        {
            get { return GetValue<bool>("IsRespAccountHolder"); }
            set { SetValue("IsRespAccountHolder", value); }
        }

        /// <summary>
        /// Unlike the other properties, this one is held only in memory and not stored through
        /// SetValue.
        /// </summary>
        public bool AutoLoad { get; set; }
        #endregion

        public bool CompareApplicant(ICommonApplicant other)
        {
            // Two applicants match only when this contact's key is above 1 and equals the other's
            // contact key. For example, two applicants whose contact keys are both 1 never match.
            return other != null && Contact.ContactKey > 1 && Contact.ContactKey == other.Contact.ContactKey;
        }

        public Result LoadAPInfoByContractorID(out DataSetPager applications)
        {
            // Component.Select is called with null as its filter, and an applicant is kept when
            // its contact key equals this one. A contact key of 1 or less gives an empty result.
            int contact = Contact.ContactKey;
            List<UseApplication> found = new List<UseApplication>();
            foreach (Applicant applicant in Component.Select<Applicant>(null))
                if (contact > 1 && applicant.Contact.ContactKey == contact)
                    found.Add((UseApplication)applicant.UseApplication);
            // An application appears once for each matching applicant, so a contact that is an
            // applicant twice on one application lists it twice.
            applications = Welririx.CDR.Use.UseApplication.ToPager(found);
            return Result.Success;
        }

        public Result UpdateApplicant()
        {
            // Resolving the capacity before Update lets the stored reference match the code
            // entered.
            ResolveCode<Capacity>("Capacity");
            return Update();
        }

        public Result DeleteApplicant()
        {
            return Delete();
        }
    }

    public class ApplicantCollection : OwnedCollection<Applicant>, IApplicantCollection
    {
        /// <summary>
        /// The owner reference is named "UseApplication", the same name that Applicant uses for its
        /// application.
        /// </summary>
        public ApplicantCollection() : base("UseApplication")
        {
        }

        /// <summary>
        /// This is only a stored flag, and DisableAutoPage sets it to false.
        /// </summary>
        public bool AutoPage { get; set; }

        public void DisableAutoPage()
        {
            AutoPage = false;
        }

        /// <summary>
        /// Each source applicant is copied into a new Applicant, with its key only when withKeys is
        /// true, and then added. Results are combined, and the loop goes on after a failure.
        /// </summary>
        public Result CopyFrom(IApplicantCollection other, bool withKeys)
        {
            Result result = Result.Success;
            foreach (Applicant applicant in other)
            {
                Applicant copy = new Applicant();
                result += copy.CopyFrom(applicant, withKeys);
                result += Add(copy);
            }
            return result;
        }

        /// <summary>
        /// This runs the same loop through the one-argument CopyFrom, so each source's capacity is
        /// resolved before it is copied.
        /// </summary>
        public Result CopyFrom(IApplicantCollection other)
        {
            Result result = Result.Success;
            foreach (Applicant applicant in other)
            {
                Applicant copy = new Applicant();
                result += copy.CopyFrom(applicant);
                result += Add(copy);
            }
            return result;
        }

        public Result FindByKey<T>(object key, ref T applicant) where T : class
        {
            // Convert.ToInt32 accepts numbers and numeric strings, and a null key becomes 0. For
            // example, a key of "42" finds the first applicant whose PrimaryKey is 42.
            int wanted = Convert.ToInt32(key);
            foreach (Applicant found in this)
                if (found.PrimaryKey == wanted)
                {
                    // The as-cast leaves applicant null when the found Applicant is not a T.
                    applicant = found as T;
                    return Result.Success;
                }
            // When nothing matches, applicant keeps the value the caller passed in.
            return Result.NoDataFound;
        }

        public Result GetPrimaryApplicant(out IApplicant applicant)
        {
            return Find(true, out applicant);
        }

        public Result GetRespAccountHolder(out IApplicant applicant)
        {
            return Find(false, out applicant);
        }

        /// <summary>The primary applicant, or else the account-responsible one.</summary>
        private Result Find(bool primary, out IApplicant applicant)
        {
            // primary selects which flag is tested: true tests IsPrimaryApplicant and false tests
            // IsRespAccountHolder. The first applicant in collection order with that flag wins.
            foreach (Applicant found in this)
                if (primary ? found.IsPrimaryApplicant : found.IsRespAccountHolder)
                {
                    applicant = found;
                    return Result.Success;
                }
            // When no applicant has the flag, a new empty Applicant comes back with NoDataFound,
            // so callers never receive null.
            applicant = new Applicant();
            return Result.NoDataFound;
        }

        /// <summary>
        /// Explicit interface implementation that lets the collection enumerate as IApplicant,
        /// relying on the covariance of IEnumerator&lt;T&gt;.
        /// </summary>
        IEnumerator<IApplicant> IEnumerable<IApplicant>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
