/*
 * Exercises the conditions of RES-000003 through its viewer: adding, changing and deleting them
 * from a review's result page, and approving two fence conditions together behind a supervisor's
 * sign-in. RowOf finds a grid row's checkbox value from text in that row, so the tests tick rows
 * by their content rather than by position. ApproveTheFences sets up the state that both approval
 * tests then finish or refuse. Results are read back from a freshly opened conditions tab.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>Conditions of an application, from the viewer of RES-000003: the conditions grid that
    /// recording a review's result shows, with the condition page behind its Add and Change, and
    /// approving several conditions at once from the conditions tab with a supervisor's approval. Its
    /// fence conditions need a supervisor's approval.</summary>
    public class ConditionTests : IClassFixture<WebApp>
    {
        private readonly WebApp m_app;

        public ConditionTests(WebApp app)
        {
            m_app = app;
        }

        private Browser ConditionsTabOfRes3()
        {
            return m_app.Viewer("RES-000003").Click("tab_tpgConditions");
        }

        /// <summary>The index of the grid's row that shows the text.</summary>
        private static int RowOf(Browser page, string text)
        {
            // Matches a value="n" attribute of a self-closed input that ends a cell, then any
            // characters short of </tr> up to the text, and returns n. Without Singleline the dot
            // stops at line breaks, and the text is used as a regex pattern. With no match,
            // Groups[1].Value is empty and int.Parse throws a FormatException.
            return int.Parse(Regex.Match(page.Html, "value=\"(\\d+)\"[^>]*/></td>((?!</tr>).)*" + text).Groups[1].Value);
        }

        [Fact]
        public void RecordingAReviewsResultAddsChangesAndDeletesConditionsOfATypeOfTheApplicationType()
        {
            // A new review is created first, because conditions are added here from a review's
            // result page.
            Browser page = m_app.Viewer("RES-000003").Click("tab_tpgReviews").Click("gReviews$add").Click("btnSave", "ddbReviewType", "ZONING", "ebReviewer", "Rex");
            // PARKING is refused because it is not a condition type of this application type;
            // FENCE then succeeds.
            page.Check("gReviews", 0).Click("lbRecordReviewResults").Click("gConditions$add").Click("btSave", "ebConditionType", "PARKING", "hcComments", "Pool fence");
            Assert.Contains("Condition Type is not defined for the specified Application Type", page.Text);

            page.Click("btSave", "ebConditionType", "FENCE");
            Assert.Contains("FENCE Pool fence Clerk", page.Text);

            // The row is found by its comment text rather than by a fixed index.
            page.Check("gConditions", RowOf(page, "Pool fence")).Click("gConditions$change").Click("btSave", "ebApproval", "ZZZ");
            Assert.Contains("ZZZ is an invalid value for Approval Code", page.Text);
            page.Click("btSave", "ebApproval", "WAIVED");
            Assert.Contains("FENCE Pool fence WAIVED Clerk", page.Text);
            // After the page is closed, the conditions tab must show the change as well.
            Assert.Matches("FENCE Fence height WAIVED .* Pool fence", page.Click("btnClose").Click("tab_tpgConditions").Text);

            // Reopens the result page to delete the condition, then checks that it is gone from
            // both that page and the conditions tab.
            page.Click("tab_tpgReviews").Check("gReviews", 0).Click("lbRecordReviewResults");
            page.Check("gConditions", RowOf(page, "Pool fence")).Click("gConditions$delete");
            Assert.DoesNotContain("Pool fence", page.Text);
            Assert.DoesNotContain("Pool fence", ConditionsTabOfRes3().Text);
        }

        /// <summary>The conditions tab's approval of the two fence conditions, with the approval code given.</summary>
        private Browser ApproveTheFences(string approval)
        {
            Browser page = ConditionsTabOfRes3();
            // Both fence rows are ticked by their text. The returned page is the one after btSave,
            // where the callers press btOK.
            return page.Check("gConditions", RowOf(page, "Fence height at most"), RowOf(page, "Gate opens inward")).Click("lbApprove")
                .Click("btSave", "ebApproval", approval);
        }

        [Fact]
        public void ApprovesSeveralConditionsAtOnceWithASupervisor()
        {
            ApproveTheFences("MET").Click("btOK", "ebUserName", "super", "ebPassword", "super").Click("btClose");

            string conditions = ConditionsTabOfRes3().Text;
            // Both ticked fence rows now read MET, while the SETBACK row, which was not ticked,
            // keeps its text.
            Assert.Equal(2, Regex.Matches(conditions, "FENCE Fence height MET").Count);
            Assert.Contains("SETBACK Setback survey 2024-03-04 Front setback survey", conditions);
        }

        [Fact]
        public void SupervisorApprovalRefusesAnEmptyNameANonSupervisorAndAWrongPassword()
        {
            Browser page = ApproveTheFences("WAIVED");

            // Each refusal is checked on the same page, pressed again with new credentials.
            Assert.Contains("Supervisor user name is required", page.Click("btOK").Text);
            Assert.Contains("This user name does not belong to a supervisor", page.Click("btOK", "ebUserName", "staff", "ebPassword", "staff").Text);
            Assert.Contains("Invalid Password", page.Click("btOK", "ebUserName", "super", "ebPassword", "wrong").Text);
            // After the three refusals, the WAIVED code must not have been stored.
            Assert.DoesNotContain("Fence height WAIVED", ConditionsTabOfRes3().Text);
        }
    }
}
