/*
 * Handles tab switches and grid actions for a use application in the viewer applet. Each Rule_swp
 * handler loads a user control into the shared "tpApplInfo" tab pane, using keys[0] as the tab
 * identifier. Most handlers also record the current tab name and the parent-tab flag in state,
 * register the tab with AddTabId and apply access settings, combining results with +=. Popup
 * actions open child applets with CallChildApplet and name a callback here that receives the
 * child's returned values and refreshes a grid or reloads the application. Handlers fetch the
 * application from CompList by m_APPL, and the SourceId state carries a target control id across
 * the bond lookup round trip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Welririx.Collections;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.TxEngine;
using Welririx.Std.Box.Reflection;
using Welririx.Std.Util;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Interfaces;

namespace Welririx.CDR.Use
{
	public partial class UseApplicationViewerApplet : ApplicationViewerBaseApplet
	{
		/// <summary>
		/// Loads the misc control for the supplementary tab after clearing the parent-tab flag;
		/// unlike most tabs here it saves no CurrentTab value and registers no tab id.
		/// </summary>
		public Result Rule_swpSupplementary(params object[] keys)
		{
			Result sResult = Result.Success;

                    // clear our boolean indicating we are on parent tab
                    ClearStateValue("BoolOnParentTab");

			sResult = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabMisc.ascx");

			return sResult;
		}

		public Result Rule_swpApplicationDetails(params object[] keys)
		{
			Result sResult = Result.Success;
                    // clear our boolean indicating we are on parent tab
                    ClearStateValue("BoolOnParentTab");
			sResult = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplicationViewerDetails.ascx");
                     SaveStateValue("CurrentTab","Application Details");
			// Access setup runs even when FillTab failed, and its result is merged into the
			// FillTab result with += rather than replacing it.
			sResult += SetAccessOnApplicationDetailsArea("I");
			return sResult;
		}

		public Result Rule_swpAttachments(params object[] keys)
		{
			Result sResult = Result.Success;
                    // clear our boolean indicating we are on parent tab
                    ClearStateValue("BoolOnParentTab");
                    SaveStateValue("CurrentTab","Attachments");

			sResult = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabAttachments.ascx");
			// Registers the tab name, the tab key and the name of this rule method, so the tab is
			// tied back to this handler.
			AddTabId("Attachments", (string)keys[0], "Rule_swpAttachments");

			// Attachments access is applied only after a successful load, and its result replaces
			// the FillTab result instead of being merged as on the other tabs.
			if (sResult.IsSuccess)
			{
				sResult = SetAccessOnAttachmentArea();
			}

			return sResult;
		}

		public Result Rule_swpParentChild(params object[] keys)
		{
			Result sResult = Result.Success;
			IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APPL);

                   // The parent/child and job description tabs are the only handlers in this class
                   // that set BoolOnParentTab to true; every other tab clears it.
                   SaveStateValue("BoolOnParentTab",true);
                   SaveStateValue("CurrentTab","Related");

			sResult = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabParentChild.ascx");
			// Grid titles are set after FillTab has placed the parent/child control in the pane.
			SetParentChildGridTitles();

			return sResult;
		}

		public Result Rule_swpJobDescription(params object[] keys)
		{
			Result sResult = Result.Success;
			IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APPL);

			SaveStateValue("BoolOnParentTab", true);
			// The job description tab uses m_defaultTabID both as the saved CurrentTab value and
			// as the registered tab name, rather than a literal string.
			SaveStateValue("CurrentTab", m_defaultTabID);

			sResult = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabJobDesc.ascx");
			AddTabId(m_defaultTabID, (string)keys[0], "Rule_swpJobDescription");

			sResult += SetAccessOnJobDescriptionArea();
                    SetParentChildGridTitles();

			return sResult;
		}

		public Result Rule_swpProjects(params object[] keys)
		{
			Result sResult = Result.Success;

                   // clear our boolean indicating we are on parent tab
                   ClearStateValue("BoolOnParentTab");

			sResult = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabProject.ascx");

			return sResult;
		}

		public Result Rule_swpPlanApp(params object[] keys)
		{
			Result sResult = Result.Success;

			ClearStateValue("BoolOnParentTab");

			sResult = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabPlanApp.ascx");

			return sResult;
		}

		public Result Rule_swpValuations(params object[] keys)
		{
			Result sResult = Result.Success;

			// clear our boolean indicating we are on parent tab
			ClearStateValue("BoolOnParentTab");
                  SaveStateValue("CurrentTab", "Valuations");

			sResult = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabValuation.ascx");
			AddTabId("Valuations", (string)keys[0], "Rule_swpValuations");

			// security
			sResult += SetAccessOnValuationsArea("I");
			return sResult;
		}

		public Result Rule_swpBonds(params object[] keys)
		{
			Result sResult = Result.Success;
			IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APPL);

			#region Cleanup before load
			// clear our boolean indicating we are on parent tab
			ClearStateValue("BoolOnParentTab");
                  SaveStateValue("CurrentTab", "Bonds");
			#endregion
			sResult = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabBonds.ascx");

			#region Security
			AddTabId("Bonds", (string)keys[0], "Rule_swpBonds");

			// security
			sResult += SetAccessOnBondsArea("I");


			#endregion


			return sResult;
		}

		public Result Rule_swpProperty(params object[] keys)
		{
			Result sResult = Result.Success;
			IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APPL);
                    
			#region Cleanup before load
			// clear our boolean indicating we are on parent tab
			ClearStateValue("BoolOnParentTab");

                    SaveStateValue("CurrentTab","Sites");
			#endregion
			sResult = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabProperty.ascx");

			#region Security
			AddTabId("Sites", (string)keys[0], "Rule_swpProperty");

			// Linked locations are reviewed before the sites access settings are applied, and both
			// results are merged into the FillTab result.
			sResult += OnReviewLinkedLocations();
			sResult += SetAccessOnSitesArea("I");
			#endregion


			return sResult;
		}

		public Result Rule_swpEmployees(params object[] keys)
		{
			Result sResult = Result.Success;

			// clear our boolean indicating we are on parent tab
			ClearStateValue("BoolOnParentTab");

			// load the configuration variables and fill in the data
                    SaveStateValue("CurrentTab","Employees");

			sResult = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabEmployees.ascx");

			AddTabId("Employees", (string)keys[0], "Rule_swpEmployees");

			// security
			sResult += SetAccessOnEmployeesArea("I");
			return sResult;
		}

		public Result Rule_swpLogs(params object[] keys)
		{
			Result sResult = Result.Success;

			// clear our boolean indicating we are on parent tab
			ClearStateValue("BoolOnParentTab");

			// load the configuration variables and fill in the data
                    SaveStateValue("CurrentTab","Logs");
			sResult = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerLogs.ascx");

			AddTabId("Logs", (string)keys[0], "Rule_swpLogs");

			// security
			sResult += SetAccessOnLogsArea("I");
			return sResult;
		}

		public Result Rule_swpRelatedRecords(params object[] keys)
		{
			Result sResult = Result.Success;

			// clear our boolean indicating we are on parent tab
			ClearStateValue("BoolOnParentTab");

			// load the configuration variables and fill in the data
                    SaveStateValue("CurrentTab","Related Records");

			// The related applications grid is set up before FillTab loads the related records
			// control.
			SetupRelatedApplicationsGrid();

			sResult = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/UseApplViewerTabRelatedRecords.ascx");

			// The work orders grid is shown only to users holding the "Work Management" license,
			// for example hidden for a user without it; if the grid is not found, nothing changes.
			Grid cGrid = (Grid)FindControl(GetDecoratedName("gridWorkOrders"));
			if (cGrid != null)
			{
				if (CurrentUser.HasLicense("Work Management"))
				{
					cGrid.Visible = true;
				}
				else
				{
					cGrid.Visible = false;
				}
			}

			AddTabId("Related Records", (string)keys[0], "Rule_swpRelatedRecords");

			// security
			sResult += SetAccessOnRelatedRecordsArea("I");
			return sResult;
		}

		/// <summary>
		/// A string kept in page state. Assigning "" removes the entry, and reading a missing entry
		/// returns "", so an empty value and an absent value behave the same.
		/// </summary>
		private string SourceId
		{

			set
			{
				if (value.Length > 0)
				{
					SaveStateValue("SourceId", value);
				}
				else
				{
					ClearStateValue("SourceId");
				}
			}
			get
			{
				if (GetStateValue("SourceId") != null)
				{
					return ((string)GetStateValue("SourceId"));
				}
				else
				{
					return "";
				}
			}
		}

		/// <summary>
		/// Stores the calling control's id in SourceId before opening the bond lookup, so that
		/// OnBondPopupReturn knows which control should receive the chosen bond key.
		/// </summary>
		public Result OnBondPopup()
		{
			Result sResult = Result.Success;
			string sParentId = VContext.SourceID;
			SourceId = sParentId;

			sResult = CallChildApplet("Welririx.CDR.BondLookupApplet", OnBondPopupReturn, new object[] { true, true });

			return sResult;
		}

		/// <summary>
		/// Writes the returned key into the control named by SourceId only when the first returned
		/// value is an int, then clears SourceId; an empty array or a non-int first value leaves
		/// both the control and SourceId unchanged.
		/// </summary>
		public Result OnBondPopupReturn(params object[] obj)
		{
			Result sResult = Result.Success;

			if (obj.Length > 0)
			{
				if (obj[0] is int)
				{
					int key = (int)obj[0];

					SetControlValue(SourceId, key);
					SourceId = "";
				}
			}

			return sResult;
		}

		/// <summary>
		/// One selected inspection opens the single-record applet with that key as an int, while
		/// several open the group applet with the whole array; for example, three selected rows
		/// pass an int[3]. With no selection, a localized message box is shown instead.
		/// </summary>
		public Result OnRecordInspectionResults()
		{
			Result sResult = Result.Success;
			int[] keys = GetMultipleInspectionKeys();
			if (keys != null)
			{
				if (keys.Length == 1)
				{
					sResult = CallChildApplet("Welririx.CDR.Use.UseInspectionRecordResultApplet", OnUpdateInspectionGrid, new object[] { keys[0] });
				}
				else
				{
					sResult = CallChildApplet("Welririx.CDR.Use.UseInspectionRecordResultGroupApplet", OnUpdateInspectionGrid, new object[] { keys });
				}
			}
			else
			{
				OpenMessageBox(LoadLocalString("NoRowsSelectedInGrid"));
			}
			return sResult;
		}

		/// <summary>
		/// vals[0] is cast to bool. When it is true, the inspection grid selection is cleared, the
		/// inspections collection is reloaded and the grid is refreshed, in that order. The
		/// application reloads only if the refresh result is a success, because the Refresh result
		/// overwrites the ClearSelections result.
		/// </summary>
		public Result OnUpdateInspectionGrid(params object[] vals)
		{
			Result sResult = Result.Success;

			if (vals.Length > 0)
			{
				if ((bool)vals[0] == true)
				{
					if (sResult.IsSuccess)
					{
						GridState oGridState = (GridState)GetControlValContaining(GetDecoratedName("gInspections"));
						if (oGridState != null)
						{
							sResult = oGridState.ClearSelections();
							IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APPL);
							oUseApplication.Inspections.Load();
							sResult = oGridState.Refresh(true);
						}
					}

					if (sResult.IsSuccess)
						sResult += OnApplicationReload();
				}
			}

			return sResult;
		}

		/// <summary>
		/// Returns null when the grid state is missing or no rows are selected. Otherwise the array
		/// is sized to the selection count, and each row contributes the parsed value of its first
		/// "InspectionKey" cell. A row without such a cell leaves its slot at the int default of 0.
		/// </summary>
		private int[] GetMultipleInspectionKeys()
		{
			int[] keys = null;
			int index = 0;

			string sGridName = GetDecoratedName("gInspections");
			if (sGridName != null)
			{
				GridState gsGridState = GetControlValue(sGridName) as GridState;
				if (gsGridState != null)
					if (gsGridState.SelectedRows.Count > 0)
					{
						keys = new int[gsGridState.SelectedRows.Count];
						foreach (GridState.GridRow row in gsGridState.SelectedRows)
						{
							foreach (GridState.GridCell cell in row.Cells)
							{
								// The column is cast to a web Control to read its ID, so only
								// columns that have an ID are considered.
								if (((System.Web.UI.Control)cell.Column).ID != null && cell.Column.Bind.CompareTo("InspectionKey") == 0)
								{
									keys[index] = System.Int32.Parse(cell.Value.ToString());
									index++;
									break;
								}
							}
						}
					}
			}

			return keys;
		}

		/// <summary>
		/// Same single-versus-group dispatch as the inspection action, using the review grid and
		/// the review result applets.
		/// </summary>
		public Result OnRecordReviewResults()
		{
			Result sResult = Result.Success;
			int[] keys = GetMultipleReviewKeys();
			if (keys != null)
			{
				if (keys.Length == 1)
				{
					sResult = CallChildApplet("Welririx.CDR.Use.UseReviewRecordResultApplet", OnUpdateReviewGrid, new object[] { keys[0] });
				}
				else
				{
					sResult = CallChildApplet("Welririx.CDR.Use.UseReviewRecordResultGroupApplet", OnUpdateReviewGrid, new object[] { keys });
				}
			}
			else
			{
				OpenMessageBox(LoadLocalString("NoRowsSelectedInGrid"));
			}
			return sResult;
		}

		/// <summary>
		/// Mirrors OnUpdateInspectionGrid for the "gReviews" grid and the Reviews collection.
		/// </summary>
		public Result OnUpdateReviewGrid(params object[] vals)
		{
			Result sResult = Result.Success;

			if (vals.Length > 0)
			{
				if ((bool)vals[0] == true)
				{
					if (sResult.IsSuccess)
					{
						GridState oGridState = (GridState)GetControlValContaining(GetDecoratedName("gReviews"));
						if (oGridState != null)
						{
							sResult = oGridState.ClearSelections();
							IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APPL);
							oUseApplication.Reviews.Load();
							sResult = oGridState.Refresh(true);
						}
					}

					if (sResult.IsSuccess)
						sResult += OnApplicationReload();
				}
			}

			return sResult;
		}

		/// <summary>
		/// Mirrors GetMultipleInspectionKeys, matching cells bound to "ReviewKey" in the "gReviews"
		/// grid.
		/// </summary>
		private int[] GetMultipleReviewKeys()
		{
			int[] keys = null;
			int index = 0;

			string sGridName = GetDecoratedName("gReviews");
			if (sGridName != null)
			{
				GridState gsGridState = GetControlValue(sGridName) as GridState;
				if (gsGridState != null)
					if (gsGridState.SelectedRows.Count > 0)
					{
						keys = new int[gsGridState.SelectedRows.Count];
						foreach (GridState.GridRow row in gsGridState.SelectedRows)
						{
							foreach (GridState.GridCell cell in row.Cells)
							{
								if (((System.Web.UI.Control)cell.Column).ID != null && cell.Column.Bind.CompareTo("ReviewKey") == 0)
								{
									keys[index] = System.Int32.Parse(cell.Value.ToString());
									index++;
									break;
								}
							}
						}
					}
			}

			return keys;
		}

		/// <summary>
		/// Each key in the bond grid's DeletedKeys is loaded into one reused bond-application
		/// component and deleted. sResult ends up holding the outcome of the last key processed.
		/// The application reload and the grid refresh run whatever the deletions returned.
		/// </summary>
		public Result OnRemoveBond()
		{
			Result sResult = Result.Success;
			GridState gsGridState = (GridState)GetControlValueContaining("grBonds");
                    if (gsGridState != null)
			{
				IBondApplication oBondApplication = (IBondApplication)NewComponent("Welririx.CDR.BondApplication");
				IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APPL);
				if (oBondApplication != null)
				{
                              foreach (int key in gsGridState.DeletedKeys)
					{
						oBondApplication.BondApplicationKey = key;
						oBondApplication.LoadByKey();
 						sResult = oBondApplication.DeleteBondApplication();
						// Deletion result code 2319996 triggers a localized message under
						// "ApplicationUsedByTransaction"; other failure codes show no message
						// here.
						if (sResult.Code == 2319996L)
                              {
                                   string constStr = "ApplicationUsedByTransaction";
                                   // The lookup writes the localized text back through the ref
                                   // argument, and the message is shown only if the lookup
                                   // succeeded.
                                   sResult = LoadLocalString(ref constStr, constStr);
                                   if (sResult.IsSuccess) OpenMessageBox(constStr);
						}
					}
				}

				if (oUseApplication != null)
					oUseApplication.LoadByKey();

				gsGridState.Refresh(true);
			}

			return sResult;
		}

		/// <summary>
		/// Callback for the detail editor; it ignores its arguments and refreshes the details grid
		/// only if it can be found.
		/// </summary>
		public Result UpdateDetailsGrid(params object[] val)
		{
			Result sResult = Result.Success;

			GridState gsState = FindGridState("gridApplicationDetails");
			if (gsState != null)
				gsState.Refresh(true);

			return sResult;
		}

		public Result OnAddDetail()
		{
			Result sResult = Result.Success;
			IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APPL);
			if (oUseApplication != null)
			{
				// The source control id is put into the session under SessionPopupSource before
				// the popup opens. The popup receives the application type key, and its return is
				// handled by DetailPopupClosed.
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				sResult = CallChildApplet("Welririx.CDR.Use.UseApplicationDetailsPopupApplet",
					DetailPopupClosed, new object[] { oUseApplication.ApplicationType.ApplicationTypeKey, true});
			}
			return sResult;
		}

		/// <summary>
		/// For the application details grid, the method filters DeletedKeys down to rows the user
		/// may delete before handing them to the base deletion. Any other grid goes straight to the
		/// base implementation.
		/// </summary>
		protected override Result DeleteGridRows(GridState gs)
		{
			Result sResult = Result.Success;

			if (gs.ID.IndexOf("gridApplicationDetails") != -1)
			{
				ArrayList aAllowed = new ArrayList();
				foreach (int key in gs.DeletedKeys)
				{
					IApplicationDetail oDetail = (IApplicationDetail)NewComponent("Welririx.CDR.Use.ApplicationDetail");
					oDetail.ApplicationDetailKey = key;
					sResult = oDetail.LoadByKey();
					if (sResult.IsSuccess)
					{
						Int32 ItemId = oDetail.ApplicationDetailType.AccessItem.AccessId;
						// Access ids 0 and 1 are treated as having no delete permission and
						// produce the validation message directly.
						if ((ItemId != 0) && (ItemId != 1))
						{
							IList<string> lAccessPath;
							Result sResult1 = CurrentUser.GetAccessPath(ItemId, out lAccessPath);
							if (sResult1.IsSuccess)
							{
								// The last element of the access path is swapped for "Delete"; for
								// example [A, B, C, View] becomes [A, B, C, Delete]. A second
								// check then requires the delete right for the application's
								// current status code.
								Int32 tLength = lAccessPath.Count - 1;
								lAccessPath.RemoveAt(tLength);
								lAccessPath.Add("Delete");
								if (CurrentUser.HasAccess(lAccessPath))
								{
									if (CurrentUser.HasAccess(new string[] { "CDR", "Use", "Status Codes",
											"Application Detail", "Delete", "Status",
											oDetail.UseApplication.UseApplicationStatus.Code }))
									{
										aAllowed.Add(key);
									}
									else
										SetValidationMessage(gs.ID, "User does not have access to delete " +
											oDetail.ApplicationDetailType.Description + " application details.");
								}
								else
								{
									SetValidationMessage(gs.ID, "User does not have access to delete " +
										oDetail.ApplicationDetailType.Description + " application details.");
								}
							}
							else
								OpenMessageBox("There was an error getting the access path from the access id.");
						}
						else
							SetValidationMessage(gs.ID, "User does not have access to delete " +
								oDetail.ApplicationDetailType.Description + " application details.");
					}
				}

				// DeletedKeys is rewritten so the base deletion only sees the permitted keys.
				// Details that failed to load are dropped silently, without a message. The grid is
				// refreshed even when nothing was deleted.
				gs.DeletedKeys.Clear();
				gs.DeletedKeys.AddRange(aAllowed);
				if (aAllowed.Count > 0)
					sResult += base.DeleteGridRows(gs);

				gs.Refresh(true);
			}
			else
			{
				sResult = base.DeleteGridRows(gs);
			}

			return sResult;
		}

		/// <summary>
		/// Reloads the details collection first, then reloads the application view only when that
		/// load succeeded.
		/// </summary>
		public Result DetailZoomClosed(params object[] val)
		{
			Result sResult = Result.Success;
			IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APPL);

			if (oUseApplication != null)
			{
				sResult = oUseApplication.ApplicationDetails.Load();
				if (sResult.IsSuccess)
				{
					// reload the application details grid
					sResult += OnApplicationReload(null);
				}
			}

			return sResult;
		}

		/// <summary>
		/// Expects at least three returned values, with val[2] holding the detail type key as text.
		/// For example, val[2] "42" adds a new detail of type 42 unless the application already has
		/// one of that type. On success, the new detail is also appended to the in-memory
		/// collection and the grid is refreshed.
		/// </summary>
		public Result DetailPopupClosed(params object[] val)
		{
			Result sResult = Result.Success;
			int iDetailTypeKey;
			GridState gsState = FindGridState("gridApplicationDetails");

			if ((gsState != null) && (val.Length > 2) && (val[2].ToString().Length > 0))
			{
				bool bFound = false;
				iDetailTypeKey = (Int32.Parse(val[2].ToString()));

				IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APPL);
				foreach (IApplicationDetail oApplicationDetail in oUseApplication.ApplicationDetails)
				{
					if (oApplicationDetail.ApplicationDetailType.ApplicationDetailTypeKey == iDetailTypeKey)
					{
						bFound = true;
						break;
					}
				}

				if (!bFound)
				{
					IApplicationDetail oAppDetail = (IApplicationDetail)NewComponent("Welririx.CDR.Use.ApplicationDetail");
					oAppDetail.ApplicationDetailType.ApplicationDetailTypeKey = iDetailTypeKey;
					oAppDetail.UseApplication.UseApplicationKey = oUseApplication.UseApplicationKey;
					sResult = oAppDetail.AddApplicationDetail();

					if (sResult.IsSuccess)
					{
						oUseApplication.ApplicationDetails.Add(oAppDetail);
						gsState.Refresh(true);
					}
				}
			}

			return sResult;
		}

		public Result OnEditDetail()
		{
			Result sResult = Result.Success;
			IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APPL);

			// Passes the whole application object to the detail editor; UpdateDetailsGrid
			// refreshes the grid when it closes.
			if (oUseApplication != null)
				sResult = CallChildApplet("Welririx.CDR.Use.UseApplicationDetailApplet",
					UpdateDetailsGrid, new object[] { oUseApplication });

			return sResult;
		}

		public Result OnReviewAllPayments()
		{
			Result sResult = Result.Success;
			// Swaps the fee payment grid into the tab pane before the confirm-payment right is
			// evaluated.
			sResult = SwapView(DecoratorTabPane + "uccActFeePaymentSwap", PagePath + "/UseApplViewerFeePaymentGrid.ascx");
			IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APPL);
			if (oUseApplication != null)
			{
				// The right is checked on two paths, one built from the application type name and
				// one from the status code. For example, a status code "OPEN" ends the second path
				// in ".../Status/OPEN". The result enables or disables the confirm payment link.
				Boolean hasRight = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + oUseApplication.ApplicationType.ApplicationType + "/Application/View Application/Action Menu/Confirm Payment",
					"CDR/Use/Status Codes/Application/View Application/Action Menu/Confirm Payment/Status/" + oUseApplication.UseApplicationStatus.Code);
				SetControlAttribute(DecoratorTabPane + "labelConfirmPaymentLink", "InfoViewerEnabled", "InfoViewerEnable", hasRight);
			}
			return sResult;
		}

		public Result OnFeeAddRow()
		{
			Result sResult = Result.Success;
			IUseApplication oAP = (IUseApplication)CompList.GetByID(m_APPL);
			// Fee creation opens only when the application exists and its key is greater than 1.
			if ((oAP != null) && (oAP.UseApplicationKey > 1))
				sResult = CallChildApplet("Welririx.CDR.Use.UseFeeCreateApplet",
					OnFeeCreateReturn, new object[] { oAP.UseApplicationKey });
			return sResult;
		}

		public Result OnFeeCreateReturn(params object[] keys)
		{
			Result sResult = Result.Success;
			string sReturn = "";
			// Nothing is done when no value comes back or when the first value is the text
			// "Close". Otherwise the application reloads if its underlying Application key is
			// greater than 1.
			if (keys == null || keys.Length == 0)
				return sResult;
			sReturn = keys[0].ToString();
			if (sReturn.CompareTo("Close") == 0)
				return sResult;
			IUseApplication oAP = (IUseApplication)CompList.GetByID(m_APPL);
			if ((oAP != null) && (oAP.Application.ApplicationKey > 1))
				ReloadApplication();
			return sResult;
		}

		/// <summary>
		/// Builds a condition from cells of the "gConditions" grid for the row selected by nAction.
		/// An update loads the existing condition by its key first, while an add attaches the
		/// condition to the application. The condition is then saved through UpdateCondition or
		/// AddCondition.
		/// </summary>
		private Result DoAddOrUpdateCondition(int nAction)
		{
			Result sResult = Result.Success;

			// create some new CDR components
			IConditionType oCT = (IConditionType)NewComponent("Welririx.CDR.Use.ConditionType");
			ICondition oCondition = (ICondition)NewComponent("Welririx.CDR.Use.Condition");

			// and other intermediate variables
			string sGridTarget = "gConditions";
			IUseApplication oAP = (IUseApplication)CompList.GetByID(m_APPL);

			// get the grid and extract the data from it
			if (oAP != null)
			{
				string sDateTime;
				string sConditionTypeKey = GetGridCellData("ConditionType.ConditionTypeKey", sGridTarget, nAction);
				int nConditionTypeKey = (Int32)TypeDescriptor.GetConverter(typeof(Int32)).ConvertFromString(sConditionTypeKey);

				// in our add case, we need to set the application up as well, and the type
				// when updating an existing condition, we need to use the condition key to
				// load up the condition and then do an update
				if (nAction == (int)FormAction.Update)
				{
					string sConditionKey = GetGridCellData("ConditionKey", sGridTarget, nAction);
					oCondition.ConditionKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sConditionKey);

					oCondition.LoadByKey();
				}
				else
					oCondition.UseApplication = oAP;

				oCondition.ConditionType.Code = GetGridCellData("ConditionType.Code", sGridTarget, nAction);
				oCondition.ConditionType.ConditionTypeKey = nConditionTypeKey;

				oCondition.ApprovalCode.Code = GetGridCellData("ApprovalCode.Code", sGridTarget, nAction);

				// convert specific string loaded datetime values to DateTime objs
				string sApprovedDateTime = GetGridCellData("ApprovedDateTime", sGridTarget, nAction);
				// A date that fails to convert turns sResult into a HandledException error. Later
				// assignments guarded by IsSuccess are then skipped, and so is the save.
				try
				{
					oCondition.ApprovedDateTime = (DateTime)TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(sApprovedDateTime);
				}
				catch (Exception e)
				{
					sResult = new Result((long)ResultCode.HandledException, ResultSeverity.Error, e.Message, e);
				}

				if (sResult.IsSuccess)
				{
					oCondition.ApprovedBy.EmployeeID = GetGridCellData("ApprovedBy.EmployeeID", sGridTarget, nAction);

					oCondition.AppliedBy.EmployeeID = GetGridCellData("AppliedBy.EmployeeID", sGridTarget, nAction);
				}

				if (sResult.IsSuccess)
				{
					sDateTime = GetGridCellData("AppliedDateTime", sGridTarget, nAction);
					try
					{
						oCondition.AppliedDateTime = (DateTime)TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(sDateTime);
					}
					catch (Exception e)
					{
						sResult = new Result((long)ResultCode.HandledException, ResultSeverity.Error, e.Message, e);
					}
				}

				// better be a 'Y' or a 'N'
				string bl = GetGridCellData("IsSupervisorRequired", sGridTarget, nAction);
				// Only the exact text "Y" yields true; "y", "N" or an empty cell all give false.
				// This assignment runs even after an earlier conversion error.
				oCondition.IsSupervisorRequired = bl.ToString() == "Y" ? true : false;

				if (sResult.IsSuccess)
				{
					oCondition.AssignedTo.EmployeeID = GetGridCellData("AssignedTo.EmployeeID", sGridTarget, nAction);
				}

				if (sResult.IsSuccess)
				{
					oCondition.Comments = GetGridCellData("Comments", sGridTarget, nAction);
				}

				// call the appropriate method from the Use Application to update or add the new
				// condition to the database
				if (sResult.IsSuccess && nAction == (int)FormAction.Update)
				{
					// The condition key is read again from the grid and set once more just before
					// the update call.
					string sConditionKey = GetGridCellData("ConditionKey", sGridTarget, nAction);
					oCondition.ConditionKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sConditionKey); ;
					sResult = oAP.UpdateCondition(oCondition);
				}
				else
					if (sResult.IsSuccess)
					sResult = oAP.AddCondition(oCondition);

				// The application reload depends only on its key being greater than 1, not on
				// whether the save succeeded.
				if (oAP.UseApplicationKey > 1)
					ReloadApplication();
			}

			return sResult;
		}

		/// <summary>
		/// Opens the condition editor in add mode with the application key; its return goes to
		/// OnApplicationReload. Exceptions are shown in an error box, and the method still returns
		/// success.
		/// </summary>
		public Result OnConditionAdd()
		{
			Result sResult = Result.Success;

			try
			{
				IUseApplication useApp = (IUseApplication)CompList.GetByID(m_APPL);
				if (useApp != null)
					sResult = CallChildApplet("Welririx.CDR.Use.UseConditionApplet", OnApplicationReload, new object[] { FormAction.Add, useApp.UseApplicationKey, "Add" });
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return sResult;
		}

		public Result LoadCondition(params object[] keys)
		{
			Result sResult = Result.Success;
			// keys[0] must be a bool. When it is true, conditions are reloaded from storage and
			// the conditions grid is refreshed.
			Boolean blUpdate = (Boolean)keys[0];

			if (blUpdate)
			{
				GridState gsConditions = (GridState)GetControlValueContaining("gConditions");
				if (gsConditions != null)
				{
					IUseApplication oUseApp = (IUseApplication)CompList.GetByID(m_APPL);
					oUseApp.Conditions.Load();

					gsConditions.Refresh(true);
				}
			}
			return sResult;
		}

		public Result OnConditionChange(object key)
		{
			Result sResult = Result.Success;

			try
			{
				IUseApplication useApp = (IUseApplication)CompList.GetByID(m_APPL);
				if (useApp != null)
					sResult = CallChildApplet("Welririx.CDR.Use.UseConditionApplet", OnApplicationReload, new object[] { key, useApp.UseApplicationKey, "Update" });
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return sResult;
		}

		/// <summary>
		/// Deletion happens only when exactly one key is marked deleted; with two or more, none are
		/// removed, though the application still reloads.
		/// </summary>
		public Result OnConditionDelete()
		{
			Result sResult = Result.Success;
			ICondition oCondition = (ICondition)NewComponent("Welririx.CDR.Use.Condition");
			IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APPL);
			object objor = GetControlValue(GetGridName("gConditions"));
			// get the grid and delete from database
			if (objor is GridState)
			{
				ArrayList aldelete = ((GridState)objor).DeletedKeys;

				if (aldelete.Count == 1)
				{
					string sConditionKey = aldelete[0].ToString();
					try
					{
						oCondition.ConditionKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sConditionKey);
					}
					catch (Exception e)
					{
						sResult = new Result((long)ResultCode.HandledException, ResultSeverity.Error, e.Message, e);
					}
					// Deletion needs a successful key conversion and a key greater than 1.
					if (sResult.IsSuccess && oCondition.ConditionKey > 1)
						sResult = oUseApplication.DeleteCondition(oCondition);
				}
				// The reload result replaces the deletion result whenever the application key is
				// greater than 1.
				if ((oUseApplication != null) && (oUseApplication.UseApplicationKey > 1))
					sResult = OnApplicationReload();
			}
			return sResult;
		}
	}
}
