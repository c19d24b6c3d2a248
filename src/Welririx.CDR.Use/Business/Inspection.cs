using System;
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>An inspection of a Use application's work: its type, when it is due, who does it and its result.</summary>
    public class Inspection : ResultItem
    {
        public int InspectionKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public IInspectionType InspectionType
        {
            get { return Ref<InspectionType>("InspectionType"); }
        }

        public DateTime ScheduledDate
        {
            get { return GetValue<DateTime>("ScheduledDate"); }
            set { SetValue("ScheduledDate", value); }
        }

        public string Inspector
        {
            get { return GetValue<string>("Inspector"); }
            set { SetValue("Inspector", value); }
        }

        /// <summary>Adds a pending inspection of the inspection type (its code set) to the application:
        /// the code must be one of the application type's inspection types.</summary>
        public Result AddInspection(IUseApplication application)
        {
            InspectionType type = Ref<InspectionType>("InspectionType");
            type.ApplicationType = application.ApplicationType;
            if (type.Code.Trim().Length == 0 || type.LoadByID().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "Inspection type " + type.Code + " is not an inspection type of application " + application.ApplicationNumber + ".");
            SetValue("UseApplication", application.UseApplicationKey);
            SetValue("InspectionType", type.PrimaryKey);
            SetValue("Status", "");
            PrimaryKey = 0;
            return Add();
        }
    }
}
