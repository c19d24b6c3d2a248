using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Edits the details of an application: the value and comments of the detail picked in the
    /// grid (each change is written to the detail's log).
    /// </summary>
    public class UseApplicationDetailApplet : ChildVisualApplet
    {
        private const string m_Use = "UseApplication";
        private const string m_Detail = "ApplicationDetail";

        protected override string PageUrl
        {
            get { return PagePath + "/UseApplicationDetail.aspx"; }
        }

        public Result InitView(IUseApplication application)
        {
            CompList.Add(application, m_Use);
            CompList.Add(NewComponent("Welririx.CDR.Use.ApplicationDetail"), m_Detail);
            return OpenModalWindow(PageUrl, 700, 500, "Application Details");
        }

        /// <summary>Shows the detail of the key for editing.</summary>
        public Result OnSelectDetail(object key)
        {
            IApplicationDetail detail = (IApplicationDetail)NewComponent("Welririx.CDR.Use.ApplicationDetail");
            detail.ApplicationDetailKey = Converter.CastToInt(key);
            Result result = detail.LoadByKey();
            if (result.IsSuccess && !result.IsNoDataFound)
                CompList.Add(detail, m_Detail);
            return result;
        }

        public Result OnSaveDetail()
        {
            IApplicationDetail detail = (IApplicationDetail)CompList.GetByID(m_Detail);
            if (detail.ApplicationDetailKey <= 1)
                return new Result(1, ResultSeverity.Error, "Pick a detail in the grid first.");
            Result result = detail.UpdateApplicationDetail();
            if (result.IsSuccess)
                result += ((IUseApplication)CompList.GetByID(m_Use)).ApplicationDetails.Load();
            return result;
        }
    }
}
