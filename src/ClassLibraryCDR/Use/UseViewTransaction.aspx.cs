using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.Use
{
	/// <summary>
	/// Summary description for UseViewTransaction.
	/// </summary>
	public class  UseViewTransaction : Page
	{
        protected Welririx.UI.Web.Controls.NavigationBar nbBldgWorkBenchEdit;
        /// <summary>
        /// LoadTransactionsGrid fills a control named gFeeTransactions. It runs only with the CDR
        /// Billing license, and PageUrl picks this page only without that license.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gFeeTransactions;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

		#region Page Load Event

		/// <summary>
		/// Unlike the other use pages, no HeaderTitle is set here.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	

	} // End Class: UseViewTransaction
} // End Namespace: Welririx.CDR.Use
