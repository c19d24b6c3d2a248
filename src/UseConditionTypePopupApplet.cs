/*
 * Drives a search popup over condition types, limited to one application type chosen by the
 * caller. The caller opens it with InitView(modal, key), which stores the key in session under a
 * name unique to this instance. PerformSearch reads that key back, adds it and optional
 * date-validity filters to the criteria, and then runs the SearchApplet search.
 * CleanUpStateSettings removes the session entry when the applet's state is cleaned up.
 */
using System.Collections.Generic;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.CDR.Applet;
using Welririx.Search;

namespace Welririx.CDR.Use
{
  public class UseConditionTypePopupApplet : SearchApplet
  {
    protected string SessionApplTypeKey
    {
      get
      {
        // Prefixing the key with the context's InstanceId gives each popup instance its own
        // session slot.
        return ((Context)VContext).InstanceId + "_APPLTYPEKEY";
      }
    }

    public UseConditionTypePopupApplet()
    {
    }

    public override Result InitView()
    {
      return InitView(true, PagePath + "/UseConditionTypePopup.ascx");
    }

    public Result InitView(bool modal)
    {
      return InitView(modal, true, PagePath + "/UseConditionTypePopup.ascx");
    }

    public Result InitView(bool modal, int nUseApplTypeKey)
    {
      Result result = InitView(modal);

      VContext.Session[SessionApplTypeKey] = nUseApplTypeKey;

      return result;
    }

    /// <summary>
    /// Override PerformSearch() to search certain condition type.
    /// </summary>
    protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
    {
      Result result = Result.Success;

      // The session value is unboxed directly to int, so InitView(bool, int) must have stored it
      // for this instance before any search runs.
      int nApplType = (int)VContext.Session[SessionApplTypeKey];

      if (wheres == null)
      {
        wheres = new DBOperativeCollection();
      }
      else if (wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
      {
        // A leading criterion whose value is an empty string is dropped, so a blank first search
        // field adds no filter.
        wheres.RemoveAt(0);
      }

      if (wheres != null)
      {
        wheres.Add(new IDOperativeByCommonID("CDR.Use",
                       "ConditionType.ApplicationType.ApplicationTypeKey",
                       ComparisonOperator.EqualTo, nApplType));

        string ckEffectiveOnly = GetDecoratedName("cbEffectiveOnly");

        // If the checkbox cannot be found, the effective-only filter is applied by default;
        // otherwise it is applied only when the checkbox value is true.
        if (ckEffectiveOnly == null || (bool)GetControlValue(ckEffectiveOnly))
        {
          string n0 = "CDR.Use";
          string n1 = "ConditionType";

          DBOperativeCollection dbos = new DBOperativeCollection();

          // Effective Date
          dbos.Add(new IDOperativeByCommonID(n0, n1 + ".EffectiveDate", ComparisonOperator.IsNull, "null"));
          dbos.Add(new IDOperativeByCommonID(n0, n1 + ".EffectiveDate", ComparisonOperator.LessThanEqualTo, ServerApplication.GetDateToday()));

          // Each nested group ORs its two tests and is ANDed onto the other criteria. A condition
          // type therefore qualifies when EffectiveDate is null or on or before today, and
          // ExpireDate is null or after today; one expiring today is excluded.
          wheres.Add(new IDOpNestCollection(dbos, Concatinator.Or, Concatinator.And));

          // Expire Date
          dbos = new DBOperativeCollection();

          dbos.Add(new IDOperativeByCommonID(n0, n1 + ".ExpireDate", ComparisonOperator.IsNull, "null"));
          dbos.Add(new IDOperativeByCommonID(n0, n1 + ".ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
          wheres.Add(new IDOpNestCollection(dbos, Concatinator.Or, Concatinator.And));
        }

        result = base.PerformSearch(wheres, substitute);
      }

      return result;
    }

    protected override void CleanUpStateSettings()
    {
      if (VContext.Session != null && VContext.Session[SessionApplTypeKey] != null)
      {
        VContext.Session.Remove(SessionApplTypeKey);
      }

      base.CleanUpStateSettings();
    }

  }

}
