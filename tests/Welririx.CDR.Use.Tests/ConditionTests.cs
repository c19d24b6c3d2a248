using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>Conditions of an application: the conditions grid with the condition page behind its
    /// Add and Change, and approving several conditions at once with a supervisor's approval. Until
    /// the viewer's conditions tab holds the grid, a stand-in window holds it for RES-000003, and the
    /// approval is started as the viewer starts it (Start.axd with the condition keys). The fence
    /// conditions 4 and 5 of RES-000003 need a supervisor's approval.</summary>
    public class ConditionTests : IClassFixture<WebApp>
    {
        private readonly WebApp m_app;

        public ConditionTests(WebApp app)
        {
            m_app = app;
        }

        private Browser ConditionsOfRes3()
        {
            return m_app.Browser().Open("Start.axd?applet=Welririx.UI.Web.ContainedAppletHostApplet&arg=Welririx.CDR.Use.UseConditionGridApplet&arg=3");
        }

        /// <summary>The index of the grid's row that shows the text.</summary>
        private static int RowOf(Browser page, string text)
        {
            return int.Parse(Regex.Match(page.Html, "value=\"(\\d+)\"[^>]*/></td>((?!</tr>).)*" + text).Groups[1].Value);
        }

        [Fact]
        public void AddsChangesAndDeletesAConditionOfATypeOfTheApplicationType()
        {
            Browser page = ConditionsOfRes3().Click("gConditions$add").Click("btSave", "ebConditionType", "PARKING", "hcComments", "Pool fence");
            Assert.Contains("Condition Type is not defined for the specified Application Type", page.Text);

            page.Click("btSave", "ebConditionType", "FENCE");
            Assert.Contains("FENCE Pool fence Clerk", page.Text);

            page.Check("gConditions", RowOf(page, "Pool fence")).Click("gConditions$change").Click("btSave", "ebApproval", "ZZZ");
            Assert.Contains("ZZZ is an invalid value for Approval Code", page.Text);
            page.Click("btSave", "ebApproval", "WAIVED");
            Assert.Contains("FENCE Pool fence WAIVED Clerk", page.Text);

            page.Check("gConditions", RowOf(page, "Pool fence")).Click("gConditions$delete");
            Assert.DoesNotContain("Pool fence", page.Text);
            Assert.DoesNotContain("Pool fence", ConditionsOfRes3().Text);
        }

        [Fact]
        public void ApprovesSeveralConditionsAtOnceWithASupervisor()
        {
            Browser page = StatusTests.Start(m_app, "UseConditionMultiApprovalApplet", "4,5", 3).Click("btSave", "ebApproval", "MET");
            page.Click("btOK", "ebUserName", "super", "ebPassword", "super").Click("btClose");

            page = ConditionsOfRes3();
            Assert.Contains("Fence height at most 6 ft MET Super", page.Text);
            Assert.Contains("Gate opens inward MET Super", page.Text);
            Assert.Contains("SETBACK Front setback survey Clerk", page.Text);
        }

        [Fact]
        public void SupervisorApprovalRefusesAnEmptyNameANonSupervisorAndAWrongPassword()
        {
            Browser page = StatusTests.Start(m_app, "UseConditionMultiApprovalApplet", "4,5", 3).Click("btSave", "ebApproval", "WAIVED");

            Assert.Contains("Supervisor user name is required", page.Click("btOK").Text);
            Assert.Contains("This user name does not belong to a supervisor", page.Click("btOK", "ebUserName", "staff", "ebPassword", "staff").Text);
            Assert.Contains("Invalid Password", page.Click("btOK", "ebUserName", "super", "ebPassword", "wrong").Text);
            Assert.DoesNotContain("WAIVED", ConditionsOfRes3().Text);
        }
    }
}
