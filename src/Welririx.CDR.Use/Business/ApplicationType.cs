using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A type of Use application (e.g. "RES"), identified by its code and holding the
    /// inspection types that belong to it.
    /// </summary>
    public interface IApplicationType
    {
        string ApplicationType { get; set; }
        int ApplicationTypeKey { get; }
        IEnumerable<IInspectionType> InspectionTypes { get; }
        Result LoadByID();
    }

    public class ApplicationType : Component, IApplicationType
    {
        string IApplicationType.ApplicationType
        {
            get { return GetValue<string>("ApplicationType"); }
            set { SetValue("ApplicationType", value); }
        }

        public int ApplicationTypeKey
        {
            get { return GetValue<int>("ApplicationTypeKey"); }
        }

        public IEnumerable<IInspectionType> InspectionTypes
        {
            get { return Related<ComponentCollection<InspectionType>>("ApplicationType"); }
        }

        /// <summary>Loads the type of the code set in ApplicationType.</summary>
        public Result LoadByID()
        {
            return LoadBy("ApplicationType");
        }
    }
}
