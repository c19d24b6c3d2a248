/*
 * User control whose only member is an empty Page_Load, which this class does not attach to any
 * event, so it adds no server-side behaviour.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welririx.Core.BatchProcessing;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use {
    /// <summary>
    /// Summary description for UseApplicationViewerDetailCommentsTab
    /// </summary>
    public class UseApplicationViewerDetailCommentsTab: System.Web.UI.UserControl {
        protected void Page_Load(object sender, EventArgs e) {
        }
    }
}
