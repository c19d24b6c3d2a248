using System.Web.UI;

namespace Welririx.CDR.Use {
	public partial  class UseApplicationViewerParcel{

		protected System.Web.UI.WebControls.TextBox TextBox1;

		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		protected Welririx.UI.Web.Controls.EditBox ebAPNo;

		protected Welririx.UI.Web.Controls.EditBox ebApplicationType;

		protected Welririx.UI.Web.Controls.EditBox ebWorkType;

		protected Welririx.UI.Web.Controls.EditBox ebOccupancyType;

		protected Welririx.UI.Web.Controls.EditBox ebUseArea;

		protected Welririx.UI.Web.Controls.EditBox ebApplicationName;

		protected Welririx.UI.Web.Controls.EditBox ebPriority;

		protected Welririx.UI.Web.Controls.EditBox ebNoOfPlans;

		protected Welririx.UI.Web.Controls.EditBox ebNoOfPages;

		protected Welririx.UI.Web.Controls.EditBox ebDeclaredValuation;

		protected Welririx.UI.Web.Controls.Grid gApplicants;

		protected Welririx.UI.Web.Controls.EditBox ebLocation;

		protected Welririx.UI.Web.Controls.GroupBox ivpProperty;

		protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacity;

		protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacityType;

		protected Welririx.UI.Web.Controls.GridColumn gcApplicantCoName;

		protected Welririx.UI.Web.Controls.GridColumn gcPrimaryApplicant;

		protected Welririx.UI.Web.Controls.GridColumn gcApplicantEffective;

		protected Welririx.UI.Web.Controls.GridColumn gcApplicantExpire;

		protected Welririx.UI.Web.Controls.GridColumn gcApplicantComments;

		protected Welririx.UI.Web.Controls.EditBox ebParcelID;

		protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;

		protected Welririx.UI.Web.Controls.EditBox ebState;

		protected Welririx.UI.Web.Controls.EditBox ebAPExpires;

		protected Welririx.UI.Web.Controls.Grid gStatus;

		protected Welririx.UI.Web.Controls.GroupBox gbStatus;

		protected Welririx.UI.Web.Controls.Grid gReviews;

		protected Welririx.UI.Web.Controls.GroupBox gbReviews;

		protected Welririx.UI.Web.Controls.Grid gInspections;

		protected Welririx.UI.Web.Controls.GroupBox gbInspections;

		protected Welririx.UI.Web.Controls.Grid gEmployees;

		protected Welririx.UI.Web.Controls.GroupBox gbEmployee;

		protected Welririx.UI.Web.Controls.Grid gEventLog;

		protected Welririx.UI.Web.Controls.GroupBox gbLog;

		protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;

		protected Welririx.UI.Web.Controls.GroupBox gbApplicants;

		protected Welririx.UI.Web.Controls.NavigationBar nbUseApplViewer;

		protected Welririx.UI.Web.Controls.Grid gConditions;

		protected Welririx.UI.Web.Controls.GroupBox gbConditions;

		protected Welririx.UI.Web.Controls.EditBox ebApplTypeDesc;

		protected Welririx.UI.Web.Controls.EditBox ebWorkTypeDesc;

		protected Welririx.UI.Web.Controls.EditBox ebOccupancyTypeDesc;

		protected Welririx.UI.Web.Controls.EditBox ebPriorityDesc;

		protected Welririx.UI.Web.Controls.EditBox ebWorkDesc;

		protected Welririx.UI.Web.Controls.GroupBox gbApplInfo;

		protected Welririx.UI.Web.Controls.EditBox ebProcessStatusDesc;

		protected System.Web.UI.WebControls.Label Label1;
	}
}
