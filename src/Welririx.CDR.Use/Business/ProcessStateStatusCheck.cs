using System;
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A status check of a milestone: what an application must pass before it moves on from
    /// the milestone (conditions approved, fees paid, inspections passed ...).
    /// </summary>
    public interface IProcessStateStatusCheck
    {
        CheckApplication.CheckTypeCode CheckType { get; }
        string Description { get; }
        bool IsEffective { get; }
        IEnumerable<IProcessStateCaseStatusCheck> ProcessStateCaseStatusChecks { get; }
    }

    /// <summary>
    /// A case status that an open-case check looks for.
    /// </summary>
    public interface IProcessStateCaseStatusCheck
    {
        string CaseInfoStatus { get; }
    }

    /// <summary>
    /// The status checks of a milestone (set its key in ProcessState, then Load).
    /// </summary>
    public interface IProcessStateStatusCheckCollection : IEnumerable<IProcessStateStatusCheck>
    {
        int ProcessState { get; set; }
        Result Load();
    }

    public class ProcessStateStatusCheck : CDRComponent, IProcessStateStatusCheck
    {
        public CheckApplication.CheckTypeCode CheckType
        {
            get { return GetValue<CheckApplication.CheckTypeCode>("CheckType"); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        /// <summary>For a Formula check: the application field that must be filled.</summary>
        public string FieldName
        {
            get { return GetValue<string>("FieldName"); }
        }

        /// <summary>Whether today lies between the check's effective and expire dates (either may be open).</summary>
        public bool IsEffective
        {
            get { return IsEffectiveToday(); }
        }

        public IEnumerable<IProcessStateCaseStatusCheck> ProcessStateCaseStatusChecks
        {
            get { return Related<ComponentCollection<ProcessStateCaseStatusCheck>>("ProcessStateStatusCheck"); }
        }
    }

    public class ProcessStateCaseStatusCheck : CDRComponent, IProcessStateCaseStatusCheck
    {
        public string CaseInfoStatus
        {
            get { return GetValue<string>("CaseInfoStatus"); }
        }
    }

    public class ProcessStateStatusCheckCollection : OwnedCollection<ProcessStateStatusCheck>, IProcessStateStatusCheckCollection
    {
        public ProcessStateStatusCheckCollection() : base("ProcessState")
        {
        }

        public int ProcessState
        {
            get { return OwnerKey; }
            set { OwnerKey = value; }
        }

        IEnumerator<IProcessStateStatusCheck> IEnumerable<IProcessStateStatusCheck>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
