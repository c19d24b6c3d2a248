/*
 * Lets a user approve several use conditions of one use application in a single step, with a
 * second modal view for supervisor sign-off when any condition's type demands it. InitView with a
 * key list loads the application and each condition into the component list, then opens the
 * approval page; the shared Condition component holds the approval code and comments that
 * OnConditionSave copies onto every condition through UpdateCondition. When supervisor approval is
 * needed, OnConditionSave calls a child instance of this same applet, whose other InitView
 * overload receives the three components and opens the supervisor page, where OnConditionSuperSave
 * checks the supervisor's name, role, expiry and password before running the same updates. Updates
 * run inside a named transaction on the collection, which is committed and followed by
 * ProcessNextState on the application, or rolled back.
 */
namespace Welririx.CDR.Use
{
	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;


	/// <summary>
	/// Summary description for UseConditionMultiApprovalApplet.
	/// </summary>
	public class UseConditionMultiApprovalApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region Fields

		/// <summary>
		/// IDs under which components are stored in and fetched from CompList, so every method that
		/// shares a component must use the same constant.
		/// </summary>
		private const string			m_Conditions	= "Conditions";
		private const string			m_Condition		= "Condition";
		private const string			m_APPL			= "UseApplication";
		private const string			m_SupervisorApproval = "SupervisorApproval";
		private const string			m_PageNav		= "PageNav";
		#endregion

		public UseConditionMultiApprovalApplet()
		{
			
		}

		#region Properties
		protected override string PageUrl
		{
			get
			{
				return PagePath + @"/UseConditionMultiApproval.aspx";
			}
		}

		protected string SessionPopupSource
		{
			get
			{
				// Keyed per applet instance, so two instances in one session keep separate popup
				// initiators; CleanUpStateSettings removes this entry.
				return ((Context)VContext).InstanceId + "_SOURCE";
			}
		}
		#endregion Properties

		#region Private Methods

