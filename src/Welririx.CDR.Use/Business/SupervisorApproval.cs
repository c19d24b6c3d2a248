using System;
using Welririx.Core;
using Welririx.Core.AccessControl;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A supervisor's approval of something a user may not do alone (e.g. moving an application
    /// on from a milestone it has not passed): who approved it, from which milestone to which.
    /// </summary>
    public interface ISupervisorApproval
    {
        int SupervisorApprovalKey { get; set; }
        IAccessUser Supervisor { get; set; }
        IApplicationProcessState MilestoneFrom { get; }
        IApplicationProcessState MilestoneTo { get; }
        Result Clear();
    }

    public class SupervisorApproval : CDRComponent, ISupervisorApproval
    {
        public int SupervisorApprovalKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public IAccessUser Supervisor
        {
            get { return Ref<AccessUser>("Supervisor"); }
            set { SetRef("Supervisor", value); }
        }

        public IApplicationProcessState MilestoneFrom
        {
            get { return Ref<ApplicationProcessState>("MilestoneFrom"); }
        }

        public IApplicationProcessState MilestoneTo
        {
            get { return Ref<ApplicationProcessState>("MilestoneTo"); }
        }

        /// <summary>Stores the approval of the application, given now.</summary>
        internal Result Approve(int useApplicationKey)
        {
            SetValue("UseApplication", useApplicationKey);
            SetValue("ApprovalDateTime", ServerApplication.GetDateNow());
            return Add();
        }
    }
}
