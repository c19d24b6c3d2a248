using System;
using System.Web;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.Common;

namespace Welririx.CDR.Use
{
	/// <summary>
	///		Summary description for UseChangeMultiApplicant.
	/// </summary>
	public class UseChangeMultiApplicant : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Applicant change page. Fields bind to the markup controls with the same ID.
		/// </summary>
		protected Welririx.UI.Web.Controls.DropDownBox ddbApplicantType;
		protected Welririx.UI.Web.Controls.EditBox ebCapacityType;
		protected Welririx.UI.Web.Controls.CheckBox PrimaryApplCheckBox;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.UserControlContainer uccApplicantSwap;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.HTMLComments PropOwnerEditComments;
		protected Welririx.UI.Web.Controls.GroupBox gbOtherApplicantComments;
		protected Welririx.UI.Web.Controls.DropDownBox ddbChangeType;
		protected Welririx.UI.Web.Controls.NavigationBar NBBldgChangeMultiApplicant;

		/// <summary>
		/// HeaderTitle is also set in InitializeComponent. This assignment runs later and wins, so
		/// change both together to rename the page header.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
            HeaderTitle = "Change Applicants";
		}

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
            this.HeaderTitle = "Change Applicants";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
