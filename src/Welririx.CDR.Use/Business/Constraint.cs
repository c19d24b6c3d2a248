using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A constraint of an application type (at a milestone, or at every one): how a control or
    /// an action is offered (required, hidden, read-only, blocked ...).
    /// </summary>
    public interface IConstraint
    {
        CDRConstraintControlEnum ConstraintControlType { get; }
        CDRConstraintsEnum Setting { get; }
        /// <summary>Loads the first constraint that meets the conditions (NoDataFound when none does).</summary>
        Result Load(DBOperativeCollection where);
        Result Clear();
    }

    /// <summary>
    /// The constraints of a milestone (set its key in Milestone, then Load).
    /// </summary>
    public interface IConstraintCollection : IEnumerable<IConstraint>
    {
        int Milestone { get; set; }
        Result Load();
    }

    public class Constraint : CDRComponent, IConstraint
    {
        public CDRConstraintControlEnum ConstraintControlType
        {
            get { return GetValue<CDRConstraintControlEnum>("ConstraintControlType"); }
        }

        public IApplicationType ApplicationTypeKey
        {
            get { return Ref<ApplicationType>("ApplicationTypeKey"); }
        }

        public IApplicationProcessState Milestone
        {
            get { return Ref<ApplicationProcessState>("Milestone"); }
        }

        public CDRConstraintsEnum Setting
        {
            get { return GetValue<CDRConstraintsEnum>("Setting"); }
        }

        public Result Load(DBOperativeCollection where)
        {
            List<Constraint> found = Component.Select<Constraint>(where);
            if (found.Count == 0)
                return Result.NoDataFound;
            CopyFrom(found[0], true);
            return Result.Success;
        }
    }

    public class ConstraintCollection : OwnedCollection<Constraint>, IConstraintCollection
    {
        public ConstraintCollection() : base("Milestone")
        {
        }

        public int Milestone
        {
            get { return OwnerKey; }
            set { OwnerKey = value; }
        }

        IEnumerator<IConstraint> IEnumerable<IConstraint>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
