using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.Use
{
	/// <summary>
	/// Summary description for UseViewDeposits.
	/// </summary>
	public class  UseViewDeposits : Page
	{
        protected Welririx.UI.Web.Controls.NavigationBar NBUseViewDeposits;

		#region Page Load Event

		private void Page_Load(object sender, System.EventArgs e)
		{
            // The header uses the use application applet's name; InitializeComponent also sets it.
            HeaderTitle = "UseApplicationApplet";
		}

		#endregion

		#region OnInit

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The handler is wired before base.OnInit raises Init.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            HeaderTitle = "UseApplicationApplet";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	

	} // End Class: UseViewDeposits
} // End Namespace: Welririx.CDR.Use
