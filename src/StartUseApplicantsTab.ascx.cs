/*
 * Code-behind for a user control that declares navigation buttons, an applicant group with a type
 * drop-down and date boxes, a nested container and a wide applicant grid. Its only logic is in
 * Page_Load, attached in InitializeComponent. When bDisable is "1" the owner-name label is hidden.
 * For any other value the label shows the OwnerName query parameter, HTML-encoded.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	/// <summary>
	///		Summary description for StartUseApplicantsTab.
	/// </summary>
    public class StartUseApplicantsTab : System.Web.UI.UserControl
    {
		/// <summary>
		/// Navigation bar and two buttons. No handlers are attached to them in this class.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button NavButtonPrev;
		protected Welririx.UI.Web.Controls.Button btSummary;
		protected Welririx.UI.Web.Controls.GroupBox gbApplicants;
		/// <summary>
		/// The only standard ASP.NET label here. Page_Load is the only code that touches it,
		/// setting Visible and Text.
		/// </summary>
		protected System.Web.UI.WebControls.Label TextOwnerName;
		/// <summary>
		/// Drop-down whose three items are declared right after it.
		/// </summary>
		protected Welririx.UI.Web.Controls.DropDownBox ddbApplicantType;
		protected Welririx.UI.Web.Controls.DropDownItem ddiPropertyOwner;
		protected Welririx.UI.Web.Controls.DropDownItem ddiContractor;
		protected Welririx.UI.Web.Controls.DropDownItem ddiOtherContact;
		protected Welririx.UI.Web.Controls.EditBox ebCapacityType;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		/// <summary>
		/// Container for a nested user control. Nothing in this class chooses its content.
		/// </summary>
		protected Welririx.UI.Web.Controls.UserControlContainer uccPrimaryApplicant;
		/// <summary>
		/// Grid with 27 columns, ColAPLKey through ColContactKey. None of them is used in this
		/// class.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gUseApplicantGrid;
		protected Welririx.UI.Web.Controls.GridColumn ColAPLKey;
		protected Welririx.UI.Web.Controls.GridColumn ColPrimary;
		protected Welririx.UI.Web.Controls.GridColumn ColApplicantType;
		protected Welririx.UI.Web.Controls.GridColumn ColCapacity;
		protected Welririx.UI.Web.Controls.GridColumn ColContact;
		protected Welririx.UI.Web.Controls.GridColumn ColFirstName;
		protected Welririx.UI.Web.Controls.GridColumn ColLastName;
		protected Welririx.UI.Web.Controls.GridColumn ColMI;
		protected Welririx.UI.Web.Controls.GridColumn ColCompany;
		protected Welririx.UI.Web.Controls.GridColumn ColPosition;
		protected Welririx.UI.Web.Controls.GridColumn ColForeign;
		protected Welririx.UI.Web.Controls.GridColumn ColDayPhone;
		protected Welririx.UI.Web.Controls.GridColumn ColEvePhone;
		protected Welririx.UI.Web.Controls.GridColumn ColFax;
		protected Welririx.UI.Web.Controls.GridColumn ColPager;
		protected Welririx.UI.Web.Controls.GridColumn ColPIN;
		protected Welririx.UI.Web.Controls.GridColumn ColEmail;
		protected Welririx.UI.Web.Controls.GridColumn ColMobile;
		protected Welririx.UI.Web.Controls.GridColumn ColAddress;
		protected Welririx.UI.Web.Controls.GridColumn ColAddress2;
		protected Welririx.UI.Web.Controls.GridColumn ColCity;
		protected Welririx.UI.Web.Controls.GridColumn ColState;
		protected Welririx.UI.Web.Controls.GridColumn ColZIP;
		protected Welririx.UI.Web.Controls.GridColumn ColContractor;
		protected Welririx.UI.Web.Controls.GridColumn ColEffective;
		protected Welririx.UI.Web.Controls.GridColumn ColExpire;
		protected Welririx.UI.Web.Controls.GridColumn ColContactKey;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Put user code to initialize the page here
            string bDisable = Request.QueryString.Get("bDisable");
            // QueryString.Get returns null for a parameter that is absent.
            string ownerName = Request.QueryString.Get("OwnerName");

            // Only the exact string "1" hides the label. "true", "0" or a missing parameter all
            // show it. The early return leaves Text as it was.
            if (bDisable == "1")
            {
                TextOwnerName.Visible = false;
                return;
            }
            TextOwnerName.Visible = true;
            // Encoding makes markup in the parameter display as text. For example,
            // ?OwnerName=%3Cb%3E arrives decoded as <b> and is rendered as &lt;b&gt;.
            TextOwnerName.Text = HttpUtility.HtmlEncode(ownerName);
        }

		/// <summary>
		/// InitializeComponent runs before base.OnInit so Page_Load is attached before the Load
		/// event.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
