/*
 * Shows the supervisor override dialog for a use application and applies the override.
 * SetDefaultValues puts an application component and a supervisor approval component into CompList
 * under two fixed IDs. InitView loads the application into that entry and opens the modal page,
 * and InitialLoad reads the same entries back. InitialLoad records in state whether the current
 * user may override. OnSupervisorOverrideSave relies on that flag to either sign as the current
 * user or check a named supervisor's password and access, and then moves the application to its
 * next process state.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR.Common;
using Welririx.CDR.Common.PresentationLayer;
namespace Welririx.CDR.Use
{
	public class UseSupervisorOverrideApplet : ChildVisualApplet
	{
		/// <summary>
		/// These IDs are the CompList keys that tie SetDefaultValues, InitView, InitialLoad and the
		/// save handler to the same component instances.
		/// </summary>
		private const string m_SUPOVR = "SupervisorApproval";
	    private const string m_APPL = "UseApplication";
		/// <summary>
		/// A missing state value reads as false, for example after CleanUpStateSettings. In that
		/// case the save handler falls back to checking a supervisor's password.
		/// </summary>
		protected bool HasSupervisorOverrideAccess
		{
			get
			{
					if (GetStateValue("HasSupervisorOverrideAccess") != null)
					{
						return (bool) GetStateValue("HasSupervisorOverrideAccess");
					}
					else 
					{
						return false;
					}
			}
			set
			{
				SaveStateValue("HasSupervisorOverrideAccess", value);
			}
		}

		/// <summary>
		/// This method sets up the correct view for the applet to display
		/// </summary>
		/// <param name="key">Primary Key of the Object to View</param>
		/// <returns>Success if the view is successfully initialized, False otherwise</returns>
		public Result InitView(int key)
		{
			Result res = Result.Success;
			// Only keys above 1 are looked up. A key of 0 or 1 goes straight to the "Invalid Use
			// Application Key" message without loading anything.
			if(key > 1)
			{
				// The entry added by SetDefaultValues is loaded in place, so InitialLoad later
				// sees it with IsLoaded set.
				IUseApplication application = (IUseApplication)CompList.GetByID(m_APPL);
				application.UseApplicationKey = key;
				res = application.LoadByKey();
				if(res.IsSuccess)
				{
					// A successful load that finds no row still counts as success, so the no-data
					// case gets its own message instead of opening the dialog.
					if(!res.IsNoDataFound)
					{
						res = OpenModalWindow(PagePath + "/UseSupervisorOverride.aspx", 720, 586, "Supervisor Override");
					}
					else
					{
						res = OpenMessageBox("Invalid Use Application Key");
					}
				}
			}
			else
			{
				res = OpenMessageBox("Invalid Use Application Key");
			}
			return res;
		}

		/// <summary>
		/// This method adds the components used by the applet to the CompList
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;
			res = base.SetDefaultValues();
			if(res.IsSuccess)
			{
				// Each component is created only when its ID is absent. Repeated default setup
				// therefore keeps an already loaded application.
				if(CompList.GetByID(m_SUPOVR) == null)
				{
					ISupervisorApproval approval = NewComponent<ISupervisorApproval>();
					if(approval != null)
					{
						CompList.Add(approval, m_SUPOVR);
					}
				}

				if(CompList.GetByID(m_APPL) == null)
				{
					IUseApplication application = NewComponent<IUseApplication>();
					if(application != null)
					{
						CompList.Add(application, m_APPL);
					}
				}
			}
			return res;
		}

		/// <summary>
		/// This method cleans the temporary fields from the session
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("HasSupervisorOverrideAccess");
		}

		/// <summary>
		/// This method is called ONLY the first time an applet is displayed on the screen
		/// this method gets the UseApplication object from the CompList and assigns them to
		/// the appropiate fields on the form
		/// </summary>
		/// <returns>Success if information have been successfully retrieved, False otherwise</returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			IUseApplication application = (IUseApplication)CompList.GetByID(m_APPL);
			if (application != null)
			{
				if (application.IsLoaded)
				{
					// Access needs two grants, both required: one under the application's type and
					// one under its current status code.
					if (CurrentUser.HasAccess("CDR", "Use", "Application Types", ((IApplicationType)application.ApplicationType).ApplicationType, "Application", "View Application", "Action Menu", "Supervisor Override") &&
						CurrentUser.HasAccess("CDR", "Use", "Status Codes", "Application", "View Application", "Action Menu", "Supervisor Override", "Status", application.UseApplicationStatus.Code))
					{
						HasSupervisorOverrideAccess = true;
					}
					else
					{
						HasSupervisorOverrideAccess = false;
					}

					// A user with access signs as themselves. The name and password boxes are
					// filled and disabled, and the masked password is never read on save.
					if (HasSupervisorOverrideAccess)
					{
						EditBox userName = (Welririx.UI.Web.Controls.EditBox)this.FindControl("ebUserName");
						if(userName != null)
						{
							userName.Value = this.CurrentUser.UserName;
							userName.Enabled = false;
						}
						EditBox password = (Welririx.UI.Web.Controls.EditBox)this.FindControl("ebPassword");
						if(password != null)
						{
							password.Value = "*********";
							password.Enabled = false;
						}
					}

					ISupervisorApproval approval = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);
					if (approval != null)
					{
						// The "from" milestone is the application's current process state. The
						// "to" milestone is the next state, or just the code "Not Available" when
						// GetNextProcessState returns none.
						approval.MilestoneFrom.ProcessStateKey = application.ProcessState.ProcessStateKey;
						result = approval.MilestoneFrom.LoadByKey();
						if (result.IsSuccess)
						{
							IApplicationProcessState tmp;
							result = application.GetNextProcessState(out tmp);
							if(tmp != null)
							{
								approval.MilestoneTo.ProcessStateKey = tmp.ProcessStateKey;
								result = approval.MilestoneTo.LoadByKey();
							}
							else
							{
								approval.MilestoneTo.Code = "Not Available";
							}
						}
					}
					else
					{
						result = OpenMessageBox("Cannot find BuildingApplication object from CompList");
					}
				}
				else
				{
					result = OpenMessageBox("UseApplication is not loaded");
				}
			}
			else
			{
				result = OpenMessageBox("Cannot find UseApplication object from CompList");
			}
			return result;
		}

		/// <summary>
		/// This method is the event handler for Supervisor Override Save button event
		/// </summary>
		/// <returns>Success if save is successful, and False in all other cases</returns>
		public Result OnSupervisorOverrideSave()
		{
			Result result = Result.Success;
			bool passwordValid = false;
			IAccessUser supervisorUser = (IAccessUser)ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, CurrentUser);
			IUseApplication application = (IUseApplication)CompList.GetByID(m_APPL);
			if (supervisorUser != null)
			{
				if (application != null)
				{
					ISupervisorApproval approval = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);
					if (approval != null)
					{
						// Without own access, the supervisor named on the approval is loaded by
						// user name, and the typed password is compared against that user.
						if(!this.HasSupervisorOverrideAccess)
						{
							string tmpPassword = "";
							tmpPassword = (string)GetControlValue("ebPassword");
							supervisorUser.UserName = approval.Supervisor.UserName;
							result = supervisorUser.Load();
							if (result.IsSuccess)
							{
								if (!result.IsNoDataFound)
								{
									bool valid = true;
									// The += folds the comparison's result into the load result.
									// ComparePassword then sets valid through the reference.
									result += supervisorUser.ComparePassword(tmpPassword, ref valid);
									if (result.IsSuccess)
									{
										if (valid)
										{
											// The supervisor must pass the same two access checks
											// that InitialLoad applies to the current user. Only
											// then does the approval carry that supervisor.
											if (supervisorUser.HasAccess("CDR", "Use", "Application Types", ((IApplicationType)application.ApplicationType).ApplicationType, "Application", "View Application", "Action Menu", "Supervisor Override") &&
												supervisorUser.HasAccess("CDR", "Use", "Status Codes", "Application", "View Application", "Action Menu", "Supervisor Override", "Status", application.UseApplicationStatus.Code))
											{
												passwordValid = true;
												approval.Supervisor = supervisorUser;
											}
											else
											{
												// A failed check replaces result with the validation
												// message's result, so the state change below does
												// not run.
												result = this.SetValidationMessage("ebUsername", this.LoadLocalString("NoAccess"));
											}
										}
										else
										{
											result = this.SetValidationMessage("ebPassword", this.LoadLocalString("InvalidPassword"));
										}
									}
								}
								else
								{
									result = this.SetValidationMessage("ebUsername", this.LoadLocalString("InvalidUsername"));
								}
							}
						}
						else
						{
							approval.Supervisor = CurrentUser;
						}
						// The state advances when the password path succeeded or the current user
						// holds access. The modal closes only after ProcessNextState succeeds, so
						// a failure leaves the dialog open.
						if (result.IsSuccess && (passwordValid || this.HasSupervisorOverrideAccess))
						{
							result = application.ProcessNextState(approval);
							if(result.IsSuccess)
							{
								result = this.CloseModalView();
							}
						}
					}
				}
				else
				{
					result = OpenMessageBox("Cannot retrieve UseApplication from CompList");
				}
			}
			else
			{
				result = OpenMessageBox("Cannot Create AccessUser Component");
			}
			return result;
		}	
	}
}
