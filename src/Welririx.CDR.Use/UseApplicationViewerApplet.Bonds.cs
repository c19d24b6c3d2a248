using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// The viewer's bonds: a row added to the bonds grid posts the bond picked in the Bond box's lookup
	/// (the viewer's BondApplication) for the application.
	/// </summary>
	public partial class UseApplicationViewerApplet
	{
		public Result OnAddBond()
		{
			Result sResult = Result.Success;
			BondApplication oBondApplication = (BondApplication)CompList.GetByID(m_COMPID_BondApplication);
			IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APPL);
			if (oBondApplication != null && oUseApplication != null && oBondApplication.Bond.BondKey > 1)
			{
				oBondApplication.Application = oUseApplication.Application.ApplicationKey;
				sResult = oBondApplication.Add();
				oBondApplication.Clear();
				oUseApplication.LoadByKey();
			}

			return sResult;
		}
	}
}
