/*
 * Read-only modal view of one review. InitView loads the review by key and returns an error when
 * there is none. Otherwise it registers the review under "Review" for the page and opens the
 * window.
 */
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Shows one review: its application, type, due date, reviewer and result.
    /// </summary>
    public class UseReviewViewerApplet : ChildVisualApplet
    {
        protected override string PageUrl
        {
            get { return PagePath + "/UseReviewViewer.aspx"; }
        }

        public override Result InitView(object key)
        {
            Review review = new Review { ReviewKey = Converter.CastToInt(key) };
            if (review.LoadByKey().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "There is no review " + key + ".");
            // The page looks the review up under this id.
            CompList.Add(review, "Review");
            return OpenModalWindow(PageUrl, 500, 300, "Review");
        }
    }
}
