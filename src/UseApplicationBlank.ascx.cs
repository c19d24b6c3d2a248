using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.BatchProcessing;

namespace Welririx.CDR.Use
{
	/// <summary>
	///		Summary description for UseApplicationBlank.
	/// </summary>
	public class UseApplicationBlank : System.Web.UI.UserControl
	{
		/// <summary>
		/// Empty placeholder control. InitializeComponent turns view state off, so nothing in this
		/// control survives a postback through view state.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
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
            this.EnableViewState = false;
            this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
