using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Summary description for UseApplicationAfterSave.
	/// </summary>
	public class UseApplicationAfterSave : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Nothing happens on load. The controls below are set up from the page markup.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
		}

		#region Web Form Designer generated code
        /// <summary>
        /// Each field binds to the control with the same ID in the markup, so names must match.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.TextTemplate TextTemplate1;
        protected Welririx.UI.Web.Controls.TextTemplate TextTemplate2;
        protected Welririx.UI.Web.Controls.TextTemplate Texttemplate3;
        protected Welririx.UI.Web.Controls.TextTemplate Texttemplate4;
        protected Welririx.UI.Web.Controls.Button btCheckStatus;
        protected Welririx.UI.Web.Controls.TextTemplate ttTitle;
        protected Welririx.UI.Web.Controls.Button btnStartInfo;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		/// <summary>
		/// Handlers are attached before base.OnInit so Load is wired in time.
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
