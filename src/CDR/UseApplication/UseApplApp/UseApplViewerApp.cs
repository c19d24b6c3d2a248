/*
 * Handles the actions of a viewer screen for one use application, whose business component is
 * fetched from CompList under the ID m_APPL. Most handlers fetch that component, act only when its
 * key is above 1, and open a child applet with the key or application number; many pass a callback
 * such as OnApplicationReload, UpdateFees or UpdateAddress that reloads data when the child
 * returns. Event log add and edit share one modal page and record which mode they are in through
 * the state value "IsAddNotUpdate", which the save handler reads. The condition-type popup and the
 * info viewers write the caller's source ID into session, and ConditionPopupClosed reads it back
 * and removes it. The remaining helpers set group titles and button states by queueing client
 * commands on the page, or search grids and control values.
 */
using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.Core.DataAccess;
using Welririx.Core.DataAccess.Navigation;
using Welririx.Core.Security;
using Welririx.UI.Web.Controls;
using Welririx.Foundation.RBAC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using HTML = System.Web.UI.HtmlControls;
using Welririx.CDR;
using Welririx.Address;
using Welririx.Property;
using Welririx.Property.Applicant;
using Welririx;

namespace Welririx.CDR.Use
{
	public partial class UseApplicationViewerApplet : Welririx.CDR.ApplicationViewerBaseApplet
	{
		#region Custom Event Handlers 
		/// <summary>
		/// Reads the key in the primary column of each selected row of the conditions grid,
		/// skipping empty keys. Two or more keys open the multi-approval applet with the key list
		/// and the application key, then refresh the grid. Exactly one key is passed to
		/// OnConditionChange instead. With no keys a message is shown and Success is returned.
		/// </summary>
		public Result OnMultiCondApprv()
		{
			Result allResults = Result.Success;

			ArrayList selectedConditions = new ArrayList();

			GridState gConditions = (GridState)GetControlValueContaining("gConditions");

			if(gConditions != null)
			{
				foreach(GridState.GridRow row in gConditions.SelectedRows)
				{
					// A non-empty key that is not an integer makes Int32.Parse throw.
					string sConditionKey = row.Cells[gConditions.PrimaryColumn].Value.ToString();
					if(sConditionKey.Length > 0)
					{
						int nConditionKey  = Int32.Parse(sConditionKey);
						selectedConditions.Add(nConditionKey);
					}
				}
			}

			IUseApplication useApplication = (IUseApplication)CompList.GetByID(m_APPL);

			if(selectedConditions.Count > 1)
			{
				if(useApplication != null)
				{
					if(selectedConditions.Count > 0)
					{
						allResults = CallChildApplet("Welririx.CDR.Use.UseConditionMultiApprovalApplet",
							new EventDelegate(this.OnApplicationReload), selectedConditions, useApplication.UseApplicationKey);
					}

					gConditions.Refresh(true);
				}
			}
			else if (selectedConditions.Count ==1)
				return OnConditionChange(selectedConditions[0]);

			else
				OpenMessageBox("At least one condition must be selected.");

			return allResults;

		}

		/// <summary>
		/// Loads the application if it is not yet loaded so that its ApplicationType is populated.
		/// It then opens the type picker with the arguments {true, application type key}; the
		/// second element stays null when the component is missing.
		/// </summary>
		public Result UseConditionTypePopup()
		{
			Result result = Result.Success;

			object[] objArray = new object[2] { true, null };

			IUseApplication useAppl = (IUseApplication)CompList.GetByID(m_APPL);
			if (useAppl != null)
			{
				if (!useAppl.IsLoaded)
					useAppl.LoadByKey();

				objArray[1] = useAppl.ApplicationType.ApplicationTypeKey;
			}
			// All three (four) applets share with the same applet ID //
			// So, probably we should sotre which screen opens the type popup
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			// The session entry written just above names the screen that opened the popup.
			// ConditionPopupClosed uses it as the ID of the control that receives the chosen code.
			result = CallChildApplet("Welririx.CDR.Use.UseConditionTypePopupApplet",
				new EventDelegate(ConditionPopupClosed), objArray);

			return result;
		}

