using System.Web.UI;

namespace Welririx.CDR.Use {
	public partial  class UseApplTypePopup{

		protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;

		protected Welririx.UI.Web.Controls.Grid gdSearch;

		protected Welririx.UI.Web.Controls.EditBox ebApplType;

		protected Welririx.UI.Web.Controls.EditBox ebDescript;

		protected Welririx.UI.Web.Controls.SearchGridLayout cvDiv;
	}
}
