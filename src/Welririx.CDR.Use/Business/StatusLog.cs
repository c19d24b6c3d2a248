using System;
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A change of a Use application's milestone and status: from what to what, when, by whom
    /// and why (the comments; a supervisor's approval when one let it move on).
    /// </summary>
    public interface IStatusLog
    {
        string Comments { get; set; }
    }

    public class StatusLog : CDRComponent, IStatusLog
    {
        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }

        /// <summary>The milestone and status the application took, when and by whom (what the viewer's status log shows).</summary>
        public ApplicationProcessState ToProcessState
        {
            get { return Ref<ApplicationProcessState>("ToProcessState"); }
        }

        public StatusCode ToStatus
        {
            get { return Ref<StatusCode>("ToStatus"); }
        }

        public DateTime ChangeDateTime
        {
            get { return GetValue<DateTime>("ChangeDateTime"); }
        }

        public string ChangedBy
        {
            get { return GetValue<string>("ChangedBy"); }
        }

        /// <summary>Fills the log of a change of the application from the milestone and status before it.</summary>
        internal void Write(UseApplication application, int fromProcessState, int fromStatus, int supervisorApproval)
        {
            SetValue("UseApplication", application.UseApplicationKey);
            SetValue("FromProcessState", fromProcessState);
            SetValue("FromStatus", fromStatus);
            SetValue("ToProcessState", application.ProcessState.ProcessStateKey);
            SetValue("ToStatus", ((StatusCode)application.UseApplicationStatus).PrimaryKey);
            SetValue("SupervisorApproval", supervisorApproval);
            SetValue("ChangeDateTime", ServerApplication.GetDateNow());
            SetValue("ChangedBy", Welririx.Security.User.Current.UserName);
        }
    }
}
