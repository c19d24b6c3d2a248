using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;

using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.GridView;
using Welririx.Applet.Help;
using Welririx.Core.SaveResults;
using Welririx.CDR.Search;
using Welririx.CDRCommon.Communication;
using Welririx.CDRCommon.NewBusinessRules;


namespace Welririx.CDR.Use
{
	/// <summary>
	/// Summary description for UseChangeAPInfo.
	/// </summary>
	public class UseChangeAPInfo : Page
	{
		/// <summary>
		/// ASP.NET fills these protected fields from the page markup controls with matching IDs.
		/// Renaming a field without changing its markup ID leaves it null at run time.
		/// </summary>
		protected NavigationBar nbUseApplicationEdit;
		protected EditBox WorkTypeEditBox;
		protected EditBox OccupancyTypeEditBox;
		protected EditBox SquareFtEditBox;
		protected EditBox APNameEditBox;
		protected EditBox PriorityEditBox;
		protected EditBox NoOfPlanEditBox;
		protected EditBox NoOfPgEditBox;
		protected EditBox DeclaredValEditBox;
		protected EditBox ProjectNoEditBox;
		protected GroupBox GroupBox1;
		protected HTMLComments  HTMLDescOfWork;
		protected GroupBox GroupBox2;
		protected EditBox ebExpires;
		protected EditBox ebTempCOODttm;
		protected EditBox ebApNumber;
		protected Button button1;
		protected Button button2;
		protected EditBox ebCalculatedVal;
		protected AttachmentsCtl acUseAttachment;
		protected EditBox ebActualValuation;
	    protected GroupBox GroupBox3;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so the title is set and Page_Load is attached before
			// base.OnInit raises Init to other handlers.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.HeaderTitle = "Change Application Information";
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
