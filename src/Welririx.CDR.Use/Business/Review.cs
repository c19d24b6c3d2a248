using System;
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>A review of a Use application's plans: of a review type, when it is due, who does it and its result.</summary>
    public class Review : CDRComponent
    {
        public int ReviewKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public UseApplication UseApplication
        {
            get { return Ref<UseApplication>("UseApplication"); }
        }

        public ReviewType ReviewType
        {
            get { return Ref<ReviewType>("ReviewType"); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        public DateTime DueDate
        {
            get { return GetValue<DateTime>("DueDate"); }
            set { SetValue("DueDate", value); }
        }

        public string Reviewer
        {
            get { return GetValue<string>("Reviewer"); }
            set { SetValue("Reviewer", value); }
        }

        /// <summary>The result: "Passed", "Failed" or blank while it is pending.</summary>
        public string Status
        {
            get { return GetValue<string>("Status"); }
        }

        public DateTime ResultDate
        {
            get { return GetValue<DateTime>("ResultDate"); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
        }

        /// <summary>Adds a pending review of the review type (its code set) to the application of the key.</summary>
        public Result AddReview(int useApplicationKey)
        {
            if (ReviewType.Code.Trim().Length == 0 || ReviewType.Load().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "Invalid Review Type.");
            SetValue("UseApplication", useApplicationKey);
            SetValue("ReviewType", ReviewType.PrimaryKey);
            SetValue("Description", ReviewType.Description);
            SetValue("Status", "");
            PrimaryKey = 0;
            return Add();
        }

        /// <summary>Stores the result ("Passed" or "Failed") of the review.</summary>
        public Result RecordResult(string status, DateTime resultDate, string comments)
        {
            return Recorded.Store(this, status, resultDate, comments, SetValue);
        }
    }

    /// <summary>A type of plan review (e.g. "PLAN").</summary>
    public class ReviewType : CodeLookup
    {
    }

    /// <summary>Recording the result of a review or an inspection.</summary>
    internal static class Recorded
    {
        internal static Result Store(Component item, string status, DateTime resultDate, string comments, Action<string, object> set)
        {
            if (status != "Passed" && status != "Failed")
                return new Result(1, ResultSeverity.Error, "The result is Passed or Failed.");
            set("Status", status);
            set("ResultDate", resultDate == DateTime.MinValue ? ServerApplication.GetDateToday() : resultDate);
            set("Comments", comments ?? "");
            return item.Update();
        }
    }
}
