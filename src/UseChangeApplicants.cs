/*
 * Declares a page with an applicant-number edit box, an applicants grid, add, update and delete
 * menu commands and buttons; its setup sets the header title and ID and hooks an empty load
 * handler.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using Welririx.Carts.MiscClasses;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.HtmlControls;
using Welririx.Workflow;
using Welririx.Workflow.Controls;
using Welririx.Security;
using Welririx.Naming;


namespace Welririx.CDR.Use
{
	public class UseChangeApplicants : Page
    {
        protected EditBox ebApNumber;
        protected Grid gApplicants;
        protected Button button1;
        protected MenuCommand mcAddApplicant;
        protected MenuCommand mcUpdateApplicant;
        protected MenuCommand mcDeleteApplicant;
        protected Button button2;
        protected Button button3;
        protected NavigationBar nbUseChangeApplicants;
        protected GroupBox GroupBox3;

        /// <summary>
        /// Subscribed to Load in InitializeComponent; the empty body adds no load-time behavior.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {

        }

        protected override void OnInit(EventArgs e)
        {
            // Runs first, so the title, ID and Load subscription are already set when base.OnInit
            // executes.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.HeaderTitle = "Change Applicants";
            this.ID = "UseChangeApplicants";
            this.Load += new System.EventHandler(this.Page_Load);

        }
    }
}
