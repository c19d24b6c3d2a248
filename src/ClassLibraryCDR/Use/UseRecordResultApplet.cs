using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Records the result (passed or failed, date, comments) of reviews or inspections: of the one of the
    /// key, or one result for several at once (the Group forms), beside the conditions of the (first) item's
    /// application. Closes with true when the results were stored.
    /// </summary>
    public abstract class UseRecordResultApplet<T> : ChildVisualApplet where T : ResultItem, new()
    {
        /// <summary>"Review" or "Inspection": names the page, its title and the messages.</summary>
        protected abstract string Kind { get; }

        /// <summary>What the item is, in the page's grid.</summary>
        protected abstract string DescriptionOf(T item);

        protected override string PageUrl
        {
            get { return PagePath + "/Use" + Kind + "RecordResult.aspx"; }
        }

        public override Result InitView(object key)
        {
            return Open(new[] { Converter.CastToInt(key) });
        }

        protected Result Open(int[] keys)
        {
            foreach (int key in keys)
                if (ItemOf(key).LoadByKey().IsNoDataFound)
                    return new Result(1, ResultSeverity.Error, "There is no " + Kind.ToLower() + " " + key + ".");
            SaveStateValue("Keys", keys);
            T first = ItemOf(keys[0]);
            first.LoadByKey();
            CompList.Add(first.UseApplication, "UseApplication");
            return OpenModalWindow(PageUrl, 600, 400, "Record " + Kind + " Result");
        }

        private static T ItemOf(int key)
        {
            T item = new T();
            item.PrimaryKey = key;
            return item;
        }

        protected override Result InitialLoad()
        {
            Grid grid = FindControl<Grid>("gSelected");
            foreach (int key in GetStateValue<int[]>("Keys"))
            {
                T item = ItemOf(key);
                item.LoadByKey();
                string row = grid.AddRow(key);
                grid.SetCellData(row, "gcApplication", item.UseApplication.ApplicationNumber);
                grid.SetCellData(row, "gcDescription", DescriptionOf(item));
                grid.SetCellData(row, "gcStatus", item.Status);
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
                T item = ItemOf(key);
                result += item.LoadByKey();
                result += item.RecordResult(Converter.CastToString(GetControlValue("ddbResult")), GetControlValue<DateTime>("ebResultDate"),
                    Converter.CastToString(GetControlValue("hcComments")));
            }
            return result.IsSuccess ? CloseView(true) : result;
        }
    }
}
