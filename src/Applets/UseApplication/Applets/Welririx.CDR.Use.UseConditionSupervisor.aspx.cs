namespace Welririx.CDR.Use {
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	
    /// <summary>
	///		Summary description for UseConditionSupervisor.
	/// </summary>
	public class UseConditionSupervisor : Welririx.UI.Web.Controls.Page {
		protected Welririx.UI.Web.Controls.GroupBox gbConditionSupervisor;
		protected Welririx.UI.Web.Controls.NavigationBar nbConditionSupervisor;
		protected Welririx.UI.Web.Controls.EditBox ebUserName;
		protected Welririx.UI.Web.Controls.EditBox ebPassword;
	
		/// <summary>
		/// Intentionally empty. The declared controls are bound from the page markup by their field
		/// names.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e) {
	 
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so Page_Load is attached before the
			// Load event can fire.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.ID = "UseConditionSupervisor";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
