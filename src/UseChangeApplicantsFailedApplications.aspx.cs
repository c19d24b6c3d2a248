using System;
using System.Web;
using System.Web.UI.WebControls;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Common;
using Welririx.CDR.Common;

namespace Welririx.CDR.Use
{
	/// <summary>
	///		Summary description for UseChangeApplicantsFailedApplications.
	/// </summary>
	public class UseChangeApplicantsFailedApplications : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Change Applicants page. Field names must match control IDs in the markup.
		/// InitializeComponent fixes the page ID to "BldgChangeApplicants", so anything that
		/// addresses the page or its controls by ID depends on that value.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebApNumber;
		protected Welririx.UI.Web.Controls.Grid gApplicants;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddApplicant;
		protected Welririx.UI.Web.Controls.MenuCommand mcUpdateApplicant;
		protected Welririx.UI.Web.Controls.MenuCommand mcDeleteApplicant;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.NavigationBar nbBldgChangeApplicants;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox3;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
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
			this.ID = "BldgChangeApplicants";
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
