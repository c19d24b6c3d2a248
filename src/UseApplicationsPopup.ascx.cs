using System;

using Welririx.UI.Web.WebControls;
using Welririx.Core.Business;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.CDR.CDRParameter;
using Welririx.UI.Web.Controls;
using Welririx.CDR.SecurityUser;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Summary description for UseApplicationsPopup.
	/// </summary>
	public abstract class UseApplicationsPopup : System.Web.UI.UserControl
	{
		/// <summary>
		/// Nothing happens on load. The popup's content comes from its markup.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// Sets the control ID and wires Load before base init runs.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ID = "UseApplicationsPopup";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
