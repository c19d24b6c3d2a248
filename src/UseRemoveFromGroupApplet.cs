/*
 * Drives a modal page that removes one application from the application groups selected in a grid.
 * SetDefaultValues registers an empty application component under m_Use. InitView stores the
 * application key in state, loads that component and opens the window.
 * OnRemoveFromApplicationGroup reloads the application from the stored key, reads the selected
 * group keys and deletes one group link per key before closing.
 */
using System;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.CDR;
using Welririx.AddressApplet;

namespace Welririx.CDR.Use
{
	public class UseRemoveFromGroupApplet : ChildVisualApplet
	{
		const string m_Use = "UseApplication";

		public UseRemoveFromGroupApplet()
		{
		}

		protected override string PageUrl
		{
			get { return PagePath + "/UseRemoveFromGroup.aspx"; }
		}

		/// <summary>
		/// The session variable used to store the calling source ID (window number)
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return VContext.InstanceId + "_SOURCE";
			}
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings(); 
			// Clears both state entries this applet writes: the popup source and the key saved by
			// InitView.
			ClearStateValue(this.SessionPopupSource);
			ClearStateValue("ApplicationKey");
		}

		protected override Result SetDefaultValues()
		{
			Result oResult = Result.Success;

			try
			{
				oResult = base.SetDefaultValues();
			
				IUseApplication oApplication = (IUseApplication)ServerApplication.NewComponent("Welririx.CDR.Use.UseApplication", null, this.CurrentUser);
				if (oApplication != null)
				{
					CompList.Add(oApplication, m_Use);
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return oResult;
		}

		protected override Result InitialLoad()
		{
			Result oResult = Result.Success;
			oResult = base.InitialLoad();
			return oResult;
		}

		/// <summary>
		/// oKey must be a boxed int; any other value throws on the cast and is shown in an error
		/// box. The key is saved to state because OnRemoveFromApplicationGroup reloads the
		/// application from it rather than relying on the component's current contents.
		/// </summary>
		public override Result InitView(object oKey)
		{
			Result oResult = Result.Success;

			try
			{
				IUseApplication oApplication = (IUseApplication)CompList.GetByID(m_Use);
				if (oApplication != null)
				{
					int iKey = (int)oKey;

					SaveStateValue("ApplicationKey", iKey);
					oApplication.UseApplicationKey = iKey;
					oApplication.LoadByKey();
					oResult =  OpenModalWindow(this.PageUrl, 650, 446, "Remove From Group");
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}

			return oResult;
		}

		public Result OnRemoveFromApplicationGroup()
		{
			Result			oResult = Result.Success;
			GridState		gsGroup = (GridState) GetControlValueContaining("gApplicationGroups");

			// With no grid state or no selected rows, nothing is deleted and the modal view still
			// closes.
			if( gsGroup != null && gsGroup.SelectedRows.Count != 0 )
			{
				int[] aiGroupKeys =	GetMultipleGroupKeys();		
						
				//Get the application
				int iApplicationKey = (int) GetStateValue("ApplicationKey");
				IUseApplication oApplication = (IUseApplication) CompList.GetByID(m_Use);
				oApplication.UseApplicationKey = iApplicationKey;
				oApplication.LoadByKey();
						
				//For each of the selected rows, Remove the application from the application group
				foreach (int iGroupKey in aiGroupKeys)
				{
					// A fresh link component is created for each group key; it is identified by
					// the application's ApplicationKey plus that group key, loaded, then deleted,
					// and the delete results are combined with +=.
					IApplicationGroupLink oApplicationGroupLink = (IApplicationGroupLink)NewComponent("Welririx.CDR.ApplicationGroupLink");
					if (oApplicationGroupLink != null)
					{
						//set and load the application group link
						oApplicationGroupLink.Application.ApplicationKey = oApplication.Application.ApplicationKey;
						oApplicationGroupLink.ApplicationGroup.ApplicationGroupKey = iGroupKey;
						oApplicationGroupLink.LoadByKey();

						//Delete the Applicationlink
						oResult += oApplicationGroupLink.Delete();
					}
				}
			}
			return CloseModalView();
		}

		/// <summary>
		/// Returns multiple group keys for the Applications Grid.  It gets called only
		/// whn multiple rows are selected.
		/// </summary>
		/// <returns></returns>
		private int[] GetMultipleGroupKeys()
		{
			// Returns null when the grid state is missing or nothing is selected. Otherwise the
			// array is sized to the selected-row count and filled in row order from each row's
			// first cell bound to ApplicationGroup.ApplicationGroupKey. A row without such a cell
			// leaves a trailing slot at 0: three selected rows with keys in two give [k1, k2, 0].
			int[] aiGroupKeys = null;
			int iIndex = 0;

			GridState gsGroup = (GridState) GetControlValueContaining("gApplicationGroups");

			// The grid is found by name fragment only to learn its full identifier, and its value
			// is then read again by that identifier.
			string sIdentifier = gsGroup.ID;

			//set object equal to the Applications Grid
			GridState state = GetControlValue(sIdentifier) as GridState;
			if( state != null)
			{
				if( state.SelectedRows.Count != 0 )
				{
					aiGroupKeys = new int[state.SelectedRows.Count];

					foreach (GridState.GridRow row in state.SelectedRows)
					{
						foreach (GridState.GridCell cell in row.Cells)
						{
							if (cell.Column.ID != null &&
								cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
							{
								aiGroupKeys[iIndex] = int.Parse(cell.Value.ToString());
								iIndex++; 
								break;           
							}
						}
					}
				}
			}
			return aiGroupKeys;
		}
	}
}
