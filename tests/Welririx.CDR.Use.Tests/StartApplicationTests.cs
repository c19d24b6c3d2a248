/*
 * Drives the start-application page through its tabs, its boxes and the applicant dialog, then
 * saves and reads the new number from the page that follows. StartAndSave builds one complete RES
 * application for the tests that need a saved one, and Number extracts the number from the
 * lbNumber input in the HTML. A failed save is recognised because the page is still
 * StartUseApplication.aspx and a message appears, sometimes beside the offending box. Every
 * successful save adds an application to the data the class fixture shares, so numbers are checked
 * by pattern rather than by value.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>Starting a new Use application from the start page (its sites, applicants through the
    /// applicant dialog, job description), the checks its save rests on, and a new application with
    /// the same information.</summary>
    public class StartApplicationTests : IClassFixture<WebApp>
    {
        private readonly WebApp m_app;

        public StartApplicationTests(WebApp app)
        {
            m_app = app;
        }

        private Browser Start()
        {
            return m_app.Browser().Open("Default.aspx").Follow("New Use application");
        }

        /// <summary>Adds an applicant through the applicant dialog.</summary>
        private static Browser AddApplicant(Browser page, params string[] values)
        {
            // The add button of the applicant grid opens the dialog, and button1 there saves the
            // typed values; some callers ignore the returned page and go on using their own.
            return page.Click("gUseApplicantGrid$add").Click("button1", values);
        }

        /// <summary>RES at 12 Elm Street, Ann Archer (primary) and Bob Builder of Acme Electric, new work, two plans: saved.</summary>
        private Browser StartAndSave()
        {
            // The type and the address are set while switching to the applicants tab, so both
            // applicants are then added on that tab.
            Browser page = Start().Click("tab_tpgApplApplicants", "APTypeEditBox", "RES", "ebHouseNumber", "12", "ebStreetName", "Elm Street", "ebCity", "Springfield");
            // Ann Archer is marked primary; Bob Builder is added without the box ticked, so no
            // replacement prompt appears for him.
            AddApplicant(page, "ebFirstName", "Ann", "ebLastName", "Archer", "ebPhone", "555-0101", "PrimaryApplCheckBox", "on");
            AddApplicant(page, "ddbApplicantType", "Professional", "ebFirstName", "Bob", "ebLastName", "Builder", "ebOrganization", "Acme Electric");
            return page.Click("tab_tpgApplJobDescription").Click("btnSave", "WorkTypeEditBox", "NEW", "OccupancyTypeEditBox", "R3",
                "APNameEditBox", "Archer deck", "PriorityEditBox", "HIGH", "NoOfPlanEditBox", "2", "HTMLDescOfWork", "Rear deck.");
        }

        private static string Number(Browser page)
        {
            // Group 1 is the value attribute of the input named lbNumber, which must come after
            // the name in the tag; with no match the result is the empty string, which the
            // ^RES-[0-9]{6}$ checks reject.
            return Regex.Match(page.Html, "name=\"lbNumber\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;
        }

        [Fact]
        public void ShowsTheProceduresOfTheChosenTypeAndComesBack()
        {
            // btnStartInfo shows the procedures for RES, and closing them must return with the
            // type still set.
            Browser page = Start().Click("tab_tpgApplApplicants", "APTypeEditBox", "RES").Click("btnStartInfo");
            Assert.Contains("Check the site plan, then route the application to zoning review.", page.Text);
            Assert.Equal("RES", page.Click("btnClose").Field("APTypeEditBox"));
        }

        /// <summary>Parcel P-1003 changed to P-1002 (whose owner is filled in), an associated property, a
        /// contractor as the primary applicant and an agent: saved, and the viewer shows them.</summary>
        [Fact]
        public void SavesTheApplicationAndShowsItsNumber()
        {
            // Each site step is its own click on the Sites tab, so P-1003 is entered first and
            // then replaced by P-1002, whose owner the viewer must later list; "Green" must not
            // appear there.
            Browser page = Start().Click("tab_tpgApplSites", "APTypeEditBox", "RES").Click("tab_tpgApplSites", "ddbSiteType", "parcel")
                .Click("tab_tpgApplSites", "ebParcelID", "P-1003").Click("tab_tpgApplSites", "ebParcelID", "P-1002")
                .Click("grAssocProp$add").Click("btnSelect", "ddbSiteType", "Property", "ebPropertyID", "PR-5002").Click("tab_tpgApplApplicants");
            // The extra button1 confirms Cody Cole as primary, as in the replacement test below,
            // so the parcel's owner shows No in the viewer.
            AddApplicant(page, "ddbApplicantType", "Professional", "ebFirstName", "Cody", "ebLastName", "Cole", "PrimaryApplCheckBox", "on").Click("button1");
            AddApplicant(page, "ddbApplicantType", "Other", "ebFirstName", "Andy", "ebLastName", "Agent", "ebCapacityType", "AGENT");
            page.Click("tab_tpgApplJobDescription").Click("btnSave", "WorkTypeEditBox", "NEW", "OccupancyTypeEditBox", "R3", "NoOfPlanEditBox", "1");

            // Success is detected by the after-save page name in the HTML, and the number is then
            // checked by its pattern.
            Assert.Contains("UseApplicationAfterSave.aspx", page.Html);
            string number = Number(page);
            Assert.Matches("^RES-[0-9]{6}$", number);
            Browser viewer = m_app.Viewer(number);
            // Each applicant row ends with Yes or No for primary, and only Cole Cody may read Yes;
            // the owner row carries no capacity while the agent's carries AGENT.
            Assert.Contains("Jones Mary Owner No Agent Andy Other AGENT No Cole Cody Professional Yes", viewer.Click("tab_tpgApplicants").Text);
            Assert.DoesNotContain("Green", viewer.Text);
            Assert.Contains("PR-5002", viewer.Click("tab_tpgSites").Text);
        }

        /// <summary>The lookup of the stored applications: number, type, name, work type, status, milestone, site, first applicant.</summary>
        internal static Browser Applications(WebApp app)
        {
            // Opens the lookup applet directly through Start.axd, using its full type name and the
            // argument True, without passing through the start page.
            return app.Browser().Open("Start.axd?applet=Welririx.CDR.Use.UseApplicationsPopupApplet&arg=True");
        }

        [Fact]
        public void NewApplicationWithTheSameInformationIsFilledFromTheSavedOne()
        {
            Browser page = StartAndSave();
            string number = Number(page);

            // The link copies the type, address, applicants and job description into a new form;
            // saving it must produce a number different from the first one.
            page.Click("lbNewAppSameInfo");
            Assert.Equal("RES", page.Field("APTypeEditBox"));
            Assert.Equal("Elm Street", page.Field("ebStreetName"));
            page.Click("tab_tpgApplApplicants");
            // Applicant rows read primary, type, name: Ann Archer, who was added without a type,
            // shows as Owner and keeps Yes.
            Assert.Contains("Yes Owner Ann Archer", page.Text);
            Assert.Contains("No Professional Bob Builder Acme Electric", page.Text);
            page.Click("tab_tpgApplJobDescription");
            Assert.Equal("NEW", page.Field("WorkTypeEditBox"));
            Assert.Equal("Archer deck", page.Field("APNameEditBox"));
            Assert.Equal("2", page.Field("NoOfPlanEditBox"));

            page.Click("btnSave");
            Assert.Matches("^RES-[0-9]{6}$", Number(page));
            Assert.NotEqual(number, Number(page));
        }

        [Fact]
        public void NewApplicationStartsAnEmptyOne()
        {
            // lbNewApp must open a blank form, with the creation title shown and the type box
            // empty.
            Browser page = StartAndSave().Click("lbNewApp");

            Assert.Contains("Create Use Application", page.Text);
            Assert.Equal("", page.Field("APTypeEditBox"));
        }

        /// <summary>
        /// Each row leaves one code missing or unknown after the valid ones; box names the field
        /// whose inline message is checked.
        /// </summary>
        [Theory]
        [InlineData("", "", "", "APTypeEditBox", "Required Field")]
        [InlineData("RES", "BAD", "", "WorkTypeEditBox", "Invalid Work Type")]
        [InlineData("RES", "NEW", "B", "OccupancyTypeEditBox", "Invalid Occupancy Type")]
        public void RefusesAMissingOrUnknownCodeBesideItsBox(string type, string work, string occupancy, string box, string message)
        {
            Browser page = Start().Click("tab_tpgApplJobDescription", "APTypeEditBox", type)
                .Click("btnSave", "WorkTypeEditBox", work, "OccupancyTypeEditBox", occupancy, "NoOfPlanEditBox", "1");

            Assert.Contains("StartUseApplication.aspx", page.Html);
            // For WorkTypeEditBox this matches id="WorkTypeEditBox" or an id ending in
            // _WorkTypeEditBox, then text on the same line with no type="text" in it, then
            // wx-validation">Invalid Work Type<. The lookahead keeps the message from being
            // matched beside the next text box instead.
            Assert.Matches("id=\"(?:[^\"]*_)?" + box + "\"(?:(?!type=\"text\").)*wx-validation\">" + message + "<", page.Html);
        }

        /// <summary>An expired project keeps its own message; a project with only a parcel fills the parcel's linked sites.</summary>
        [Theory]
        [InlineData("PRJ-2020-0001", "Project number Expired Project Application Site type")]
        [InlineData("PRJ-2024-0002", "Linked Sites Type Street Parcel address Associated Sites")]
        public void AProjectNumberIsCheckedAndBringsTheProjectsSite(string number, string shown)
        {
            // Only ebProjNumber changes between the rows, and the text checked shows which of the
            // two outcomes the page produced.
            Browser page = Start().Click("tab_tpgApplSites", "APTypeEditBox", "RES", "ebProjNumber", number);

            Assert.Contains(shown, page.Text);
        }

        [Fact]
        public void UnknownApplicationTypeIsNotSaved()
        {
            // An unknown type is sent straight to btnSave, and the page must stay on
            // StartUseApplication.aspx with a form-wide message.
            Browser page = Start().Click("btnSave", "APTypeEditBox", "XYZ", "ebStreetName", "Elm Street");

            Assert.Contains("The application has no valid application type.", page.Text);
            Assert.Contains("StartUseApplication.aspx", page.Html);
        }

        [Fact]
        public void PlansAreRequiredWhereTheTypeHasThatConstraint()
        {
            // With zero plans, RES opens the error list naming the plans constraint, and closing
            // it keeps the form; COM with the same zero saves and gets a COM number, so the
            // constraint belongs to the type.
            Browser page = Start().Click("tab_tpgApplJobDescription", "APTypeEditBox", "RES", "ebStreetName", "Elm Street")
                .Click("btnSave", "NoOfPlanEditBox", "0");

            Assert.Contains("Use Application Errors", page.Text);
            Assert.Contains("Constraint Number of Plans is required", page.Text);
            page.Click("btnClose");
            Assert.Equal("RES", page.Field("APTypeEditBox"));

            page = Start().Click("tab_tpgApplJobDescription", "APTypeEditBox", "COM", "ebStreetName", "Elm Street")
                .Click("btnSave", "NoOfPlanEditBox", "0");
            Assert.Matches("^COM-[0-9]{6}$", Number(page));
        }

        /// <summary>
        /// button1 confirms the replacement, so Archer shows No and a single Cole row shows Yes;
        /// btnNo refuses it and Archer stays primary.
        /// </summary>
        [Theory]
        [InlineData("button1", "No Owner Ann Archer", "Yes Owner Carl Cole")]
        [InlineData("btnNo", "Yes Owner Ann Archer", null)]
        public void ASecondPrimaryApplicantReplacesTheFirstOnlyWhenConfirmed(string answer, string archer, string cole)
        {
            Browser page = Start().Click("tab_tpgApplApplicants", "APTypeEditBox", "RES");
            AddApplicant(page, "ebFirstName", "Ann", "ebLastName", "Archer", "PrimaryApplCheckBox", "on");
            AddApplicant(page, "ebFirstName", "Carl", "ebLastName", "Cole", "PrimaryApplCheckBox", "on");
            Assert.Contains("This action will replace the primary applicant", page.Text);

            page.Click(answer);
            if (cole == null)
                page.Click("button2"); // No: back on the applicant's dialog, which is then cancelled
            Assert.Contains(archer, page.Text);
            // When the replacement is refused the dialog is cancelled, so Cole must not appear at
            // all; when it is confirmed, "Yes Owner Carl Cole" must occur exactly once.
            if (cole == null)
                Assert.DoesNotContain("Cole", page.Text);
            else
                Assert.Single(Regex.Matches(page.Text, cole));
        }
    }
}
