using System.Web.UI;

namespace Welririx.CDR.Use {
	public partial  class UseApplicationStatus{

		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

		protected Welririx.UI.Web.Controls.TextButton tbBeginMsg;

		protected Welririx.UI.Web.Controls.TextButton tbZoomMsg;

		protected Welririx.UI.Web.Controls.TextButton tbEndMsg;

		protected Welririx.UI.Web.Controls.EditBox ebProcessState;

		protected Welririx.UI.Web.Controls.HTMLComments HTMLProcessStateComments;

		protected Welririx.UI.Web.Controls.Button btCheckStatus;

		protected Welririx.UI.Web.Controls.NavigationBar nbApplicationStatus;
	}
}
