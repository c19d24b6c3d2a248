/*
 * Checks the settings pages of two batch tasks that keep their configuration as XML in
 * ebTaskConfig. SaveWithLookup covers the successful path for both tasks: it opens the inspection
 * type lookup with the given values, checks that FIRE is listed and GREASE is not for RES, picks
 * POOL and saves. The tests look for single XML elements in the saved text, and the first one also
 * reopens the task from that XML. The theory checks that a refused save leaves ebTaskConfig empty.
 */
using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>Settings of the batch tasks "periodic inspections" and "prepare periodic
    /// inspections", from the start page, with the inspection type picked through the lookup.</summary>
    public class PeriodicInspectionTaskTests : IClassFixture<WebApp>
    {
        private readonly WebApp m_app;

        public PeriodicInspectionTaskTests(WebApp app)
        {
            m_app = app;
        }

        /// <summary>Opens the task, looks up the inspection types of RES, picks POOL and saves.</summary>
        private Browser SaveWithLookup(string task, params string[] values)
        {
            // The field values are sent with the click that opens the lookup, so APTypeEditBox
            // already holds RES when the list of inspection types is built.
            Browser page = m_app.Browser().Open("Default.aspx").Follow(task).Click("ebInspType$popup", values);
            Assert.Contains("FIRE Fire safety", page.Text);
            Assert.DoesNotContain("GREASE", page.Text);

            // Row 1 of the lookup must be POOL, as the following assertion on ebInspType shows.
            page.Click("btnSelect", "gdSearch", "1");
            Assert.Equal("POOL", page.Field("ebInspType"));
            return page.Click("btnSave");
        }

        [Fact]
        public void PeriodicInspectionsSavesTheTypePickedInTheLookup()
        {
            Browser page = SaveWithLookup("Periodic inspections", "APTypeEditBox", "RES", "ebNumOfDays", "30", "ebNumOfRec", "20");

            // The XML is kept as plain text and passed back through btnReopen below.
            string xml = page.Field("ebTaskConfig");
            Assert.Contains("<InspectionType>POOL</InspectionType>", xml);
            Assert.Contains("<nNumOfDays>30</nNumOfDays>", xml);

            // A fresh page on the same task receives only the XML, so matching fields show that
            // the settings round-trip through it.
            page = m_app.Browser().Open("Default.aspx").Follow("Periodic inspections").Click("btnReopen", "ebTaskConfig", xml);
            Assert.Equal("RES", page.Field("APTypeEditBox"));
            Assert.Equal("POOL", page.Field("ebInspType"));
            Assert.Equal("30", page.Field("ebNumOfDays"));
        }

        [Fact]
        public void PreparePeriodicInspectionsSavesTheTypePickedInTheLookup()
        {
            Browser page = SaveWithLookup("Prepare periodic inspections", "APTypeEditBox", "RES", "ebNumOfRec", "5");

            string xml = page.Field("ebTaskConfig");
            Assert.Contains("<PreparePeriodicUseBatchConfig", xml);
            Assert.Contains("<InspectionType>POOL</InspectionType>", xml);
            Assert.Contains("<nNumOfRecsToCommit>5</nNumOfRecsToCommit>", xml);
        }

        /// <summary>
        /// An inspection type that belongs to another application type, and an unknown application
        /// type, are each refused on both tasks; the empty ebTaskConfig shows that nothing was
        /// saved.
        /// </summary>
        [Theory]
        [InlineData("Periodic inspections", "RES", "GREASE", "The Inspection Type is not valid for the Application Type.")]
        [InlineData("Periodic inspections", "XYZ", "", "Invalid Application Type.")]
        [InlineData("Prepare periodic inspections", "RES", "GREASE", "The Inspection Type is not valid for the Application Type.")]
        [InlineData("Prepare periodic inspections", "XYZ", "", "Invalid Application Type.")]
        public void RefusesAnInspectionTypeOfAnotherTypeAndAnUnknownType(string task, string type, string inspection, string message)
        {
            Browser page = m_app.Browser().Open("Default.aspx").Follow(task)
                .Click("btnSave", "APTypeEditBox", type, "ebInspType", inspection, "ebNumOfRec", "5");

            Assert.Contains(message, page.Text);
            Assert.Equal("", page.Field("ebTaskConfig"));
        }
    }
}
