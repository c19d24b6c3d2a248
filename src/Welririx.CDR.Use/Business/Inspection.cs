using System;
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>An inspection of a Use application's work: its type, when it is due, who does it and its result.</summary>
    public class Inspection : CDRComponent
    {
        public IInspectionType InspectionType
        {
            get { return Ref<InspectionType>("InspectionType"); }
        }

        public DateTime ScheduledDate
        {
            get { return GetValue<DateTime>("ScheduledDate"); }
        }

        public string Inspector
        {
            get { return GetValue<string>("Inspector"); }
        }

        /// <summary>The result: "Passed", "Failed" or blank while it is pending.</summary>
        public string Status
        {
            get { return GetValue<string>("Status"); }
        }
    }
}
