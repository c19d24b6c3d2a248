using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A type of inspection (e.g. "FIRE") of one application type.
    /// </summary>
    public interface IInspectionType
    {
        int InspectionTypeKey { get; set; }
        string Code { get; set; }
        string Description { get; }
        IApplicationType ApplicationType { get; set; }
        /// <summary>Loads the inspection type of the code set within the application type set.</summary>
        Result LoadByID();
    }

    public class InspectionType : CodeLookup, IInspectionType
    {
        public int InspectionTypeKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public IApplicationType ApplicationType
        {
            get { return Ref<ApplicationType>("ApplicationType"); }
            set { SetRef("ApplicationType", value); }
        }

        public Result LoadByID()
        {
            SetRef("ApplicationType", Ref<ApplicationType>("ApplicationType"));
            return LoadBy("ApplicationType", "Code");
        }
    }
}
