using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Use
{
  /// <summary>
  /// Code-behind for the professional licenses grid page.
  /// </summary>
  public class UseContractorLicenseGridEdit : Welririx.UI.Web.Controls.Page
  {
    protected Welririx.UI.Web.Controls.NavigationBar NBUseContractorLicenseGridEdit;
    protected Welririx.UI.Web.Controls.Grid GDUseContractorLicenseGridEdit0;
    protected Welririx.UI.Web.Controls.EditBox ebApNumber;
    protected Welririx.UI.Web.Controls.GridColumn GDColLicenseCheck;
	
    private void Page_Load(object sender, System.EventArgs e)
    {
      // Load runs after Init, so this title replaces the one set in InitializeComponent.
      this.HeaderTitle = "Professional Licenses"; 
    }

    #region Web Form Designer generated code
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
      this.HeaderTitle = "UseApplicationApplet";
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion
  }
}
