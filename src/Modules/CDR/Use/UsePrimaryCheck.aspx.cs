using System;
using System.ComponentModel;
using Welririx.UI.Web.Controls;
using System.Web.UI.WebControls;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// This is the code-behind class for the UsePrimaryCheck page.
    /// 
	/// File Description: Page files are part of the Applet/Page architecture.  Pages
	/// serve to glue appropriate visual components together in order to render
	/// something meaningful to the user.  The layout of components on the page is
	/// defined by an ASPX file as well as this code-behind file.
	/// </summary>

	public class UsePrimaryCheck : Welririx.UI.Web.Controls.Page
	{

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the title and Load handler are in
			// place before the base class raises Init.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			HeaderTitle = "Primary Applicant Confirmation";
            this.Load += new System.EventHandler(this.Page_Load);


		}
        #endregion

        /// <summary>
        /// These fields are bound by control ID from the ASPX file, so each name must match a
        /// control ID there.
        /// </summary>
        protected System.Web.UI.WebControls.Label Label1;
    protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
    private void Page_Load(object sender, System.EventArgs e)
    {
    }

    protected Welririx.UI.Web.Controls.Button button1;
        protected NavigationBar NavigationBar1;
}
}
