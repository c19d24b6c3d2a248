/*
 * Code-behind for a user control that declares the shared viewer controls plus two license grids,
 * for contractor licenses and required licenses, each in its own GroupArea. The shared controls
 * are group boxes, navigation bars, edit boxes, and grids for reviews, inspections, employees,
 * applicants, status, conditions and the event log. ASP.NET assigns each protected field whose
 * name matches a control ID when it builds the tree from the markup. OnInit subscribes Page_Load
 * to Load; no license or application data is loaded here.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
//using System.Web.UI.Util;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

using Welririx.Entities.Suspense;
using Welririx.Entities.Suspense.DataAccess;
using Welririx.Entities.Suspense.FormPrintService;
using Welririx.CDR;
using Welririx.CDR.Common;
using Welririx.Core;
using Welririx.Database;
using Welririx.Property;
using Welririx.UI.Web.Controls;

using Welririx.UI.Web.Events;
using Welririx.UserInterface;
using Welririx.Transaction;
using Welririx.TransactionService;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// As a UserControl it is rendered inside a hosting page, and its fields are set only if the
    /// .ascx markup inherits from this class.
    /// </summary>
    public class UseApplViewerTabProfessionalLicense : System.Web.UI.UserControl
    {
        /// <summary>
        /// Protected so the subclass generated from markup can assign it; an ID the markup lacks
        /// leaves the field null.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox TextBox1;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
        protected Welririx.UI.Web.Controls.EditBox ebLocation;
        protected Welririx.UI.Web.Controls.Grid gReviews;
        protected Welririx.UI.Web.Controls.Grid gInspections;
        protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
        protected Welririx.UI.Web.Controls.EditBox ebState;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacity;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacityType;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantCoName;
        protected Welririx.UI.Web.Controls.GridColumn gcPrimaryApplicant;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantEffective;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantExpire;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantComments;
        protected Welririx.UI.Web.Controls.Grid gEmployees;
        protected Welririx.UI.Web.Controls.Grid gEventLog;
        protected Welririx.UI.Web.Controls.EditBox ebAPExpires;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicationLogKey;
        protected Welririx.UI.Web.Controls.GridColumn gcLogInspection;
        protected Welririx.UI.Web.Controls.Grid gApplicants;
        protected Welririx.UI.Web.Controls.GroupBox gbProperty;
        protected Welririx.UI.Web.Controls.GroupBox gbStatus;
        protected Welririx.UI.Web.Controls.GroupBox gbReviews;
        protected Welririx.UI.Web.Controls.GroupBox gbInspections;
        protected Welririx.UI.Web.Controls.GroupBox gbEmployee;
        protected Welririx.UI.Web.Controls.GroupBox gbLog;
        protected Welririx.UI.Web.Controls.GroupBox gbApplicants;
        protected Welririx.UI.Web.Controls.Grid gStatus;

        protected Welririx.UI.Web.Controls.NavigationBar nbUseApplViewer;
        protected Welririx.UI.Web.Controls.GroupBox gbConditions;
        protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;
        protected Welririx.UI.Web.Controls.Grid gConditions;

        protected Welririx.UI.Web.Controls.EditBox ebProcessStatusDesc;
        protected Welririx.UI.Web.Controls.UserControlContainer uccConditionGrid;

        /// <summary>
        /// License rows are not bound in this class; a grid shows data only after something binds
        /// it, from Load onward.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gContractorLicenses;
        protected Welririx.UI.Web.Controls.Grid gRequiredLicenses;

        protected System.Web.UI.WebControls.Label Label1;
        /// <summary>
        /// The two GroupArea fields are a different control type from the GroupBox fields above, so
        /// code treating all containers alike has to handle both types.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupArea GBRegLic;
        protected Welririx.UI.Web.Controls.GroupArea GBProfLic;

        /// <summary>
        /// Hooked to Load in InitializeComponent and so called on each request, postbacks included;
        /// first-request-only work needs an IsPostBack test.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {

        }


        #region Web Form Designer generated code
        /// <summary>
        /// Adding the Load handler during Init ensures it exists before the Load phase; base.OnInit
        /// afterwards raises Init for other subscribers, and removing InitializeComponent would
        /// stop Page_Load from ever running.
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

        private void ebOccupancyType_TextChanged(object sender, System.EventArgs e)
        {

        }

        private void ebPriority_TextChanged(object sender, System.EventArgs e)
        {

        }

        private void EditBox2_TextChanged(object sender, System.EventArgs e)
        {

        }

        private void ebApplicationType_TextChanged(object sender, System.EventArgs e)
        {

        }
    }
}
