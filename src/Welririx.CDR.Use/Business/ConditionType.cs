using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A type of condition of an application type (e.g. "SETBACK"): whether its conditions need
    /// a supervisor's approval, and whether they must be approved before the application moves on.
    /// </summary>
    public interface IConditionType
    {
        int ConditionTypeKey { get; set; }
        string Code { get; set; }
        IApplicationType ApplicationType { get; set; }
        bool IsSupervisorApprovalRequired { get; }
        Result LoadByKey();
        /// <summary>Loads the condition type of the code set within the application type set (NoDataFound when it has none).</summary>
        Result ValidateConditionType();
    }

    public class ConditionType : CodeLookup, IConditionType
    {
        public int ConditionTypeKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public IApplicationType ApplicationType
        {
            get { return Ref<ApplicationType>("ApplicationType"); }
            set { SetRef("ApplicationType", value); }
        }

        public bool IsSupervisorApprovalRequired
        {
            get { return GetValue<bool>("IsSupervisorApprovalRequired"); }
        }

        public bool IsMandatory
        {
            get { return GetValue<bool>("IsMandatory"); }
        }

        public Result ValidateConditionType()
        {
            SetRef("ApplicationType", Ref<ApplicationType>("ApplicationType"));
            return LoadBy("ApplicationType", "Code");
        }
    }
}
