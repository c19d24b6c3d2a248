/*
 * Declares the page's form, group box, comments control, edit boxes and navigation bar as
 * protected fields, which ASP.NET fills from controls with matching IDs. Page_Load is empty, so
 * loading behavior comes only from InfoViewerPage.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.Use
{
	/// <summary>
	/// Summary description for UseInformationViewerEventLogGridUpdate.
	/// </summary>
	public class UseInformationViewerEventLogGridUpdate : InfoViewerPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected GroupBox GroupBox1;
        protected HTMLComments HTMLComments1;
        protected EditBox ebStoppedBy;
        protected EditBox ebStartedBy;
        protected EditBox ebTotalTime;
        protected EditBox ebLogFromDate;
        protected EditBox ebLogType;
        protected EditBox ebLogToDate;
        protected NavigationBar NavigationBar1;

    	protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
