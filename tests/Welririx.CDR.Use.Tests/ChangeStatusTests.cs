using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>Changing the status and milestone of one application or of several of one type, the
    /// rule that a status must be one linked to the application type, and changing the contractor
    /// licences associated with an applicant. Started as search and the viewer start them (Start.axd
    /// with the same arguments, or the rows ticked in search); each test puts back the sample data it changes.</summary>
    public class ChangeStatusTests : IClassFixture<WebApp>
    {
        private readonly WebApp m_app;

        public ChangeStatusTests(WebApp app)
        {
            m_app = app;
        }

        private Browser Start(string applet, params object[] args)
        {
            return m_app.Browser().Start(applet, args);
        }

        [Fact]
        public void ChangesTheMilestoneOfOneApplicationAndItsStatusFollows()
        {
            // The finally block puts the sample data back even when an assertion fails. Other
            // tests in this class and fixture expect the milestone to be INTAKE.
            try
            {
                Browser page = Start("UseChangeStatusStateApplet", 4);
                Assert.Equal("INTAKE", page.Field("ebProcessStatus"));
                Assert.Equal("OPEN", page.Field("ebApplicationState"));

                // Only the milestone is entered. The status moving to INREVIEW is the
                // application's doing.
                page.Click("button1", "ebProcessStatus", "REVIEW", "HTMLStatusLogComments", "Plans complete.");
                page = Start("UseChangeStatusStateApplet", 4);
                Assert.Equal("REVIEW", page.Field("ebProcessStatus"));
                Assert.Equal("INREVIEW", page.Field("ebApplicationState"));
            }
            finally
            {
                StatusTests.Restore(m_app, 4, "INTAKE");
            }
        }

        [Fact]
        public void ChangesTheStatusOfSeveralApplicationsOfOneType()
        {
            try
            {
                // Both applications are RES, and only the status is entered, so each keeps its own
                // milestone (INTAKE and REVIEW).
                SearchPage.Act(m_app, "mcChangeStatusState", "RES-000002", "RES-000003").Click("button1", "ebApplicationState", "APPROVED");

                Browser page = Start("UseChangeStatusStateApplet", 2);
                Assert.Equal("INTAKE", page.Field("ebProcessStatus"));
                Assert.Equal("APPROVED", page.Field("ebApplicationState"));
                page = Start("UseChangeStatusStateApplet", 3);
                Assert.Equal("REVIEW", page.Field("ebProcessStatus"));
                Assert.Equal("APPROVED", page.Field("ebApplicationState"));
            }
            finally
            {
                StatusTests.Restore(m_app, 2, "INTAKE");
                StatusTests.Restore(m_app, 3, "REVIEW");
            }
        }

        /// <summary>APPROVED is a status of RES applications only, not of COM-000004.</summary>
        [Fact]
        public void RefusesAStatusNotLinkedToTheApplicationType()
        {
            Browser page = Start("UseChangeStatusStateApplet", 4).Click("button1", "ebApplicationState", "APPROVED");

            Assert.Contains("Invalid Status Code", page.Text);
            // The refusal stores nothing.
            Assert.NotEqual("APPROVED", Start("UseChangeStatusStateApplet", 4).Field("ebApplicationState"));
        }

        [Fact]
        public void AddsAndDeletesAContractorLicenceOfAnApplicant()
        {
            // Adding a licence before an applicant is selected is refused.
            Browser page = Start("UseChangeContractorLicenseApplet", 3).Click("GDUseContractorLicenseGridEdit0$add");
            Assert.Contains("There is no selected applicant.", page.Text);

            // Applicant row 1 is selected. Add then lists the licences that can be chosen.
            page.Check("GDUseContractorLicenseGrid0", 1).Click("btLicProfSelect").Click("GDUseContractorLicenseGridEdit0$add");
            Assert.Contains("PL-2023-017 PLMB", page.Text);
            Assert.Contains("EL-2019-044 ELEC", page.Text);

            page.Check("gdSearch", 0).Click("btnSelect");
            Assert.Contains("PL-2023-017 PLMB Dana Lee", page.Text);

            // The delete takes effect without a save, as reopening shows. Add followed by delete
            // leaves the sample data as it was.
            page.Check("GDUseContractorLicenseGridEdit0", 0).Click("GDUseContractorLicenseGridEdit0$delete");
            Assert.DoesNotContain("PL-2023-017", page.Text);
            page = Start("UseChangeContractorLicenseApplet", 3).Check("GDUseContractorLicenseGrid0", 1).Click("btLicProfSelect");
            Assert.DoesNotContain("PL-2023-017", page.Text);
        }
    }
}