		/// <summary>
		/// Loads one condition per key into the collection already registered under m_Conditions.
		/// An empty key list, or a missing collection, returns Success with nothing loaded. The
		/// first failed load stops the loop and its result is returned, with the conditions loaded
		/// before it left in the collection.
		/// </summary>
		private Result CreateConditionCollection(ArrayList keys)
		{
			Result result = Result.Success;
			IConditionCollection Conditions = (IConditionCollection)CompList.GetByID(m_Conditions);

			if(Conditions != null)
			{
				ICondition objCondition;
				foreach(int key in keys)
				{
					objCondition = (ICondition)ServerApplication.NewComponent("Welririx.CDR.Use.Condition", null, CurrentUser);
					objCondition.ConditionKey = key;
					result = objCondition.LoadByKey();
					if(!result.IsSuccess)
					{
						break;
					}
					Conditions.Add(objCondition);
				}
			}

			return result;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Entry point for the child instance started from OnConditionSave: it stores the caller's
		/// collection, shared values and application under the same IDs, so OnConditionSuperSave
		/// finds them, then opens the small supervisor page.
		/// </summary>
		public Result InitView(IConditionCollection oConditions, ICondition oConditionValues, IUseApplication oUse)
		{
			Result result = Result.Success;

			CompList.Add(m_Conditions, oConditions);
			CompList.Add(m_Condition, oConditionValues);
			CompList.Add(m_APPL, oUse);
			
			result = OpenModalWindow( PagePath + @"/UseConditionSupervisor.aspx", 400, 166, "Supervisor Approval");
			return result;
		}

		/// <summary>
		/// Entry point for the main approval view. Any exception, including a cast of objUseKey
		/// that is not a boxed int, is shown in an error box and the result set so far is returned.
		/// </summary>
		public Result InitView(ArrayList keyList, object objUseKey)
		{
			Result result = Result.Success;

			try
			{
				SaveStateValue("ApplicationKey", objUseKey);
				ICondition condition			= (ICondition)ServerApplication.NewComponent( "Welririx.CDR.Use.Condition", null, CurrentUser);
				IUseApplication objUseApplication = (IUseApplication)ServerApplication.NewComponent("Welririx.CDR.Use.UseApplication", null, CurrentUser);
				IConditionCollection objConditions = (IConditionCollection)ServerApplication.NewComponent( "Welririx.CDR.Use.ConditionCollection", null, CurrentUser);
				if(objConditions != null)
					CompList.Add(objConditions, m_Conditions);
				if(objUseApplication != null)
					CompList.Add(objUseApplication, m_APPL);
				if (condition != null)
					CompList.Add(condition, m_Condition);

				objUseApplication.UseApplicationKey = (int)objUseKey;
				result = objUseApplication.LoadByKey();
	
				// Load results are combined, so the approval window opens only when the
				// application and every condition loaded.
				result += CreateConditionCollection(keyList);
				if(result.IsSuccess)
					result = OpenModalWindow(PageUrl, 600, 436, "Approve Conditions");

				
			}
			catch(Exception Err)
			{
				OpenErrorBox(Err);
			}
		
			return result;
		}

		#endregion

		#region Overridden Methods
		/// <summary>
		/// If the base load throws, the error is shown and Success is still returned, because
		/// result keeps its initial value.
		/// </summary>
		protected override Welririx.Core.Result InitialLoad()
		{
			Result result = Result.Success;
			try
			{
				result = base.InitialLoad();
				
			}
			catch(Exception Err)
			{
				OpenErrorBox(Err);
			}
			return result;
		}
		#endregion

		#region Used Defined Method
		/// <summary>
		/// Sends the popup an active-only filter and the application's type key; with no
		/// application in the list, the second value stays null.
		/// </summary>
		public Result UseConditionTypePopup()
		{
			Result			result = Result.Success;
			object[]        vals = new object[2];
			
			vals[0] = true; // Filter by IsActive
			IUseApplication objApplication = (IUseApplication)CompList.GetByID(m_APPL);
			if(objApplication != null)
			{
				if(objApplication.IsLoaded == false)
					objApplication.LoadByKey();
				vals[1] = objApplication.ApplicationType.ApplicationTypeKey;
			}
			VContext.Session[SessionPopupSource] = VContext.SourceID; // Save the initiator

			result = CallChildApplet( "Welririx.CDR.Use.UseConditionTypePopupApplet", new Welririx.UI.Web.Events.EventDelegate( ConditionPopupClosed), vals);

			return result;
		}

		/// <summary>
		/// Returns true as soon as one condition's type requires supervisor approval; an empty
		/// collection gives false.
		/// </summary>
		private bool CheckApproval(IConditionCollection oConditions)
		{
			bool isSuperVisorApprovalReqd = false;
			foreach(ICondition C in oConditions)
			{
				if(C.ConditionType.IsSupervisorApprovalRequired)
				{
					isSuperVisorApprovalReqd = true;
					break;
				}
			}
			return isSuperVisorApprovalReqd;
		}

		/// <summary>
		/// Callback for the supervisor child. When its first value is false this view clears its
		/// list and closes; the cast throws if that value is not a bool.
		/// </summary>
		public Result SupervisorDelegate(params object[] vals)
		{
			Result result = Result.Success;
			if(vals.Length>0 )
			{
				// User has successfully approved
				if((bool)vals[0] == false)
				{
					result = OnCloseCondition();
				}

			}

			return result;
		}

		/// <summary>
		/// Saves the shared approval values onto every loaded condition; nothing happens unless all
		/// three components exist and the page controls validate.
		/// </summary>
		public Result OnConditionSave()
		{
			Result result = Result.Success;
			IUseApplication objUseApplication = (IUseApplication)CompList.GetByID(m_APPL);
			ICondition oConditionValues		  = (ICondition)CompList.GetByID(m_Condition);
			IConditionCollection Conditions   = (IConditionCollection)CompList.GetByID(m_Conditions);
			if(objUseApplication != null && Conditions != null && oConditionValues != null)
			{
				if(ValidatePageControls())
				{
					try
					{
						if(CheckApproval(Conditions))
						{
							// Supervisor approval is required..
							ISupervisorApproval objSupervisorApproval = (ISupervisorApproval)CompList.GetByID(m_SupervisorApproval);
							// Cleared so the supervisor page starts with no name left from an
							// earlier attempt; the child then does the updates, so this method
							// returns without touching the conditions.
							objSupervisorApproval.Clear();
							// Show the supervisor approval window..
							result = CallChildApplet( "Welririx.CDR.Use.UseConditionMultiApprovalApplet", new Welririx.UI.Web.Events.EventDelegate( SupervisorDelegate), Conditions, oConditionValues, objUseApplication);
							return result;
						}
						result = Conditions.BeginTransaction("MultiApproval");
						// Once one update fails, the remaining conditions are skipped and the
						// transaction is rolled back below.
						foreach(ICondition condition in Conditions)
						{
							if(result.IsSuccess)
								result += UpdateCondition(condition, oConditionValues, null);
						}
						if(result.IsSuccess)
						{
							result = Conditions.CommitTransaction("MultiApproval");
							if(result.IsSuccess)
								result = objUseApplication.ProcessNextState();
						}
						else
						{
							result += Conditions.RollBackTransaction("MultiApproval");
						}

						if(result.IsSuccess)
							result = CloseModalView(true, false);
					}
					catch(System.Exception err)
					{
						OpenErrorBox(err);
						// The exception and the rollback result are combined into the returned
						// result.
						result = new Result(-1, ResultSeverity.Error, err) + Conditions.RollBackTransaction("MultiApproval");
					}
				}
			
			}

			return result;
		}

		/// <summary>
		/// Closes only when the save succeeded, leaving the view open to show validation or update
		/// errors.
		/// </summary>
		public Result OnConditionSaveClose()
		{
			Result result = Result.Success;
			result = OnConditionSave();
			if( result.IsSuccess)
			{
				CompList.Clear();
				result = OnCloseCondition();
			}

			return result;
		}

		public Result OnCloseCondition()
		{
			Result result = Result.Success;
			CompList.Clear();
			result = CloseModalView(true, false);

			return result;
		}

		/// <summary>
		/// Callback from the condition type popup: for each selected grid cell it copies the type
		/// key into the shared condition and the type code into the control that opened the popup.
		/// Keys of 1 or less are not assigned, and int.Parse throws on a non-numeric key cell.
		/// </summary>
		public Result ConditionPopupClosed(params object[] val)
		{
			if(val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState gs = val[0] as GridState;
				ICondition Condition = (ICondition)CompList.GetByID(m_Condition);
				// Set the Required Condition..
				if(Condition != null && gs.SelectedRows.Count > 0)
				{
					foreach(GridState.GridRow Row in gs.SelectedRows)
					{
						foreach(GridState.GridCell Cell in Row.Cells)
						{
							if (Cell.Column.ID!=null)
							{
								if (Cell.Column.Bind.CompareTo(@"ConditionType.ConditionTypeKey") ==0)
								{
									int nKey = int.Parse(Cell.Value.ToString());
									if(nKey > 1)
									{
										Condition.ConditionType.ConditionTypeKey = nKey;
									}
								}
								else if(Cell.Column.Bind.CompareTo(@"ConditionType.Code") == 0)
								{
									SetControlValue(VContext.SourceID, Cell.Value.ToString() );
								}
							}
						}
					}
				}		

			}

			return Result.Success;
		}

		public void OnConditionSuperClose()
		{
			CloseModalView(true, true);
		}

		/// <summary>
		/// Runs on the supervisor page. sendToUserTab stays true only if every check passes; any
		/// failed check sets a validation message and keeps the page open without updating the
		/// conditions.
		/// </summary>
		public Result OnConditionSuperSave()
		{
			bool sendToUserTab = true;
			Result result = Result.Success;
			string strMode = (string)this.GetStateValue("CurrentMode");

			ISupervisorApproval SupervisorApproval = (ISupervisorApproval)CompList.GetByID(m_SupervisorApproval);
			ICondition Condition = (ICondition)CompList.GetByID(m_Condition);
			IUseApplication objUseApplication = (IUseApplication)CompList.GetByID(m_APPL);

			if(SupervisorApproval != null && Condition != null && objUseApplication != null)
			{
				if (strMode == "Add")
				{
					Condition.IsApproved = false;
				}

				// Supervisor approval is required..
				if(SupervisorApproval.Supervisor.UserName.Length>0 &&SupervisorApproval.Supervisor.UserName.CompareTo(" ")!=0)
				{	

					result = SupervisorApproval.Supervisor.Load();
					if(result.IsSuccess)
					{
						if(!SupervisorApproval.Supervisor.Employee.IsSupervisor)
						{
							SetValidationMessage("ebUserName", "This user name does not belong to a supervisor");
							sendToUserTab=false;
						}
						else
						{
							//Code goes here to validate supervisor password
							IAccessUser iAccUser = (IAccessUser)ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, CurrentUser);
							if(iAccUser!=null)
							{
								string strPassword = (string)GetControlValue("ebPassword");
								bool isSuccessfull = true;
								iAccUser.UserName = SupervisorApproval.Supervisor.UserName;
								iAccUser.Load();
								DateTime dt = iAccUser.Employee.ExpireDate;
								if(dt.CompareTo(new DateTime(1,1,1)) ==0 || iAccUser.Employee.ExpireDate.CompareTo(DateTime.Now) > 0)// either no expiry date is set or it lies in the future
								{
									// ComparePassword reports a mismatch through isSuccessfull; a
									// failing call result instead leaves result unsuccessful,
									// which also blocks the updates.
									result += iAccUser.ComparePassword(strPassword, ref isSuccessfull);
									if(result.IsSuccess && isSuccessfull == false)
									{
										sendToUserTab=false;
										SetValidationMessage("ebPassword", "Invalid Password");
									}
								}
								else
								{
									SetValidationMessage("ebUserName", "This supervisor has expired");
									sendToUserTab=false;
								}
							}
							else
							{
								sendToUserTab=false;
							}
						}
					}
				}
				else
				{
					SetValidationMessage("ebUserName", "Supervisor user name is required");
					sendToUserTab=false;
				}

				//If user information is successfully accepted.. then update all
				IConditionCollection Conditions = (IConditionCollection)CompList.GetByID(m_Conditions);

				if (result.IsSuccess)
				{
					
					if (sendToUserTab == true && Conditions !=null)
					{
						result = Conditions.BeginTransaction("MultiUpdate");
						// Unlike OnConditionSave, this loop tries every condition even after a
						// failure, adding each result before deciding to commit or roll back.
						foreach(ICondition condition in Conditions)
						{
							result += UpdateCondition(condition, Condition, SupervisorApproval);
						}

						if(result.IsSuccess)
						{
							result += Conditions.CommitTransaction("MultiUpdate");
							if(result.IsSuccess)
								result = objUseApplication.ProcessNextState();
						}
						else
						{
							result += Conditions.RollBackTransaction("MultiUpdate");
						}

					}
				}


				if (result.IsSuccess)
				{
					if (sendToUserTab==true)
					{
						result = CloseModalView( true, false);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Copies the approval code onto one condition and merges comments: existing "A" plus new
		/// "B" becomes "A&lt;br /&gt;&lt;br /&gt;B", while empty new comments leave the old ones. A
		/// non-empty approval code marks the condition approved now, by the supervisor's employee
		/// when the type needs supervisor approval and one is given, otherwise by the current user;
		/// an empty code clears the approval fields. The condition is saved in either case.
		/// </summary>
		private Result UpdateCondition(ICondition Condition, ICondition ConditionValues, ISupervisorApproval SupervisorApproval)
		{
			Result result = Result.Success;
			Condition.ApprovalCode = ConditionValues.ApprovalCode;
			if(ConditionValues.Comments.Length > 0)
			{
				if(Condition.Comments.Length > 0)
				{
					Condition.Comments = String.Format("{0}<br /><br />{1}", Condition.Comments, ConditionValues.Comments);
				}
				else
				{
					Condition.Comments = ConditionValues.Comments;
				}
			}

			if(ConditionValues.ApprovalCode.Code.Length > 0)
			{
				if(Condition.ConditionType.IsSupervisorApprovalRequired && SupervisorApproval != null)
				{
					Condition.ApprovedBy = SupervisorApproval.Supervisor.Employee;
				}
				else
				{
					Condition.ApprovedBy = CurrentUser.Employee;
				}
				Condition.IsApproved = true;
				Condition.ApprovedDateTime = DateTime.Now;
			}
			else
			{
				Condition.ConditionType.LoadByKey();
				Condition.ApprovedDateTime = DateTime.MinValue;
				Condition.ApprovedBy.EmployeeID = "";
				Condition.IsApproved= false;
			}

			result += Condition.Update();

			return result;
		}

		#endregion

		#region CleanUpStateSettings

		/// <summary>
		/// Overrided to cleanup the state values after the page is closed
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();

			ClearStateValue("CurrentMode");
			ClearStateValue("ApplicationKey");
			ClearStateValue("InitialCondKey");
			ClearStateValue("OrigApprCode");
			ClearStateValue("OrigApprBy");
			ClearStateValue("ViewPage");
			ClearStateValue("SelectedKey");

			// Removes the popup initiator saved by UseConditionTypePopup so it does not outlive
			// the closed page.
			if(VContext.Session[SessionPopupSource] != null)
				VContext.Session.Remove(SessionPopupSource);
			
		}
		
		#endregion CleanUpStateSettings

		#region SetDefaultValues

		/// <summary>
		/// Overrided to set the initial values for the new components added
		/// to the component list.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			
			try
			{
				base.SaveStateValue("CurrentMode", "");
				base.SaveStateValue("ApplicationKey", 1); //For testing purposes
			
				result = base.SetDefaultValues();
		
				// The list is emptied before the supervisor approval component is added, so it is
				// the only component this method registers.
				if(CompList != null)
					CompList.Clear();

				ISupervisorApproval SupApproval = (ISupervisorApproval)ServerApplication.NewComponent("Welririx.CDR.Use.SupervisorApproval", null, CurrentUser);
				if(SupApproval != null)
					CompList.Add(SupApproval, m_SupervisorApproval);
			}
			catch(Exception err)
			{
				OpenErrorBox(err);
			}
			
			return result;
		
		}

		#endregion SetDefaultValues

	}
}
