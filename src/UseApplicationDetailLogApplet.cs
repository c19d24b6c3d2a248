/*
 * Builds an application detail component and its log collection from a key, registers both in
 * CompList, loads them when the key is non-empty, and opens the log page in a popup window.
 */
using System;

using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.Core;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Summary description for UseApplicationDetailLogApplet.
	/// </summary>
	public class UseApplicationDetailLogApplet : ChildVisualApplet
	{
		// Component list keys
		private const string m_DETAIL		= "Detail";
		/// <summary>
		/// The log page looks up both components in CompList by these keys.
		/// </summary>
		private const string m_DETAILLOG	= "DetailLog";

		/// <summary>
		/// If the base call throws, the error box is shown and Success is still returned.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			
			try
			{
				result = base.SetDefaultValues();
			}
			catch(Exception e)
			{
				this.OpenErrorBox(e);
			}
			return result;
		}

		public override Result InitView(object oKey)
		{
			Result result = Result.Success;
			
			try
			{
				// A null key throws here, so the catch shows the error box and the method returns
				// Success.
				string strDetail = oKey.ToString();

				IApplicationDetail oDetail = (IApplicationDetail) this.NewComponent("Welririx.CDR.Use.ApplicationDetail");

				IApplicationDetailLogCollection oDetailCol = (IApplicationDetailLogCollection) this.NewComponent("Welririx.CDR.Use.ApplicationDetailLogCollection");

				if (oDetail != null && oDetailCol != null)
				{
					CompList.Add(oDetail, m_DETAIL);
					CompList.Add(oDetailCol, m_DETAILLOG);

					// With an empty key, unloaded components are still registered and the window
					// still opens.
					if (strDetail.Length > 0)
					{
						// A non-numeric key such as "12a" makes int.Parse throw, and the catch
						// handles it.
						oDetail.ApplicationDetailKey = int.Parse(strDetail);
						oDetailCol.ApplicationDetail = int.Parse(strDetail);
						result = oDetail.LoadByKey();

						// The log collection loads only if the detail loaded; the window opens
						// either way.
						if (result.IsSuccess)
						{
							result = oDetailCol.Load();
						}
					}
										
					this.OpenWindow(PagePath + "/UseApplicationDetailLog.aspx", 673, 536);
				}
			}
			catch(Exception e)
			{
				this.OpenErrorBox(e);
			}	
			return result;
		}
	}
}
