/*
 * Drives the search page of a shared WebApp: it ticks rows of the gdSearch grid by index, runs a
 * command from the action menu, and answers the dialog that opens. It then reads the outcome back
 * through a second search with SearchPage.Found, or through the viewer. xUnit's class fixture
 * gives every test here the same WebApp instance, so group and parent changes made by one test
 * stay in the data the others see.
 */
using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>Application groups and parents, from the search page: add the selected applications to
    /// a group, set a parent for several, remove one from one of its groups; the relationship rule.</summary>
    public class GroupTests : IClassFixture<WebApp>
    {
        private readonly WebApp m_app;

        public GroupTests(WebApp app)
        {
            m_app = app;
        }

        [Fact]
        public void AddsTheSelectedApplicationsToTheGroupChosen()
        {
            // Name "Park" with type RES must yield exactly RES-000023 and RES-000024, in that
            // order, because Assert.Equal compares whole arrays; they are rows 0 and 1, which are
            // ticked next.
            Browser page = SearchPage.Open(m_app).Click("button1", "ebApplicationName", "Park", "ebApplType", "RES");
            Assert.Equal(new[] { "RES-000023", "RES-000024" }, SearchPage.Found(page));

            // The group lookup is searched by "Park Lane", and its row 0 must be the "Park Lane
            // block" group that the following assertion finds on the page.
            page = page.Check("gdSearch", 0, 1).Click("mcAddToGroup").Click("btnSearch", "ebGroupName", "Park Lane");
            Assert.Contains("Park Lane block", page.Text);
            page = page.Check("gdSearch", 0).Click("btnSelect");

            // Name and type are cleared so that only the group name filters; getting the same two
            // numbers back shows that both joined the group.
            page = page.Click("button1", "ebApplicationName", "", "ebApplType", "", "ebGroupName", "Park Lane block");
            Assert.Equal(new[] { "RES-000023", "RES-000024" }, SearchPage.Found(page));
        }

        [Fact]
        public void SetsTheParentOfTheSelectedApplications()
        {
            Browser page = SearchPage.Open(m_app).Click("button1", "ebApplicationName", "Park", "ebApplType", "RES");
            page = page.Check("gdSearch", 0, 1).Click("mcSetParent");
            Assert.Contains("Parent Application #", page.Text);

            // The parent is picked through the ebAppNo lookup rather than typed, so the box must
            // then hold the chosen number.
            page = page.Click("ebAppNo$popup").Click("btnSearch", "ebAPNo", "COM-000025").Check("gdSearch", 0).Click("btnSelect");
            Assert.Equal("COM-000025", page.Field("ebAppNo"));

            page = page.Click("button1");
            Assert.Contains("Search Use Applications", page.Text);

            // The parent's children are the two: one of them cannot become its parent.
            page = page.Click("button1", "ebApplicationName", "", "ebApplType", "", "ebAPNo", "COM-000025");
            // After the first part COM-000025 is parent of both Park rows, so offering its child
            // RES-000024 as a parent must be refused with the message naming both numbers.
            page = page.Check("gdSearch", 0).Click("mcSetParent").Click("button1", "ebAppNo", "RES-000024");
            Assert.Contains("Cannot set Application #RES-000024 as a parent because it is already associated as a child to Application #COM-000025.", page.Text);
        }

        [Fact]
        public void SetsTheParentTypedAfterARefusedOne()
        {
            Browser page = SearchPage.Open(m_app).Click("button1", "ebApplicationName", "Lee", "ebApplType", "RES");
            // Both Lee rows are ticked and RES-000021 is one of them, hence the self-parent
            // refusal; RES-000026 is then typed into the same dialog, and the viewer of RES-000021
            // must list it as parent.
            page = page.Check("gdSearch", 0, 1).Click("mcSetParent").Click("button1", "ebAppNo", "RES-000021");
            Assert.Contains("Cannot set the parent relationship with itself. (Application #RES-000021)", page.Text);
            page.Click("button1", "ebAppNo", "RES-000026");

            page = m_app.Viewer("RES-000021");
            Assert.Contains("Parents Application number Type Status Comments RES-000026 RES APPROVED Children Application number Type Status Comments Projects",
                page.Click("tab_tpgRelatedRecords").Text);
        }

        /// <summary>
        /// Each row pairs a parent number with its expected refusal; the dialog must stay open,
        /// which the second assertion checks through its "Parent Application #" label.
        /// </summary>
        [Theory]
        [InlineData("RES-000026", "Cannot set the parent relationship with itself. (Application #RES-000026)")]
        [InlineData("RES-999999", "Application does not exist.")]
        [InlineData("COM-000022", "Expired application")]
        public void RefusesAParentThatCannotBeOne(string parent, string message)
        {
            Browser page = SearchPage.Open(m_app).Click("button1", "ebAPNo", "RES-000026");
            page = page.Check("gdSearch", 0).Click("mcSetParent").Click("button1", "ebAppNo", parent);

            Assert.Contains(message, page.Text);
            Assert.Contains("Parent Application #", page.Text);
        }

        [Fact]
        public void RemovesAnApplicationFromTheGroupsChecked()
        {
            Browser page = SearchPage.Open(m_app).Click("button1", "ebGroupName", "Spring permits");
            Assert.Contains("RES-000026", SearchPage.Found(page));

            // The row is found by number rather than by a fixed index, because the group may list
            // other applications before it.
            page = page.Check("gdSearch", SearchPage.Index(page, "RES-000026")).Click("mcRemoveFromGroup");
            Assert.Contains("Birch Road block", page.Text);
            Assert.Contains("Spring permits", page.Text);

            // Ticking row 1 must remove the application from Spring permits only: it leaves that
            // search while the Birch Road block search still finds it.
            page = page.Check("gApplicationGroups", 1).Click("btnOK");
            Assert.DoesNotContain("RES-000026", SearchPage.Found(page));

            page = page.Click("button1", "ebGroupName", "Birch Road block");
            Assert.Contains("RES-000026", SearchPage.Found(page));
        }
    }
}
