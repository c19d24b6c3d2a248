using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>The viewer's dialogs, started through Start.axd as the viewer starts them: valuations,
    /// deposits, fee transactions, and a detail with its log.</summary>
    public class ViewerDialogTests : IClassFixture<WebApp>
    {
        private readonly WebApp m_app;

        public ViewerDialogTests(WebApp app)
        {
            m_app = app;
        }

        /// <summary>RES-000003 has no valuations: a valuation of 1000 sq ft of R-3, V-B, STD (125.50 a
        /// sq ft) comes to 125500; one of 200 sq ft on hillside (x 1.15) to 28865; the application's
        /// valuation is their sum.</summary>
        [Fact]
        public void ValuationsAddUpToTheApplicationsValuation()
        {
            // Key 3 is RES-000003. Row 0 of the use group lookup is R-3.
            Browser page = m_app.Browser().Start("UseValuationApplet", 1, 3, "Add").Click("EBUseGroup$popup");
            page.Check("gdSearch", 0).Click("btnSelect");
            Assert.Equal("R-3", page.Field("EBUseGroup"));
            // With V-B and STD, 1000 sq ft at 125.50 gives 1000 × 125.50 = 125500.
            page.Click("btnSave", "EBUseArea", "1000", "ebDescription", "House");

            page = m_app.Browser().Start("UseValuationApplet", 1, 3, "Add");
            // Opening the dialog again shows the sum of the saved valuations.
            Assert.Contains("Application valuation: 125500.0", page.Text);
            // On hillside, 200 × 125.50 = 25100, and × 1.15 = 28865. The total is 125500 + 28865 =
            // 154365.
            page.Click("btnSave", "EBUseGroup", "R-3", "EBConstructionType", "V-B", "EBModifier", "HILL", "EBUseArea", "200");

            page = m_app.Browser().Start("UseValuationApplet", 1, 3, "Add");
            Assert.Contains("Application valuation: 154365.0", page.Text);
        }

        [Fact]
        public void DepositsAndFeeTransactionsOfAnApplication()
        {
            Browser page = m_app.Browser().Start("UseViewDepositsApplet", 4);
            // The deposit of 500 with 120 used leaves 500 - 120 = 380.
            Assert.Contains("Plan check deposit 2024-03-01 500 120 380", page.Text);

            page.Start("UseFeeCreateApplet", 3).Click("btnSave", "ddbFeeCode", "PERMIT", "ebAmount", "42");
            page.Start("UseViewTransactionApplet", 3);
            // The trailing space keeps 42 from matching the start of a larger amount such as 420.
            Assert.Contains("Fee Permit fee 42 ", page.Text);
        }

        /// <summary>A change of a detail's value and of its comments each writes a row to its log with
        /// what it was and is; a save that changes nothing writes none.</summary>
        [Fact]
        public void ChangesOfADetailAreWrittenToItsLog()
        {
            Browser page = m_app.Browser().Start("UseApplicationViewerDetailApplet", 60);
            Assert.Contains("RES-000002 Detail Building details", page.Text);
            page.Click("btSaveOnNav", "ebValue", "Crawl space").Click("tpViewerDetail$tab_tbComment");
            page.Click("btnSaveClose", "hcComments", "After the soil report");

            // A save with no change must add no log row.
            page = m_app.Browser().Start("UseApplicationViewerDetailApplet", 60).Click("btSaveOnNav");

            page = m_app.Browser().Start("UseApplicationDetailLogApplet", 60);
            Assert.Contains("Value changed from 'Slab on grade' to 'Crawl space'", page.Text);
            Assert.Contains("Comments changed from '' to 'After the soil report'", page.Text);
            // Exactly two rows: one for the value and one for the comments.
            Assert.Equal(2, Regex.Matches(page.Text, "changed from").Count);
        }

        /// <summary>From the viewer's inspections tab: RES-000002's fire inspections get a schedule, which is then
        /// changed; pool inspections have no schedule set up.</summary>
        [Fact]
        public void PeriodicInspectionSchedulesAreAddedWhereSetUpAndChanged()
        {
            Browser page = m_app.Viewer("RES-000002").Click("tab_tpgInspections").Click("gInspectionSchedules$add")
                .Click("btnSave", "ebInspectionType", "POOL", "ebStartingDate", "2027-01-04", "ebRecurrenceDays", "30");
            // POOL has no schedule set up, so the dialog stays open with the message.
            Assert.Contains("No Periodic Inspection Schedule defined for this inspection type", page.Text);

            // The same dialog is saved again with FIRE.
            Assert.Contains("FIRE 2027-01-04 30 2027-01-04", page.Click("btnSave", "ebInspectionType", "FIRE").Text);
            // Changing the schedule updates only the recurrence days; the dates stay 2027-01-04.
            page.Check("gInspectionSchedules", 0).Click("gInspectionSchedules$change").Click("btnSave", "ebRecurrenceDays", "14");
            Assert.Contains("FIRE 2027-01-04 14 2027-01-04", page.Text);
        }

        /// <summary>From the viewer's bonds tab: bond B-1002, picked in the Bond box's lookup, is added to COM-000004's
        /// bonds as a row of the grid, is listed when the viewer opens again, and is removed.</summary>
        [Fact]
        public void ABondPickedInTheLookupIsAddedAndRemoved()
        {
            // The bond is picked through the Bond box's lookup and then added as a grid row with
            // the grid's add.
            m_app.Viewer("COM-000004").Click("tab_tpgBonds").Click("ebBond$popup").Click("btnSearch", "ebBondNumber", "B-1002")
                .Check("gdSearch", 0).Click("btnSelect").Click("grBonds$add");

            // A fresh viewer shows the bond was stored, not only shown on the page.
            Browser page = m_app.Viewer("COM-000004").Click("tab_tpgBonds");
            Assert.Contains("Bonds Bond Amount B-1002 25000", page.Text);
            Assert.DoesNotContain("B-1002", page.Check("grBonds", 0).Click("grBonds$delete").Text);
            // A fresh viewer again shows the removal was stored.
            Assert.DoesNotContain("B-1002", m_app.Viewer("COM-000004").Click("tab_tpgBonds").Text);
        }
    }
}
