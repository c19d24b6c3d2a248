/*
 * Read-only modal view of one inspection. InitView loads the inspection by key and returns an
 * error when there is none. Otherwise it registers the inspection under "Inspection" for the page
 * and opens the window.
 */
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Shows one inspection: its application, type, due date, inspectioner and result.
    /// </summary>
    public class UseInspectionViewerApplet : ChildVisualApplet
    {
        protected override string PageUrl
        {
            get { return PagePath + "/UseInspectionViewer.aspx"; }
        }

        public override Result InitView(object key)
        {
            Inspection inspection = new Inspection { InspectionKey = Converter.CastToInt(key) };
            if (inspection.LoadByKey().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "There is no inspection " + key + ".");
            // The page looks the inspection up under this id.
            CompList.Add(inspection, "Inspection");
            return OpenModalWindow(PageUrl, 500, 300, "Inspection");
        }
    }
}
