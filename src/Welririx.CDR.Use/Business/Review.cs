using System;
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>A review of a Use application's plans: what is reviewed, when it is due, who does it and its result.</summary>
    public class Review : CDRComponent
    {
        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        public DateTime DueDate
        {
            get { return GetValue<DateTime>("DueDate"); }
        }

        public string Reviewer
        {
            get { return GetValue<string>("Reviewer"); }
        }

        /// <summary>The result: "Passed", "Failed" or blank while it is pending.</summary>
        public string Status
        {
            get { return GetValue<string>("Status"); }
        }
    }
}
