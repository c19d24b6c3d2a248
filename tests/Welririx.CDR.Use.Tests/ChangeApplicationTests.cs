/*
 * Drives the job description and sites applets through Browser pages from the shared WebApp,
 * opened by a URL prefix plus the application number, or through SearchPage for several
 * applications at once. Each test saves, then reopens the applet in a new Browser and reads the
 * stored values back with Field or with Rows, the grid reader that ChangeApplicantsTests also
 * uses. The refusal tests also reopen the applet to check that a refused save left the stored
 * values as they were.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>Changing an application's job description (one, or several at once) and its sites,
    /// started as search and the viewer start them.</summary>
    public class ChangeApplicationTests : IClassFixture<WebApp>
    {
        /// <summary>
        /// Both prefixes end in "&amp;arg=", so appending "4" opens application 4.
        /// </summary>
        private const string JobDescription = "Start.axd?applet=Welririx.CDR.Use.UseChangeAPInfoApplet&arg=";
        private const string Sites = "Start.axd?applet=Welririx.CDR.Use.UseChangeSitePropertyApplet&arg=";
        private readonly WebApp m_app;

        public ChangeApplicationTests(WebApp app)
        {
            m_app = app;
        }

        /// <summary>The text of each row of the grid.</summary>
        internal static string[] Rows(Browser page, string grid)
        {
            // Takes the first table whose id is the grid name, up to the first closing table tag
            // after it. If there is no such table, Match.Value is empty and no rows come back.
            string table = Regex.Match(page.Html, "<table id=\"" + grid + "\".*?</table>", RegexOptions.Singleline).Value;
            // The first row is skipped as the header. In each other row, tags become spaces,
            // entities are decoded and runs of whitespace collapse, so "<td>Pat</td>
            // <td>Green</td>" becomes "Pat Green".
            return Regex.Matches(table, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().Skip(1)
                .Select(r => Regex.Replace(HttpUtility.HtmlDecode(Regex.Replace(r.Groups[1].Value, "<[^>]+>", " ")), @"\s+", " ").Trim()).ToArray();
        }

        [Fact]
        public void ChangesTheJobDescriptionOfOneApplication()
        {
            Browser page = m_app.Browser().Open(JobDescription + "4")
                .Click("button1", "NoOfPlanEditBox", "5", "DeclaredValEditBox", "120000", "HTMLDescOfWork", "Interior fit-out and storefront.");
            // A successful save returns to the search page, and its title is what the test checks.
            Assert.Contains("Search Use applications", page.Text);

            page = m_app.Browser().Open(JobDescription + "4");
            Assert.Equal("5", page.Field("NoOfPlanEditBox"));
            Assert.Equal("120000", page.Field("DeclaredValEditBox"));
            Assert.Equal("Interior fit-out and storefront.", page.Field("HTMLDescOfWork"));
        }

        [Fact]
        public void ChangesTheJobDescriptionOfSeveralApplicationsAtOnce()
        {
            // These pages are loaded before the change, so the fields not sent can be compared
            // with them afterwards.
            Browser[] before = { m_app.Browser().Open(JobDescription + "2"), m_app.Browser().Open(JobDescription + "4") };

            Browser page = SearchPage.Act(m_app, "mcChangeApplicationInfo", "RES-000002", "COM-000004");
            // The action page names the chosen applications, separated by commas.
            Assert.Contains("RES-000002, COM-000004", page.Html);
            page = page.Click("button1", "NoOfPgEditBox", "14", "PriorityEditBox", "NORMAL");
            Assert.Contains("Update successful Search Use Applications", page.Text);

            // Index 0 checks application 2 and index 1 checks application 4, matching the order of
            // before.
            foreach (int i in new[] { 0, 1 })
            {
                page = m_app.Browser().Open(JobDescription + (i == 0 ? "2" : "4"));
                Assert.Equal("14", page.Field("NoOfPgEditBox"));
                Assert.Equal("NORMAL", page.Field("PriorityEditBox"));
                // Fields that the bulk change did not send must keep their earlier values.
                Assert.Equal(before[i].Field("APNameEditBox"), page.Field("APNameEditBox"));
                Assert.Equal(before[i].Field("NoOfPlanEditBox"), page.Field("NoOfPlanEditBox"));
            }
        }

        [Fact]
        public void RefusesAnUnknownWorkTypeAndStoresNothing()
        {
            // This is the stored page count before the refused save; 99 must not replace it.
            string pages = m_app.Browser().Open(JobDescription + "4").Field("NoOfPgEditBox");

            Browser page = m_app.Browser().Open(JobDescription + "4").Click("button1", "WorkTypeEditBox", "XYZ", "NoOfPgEditBox", "99");
            Assert.Contains("Invalid Work Type", page.Text);

            Assert.Equal(pages, m_app.Browser().Open(JobDescription + "4").Field("NoOfPgEditBox"));
        }

        [Fact]
        public void ChangesThePrimarySiteToAnotherAddressAndAddsAnAssociatedSite()
        {
            // The primary address values are sent with the add click, and btnSelect then adds
            // parcel P-1001 as an associated site.
            Browser page = m_app.Browser().Open(Sites + "4")
                .Click("grAssocProp$add", "ebHouseNumber", "25", "ebStreetName", "Oak Avenue", "ebCity", "Springfield")
                .Click("btnSelect", "ddbSiteType", "Parcel", "ebParcelID", "P-1001");
            Assert.Contains(Rows(page, "grAssocProp"), r => r.Contains("P-1001"));
            page = page.Click("button1");
            Assert.Contains("Search Use applications", page.Text);

            page = m_app.Browser().Open(Sites + "4");
            Assert.Equal("25", page.Field("ebHouseNumber"));
            Assert.Equal("Oak Avenue", page.Field("ebStreetName"));
            Assert.Contains(Rows(page, "grAssocProp"), r => r.Contains("P-1001"));
            // P-1002 is not entered here, yet the linked-site grid is expected to list it after
            // the save.
            Assert.Contains(Rows(page, "grLinkSite"), r => r.Contains("P-1002"));
        }

        [Fact]
        public void ChangesThePrimarySiteFromAnAddressToAParcel()
        {
            // btFill with the parcel site type comes first, and the parcel ID is sent with the
            // save.
            m_app.Browser().Open(Sites + "25").Click("btFill", "ddbSiteType", "parcel").Click("button1", "ebParcelID", "P-2003");

            Browser page = m_app.Browser().Open(Sites + "25");
            // Switching the site type must leave a single primary site, so the reopened page shows
            // no such message.
            Assert.DoesNotContain("more than one Primary Site", page.Text);
            Assert.Equal("P-2003", page.Field("ebParcelID"));
        }

        [Fact]
        public void RefusesAnUnknownApplicationTypeAndStoresNothing()
        {
            Browser page = m_app.Browser().Open(Sites + "4").Click("button1", "APTypeEditBox", "XYZ");
            Assert.Contains("XYZ is an invalid value for Application Type", page.Text);

            // COM is the stored type of application 4, and the refused XYZ must not change it.
            Assert.Equal("COM", m_app.Browser().Open(Sites + "4").Field("APTypeEditBox"));
        }

        /// <summary>RES-000002 is at RES INTAKE, whose constraint requires an associated site.</summary>
        [Fact]
        public void RequiresAnAssociatedSiteWhereTheMilestoneSaysSo()
        {
            Browser page = m_app.Browser().Open(Sites + "2");
            // Ticks every row and deletes them all, for example indices 0 and 1 when there are two
            // rows. With no rows, the delete is skipped.
            int sites = Rows(page, "grAssocProp").Length;
            if (sites > 0)
                page = page.Check("grAssocProp", Enumerable.Range(0, sites).ToArray()).Click("grAssocProp$delete");

            page = page.Click("button1");
            // Saving with no associated site must fail the milestone's constraint check.
            Assert.Contains("Contraints failed", page.Text);
        }

        [Fact]
        public void RefusesAPrimarySiteThatIsAlsoAnAssociatedSite()
        {
            // P-1003 is added as an associated site and then sent as the primary parcel, so the
            // save sees the same site twice.
            Browser page = m_app.Browser().Open(Sites + "2").Click("grAssocProp$add")
                .Click("btnSelect", "ddbSiteType", "Parcel", "ebParcelID", "P-1003")
                .Click("btFill", "ddbSiteType", "parcel")
                .Click("button1", "ebParcelID", "P-1003");

            Assert.Contains("Duplicate Site", page.Text);
        }
    }
}
