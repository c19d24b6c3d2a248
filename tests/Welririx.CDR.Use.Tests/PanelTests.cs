/*
 * Opens pages linked from Default.aspx and checks what they display, using Shown for a box's
 * displayed value and Text for the page's words. MapBrowser is the common entry into the permit
 * panel, where ebKey, ebAction and the button pressed decide which application is found. The
 * applicant-panel test and the fees test follow their own links from the start page or the viewer.
 */
using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>The module's panels on other screens, from the start page: the permit panel of the map
    /// browser, the AP-info panel of the address screen, and the viewer's fees tab.</summary>
    public class PanelTests : IClassFixture<WebApp>
    {
        private readonly WebApp m_app;

        public PanelTests(WebApp app)
        {
            m_app = app;
        }

        private Browser MapBrowser()
        {
            // Follows the start page link by its text, so every permit panel test depends on that
            // exact link label.
            return m_app.Browser().Open("Default.aspx").Follow("Map browser: permit panel");
        }

        [Fact]
        public void PermitPanelShowsTheApplicationAndOpensTheViewer()
        {
            // Key 4 with action 1 gives COM-000004, while the theory below gives RES-000003 for
            // the same key with action 0, so the action decides how the key is read.
            Browser page = MapBrowser().Click("btnShow", "ebKey", "4", "ebAction", "1");
            Assert.Equal("COM-000004", page.Shown("ebAPNo"));
            Assert.Contains("Type COM - Commercial use Primary applicant Bob Builder", page.Text);

            page = page.Click("lbUseApplViewer");
            Assert.Contains("Application COM-000004 Status: ", page.Text);
            // Closing the viewer must return to the map browser page it was opened from.
            Assert.Contains("Map browser", page.Click("btnClose").Text);
        }

        [Theory]
        [InlineData("btnShow", "4", "0", "RES-000003")]
        [InlineData("btnShowText", "2", "1", "RES-000002")]
        public void PermitPanelTakesAnApplicationOrApplicantKeyAsNumberOrText(string button, string key, string action, string number)
        {
            Browser page = MapBrowser().Click(button, "ebKey", key, "ebAction", action);

            Assert.Equal(number, page.Shown("ebAPNo"));
        }

        [Fact]
        public void PermitPanelRefusesAKeyOfAnotherKind()
        {
            // btnShowDecimal sends the key as a kind the panel does not accept, so only the type
            // message appears and no permit panel is shown.
            Browser page = MapBrowser().Click("btnShowDecimal", "ebKey", "4", "ebAction", "1");

            Assert.Contains("Check the key's type.", page.Text);
            Assert.DoesNotContain("Use permit", page.Text);
        }

        [Fact]
        public void APInfoPanelListsTheApplicationsAtAnAddress()
        {
            Browser page = m_app.Browser().Open("Default.aspx").Follow("Address information: Use applications panel").Click("btnShow", "ebAddressKey", "4");

            Assert.Contains("Use applications Application number Type Status Milestone COM-000004 COM", page.Text);
            // The prefix RES-00000 covers every number from RES-000000 to RES-000009, so no
            // residential application in that range may be listed for address 4.
            Assert.DoesNotContain("RES-00000", page.Text);
        }

        [Fact]
        public void FeesTabShowsTheFeesAndThePayments()
        {
            Browser page = m_app.Viewer("COM-000030").Click("tab_tpgFees");
            Assert.Equal("400", page.Shown("ebUnpaidFees"));
            // Each fee row reads name, date, amount, paid and due: the plan review fee of 250 is
            // fully paid and the permit fee of 400 is unpaid, which is the 400 shown in
            // ebUnpaidFees.
            Assert.Contains("Plan review fee 2024-04-02 250 250 0 Permit fee 2024-04-02 400 0 400", page.Text);

            Assert.Contains("Payments Payment Date Status Amount 30 2024-04-03 Paid 250", page.Click("labelReviewAllPayments").Text);
            Assert.Contains("Only a payment awaiting confirmation can be voided.", page.Click("labelVoidLastPaymentLink").Text);
            // The zoom on the first transactions row lists the fee and the payment together, with
            // the 250 payment entered as -250.
            Assert.Contains("2024-04-02 Fee Permit fee 400 2024-04-03 Payment Payment 30 -250", page.Click("gTransactionsOf$zoom_gcTransactionsOf_0").Text);
        }
    }
}
