using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	/// <summary>
	///		Summary description for UseApplicationViewerScheduleEdit.
	/// </summary>
    public class UseApplicationViewerScheduleEdit : Page
	{
		protected NavigationBar NavigationBar1;
		protected EditBox ebEffective;
		protected EditBox ebExpire;
		protected EditBox ebAssignTo;
		protected CheckBox cbAutoAssign;
		protected CheckBox cbHold;
		protected UserControlContainer UserControlContainer1;
		protected GroupBox gbRecurrence;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit so the Load handler is attached before the
        /// page raises Load.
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

        /// <summary>
        /// ebInspectionType is the control the schedule applet finds, enables and fills by its id,
        /// so its id must stay the same.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupBox gbComments;
        protected Welririx.UI.Web.Controls.HTMLComments htmlComments;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.EditBox ebInspectionType;
    }
}
