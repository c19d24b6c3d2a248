using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.Common;
using Welririx.Core;
using Welririx.Core.BatchProcessing.Helpers;
using Welririx.Core.BatchProcessing;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
	/// <summary>
	///		Summary description for ProcessNextStateControl.
	/// </summary>
	public class ProcessNextStateControl : System.Web.UI.UserControl
	{
		/// <summary>
		/// Markup for the next-state batch settings. ProcessNextStateControlApplet reads and writes
		/// these controls by the IDs ebApplType, ebWorkType, ebPriority and ebNumOfRec, so these
		/// IDs must not change on their own.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebApplType;
		protected Welririx.UI.Web.Controls.EditBox ebWorkType;
		protected Welririx.UI.Web.Controls.EditBox ebPriority;
		protected Welririx.UI.Web.Controls.EditBox ebNumOfRec;
		protected Welririx.UI.Web.Controls.Label Label1;
		protected Welririx.UI.Web.Controls.Label lbRecordTitle;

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
            this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
