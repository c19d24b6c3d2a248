/*
 * Covers the Use applications search page, together with SearchPage, the helper that the other
 * test classes use to open it and read its result grid. Tests fill in criteria, press button1 and
 * compare the numbers Found extracts from the gdSearch table's HTML; actions tick rows by index
 * and confirm dialogs. Found, Index and Row all read the table through Grid, so a page without the
 * table gives no numbers, an index of -1, and an exception from Row. The delete tests change data
 * that the class fixture shares.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>Search Use applications, from the start page: the search and its status lookup, the
    /// conditions each criterion gives, and deleting an application.</summary>
    public class SearchTests : IClassFixture<WebApp>
    {
        private readonly WebApp m_app;

        public SearchTests(WebApp app)
        {
            m_app = app;
        }

        [Fact]
        public void FindsTheApplicationsOfTheTypeAndTheStatusChosenInTheLookup()
        {
            // The status lookup opens with type RES set, and it must offer In review but not
            // DELETED.
            Browser page = SearchPage.Open(m_app).Click("ebApplStatus$popup", "ebApplType", "RES");
            Assert.Contains("In review", page.Text);
            Assert.DoesNotContain("DELETED", page.Text);

            // Row 1 of the status lookup must be INREVIEW, the code the box then holds.
            page = page.Check("gdSearch", 1).Click("btnSelect");
            Assert.Equal("INREVIEW", page.Field("ebApplStatus"));

            page = page.Click("button1");
            string[] found = SearchPage.Found(page);
            Assert.Contains("RES-000024", found);
            Assert.DoesNotContain("RES-000023", found);
            Assert.DoesNotContain("COM-000025", found);
        }

        /// <summary>
        /// Each row gives field=value criteria joined by ';', then the numbers that must be found
        /// and the numbers that must not, each list separated by spaces.
        /// </summary>
        [Theory]
        [InlineData("ebApplType=COM;ebWorkType=ALT", "COM-000025", "RES-000024 RES-000023")]
        [InlineData("ddbApplicantType=7", "RES-000024 COM-000025", "RES-000023 RES-000026")]
        [InlineData("ddbApplicantType=4;cbPrimaryOnly=on", "RES-000023 RES-000024", "RES-000026 COM-000025")]
        [InlineData("ddbApplStatus=INREVIEW", "RES-000024", "RES-000023 COM-000025")]
        [InlineData("ebStreetName=Park Lane;ddbLocationType=Y", "RES-000023 RES-000024 COM-000025", "RES-000026")]
        [InlineData("ebStreetName=Park Lane;ddbLocationType=N", "COM-000025", "RES-000023 RES-000024")]
        [InlineData("ebParcel=P-2001;ddbLocationType=Y", "RES-000026", "COM-000025 RES-000023")]
        [InlineData("ebParcel=P-2001;ddbLocationType=N", "COM-000025", "RES-000026")]
        [InlineData("ddbApplStatus=OPEN;ebStreetName=Park Lane;ddbLocationType=Y", "RES-000023 COM-000025", "RES-000024")]
        [InlineData("ddbApplicantType=4;ebParcel=P-2001;ddbLocationType=Y", "RES-000026", "COM-000025")]
        public void EachCriterionNarrowsTheSearch(string criteria, string expected, string excluded)
        {
            // For "ebParcel=P-2001;ddbLocationType=Y" this yields ebParcel, P-2001,
            // ddbLocationType, Y, the flat name and value list passed to Click after the button. A
            // value may contain a space, as "Park Lane" does, but not ';' or '='.
            string[] values = criteria.Split(';').SelectMany(c => c.Split('=')).ToArray();

            string[] found = SearchPage.Found(SearchPage.Open(m_app).Click("button1", values));

            foreach (string number in expected.Split(' '))
                Assert.Contains(number, found);
            foreach (string number in excluded.Split(' '))
                Assert.DoesNotContain(number, found);
        }

        [Fact]
        public void DeletesTheSelectedApplicationAfterConfirming()
        {
            Browser page = SearchPage.Open(m_app).Click("button1", "ebAPNo", "RES-000020");
            Assert.Equal(new[] { "RES-000020" }, SearchPage.Found(page));

            page = page.Check("gdSearch", 0).Click("mcDeleteApplication");
            Assert.Contains("Delete A/P # RES-000020?", page.Text);

            page = page.Click("btnOK");
            Assert.Contains("The application was deleted.", page.Text);
            // After the delete, the grid must list no application number at all.
            Assert.Empty(SearchPage.Found(page));
        }

        /// <summary>
        /// An application with fees but no payments is kept with status DELETED, while one with
        /// payments is refused and stays OPEN.
        /// </summary>
        [Theory]
        [InlineData("RES-000021", "Fees were assessed on the application: it was marked as deleted.", "DELETED")]
        [InlineData("COM-000022", "Application COM-000022 cannot be deleted.", "OPEN")]
        public void KeepsAnApplicationWithFeesMarkedDeletedAndOneWithPayments(string number, string message, string status)
        {
            Browser page = SearchPage.Open(m_app).Click("button1", "ebAPNo", number);

            page = page.Check("gdSearch", 0).Click("mcDeleteApplication").Click("btnOK");

            Assert.Contains(message, page.Text);
            // The spaces on both sides keep the status from matching inside another word of the
            // row, which Row has already reduced to space-separated text.
            Assert.Contains(" " + status + " ", SearchPage.Row(page, number));
        }

        [Theory]
        [InlineData("mcDeleteApplication")]
        [InlineData("mcAddToGroup")]
        [InlineData("mcSetParent")]
        [InlineData("mcRemoveFromGroup")]
        public void AnActionAsksForASelectedApplication(string action)
        {
            // No row is ticked before the command, so each action must stop on the search page
            // with the selection message.
            Browser page = SearchPage.Open(m_app).Click("button1", "ebAPNo", "RES-000023").Click(action);

            Assert.Contains("Select an application in the grid first.", page.Text);
            Assert.Contains("Search Use Applications", page.Text);
        }
    }

    /// <summary>The search page, opened from the start page, and the applications its grid lists.</summary>
    internal static class SearchPage
    {
        public static Browser Open(WebApp app)
        {
            return app.Browser().Open("Default.aspx").Follow("Search Use applications");
        }

        /// <summary>Lists every application, ticks those of the numbers and clicks the action menu's command.</summary>
        public static Browser Act(WebApp app, string command, params string[] numbers)
        {
            // button1 with no criteria lists every application, so any number can be ticked; a
            // number missing from the grid gets index -1 from Index.
            Browser page = Open(app).Click("button1");
            return page.Check("gdSearch", numbers.Select(n => Index(page, n)).ToArray()).Click(command);
        }

        /// <summary>The application numbers in the result grid, in its order.</summary>
        public static string[] Found(Browser page)
        {
            // A number is three capital letters, a dash and six digits, as in RES-000023; \b stops
            // partial matches inside ABCD-0000001. Every occurrence in the table's HTML counts,
            // attributes included, so the order of the result follows the markup.
            return Regex.Matches(Grid(page), @"\b[A-Z]{3}-\d{6}\b").Cast<Match>().Select(m => m.Value).ToArray();
        }

        /// <summary>The grid's row (from 0) of the application.</summary>
        public static int Index(Browser page, string number)
        {
            return System.Array.IndexOf(Found(page), number);
        }

        /// <summary>The text of the grid's row of the application.</summary>
        public static string Row(Browser page, string number)
        {
            // Each <tr> is matched lazily across lines, its tags are replaced by spaces and its
            // white space is collapsed to single spaces; Single throws unless exactly one row
            // contains the number.
            return Regex.Matches(Grid(page), "<tr.*?</tr>", RegexOptions.Singleline).Cast<Match>()
                .Select(r => Regex.Replace(Regex.Replace(r.Value, "<[^>]+>", " "), @"\s+", " "))
                .Single(r => r.Contains(number));
        }

        private static string Grid(Browser page)
        {
            // Takes the first table whose id ends in gdSearch, up to the first </table> after it;
            // with no such table, Value is the empty string.
            return Regex.Match(page.Html, "<table id=\"[^\"]*gdSearch\"[^>]*>.*?</table>", RegexOptions.Singleline).Value;
        }
    }
}
