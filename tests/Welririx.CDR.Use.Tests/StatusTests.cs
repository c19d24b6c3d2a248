using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>Application status: check status (what keeps an application at its milestone; Refresh
    /// moves it on when nothing does), the status page shown after a change, the supervisor override,
    /// and with them the rules of UseApplication.ProcessNextState. Check status is also opened from the
    /// viewer; the other jobs are started as their callers start them (Start.axd with the same arguments).
    /// Sample data: RES-000003 is at REVIEW, kept there by its unapproved front setback condition.</summary>
    public class StatusTests : IClassFixture<WebApp>
    {
        private readonly WebApp m_app;

        public StatusTests(WebApp app)
        {
            m_app = app;
        }

        /// <summary>Puts the application back at the milestone (its status follows) with the change-status page.</summary>
        internal static void Restore(WebApp app, int key, string milestone)
        {
            // Used in finally blocks so that a failing test does not leave the application at
            // another milestone for the tests after it.
            app.Browser().Start("UseChangeStatusStateApplet", key).Click("button1", "ebProcessStatus", milestone);
        }

        [Fact]
        public void CheckStatusListsWhatKeepsTheApplicationAtItsMilestone()
        {
            // Key 3 is RES-000003, held at REVIEW by its unapproved front setback condition.
            Browser page = m_app.Browser().Start("UseCheckApplicationStatusApplet", false, 3);

            Assert.Equal("REVIEW", page.Shown("ebProcessState"));
            Assert.Contains("Mandatory conditions approved Pending SETBACK Front setback survey Not Approved", page.Text);
            // Only conditions still keeping the application are listed until cbShowAll is ticked.
            Assert.DoesNotContain("Rear setback survey", page.Text);

            page.Click("cbShowAll");
            Assert.Contains("SETBACK Front setback survey Not Approved SETBACK Rear setback survey Approved", page.Text);

            // Refresh cannot move it while the front setback is unapproved, and the row must not
            // be listed twice.
            page.Click("btRefresh");
            Assert.Equal("REVIEW", page.Shown("ebProcessState"));
            Assert.Single(Regex.Matches(page.Text, "Front setback survey").Cast<Match>());
        }

        /// <summary>From the viewer: a pending review of COM-000004 (at REVIEW, which checks reviews) opens from its sub-row.</summary>
        [Fact]
        public void CheckStatusOpensAPendingReviewFromItsRow()
        {
            Browser page = m_app.Viewer("COM-000004")
                .Click("tab_tpgReviews").Click("gReviews$add").Click("btnSave", "ddbReviewType", "ZONING", "ebReviewer", "Rex T10").Click("btnCheckStatus");
            Assert.Contains("Reviews passed Pending ZONING Zoning review Rex T10 Pending", page.Text);

            // Takes the sub-zoom control name from 30 characters starting at its first occurrence,
            // cut at the first quote. A longer name would be cut short. A missing name gives
            // IndexOf -1, and Substring then throws.
            string zoom = page.Html.Substring(page.Html.IndexOf("grevStatus$subzoom_"), 30).Split('"')[0];
            Assert.Contains("Review Zoning review Due Reviewer Rex T10", page.Click(zoom).Text);
            Assert.Contains("Reviews passed Pending ZONING Zoning review Rex T10 Pending", page.Click("btnClose").Text);
        }

        [Fact]
        public void RefreshMovesTheApplicationOnWhileNothingKeepsItThereUpToTheLastMilestone()
        {
            try
            {
                Browser page = m_app.Browser().Start("UseCheckApplicationStatusApplet", false, 2);
                Assert.Equal("REVIEW", page.Shown("ebProcessState"));
                Assert.Equal("INREVIEW", page.Shown("ebStatus"));
                Assert.Contains("Mandatory conditions approved Successful", page.Text);

                // With nothing pending, one refresh moves REVIEW to APPROVAL, and the status
                // follows to APPROVED.
                page.Click("btRefresh");
                Assert.Equal("APPROVAL", page.Shown("ebProcessState"));
                Assert.Equal("APPROVED", page.Shown("ebStatus"));

                // Two more refreshes end at ISSUANCE and ISSUED.
                page.Click("btRefresh").Click("btRefresh");
                Assert.Equal("ISSUANCE", page.Shown("ebProcessState"));
                Assert.Equal("ISSUED", page.Shown("ebStatus"));
            }
            finally
            {
                Restore(m_app, 2, "INTAKE");
            }
        }

        [Fact]
        public void StatusPageShowsTheChangeAndOpensCheckStatus()
        {
            // Arguments as the caller passes them: the message shown, two empty strings, and the
            // viewer applet with key 3 to return to.
            Browser page = m_app.Browser().Start("UseApplicationStatusApplet", true, true, 3,
                "Successfully changed the Application Status and Process State for Application #RES-000003", "", "",
                "Welririx.CDR.Use.UseApplicationViewerApplet", 3);
            Assert.Contains("Successfully changed the Application Status and Process State for Application #RES-000003", page.Text);
            Assert.Equal("REVIEW", page.Shown("ebProcessState"));

            page.Click("btCheckStatus");
            Assert.Equal("RES-000003", page.Shown("ebAPNo"));
            Assert.Contains("Mandatory conditions approved Pending", page.Text);
        }

        [Fact]
        public void SupervisorOverrideMovesTheApplicationOnWhateverKeepsIt()
        {
            try
            {
                Browser page = m_app.Browser().Start("UseSupervisorOverrideApplet", 3);
                // The override goes from REVIEW to APPROVAL even though the front setback is still
                // unapproved.
                Assert.Equal("REVIEW", page.Shown("ebMilestoneFrom"));
                Assert.Equal("APPROVAL", page.Shown("ebMilestoneTo"));

                page.Click("btSave");
                page = m_app.Browser().Start("UseChangeStatusStateApplet", 3);
                Assert.Equal("APPROVAL", page.Field("ebProcessStatus"));
                Assert.Equal("APPROVED", page.Field("ebApplicationState"));
            }
            finally
            {
                // Puts RES-000003 back at REVIEW, as the other tests expect.
                Restore(m_app, 3, "REVIEW");
            }
        }
    }
}
