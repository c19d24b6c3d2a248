/*
 * Opens a modal transactions dialog for one use application and, when the "CDR Billing" server
 * license is held, fills its fee-transaction grid. InitView loads the use-application component
 * registered by SetDefaultValues and opens the page from PageUrl. The same license test chooses
 * the billing page in PageUrl and gates LoadTransactionsGrid in InitialLoad, so the grid is filled
 * only when the billing page is chosen.
 */
using System;
using System.Data;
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
	/// Summary description for UseViewTransactionApplet.
	/// </summary>
	public class UseViewTransactionApplet : ChildVisualApplet
	{

		#region Constants

		private const String m_Use = "UseApplication";

		#endregion Constants

		#region InitView

		/// <summary>
		/// Initialize the applet
		/// </summary>
		/// <param name="objKey">Key</param>
		/// <returns></returns>
		public Result InitView(Object objKey)
		{
			Result result = Result.Success;
			try
			{
                // Convert.ToInt32 turns a null key into 0 and also accepts numeric strings.
                int nKey = Convert.ToInt32(objKey);

                IUseApplication comUse = (IUseApplication)CompList.GetByID(m_Use);
                if (comUse != null)
                    comUse.UseApplicationKey = nKey;
                
                result = comUse.LoadByKey();
                
                // The window opens only after the application loads, with "Transactions" as a
                // fixed title.
                if (result.IsSuccess)
				{
                    // Show Transactions Applet
                    result = OpenModalWindow(PageUrl, 750, 536, "Transactions");
				}
			}
			catch (Exception theException)
			{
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
			if (objUse != null)
				CompList.Add(objUse, m_Use);

			return result;
		}
		#endregion Defaults

		#region Data Access

        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            result += base.InitialLoad();

            // Same license test as in PageUrl, so the fee grid is loaded only when the billing
            // page is the one chosen.
            if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
            {
                // Load the fee transactions
                result += LoadTransactionsGrid();
            }

            return result;
        }

        /// <summary>
        /// Fetches the fee transactions through the use application's Application into a DataTable
        /// and hands them to gFeeTransactions, either the live control or its GridState.
        /// </summary>
        private Result LoadTransactionsGrid()
        {
            Result result = Result.Success;
            IUseApplication comUseApplication = (IUseApplication)CompList.GetByID(m_Use);
            if (comUseApplication != null)
            {
                DataTable myTable = new DataTable();

                // myTable is passed by ref, so the call can replace it; that is why it is checked
                // for null below.
                result += comUseApplication.Application.LoadFeeTransactionsBilling(ref myTable);

                Grid grdGrid = (Grid)FindControl("gFeeTransactions");
                if (grdGrid != null)
                {
                    // When the control exists on the current page, the rows go straight into it.
                    if (myTable != null)
                        result += grdGrid.AddData(myTable);
                }
                else
                {
                    // If the grid is not on the current page the state will have the grid
                    GridState grdState = (GridState)GetControlValue("gFeeTransactions");
                    // Without the control, the rows go to the grid's state from GetControlValue;
                    // if neither the control nor the state is available, the rows are not stored
                    // anywhere.
                    if (grdState != null && myTable != null)
                    {
                        result += grdState.AddData(myTable);
                    }
                }
            }

            return result;
        }

		#endregion

        protected override string PageUrl
        {
            get
            {
                // e.g. a user without the license gets PagePath + "/UseViewTransaction.aspx", and
                // a licensed user gets the billing page.
                if (!(CurrentUser.HasPurchasedServerLicense("CDR Billing")))
                    return PagePath + "/UseViewTransaction.aspx";
                else
                    return PagePath + "/UseViewTransactionBilling.aspx";
            }
        }

        //PURPOSE:		return the session key for saving the popup source
        protected string SessionPopupSource
        {
            // Session key built from the instance ID; an instance ID of "A1" gives "A1_SOURCE".
            get { return VContext.InstanceId + "_SOURCE"; }
        }

    } // End Class: UseViewTransactionApplet
} // End Namespace: Welririx.CDR.Use
