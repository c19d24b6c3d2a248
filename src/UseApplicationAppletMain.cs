/*
 * Declares the code-behind for a search user control: criteria edit boxes, date search ranges,
 * drop-down items, a grid with its columns, menu commands, buttons, a map drawer, a label, a
 * layout control and nested user control containers. Apart from attaching an empty Page_Load
 * during initialization, the class holds no logic; its fields only give code access to controls
 * declared in the markup.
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
using ROW;
using Welririx.Inspection;
using Welririx.Property;
using Welririx.Tabs.Web;
using Welririx.Search.Web;
using Welririx.CDR.Reviews;
using Welririx.ControlExtender;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Because the class is abstract, it cannot be instantiated directly; the class that ASP.NET
    /// compiles from the markup derives from it.
    /// </summary>
    public abstract class SearchUseAssetApplications : System.Web.UI.UserControl
    {
        /// <summary>
        /// At run time each protected field is bound to the markup control whose id matches the
        /// field name, and a field with no matching control stays null.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebAPNo;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
        protected Welririx.UI.Web.Controls.GridColumn gcApplKey;
        protected Welririx.UI.Web.Controls.Grid gdSearch;
        /// <summary>
        /// This class puts nothing into uccAddress, UserControlContainer1 or UserControlContainer2,
        /// so whatever they show comes from outside this code.
        /// </summary>
        protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
        protected Welririx.UI.Web.Controls.MenuCommand mcChangeSiteProperty;
        protected Welririx.UI.Web.Controls.MenuCommand mcChangeApplicationInfo;
        protected Welririx.UI.Web.Controls.MenuCommand mcChangeStatus;
        protected Welririx.UI.Web.Controls.MenuCommand mcChangeApplicant;
        protected Welririx.UI.Web.Controls.MenuCommand mcChangeApplicants;
        protected Welririx.UI.Web.Controls.MenuCommand mcChangeStatusState;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.DropDownItem ddiApplicantTypeNone;
        protected Welririx.UI.Web.Controls.DropDownItem ddiCapacityNone;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.GroupBox gbSearchCriteria;
        protected Welririx.UI.Web.Controls.NavigationBar nbSearchUseAppl;
        protected Welririx.UI.Web.Controls.EditBox ebApplType;
        protected Welririx.UI.Web.Controls.EditBox ebWorkType;
        protected Welririx.UI.Web.Controls.EditBox ebOccupancyType;
        protected Welririx.UI.Web.Controls.EditBox ebPriority;
        protected Welririx.UI.Web.Controls.EditBox ebLastName;
        protected Welririx.UI.Web.Controls.EditBox ebFirstName;
        protected Welririx.UI.Web.Controls.EditBox ebCapacityType;
        protected Welririx.UI.Web.Controls.EditBox ebApNumber;
        protected Welririx.UI.Web.Controls.EditBox ebProcessState;
        protected Welririx.UI.Web.Controls.DropDownItem ddiApplStatusStopWork;
        protected Welririx.UI.Web.Controls.MenuCommand mcCreateReview;
        protected Welririx.UI.Web.Controls.MenuCommand mcCreateInspection;
        protected Welririx.UI.Web.Controls.MapDrawer MapDrawer1;
        protected Welririx.UI.Web.Controls.SearchRange srProcessedDate;
        protected Welririx.UI.Web.Controls.SearchRange srPermitIssuedDate;
        protected Welririx.UI.Web.Controls.SearchRange srFinalizedDate;
        protected Welririx.UI.Web.Controls.SearchRange srCOOIssuedDate;
        protected Welririx.UI.Web.Controls.SearchRange srTempCOOIssuedDate;
        protected Welririx.UI.Web.Controls.SearchRange srExpireDate;
        protected Welririx.UI.Web.Controls.GridColumn gcAddress;
        protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
        protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer2;
        protected Welririx.UI.Web.Controls.Label lblAddress;
        protected Welririx.UI.Web.Controls.SearchGridLayout RG;
        protected Welririx.UI.Web.Controls.EditBox ebParcel;
        protected Welririx.UI.Web.Controls.EditBox Editbox1;
        protected Welririx.UI.Web.Controls.EditBox ebApplicationName;
        protected Welririx.UI.Web.Controls.DropDownBox ddbApplicantType;
        protected Welririx.UI.Web.Controls.EditBox ebApplStatus;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn6;

        /// <summary>
        /// Nothing is done on load.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Put user code to initialize the page here
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the Load handler is attached during
        /// initialization, ahead of the Load stage.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
       }

        /// <summary>
        /// The Load handler is the only wiring this class adds.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }  
    }
}
