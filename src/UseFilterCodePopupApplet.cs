using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
  /// <summary>
  /// Lookup of the codes that go with another code by the Use filter codes: the work types of an
  /// application type, the occupancy types of a work type (or of an application type and a work
  /// type both). The code chosen is handed back as it is.
  /// </summary>
  public class UseFilterCodePopupApplet : SearchApplet
  {
    /// <summary>
    /// Opens the lookup of the codes linked to sCode1 in the group (all codes of the group when
    /// sCode1 is empty); the codes listed start with sCurrent, the value of the field looked up for.
    /// </summary>
    public Result InitView(CDRFilterCodeGroupType eGroupType, string sCode1, string sCurrent)
    {
      // Kept in state because PerformSearch and LoadGridData run on later requests.
      SaveStateValue("GroupType", eGroupType);
      SaveStateValue("Code1", sCode1);
      SaveStateValue("Current", sCurrent);

      return InitView(true, true, PagePath + "/UseFilterCodePopup.ascx");
    }

    /// <summary>
    /// Opens the lookup of the occupancy types that go with both the application type and the work type.
    /// </summary>
    public Result InitView(string sApplType, string sWorkType, string sCurrent)
    {
      // Only this overload sets ApplType, which LoadGridData uses to keep the occupancy types that
      // also fit the application type.
      SaveStateValue("ApplType", sApplType);
      return InitView(CDRFilterCodeGroupType.WorkTypesOccupancyTypes, sWorkType, sCurrent);
    }

    protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
    {
      wheres.Add(new IDOperativeByCommonID("CDR", "FilterCode.ProductFamily", ComparisonOperator.EqualTo, CDRProductFamily.Use));
      wheres.Add(new IDOperativeByCommonID("CDR", "FilterCode.GroupType", ComparisonOperator.EqualTo, GetStateValue("GroupType")));
      // A blank Code1 leaves Code1 open, so every code of the group is listed.
      if (Converter.CastToString(GetStateValue("Code1")).Trim().Length > 0)
        wheres.Add(new IDOperativeByCommonID("CDR", "FilterCode.Code1", ComparisonOperator.EqualTo, GetStateValue("Code1")));
      // Code2 is the code listed; only codes starting with the current field value come back.
      wheres.Add(new IDOperativeByCommonID("CDR", "FilterCode.Code2", ComparisonOperator.StartsWith, GetStateValue("Current")));

      return base.PerformSearch(wheres, substitute);
    }

    /// <summary>
    /// Lists each code once; with an application type as well, only the occupancy types that go with it too.
    /// </summary>
    protected override Result LoadGridData(DataTablePager table, GridState gridState)
    {
      string sApplType = Converter.CastToString(GetStateValue("ApplType"));
      HashSet<string> listed = new HashSet<string>();

      // Select returns an array of rows, so rows can be removed from the table inside the loop.
      foreach (DataRow row in table.Select())
      {
        string sCode = Converter.CastToString(row["Key"]);
        bool bFits = sApplType.Trim().Length == 0
          || CDRUtils.ValidateFilterCode(CDRProductFamily.Use, CDRFilterCodeGroupType.ApplicationTypesOccupancyTypes, sApplType, sCode, CurrentUser);
        // A code that does not fit is removed before it enters the set. A repeat fails HashSet.Add
        // and is removed, so each code appears once.
        if (!bFits || !listed.Add(sCode))
          table.Rows.Remove(row);
      }

      return base.LoadGridData(table, gridState);
    }

    /// <summary>
    /// Hands back the code of the row chosen (nothing when no row is chosen).
    /// </summary>
    public override Result OnSelect()
    {
      GridState state = GetControlValue(SearchGridId) as GridState;
      if (state == null || state.SelectedKey == null)
        return CloseView();

      return CloseView(Converter.CastToString(state.SelectedKey));
    }
  }
}
