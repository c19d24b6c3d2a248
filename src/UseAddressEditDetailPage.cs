/*
 * Declares the code-behind for a page holding navigation, menu commands, buttons, an address
 * control, address and parcel group boxes and grids, an edit box, a site type drop-down and a map
 * drawer. Its only work is done during initialization: it sets a fixed header title and attaches
 * an empty Page_Load handler.
 */
using System;
using System.Web;
using System.Web.UI;
using Welririx;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Core.Interface;
using Welririx.Localize;
using Welririx.Resources;
using Welririx.Services;
using Welririx.UI;
using Welririx.Security;
using Welririx.Workflow;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.CDR.Common;
using Welririx.CDR.Inspection;
using YBIS;
using Welririx.Inspection;
using Welririx.Property;
using Welririx.Tabs.Web;
using Welririx.CDR.Reviews;
using Welririx.ControlExtender;

namespace Welririx.CDR.Use
{
    public class UseAddressEditDetail : Welririx.UI.Web.Controls.Page
    {
        #region Web Form Designer generated code
        /// <summary>
        /// ASP.NET assigns each protected field the markup control whose id matches the field name.
        /// No code in this class reads or changes these fields.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.MenuCommand menuView;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.MenuCommand mcSelectProperty;
        protected Welririx.UI.Web.Controls.MenuCommand mcShowVicinity;
        protected Welririx.Property.AddressControl uccUseApplicationAddress;
        protected Welririx.UI.Web.Controls.Button btnStartInfo;
        protected Welririx.UI.Web.Controls.UCCBindOverride uccBindOverride1;
        protected Welririx.UI.Web.Controls.GroupBox gbAddress;
        protected Welririx.UI.Web.Controls.GroupBox gbParcel;
        protected Welririx.UI.Web.Controls.Grid gAddressesGrid;
        protected Welririx.UI.Web.Controls.Grid gParcelsGrid;
        protected Welririx.UI.Web.Controls.EditBox APTypeEditBox;
        protected Welririx.UI.Web.Controls.DropDownBox ddbSiteType;
        protected Welririx.UI.Web.Controls.MapDrawer mdAddressGIS;

        private void Page_Load(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the header title and Load handler are in
        /// place before the base page initializes.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
       }

        /// <summary>
        /// Sets HeaderTitle to a fixed string, so every request shows the same title, and attaches
        /// Page_Load, which does nothing.
        /// </summary>
        private void InitializeComponent()
        {
            base.HeaderTitle = "Application Type and Site";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
