using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Lang;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.Core.Data;
namespace Welririx.CDR {
    public partial class UseApplViewerTabInspSched : System.Web.UI.UserControl {
        /// <summary>
        /// This class is in Welririx.CDR, not Welririx.CDR.Use like the other viewer tabs. The
        /// Inherits attribute in the markup must use that namespace.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gridInspectionSchedules;

        #region Event handlers

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        #endregion

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent runs before base.OnInit, so Load is wired before base
        /// initialisation.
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
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

    }
}
