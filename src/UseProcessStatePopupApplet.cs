using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.CDR.Use
{
  /// <summary>
  /// Lookup of the milestones (process states) of one application type, in their order. The
  /// selected row is handed back as a GridState keyed by the milestone's code, with a cell bound
  /// to "ApplicationProcessState.ProcessStateKey".
  /// </summary>
  public class UseProcessStatePopupApplet : SearchApplet
  {
    /// <summary>
    /// Opens the lookup for the application type (the milestones of every type when the key is not set).
    /// </summary>
    public Result InitView(bool modal, int nApplTypeKey)
    {
      // The key is kept in state because PerformSearch runs on a later request and reads it back
      // from there.
      SaveStateValue("ApplTypeKey", nApplTypeKey);

      return InitView(modal, true, PagePath + "/UseProcessStatePopup.ascx");
    }

    /// <summary>
    /// Searches only the milestones of the application type.
    /// </summary>
    protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
    {
      // Keys of 1 or below count as not set: no filter is added and the milestones of every
      // application type are listed.
      if (GetStateValue<int>("ApplTypeKey") > 1)
        wheres.Add(new IDOperativeByCommonID("CDR.Use",
                       "ApplicationProcessState.ApplicationType.ApplicationTypeKey",
                       ComparisonOperator.EqualTo, GetStateValue("ApplTypeKey")));

      return base.PerformSearch(wheres, substitute);
    }
  }
}
