/*
 * Opens a modal page that adds one review to each application in a comma-separated list of
 * numbers. InitView resolves the numbers to application keys through FindApplications and keeps
 * the keys and the numbers in page state. OnSaveReview later reads those keys and adds, to each, a
 * review built from the page's controls.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Adds a review of a review type to each application named (numbers separated by commas).
    /// Closes with true and the numbers when the reviews were added.
    /// </summary>
    public class CreateUseReviewApplet : ChildVisualApplet
    {
        protected override string PageUrl
        {
            get { return PagePath + "/CreateUseReview.aspx"; }
        }

        public Result InitView(string numbers)
        {
            ArrayList keys;
            Result result = FindApplications(numbers, out keys);
            if (!result.IsSuccess)
                return result;
            SaveStateValue("Keys", keys);
            SaveStateValue("Numbers", numbers);
            SetControlValue("lbApplications", numbers);
            return OpenModalWindow(PageUrl, 500, 300, "Create Review");
        }

        /// <summary>The keys of the applications of the numbers.</summary>
        internal static Result FindApplications(string numbers, out ArrayList keys)
        {
            keys = new ArrayList();
            // A null list counts as empty, and blank entries are skipped, so "A1, ,B2" yields two
            // keys.
            foreach (string named in (numbers ?? "").Split(','))
            {
                string number = named.Trim();
                if (number.Length == 0)
                    continue;
                UseApplication application = new UseApplication { ApplicationNumber = number };
                // Stops at the first unknown number, so no later number is looked up.
                if (application.Load().IsNoDataFound)
                    return new Result(1, ResultSeverity.Error, "There is no application " + number + ".");
                keys.Add(application.UseApplicationKey);
            }
            // Input with no numbers, such as "," alone, is an error rather than an empty success.
            return keys.Count == 0 ? new Result(1, ResultSeverity.Error, "No application was named.") : Result.Success;
        }

        public Result OnSaveReview()
        {
            // Failed validation returns success without adding any review.
            if (!ValidatePageControls())
                return Result.Success;
            Result result = Result.Success;
            ArrayList remaining = new ArrayList();
            foreach (int key in (ArrayList)GetStateValue("Keys"))
            {
                Review review = new Review();
                review.ReviewType.Code = Converter.CastToString(GetControlValue("ddbReviewType"));
                // A due date that is not a DateTime is stored as DateTime.MinValue.
                review.DueDate = GetControlValue("ebDueDate") is DateTime ? (DateTime)GetControlValue("ebDueDate") : DateTime.MinValue;
                review.Reviewer = Converter.CastToString(GetControlValue("ebReviewer"));
                Result added = review.AddReview(key);
                if (!added.IsSuccess)
                    remaining.Add(key);
                result += added;
            }
            // Only the keys whose review failed stay in state, so a second save retries just
            // those.
            SaveStateValue("Keys", remaining);
            return result.IsSuccess ? CloseView(true, GetStateValue("Numbers")) : result;
        }
    }
}
