namespace Welririx.CDR.Use {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>
	///		Summary description for UseConditionTypePopup.
	/// </summary>
	public abstract class UseConditionTypePopup :  System.Web.UI.UserControl {

		private void Page_Load(object sender, System.EventArgs e) {
	 
		}



		#region Web Form Designer generated code
		/// <summary>
		/// Raises the Init event.
		/// </summary>
		/// <param name="e">That contains the event data. </param>
		/// <remarks>Initialize the page and create the child controls.</remarks>
		protected override void OnInit(EventArgs e) {
			// Page_Load is attached before base.OnInit. The control holds no logic of its own and
			// serves as the popup's markup host.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent() {
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
    }
}
