/*
 * Sets up a page that shows or hides an owner-name label based on the query string. OnInit calls
 * InitializeComponent, which attaches Page_Load and a comment TextChanged handler and sets the
 * header title. Page_Load then reads bDisable and OwnerName and either hides TextOwnerName or
 * shows it with the HTML-encoded owner name. The protected fields hold controls declared in the
 * page markup.
 */
namespace Welririx.CDR.Use
{
	using System;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web;
    using Welririx.CDR.Applicant;

	/// <summary>
	///		Use Web Page for Editing an AppApplicant.
    ///		Format:		Standard
    ///		Purpose:	Edit an Use Application AppApplicant. 
	///</summary>
	public class UseApplicantEdit : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// This runs on every request, postbacks included, because it does not check IsPostBack, so
		/// the label is reset from the query string each time.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
            // Get returns null when the key is absent, which fails the comparison with "1", so a
            // missing flag leaves the label shown.
            string strDisable = Request.QueryString.Get("bDisable");
            string strValue = Request.QueryString.Get("OwnerName");
            // Only the exact string "1" hides the label; values such as "true" or "0" leave it
            // visible.
            if (strDisable == "1")
            {
                TextOwnerName.Visible = false;
            }
            else 
            {
                TextOwnerName.Visible = true;
                // Encoding makes characters such as < and & display as literal text instead of
                // being read as markup.
                TextOwnerName.Text   = System.Web.HttpUtility.HtmlEncode(strValue);
            }
		}
		
		#region Web Form Designer generated code
        protected internal Welririx.UI.Web.Controls.GridColumn ColPrimary;
        protected internal Welririx.UI.Web.Controls.GridColumn ColCapacity;
        protected internal Welririx.UI.Web.Controls.GridColumn ColOther;
        protected internal Welririx.UI.Web.Controls.GridColumn ColContact;
        protected internal Welririx.UI.Web.Controls.GridColumn ColEffective;
        protected internal Welririx.UI.Web.Controls.GridColumn ColExpire;
        
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected internal Welririx.UI.Web.Controls.Button button2;
        protected internal Welririx.UI.Web.Controls.Button button3;
        protected internal Welririx.UI.Web.Controls.Button button4;
        protected internal Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected internal Welririx.UI.Web.Controls.GridColumn gridColumn2;
        protected internal Welririx.UI.Web.Controls.GridColumn gridColumn3;
        protected internal Welririx.UI.Web.Controls.GridColumn gridColumn4;
        protected internal Welririx.UI.Web.Controls.GridColumn gridColumn5;
        protected Welririx.UI.Web.Controls.DropDownItem ddiContact;
        protected Welririx.UI.Web.Controls.DropDownItem ddiContractor;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.HTMLComments PropOwnerEditComments;
        protected Welririx.UI.Web.Controls.GroupBox gbOtherApplicantComments;
        protected Welririx.UI.Web.Controls.DropDownItem ddiSubcontractor;
        /// <summary>
        /// TextOwnerName is the only control that this class reads or sets in code.
        /// </summary>
        protected System.Web.UI.WebControls.Label TextOwnerName;
        protected Welririx.UI.Web.Controls.DropDownBox ddbApplicantType;
        protected Welririx.UI.Web.Controls.EditBox ebCapacityType;
        protected Welririx.UI.Web.Controls.CheckBox PrimaryApplCheckBox;
        protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
        protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
        protected Welririx.UI.Web.Controls.UserControlContainer uccApplicantSwap;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.DropDownItem ddiOtherContact;
        
		/// <summary>
		/// InitializeComponent runs first so its handlers and HeaderTitle are in place before
		/// base.OnInit raises Init; without that call Page_Load would never be attached.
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
			this.PropOwnerEditComments.TextChanged += new System.EventHandler(this.PropOwnerEditComments_TextChanged);
			this.HeaderTitle = "Use Application Applicant";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		
		#endregion

		private void PropOwnerEditComments_TextChanged(object sender, System.EventArgs e)
		{
		}
	}
}
