using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A milestone (process state) of an application type: its place in the type's order, the
    /// status an application takes on reaching it, and the status checks an application must
    /// pass to move on from it.
    /// </summary>
    public interface IApplicationProcessState
    {
        int ProcessStateKey { get; set; }
        string Code { get; set; }
        IApplicationType ApplicationType { get; set; }
        int Sequence { get; }
        IStatusCode UseApplicationStatus { get; }
        string Comments { get; }
        /// <summary>Whether it is the type's first milestone.</summary>
        bool IsInitialProcessState { get; }
        /// <summary>Whether it is the type's last milestone.</summary>
        bool IsCompletedProcessState { get; }
        IEnumerable<IProcessStateStatusCheck> ProcessStateStatusChecks { get; }
        Result LoadByKey();
        /// <summary>Loads the milestone of the code set within the application type set.</summary>
        Result Load();
        /// <summary>Loads the milestone of the code set within the application type set.</summary>
        Result LoadByID();
    }

    public class ApplicationProcessState : CodeLookup, IApplicationProcessState
    {
        public int ProcessStateKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public IApplicationType ApplicationType
        {
            get { return Ref<ApplicationType>("ApplicationType"); }
            set { SetRef("ApplicationType", value); }
        }

        public int Sequence
        {
            get { return GetValue<int>("Sequence"); }
        }

        public IStatusCode UseApplicationStatus
        {
            get { return Ref<StatusCode>("UseApplicationStatus"); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
        }

        public bool IsInitialProcessState
        {
            get { return PrimaryKey > 1 && Milestones()[0].PrimaryKey == PrimaryKey; }
        }

        public bool IsCompletedProcessState
        {
            get
            {
                if (PrimaryKey <= 1)
                    return false;
                List<ApplicationProcessState> milestones = Milestones();
                return milestones[milestones.Count - 1].PrimaryKey == PrimaryKey;
            }
        }

        public IEnumerable<IProcessStateStatusCheck> ProcessStateStatusChecks
        {
            get { return Related<ProcessStateStatusCheckCollection>("ProcessState"); }
        }

        public override Result Load()
        {
            SetRef("ApplicationType", Ref<ApplicationType>("ApplicationType"));
            return LoadBy("ApplicationType", "Code");
        }

        public Result LoadByID()
        {
            return Load();
        }

        /// <summary>The milestones of this one's type, in their order.</summary>
        private List<ApplicationProcessState> Milestones()
        {
            int type = GetValue<int>("ApplicationType");
            List<ApplicationProcessState> states = new List<ApplicationProcessState>();
            foreach (ApplicationProcessState state in Component.Select<ApplicationProcessState>(null))
                if (state.GetValue<int>("ApplicationType") == type)
                    states.Add(state);
            return new List<ApplicationProcessState>(CDRUtils.Sorted(states, BySequence));
        }

        internal static int BySequence(ApplicationProcessState x, ApplicationProcessState y)
        {
            return x.Sequence.CompareTo(y.Sequence);
        }
    }
}
