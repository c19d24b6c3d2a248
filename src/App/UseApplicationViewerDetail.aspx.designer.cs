using System.Web.UI;

namespace Welririx.CDR.Use {
	public partial  class UseApplicationViewerDetail{

		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;

		protected Welririx.UI.Web.Controls.TabPane tpApplicationDetail;
	}
}
