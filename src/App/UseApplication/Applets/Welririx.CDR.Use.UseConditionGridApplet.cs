using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Resources;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Grid applet over the conditions of one use application. It registers the use application
	/// component under m_Use and keeps the client IDs of the grids it may update in view state.
	/// </summary>
	public class UseConditionGridApplet : Welririx.UI.Web.ContainedVisualApplet
	{
		//*****GLOBAL STATIC VARIABLES DECLARATION******
		const string m_Use = "UseApplication";
		const int m_nActionAdd = 1;
		const int m_nActionUpd = 2;
		const string m_GridNames = "GridNames";
		private ArrayList m_GridNamesList = null;
		private string m_KeyFromPopup = "KeyFromPopup";
		
		//*****END OF GLOBAL STATIC VARIABLES DECLARATION******
		/// <summary>
		/// Defines a Condition Applet to manage conditions for Use Application.
		/// </summary>
		public UseConditionGridApplet()
		{
		}

		protected override string PageUrl
		{
			get
			{
				return (PagePath + "/UseConditionGrid.ascx");
			}
		}

		protected string SessionPopupSource
		{
			// The key is built per instance, so two instances of this applet in one session keep
			// separate popup sources.
			get { return (VContext.InstanceId + "_SOURCE"); }
		}
			
		/// <summary>
		/// SaveStateValue(m_KeyFromPopup, false) runs before the base result is checked, so the
		/// flag always exists in state.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Welririx.Core.Result		result		= base.SetDefaultValues();
			SaveStateValue(m_KeyFromPopup, false);

			// This is also needed, so SaveStateSettings will save the ArrayList into 
			// the specified state. The ArrayList will tkeep the explicit support GridState
			// names for the Delegate. This is used, so user won't update the grid if one is not
			// found on the same level with the applet. This problem may occure if the applet is 
			// called from a delegate, that has more then one applet, with grid data.
			m_GridNamesList = new ArrayList();
		
			if (result.IsSuccess)
			{
				if (CompList != null)
					CompList.Clear();
			    
				CompList.Add("Welririx.CDR.Use.UseApplication", m_Use);
			}
			return result;
		}

		protected override void CleanUpStateSettings()
		{
			//The following is a good place to clear any applet state values that should not
			//be recreated when using this applet.  These applet state values would have been
			//saved in the SaveStateSettings method override.
			base.CleanUpStateSettings();
			// These three keys are cleared so that a reused applet instance starts without the
			// previous grid names, popup flag or edge setting.
			ClearStateValue(m_GridNames);
			ClearStateValue(m_KeyFromPopup);
			ClearStateValue("ExtCond");
		}
		
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			// This is null when no list was saved. Later Add calls are guarded against null, but
			// GetGridID is not.
			m_GridNamesList = (ArrayList) GetStateValue(m_GridNames);

			//The following is a good place to restore any applet specific state values as they
			//would have been saved in the SaveStateSettings method override.

			return result;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings (final);
			SaveStateValue(m_GridNames, m_GridNamesList);
		
		    //The following is a good place to save any applet specific state values that should be
			//saved if the applet is to be compatible with the workspace manager.
		}
		
		// Check current key and present form of component for edit / add
		public override Result InitView(object key)
		{
			Result result = Result.Success;
			
			if (result.IsSuccess)
			{
				// A null key returns Success without calling base.InitView.
				if ((key != null))
				{
					// Only integer keys above 1 load the use application. Other keys still reach
					// base.InitView.
					if ((key is System.Int32) && ((int) key > 1))
					{
						// compoment key
						IUseApplication appCon = (IUseApplication) CompList.GetByID(m_Use);
						appCon.Clear();
						
						appCon.UseApplicationKey = (int) key;
						result = appCon.LoadByKey();
					}
					result = base.InitView (key);
				}
			}	
			return result;
		}

		//Check current key and present form of component for edit / add
		public override Result InitViewEx(object key, Welririx.UI.Web.Controls.UserControlContainer ucc)
		{
			Result result = Result.Success;

			// The base runs first. A failure skips both grid collection and the key load.
			result = base.InitViewEx(key, ucc);

			
			if (result.IsSuccess)
			{
				IUseApplication appCon;

				System.Web.UI.ControlCollection cc = ucc.Controls;
				// Only children and grandchildren of the container are searched, so grids nested
				// deeper are not recorded.
				if (ucc.Controls.Count > 0)
				{
					// this flag is used in InitialLoad, to make the grid follow the container edges
					SaveStateValue("ExtCond", true);
					foreach (Control c in cc)
					{
						if (c != null)
						{
							foreach (Control c1 in c.Controls)
							{
								if (c1 != null)
								{
									// store all grid names
									Grid grd = c1 as Grid;
									if (grd != null)
									{
										if ((m_GridNamesList != null) && (grd.ClientID.Length > 0))
											m_GridNamesList.Add(grd.ClientID.ToString());
									}
								}
							}
						}
					} // end for each
				}
				
		 		if ((key != null) && (key is System.Int32) && ((int) key > 1))
				{
					// compoment key
					appCon = (IUseApplication) CompList.GetByID(m_Use);
					appCon.Clear();
						
					appCon.UseApplicationKey = (int) key;
					result = appCon.LoadByKey();
				}
			}	
			return result;
		}
		
		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			
			// Both delegate types get the same access setup. The match is a case-insensitive
			// substring of the parent applet ID.
			string par = ParentDelegate.AppletID;
			Grid grd = (Grid) FindControl("gConditions");
			if (grd != null)
			{
				if ((GetStateValue("ExtCond") != null) && (bool) GetStateValue("ExtCond"))
				{
					grd.FollowsBottomEdge = true;
					grd.FollowsRightEdge = true;
				}
				// check it applet is called from Use / Review record
				if (par.ToUpper().IndexOf("USEINSPECTIONRECORDRESULT") != -1)
				{
					result += SetAccessIdsFromRevType();
				}
				else 
				if (par.ToUpper().IndexOf("USEREVIEWRECORDRESULT") != -1)
				{
					result += SetAccessIdsFromRevType();
				} 
		 	
				// The own grid is added here as well as in InitViewEx. Duplicates are harmless
				// because GetGridID stops at the first match.
				if ((m_GridNamesList != null) && (grd.ClientID.Length > 0))
					m_GridNamesList.Add(grd.ClientID.ToString());
			}
			return result;
		}

		public override Result OnValidate()
		{
			Result result = Result.Success;
			result = base.OnValidate();
			
			return result;
		}

		/// <summary>
		/// Returns false only when no condition type exists for the application type. A code of one
		/// space counts as no approval code.
		/// </summary>
		private bool CheckBeforeAddOrUpdate(ICondition UseCond, int nAction)
		{
			bool retVal = true;
			Result result = Result.Success;
			IConditionType condType = (IConditionType) NewComponent("Welririx.CDR.Use.ConditionType");
			
			if((UseCond.ApprovalCode != null) && (UseCond.ApprovalCode.Code.Length > 0) && (UseCond.ApprovalCode.Code.CompareTo(" ") != 0))
			{
				// If update - check ApprovalCode
				if(nAction == m_nActionUpd)
				{
					ICondition oldAppl = (ICondition) NewComponent("Welririx.CDR.Use.Condition");
					if(oldAppl != null)
					{
						oldAppl.ConditionKey = UseCond.ConditionKey;
						oldAppl.LoadByKey();
						if ((oldAppl.ApprovalCode.Code.Length > 0 && (oldAppl.ApprovalCode.Code.CompareTo(UseCond.ApprovalCode.Code) != 0)) ||
							((oldAppl.ApprovalCode.Code.Length == 0) && (UseCond.ApprovalCode.Code.Length > 0)))
						{
							UseCond.ApprovedDateTime = ServerApplication.GetDateNow();
							UseCond.ApprovedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
							UseCond.IsApproved = true;
						}
					}
				}
				else if(UseCond.ApprovalCode.Code.Length > 0)
				{
					UseCond.ApprovedDateTime = ServerApplication.GetDateNow();
					UseCond.ApprovedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
					UseCond.IsApproved = true;
				}
			}
			//
			//Set AppliedBy for add only
			if(nAction == m_nActionAdd)
			{	
				UseCond.AppliedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
				UseCond.AppliedDateTime = ServerApplication.GetDateNow();
				UseCond.IsComputerGenerated = false;
			}
			//
			//Get IsSupervisirApprovalRequired from related condition type
			UseCond.IsSupervisorRequired = false;
			if(condType != null)
			{
				condType.ApplicationType = UseCond.UseApplication.ApplicationType;
				condType.Code = UseCond.ConditionType.Code;
				result = condType.ValidateConditionType();
				if (result.IsSuccess)
				{
					// When the validated type key differs from the row: without the popup flag,
					// the validated key overwrites the row; with it, the popup key wins and the
					// type is reloaded by that key.
					if (condType.ConditionTypeKey != UseCond.ConditionType.ConditionTypeKey)
					{
                		bool fromPopup = (bool) GetStateValue(m_KeyFromPopup);
						if (!fromPopup)
						{
							UseCond.ConditionType.ConditionTypeKey = condType.ConditionTypeKey;
							SaveStateValue(m_KeyFromPopup, false);
						}
						else
						{
							condType.ConditionTypeKey = UseCond.ConditionType.ConditionTypeKey;
						}
					}
					result = condType.LoadByKey();
					if (result.Code != 100)
					{
						UseCond.IsSupervisorRequired = condType.IsSupervisorApprovalRequired;
					}
				}
				else if (result.IsNoDataFound)
				{
					OpenMessageBox("Condition Type is not defined for the specified Application Type");
					retVal = false;
				}
			}
			return retVal;		
		}

		private Result DoAddOrUpdateCondition(int nAction)
		{
			Result result = Result.Success;
			IConditionType condType = (IConditionType) NewComponent("Welririx.CDR.Use.ConditionType");
			ICondition cond = (ICondition) NewComponent("Welririx.CDR.Use.Condition");
			string grdN = "gConditions";
			string dbDateString;
			string strVal;

			IUseApplication appCon = (IUseApplication) CompList.GetByID(m_Use);
			
			if(appCon != null)
			{
				// These key conversions are outside any try, so a non-numeric cell throws out of
				// the method. Only the date conversions become result 1004.
				string strName = GetGridCellData("ConditionType.ConditionTypeKey", grdN, nAction);
				int nKeyFromPopup = (int) TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(strName);
				// if update, load key from grid
				if(nAction == m_nActionUpd)
				{				
					// On update, the stored condition is loaded first, so fields not copied from
					// the grid keep their saved values.
					string strKey = GetGridCellData("ConditionKey", grdN, nAction);
					cond.ConditionKey = (int) TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(strKey);
					cond.LoadByKey();
				}
				else
				{
					cond.UseApplication = appCon;
				}
				cond.ConditionType.Code = GetGridCellData("ConditionType.Code", grdN, nAction);
				cond.ConditionType.ConditionTypeKey = nKeyFromPopup;
            
				cond.ApprovalCode.Code = GetGridCellData("ApprovalCode.Code",  grdN, nAction);

				if (nAction == m_nActionUpd)
				{
					dbDateString=GetGridCellData("ApprovedDateTime", grdN, nAction);	
					try 
					{
						cond.ApprovedDateTime = (DateTime) TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(dbDateString);
					}
					catch(Exception e) 
					{
						result = new Result(1004L, ResultSeverity.Error,
							e.ToString());
					}
					if(result.IsSuccess)
                        cond.ApprovedBy.EmployeeID = GetGridCellData("ApprovedBy.EmployeeID", grdN, nAction);
		   
					if(result.IsSuccess)
                        cond.AppliedBy.EmployeeID = GetGridCellData("AppliedBy.EmployeeID", grdN, nAction);
			
					if (result.IsSuccess)
					{
						dbDateString = GetGridCellData("AppliedDateTime", grdN, nAction);
						try 
						{
							cond.AppliedDateTime = (DateTime) TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(dbDateString);
						}
						catch(Exception e) 
						{
							result = new Result(1004L, ResultSeverity.Error,
								e.ToString());
						}
					}
		    
					strVal = GetGridCellData("IsSupervisorRequired", grdN, nAction);
					// Only an exact "Y" sets the flag. Anything else, including an empty cell,
					// clears it.
					cond.IsSupervisorRequired = (strVal.ToString() == "Y" ? true : false);
				}

				if(result.IsSuccess)
                     cond.AssignedTo.EmployeeID = GetGridCellData("AssignedTo.EmployeeID", grdN, nAction);
				
				if(result.IsSuccess)
					cond.Comments = GetGridCellData("Comments", grdN, nAction);

				// do action
				if (nAction == m_nActionUpd && result.IsSuccess)
				{
					string strKey = GetGridCellData("ConditionKey", grdN, nAction);
					cond.ConditionKey = (int) TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(strKey);
  				    result = appCon.UpdateCondition(cond);
				}
				else if (result.IsSuccess)
					result = appCon.AddCondition(cond);
				
                // The grid refresh and the reload happen whatever the add or update returned, but
                // only for application keys above 1.
                if (appCon.UseApplicationKey > 1)
				{
					string grdName = GetGridID(grdN);
                    GridState gs = (GridState) GetControlValue(grdName);
					if (gs != null)
					{
						gs.Refresh(true);
					}
					appCon.LoadByKey();
				}
			}
			return result;
		}
		
		public Result OnConditionAdd()
		{
			Result result = Result.Success;
	
			try
			{
				IUseApplication appCon = (IUseApplication) CompList.GetByID(m_Use);
									
				if (appCon != null)
				{
					// The action constant is passed in the key position. LoadCondition is the
					// callback that refreshes the grid when the child closes.
					result = CallChildApplet("Welririx.CDR.Use.UseConditionApplet",
						new Welririx.UI.Web.Events.EventDelegate(LoadCondition), 
						m_nActionAdd,
                     appCon.UseApplicationKey,
						"Add");
						
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			
			return result;
		}

		/// <summary>
		/// The condition collection is reloaded before the refresh, so the grid shows what the
		/// child applet saved.
		/// </summary>
		public Result LoadCondition(params object[] keys)
		{
			Result result = Result.Success;
			GridState gs = (GridState) GetControlValueContaining("gConditions");
			if (gs != null)
			{
				IUseApplication appCon = (IUseApplication) CompList.GetByID(m_Use);
				appCon.Conditions.Load();

				gs.Refresh(true);
			}
			return result;
		}	

		public Result OnConditionChange(object key)
		{
			Result result = Result.Success;
		
			try
			{
				IUseApplication appCon = (IUseApplication) CompList.GetByID(m_Use);
				
				if (appCon != null)
				{
					result = CallChildApplet("Welririx.CDR.Use.UseConditionApplet",
						new Welririx.UI.Web.Events.EventDelegate(LoadCondition), 
						key,
                     appCon.UseApplicationKey,
						"Update");
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			
			return result;
		}

		public Result OnConditionDelete()
		{
			Result result = Result.Success;
			ICondition cond = (ICondition) NewComponent("Welririx.CDR.Use.Condition");
			IUseApplication appCon = (IUseApplication) CompList.GetByID(m_Use);

			string grdName = GetGridID("gConditions");
		  	if (grdName != null)
			{
				object gridValue = GetControlValue(grdName);
				if (gridValue is GridState)
				{
					ArrayList deletedKeys = ((GridState) gridValue).DeletedKeys;
					// The delete runs only when exactly one row was removed. With zero or several
					// removed rows nothing is deleted, but the grid is still refreshed.
					if (deletedKeys.Count == 1)  // only one row should deleted in the grid !
				    {
						//load the sub component first
                  string strID = deletedKeys[0].ToString();
						try 
						{
							cond.ConditionKey = (int) TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(strID);
						}
						catch(Exception e) 
						{
							result = new Result(1004L, ResultSeverity.Error,
								e.ToString());
						}
						
						// Condition keys of 0 and 1 are never passed to DeleteCondition.
						if(result.IsSuccess && (cond.ConditionKey > 1))
							result = appCon.DeleteCondition(cond);
					}
					
					if ((appCon != null) && (appCon.UseApplicationKey > 1))
					{
						GridState gs = (GridState) GetControlValue(grdName);
						if (gs != null)
						{
							gs.Refresh(true);
						}
						appCon.LoadByKey();
					}
				}
							
			}
			return result;
		}
		
		public Result UseConditionTypePopup()
		{
			Result result = Result.Success;
			object[] filter = new object[2];
			// filter[1] stays null when no use application is registered. The popup then gets only
			// the first filter value.
			filter[0] = (bool) true;
			IUseApplication appCon = (IUseApplication) CompList.GetByID(m_Use);
			if (appCon != null)
			{
				if (!appCon.IsLoaded)
				    appCon.LoadByKey();

                filter[1] = appCon.ApplicationType.ApplicationTypeKey;
			}
			
			// The source control ID is parked in session, so PopupClosed can write the selected
			// key back to it.
			VContext.Session[this.SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Use.UseConditionTypePopupApplet", 
				new EventDelegate(PopupClosed), filter);
			return(result);
		}
		
		public Result PopupClosed(params object[] info)
		{
			GridState cond = FindGridState("gConditions");
			// The popup result is applied only once. The session entry is removed below, so a
			// second close without a new popup does nothing.
			if ((info != null) && (info.Length > 0) && (info[0] is GridState) && 
				(VContext.Session[this.SessionPopupSource] != null))
			{
				string id = (string) VContext.Session[this.SessionPopupSource];
				VContext.Session.Remove(this.SessionPopupSource);
				GridState gs = info[0] as GridState;
			
				if ((gs != null) && (gs.SelectedRows.Count > 0))
				{
                    int intVal;

					// Each selected row writes its type key into the editor record, so with
					// several rows the last qualifying one wins. int.Parse throws on a non-numeric
					// cell.
					foreach(GridState.GridRow item in gs.SelectedRows)
					{
						foreach(GridState.GridCell cell in item.Cells)
						{
							if (cell.Column.ID != null)
							{
								if (cell.Column.Bind.CompareTo("ConditionType.ConditionTypeKey") == 0)

								{
									intVal = int.Parse(cell.Value.ToString());
									if (intVal > 1)
									{
										if (cond == null)
											break;
										cond.SetCellValue("_EDITOR_RECORD_", 
											cond.Columns[10], 
                                             intVal);
										break;
									}
								}
							}
						}
					}
				}
							
				// This reads gs after the loop, although the null check above covered only the row
				// loop.
				if (gs.SelectedKey != null)				
                {
 					return SetControlValue(id, Welririx.Core.Converter.CastToString(gs.SelectedKey));
				}
			}
			return Result.Success;
		}
			
		/**********************
		 *
		 * Function:    GetGridCellData
		 *
		 * Description: The method can retrieve a grid cell value from the given grid name by
		 *				specifing the grid cell binding. This can be done only if only one row is
		 *				currently added to the grid.
		 * Inputs:	    sBind     -- Grid cell bind name, for which the user wants to retrieve value
		 *				sGridName -- Grid name, from which the user wants to retrieve value
		 * Outputs:     The value for the given grid name and grid cell bind name
		 */
		private string GetGridCellData(string sBind, string sGridName, int nActionFlag)
		{
			string strValue="";
			string strGridName="";
			
			if ((sGridName != null) && (sGridName.Length > 0))
			{
			    strGridName = GetGridID(sGridName);
				if (strGridName != null)
				{
					GridState gs = GetControlValue(strGridName) as GridState;
					if (gs != null)
					{
						GridState.GridRowCollection grc = null;
						// Any flag other than m_nActionAdd reads the updated rows.
						if(nActionFlag == m_nActionAdd)
						{
							grc = gs.AddedRows;
						}
						else
						{
							grc = gs.UpdatedRows;
						}
						// Exactly one added or updated row is required. Otherwise, or when the
						// grid or bind is not found, an empty string is returned.
						if(grc.Count == 1)
						{
							// currently only single row is supported
							// because of this condition !
							foreach(GridState.GridCell cell in grc[0].Cells)
							{
								if (cell.Column.ID != null)
								{
									if (cell.Column.Bind.CompareTo(sBind) == 0)
									{
										strValue = cell.Value.ToString();
										break;
									}
								}
							}
						}
					}
				}
			}
			return strValue;
		}

		/**********************
		 *
		 * Function:    GetGridID
		 *
		 * Description: The method can retrieve a grid name from the global array list, that can contain
		 *				many grids of the Delegate.
		 *
		 * Inputs:	    sGridID -- Explicit Support Grid ID, for which the user wants to find group
		 * Outputs:     The group name for the given grid ID
		 */
		private string GetGridID(string sGridID)
		{
			string retVal = "";

			// Returns the first name ending with sGridID. With no match, it returns the last name
			// in the list, and an empty list gives "".
			foreach (object obj in m_GridNamesList)
			{
				retVal = (string)obj;
				if (retVal.EndsWith(sGridID))
					break;
			}
			return retVal;
		}

		private GridState FindGridState(string sGridID)
		{
			string sGridIDLocal = "_" + sGridID;
			IDictionaryEnumerator e = VContext.ControlValues.GetEnumerator();
			while(e.MoveNext())
			{
				// This matches the exact key or any key containing "_" plus the ID. The first
				// match in enumeration order is returned.
				if ((e.Key.ToString() == sGridID) || (e.Key.ToString().IndexOf(sGridIDLocal) != -1))
				{
					// The type is compared by full name, so subclasses of GridState are not
					// returned.
					if (e.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
						return (GridState) e.Value;
				}
			}
			return null;
		}

		private Result SetAccessIdsFromRevType()
		{
			Result result=Result.Success;
			
			if (ParentDelegate != null)
			{
				string baseAccessPath = (string) GetDelegateProperty(ParentDelegate, "BaseAccessPath");
				string strAccId = "";

				string accessType = (string) GetDelegateProperty(ParentDelegate, "AccessType");
				
				
				if ((baseAccessPath != null) && (accessType != null))
				{

					// An unknown AccessType leaves strAccId empty, so the status-specific paths
					// below start at "View Conditions/".
					switch(accessType)
					{
							// Access for the Review Record Results is calles from the Review Information delegate, so set here accordingly
						case "ReviewRecordResult":
							strAccId  = "CDR/Use/Status Codes/Review/Record Review Results/";
							break;
							// Access for the Inspection Record Results is calles from the Inspection Information delegate, so set here accordingly
						case "InspectionRecordResult":
							strAccId  = "CDR/Use/Status Codes/Inspection/Record Inspection Results/";
							break;
						default:
							break;
					}
	
					Grid gr = (Grid) FindControl(GetDecoratedName("gConditions"));
					if (gr != null)
					{
						IUseApplication appCon = (IUseApplication) CompList.GetByID(m_Use);

						// Each right is checked against the base path and a path ending in the
						// current application status code. Changing the status changes which
						// rights apply.
						gr.CanAdd = CurrentUser.HaveAccRight( baseAccessPath + "View Conditions/View Conditions/Add", 
						    strAccId + "View Conditions/View Conditions/Add/Status/" +  
	                        appCon.UseApplicationStatus.Code);
						
						gr.CanEdit = CurrentUser.HaveAccRight(baseAccessPath + "View Conditions/View Conditions/Update", 
							strAccId + "View Conditions/View Conditions/Update/Status/" + 
	                        appCon.UseApplicationStatus.Code);
						
						gr.CanDelete = CurrentUser.HaveAccRight(baseAccessPath + "View Conditions/View Conditions/Delete", 
							strAccId + "View Conditions/View Conditions/Delete/Status/" + 
	                        appCon.UseApplicationStatus.Code);
						
						result += ShowControl(GetDecoratedName("gConditions"), 
							CurrentUser.HaveAccRight( baseAccessPath + "View Conditions/View Conditions/View Conditions", 
							strAccId + "View Conditions/View Conditions/View/Status/" + 
	                        appCon.UseApplicationStatus.Code) );
					}
				}
			}
			return result;
		}
		protected override Result LoadPrimaryComponent()
		{
			Result result = base.LoadPrimaryComponent ();
		
			if (ParentDelegate != null)
			{
				// This repeats the access setup of SetAccessIdsFromRevType, so path changes must
				// be made in both places.
				string baseAccessPath = (string) GetDelegateProperty(ParentDelegate, "BaseAccessPath");
				string strAccId = "";

				string accessType = (string) GetDelegateProperty(ParentDelegate, "AccessType");
				
				
				if ((baseAccessPath != null) && (accessType != null))
				{

					switch(accessType)
					{
							// Access for the Review Record Results is calles from the Review Information delegate, so set here accordingly
						case "ReviewRecordResult":
							strAccId  = "CDR/Use/Status Codes/Review/Record Review Results/";
							break;
							// Access for the Inspection Record Results is calles from the Inspection Information delegate, so set here accordingly
						case "InspectionRecordResult":
							strAccId  = "CDR/Use/Status Codes/Inspection/Record Inspection Results/";
							break;
						default:
							break;
					}
	
					Grid gr = (Grid) FindControl(GetDecoratedName("gConditions"));
					if (gr != null)
					{
						IUseApplication appCon = (IUseApplication) CompList.GetByID(m_Use);

						gr.CanAdd = CurrentUser.HaveAccRight( baseAccessPath + "View Conditions/View Conditions/Add", 
						    strAccId + "View Conditions/View Conditions/Add/Status/" +  
	                        appCon.UseApplicationStatus.Code);
						
						gr.CanEdit = CurrentUser.HaveAccRight(baseAccessPath + "View Conditions/View Conditions/Update", 
							strAccId + "View Conditions/View Conditions/Update/Status/" + 
	                        appCon.UseApplicationStatus.Code);
						
						gr.CanDelete = CurrentUser.HaveAccRight(baseAccessPath + "View Conditions/View Conditions/Delete", 
							strAccId + "View Conditions/View Conditions/Delete/Status/" + 
	                        appCon.UseApplicationStatus.Code);
						
						result += ShowControl(GetDecoratedName("gConditions"), 
							CurrentUser.HaveAccRight( baseAccessPath + "View Conditions/View Conditions/View Conditions", 
							strAccId + "View Conditions/View Conditions/View/Status/" + 
	                        appCon.UseApplicationStatus.Code) );
					}
				}
			}
			
			return result;
	    }
	}
}
