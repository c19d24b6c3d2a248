/*
 * The page that the multi-approval applet opens through its PageUrl. It declares the edit boxes,
 * group box, comments control and navigation bar that its markup binds to. On every load,
 * postbacks included, it sets the header title to Approve Conditions. All data handling lives in
 * the applet.
 */
namespace Welririx.CDR.Use
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Query;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Summary description for UseConditionMultiApproval.
	/// </summary>
	public class UseConditionMultiApproval : Welririx.UI.Web.Controls.Page
	{
		#region Controls
		protected Welririx.UI.Web.Controls.EditBox ebConditionType;
		protected Welririx.UI.Web.Controls.EditBox ebApproval;
		protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox5;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments2;
		protected Welririx.UI.Web.Controls.EditBox ebApprovedBy;
		protected Welririx.UI.Web.Controls.NavigationBar NBUseConditions;
		#endregion

		#region UI Event Handlers
		private void Page_Load(object sender, System.EventArgs e)
		{
            // Sets the Header Title
            this.HeaderTitle = "Approve Conditions";
		}
		#endregion

		#region Override Overload Methods
		/// <summary>
		/// InitializeComponent attaches Page_Load before base.OnInit runs, so the title is set when
		/// Load fires.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		#endregion Override Overload Methods

		#region Other Codes

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion Other Codes
	}
}
