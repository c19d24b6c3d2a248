using Welririx.Core;
using Welririx.UI.Web.Controls;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.Core.Data;
using System.ComponentModel;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Relationship editor page driven by the same viewer applet as the project editor. Each field
    /// must match a control ID in the markup.
    /// </summary>
    public class UseApplViewerRelationShipEditor : Welririx.UI.Web.Controls.Page
	{
		#region Controls
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.EditBox ebAppNo;
        protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		#endregion

        #region Event handlers

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
            // Assigned before InitializeComponent and base.OnInit, so the applet name is already
            // in place when the base page initialises.
            this.Applet = "Welririx.CDR.Use.UseApplicationViewerApplet";
            // 
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
            base.OnInit(e);
		}

		/// <summary>
		///Required method for Designer support - do not modify
		///the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.Applet = "Welririx.CDR.Use.UseApplicationViewerApplet";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
