/*
 * Code-behind for the job description tab of a use application, holding the edit boxes, buttons,
 * navigation bar, group boxes, comments and attachment controls of its markup. Its only behavior
 * is hooking an empty Page_Load to the Load event during OnInit, so the tab shows whatever values
 * the surrounding page binds into these controls.
 */
using Welririx.Core;
using Welririx.CDR;
using Welririx.CDR.Client;
using Welririx.Core.Business;
using System;
using Welririx.UI.Web.Events;
using Welririx.UI.Web;



namespace Welririx.CDR.Use {



/// <summary>
///		Summary description for StartUseJobDescriptionTab.
/// </summary>
public class StartUseJobDescriptionTab : System.Web.UI.UserControl {
    /// <summary>
    /// ASP.NET fills these protected fields from the markup controls with the same IDs. Renaming a
    /// field without renaming its markup ID leaves it null at run time.
    /// </summary>
    protected Welririx.UI.Web.Controls.EditBox WorkTypeEditBox;
    protected Welririx.UI.Web.Controls.EditBox OccupancyTypeEditBox;
    protected Welririx.UI.Web.Controls.EditBox SquareFtEditBox;
    protected Welririx.UI.Web.Controls.EditBox APNameEditBox;
    protected Welririx.UI.Web.Controls.EditBox PriorityEditBox;
    protected Welririx.UI.Web.Controls.EditBox NoOfPlanEditBox;
    protected Welririx.UI.Web.Controls.EditBox NoOfPgEditBox;
    protected Welririx.UI.Web.Controls.EditBox DeclaredValEditBox;
    protected Welririx.UI.Web.Controls.Button button1;
    protected Welririx.UI.Web.Controls.Button button2;
    protected Welririx.UI.Web.Controls.Button btHome;
    protected Welririx.UI.Web.Controls.Button button3;
    protected Welririx.UI.Web.Controls.Button button4;
    protected Welririx.UI.Web.Controls.HTMLComments HTMLDescOfWork;
    protected Welririx.UI.Web.Controls.EditBox	ebCalculatedVal;
    protected Welririx.UI.Web.Controls.Button button5;
    protected Welririx.UI.Web.Controls.NavigationBar	nbUseApplicationEdit;
    protected Welririx.UI.Web.Controls.Button		btSummary;
    protected Welririx.UI.Web.Controls.EditBox ebEstimateName;
    protected Welririx.UI.Web.Controls.TextTemplate	ttChangeCopyInfo;
    protected Welririx.UI.Web.Controls.GroupBox gbAppInfo;
    protected Welririx.UI.Web.Controls.GroupBox gbOuter;
    protected Welririx.UI.Web.Controls.GroupBox gbComments;
    protected Welririx.UI.Web.Controls.AttachmentsCtl acUseAttachment;
    protected Welririx.UI.Web.Controls.EditBox APTypeEditBox;
    protected Welririx.UI.Web.Controls.EditBox ebStartDate;
    protected Welririx.UI.Web.Controls.EditBox ebEndDate;
  
    /// <summary>
    /// Does nothing; it is attached in InitializeComponent, which OnInit calls before base.OnInit.
    /// </summary>
    private void Page_Load(object sender, System.EventArgs e){    }


    #region Web Form Designer generated code
    /// <summary>
    /// Raises the <see cref="E:System.Web.UI.Control.Init"></see> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"></see>  object that contains the event data.</param>
    protected override void OnInit(System.EventArgs e){InitializeComponent();        base.OnInit(e);}
    
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
    private void InitializeComponent(){    this.Load += new System.EventHandler(this.Page_Load);  }
    #endregion
    /// <summary>
    /// Has no body, and InitializeComponent attaches only Page_Load, not this handler.
    /// </summary>
    private void Page_Unload(object sender, System.EventArgs e)
    {
    
    }
}
}
