using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Event;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.CDR;

namespace Welririx.CDR.Use 
{
	/// <summary>
	/// Summary description for UsePrimaryChkBillAcctChng.
	/// </summary>
	public class UsePrimaryChkBillAcctChng : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.Label lblPromptText;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// HeaderTitle is assigned inside InitializeComponent, so it is already set when the
			// base page's OnInit runs.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			base.HeaderTitle = "Change Associated Account";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
