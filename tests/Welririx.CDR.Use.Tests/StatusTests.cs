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

        /// <summary>Starts the module's applet with the arguments its caller gives.</summary>
        internal static Browser Start(WebApp app, string applet, params object[] args)
        {
            return app.Browser().Open("Start.axd?applet=Welririx.CDR.Use." + applet
                + string.Concat(args.Select(a => "&arg=" + Uri.EscapeDataString(a.ToString()))));
        }

        /// <summary>The value a read-only edit box of the page shows.</summary>
        internal static string Shown(Browser page, string id)
        {
            return WebUtility.HtmlDecode(Regex.Match(page.Html, "<input[^>]* value=\"([^\"]*)\"[^>]* name=\"([^\"]*\\$)?" + id + "\"").Groups[1].Value);
        }

        /// <summary>Puts the application back at the milestone (its status follows) with the change-status page.</summary>
        internal static void Restore(WebApp app, int key, string milestone)
        {
            Start(app, "UseChangeStatusStateApplet", key).Click("button1", "ebProcessStatus", milestone);
        }

        [Fact]
        public void CheckStatusListsWhatKeepsTheApplicationAtItsMilestone()
        {
            Browser page = Start(m_app, "UseCheckApplicationStatusApplet", false, 3);

            Assert.Equal("REVIEW", Shown(page, "ebProcessState"));
            Assert.Contains("Mandatory conditions approved Pending SETBACK Front setback survey Not Approved", page.Text);
            Assert.DoesNotContain("Rear setback survey", page.Text);

            page.Click("cbShowAll");
            Assert.Contains("SETBACK Front setback survey Not Approved SETBACK Rear setback survey Approved", page.Text);

            page.Click("btRefresh");
            Assert.Equal("REVIEW", Shown(page, "ebProcessState"));
            Assert.Single(Regex.Matches(page.Text, "Front setback survey").Cast<Match>());
        }

        /// <summary>From the viewer: a pending review of COM-000004 (at REVIEW, which checks reviews) opens from its sub-row.</summary>
        [Fact]
        public void CheckStatusOpensAPendingReviewFromItsRow()
        {
            Browser page = m_app.Browser().Open("Default.aspx").Follow("Information viewer").Click("btnSearch", "EBApplicationNumber", "COM-000004")
                .Click("tab_tpgReviews").Click("gReviews$add").Click("btnSave", "ddbReviewType", "ZONING", "ebReviewer", "Rex T10").Click("btnCheckStatus");
            Assert.Contains("Reviews passed Pending ZONING Zoning review Rex T10 Pending", page.Text);

            string zoom = page.Html.Substring(page.Html.IndexOf("grevStatus$subzoom_"), 30).Split('"')[0];
            Assert.Contains("Review Zoning review Due Reviewer Rex T10", page.Click(zoom).Text);
            Assert.Contains("Reviews passed Pending ZONING Zoning review Rex T10 Pending", page.Click("btnClose").Text);
        }

        [Fact]
        public void RefreshMovesTheApplicationOnWhileNothingKeepsItThereUpToTheLastMilestone()
        {
            try
            {
                Browser page = Start(m_app, "UseCheckApplicationStatusApplet", false, 2);
                Assert.Equal("REVIEW", Shown(page, "ebProcessState"));
                Assert.Equal("INREVIEW", Shown(page, "ebStatus"));
                Assert.Contains("Mandatory conditions approved Successful", page.Text);

                page.Click("btRefresh");
                Assert.Equal("APPROVAL", Shown(page, "ebProcessState"));
                Assert.Equal("APPROVED", Shown(page, "ebStatus"));

                page.Click("btRefresh").Click("btRefresh");
                Assert.Equal("ISSUANCE", Shown(page, "ebProcessState"));
                Assert.Equal("ISSUED", Shown(page, "ebStatus"));
            }
            finally
            {
                Restore(m_app, 2, "INTAKE");
            }
        }

        [Fact]
        public void StatusPageShowsTheChangeAndOpensCheckStatus()
        {
            Browser page = Start(m_app, "UseApplicationStatusApplet", true, true, 3,
                "Successfully changed the Application Status and Process State for Application #RES-000003", "", "",
                "Welririx.CDR.Use.UseApplicationViewerApplet", 3);
            Assert.Contains("Successfully changed the Application Status and Process State for Application #RES-000003", page.Text);
            Assert.Equal("REVIEW", Shown(page, "ebProcessState"));

            page.Click("btCheckStatus");
            Assert.Equal("RES-000003", Shown(page, "ebAPNo"));
            Assert.Contains("Mandatory conditions approved Pending", page.Text);
        }

        [Fact]
        public void SupervisorOverrideMovesTheApplicationOnWhateverKeepsIt()
        {
            try
            {
                Browser page = Start(m_app, "UseSupervisorOverrideApplet", 3);
                Assert.Equal("REVIEW", Shown(page, "ebMilestoneFrom"));
                Assert.Equal("APPROVAL", Shown(page, "ebMilestoneTo"));

                page.Click("btSave");
                page = Start(m_app, "UseChangeStatusStateApplet", 3);
                Assert.Equal("APPROVAL", page.Field("ebProcessStatus"));
                Assert.Equal("APPROVED", page.Field("ebApplicationState"));
            }
            finally
            {
                Restore(m_app, 3, "REVIEW");
            }
        }
    }
}
