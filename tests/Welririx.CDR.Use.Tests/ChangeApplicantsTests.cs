/*
 * Drives the change-applicants applet through Browser pages from the shared WebApp fixture, both
 * for one application opened by key and for the search action on several ticked applications. Open
 * builds the start URL and ApplicantRows reads the applicants grid through
 * ChangeApplicationTests.Rows. Each test checks the stored result by opening the application again
 * in a new page.
 */
using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>Changing the applicants of an application, or of several at once (the rows ticked in
    /// search). RES-000003 is at RES REVIEW, whose constraint makes
    /// the applicants display-only.</summary>
    public class ChangeApplicantsTests : IClassFixture<WebApp>
    {
        private readonly WebApp m_app;

        public ChangeApplicantsTests(WebApp app)
        {
            m_app = app;
        }

        /// <summary>The applicants of one application, as search opens them.</summary>
        private Browser Open(string key)
        {
            // The key is the application number without its prefix, so "4" opens the one search
            // lists as COM-000004; the second arg is passed as given.
            return m_app.Browser().Open("Start.axd?applet=Welririx.CDR.Use.UseChangeApplicantsApplet&arg=" + key + "&arg=SEARCHUSEAPPLICATIONS");
        }

        private string[] ApplicantRows(string key)
        {
            return ChangeApplicationTests.Rows(Open(key), "gApplicants");
        }

        [Fact]
        public void AddsASecondApplicantAndMakesItPrimary()
        {
            Browser page = Open("4").Click("gApplicants$add")
                .Click("button1", "ebFirstName", "Pat", "ebLastName", "Green", "PrimaryApplCheckBox", "on");
            // Marking the new applicant as primary stops at a warning, so a second press of
            // button1 is needed to go on.
            Assert.Contains("This action will replace the primary applicant", page.Text);

            page = page.Click("button1");
            string[] rows = ChangeApplicationTests.Rows(page, "gApplicants");
            Assert.Contains(rows, r => r.StartsWith("Pat Green") && r.EndsWith("Yes"));
            // Exactly one row may end in Yes, so the earlier primary applicant is no longer
            // primary.
            Assert.Single(rows, r => r.EndsWith("Yes"));

            // This press saves; the check that follows reads a freshly opened page, not page.
            page.Click("button1");
            Assert.Contains(ApplicantRows("4"), r => r.StartsWith("Pat Green") && r.EndsWith("Yes"));
        }

        [Fact]
        public void AddsAContractorToSeveralApplicationsAndListsTheDisplayOnlyOneAsFailed()
        {
            Browser page = SearchPage.Act(m_app, "mcChangeApplicants", "RES-000002", "RES-000003", "COM-000004")
                .Click("button1", "ddbChangeType", "Add", "ebFirstName", "Sam", "ebLastName", "Spark", "ebOrganization", "Spark Electric");
            // The result page lists only the application the add could not change: RES-000003,
            // whose milestone makes its applicants display-only.
            Assert.StartsWith("RES-000003", Assert.Single(ChangeApplicationTests.Rows(page, "gApplicants")));
            page.Click("button1");

            Assert.Contains(ApplicantRows("2"), r => r.Contains("Spark Electric"));
            Assert.Contains(ApplicantRows("4"), r => r.Contains("Spark Electric"));
            // The display-only application is left without the contractor, while the other two get
            // it.
            Assert.DoesNotContain(ApplicantRows("3"), r => r.Contains("Spark Electric"));
        }

        [Fact]
        public void OffersNoChangeOfTheApplicantsOfADisplayOnlyApplication()
        {
            Browser page = Open("3");

            Assert.NotEmpty(ChangeApplicationTests.Rows(page, "gApplicants"));
            // The grid still shows its rows; only the add control is absent from the HTML.
            Assert.DoesNotContain("gApplicants$add", page.Html);
        }

        [Fact]
        public void DeletingWithNoRowSelectedAsksForARow()
        {
            Browser page = Open("4").Click("gApplicants$delete");

            Assert.Contains("Select a row from the grid.", page.Text);
        }
    }
}
