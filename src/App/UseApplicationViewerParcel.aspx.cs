using System;

namespace Welririx.CDR.Use {
	public partial class UseApplicationViewerParcel : Welririx.UI.Web.Controls.InfoViewerPage {
		#region UI Initialization

		private void Page_Load(object sender,EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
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
            Applet = "Welririx.CDR.Use.UseApplicationViewerApplet";
            HasHeader = false;
            this.ebOccupancyType.TextChanged += new System.EventHandler(this.ebOccupancyType_TextChanged);
            this.ebParcelID.TextChanged += new EventHandler(this.EditBox1_TextChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

        private void ebOccupancyType_TextChanged(object sender, EventArgs e)
        {
        }

        private void EditBox1_TextChanged(object sender, System.EventArgs e)
        {
        
        }
	}
}
