/*
 * Search popup that lists the detail types of one application type, but only those marked
 * effective. InitView stores the application type key in view state. PerformSearch then adds that
 * key and an IsEffective = true condition to the conditions the base search gathered before
 * running it. OnSelect returns the grid state, the description of the first selected row and the
 * grid's selected key.
 */
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Lookup of the effective detail types of an application type. Closes with the grid's
    /// state, the description and the key of the detail type picked.
    /// </summary>
    public class UseApplicationDetailsPopupApplet : SearchApplet
    {
        public UseApplicationDetailsPopupApplet()
        {
            DefaultTitle = "Application Detail Types";
        }

        public Result InitView(int applicationTypeKey, bool modal)
        {
            // This must be saved before any search, because PerformSearch reads it back from
            // state.
            SaveStateValue("ApplTypeKey", applicationTypeKey);
            return InitView(modal, true, PagePath + "/UseApplicationDetailsPopup.ascx");
        }

        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            wheres.Add(new IDOperativeByCommonID("CDR.Use", "ApplicationDetailType.ApplicationType.ApplicationTypeKey",
                ComparisonOperator.EqualTo, GetStateValue("ApplTypeKey")));
            wheres.Add(new IDOperativeByCommonID("CDR.Use", "ApplicationDetailType.IsEffective", ComparisonOperator.EqualTo, true));
            return base.PerformSearch(wheres, substitute);
        }

        public override Result OnSelect()
        {
            GridState state = GetControlValue(SearchGridId) as GridState;
            // With no grid state or no selected row, the view closes with no values.
            if (state == null || state.SelectedRows.Count == 0)
                return CloseView();
            // Only the first selected row's description is returned, even when several rows are
            // selected.
            return CloseView(state, state.SelectedRows[0]["gcDescription"], state.SelectedKey);
        }
    }
}
