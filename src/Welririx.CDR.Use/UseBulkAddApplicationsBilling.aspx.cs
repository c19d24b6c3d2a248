/*
 * Same shape as the non-billing bulk-add control: a user control holding the grid
 * gdUseApplication, with an empty Page_Load wired to the Load event in OnInit and no behaviour of
 * its own.
 */
namespace Welririx.CDR.Use
{
	#region Using Directives

	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Query;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;

	#endregion

	/// <summary>
	/// Summary description for UseBulkAddApplicationsBilling.
	/// </summary>
	public class UseBulkAddApplicationsBilling : System.Web.UI.UserControl
	{
		#region Controls

		protected Welririx.UI.Web.Controls.Grid gdUseApplication;
		#endregion Controls

		#region UI Event Handlers
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion

		#region Override Overload Methods
		/// <summary>
		/// Handlers are attached through InitializeComponent before base.OnInit runs, so Page_Load
		/// is registered by the time Load fires.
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
