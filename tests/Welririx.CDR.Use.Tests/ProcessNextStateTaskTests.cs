/*
 * Saves the process next state task's settings, checks elements of the XML left in ebTaskConfig,
 * and opens the task again from that XML to check that the boxes come back. OpenTask starts each
 * case fresh from the start page's link.
 */
using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>Settings of the batch task "process next state", from the start page.</summary>
    public class ProcessNextStateTaskTests : IClassFixture<WebApp>
    {
        private readonly WebApp m_app;

        public ProcessNextStateTaskTests(WebApp app)
        {
            m_app = app;
        }

        private Browser OpenTask()
        {
            return m_app.Browser().Open("Default.aspx").Follow("Process next state");
        }

        [Fact]
        public void SavesTheSettingsAsXmlAndReopensThem()
        {
            // ebWorkType is left empty and the save still succeeds, unlike the unknown code BAD in
            // the theory below.
            Browser page = OpenTask().Click("btnSave", "ebApplType", "RES", "ebWorkType", "", "ebPriority", "HIGH", "ebNumOfRec", "50");

            Assert.Contains("The task settings are saved.", page.Text);
            string xml = page.Field("ebTaskConfig");
            Assert.Contains("<ApplicationType>RES</ApplicationType>", xml);
            Assert.Contains("<Priority>HIGH</Priority>", xml);
            Assert.Contains("<nNumOfRecsToCommit>50</nNumOfRecsToCommit>", xml);

            // Reopening with nothing but the XML must restore the type, the priority and the
            // record count.
            page = OpenTask().Click("btnReopen", "ebTaskConfig", xml);
            Assert.Equal("RES", page.Field("ebApplType"));
            Assert.Equal("HIGH", page.Field("ebPriority"));
            Assert.Equal("50", page.Field("ebNumOfRec"));
        }

        /// <summary>
        /// Each row makes exactly one code unknown, and any codes before it are valid, so the
        /// message names just that field. The first row shows that an empty work type and an empty
        /// priority are not what gets refused.
        /// </summary>
        [Theory]
        [InlineData("XYZ", "", "", "Invalid Application Type.")]
        [InlineData("RES", "BAD", "", "Invalid Work Type.")]
        [InlineData("RES", "NEW", "LOW", "Invalid Priority.")]
        public void RefusesAnUnknownCodeAndSavesNothing(string type, string work, string priority, string message)
        {
            Browser page = OpenTask().Click("btnSave", "ebApplType", type, "ebWorkType", work, "ebPriority", priority, "ebNumOfRec", "10");

            Assert.Contains(message, page.Text);
            Assert.Equal("", page.Field("ebTaskConfig"));
        }
    }
}
