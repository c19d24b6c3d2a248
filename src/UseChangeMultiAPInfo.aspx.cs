/*
 * Code-behind for a page that declares a navigation bar, edit boxes, group boxes, a rich comments
 * field, an attachments control and two buttons. Its only logic is in InitializeComponent, which
 * sets the header title and attaches the empty Page_Load.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.Common;
using Welririx.CDR.Common;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Summary description for UseChangeMultiAPInfo.
	/// </summary>
	public class UseChangeMultiAPInfo : Welririx.UI.Web.Controls.Page
	{
        protected Welririx.UI.Web.Controls.NavigationBar nbUseApplicationEdit;
        /// <summary>
        /// These edit boxes, through ProjectNoEditBox, are declared but never read or set in this
        /// class.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox WorkTypeEditBox;
        protected Welririx.UI.Web.Controls.EditBox OccupancyTypeEditBox;
        protected Welririx.UI.Web.Controls.EditBox SquareFtEditBox;
        protected Welririx.UI.Web.Controls.EditBox APNameEditBox;
        protected Welririx.UI.Web.Controls.EditBox PriorityEditBox;
        protected Welririx.UI.Web.Controls.EditBox NoOfPlanEditBox;
        protected Welririx.UI.Web.Controls.EditBox NoOfPgEditBox;
        protected Welririx.UI.Web.Controls.EditBox DeclaredValEditBox;
        protected Welririx.UI.Web.Controls.EditBox ProjectNoEditBox;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        /// <summary>
        /// Rich-text comments control. Like the attachments control below, it gets no setup here.
        /// </summary>
        protected Welririx.UI.Web.Controls.HTMLComments HTMLDescOfWork;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
        protected Welririx.UI.Web.Controls.EditBox ebExpires;
        protected Welririx.UI.Web.Controls.EditBox ebTempCOODttm;
        protected Welririx.UI.Web.Controls.EditBox ebApNumber;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        /// <summary>
        /// Two more valuation edit boxes, ebCalculatedVal here and ebActualValuation below. Neither
        /// is populated in this class.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebCalculatedVal;
        protected Welririx.UI.Web.Controls.AttachmentsCtl acUseAttachment;
        protected Welririx.UI.Web.Controls.EditBox ebActualValuation;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox3;

		/// <summary>
		/// Empty handler. It runs only because InitializeComponent attaches it.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		/// <summary>
		/// InitializeComponent sets the title and attaches the handler before base.OnInit runs.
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
            this.HeaderTitle = "Change Application Information";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
