/*
 * Code-behind for a user control made of edit boxes, group boxes, a comments area and a status
 * grid. ASP.NET binds each of these by name from the markup to a protected field. The Page_Load
 * handler does nothing; OnInit attaches it through InitializeComponent before the base
 * initialisation runs.
 */
namespace Welririx.CDR.Use
{
  using System;
  using System.Web;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;

  using Welririx.Core;
  using Welririx.UI.Web.Events;
  using Welririx.UI.Web.Controls;
  using Welririx.CDR.Applet;


  public class UsePermitBrowserInfo : System.Web.UI.UserControl
  {
    protected Welririx.UI.Web.Controls.EditBox ebState;
    protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
    protected Welririx.UI.Web.Controls.GroupBox gbProcStatus;
    protected Welririx.UI.Web.Controls.EditBox ebProcessed;
    protected Welririx.UI.Web.Controls.EditBox ebIssuedDate;
    protected Welririx.UI.Web.Controls.EditBox ebFinalDttm;
    protected Welririx.UI.Web.Controls.EditBox ebTempCOODttm;
    protected Welririx.UI.Web.Controls.EditBox ebCOODttm;
    protected Welririx.UI.Web.Controls.EditBox ebExpireDttm;
    protected Welririx.UI.Web.Controls.GroupBox gbStatusDates;
    protected Welririx.UI.Web.Controls.EditBox ebAPNo;
    protected Welririx.UI.Web.Controls.HTMLComments hcComments;
    protected Welririx.UI.Web.Controls.Grid gStatus;

    private void Page_Load(object sender, System.EventArgs e)
    {
    }

    #region Web Form Designer generated code

    override protected void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is required by the ASP.NET Web Form Designer.
      //
      InitializeComponent();
      // InitializeComponent runs first so the Load handler is in place before the base
      // initialisation continues.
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