		/// <summary>
		/// Acts only when the first argument is a GridState and the session popup source is set.
		/// The entry is removed before the rows are read, so a second callback without a new popup
		/// changes nothing. For each selected row, a ConditionType key above 1 is written into the
		/// editor record of gConditions and m_KeyFromPopup is flagged. The Code value is written to
		/// the stored source control. Success is returned in every case.
		/// </summary>
		public Result ConditionPopupClosed(params object[] info)
		{
			GridState gsAppCondition = FindGridState("gConditions");

			//if operation got successful fill both fields from popup window
			if (info != null && info.Length > 0
				&& info[0] is GridState
				&& VContext.Session[SessionPopupSource] != null)
			{
				// We should use the stored Applet ID and put back it to Session //
				string appletIdFromPopup = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);

				GridState gsConditionType = info[0] as GridState;

				if(gsConditionType != null && gsConditionType.SelectedRows.Count > 0)
				{
					foreach(GridState.GridRow row in gsConditionType.SelectedRows)
					{
						foreach (GridState.GridCell gCell in row.Cells)
						{
							if (gCell.Column.ID != null && gCell.Column.Bind.CompareTo("ConditionType.ConditionTypeKey")==0 )
							{
								int ConditionKey = 0;

								// A cell value that is not an integer makes this parse throw.
								ConditionKey = Int32.Parse( gCell.Value.ToString() );
								// local system lookups start at 2.
								if (ConditionKey > 1)
								{
									if(gsAppCondition != null)
									{
										// update grid - hidden ConditionTypeKey column
										gsAppCondition.SetCellValue("_EDITOR_RECORD_", gsAppCondition.Columns[(object)10], ConditionKey);

										// set event status for ID field
										SaveStateValue(m_KeyFromPopup, true);
									}
								}
							}
							else if(gCell.Column.ID != null && gCell.Column.Bind.CompareTo("ConditionType.Code")==0 )
							{
								// We should use the stored Applet ID !!!
								SetControlValue(appletIdFromPopup, gCell.Value.ToString());
							}
						}
					}
				}
			}

			return Result.Success;
		}

		// event log event handlers

		public Result OngEventLogRowAdd()
		{
			Result result = Result.Success;
			ILog eventlog = (ILog)CompList.GetByID(m_COMPID_EventLog);

			if(eventlog != null)
			{
				result += eventlog.Clear();
				SaveStateValue("IsAddNotUpdate", true);

				result += OpenModalWindow(PagePath + "/UseApplViewerEventLogGridUpdate.aspx",620, 436, "Event Log");
			}

			return result;
		}

		/// <summary>
		/// If page validation fails, returns Success without saving. Nothing is saved unless the
		/// row add or row change handler has set "IsAddNotUpdate". The flag chooses between adding
		/// and updating, and after that ProcessNextState runs on the application. The flag is
		/// cleared and the modal closed only if every step succeeded, so on failure the modal stays
		/// open in the same mode.
		/// </summary>
		public Result OnClickSaveEventLog(params object[] obj)
		{
			Result result = Result.Success;

			if(ValidatePageControls() == false)
				return result;

			ILog eventlog = (ILog)CompList.GetByID(m_COMPID_EventLog);
			IUseApplication app = (IUseApplication)CompList.GetByID(m_APPL);
			if(eventlog != null && app != null && GetStateValue("IsAddNotUpdate") != null)
			{
				bool IsAdd = (bool)GetStateValue("IsAddNotUpdate");

				if(IsAdd == false)
				{
					result += UpdateEventLog(eventlog, app);
				}
				else
				{
					result += AddEventLog(eventlog, app);
				}

				if(result.IsSuccess)
					result += app.ProcessNextState();

				if(result.IsSuccess)
				{
					this.ClearStateValue("IsAddNotUpdate");
					this.CloseModalView("UpdateEventLogGrid"); 
				}


			}

			return result;
		}

