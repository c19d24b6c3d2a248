using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>Group add from the after-save page of a new application: one application per site
    /// entered, with what the options copy from the saved one, and the checks before it creates them.</summary>
    public class GroupAddTests : IClassFixture<WebApp>
    {
        private readonly WebApp m_app;

        public GroupAddTests(WebApp app)
        {
            m_app = app;
        }

        /// <summary>Saves a RES application named as given at 5 Birch Street (with the parcel as associated site, if one is
        /// given) with Ann Archer as primary applicant, and opens Group Add.</summary>
        private Browser OpenGroupAdd(string name, string associatedParcel = null)
        {
            // The primary site, the applicant and the name are set before the save, because Group
            // Add is offered from the after-save page.
            Browser page = m_app.Browser().Open("Default.aspx").Follow("New Use application")
                .Click("tab_tpgApplSites", "APTypeEditBox", "RES", "ebHouseNumber", "5", "ebStreetName", "Birch Street");
            // With null, no associated site is added.
            if (associatedParcel != null)
                page.Click("grAssocProp$add").Click("btnSelect", "ddbSiteType", "Parcel", "ebParcelID", associatedParcel);
            page.Click("tab_tpgApplApplicants");
            page.Click("gUseApplicantGrid$add").Click("button1", "ebFirstName", "Ann", "ebLastName", "Archer", "PrimaryApplCheckBox", "on");
            return page.Click("tab_tpgApplJobDescription").Click("btnSave", "WorkTypeEditBox", "NEW", "APNameEditBox", name, "NoOfPlanEditBox", "2")
                .Click("lbGroupAdd");
        }

        private static Browser AddSites(Browser page, string street, int count)
        {
            // House numbers run from 1 to count. For example, 2 on Group Lane gives "1 Group Lane"
            // and "2 Group Lane".
            for (int i = 1; i <= count; i++)
                page.Click("grAddressProperties$add").Click("btnSelect", "ebHouseNumber", i.ToString(), "ebStreetName", street);
            return page;
        }

        /// <summary>The stored applications at the street, as the lookup lists them.</summary>
        private string[] ApplicationsAt(string street)
        {
            return Regex.Matches(StartApplicationTests.Applications(m_app).Html, "<tr>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>()
                .Select(m => Regex.Replace(Regex.Replace(m.Groups[1].Value, "<[^>]+>", " "), @"\s+", " ").Trim())
                .Where(row => (row + " ").Contains(" " + street + " ")).ToArray();
        }

        /// <summary>Two addresses and a parcel, the data, applicants and associated sites copied: each application at its own
        /// site with the copied work type, applicant and associated site, each listed on the after-save page and opened from it.</summary>
        [Fact]
        public void CreatesOneApplicationPerSiteAsTheGroup()
        {
            Browser page = AddSites(OpenGroupAdd("Birch shed", "P-1003"), "Group Lane", 2)
                .Click("grAddressProperties$add").Click("btnSelect", "ddbSiteType", "Parcel", "ebParcelID", "P-1001")
                .Click("btnCreate", "cbApData", "on", "cbApplicants", "on", "cbAssociated", "on", "cbDetails", "on", "cbCreateAsGroup", "on", "ebApGroupName", "North");

            Assert.Contains("Successfully created 3 RES application(s).", page.Text);
            Assert.Contains("UseApplicationAfterSave.aspx", page.Html);
            // The first row is taken to be the saved application, which has the same name. The
            // rest are the created ones.
            string[] created = ApplicationsAt("Birch shed").Skip(1).ToArray();
            Assert.Equal(3, created.Length);
            string[] sites = { "1 Group Lane", "2 Group Lane", "P-1001" };
            for (int i = 0; i < 3; i++)
            {
                // The sites come in the order entered, and the copied applicant ends each row.
                Assert.Matches("Birch shed NEW .* " + sites[i] + " Archer$", created[i]);
                page.Click("gdApplication$zoom_gcApProdKey_" + i);
                // Zoom i opens the i-th created application, whose key is the first word of its
                // row.
                Assert.Contains("Application " + created[i].Split(' ')[0] + " ", page.Text);
                // The associated parcel of the saved application is copied into each one.
                Assert.Contains("P-1003", page.Click("tab_tpgSites").Text);
                page.Click("btnClose");
            }
        }

        [Fact]
        public void CopiesThePrimarySiteButNeitherDataNorApplicantsUnlessChosen()
        {
            OpenGroupAdd("Birch fence").Click("btnCreate", "ddbSite", "CopyPrimarySite", "ebNumberToCreate", "2");

            // no name, work type or applicant: "RES-000040 RES OPEN INTAKE 5 Birch Street"
            Assert.Equal(2, ApplicationsAt("Birch Street").Count(a => a.EndsWith(" RES OPEN INTAKE 5 Birch Street")));
        }

        [Fact]
        public void NeedsASiteOrANumber()
        {
            Browser page = OpenGroupAdd("Birch wall").Click("btnCreate", "ddbSite", "CopyPrimarySite");

            // Nothing is created, and the page stays on Group Add.
            Assert.Contains("Enter at least one site, or a number of applications to create.", page.Text);
            Assert.Contains("UseBulkAdd.aspx", page.Html);
        }

        [Theory]
        [InlineData("XYZ", "", "APTypeEditBox", "Invalid Application Type", "Type Lane")]
        [InlineData("RES", "South", "ebApGroupName", "Invalid Application Group Name", "Group Name Lane")]
        public void RefusesAnUnknownTypeOrGroup(string type, string group, string box, string message, string street)
        {
            // Each case uses its own street, so the empty check sees only that case.
            Browser page = AddSites(OpenGroupAdd("Birch gate"), street, 1)
                .Click("btnCreate", "APTypeEditBox", type, "cbCreateAsGroup", "on", "ebApGroupName", group);

            // The message must be in the validation element of the named box, before the next text
            // input, so a message beside another box does not pass. The id may carry a prefix, as
            // in "x_APTypeEditBox".
            Assert.Matches("id=\"(?:[^\"]*_)?" + box + "\"(?:(?!type=\"text\").)*wx-validation\">" + message + "<", page.Html);
            Assert.Empty(ApplicationsAt(street));
        }
    }
}
