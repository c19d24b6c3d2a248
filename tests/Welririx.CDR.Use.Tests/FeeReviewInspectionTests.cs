/*
 * Starts the module's fee, payment, reversal, review, inspection, detail and bond applets through
 * Browser.Start or the viewer, and checks the text each one shows. LastPayment reads the highest
 * payment number from COM-000004's transaction list, which the fee tests need to name the payment
 * they just made and to reverse it. Several tests call page.Start without keeping its result and
 * then read page, so they rely on Start loading the new applet into that same Browser.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>The module's applets for fees, reviews and inspections, detail types and bonds, started
    /// through Start.axd with what the viewer, search and the after-save page pass them.</summary>
    public class FeeReviewInspectionTests : IClassFixture<WebApp>
    {
        private readonly WebApp m_app;

        public FeeReviewInspectionTests(WebApp app)
        {
            m_app = app;
        }

        /// <summary>The number of the last payment of COM-000004, as its fee transactions name it.</summary>
        private int LastPayment()
        {
            Browser page = m_app.Browser().Start("UseViewTransactionApplet", 4);
            // Takes the numeric maximum of every "Payment Payment n", so 12 beats 7 even though
            // "7" sorts after "12" as text. With no payment listed, Max throws an
            // InvalidOperationException.
            return Regex.Matches(page.Text, @"Payment Payment (\d+)").Cast<Match>().Max(m => int.Parse(m.Groups[1].Value));
        }

        [Fact]
        public void FeesAreAddedAndPaidAsOnePayment()
        {
            Browser page = m_app.Browser().Start("UseFeeCreateApplet", 4).Click("btnSave", "ddbFeeCode", "PERMIT", "ebAmount", "0");
            // A zero amount is refused before the real fees are added.
            Assert.Contains("The amount of a fee must be more than 0.", page.Text);
            page.Click("btnSave", "ddbFeeCode", "PERMIT", "ebAmount", "150");
            page.Start("UseFeeCreateApplet", 4).Click("btnSave", "ddbFeeCode", "PLANREV", "ebAmount", "75.50");

            page.Start("UseFeePayApplet", 4);
            // Both fees, 150 and 75.50, appear on the pay page, so a single Pay covers both.
            Assert.Contains("Permit fee 150 0 150 Plan review fee 75.50 0 75.50", page.Text);
            page.Click("btnPay", "ebComments", "Acme Ltd");

            page.Start("UseViewTransactionApplet", 4);
            // LastPayment runs before page.Text is read and opens its own Browser, so the check
            // names the payment just made, with its comment.
            Assert.Contains("Payment Payment " + LastPayment() + ": Acme Ltd -", page.Text);
            page.Start("UseFeePayApplet", 4).Click("btnPay");
            // A second Pay finds nothing left to pay, which shows the first payment took both
            // fees.
            Assert.Contains("The application has no unpaid fees.", page.Text);
        }

        /// <summary>A paid payment is reversed (its fees are unpaid again); one not in paid status is not.</summary>
        [Fact]
        public void OnlyAPaymentInPaidStatusIsReversed()
        {
            Browser page = m_app.Browser().Start("UseFeeCreateApplet", 4).Click("btnSave", "ddbFeeCode", "PERMIT", "ebAmount", "20");
            page.Start("UseFeePayApplet", 4).Click("btnPay");
            // The payment number is read right after paying, so it is the payment to reverse.
            int payment = LastPayment();

            page.Start("UseFeeReverseApplet", 4, payment).Click("btnReverse", "ebComments", "Cheque bounced");
            page.Start("UseViewTransactionApplet", 4);
            Assert.Contains("Reversal Payment " + payment + " reversed: Cheque bounced", page.Text);
            page.Start("UseFeePayApplet", 4);
            // After the reversal, the fee of 20 is owed again.
            Assert.Contains("Permit fee 20 0 20", page.Text);

            page.Start("UseFeeReverseApplet", 4, payment).Click("btnReverse", "ebComments", "Again");
            // The same payment, now reversed, is refused a second time.
            Assert.Contains("Only a payment in paid status can be reversed.", page.Text);
        }

        /// <summary>From the viewer's reviews and inspections tabs: created, then their results recorded.</summary>
        [Fact]
        public void ReviewsAndInspectionsAreCreatedAndTheirResultsRecorded()
        {
            Browser page = m_app.Viewer("COM-000004")
                .Click("tab_tpgReviews").Click("gReviews$add").Click("btnSave", "ddbReviewType", "ZONING", "ebReviewer", "Rita T18");
            // Row 0 of the reviews grid is ticked to record its result.
            page.Check("gReviews", 0).Click("lbRecordReviewResults").Click("btnSave", "ddbResult", "Failed", "hcComments", "Setback short");
            Assert.Contains("Zoning review Rita T18 Failed", page.Text);

            page.Click("tab_tpgInspections").Click("gInspections$add").Click("btnSave", "ebInspectionType", "FIRE");
            // FIRE is refused because it is not an inspection type of this application; GREASE is
            // then accepted.
            Assert.Contains("Inspection type FIRE is not an inspection type of application COM-000004.", page.Text);
            page.Click("btnSave", "ebInspectionType", "GREASE", "ebInspector", "Ivan T18");
            page.Check("gInspections", 0).Click("lbRecordInspectionResults").Click("btnSave", "ddbResult", "Passed");
            Assert.Contains("GREASE Ivan T18 Passed", page.Text);
        }

        [Fact]
        public void DetailTypesOfTheApplicationTypeAndBondsAreLookedUp()
        {
            // Only the detail types of application 2's type are listed, and Tenant details is not
            // among them.
            Browser page = m_app.Browser().Start("UseApplicationDetailsPopupApplet", 2, true);
            Assert.Contains("Building details Final inspection notes", page.Text);
            Assert.DoesNotContain("Tenant details", page.Text);

            // The bond search filters by number, so B-1001 must not be listed.
            page.Start("Welririx.CDR.BondLookupApplet", true, true).Click("btnSearch", "ebBondNumber", "B-1002");
            Assert.Contains("B-1002 Northern Bonding 25000", page.Text);
            Assert.DoesNotContain("B-1001", page.Text);
        }
    }
}