		/// <summary>
		/// Reloads the application by key, then refreshes the gEventLog grid and reloads the
		/// viewer; each step runs only if the steps before it succeeded.
		/// </summary>
		public Result UpdateEventLogGrid(params object[] obj)
		{
			Result result = Result.Success;

			IUseApplication app = (IUseApplication)CompList.GetByID(m_APPL);
			if(app != null)
			{
				result += app.LoadByKey();

				if(result.IsSuccess)
				{
					GridState gEvents = (GridState)this.GetControlValueContaining("gEventLog");
					if(gEvents != null)
					{
						result += gEvents.Refresh(true);
						if(result.IsSuccess)
						{
							result += ReloadApplication();
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Sets the log entry's UseApplicationKey to the current application's key before AddLog,
		/// so the new entry is stored against that application.
		/// </summary>
		public Result AddEventLog(ILog eventlog, IUseApplication app)
		{
			Result result = Result.Success;

			eventlog.UseApplication.UseApplicationKey = app.UseApplicationKey;
			result += eventlog.AddLog();

			return result;
		}

		/// <summary>
		/// Saves the event log component in its current state, which OngEventLogRowChange loaded by
		/// key.
		/// </summary>
		public Result UpdateEventLog(ILog eventlog, IUseApplication app)
		{
			Result result = Result.Success;

			result += eventlog.UpdateLog();


			return result;
		}

		/// <summary>
		/// obj[0] must be a boxed int log key, or the cast throws. The handler clears the
		/// component, loads the entry, stores edit mode (false) and opens the same modal page used
		/// for adding.
		/// </summary>
		public Result OngEventLogRowChange(params object[] obj)
		{
			Result result = Result.Success;
			ILog eventlog = (ILog)CompList.GetByID(m_COMPID_EventLog);

			if(eventlog != null)
			{
				result += eventlog.Clear();

				if(result.IsSuccess)
				{
					eventlog.LogKey = (int)obj[0];
					result += eventlog.Load();
				}

				if(result.IsSuccess)
				{
					SaveStateValue("IsAddNotUpdate", false);
					result += OpenModalWindow(PagePath + "/UseApplViewerEventLogGridUpdate.aspx",620, 436, "Event Log");
				}

			}

			return result;
		}

		/// <summary>
		/// Passes the application number with no callback, so the viewer is not reloaded when the
		/// notification applet closes.
		/// </summary>
		public Result OnGenerateNotification()
		{
			Result result = Result.Success;
			IUseApplication app = (IUseApplication)CompList.GetByID(m_APPL);
			if(app != null && app.UseApplicationKey > 1)
			{
				result = CallChildApplet("Welririx.MapDrawer.UseApplicationElectronicNotificationsApplet", null, app.ApplicationNumber);
			}

			return result;
		}

		/// <summary>
		/// Callback of the change-site applet opened by OnChangeAddress. Results accumulate, so the
		/// grid refreshes and the address applet reload run even if LoadByKey failed.
		/// </summary>
		public Result UpdateAddress(params object[] obj)
		{
			Result result = Result.Success;

			IUseApplication app = (IUseApplication)CompList.GetByID(m_APPL);
			if(app != null)
			{
				result += app.LoadByKey();
			}

			result += RefreshAssociatedLocations();
			result += RefreshLinkedLocations();
			result += ReloadAddressApplets();

			return result;
		}

		/// <summary>
		/// A missing component returns a Severe result. A key of 1 or below returns Success without
		/// opening anything.
		/// </summary>
		public Result OnChangeAddress()
		{
			Result result = Result.Success;

			IUseApplication app = (IUseApplication)CompList.GetByID(m_APPL);
			if(app != null)
			{
				if(app.UseApplicationKey > 1)
				{
					result = CallChildApplet("Welririx.CDR.Use.UseChangeSitePropertyApplet", new EventDelegate(UpdateAddress), app.UseApplicationKey);
				}
			}
			else
			{
				result = new Result(this, 1, ResultSeverity.Severe, "Use Application came from CompList as null.");
			}

			return result;
		}

		/// <summary>
		/// Loads the application by key before the key test; when the key is 1 or below, the result
		/// of that load is returned.
		/// </summary>
		public Result OnGroupAdd()
		{
			Result result = Result.Success;

			IUseApplication app = (IUseApplication)CompList.GetByID(m_APPL);
			if(app != null)
				result = app.LoadByKey();	
			if(app != null && app.UseApplicationKey > 1)
			{
				result = CallChildApplet("Welririx.CDR.Use.UseBulkAddApplet", new EventDelegate(this.OnApplicationReload), app.UseApplicationKey);
			}

			return result;
		}

		/// <summary>
		/// Opens the deposits list with no callback, so nothing is reloaded afterwards.
		/// </summary>
		public Result OnViewAllDeposits()
		{
			Result result = Result.Success;

			IUseApplication app = (IUseApplication)CompList.GetByID(m_APPL);
			if(app != null && app.UseApplicationKey > 1)
			{
				result = CallChildApplet("Welririx.CDR.Use.UseViewDepositsApplet",null, app.UseApplicationKey);
			}

			return result;
		}

		/// <summary>
		/// Only the payment with the highest key is considered. If it is Paid, the reverse applet
		/// opens with UpdateFees as its callback; otherwise a stored message is shown. With no
		/// payments the key is 0 and nothing happens.
		/// </summary>
		public Result OnReverseLastPayment()
		{
			Result result = Result.Success;

			IUseApplication useAppl = (IUseApplication)CompList.GetByID(m_APPL);
			if(useAppl != null && useAppl.UseApplicationKey > 1)
			{
				bool bReverse;
				bool bVoid;
				int nLastPaymentKey = GetLastPayment(useAppl, out bReverse, out bVoid);

				if(nLastPaymentKey > 1)
				{
					if(bReverse)
						result = CallChildApplet("Welririx.CDR.Use.UseFeeReverseApplet",new EventDelegate(UpdateFees), useAppl.UseApplicationKey, nLastPaymentKey);
					else
						result = DisplayMessage("ReversePaidStatusPaymentOnly");
				}
			}

			return result;
		}

		/// <summary>
		/// Keeps the largest PaymentKey and sets both flags from that payment's status only:
		/// Awaiting sets the void flag and Paid sets the reverse flag. For example, payments 5
		/// (Paid) and 9 (Awaiting) return 9 with reverse false and void true. A null FeePayments
		/// list returns 0 with both flags false.
		/// </summary>
		private int GetLastPayment(IUseApplication useAppl, out bool bReverse, out bool bVoid)
		{
			int nLastPaymentKey = 0;
			bool bIsReverse = false;
			bool bIsVoid = false;

			if(useAppl != null && useAppl.Application.FeePayments != null)
			{
				foreach(IFeePayment feePmnt in useAppl.Application.FeePayments)
				{
					if (nLastPaymentKey < feePmnt.PaymentKey)
					{
						nLastPaymentKey = feePmnt.PaymentKey;

						if (feePmnt.PaymentStatus == PaymentStatus.Awaiting)
						{
							bIsVoid = true;
						}
						else
						{
							bIsVoid = false;
						}

						if (feePmnt.PaymentStatus == PaymentStatus.Paid)
						{
							bIsReverse = true;
						}
						else
						{
							bIsReverse = false;
						}
					}
				}
			}

			bReverse = bIsReverse;
			bVoid = bIsVoid;
			return nLastPaymentKey;
		}

		/// <summary>
		/// Mirror of OnReverseLastPayment: the latest payment is voided only when its status is
		/// Awaiting.
		/// </summary>
		public Result OnVoidLastPayment()
		{
			Result result = Result.Success;

			IUseApplication useAppl = (IUseApplication)CompList.GetByID(m_APPL);
			if(useAppl != null && useAppl.UseApplicationKey > 1)
			{
				bool bReverse;
				bool bVoid;
				int nLastPaymentKey = GetLastPayment(useAppl, out bReverse, out bVoid);

				if(nLastPaymentKey > 1)
				{
					if(bVoid)
						result = VoidLastPayment(useAppl, nLastPaymentKey);
					else
						result = DisplayMessage("VoidAwaitingStatusPaymentOnly");
				}
			}

			return result;
		}

		/// <summary>
		/// Creates a new FeePayment component that carries only the payment key and passes it to
		/// VoidPayment. When that succeeds, UpdateFees(true) refreshes the fee display.
		/// </summary>
		private Result VoidLastPayment(IUseApplication useAppl, int nLastPaymentKey)
		{
			Result result = Result.Success;
			IFeePayment feePayment = (IFeePayment)ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);

			if(useAppl != null && feePayment != null)
			{
				feePayment.PaymentKey = nLastPaymentKey;

				if(feePayment.PaymentKey > 1)
				{
					result = useAppl.VoidPayment(feePayment);
					if(result.IsSuccess)
						UpdateFees(true);
				}
			}

			return result;
		}

		/// <summary>
		/// Each of these change handlers opens an editing applet with the application key and
		/// OnApplicationReload as the return callback. The child's result is discarded, since these
		/// methods return void.
		/// </summary>
		public void OnChangeAPInfo()
		{
			IUseApplication useAppl = (IUseApplication)CompList.GetByID(m_APPL);
			if(useAppl != null && useAppl.UseApplicationKey > 1)
			{
				CallChildApplet("Welririx.CDR.Use.UseChangeAPInfoApplet", new EventDelegate(this.OnApplicationReload), useAppl.UseApplicationKey);
			}
		}

		public void OnChangeSitePropertyInfo()
		{
			IUseApplication useAppl = (IUseApplication)CompList.GetByID(m_APPL);
			if(useAppl != null && useAppl.UseApplicationKey > 1)
			{
				// Opens the same applet as OnChangeAddress, but returns through
				// OnApplicationReload instead of UpdateAddress.
				CallChildApplet("Welririx.CDR.Use.UseChangeSitePropertyApplet", new EventDelegate(this.OnApplicationReload), useAppl.UseApplicationKey);
			}
		}

		public void OnChangeApplicants()
		{
			IUseApplication useAppl = (IUseApplication)CompList.GetByID(m_APPL);
			if(useAppl != null && useAppl.UseApplicationKey > 1)
			{
				// Passes the literal "USEAPPLICATIONVIEWER" as a second argument after the key.
				CallChildApplet("Welririx.CDR.Use.UseChangeApplicantsApplet", new EventDelegate(this.OnApplicationReload), useAppl.UseApplicationKey, "USEAPPLICATIONVIEWER");
			}
		}

		public void OnChangeStatusState ()
		{
			IUseApplication useAppl = (IUseApplication)CompList.GetByID(m_APPL);
			if(useAppl != null && useAppl.UseApplicationKey > 1)
			{
				CallChildApplet("Welririx.CDR.Use.UseChangeStatusStateApplet", new EventDelegate(this.OnApplicationReload), useAppl.UseApplicationKey);
			}
		}

		public void OnChangeContractorLicense()
		{
			IUseApplication useAppl = (IUseApplication)CompList.GetByID(m_APPL);
			if(useAppl != null && useAppl.UseApplicationKey > 1)
			{
				CallChildApplet("Welririx.CDR.Use.UseChangeContractorLicenseApplet", new EventDelegate(this.OnApplicationReload), useAppl.UseApplicationKey);
			}	
		}

		/// <summary>
		/// Passes the application number rather than the key, and returns Success whatever the
		/// child applet returns.
		/// </summary>
		public Result OnCreateReview()
		{
			Result result = Result.Success;

			IUseApplication app = (IUseApplication)CompList.GetByID(m_APPL);
			if(app != null && app.UseApplicationKey > 1)
			{
				CallChildApplet("Welririx.CDR.Use.CreateUseReviewApplet", new EventDelegate(this.OnApplicationReload), app.ApplicationNumber);
			}
			return result;
		}

		public Result OnCreateInspection()
		{
			Result result = Result.Success;

			IUseApplication app = (IUseApplication)CompList.GetByID(m_APPL);
			if(app != null && app.UseApplicationKey > 1)
			{
				CallChildApplet("Welririx.CDR.Use.CreateUseInspectionApplet", new EventDelegate(this.OnApplicationReload), app.ApplicationNumber);
			}

			return result;
		}

		/// <summary>
		/// Passes true ahead of the application key.
		/// </summary>
		public Result OnCheckStatus()
		{
			Result result = Result.Success;

			IUseApplication app = (IUseApplication)CompList.GetByID(m_APPL);
			if(app != null && app.UseApplicationKey > 1)
			{
				result = CallChildApplet("Welririx.CDR.Use.UseCheckApplicationStatusApplet",
						new EventDelegate(this.OnApplicationReload), true, app.UseApplicationKey);
			}

			return result;
		}

		/// <summary>
		/// When the first argument is a boxed int, it becomes the application key, ProcessNextState
		/// runs and the viewer reloads. If all of that succeeded, the component is cleared and
		/// reloaded from the database. The key is saved before Clear and restored afterwards so
		/// LoadByKey reads the same record. DisplayInfo runs last; a failure at any step skips the
		/// later steps and is returned.
		/// </summary>
		public override Result OnApplicationReload(params object[] keys)
		{
			Result result = Result.Success;
			IUseApplication useApplication = (IUseApplication)CompList.GetByID(m_APPL);

			if (keys != null && keys.Length > 0
				&& useApplication != null && keys[0]!=null && keys[0] is int)
			{
				useApplication.UseApplicationKey= (int)keys[0];
				result = useApplication.ProcessNextState();

				if (result.IsSuccess)
				{
					result += this.ReloadApplication();
				}
			}

			if (result.IsSuccess && useApplication != null) //reload the component from db
			{
				int key = useApplication.UseApplicationKey;
				result = useApplication.Clear();
				if (result.IsSuccess)
				{
					useApplication.UseApplicationKey = key;
					result+= (useApplication).LoadByKey();
				}
			}

			if(result.IsSuccess)
			{
				result = DisplayInfo();
			}

			return result;
		}

		/// <summary>
		/// PropertyKey is an object that may hold a string or an int, so ParseKey normalises it for
		/// the test against 1. The unconverted object is what the child applet receives.
		/// </summary>
		public Result OnPropertyInfoViewer()
		{
			Result ret = Result.Success;

			IUseApplication useAppl = (IUseApplication)CompList.GetByID(m_APPL);
			if (useAppl == null)
				return ret;

			if (!useAppl.IsLoaded)
				useAppl.LoadByKey();

			object PropertyKey = useAppl.Property.PropertyKey;
			
			if (ParseKey(PropertyKey) <= 1)
				return ret;

			// All three (four) applets share with the same applet ID //
			// So, probably we should sotre which screen opens the type popup
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			ret = CallChildApplet("Welririx.Property.PropertyViewerApplet", null, PropertyKey);

			return ret;
		}

		/// <summary>
		/// Same flow as OnPropertyInfoViewer, using the parcel key.
		/// </summary>
		public Result OnParcelInfoViewer()
		{
			Result ret = Result.Success;

			IUseApplication useAppl = (IUseApplication)CompList.GetByID(m_APPL);
			if (useAppl == null)
				return ret;

			if (!useAppl.IsLoaded)
				useAppl.LoadByKey();

			object ParcelKey = useAppl.Parcel.ParcelKey;

			if (ParseKey(ParcelKey) <= 1)
				return ret;

			// All three (four) applets share with the same applet ID //
			// So, probably we should sotre which screen opens the type popup
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			ret = CallChildApplet("Welririx.Property.ParcelViewerApplet", null, ParcelKey);

			return ret;
		}

		/// <summary>
		/// AddressKey is already an int, so no parsing is needed before the test against 1.
		/// </summary>
		public Result OnAddressInfoViewer()
		{
			Result ret = Result.Success;

			IUseApplication useAppl = (IUseApplication)CompList.GetByID(m_APPL);
			if (useAppl == null)
				return ret;

			if (!useAppl.IsLoaded)
				useAppl.LoadByKey();

			int AddressKey = useAppl.Address.AddressKey;

			if (AddressKey <= 1)
				return ret;

			// All three (four) applets share with the same applet ID //
			// So, probably we should sotre which screen opens the type popup
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			ret = CallChildApplet("Welririx.Property.AddressViewerApplet", null, AddressKey, true);

			return ret;
		}

		/// <summary>
		/// A string is converted with int.Parse, so "42" gives 42 and text that is not a number
		/// throws. Any other type is unboxed as int, which throws for a boxed non-int. A null key
		/// throws at GetType.
		/// </summary>
		private static int ParseKey(object key)
		{
			int value;
			if (key.GetType() == typeof(string))
				value = int.Parse((string)key);
			else if (key.GetType() == typeof(int))
				value = (int)key;
			else
				value = (int)key;

			return value;
		}

		#endregion

		#region Search

		/// <summary>
		/// Formats the localized "NumRecsFound" template with count; for example, a template
		/// containing {0} with count 12 shows 12. The result is queued as the "GBSearch" group
		/// title; if the string is missing, the title is null.
		/// </summary>
		private Result SetSearchText(int count)
		{
			Result result = Result.Success;
			string sMsg = null;
			result += base.LoadLocalString(ref sMsg, "NumRecsFound");

			if (sMsg != null && sMsg.Length > 0)
			{
				sMsg = string.Format(sMsg, count);
			}

			Command cmd = new CmdSetGroupTitle("GBSearch", sMsg);

			result += Page.AddCommand(cmd);
			return result;
		}

		/// <summary>
		/// Outside a swap, queues a client command addressed by the stored GBInformationID. During
		/// a swap, it sets the title on the server control directly and stores its ClientID in
		/// GBInformationID, which later command-based calls depend on.
		/// </summary>
		private Result SetBlankGBTitle(string sInfoText, bool bFromSwap)
		{
			Result result = Result.Success;

			if (!bFromSwap)
			{
				Command cmd = new CmdSetGroupTitle(GBInformationID, sInfoText);

				Page.AddCommand(cmd);
			}
			else
			{
				GroupBox GBInformation = (GroupBox)FindControl("GBInformation");
				if (GBInformation != null)
				{
					GBInformation.GroupBoxTitle = sInfoText;
					GBInformationID = GBInformation.ClientID;
				}
			}

			return result;
		}

		/// <summary>
		/// Applies the same disabled flag to both the Previous and the Next button of the
		/// navigation bar.
		/// </summary>
		private Result DisableNextAndPreviousButton(bool Disable)
		{
			Result result = Result.Success;
			result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_CTRLID_NavBarID, m_CTRLID_Previous, Disable));
			result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_CTRLID_NavBarID, m_CTRLID_Next, Disable));
			return result;
		}

