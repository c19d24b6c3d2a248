/*
 * Code-behind for a web page. ASP.NET binds its protected control fields by name to controls
 * declared in the page markup, so the class adds no behaviour of its own. OnInit attaches the
 * empty Page_Load handler through InitializeComponent and then hands off to the base class, so all
 * display and editing come from the markup and the Welririx page base.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR
{
  public class UseInspectionScheduleViewerEdit : Welririx.UI.Web.Controls.Page
  {
    protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
    protected Welririx.UI.Web.Controls.EditBox ebEffective;
    protected Welririx.UI.Web.Controls.EditBox ebExpire;
    protected Welririx.UI.Web.Controls.EditBox ebCondFormula;
    protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
    protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
    protected Welririx.UI.Web.Controls.GroupBox gbRecurrence;
    protected Welririx.UI.Web.Controls.EditBox ebInspectionType;
    protected Welririx.UI.Web.Controls.GroupBox gbComments;
    protected Welririx.UI.Web.Controls.HTMLComments htmlComments;
    protected Welririx.UI.Web.Controls.CheckBox cbAutoAssign;
    protected Welririx.UI.Web.Controls.CheckBox cbHold;
    protected Welririx.UI.Web.Controls.EditBox ebNextScheduled;
    protected Welririx.UI.Web.Controls.EditBox ebAssignTo;
  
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
      // InitializeComponent runs first so the Load handler is attached before the base
      // initialisation and the later Load phase.
      base.OnInit(e);
    }
		
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    
    private void InitializeComponent()
    {    
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion

  }

}
