using System;

using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.CDR;
using Welririx.Core.Client;
using Welririx.Core.Data;
using Welririx.CDR.Use;


namespace Welririx.CDR.Use{
/// <summary>
/// Summary description for StartUseApplication.
/// </summary>
public class StartUseApplication : Welririx.UI.Web.Controls.Page
{
	private void Page_Load(object sender, System.EventArgs e)
	{
	}

	#region Web Form Designer generated code
	/// <summary>
	/// InitializeComponent sets HeaderTitle and attaches Load before base.OnInit raises Init, so
	/// the title is in place for every later stage.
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
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{    
        HeaderTitle = "Create Use Application";
		this.Load += new System.EventHandler(this.Page_Load);
    }
	#endregion
}
}