		/// <summary>
		/// Depth-first search that returns the first NavigationBar found, checking cont itself
		/// first, or null if there is none.
		/// </summary>
		private NavigationBar findNavBar(Control cont)
		{
			if (cont is NavigationBar)
			{
				return cont as NavigationBar;
			}
			else if (cont.HasControls())
			{
				for (int i = 0; i < cont.Controls.Count; i++)
				{
					NavigationBar nb = findNavBar(cont.Controls[i]);
					if (nb != null) return nb;
				}
			}

			return null;
		}


		#endregion

		#region InitialLoad
		/// <summary>
		/// Formats the localized "GBInfoTitle" template with the application number. On initial
		/// load it sets the server control and records its ClientID. Otherwise it queues a command
		/// addressed by uccHeaderDecoratedID + "GBInformation".
		/// </summary>
		private Result SetViewerTitle(bool bFromInitialLoad)
		{
			Result result = Result.Success;
			IUseApplication useApp = (IUseApplication)CompList.GetByID(m_APPL);
			if (useApp != null)
			{
				string sInfoText = null;
				result += base.LoadLocalString(ref sInfoText, "GBInfoTitle");
				if (sInfoText != null && sInfoText.Length > 0)
				{
					sInfoText = string.Format(sInfoText, useApp.ApplicationNumber);
				}

				if (bFromInitialLoad)
				{
					GroupBox GBInformation = (GroupBox)FindControl("GBInformation");
					if (GBInformation != null)
					{
						GBInformation.GroupBoxTitle = sInfoText;
						GBInformationID = GBInformation.ClientID;
					}
				}
				else
				{
					result += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetGroupTitle(this.uccHeaderDecoratedID + "GBInformation", sInfoText));
				}
			}

