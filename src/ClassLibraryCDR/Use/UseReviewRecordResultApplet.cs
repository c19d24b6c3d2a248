using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Records the result (passed or failed, date, comments) of a review. Closes with true when
    /// the result was stored.
    /// </summary>
    public class UseReviewRecordResultApplet : ChildVisualApplet
    {
        protected override string PageUrl
        {
            get { return PagePath + "/UseReviewRecordResult.aspx"; }
        }

        /// <summary>The review of the key.</summary>
        public override Result InitView(object key)
        {
            return Open(new[] { Converter.CastToInt(key) });
        }

        /// <summary>Shows the reviews of the keys, to record one result for all of them.</summary>
        protected Result Open(int[] keys)
        {
            foreach (int key in keys)
                if (new Review { ReviewKey = key }.LoadByKey().IsNoDataFound)
                    return new Result(1, ResultSeverity.Error, "There is no review " + key + ".");
            SaveStateValue("Keys", keys);
            return OpenModalWindow(PageUrl, 600, 400, "Record Review Result");
        }

        protected override Result InitialLoad()
        {
            Grid grid = FindControl<Grid>("gSelected");
            foreach (int key in GetStateValue<int[]>("Keys"))
            {
                Review review = new Review { ReviewKey = key };
                review.LoadByKey();
                string row = grid.AddRow(key);
                grid.SetCellData(row, "gcApplication", review.UseApplication.ApplicationNumber);
                grid.SetCellData(row, "gcDescription", review.Description);
                grid.SetCellData(row, "gcStatus", review.Status);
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
                Review review = new Review { ReviewKey = key };
                result += review.LoadByKey();
                result += review.RecordResult(Converter.CastToString(GetControlValue("ddbResult")), GetControlValue<DateTime>("ebResultDate"),
                    Converter.CastToString(GetControlValue("hcComments")));
            }
            return result.IsSuccess ? CloseView(true) : result;
        }
    }

    /// <summary>
    /// Records one result for several reviews at once.
    /// </summary>
    public class UseReviewRecordResultGroupApplet : UseReviewRecordResultApplet
    {
        public override Result InitView(object keys)
        {
            return Open((int[])keys);
        }
    }
}
