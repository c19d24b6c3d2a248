namespace Welririx.CDR.Use
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web;


	/// <summary>
	/// Use Application Status
	/// </summary>
	public class UseCheckApplicationStatus : Welririx.UI.Web.Controls.Page
	{
		#region Web Controls

		/// <summary>
		/// Controls of the application status check page; field names must match the control IDs
		/// declared in its markup.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbUseCheckApplStatus;
		protected Welririx.UI.Web.Controls.EditBox ebAPNo;
		protected Welririx.UI.Web.Controls.EditBox ebApplicationType;
		protected Welririx.UI.Web.Controls.EditBox ebApplTypeDesc;
		protected Welririx.UI.Web.Controls.GridColumn gcTitle;
		protected Welririx.UI.Web.Controls.GridColumn gcItemDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcItemStatus;
		protected Welririx.UI.Web.Controls.Grid gApplStatus;
		protected Welririx.UI.Web.Controls.GridColumn gcType;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.EditBox ebStatus;
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;
		protected Welririx.UI.Web.Controls.CheckBox cbShowAll;
		protected Welririx.UI.Web.Controls.GridColumn gcStatus;
		protected Welririx.UI.Web.Controls.GroupBox gbStatus;
		protected Welririx.UI.Web.Controls.Button btRefresh;
		protected Welririx.UI.Web.Controls.GroupBox gbApInfo;

		#endregion

		/// <summary>
		/// No page-level load logic; data is supplied from elsewhere.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Server initiated event, create the init .
		/// </summary>
		/// <param name="e">Event.</param>
		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so the Load handler is attached before the base page
			// initialises.
			base.OnInit (e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
