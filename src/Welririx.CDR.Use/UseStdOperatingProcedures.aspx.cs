using System;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// The window that shows the standard operating procedure of the application's type.
    /// </summary>
    public class UseStdOperatingProcedures : Welririx.UI.Web.Controls.Page
    {
        public Welririx.UI.Web.Controls.ScrollPanel spbStdOpProc;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

        override protected void OnInit(EventArgs e)
        {
            HeaderTitle = "Standard Operating Procedures";
            base.OnInit(e);
        }
    }
}
