using System;
using System.Web;
using System.Web.UI.WebControls;

using Welririx.Common;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	/// <summary>
	///		Summary description for UseChangeMultiStatusMilestone.
	/// </summary>
	public class UseChangeMultiStatusMilestone : Welririx.UI.Web.Controls.Page
	{
        /// <summary>
        /// Status and milestone change page. Fields, including the five ddiState items, bind to the
        /// markup controls with the same ID.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar nbChangeStateStatus;
        protected Welririx.UI.Web.Controls.EditBox ebApNumber;
        protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
        protected Welririx.UI.Web.Controls.HTMLComments HTMLStatusLogComments;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
        protected Welririx.UI.Web.Controls.DropDownItem ddiStateOpen;
        protected Welririx.UI.Web.Controls.DropDownItem ddiStateClosed;
        protected Welririx.UI.Web.Controls.DropDownItem ddiStateVoid;
        protected Welririx.UI.Web.Controls.DropDownItem ddiStateDeleted;
        protected Welririx.UI.Web.Controls.DropDownItem ddiStateStopWork;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.EditBox ebApplicationState;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox2;

		/// <summary>
		/// Empty. InitializeComponent sets the header title and fixes the page ID to
		/// "ChangeStateStatus", the same name the nbChangeStateStatus navigation bar carries.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.HeaderTitle = "Change Application Status/ Milestone";
			this.ID = "ChangeStateStatus";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
