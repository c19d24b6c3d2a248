using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// The two applications of a parent-child relationship.
    /// </summary>
    public interface IParentChildRelationshipBase
    {
        IUseApplication ParentApplication { get; set; }
        IUseApplication ChildApplication { get; set; }
    }

    /// <summary>
    /// That one Use application is the parent of another, in a capacity, with comments.
    /// </summary>
    public interface IParentChildRelationship : IParentChildRelationshipBase
    {
        int ParentChildRelationshipKey { get; set; }
        Capacity Capacity { get; }
        string Comments { get; set; }
        Result Clear();
        /// <summary>Loads the relationship of the key, or else the one of the two applications set.</summary>
        Result Load();
        Result Add();
        Result Update();
        /// <summary>Stores the relationship (an application given by its number only is looked up), unless it
        /// links an application with itself or the two are related already.</summary>
        Result AddParentChildRelationship();
        Result UpdateParentChildRelationship();
    }

    /// <summary>
    /// The relationships of an application as a child (set ChildApplication) or as a parent (set
    /// ParentApplication), loaded by LoadByID.
    /// </summary>
    public interface IParentChildRelationshipCollection : IEnumerable<IParentChildRelationship>
    {
        int ParentApplication { get; set; }
        int ChildApplication { get; set; }
        int Count { get; }
        Result Clear();
        Result LoadByID();
    }

    public class ParentChildRelationship : CDRComponent, IParentChildRelationship
    {
        public int ParentChildRelationshipKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public IUseApplication ParentApplication
        {
            get { return Ref<UseApplication>("ParentApplication"); }
            set { SetRef("ParentApplication", value); }
        }

        public IUseApplication ChildApplication
        {
            get { return Ref<UseApplication>("ChildApplication"); }
            set { SetRef("ChildApplication", value); }
        }

        public Capacity Capacity
        {
            get { return Ref<Capacity>("Capacity"); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }

        public Result Load()
        {
            if (PrimaryKey > 1)
                return LoadByKey();
            SetRef("ParentApplication", Ref<UseApplication>("ParentApplication"));
            SetRef("ChildApplication", Ref<UseApplication>("ChildApplication"));
            return LoadBy("ParentApplication", "ChildApplication");
        }

        public Result AddParentChildRelationship()
        {
            foreach (IUseApplication application in new[] { ParentApplication, ChildApplication })
                if (application.UseApplicationKey <= 1 && application.ApplicationNumber.Length > 0)
                    application.Load();
            int parent = ParentApplication.UseApplicationKey, child = ChildApplication.UseApplicationKey;
            if (parent <= 1 || child <= 1 || parent == child)
                return new Result(1, ResultSeverity.Error, "A relationship links two different applications.");
            ParentChildRelationship existing = new ParentChildRelationship();
            existing.ParentApplication = ParentApplication;
            existing.ChildApplication = ChildApplication;
            if (!existing.Load().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "The applications are related already.");
            return Add();
        }

        public Result UpdateParentChildRelationship()
        {
            return Update();
        }

        public override Result Add()
        {
            ResolveCode<Capacity>("Capacity");
            ResolveApplication("ParentApplication");
            ResolveApplication("ChildApplication");
            return base.Add();
        }

        public override Result Update()
        {
            ResolveCode<Capacity>("Capacity");
            ResolveApplication("ParentApplication");
            ResolveApplication("ChildApplication");
            return base.Update();
        }

        /// <summary>An application given by its number (as the parent typed on a page) is found by it, whatever key it held.</summary>
        private void ResolveApplication(string field)
        {
            UseApplication application = Ref<UseApplication>(field);
            if (application.ApplicationNumber.Trim().Length > 0)
            {
                application.PrimaryKey = 0;
                application.Load();
            }
        }
    }

    public class ParentChildRelationshipCollection : OwnedCollection<ParentChildRelationship>, IParentChildRelationshipCollection
    {
        public int ParentApplication
        {
            get { return OwnerField == "ParentApplication" ? OwnerKey : 0; }
            set { OwnerField = "ParentApplication"; OwnerKey = value; }
        }

        public int ChildApplication
        {
            get { return OwnerField == "ChildApplication" ? OwnerKey : 0; }
            set { OwnerField = "ChildApplication"; OwnerKey = value; }
        }

        public Result LoadByID()
        {
            return Load();
        }

        IEnumerator<IParentChildRelationship> IEnumerable<IParentChildRelationship>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
