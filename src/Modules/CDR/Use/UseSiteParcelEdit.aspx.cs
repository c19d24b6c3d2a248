using System;
using System.ComponentModel;
using Welririx.UI.Web.Controls;
using System.Web.UI.WebControls;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// This is the code-behind class for the UseSiteParcelEdit page.
    /// 
    /// File Description: Page files are part of the Applet/Page architecture.  Pages
    /// serve to glue appropriate visual components together in order to render
    /// something meaningful to the user.  The layout of components on the page is
    /// defined by an ASPX file as well as this code-behind file.
    /// </summary>

    public class UseSiteParcelEdit : Welririx.UI.Web.Controls.Page
    {

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            // InitializeComponent runs first, so HeaderTitle and the Load handler are set before
            // the base class raises Init.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            HeaderTitle = "Use Application Parcel";
            this.Load += new System.EventHandler(this.Page_Load);


        }
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// ASP.NET assigns each of these fields from the control with the same ID in the ASPX file.
        /// Renaming a field without renaming the control leaves it null.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
protected Welririx.UI.Web.Controls.Button button1;
protected Welririx.UI.Web.Controls.EditBox APTypeEditBox;
protected Welririx.UI.Web.Controls.Button btnStartInfo;
protected Welririx.UI.Web.Controls.EditBox ebParcelID;
protected Welririx.UI.Web.Controls.EditBox ebLocation;
protected Welririx.UI.Web.Controls.GroupBox gbAddress;
protected Welririx.UI.Web.Controls.GroupBox gbParcel;
/// <summary>
/// The GridColumn fields must match column IDs declared inside the grids in the markup.
/// </summary>
protected Welririx.UI.Web.Controls.GridColumn ParcelID;
protected Welririx.UI.Web.Controls.GridColumn ParcelName;
protected Welririx.UI.Web.Controls.GridColumn ParcelType;
protected Welririx.UI.Web.Controls.GridColumn Version;
protected Welririx.UI.Web.Controls.GridColumn ParcelKey;
protected Welririx.UI.Web.Controls.Grid gAddressesGrid;
protected Welririx.UI.Web.Controls.Grid gParcelsGrid;
protected Welririx.UI.Web.Controls.GridColumn Address;
protected Welririx.UI.Web.Controls.Button btSummary;
protected Welririx.UI.Web.Controls.DropDownBox ddbSiteType;
protected Welririx.UI.Web.Controls.MapDrawer mdAddressGIS;
protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
    }
}
