/*
 * Opens a modal deposits dialog for a single use application. SetDefaultValues registers a
 * use-application component under m_Use. InitView looks that component up, sets its key and loads
 * it, and on success opens the page named by PageUrl with a localized title.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CorW;
using Welririx.Common.Utility;
using Welririx.Common.UI;
using Welririx.Core.UI.Html;
using Welririx.Core.Security;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Summary description for UseViewDepositsApplet.
	/// </summary>
	public class UseViewDepositsApplet : ChildVisualApplet
	{
        #region Constants
        /// <summary>
        /// CompList ID shared by SetDefaultValues and InitView.
        /// </summary>
        private const String m_Use = "UseApplication";
        #endregion Constants

		#region InitView

		/// <summary>
		/// Initialize the applet
		/// </summary>
		/// <param name="objKey">Key</param>
		/// <returns></returns>
		public override Result InitView(Object objKey)
		{
			Result result = Result.Success;
			try
			{
                // Convert.ToInt32 accepts boxed numbers and numeric strings; a null key becomes 0.
                int nKey = Convert.ToInt32(objKey);

                IUseApplication comUse = (IUseApplication)CompList.GetByID(m_Use);
                if (comUse != null)
                    comUse.UseApplicationKey = nKey;
                
                result = comUse.LoadByKey();
                
                if (result.IsSuccess)
				{
                    String title = "Deposits";
                    // title starts as "Deposits" and is passed by ref so LoadLocalString can
                    // replace it with the localized text keyed "DepositTitle"; the window opens
                    // only if this also succeeds.
                    result += LoadLocalString(ref title, "DepositTitle");
                    if (result.IsSuccess)
                    {
                        // Show Deposits Applet
                        result = OpenModalWindow(PageUrl, 750, 536, title);
                    }
				}
			}
			catch (Exception theException)
			{
				// Exceptions are shown in an error box; the result returned is the last one
				// assigned.
				OpenErrorBox(theException);
			}
			return result;
		}
			
		#endregion InitView

		#region Defaults

        //PURPOSE:		populate the applets level fields for this applet
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            result = base.SetDefaultValues();

            //create instance of data objects needed by this applet object
            IUseApplication objUse = (IUseApplication)ServerApplication.NewComponent("Welririx.CDR.Use.UseApplication", null, CurrentUser);
            // Only a non-null component is registered.
            if (objUse != null)
                CompList.Add(objUse, m_Use);

            return result;
        }
		#endregion Defaults

		#region Data Access

		protected override Result InitialLoad()
		{
			Result result = Result.Success;
            // Only the base load runs; nothing extra is loaded for the deposits page.
            result += base.InitialLoad();

            return result;
		}

		#endregion

		#region "Constructors"
		public UseViewDepositsApplet()
		{
		}
		#endregion

        protected override string PageUrl
        {
            // InitView opens this page through OpenModalWindow.
            get { return PagePath + "/UseViewDeposits.aspx"; }
        }

	} // End Class: UseViewDepositsApplet
} // End Namespace: Welririx.CDR.Use
