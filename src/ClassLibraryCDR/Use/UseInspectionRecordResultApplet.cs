using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Records the result (passed or failed, date, comments) of an inspection. Closes with true when
    /// the result was stored.
    /// </summary>
    public class UseInspectionRecordResultApplet : ChildVisualApplet
    {
        protected override string PageUrl
        {
            get { return PagePath + "/UseInspectionRecordResult.aspx"; }
        }

        /// <summary>The inspection of the key.</summary>
        public override Result InitView(object key)
        {
            return Open(new[] { Converter.CastToInt(key) });
        }

        /// <summary>Shows the inspections of the keys, to record one result for all of them.</summary>
        protected Result Open(int[] keys)
        {
            foreach (int key in keys)
                if (new Inspection { InspectionKey = key }.LoadByKey().IsNoDataFound)
                    return new Result(1, ResultSeverity.Error, "There is no inspection " + key + ".");
            SaveStateValue("Keys", keys);
            return OpenModalWindow(PageUrl, 600, 400, "Record Inspection Result");
        }

        protected override Result InitialLoad()
        {
            Grid grid = FindControl<Grid>("gSelected");
            foreach (int key in GetStateValue<int[]>("Keys"))
            {
                Inspection inspection = new Inspection { InspectionKey = key };
                inspection.LoadByKey();
                string row = grid.AddRow(key);
                grid.SetCellData(row, "gcApplication", inspection.UseApplication.ApplicationNumber);
                grid.SetCellData(row, "gcDescription", inspection.InspectionType.Code);
                grid.SetCellData(row, "gcStatus", inspection.Status);
            }
            return SetControlValue("ebResultDate", ServerApplication.GetDateToday());
        }

        public Result OnSaveResult()
        {
            if (!ValidatePageControls())
                return Result.Success;
            Result result = Result.Success;
            foreach (int key in GetStateValue<int[]>("Keys"))
            {
                Inspection inspection = new Inspection { InspectionKey = key };
                result += inspection.LoadByKey();
                result += inspection.RecordResult(Converter.CastToString(GetControlValue("ddbResult")), GetControlValue<DateTime>("ebResultDate"),
                    Converter.CastToString(GetControlValue("hcComments")));
            }
            return result.IsSuccess ? CloseView(true) : result;
        }
    }

    /// <summary>
    /// Records one result for several inspections at once.
    /// </summary>
    public class UseInspectionRecordResultGroupApplet : UseInspectionRecordResultApplet
    {
        public override Result InitView(object keys)
        {
            return Open((int[])keys);
        }
    }
}
