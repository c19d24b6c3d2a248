using System.Web.UI;

namespace Welririx.CDR.Use {
	public partial  class UseApplicationViewerDetails{

		protected Welririx.UI.Web.Controls.GridColumn gcKey;

		protected Welririx.UI.Web.Controls.GridColumn gLog;

		protected Welririx.UI.Web.Controls.Grid gridApplicationDetails;
	}
}
