using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.CDR;

namespace Welririx.CDR.Use 
{
	/// <summary>
	///		Summary description for UseInformationViewerSwap.
	/// </summary>
	public class UseInformationViewerSwap : System.Web.UI.UserControl
	{
		/// <summary>
		/// These fields are matched by ID to controls declared in the markup, so renaming one
		/// without the markup leaves it null.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebApplicationType;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
		protected Welririx.UI.Web.Controls.Button btnSOP;
		protected Welririx.UI.Web.Controls.TabPane tpApplInfo;
		protected Welririx.UI.Web.Controls.MapDrawer mdAddressGIS;
		protected Welririx.UI.Web.Controls.TabPage tpgApplCDR;
		protected Welririx.UI.Web.Controls.EditBox ebPrimaryAppl;
		protected Welririx.UI.Web.Controls.EditBox ebPrimaryApplLastName;
		protected Welririx.UI.Web.Controls.GroupBox GBInformation;

		private void Page_Load(object sender, System.EventArgs e)
		{

		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so Page_Load is attached to Load before base.OnInit
			// raises the control's Init event.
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
	}
}
