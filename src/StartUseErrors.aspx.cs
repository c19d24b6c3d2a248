using System;
using System.Web;
using System.Web.UI.WebControls;
using Welririx.UI.Web.Controls;
using Welririx.Common;


namespace Welririx.CDR.Use
{
	/// <summary>
	///		Summary description for StartUseErrors.
	/// </summary>
	public class StartUseErrors : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Modal page opened by StartUseErrorsApplet. The applet finds gdErrors by its decorated
		/// name and fills only colError and colDescription, so those IDs must stay as they are.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbUseForm;
		protected Welririx.UI.Web.Controls.GroupBox gbSummary;
		protected Welririx.UI.Web.Controls.Button btnSpacer;
		protected Welririx.UI.Web.Controls.Button btnClose;
		protected Welririx.UI.Web.Controls.Grid gdErrors;
		protected Welririx.UI.Web.Controls.GridColumn colKey;
		protected Welririx.UI.Web.Controls.GridColumn colError;
		protected Welririx.UI.Web.Controls.GridColumn colDescription;
		protected Welririx.UI.Web.Controls.GridColumn colTab;
	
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
            this.HeaderTitle = "Use Application Errors";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
