/*
 * Works out what the current user may see and do in a use-application viewer and applies it to the
 * page. Each step fetches the application registered in CompList under m_APPL and checks rights
 * tokens built from its application type and current status code. The results are applied in one
 * of two ways: by setting properties on controls that are present, or by queuing page commands
 * when only control state is available. UseDefaultTab links AddShowTabCmd to AddInfoViewerTab:
 * hiding the selected tab sets it, and later tab building then selects the default tab.
 */
using System;
using Welririx.Billing;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Controls;
using Welririx.Database.Query;
using Welririx.Logging;
using Welririx.Resources;
using Welririx.UI.Web.Controls;
using Welririx.Utility;


namespace Welririx.CDR.Use
{
	public partial class UseApplicationViewerApplet : Welririx.CDR.ApplicationViewerBaseApplet
	{
		/// <summary>
		/// Sets add, delete, edit and view rights on the event log grid and view rights on the
		/// status log grid. NextPrevOrInitialLoad "I" works on the live Grid controls. Any other
		/// value works on the GridState values instead. Both branches apply the same rights.
		/// </summary>
		private Result SetAccessOnLogsArea(string NextPrevOrInitialLoad)
		{
			// Each ShowControl result below is combined into this value with +, so the caller gets
			// one accumulated result.
			Result result = Result.Success;
			string ApType = "";
			// ApType starts as "" rather than null, so the branch below runs even when no
			// application was found.
			IUseApplication appForTrackingChanges = (IUseApplication)CompList.GetByID(m_APPL);
			if (appForTrackingChanges != null)
			{
				ApType = appForTrackingChanges.ApplicationType.ApplicationType;
			}
			if (ApType != null)
			{
				// On initial load the grids exist in the control tree and can be cast and changed
				// directly.
				if (NextPrevOrInitialLoad == "I")
				{
					// The rights checks pair a token keyed by application type with a token keyed
					// by the application's current status code. The same grid can therefore allow
					// different actions for different types and statuses.
					Grid cs = (Grid)FindControl(GetDecoratedName("gEventLog"));
					if (cs != null)
					{
						cs.CanAdd = CurrentUser.HaveAccRight(
							"CDR/Use/Application Types/" + ApType + "/Application/View Application/View Logs/View Event Log/Add",
							"CDR/Use/Status Codes/Application/View Application/View Logs/View Event Log/Add/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
						cs.CanDelete = CurrentUser.HaveAccRight(
							"CDR/Use/Application Types/" + ApType + "/Application/View Application/View Logs/View Event Log/Delete",
							"CDR/Use/Status Codes/Application/View Application/View Logs/View Event Log/Delete/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
						cs.CanEdit = CurrentUser.HaveAccRight(
							"CDR/Use/Application Types/" + ApType + "/Application/View Application/View Logs/View Event Log/Update",
							"CDR/Use/Status Codes/Application/View Application/View Logs/View Event Log/Update/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
						// Visibility is applied to the wrapper named with the "_Outer" suffix, so
						// the whole grid block is shown or hidden, not just the grid.
						result = result + ShowControl(GetDecoratedName("gEventLog") + "_Outer",
							   CurrentUser.HaveAccRight(
							   "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Logs/View Event Log/View Event Log",
							   "CDR/Use/Status Codes/Application/View Application/View Logs/View Event Log/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code));
					}
					// The status log grid only gets a view right; add, edit and delete flags are
					// never set on it here.
					cs = (Grid)FindControl(GetDecoratedName("gStatus"));
					if (cs != null)
					{
						result = result + ShowControl(GetDecoratedName("gStatus") + "_Outer",
							   CurrentUser.HaveAccRight(
							   "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Logs/View Status Log/View Status Log",
							   "CDR/Use/Status Codes/Application/View Application/View Logs/View Status Log/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code));
					}
				}
				else
				{
					// click of tabpanes
					GridState cs = (GridState)GetControlValueContaining("gEventLog");
					// GridState is null when no control value containing "gEventLog" exists, and
					// then the event log rights are skipped.
					if (cs != null)
					{
						cs.CanAdd = CurrentUser.HaveAccRight(
							"CDR/Use/Application Types/" + ApType + "/Application/View Application/View Logs/View Event Log/Add",
							"CDR/Use/Status Codes/Application/View Application/View Logs/View Event Log/Add/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
						cs.CanDelete = CurrentUser.HaveAccRight(
							"CDR/Use/Application Types/" + ApType + "/Application/View Application/View Logs/View Event Log/Delete",
							"CDR/Use/Status Codes/Application/View Application/View Logs/View Event Log/Delete/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
						cs.CanEdit = CurrentUser.HaveAccRight(
							"CDR/Use/Application Types/" + ApType + "/Application/View Application/View Logs/View Event Log/Update",
							"CDR/Use/Status Codes/Application/View Application/View Logs/View Event Log/Update/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
						result = result + ShowControl(GetDecoratedName("gEventLog") + "_Outer",
							   CurrentUser.HaveAccRight(
							   "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Logs/View Event Log/View Event Log",
							   "CDR/Use/Status Codes/Application/View Application/View Logs/View Event Log/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code));
					}
					// The same variable is reused for the status grid state; a null value skips
					// only the status log step.
					cs = (GridState)GetControlValueContaining("gStatus");
					if (cs != null)
					{
						result = result + ShowControl(GetDecoratedName("gStatus") + "_Outer",
							 CurrentUser.HaveAccRight(
							 "CDR/Use/Application Types/" + ApType + "/Application/View Application/View Logs/View Status Log/View Status Log",
							 "CDR/Use/Status Codes/Application/View Application/View Logs/View Status Log/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Runs the nav-bar button setters in a fixed order and stops at the first failure. For
		/// example, if SetSOPButton fails, SetCheckStatusButton and SetReportButton are not called,
		/// and that failure is returned.
		/// </summary>
		private Result SetNavBarButtonAccess()
		{
			Result result = Result.Success;
			// This overwrites the initial Success rather than combining with it, so only the
			// latest step's result is carried forward.
			result = SetAccessActionButtonItems();
			if (result.IsSuccess)
			{
				result = SetAccessMapDrawerButton();
			}
			if (result.IsSuccess)
			{
				result = SetSOPButton();
			}
			if (result.IsSuccess)
			{
				result = SetCheckStatusButton();
			}
			if (result.IsSuccess)
			{
				result = SetReportButton();
			}
			return result;
		}

		/// <summary>
		/// Override that records the application's type in CurrentApType and then builds or updates
		/// the tab panes through SetAccessOnTabPanes. If no application component exists, nothing
		/// is changed and Success is returned.
		/// </summary>
		protected override Result SetAccessFromApType(TabPane tp)
		{
			Result result = Result.Success;
			IUseApplication appForTrackingChanges = (IUseApplication)CompList.GetByID(m_APPL);
			if (appForTrackingChanges != null)
			{
				string ApType = appForTrackingChanges.ApplicationType.ApplicationType;
				// CurrentApType is stored before the tab panes are set up, so it is already set
				// for any code that reads it during that call.
				CurrentApType = ApType;
				result = result + SetAccessOnTabPanes(tp);
			}
			return result;
		}

		/// <summary>
		/// Sets the InfoViewer attribute of the planning-condition status control according to the
		/// bulk status change right. Result is never reassigned, so the method returns Success.
		/// </summary>
		private Result SetAccessOnTabSwap(string id)
		{
			Result result = Result.Success;
			IUseApplication appForTrackingChanges = (IUseApplication)CompList.GetByID(m_APPL);
			if (appForTrackingChanges != null)
			{
				string ApType = appForTrackingChanges.ApplicationType.ApplicationType;
				// This right is checked against the application type only, with no status-code
				// token.
				bool bHasHasChangeAccess = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + ApType + "/Application/View Application/View Planning Conditions/Bulk Status Change");
				string strPlCondsName = GetDecoratedName("gPlanConds");
				if (strPlCondsName != null)
				{
					// Keeps the decorated prefix up to and including the last underscore. For
					// example, "a_b_gPlanConds" becomes "a_b_", which gives "a_b_lbPlCondStatus".
					// LastIndexOf returns -1 when there is no underscore, and the prefix then
					// becomes "".
					strPlCondsName = strPlCondsName.Substring(0, strPlCondsName.LastIndexOf("_") + 1);
					if (!bHasHasChangeAccess)
					{
						// An empty InfoViewer value leaves the status control with no change
						// handler; with the right, it is wired to "ChangePlCondStatus".
						SetControlAttribute(strPlCondsName + "lbPlCondStatus", "InfoViewer", "");
					}
					else
					{
						SetControlAttribute(strPlCondsName + "lbPlCondStatus", "InfoViewer", "ChangePlCondStatus");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Fills the three status labels and the billing account label in the header after the base
		/// class has written its own header text.
		/// </summary>
		protected override Result SetHeaderAreaText()
		{
			Result result = null;
			// Result starts from the base header result, and each LoadLocalString result is added
			// to it.
			result = base.SetHeaderAreaText();
			IUseApplication appForTrackingChanges = (IUseApplication)CompList.GetByID(m_APPL);
			if (appForTrackingChanges != null)
			{
				string strText = null;
				// Each TTStatus string is used as a format template; if it loads empty, the
				// matching label keeps its previous text.
				result += LoadLocalString(ref strText, "TTStatus1");
				if (strText != null && strText.Length > 0)
				{
					// When the label is not in the control tree, the value is set by a name match
					// through SetControlValueContaining instead.
					strText = string.Format(strText, appForTrackingChanges.UseApplicationStatus.Code);
					Label lblActive = (Label)FindControl(GetDecoratedName("labelAppStat1"));
					if (lblActive != null)
						lblActive.Text = strText;
					else
						SetControlValueContaining("labelAppStat1", strText);
				}
				strText = null;
				// The second label is chosen in priority order: finalized date if it differs from
				// the null default, otherwise the process state code if non-empty, otherwise the
				// TTNoState text.
				if (appForTrackingChanges.FinalizedDateTime != NullDefault.DateTimeDefault)
				{
					result += LoadLocalString(ref strText, "TTStatus2");
					strText = string.Format(strText, appForTrackingChanges.FinalizedDateTime);
				}
				else if (appForTrackingChanges.ProcessState.Code.Length > 0)
				{
					// Only reached when the application is not finalized and has a non-empty
					// process state code.
					result += LoadLocalString(ref strText, "TTStatusState");
					strText = string.Format(strText, appForTrackingChanges.ProcessState.Code);
				}
				else
				{
					result += LoadLocalString(ref strText, "TTNoState");
				}
				if (strText != null && strText.Length > 0)
				{
					// strText can be empty here if the chosen local string did not load, and then
					// the second label is left alone.
					Label lblProcessState = (Label)FindControl(GetDecoratedName("labelAppStat2"));
					if (lblProcessState != null)
						lblProcessState.Text = strText;
					else
						SetControlValueContaining("labelAppStat2", strText);
				}
				strText = null;
				result += LoadLocalString(ref strText, "TTStatus3");
				if (strText != null && strText.Length > 0)
				{
					// "N" formats the unpaid fee total as a grouped number with two decimals in
					// the current culture; for example, 1234.5 becomes "1,234.50" under en-US.
					strText = string.Format(strText, appForTrackingChanges.Application.TotalUnpaidFees.ToString("N"));
					Label lblTotalDueFees = (Label)FindControl(GetDecoratedName("labelAppStat3"));
					if (lblTotalDueFees != null)
						lblTotalDueFees.Text = strText;
					else
						SetControlValueContaining("labelAppStat3", strText);
				}

				// The account number label below is read from the "Account" component after this
				// call receives the application's account. If that component is null, the billing
				// label and its tooltip are not touched.
				SetAccountNumber(appForTrackingChanges.Application.Account);
				IAccount account = (IAccount)CompList.GetByID("Account");
				if (account != null)
				{
					Label lblBillingAcctNum = FindControl<Label>(GetDecoratedName("labelBillingAccountNumber"));
					if (lblBillingAcctNum != null)
						lblBillingAcctNum.Text = account.Number;
					else
						SetControlValueContaining("labelBillingAccountNumber", account.Number);
					// The tooltip shows the responsible account holder's name on the decorated
					// label, whichever way the text was set above.
					SetControlAttribute(GetDecoratedName("labelBillingAccountNumber"), "ToolTip", GetResponsibleAccountHolderName());
				}
			}
			return result;
		}

		/// <summary>
		/// Sets the visibility of each item in the btAction menu and disables the whole button
		/// unless at least one tracked item is granted. bHasAccess only ever moves from false to
		/// true, so a single granted item keeps the button enabled.
		/// </summary>
		private Result SetAccessActionButtonItems()
		{
			Result result = Result.Success;

			bool bAccessAllowed;
			bool bHasAccess = false;
			// Without view access the button is disabled at once (!bHasAccess is true) and no menu
			// items are evaluated.
			if (HasViewAccess == false)
			{
				result += Page.AddCommand(new CmdSetInternalButtonDisabled("btAction", !bHasAccess));
				return result;
			}
			// The application is loaded on demand. If loading fails or finds no data, no menu
			// commands are sent and that result is returned.
			IUseApplication application = (IUseApplication)CompList.GetByID(m_APPL);
			if (!application.IsLoaded)
				result = application.LoadByKey();

			if (result.IsSuccess && !result.IsNoDataFound)
			{

				// apType is the key portion of these security tokens.
				string apType = application.ApplicationType.ApplicationType;
				bAccessAllowed = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + apType + "/Application/View Application/Action Menu/Change Appl Status and State",
					"CDR/Use/Status Codes/Application/View Application/Action Menu/Change Appl Status and State/Status/" + application.UseApplicationStatus.Code);
				if (bAccessAllowed)
				{
					bHasAccess = true;
				}
				// Each menu item gets its own visibility command, whether its right is granted or
				// not, so items are hidden explicitly rather than left in a prior state.
				result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeStatusState", bAccessAllowed));

				bAccessAllowed = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + apType + "/Application/View Application/Action Menu/Change Job Description",
					   "CDR/Use/Status Codes/Application/View Application/Action Menu/Change Job Description/Status/" + application.UseApplicationStatus.Code);
				if (bAccessAllowed)
				{
					bHasAccess = true;
				}
				result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeApplicationInfo", bAccessAllowed));

				bAccessAllowed = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + apType + "/Application/View Application/Action Menu/Change Sites/Change Sites",
					  "CDR/Use/Status Codes/Application/View Application/Action Menu/Change Sites/View/Status/" + application.UseApplicationStatus.Code);
				if (bAccessAllowed)
				{
					bHasAccess = true;
				}
				result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeSites", bAccessAllowed));

				// If the Application's Process State is > 1, the applicant constraint decides whether applicants may be changed.
				// Otherwise, we should go by value in the UseApplicationStatus.
				if (application.ProcessState.ProcessStateKey > 1)
				{
					// The applicant-contact constraint for the current process state gates the
					// change-applicants item. For example, with ProcessStateKey 3 and Constraint4,
					// the item is hidden whatever the user's rights.
					CDRConstraintsEnum constraint = GetConstraint(application.ProcessState.ProcessStateKey,
						 CDRConstraintControlEnum.ApplicantContact);
					// check constraint
					if (constraint == CDRConstraintsEnum.Constraint3 || constraint == CDRConstraintsEnum.Constraint1
						|| constraint == CDRConstraintsEnum.Constraint2)
					{
						bAccessAllowed = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + apType + "/Application/View Application/Action Menu/Change Applicants/Change Applicants",
						  "CDR/Use/Status Codes/Application/View Application/Action Menu/Change Applicants/View/Status/" + application.UseApplicationStatus.Code);
						// only set if it is true - this is done for the order of the HasAccess process - so that if one things is true - the button shoud be enabled.
						if (bAccessAllowed)
						{
							bHasAccess = true;
						}
						result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeApplicants", bAccessAllowed));
					}
					else
					{
						// A constraint outside the allowed three hides the item, and bHasAccess is
						// left unchanged.
						result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeApplicants", false));
					}
				}
				else
				{
					bAccessAllowed = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + apType + "/Application/View Application/Action Menu/Change Applicants/Change Applicants",
						 "CDR/Use/Status Codes/Application/View Application/Action Menu/Change Applicants/View/Status/" + application.UseApplicationStatus.Code);
					if (bAccessAllowed)
					{
						bHasAccess = true;
					}
					result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeApplicants", bAccessAllowed));
				}

				// This item's visibility follows its right, but it does not set bHasAccess, so on
				// its own it cannot keep the button enabled.
				bAccessAllowed = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + apType + "/Application/View Application/Action Menu/Change Associated Licenses/Change Associated Licenses",
					   "CDR/Use/Status Codes/Application/View Application/Action Menu/Change Associated Licenses/View/Status/" + application.UseApplicationStatus.Code);
				result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeContractorLicense", bAccessAllowed));

				bAccessAllowed = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + apType + "/Application/View Application/Action Menu/Group Add/Group Add",
							   "CDR/Use/Status Codes/Application/View Application/Action Menu/Group Add/View/Status/" + application.UseApplicationStatus.Code);
				if (bAccessAllowed)
				{
					bHasAccess = true;
				}
				result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcGroupAdd", bAccessAllowed));

				// create appointment work order security
				bAccessAllowed = CurrentUser.HasAccess(8434);
				if (bAccessAllowed)
				{
					bHasAccess = true;
				}
				result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcCreateWorkOrder", bAccessAllowed));

				// Supervisor override depends on a flag of the application type, not on a rights
				// token.
				bAccessAllowed = application.ApplicationType.HasSupervisorOverride && HasViewAccess;
				if (bAccessAllowed)
				{
					bHasAccess = true;
				}
				result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcSupervisorOverride", bAccessAllowed));

				// work w/ the action buttons sub-items...
				result += Page.AddCommand(new CmdSetInternalButtonDisabled("btAction", !bHasAccess));

			}


			return result;
		}

		/// <summary>
		/// Queues a show or hide command for one tab page, identified by its title. If the page
		/// being hidden is the one currently selected in tpApplInfo, UseDefaultTab is set so that
		/// later tab building falls back to the default tab.
		/// </summary>
		private Result AddShowTabCmd(string tab, string tabPage, bool bShow)
		{
			Result result = Result.Success;
			// This replaces the initial Success, so the method returns the AddCommand result.
			result = Page.AddCommand(new CmdShowTab(tab, tabPage, bShow));
			// if this tab is currently on top - and we want to make is NOT show - then reset the TAB to job desc. as default...
			if (GetControlValue<string>(TabDecorator + "tpApplInfo") == tabPage && !bShow)
			{
				this.UseDefaultTab = true;
			}
			return result;
		}

		/// <summary>
		/// Computes one view right per tab page and applies them. When a TabPane is supplied, it
		/// builds every page into it; otherwise it sends show or hide commands for the existing
		/// pages. An empty application type, or a failed or empty load, leaves the tabs unchanged.
		/// </summary>
		private Result SetAccessOnTabPanes(TabPane tp)
		{
			Result result = Result.Success;
			IUseApplication appForTrackingChanges = (IUseApplication)CompList.GetByID(m_APPL);
			// The application is loaded on demand here as well, so this method does not depend on
			// SetAccessActionButtonItems having loaded it first.
			if (!appForTrackingChanges.IsLoaded)
				result = appForTrackingChanges.LoadByKey();

			if (result.IsSuccess && !result.IsNoDataFound)
			{
				// APType
				// user has access or not
				string APTYPE = appForTrackingChanges.ApplicationType.ApplicationType;
				// Nothing is shown or hidden when the application type is empty, because every
				// token depends on it.
				if (APTYPE.Length > 0)
				{
					bool showAppInfo = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + APTYPE + "/Application/View Application/View Application Details/View Application Details",
						"CDR/Use/Status Codes/Application/View Application/View Application Details/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
					bool showReviews = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + APTYPE + "/Application/View Application/View Reviews/View Reviews",
						"CDR/Use/Status Codes/Application/View Application/View Reviews/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
					bool showInspects = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + APTYPE + "/Application/View Application/View Inspections/View Inspections",
						"CDR/Use/Status Codes/Application/View Application/View Inspections/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
					bool showConditions = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + APTYPE + "/Application/View Application/View Conditions/View Conditions",
						"CDR/Use/Status Codes/Application/View Application/View Conditions/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
					bool showProfLic = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + APTYPE + "/Application/View Application/View Professional Licenses/View Professional Licenses",
						"CDR/Use/Status Codes/Application/View Application/View Professional Licenses/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
					bool showFees = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + APTYPE + "/Application/View Application/View Fees/View Fees",
						"CDR/Use/Status Codes/Application/View Application/View Fees/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
					bool showBonds = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + APTYPE + "/Application/View Application/View Bonds/View Bonds",
						"CDR/Use/Status Codes/Application/View Application/View Bonds/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
					bool showVals = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + APTYPE + "/Application/View Application/View Valuations/View Valuations",
						"CDR/Use/Status Codes/Application/View Application/View Valuations/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
					bool showApps = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + APTYPE + "/Application/View Application/View Applicants/View Applicants",
						"CDR/Use/Status Codes/Application/View Application/View Applicants/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code);

					// From process state 2 onward the applicant constraint can override the view
					// right. Constraint5 hides both the Applicants tab and the change-applicants
					// menu item. Constraint4 hides only the menu item, so the tab stays visible.
					if (showApps && appForTrackingChanges.ProcessState.ProcessStateKey > 1)
					{
						CDRConstraintsEnum constraint = GetConstraint(appForTrackingChanges.ProcessState.ProcessStateKey,
							 CDRConstraintControlEnum.ApplicantContact);
						// check constraint
						if (constraint == CDRConstraintsEnum.Constraint5)
						{
							showApps = false;
							result = Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeApplicants", false));
						}

						// Both constraint branches assign to result rather than adding to it, so
						// any earlier value is replaced.
						if (constraint == CDRConstraintsEnum.Constraint4)
						{
							result = Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeApplicants", false));
						}
					}

					bool showSites = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + APTYPE + "/Application/View Application/View Site Property/View Site Property",
						"CDR/Use/Status Codes/Application/View Application/View Site Property/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
					bool showEmployees = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + APTYPE + "/Application/View Application/View Employees/View Employees",
						"CDR/Use/Status Codes/Application/View Application/View Employees/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
					bool showRelatedRecords = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + APTYPE + "/Application/View Application/View Related Records/View Related Records",
						"CDR/Use/Status Codes/Application/View Application/View Related Records/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
					bool showLogs = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + APTYPE + "/Application/View Application/View Logs/View Logs",
						"CDR/Use/Status Codes/Application/View Application/View Logs/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code);
					bool showAttachments = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + APTYPE + "/Application/View Application/View Attachments/View Attachments",
						"CDR/Use/Status Codes/Application/View Application/View Attachments/View/Status/" + appForTrackingChanges.UseApplicationStatus.Code);

					// With a TabPane, all pages are added and the default page is always shown.
					// Hidden pages are still added and then hidden by AddInfoViewerTab through a
					// command.
					if (tp != null)
					{
						result = result + AddInfoViewerTab(tp, "tpgApplViewer1", m_defaultTabID, "Rule_swpJobDescription", "CDR/15x13_Information.gif", true);
						result = result + AddInfoViewerTab(tp, "tpgApplDetails", "Application Details", "Rule_swpApplicationDetails", "CDR/15x13_ApplicationDetails.gif", showAppInfo);
						result = result + AddInfoViewerTab(tp, "tpgReviews", "Reviews", "Rule_swpReviews", "CDR/15x13_Review.gif", showReviews);
						result = result + AddInfoViewerTab(tp, "tpgInspections", "Inspections", "Rule_swpInspections", "CDR/15x13_Inspection.gif", showInspects);
						result = result + AddInfoViewerTab(tp, "tpgConditions", "Conditions", "Rule_swpConditions", "CDR/15x13_Conditions.gif", showConditions);
						result = result + AddInfoViewerTab(tp, "tpgProfLic", "Required Licenses", "Rule_swpProfLicense", "CDR/15x13_Licenses.gif", showProfLic);
						result = result + AddInfoViewerTab(tp, "tpgFees", "Fees", "Rule_swpFees", "CDR/15x13_Fees.gif", showFees);
						result = result + AddInfoViewerTab(tp, "tpgBonds", "Bonds", "Rule_swpBonds", "CDR/15x13_BondInfo.gif", showBonds);
						result = result + AddInfoViewerTab(tp, "tpgValuations", "Valuations", "Rule_swpValuations", "CDR/15x13_ValuationDetail.gif", showVals);
						result = result + AddInfoViewerTab(tp, "tpgApplicants", "Applicants", "Rule_swpApplicants", "CDR/15x13_Applicants.gif", showApps);
						result = result + AddInfoViewerTab(tp, "tpgSites", "Sites", "Rule_swpProperty", "CDR/15x13_SiteProperty.gif", showSites);
						result = result + AddInfoViewerTab(tp, "tpgEmployees", "Employees", "Rule_swpEmployees", "CDR/15x13_Employee.gif", showEmployees);
						result = result + AddInfoViewerTab(tp, "tpgRelatedRecords", "Related Records", "Rule_swpRelatedRecords", "CDR/15x13_ParentChildren.gif", showRelatedRecords);
						result = result + AddInfoViewerTab(tp, "tpgLogs", "Logs", "Rule_swpLogs", "CDR/15x13_Log.gif", showLogs);
						result = result + AddInfoViewerTab(tp, "tpgAttachments", "Attachments", "Rule_swpAttachments", "CDR/15x13_Attachments.gif", showAttachments);
						result = result + SetAccessOnJobDescriptionArea();
					}
					else
					{
						// The flag is cleared before the show commands, so only a page hidden in
						// this pass can switch selection back to the default tab.
						UseDefaultTab = false;
						result = result + AddShowTabCmd(TabDecorator + "tpApplInfo", m_defaultTabID, true);
						result = result + AddShowTabCmd(TabDecorator + "tpApplInfo", "Application Details", showAppInfo);
						result = result + AddShowTabCmd(TabDecorator + "tpApplInfo", "Reviews", showReviews);
						result = result + AddShowTabCmd(TabDecorator + "tpApplInfo", "Inspections", showInspects);
						result = result + AddShowTabCmd(TabDecorator + "tpApplInfo", "Conditions", showConditions);
						result = result + AddShowTabCmd(TabDecorator + "tpApplInfo", "Required Licenses", showProfLic);
						result = result + AddShowTabCmd(TabDecorator + "tpApplInfo", "Fees", showFees);
						result = result + AddShowTabCmd(TabDecorator + "tpApplInfo", "Bonds", showBonds);
						result = result + AddShowTabCmd(TabDecorator + "tpApplInfo", "Valuations", showVals);
						result = result + AddShowTabCmd(TabDecorator + "tpApplInfo", "Applicants", showApps);
						result = result + AddShowTabCmd(TabDecorator + "tpApplInfo", "Sites", showSites);
						result = result + AddShowTabCmd(TabDecorator + "tpApplInfo", "Employees", showEmployees);
						result = result + AddShowTabCmd(TabDecorator + "tpApplInfo", "Related Records", showRelatedRecords);
						result = result + AddShowTabCmd(TabDecorator + "tpApplInfo", "Logs", showLogs);
						result = result + AddShowTabCmd(TabDecorator + "tpApplInfo", "Attachments", showAttachments);
						// This path only updates existing tabs and then refreshes next and
						// previous access; the job description area is set only when tabs are
						// built.
						result = result + SetAccessOnNextPrevious();
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Adds one page to tp, with the rule method and moniker used to load its content. It
		/// selects the page when its title matches the current tab value, or matches m_defaultTabID
		/// when UseDefaultTab is set. It returns Success without checking the hide command's
		/// result.
		/// </summary>
		private Result AddInfoViewerTab(TabPane tp, string id, string title, string method, string icon, bool bShow)
		{
			Result result = Result.Success;
			TabPage tpg = new TabPage(id);
			tpg.TabId = id;
			tpg.Title = title;
			tpg.Icon = icon;
			tpg.AppletId = Context.InstanceId;
			tpg.Method = method;
			tpg.Moniker = "Welririx.CDR.Use.UseApplicationViewerApplet";
			// Pages are added in call order, so the tab order on screen follows the order of calls
			// in SetAccessOnTabPanes.
			tp.Pages.Add(tpg);
			// set current page to applInfo viewer..
			string strCurrentTab = GetControlValue<string>(TabDecorator + "tpApplInfo");
			if (UseDefaultTab)
			{
				strCurrentTab = m_defaultTabID;
			}
			// Only an exact title match selects the page. If no title matches, tp.Current is not
			// set by this method.
			if (strCurrentTab == title)
			{
				tp.Current = tpg;
			}
			// Only hidden pages get a command; visible pages rely on being added to the pane.
			if (!bShow)
			{
				Page.AddCommand(new CmdShowTab(TabDecorator + "tpApplInfo", title, bShow));
			}
			return result;
		}

		/// <summary>
		/// Loads the application's primary applicant into the primary-applicant contact and copies
		/// it into the "Info" contact. Returns an error result when the application or
		/// primary-contact component is missing.
		/// </summary>
		private Result SetPrimaryApplicant()
		{
			Result result = Result.Success;
			IUseApplication useApp = (IUseApplication)CompList.GetByID(m_APPL);
			IContact primaryContact = (IContact)CompList.GetByID(m_COMPID_PRIMARYAPPLICANT);
			IContact info = (IContact)CompList.GetByID("Info");

			if (useApp != null && primaryContact != null)
			{
				int primaryApplicantKey = 0;
				// The first applicant flagged as primary wins; any later flagged applicant is
				// ignored.
				foreach (IApplicant oApplicant in useApp.Applicants)
				{
					if (oApplicant.IsPrimaryApplicant)
					{
						primaryApplicantKey = oApplicant.Contact.ContactKey;
						break;
					}
				}

				// Zero means no primary applicant was found, and it is also the value left when
				// the primary's contact key is 0.
				if (primaryApplicantKey != 0)
				{
					primaryContact.ContactKey = primaryApplicantKey;
					result += primaryContact.LoadByKey();
				}
				else
				{
					// Clearing the contact keeps data from an earlier primary applicant out of the
					// component.
					result += primaryContact.Clear();
				}

				if (result.IsSuccess)
				{
					// Info is updated only after a successful load or clear, and this replaces the
					// accumulated result with the copy result.
					result = info.CopyFrom(primaryContact);
				}
			}
			else
			{
				// The error is raised with code 1 and severity Error, and both contacts are left
				// unchanged.
				result = new Result(this, 1L, ResultSeverity.Error, "Components came from CompList as null.");
			}
			return result;
		}
	}
}
