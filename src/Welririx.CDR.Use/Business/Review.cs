using System;
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>A review of a Use application's plans: of a review type, when it is due, who does it and its result.</summary>
    public class Review : ResultItem
    {
        public int ReviewKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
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
    }

    /// <summary>A type of plan review (e.g. "PLAN").</summary>
    public class ReviewType : CodeLookup
    {
    }

    /// <summary>A review or an inspection of a Use application: its result, recorded once it is done.</summary>
    public abstract class ResultItem : CDRComponent
    {
        public UseApplication UseApplication
        {
            get { return Ref<UseApplication>("UseApplication"); }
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

        /// <summary>Stores the result ("Passed" or "Failed"), on the date given (today when none).</summary>
        public Result RecordResult(string status, DateTime resultDate, string comments)
        {
            if (status != "Passed" && status != "Failed")
                return new Result(1, ResultSeverity.Error, "The result is Passed or Failed.");
            SetValue("Status", status);
            SetValue("ResultDate", resultDate == DateTime.MinValue ? ServerApplication.GetDateToday() : resultDate);
            SetValue("Comments", comments ?? "");
            return Update();
        }
    }
}
