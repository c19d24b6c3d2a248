/*
 * Drives a search popup over periodic inspection schedule setups. InitView(modal, key) stores an
 * application type key in session under a name unique to this instance. PerformSearch reads that
 * key back, reworks the caller's first criterion, and adds an application-type filter and optional
 * effective and expire date filters before running the SearchApplet search. CleanUpStateSettings
 * drops the session entry, and LoadGridData passes straight through to the base class.
 */
using System.Collections.Generic;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.CDR.Applet;
using Welririx.CDR.Applet.Events;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
  public class UsePeriodicSchedulesPopupApplet : SearchApplet
  {
    protected string SessionApplTypeKey
    {
      get
      {
        return ((Context)VContext).InstanceId + "_APPLTYPEKEY";
      }
    }

    public UsePeriodicSchedulesPopupApplet()
    {
      DefaultTitle = "Periodic Inspection Schedules Popup";
    }

    public override Result InitView()
    {
      return InitView(true, PagePath + "/UsePeriodicSchedulesPopup.ascx");
    }

    public Result InitView(bool modal)
    {
      return InitView(modal, true, PagePath + "/UsePeriodicSchedulesPopup.ascx");
    }

    public Result InitView(bool modal, int nApplTypeKey)
    {
      Result result = InitView(modal);

      VContext.Session[SessionApplTypeKey] = nApplTypeKey;

      return result;
    }

    protected override Result PerformSearch( DBOperativeCollection wheres, bool substitute )
    {
      Result result = Result.Success;

      // The session value is unboxed directly to int, so InitView(bool, int) must have stored it
      // for this instance first.
      int nApplType = (int)VContext.Session[SessionApplTypeKey];

      if (wheres == null)
      {
        wheres = new DBOperativeCollection();
      }
      else if (wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
      {
        // A first criterion whose value is an empty string is removed, so it filters nothing.
        wheres.RemoveAt(0);
      }
      else if (wheres.Count > 0)
      {
        // Previous Wizards interface
        IDOperativeByCommonID OpCommon0 = wheres[0] as IDOperativeByCommonID;

        // A non-blank first criterion is retargeted to InspectionType.Code, so whatever value it
        // carries is matched against the inspection type code.
        OpCommon0.QualifiedCommonID = "InspectionType.Code";
      }

      if (wheres != null)
      {
        // A key of 1 or less adds no application-type filter, so the search then covers setups of
        // every application type.
        if (nApplType > 1)
          wheres.Add(new IDOperativeByCommonID("CDR.Use",
                         "PeriodicInspectionScheduleSetup.ApplicationType.ApplicationTypeKey",
                         ComparisonOperator.EqualTo, nApplType));

        string ckEffectiveOnly = GetDecoratedName("ckEffectiveOnly");

        if (ckEffectiveOnly == null || (bool)GetControlValue(ckEffectiveOnly))
        {
          string n0 = "CDR.Use";
          string n1 = "PeriodicInspectionScheduleSetup";

          DBOperativeCollection dbos = new DBOperativeCollection();

          // Effective Date
          dbos.Add(new IDOperativeByCommonID(n0, n1 + ".EffectiveDate", ComparisonOperator.IsNull, "null"));
          dbos.Add(new IDOperativeByCommonID(n0, n1 + ".EffectiveDate", ComparisonOperator.LessThanEqualTo, ServerApplication.GetDateToday()));

          // Each date group ORs its two tests and is ANDed onto the criteria. A setup qualifies
          // when EffectiveDate is null or not after today, and ExpireDate is null or later than
          // today.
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

    protected override Result LoadGridData(Welririx.Core.Data.Paging.DataTablePager table, GridState gridState)
    {
      Result result = Result.Success;

      // The base result is merged into the Success value set above with the Result += operator,
      // and the merged value is returned.
      result += base.LoadGridData(table, gridState);

      return result;
    }

  }

}
