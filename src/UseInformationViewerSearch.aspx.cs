using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;

using Welririx.Core;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


using Welririx.CDR;

namespace Welririx.CDR.Use 
{
	/// <summary>
	/// Summary description for UseInformationViewerSearch.
	/// </summary>
	public class UseInformationViewerSearch : InfoViewerPage
	{
		/// <summary>
		/// These fields are matched by ID to controls declared in the markup, so renaming one
		/// without the markup leaves it null.
		/// </summary>
		protected Welririx.UI.Web.Controls.Label lblAddress;
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer2;
		protected Welririx.UI.Web.Controls.UserControlContainer uccInformationSwap;
		protected Welririx.UI.Web.Controls.NavigationBar NBApplicationInformationViewer;
		protected Welririx.UI.Web.Controls.GroupBox GBSearch;
		protected Welririx.UI.Web.Controls.EditBox EBApplicationNumber;
		protected Welririx.UI.Web.Controls.EditBox EBApplicationName;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit raises Init, so the Load handler is
			// attached before the page reaches its Load stage.
			base.OnInit(e);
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
