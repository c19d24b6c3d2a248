/*
 * Tests that drive the information viewer against one running application shared by the whole
 * class, so data one test changes (RES-000002's details and event log, COM-000004's relations) is
 * still there for the others. Most tests start at WebApp.Viewer, which opens the start page,
 * follows the viewer link and searches by the given number. They then chain clicks on tabs and
 * grid buttons and check the page's text, a field's shown value or the raw HTML.
 */
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>The information viewer, from the start page: an application found by its number, its
    /// tabs, its event log and its relationships, and moving through the applications found.</summary>
    public class ViewerTests : IClassFixture<WebApp>
    {
        private readonly WebApp m_app;

        public ViewerTests(WebApp app)
        {
            m_app = app;
        }

        [Fact]
        public void ShowsAnApplicationFoundByItsNumberWithItsTabs()
        {
            Browser page = m_app.Viewer("COM-000004");

            Assert.Contains("Search: 1 application(s) found", page.Text);
            Assert.Contains("Application COM-000004 Status: ", page.Text);
            Assert.Equal("COM", page.Shown("ebApplicationType"));
            Assert.Equal("Builder", page.Shown("ebPrimaryApplLastName"));
            Assert.Contains("Interior fit-out of a shop.", page.Text);
            Assert.Contains("Builder Bob Acme Electric Professional Yes", page.Click("tab_tpgApplicants").Text);
        }

        [Fact]
        public void ShowsTheProceduresOfTheApplicationsTypeOnlyWhenItHasThem()
        {
            // The first input tag whose markup mentions btnInformation must carry "disabled"
            // somewhere in it, since COM's type has no procedures; RES-000002's type has them, so
            // its button opens them.
            Assert.Contains("disabled", Regex.Match(m_app.Viewer("COM-000004").Html, "<input[^>]*btnInformation[^>]*>").Value);
            Browser page = m_app.Viewer("RES-000002").Click("btnInformation");
            Assert.Contains("Check the site plan, then route the application to zoning review.", page.Text);
            Assert.Contains("Application RES-000002", page.Click("btnClose").Text);
        }

        /// <summary>Saving RES-000021's job description moves it on to REVIEW; what was saved stays.</summary>
        [Fact]
        public void AChangeOfTheJobDescriptionStaysWhenTheMilestoneMovesOn()
        {
            // The field names and values after button1 come in pairs, and the search is repeated
            // afterwards to show the saved values as a fresh load.
            m_app.Viewer("RES-000021").Click("mcChangeApplicationInfo")
                .Click("button1", "APNameEditBox", "Lee porch and steps", "NoOfPlanEditBox", "3", "SquareFtEditBox", "120");

            Browser page = m_app.Viewer("RES-000021");
            Assert.Contains("Milestone: REVIEW", page.Text);
            // The three shown values are joined with spaces so a single comparison checks all of
            // them.
            Assert.Equal("Lee porch and steps 3 120", page.Shown("ebApplicationName") + " " + page.Shown("ebNoOfPlans") + " " + page.Shown("ebUseArea"));
        }

        [Fact]
        public void ChangesAnApplicationDetailThroughItsZoomAndDeletesIt()
        {
            // The zoom link ends in _0, so this edits the first detail row, the one the delete
            // below removes.
            Browser page = m_app.Viewer("RES-000002").Click("tab_tpgApplDetails").Click("gridApplicationDetails$zoom_Description_0")
                .Click("btnSaveClose", "ebValue", "Pier footings");
            Assert.Contains("Application details Detail Value Comments Pier footings", page.Text);

            page = page.Check("gridApplicationDetails", 0).Click("gridApplicationDetails$delete");
            // A fresh viewer is opened so the check reads the stored data and not the page left
            // after the delete.
            Assert.DoesNotContain("Pier footings", m_app.Viewer("RES-000002").Click("tab_tpgApplDetails").Text);
        }

        [Fact]
        public void AddsAndChangesAnEventLogEntry()
        {
            Browser page = m_app.Viewer("RES-000002").Click("tab_tpgLogs").Click("gEventLog$add")
                .Click("btnSave", "ebLogType", "SITE VISIT", "ebLogFromDate", "2024-05-01", "ebTotalTime", "1.5", "HTMLComments1", "Met the owner");
            // The expected text runs from the grid's headings through the new row to the "Status
            // log" heading. The row has no To, Started by or Stopped by value, and it must be the
            // only row.
            Assert.Contains("Event log Event From To Started by Stopped by Total time Comments SITE VISIT 2024-05-01 1.5 Met the owner Status log", page.Text);

            page = page.Check("gEventLog", 0).Click("gEventLog$change");
            Assert.Equal("SITE VISIT", page.Field("ebLogType"));
            page = page.Click("btnSave", "ebStoppedBy", "clerk", "HTMLComments1", "Owner away");
            // "clerk" now stands between the date and the total time, in the Stopped by column.
            Assert.Contains("SITE VISIT 2024-05-01 clerk 1.5 Owner away Status log", page.Text);
        }

        [Fact]
        public void RefusesAnEventLogEntryWithoutItsKind()
        {
            // An empty event kind is sent on purpose, with a date, so that only the required check
            // can fail.
            Browser page = m_app.Viewer("COM-000004").Click("tab_tpgLogs").Click("gEventLog$add").Click("btnSave", "ebLogType", "", "ebLogFromDate", "2024-05-01");

            Assert.Contains("Event log entry Event * Required Field", page.Text);
            // After closing, the headings run straight into "Status log", showing the refused
            // entry was not stored.
            Assert.Contains("Event log Event From To Started by Stopped by Total time Comments Status log", page.Click("btnClose").Text);
        }

        [Fact]
        public void AddsAParentApplicationAndRefusesItTwice()
        {
            Browser page = m_app.Viewer("RES-000003").Click("tab_tpgRelatedRecords").Click("grParents$add")
                .Click("button1", "ebAppNo", "RES-000002", "HTMLComments1", "Same site");
            Assert.Contains("Parents Application number Type Status Comments RES-000002 RES", page.Text);
            // The comment is followed straight by the Children heading, so RES-000002 is the only
            // parent.
            Assert.Contains("Same site Children", page.Text);

            // The same number a second time must be refused, not added as a second row.
            page = page.Click("grParents$add").Click("button1", "ebAppNo", "RES-000002");
            Assert.Contains("Application is already a parent.", page.Text);
        }

        [Theory]
        [InlineData("COM-000004", "Cannot make an application a parent or a child of itself.")]
        [InlineData("XYZ-000009", "No application exists with this number.")]
        public void RefusesAParentThatIsNotAnotherApplication(string number, string message)
        {
            Browser page = m_app.Viewer("COM-000004").Click("tab_tpgRelatedRecords").Click("grParents$add").Click("button1", "ebAppNo", number);

            // The message sits under the dialog's required Application number field.
            Assert.Contains("The parent application Application number * " + message, page.Text);
        }

        [Fact]
        public void AssociatesAProjectOnlyByTheNumberOfAnExistingOne()
        {
            Browser page = m_app.Viewer("COM-000004").Click("tab_tpgRelatedRecords").Click("grUseProjects$add").Click("button1", "ebAppNo", "PRJ-9999");
            Assert.Contains("Application Number Not Found", page.Text);

            // button2 leaves the not-found prompt without associating anything.
            page = page.Click("button2");
            // The regex is anchored at the end, so the page text must end with the empty projects
            // grid heading.
            Assert.Matches("Projects Project $", page.Text);
            Assert.Contains("Projects Project PRJ-2024-0001", page.Click("grUseProjects$add").Click("button1", "ebAppNo", "PRJ-2024-0001").Text);
        }

        [Fact]
        public void MovesThroughTheApplicationsFoundAndSaysWhereTheyEnd()
        {
            // The partial number finds both RES-000002 and RES-000003, and the viewer opens on the
            // first.
            Browser page = m_app.Viewer("RES-00000");
            Assert.Contains("Search: 2 application(s) found", page.Text);
            Assert.Contains("Application RES-000002", page.Text);

            page = page.Click("btnViewNext");
            Assert.Contains("Application RES-000003", page.Text);
            // Next on the last one stays there and says so.
            page = page.Click("btnViewNext");
            Assert.Contains("This is the last application found.", page.Text);
            Assert.Contains("Application RES-000003", page.Text);
            // The first Prev goes back to RES-000002, and the second one hits the start of the
            // list.
            page = page.Click("btnViewPrev").Click("btnViewPrev");
            Assert.Contains("This is the first application found.", page.Text);
            Assert.Contains("Application RES-000002", page.Text);
        }

        [Theory]
        [InlineData("XYZ", "No record found.")]
        [InlineData("", "Enter an application number, a name or an address to search by.")]
        public void FindsNothingForAnUnknownNumberOrNoSearchValue(string number, string message)
        {
            // The theory covers a number that matches nothing and an empty search value, and each
            // has its own message.
            Browser page = m_app.Viewer(number);

            Assert.Contains(message, page.Text);
            Assert.DoesNotContain("Application RES", page.Text);
        }
    }
}
