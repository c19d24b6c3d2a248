using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.CDR.Use
{
  /// <summary>
  /// Lookup of the inspection types of one application type. The selected row is handed back
  /// as a GridState whose cells are bound to "InspectionType.Code" and
  /// "InspectionType.Description".
  /// </summary>
  public class UseInspectionTypePopupApplet : SearchApplet
  {
    /// <summary>
    /// Opens the lookup for the application type. bForPreparation is true when the batch task
    /// that prepares periodic inspections asks; the lookup lists the same types either way.
    /// </summary>
    public Result InitView(bool modal, int nApplTypeKey, bool bForPreparation)
    {
      // The key is kept in state because PerformSearch runs on a later request and reads it back
      // from there.
      SaveStateValue("ApplTypeKey", nApplTypeKey);

      return InitView(modal, true, PagePath + "/UseInspectionTypePopup.ascx");
    }

    /// <summary>
    /// Searches only the inspection types of the application type.
    /// </summary>
    protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
    {
      // This filter is added on every search, with no check on the key, so the list only ever
      // holds rows of the saved application type.
      wheres.Add(new IDOperativeByCommonID("CDR.Use",
                     "InspectionType.ApplicationType.ApplicationTypeKey",
                     ComparisonOperator.EqualTo, GetStateValue("ApplTypeKey")));

      // The filter goes in before the base search runs, so it applies together with the user's own
      // criteria.
      return base.PerformSearch(wheres, substitute);
    }
  }
}
