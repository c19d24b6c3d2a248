using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Summary description for UseApplicationDetailLog.
	/// </summary>
	public class UseApplicationDetailLog : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Nothing happens on load. The grid and edit box are filled from the markup bindings.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
		}

		#region Web Form Designer generated code
        protected Welririx.UI.Web.Controls.EditBox ebDescription;
        protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        /// <summary>
        /// The name must match the grid's ID in the markup for the field to bind.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gDetailsLog;

		/// <summary>
		/// InitializeComponent runs first so the Load handler is attached before base init.
		/// </summary>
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
