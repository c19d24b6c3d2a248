/*
 * Models an application's plan copies in two rows: a PlanCopy tying the copy to its application,
 * and a CommonPlanCopy holding the copy's number, id, version, type, status and location. Saving a
 * PlanCopy first saves its CommonPlanCopy through Update, which resolves the type and location
 * codes before storing; the PlanCopy row is stored only when that succeeds. IsLocationInUse checks
 * a single-plan location against the other stored CommonPlanCopy rows. PlanCopyCollection loads
 * the copies of one application key through OwnedCollection.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// A copy of an application's plans: the application it belongs to and the copy's details
    /// (number, id, version, type and where it is now).
    /// </summary>
    public interface IPlanCopy
    {
        int PlanCopyKey { get; set; }
        /// <summary>
        /// Typed as IApplication, but the getter returns Ref&lt;Application&gt; and the setter
        /// stores whatever reference it is given.
        /// </summary>
        IApplication Application { get; set; }
        ICommonPlanCopy CommonPlanCopy { get; }
        Result CopyFrom(object other);
        Result Clear();
    }

    /// <summary>
    /// The details of a plan copy, and the location it is at.
    /// </summary>
    public interface ICommonPlanCopy
    {
        int CommonPlanCopyKey { get; set; }
        int CopyNumber { get; set; }
        string CopyId { get; set; }
        string Version { get; set; }
        /// <summary>
        /// PlanCopyType and CurrentLocation have no setters here; CommonPlanCopy resolves their
        /// codes each time it is added or updated.
        /// </summary>
        PlanCopyType PlanCopyType { get; }
        CopyStatus CopyStatus { get; set; }
        DateTime CopyStatusDateTime { get; set; }
        PlanLocation CurrentLocation { get; }
        DateTime CurrentLocationDateTime { get; set; }
        Result CopyFrom(object other);
        /// <summary>Whether another plan copy is at this copy's location, which holds a single plan.</summary>
        bool IsLocationInUse();
    }

    /// <summary>
    /// The plan copies of an application.
    /// </summary>
    public interface IPlanCopyCollection : IEnumerable<IPlanCopy>
    {
        int Count { get; }
        IPlanCopy this[int index] { get; }
        Result Add(object planCopy);
        Result Remove(object planCopy);
        Result Clear();
    }

    public class PlanCopy : CDRComponent, IPlanCopy
    {
        public int PlanCopyKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public IApplication Application
        {
            get { return Ref<Application>("Application"); }
            set { SetRef("Application", value); }
        }

        public ICommonPlanCopy CommonPlanCopy
        {
            get { return Ref<CommonPlanCopy>("CommonPlanCopy"); }
        }

        /// <summary>Stores the copy's details, then the copy.</summary>
        public override Result Add()
        {
            // The details are saved first; if that fails, base.Add is not called and the details'
            // Result is returned as is, leaving the copy unstored.
            Result result = SaveDetails();
            return result.IsSuccess ? base.Add() : result;
        }

        public override Result Update()
        {
            // Same order as Add: a failed details save stops the copy's own update.
            Result result = SaveDetails();
            return result.IsSuccess ? base.Update() : result;
        }

        private Result SaveDetails()
        {
            // The details are always saved with Update, even when the PlanCopy itself is being
            // added. SetRef then puts the details object back on the copy after the save, whatever
            // its result.
            CommonPlanCopy details = Ref<CommonPlanCopy>("CommonPlanCopy");
            Result result = details.Update();
            SetRef("CommonPlanCopy", details);
            return result;
        }
    }

    public class CommonPlanCopy : CDRComponent, ICommonPlanCopy
    {
        public int CommonPlanCopyKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public int CopyNumber
        {
            get { return GetValue<int>("CopyNumber"); }
            set { SetValue("CopyNumber", value); }
        }

        public string CopyId
        {
            get { return GetValue<string>("CopyId"); }
            set { SetValue("CopyId", value); }
        }

        public string Version
        {
            get { return GetValue<string>("Version"); }
            set { SetValue("Version", value); }
        }

        public PlanCopyType PlanCopyType
        {
            get { return Ref<PlanCopyType>("PlanCopyType"); }
        }

        public CopyStatus CopyStatus
        {
            get { return GetValue<CopyStatus>("CopyStatus"); }
            set { SetValue("CopyStatus", value); }
        }

        public DateTime CopyStatusDateTime
        {
            get { return GetValue<DateTime>("CopyStatusDateTime"); }
            set { SetValue("CopyStatusDateTime", value); }
        }

        public PlanLocation CurrentLocation
        {
            get { return Ref<PlanLocation>("CurrentLocation"); }
        }

        public DateTime CurrentLocationDateTime
        {
            get { return GetValue<DateTime>("CurrentLocationDateTime"); }
            set { SetValue("CurrentLocationDateTime", value); }
        }

        public bool IsLocationInUse()
        {
            // A location known only by its code (key 1 or less, code not blank) is loaded first so
            // its key and IsSinglePlan flag are available; a location with neither key nor code is
            // not loaded and the method returns false.
            PlanLocation location = Ref<PlanLocation>("CurrentLocation");
            if (location.PrimaryKey <= 1 && location.Code.Trim().Length > 0)
                location.Load();
            // Only a single-plan location is checked. It scans the copies returned by
            // Select<CommonPlanCopy>(null) and returns true at the first one with a different key
            // whose CurrentLocation holds this location's key. Example: this copy is key 12 at
            // location 7; a copy key 15 at 7 gives true, while copy 12 itself is skipped.
            if (location.PrimaryKey > 1 && location.IsSinglePlan)
                foreach (CommonPlanCopy copy in Component.Select<CommonPlanCopy>(null))
                    if (copy.PrimaryKey != PrimaryKey && copy.GetValue<int>("CurrentLocation") == location.PrimaryKey)
                        return true;
            return false;
        }

        public override Result Add()
        {
            // ResolveCodes runs before every insert and update, resolving the PlanCopyType and
            // CurrentLocation references by their codes.
            ResolveCodes();
            return base.Add();
        }

        public override Result Update()
        {
            ResolveCodes();
            return base.Update();
        }

        private void ResolveCodes()
        {
            ResolveCode<PlanCopyType>("PlanCopyType");
            ResolveCode<PlanLocation>("CurrentLocation");
        }
    }

    /// <summary>A kind of plan copy (e.g. "SITE").</summary>
    public class PlanCopyType : CodeLookup
    {
    }

    /// <summary>A place plan copies are kept; some hold a single plan only.</summary>
    public class PlanLocation : CodeLookup
    {
        /// <summary>
        /// Read by IsLocationInUse; when it is false, that method never reports the location in
        /// use.
        /// </summary>
        public bool IsSinglePlan
        {
            get { return GetValue<bool>("IsSinglePlan"); }
        }
    }

    public class PlanCopyCollection : OwnedCollection<PlanCopy>, IPlanCopyCollection
    {
        /// <summary>
        /// Owned by the application: Load reads the PlanCopy rows whose Application field holds the
        /// key set on the collection.
        /// </summary>
        public PlanCopyCollection() : base("Application")
        {
        }

        /// <summary>
        /// This explicit implementation exposes the PlanCopy items as IPlanCopy to callers of the
        /// interface and forwards to the base indexer; the enumerator below forwards to the base
        /// enumerator in the same way.
        /// </summary>
        IPlanCopy IPlanCopyCollection.this[int index]
        {
            get { return this[index]; }
        }

        IEnumerator<IPlanCopy> IEnumerable<IPlanCopy>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
