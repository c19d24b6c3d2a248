using Welririx.Core;
using Welririx.CDR;
using Welririx.CDR.Client;
using Welririx.Core.Business;
using System;
using Welririx.UI.Web.Events;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
    /// <summary>
    ///		Summary description for StartUseSiteTab.
    /// </summary>
    public class StartUseSiteTab : System.Web.UI.UserControl
    {
        /// <summary>
        /// ASP.NET binds these protected fields to the controls in the markup that have the same
        /// ID. A field and its control must be renamed together, or the field stays null.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupBox gbSites;
        protected Welririx.UI.Web.Controls.DropDownBox ddbSiteType;
        /// <summary>
        /// These three items are the choices offered by ddbSiteType.
        /// </summary>
        protected Welririx.UI.Web.Controls.DropDownItem ddiAddress;
        protected Welririx.UI.Web.Controls.DropDownItem ddiParcel;
        protected Welririx.UI.Web.Controls.DropDownItem ddiProperty;

        protected Welririx.UI.Web.Controls.UserControlContainer ctlInfo;

        protected Welririx.UI.Web.Controls.GroupBox gbLinkedSites;
        protected Welririx.UI.Web.Controls.Grid grLinkSite;
        protected Welririx.UI.Web.Controls.GridColumn gcLinkKey;
        protected Welririx.UI.Web.Controls.GridColumn gcLinkType;
        protected Welririx.UI.Web.Controls.GridColumn gcLinkDescript;

        protected Welririx.UI.Web.Controls.GroupBox gbAssociatedSites;
        protected Welririx.UI.Web.Controls.Grid grAssocProp;
        protected Welririx.UI.Web.Controls.GridColumn gcPropKey;
        protected Welririx.UI.Web.Controls.GridColumn gcAssocType;
        protected Welririx.UI.Web.Controls.GridColumn gcDescript;

        /// <summary>
        /// Load does nothing here. It is attached in InitializeComponent, which OnInit runs before
        /// base.OnInit raises Init.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e) { }


        #region Web Form Designer generated code
        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Init"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see>  object that contains the event data.</param>
        protected override void OnInit(System.EventArgs e) { InitializeComponent();        base.OnInit(e);}
        
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent() {    
            this.Load += new System.EventHandler(this.Page_Load);    
        }
        #endregion
    } //end of class
} //end of namespace