			return result;
		}

		#endregion

		#region Linked/Associated

		/// <summary>
		/// Both helpers return Success whether or not their grid was found.
		/// </summary>
		public Result OnReviewLinkedLocations()
		{
			Result r = Result.Success;
			r = RefreshLinkedLocations();
			r += RefreshAssociatedLocations();

			return r;
		}

		/// <summary>
		/// Finds the grid by partial control name and refreshes it from its source; the Refresh
		/// result is not added to the returned result.
		/// </summary>
		private Result RefreshAssociatedLocations()
		{
			Result result = Result.Success;		

			GridState gsAssocProp = (GridState)GetControlValueContaining("grAssocProp");

			if(gsAssocProp != null)
				gsAssocProp.Refresh(true);

			return result;		
		}

		private Result RefreshLinkedLocations()
		{
			Result result = Result.Success;		
			GridState gsAssocProp = (GridState)GetControlValueContaining("grLinkSite");

			if(gsAssocProp != null)
				gsAssocProp.Refresh(true);

			return result;
		}

		#endregion

		#region SOP

		/// <summary>
		/// Opens the procedure page in a non-modal 600x436 window.
		/// </summary>
		public Result OpenSOP()
		{
			Result result = Result.Success;

			result = OpenWindow(PagePath + "/UseApplViewerSOP.aspx", 600, 436);

			return result;
		}

		/// <summary>
		/// The reports and check-status buttons are enabled only when HasViewAccess is true.
		/// </summary>
		private Result SetReportButton()
		{
			return Page.AddCommand(new CmdSetInternalButtonDisabled("btReports", !HasViewAccess));
		}//SetReportButton()

		private Result SetCheckStatusButton()
		{
			return Page.AddCommand(new CmdSetInternalButtonDisabled("btnCheckStatus", !HasViewAccess));
		}//SetCheckStatusButton()

		/// <summary>
		/// Without view access, the button is disabled. Otherwise it is disabled when the
		/// application type's procedure text is null or only whitespace. A missing component
		/// returns a Severe result and leaves the button unchanged.
		/// </summary>
		private Result SetSOPButton()
		{
			Result result = Result.Success;
			if (!HasViewAccess)
				return Page.AddCommand(new CmdSetInternalButtonDisabled("btnInformation", true));

			IUseApplication app = (IUseApplication)CompList.GetByID(m_APPL);
			if (app != null)
			{
				bool hasSop = true; //indicates there is no SOP
				string sop = app.ApplicationType.StandardOperatingProcedure;
				if (sop != null && sop.Trim() != "")
					hasSop = false; //indicates there is an SOP

				result += Page.AddCommand(new CmdSetInternalButtonDisabled("btnInformation", hasSop));
			}
			else
			{
				result = new Result(this, 1, ResultSeverity.Severe, "Use Application is null in IntialLoad.");
			}

			return result;
		}//SetSOPButton()

		#endregion

		#region Utilities

		/// <summary>
		/// Resolves the full control key for sGridName and reads its GridState. nActionFlag 1
		/// selects AddedRows; any other value selects UpdatedRows. A value is returned only when
		/// exactly one row is pending: the text of its first cell bound to sBind. For example, flag
		/// 1 with one added row whose "Code" cell holds 7 returns "7". Every other case returns "".
		/// </summary>
		private string GetGridCellData(string sBind, string sGridName, int nActionFlag)
		{
			string sData = "";
			string sGrid = "";

			if (sGridName != null && sGridName.Length > 0 && sGridName != null)
			{
				sGrid = GetGridName(sGridName);
				if (sGrid.Length > 0)
				{
					GridState g1 = this.GetControlValue(sGrid) as GridState;
					if (g1 != null)
					{
						GridState.GridRowCollection rows = null;

						if (nActionFlag == 1)
							rows = g1.AddedRows;
						else
							rows = g1.UpdatedRows;

						if (rows.Count == 1)
						{
							foreach (GridState.GridCell cell in rows[0].Cells)
							{
								if (cell.Column.ID != null
									&& cell.Column.Bind.CompareTo(sBind) == 0)
								{
									sData = cell.Value.ToString();
									break;
								}
							}
						}
					}
				}
			}

			return sData;
		}

		/// <summary>
		/// Returns the first ControlValues key that ends with sName, in the dictionary's
		/// enumeration order, or "" if none matches. Two controls that share the same ending
		/// resolve to whichever is enumerated first.
		/// </summary>
		private string GetGridName(string sName)
		{
			string sGridName = "";

			string sTmp = "";

			IDictionaryEnumerator ves = VContext.ControlValues.GetEnumerator();
			if (ves != null)
			{
				while (ves.MoveNext())
				{
					sTmp = ves.Key.ToString();
					if(sTmp.EndsWith(sName))
					{
						sGridName = sTmp;
						break;
					}
				}
			}

			return sGridName;
		}

		#endregion

	}
}
