using System;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Use {
	public partial class UseApplicationViewer : Welririx.UI.Web.Controls.InfoViewerPage {

        private void Page_Load(object sender,EventArgs e)
		{
            // This entry is required for InfoViewerPages!
            //
            Applet = "Welririx.CDR.Use.UseApplicationViewerApplet";
        }

		/// <summary>
		/// Applet must be set before base.OnInit. It is assigned the same moniker again in
		/// InitializeComponent and Page_Load, so change all three together.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{

            // This entry is required for InfoViewerPages!
            //            
            Applet = "Welririx.CDR.Use.UseApplicationViewerApplet";

			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            // This entry is required for InfoViewerPages!
            //
            Applet = "Welririx.CDR.Use.UseApplicationViewerApplet";

			this.Load += new System.EventHandler(this.Page_Load);
		}

		protected void ebLocation_TextChanged(object sender, System.EventArgs e)
		{
		
		}
	}
}
