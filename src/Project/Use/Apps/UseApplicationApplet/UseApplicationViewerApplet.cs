/*
 * Event handlers for a viewer of use applications. The viewer searches applications into a result
 * collection, steps through the results by index, and opens child applets: asset or roadway
 * viewers, inspection schedule editors, the account viewer, and work order popups. Callbacks from
 * those child applets reload data and refresh the grids. Most handlers fetch the same three
 * components from CompList by id: the viewed application (m_APPL), the search criteria
 * (m_COMPID_USEapp_Search) and the result collection (m_COMPID_USEapp_SearchColl).
 * OnSearchApplications fills the collection and resets CurrentlyViewedApplicationIndex, and
 * OnViewPrevious and OnViewNext move that index. ViewDisabled records whether the blank view or
 * the full information view is currently swapped in.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Welririx.Core.Han3to4;
using Welririx.Core.Business;
using Welririx.Core.Search;
using Welririx.Core.Security;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Messages;
using Welririx.Core;
using Welririx.UI.State;
using Welririx.UI.Web.Common;
using Welririx.U4A.Plugin;
using Welririx.CDR;
using Welririx.AddressManagement;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Roadway;
using Welririx.Billing;
using Welririx.WorkManagement;

namespace Welririx.CDR.Use
{
	public partial class UseApplicationViewerApplet : ApplicationViewerBaseApplet
	{
		#region Methods

		/// <summary>
		/// Checks any tier constraints for address, parcel etc.
		/// </summary>
		/// <returns></returns>
		private Result InitialLoadCheckConstraints(string loadingPage)
		{
			// retCode is never reassigned, so this method always returns Success; its only effect
			// is on the controls' Required and Visible flags.
			Result retCode = Result.Success;
			// Any other loadingPage value skips all constraint handling.
			if (loadingPage == "UseApplicationViewerHeader")
			{
				IUseApplication theApp = CompList.GetByID(m_APPL) as IUseApplication;
				if (theApp != null)
				{
					int intProcessState = theApp.ProcessState.ProcessStateKey;
					// A process state key of 1 or less leaves every control as designed. A key of
					// 2 or more looks up constraints for that state.
					if (intProcessState > 1)
					{
						// An Open constraint changes nothing. Required and Hidden are handled
						// below. Any other value falls through both branches unchanged.
						CDRConstraintsEnum constraint =
							GetConstraint(intProcessState, CDRConstraintControlEnum.Address);
						if (constraint != CDRConstraintsEnum.Open)
						{
							//Address constraints
							EditBox ebAddress =
							  FindControl(GetDecoratedName("ebAddress")) as EditBox;
							EditBox ebParcel =
							  FindControl(GetDecoratedName("ebParcel")) as EditBox;
							EditBox ebProperty =
							  FindControl(GetDecoratedName("ebProperty")) as EditBox;
							EditBox ebAsset =
							  FindControl(GetDecoratedName("ebAsset")) as EditBox;
							// Required marks the four location boxes required but leaves them
							// visible. ebLocation is not touched in this branch.
							if (constraint == CDRConstraintsEnum.Required)
							{
								//Required
								if (ebAddress != null)
								{
									ebAddress.Required = true;
								}
								if (ebParcel != null)
								{
									ebParcel.Required = true;
								}
								if (ebProperty != null)
								{
									ebProperty.Required = true;
								}
								if (ebAsset != null)
								{
									ebAsset.Required = true;
								}
							}
							else
								//Hidden
								if (constraint == CDRConstraintsEnum.Hidden)
								{
									if (ebAddress != null)
									{
										ebAddress.Visible = false;
									}
									if (ebParcel != null)
									{
										ebParcel.Visible = false;
									}
									if (ebProperty != null)
									{
										ebProperty.Visible = false;
									}
									// ebLocation is looked up only in the Hidden branch, so it is
									// hidden together with the other four boxes.
									EditBox ebLocation =
									  FindControl(GetDecoratedName("ebLocation")) as EditBox;
									if (ebLocation != null)
									{
										ebLocation.Visible = false;
									}
									if (ebAsset != null)
									{
										ebAsset.Visible = false;
									}
								}
						}

						// The applicant constraint is looked up separately from the address
						// constraint, reusing the variable, so the two groups can differ for the
						// same state.
						constraint =
						  GetConstraint(intProcessState, CDRConstraintControlEnum.ApplicantPrimary);
						if (constraint != CDRConstraintsEnum.Open)
						{
							//Primary Applicant constraints
							EditBox ebPrimaryAppl =
							  FindControl(GetDecoratedName("ebPrimaryAppl")) as EditBox;

							if (constraint == CDRConstraintsEnum.Required)
							{
								//Required
								if (ebPrimaryAppl != null)
								{
									ebPrimaryAppl.Required = true;
								}
							}
							else
								//Hidden
								if (constraint == CDRConstraintsEnum.Hidden)
								{
									if (ebPrimaryAppl != null)
									{
										ebPrimaryAppl.Visible = false;
									}
									EditBox ebPrimaryApplLastName =
									  FindControl(GetDecoratedName("ebPrimaryApplLastName")) as EditBox;
									if (ebPrimaryApplLastName != null)
									{
										ebPrimaryApplLastName.Visible = false;
									}
								}
						}
					}
				}
			}
			return retCode;
		}

		/// <summary>
		/// Displays Asset Info Viewer
		/// </summary>
		/// <returns>Result</returns>
		public Result OnAssetInfoViewer()
		{
			Result retCode = Result.Success;
			IUseApplication theApp = CompList.GetByID(m_APPL) as IUseApplication;
			if (theApp != null)
			{
				// The application is loaded on demand so that Asset and the linear range hold
				// stored values before they are read.
				if (!theApp.IsLoaded)
				{
					theApp.LoadByKey();
				}
				int assetKey = theApp.Asset.AssetKey;
				// An asset key of 1 or less opens nothing, and the method returns Success.
				if (assetKey > 1)
				{
					// If the From or To values are set to 0, then the User did not specify a range (possibly a simple asset)
					// so go to the Simple Asset Info Viewer.
					// 
					if ((theApp.LinearFromFeet <= 0.0) && (theApp.LinearToFeet <= 0.0))
					{
						retCode = CallChildApplet(
						  "Welririx.AssetManagement.AssetInfoViewerApplet",
						  null/*no callback*/,
						  assetKey
						);
					}
					else
					{
						// Otherwise show the Roadway Info Viewer with the from/to range set by the User
						//
						retCode = CallChildApplet(
							"Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet",
							null/*no callback*/,
							assetKey,
							theApp.LinearFromFeet,
							theApp.LinearToFeet,
							true // limit assets displayed to those between From  / To
						);
					}
				}
			}
			return retCode;
		}

		/// <summary>
		/// Event handler that launches the Update Inspection Schedule applet
		/// </summary>		
		/// <returns></returns>
		public Result OnEditInspectionSchedule(params object[] val)
		{
			Result retCode = Result.Success;
			// val[0] must be a boxed int for the cast below. With no arguments, nothing opens.
			if (val.Length > 0)
			{
				int inspectionKey = (int)val[0];
				// Keys of 1 or less are ignored.
				if (inspectionKey > 1)
				{
					IUseApplication theApp = CompList.GetByID(m_APPL) as IUseApplication;
					if (theApp != null)
					{
						// A linear scan of the loaded schedules. If no key matches, no editor
						// opens and Success is returned.
						foreach (IPeriodicInspectionSchedule sched in theApp.PeriodicInspections)
						{
							if (sched.PeriodicInspectionScheduleKey == inspectionKey)
							{
								// The editor receives the existing schedule instance. Its callback
								// therefore only refreshes the grid and adds nothing to the
								// collection.
								retCode = CallChildApplet(
									"Welririx.CDR.Use.UseApplicationViewerScheduleApplet",
									new EventDelegate(InspectionScheduleEditClosed) //Callback
									, sched
								);
								// Only the first schedule with a matching key is edited.
								break;
							}
						}
					}
				}
			}
			return retCode;
		}

		/// <summary>
		/// Add a new inspection schedule
		/// </summary>
		/// <returns></returns>
		public Result OnAddInspectionSchedule()
		{
			Result retCode = Result.Success;
			// The new schedule is not in theApp.PeriodicInspections yet. It is added only when
			// InspectionScheduleAddClosed receives it back from the editor.
			IPeriodicInspectionSchedule insp =
				NewComponent("Welririx.CDR.Use.PeriodicInspectionSchedule") as IPeriodicInspectionSchedule;
			IUseApplication theApp = CompList.GetByID(m_APPL) as IUseApplication;
			if (insp != null && theApp != null)
			{
				if (!theApp.IsLoaded)
				{
					theApp.Load();
				}
				// Linking the schedule to its parent application before the editor opens gives the
				// child applet the owning application.
				insp.UseApplication = theApp;
				retCode = CallChildApplet(
					"Welririx.CDR.Use.UseApplicationViewerScheduleApplet",
					new EventDelegate(InspectionScheduleAddClosed) //Callback
					, insp
				);
			}
			return retCode;
		}

		/// <summary>
		/// Callback function for when inspection schedule Add applet gets closed
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public Result InspectionScheduleAddClosed(params object[] val)
		{
			Result retCode = Result.Success;
			// With no arguments, nothing is added and the grid is not refreshed.
			if (val.Length > 0)
			{
				IUseApplication theApp = CompList.GetByID(m_APPL) as IUseApplication;
				if (theApp != null)
				{
					// The returned schedule is added to the application's collection, and the Add
					// result becomes the method's result.
					retCode = theApp.PeriodicInspections.Add((IPeriodicInspectionSchedule)val[0]);
				}
				GridState grid =
				  this.GetControlValueContaining("gInspectionSchedules") as GridState;
				if (grid != null)
				{
					grid.Refresh(true);
				}
			}
			return retCode;
		}

		/// <summary>
		/// Callback function for when inspection schedule edit applet gets closed
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public Result InspectionScheduleEditClosed(params object[] val)
		{
			Result retCode = Result.Success;
			// Editing changes the schedule in place, so redrawing the grid is enough here.
			GridState grid =
			  this.GetControlValueContaining("gInspectionSchedules") as GridState;
			if (grid != null)
			{
				grid.Refresh(true);
			}
			return retCode;
		}

		/// <summary>
		/// The viewer applet to invoke.
		/// </summary>
		public Result OnManageAccount()
		{
			Result retCode = Result.Success;

			IUseApplication theApp = CompList.GetByID(m_APPL) as IUseApplication;
			if (theApp != null)
			{
				// An account value of 1 or less counts as no account. A message box is shown and
				// the result stays Success.
				if (theApp.Application.Account > 1)
				{
					retCode = CallChildApplet(
						"Welririx.Billing.AccountInformationViewerApplet"
						, null
						, theApp.Application.Account
					);
				}
				else
				{
					OpenMessageBox("No Account Available", CmdShowMessageBox.MessageBoxType.Ok);
				}
			}
			else
			{
				// Only a missing application produces an error Result, with code 1.
				retCode = new Result(this, 1, ResultSeverity.Error, "Application came from CompList as null.");
			}
			return retCode;
		}

		/// <summary>
		/// Searches for Application and prepares the Collection for NavBar.
		/// </summary>
		/// <returns></returns>
		public Result OnSearchApplications()
		{
			Result retCode = Result.Success;
			// Three components take part: the criteria the user typed, the application shown in
			// the viewer, and the collection that receives the search results.
			IUseApplication theSearchApplication = CompList.GetByID(m_COMPID_USEapp_Search) as IUseApplication;
			IUseApplication theApplication = CompList.GetByID(m_APPL) as IUseApplication;
			IUseApplicationCollection theColl = CompList.GetByID(m_COMPID_USEapp_SearchColl) as IUseApplicationCollection;
			theApplication.Clear();
			if (theColl != null && theSearchApplication != null && theApplication != null)
			{
				DBOperativeCollection ownerShip = new DBOperativeCollection();
				DBOperativeCollection applSearch = new DBOperativeCollection();

				// The ownership collection holds a single operative built from m_APPL. It is
				// passed as the first argument of the load below.
				ownerShip.Add(new IDOperativeByCommonID("CDR.Use", m_APPL));
				// Name and number become Like criteria only when they are non-empty. An empty
				// field adds nothing to applSearch.
				if (theSearchApplication.ApplicationName != null && theSearchApplication.ApplicationName.Length > 0)
				{
					applSearch.Add(new IDOperativeByCommonID("CDR.Use",
						"UseApplication.ApplicationName", ComparisonOperator.Like, theSearchApplication.ApplicationName));
				}

				if (theSearchApplication.ApplicationNumber != null && theSearchApplication.ApplicationNumber.Length > 0)
				{
					applSearch.Add(new IDOperativeByCommonID("CDR.Use",
						"UseApplication.ApplicationNumber", ComparisonOperator.Like, theSearchApplication.ApplicationNumber));
				}

				#region Get Location and Address Search Fields

				// If the address search child is not found, nothing below runs: there is no search
				// and no message, and Success is returned.
				VisualDelegate chAppletDelegate = FindChild("Welririx.Property.AddressSearchApplet");
				VisualApplet chApplet = null;

				DBOperativeCollection nonAddress = new DBOperativeCollection();
				DBOperativeCollection address = new DBOperativeCollection();

				if (chAppletDelegate != null && nonAddress != null && address != null)
				{
					if (retCode.IsSuccess)
					{
						// A live instance of the address child is needed because the child, not
						// this applet, turns the posted control values into criteria.
						retCode = VisualApplet.GetAppletInstance(out chApplet, new VisualContext(null, Page, null, chAppletDelegate.AppletID, chAppletDelegate.Moniker, VContext.Data));
					}

					// Asscociated Properties
					if (chApplet != null && retCode.IsSuccess)
					{
						// The same control values are read twice under different field paths. The
						// first read fills nonAddress for associated properties, the second fills
						// address for the application's own location. Each read runs only if every
						// earlier step succeeded.
						retCode = chApplet.GetSearchParams(VContext.ControlValues.GetEnumerator()
							, "CDR.Use", "UseApplication.AssociatedProperties.Address"
							, null
							, nonAddress
							, null
							, false);
					}

					// Location
					if (chApplet != null && retCode.IsSuccess)
					{
						retCode = chApplet.GetSearchParams(VContext.ControlValues.GetEnumerator()
							, "CDR.Use", "UseApplication.Address"
							, null
							, address
							, null
							, false);
					}

					// Add Related Filter 
					if (nonAddress.Count > 0)
					{
						// When associated-property criteria exist, an Equals "Y" filter on
						// isLinkedLocation is appended, which restricts those matches to linked
						// locations.
						nonAddress.Add(new IDOperativeByCommonID("CDR.Use", "UseApplication.AssociatedProperties.isLinkedLocation",
						  ComparisonOperator.Equals, "Y"));
					}
					#endregion

					// At least one user criterion is required. The ownership operative alone does
					// not count, and a search without criteria shows "NeedSearchParams".
					if (applSearch.Count > 0 || address.Count > 0 || nonAddress.Count > 0)
					{
						retCode = theColl.LoadByLinkedAssociatedAddress(ownerShip, applSearch, address, nonAddress, 101);
						if (retCode.IsSuccess)
						{
							if (theColl.Count > 0)
							{
								// A new search always starts at the first result. Its key is
								// copied into the viewed application, which is then reloaded.
								CurrentlyViewedApplicationIndex = 0; // as we are doing a search, lower end of index

								theApplication.UseApplicationKey = (int)theColl[0].PrimaryKey;
								retCode += theApplication.LoadByKey();
								retCode += SetPrimaryApplicant();

								// Need to check if user can see Account, if so display button
								if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
								{
									retCode += SetAccountNumber(theApplication.Application.Account);
								}

								// Set text for navbar
								if (theColl.Count > 1)
								{
									DisableNextAndPreviousButton(false);
								}
								else
								{
									DisableNextAndPreviousButton(true);
								}

								// Two rights paths are checked: one built from the application
								// type, the other from the status code.
								bool hasViewAccess = CurrentUser.HaveAccRight(
									"CDR/Use/Application Types/" +
									theApplication.ApplicationType.ApplicationType + "/Application/View Application/View Application",
									"CDR/Use/Status Codes/Application/View Application/View/Status/" +
									theApplication.UseApplicationStatus.Code);

								// assign value and set button state (and tooltip)
								HasViewAccess = hasViewAccess;
								(SetNavBarButtonAccess()).Assert();

								if (!hasViewAccess)
								{
									//Set app viewer innertitle and some of the titles to n/a //only show Use information and unit							
									string str = null;
									retCode += LoadLocalString(ref str,
										"GBInfoTitle");
									if (str != null && str.Length > 0)
									{
										// The application number is formatted into the title
										// before Clear wipes the record. Reversing these steps
										// would lose the number.
										str = String.Format(str, theApplication.ApplicationNumber);
									}
									retCode += theApplication.Clear();
									retCode += this.SwapView(m_UCCID_InformationUCC, PagePath +
										"/UseInformationViewerBlankGB.ascx");
									// The blank view replaces the information area, and
									// ViewDisabled is set so that the next and previous handlers
									// know the blank view is showing.
									retCode += SetBlankGBTitle(str, true);

									//Need to disable everything else in this case too.
									ViewDisabled = true;
								}
								else // If user does have access to view, then enable everything and do normal case
								{
									// The full information view is swapped in only if collapsing
									// the search group succeeded.
									retCode += CollapseSearchGB();
									if (retCode.IsSuccess)
									{
										retCode +=
											this.SwapView(m_UCCID_InformationUCC, PagePath +
											"/UseInformationViewerSwap.ascx");
										retCode += SetViewerTitle(false);
										ViewDisabled = false;
									}
								}
							}
							else
							{
								//Nothing found in search
								retCode += DisableNextAndPreviousButton(true);
								retCode += this.SwapView(m_UCCID_InformationUCC, PagePath +
									"/UseInformationViewerBlankGB.ascx");
								Label EmptyText = FindControl(GetDecoratedName("labelNoAccess")) as Label;
								if (EmptyText != null) EmptyText.Text = "No record found.";

							}
							// Set text for navbar
							retCode += SetSearchText(theColl.Count);
						}
					}
					else
					{
						//Need to at least specify a record in the comonents
						retCode += DisplayMessage("NeedSearchParams");
					}
				}
			}
			return retCode;
		}

		/// <summary>
		/// Views previous Application in the Search
		/// </summary>
		/// <returns></returns>
		public Result OnViewPrevious()
		{
			Result retCode = Result.Success;
			// Index 0 means the first record is showing, so only the "FirstRecord" message is
			// shown.
			if (CurrentlyViewedApplicationIndex > 0)
			{
				IUseApplication theApp = CompList.GetByID(m_APPL) as IUseApplication;
				IUseApplicationCollection searchColl =
				  CompList.GetByID(m_COMPID_USEapp_SearchColl) as IUseApplicationCollection;
				if (theApp != null && searchColl != null)
				{
					// The index is decremented before the key is read. This mirrors OnViewNext,
					// which increments first.
					CurrentlyViewedApplicationIndex--;
					theApp.UseApplicationKey = (int)(searchColl[CurrentlyViewedApplicationIndex].PrimaryKey);
					retCode = theApp.LoadByKey();
					retCode += SetPrimaryApplicant();

					// The same two-path rights check as in OnSearchApplications, run for the newly
					// loaded record.
					bool hasViewAccess =
						CurrentUser.HaveAccRight("CDR/Use/Application Types/" +
						theApp.ApplicationType.ApplicationType + "/Application/View Application/View Application",
						"CDR/Use/Status Codes/Application/View Application/View/Status/" + theApp.UseApplicationStatus.Code);

					// assign value and set button state (and tooltip)
					HasViewAccess = hasViewAccess;
					(SetNavBarButtonAccess()).Assert();

					if (!hasViewAccess)
					{
						//Set app viewer innertitle and some of the titles to n/a //only show Use information and unit							
						string str = null;
						// The title is formatted from the application number before Clear, as in
						// OnSearchApplications.
						retCode += LoadLocalString(ref str,
							"GBInfoTitle");
						if (str != null && str.Length > 0)
						{
							str = String.Format(str, theApp.ApplicationNumber);
						}
						retCode += theApp.Clear();
						// The blank view is swapped in only when moving away from the full view.
						// If it is already showing, only its title is updated, with false passed
						// instead of true.
						if (!ViewDisabled)
						{
							retCode += this.SwapView(m_UCCID_InformationUCC, PagePath +
								"/UseInformationViewerBlankGB.ascx");
							retCode += SetBlankGBTitle(str, true);
							ViewDisabled = true;
						}
						else
						{
							retCode += SetBlankGBTitle(str, false);
						}
					}
					else // If user has access
					{
						// If the blank view was showing, the full information view is restored.
						// Otherwise the header and tab pages are swapped again so that they show
						// the new record, and WasLastShown is set.
						if (ViewDisabled)
						{
							retCode +=
								this.SwapView(m_UCCID_InformationUCC, PagePath +
								"/UseInformationViewerSwap.ascx");
							ViewDisabled = false;
						}
						else
						{
							retCode += this.SwapView(uccHeaderDecoratedID + "uccHeader", PagePath +
									"/UseApplicationViewerHeader.ascx");
							retCode += this.SwapView(uccHeaderDecoratedID + "uccTabPages", PagePath +
								"/UseApplicationViewerTabPages.ascx");
							WasLastShown = true;
						}

						// The header text and title are refreshed only if every earlier step
						// succeeded.
						if (retCode.IsSuccess)
						{
							retCode += SetHeaderAreaText();
							retCode += SetViewerTitle(false);
						}
					}
				}
			}
			else
			{
				//This record is the first one in the set
				retCode += DisplayMessage("FirstRecord");
			}
			return retCode;
		}

		/// <summary>
		/// Views next Application in the Search
		/// </summary>
		/// <returns></returns>
		public Result OnViewNext()
		{
			Result retCode = Result.Success;
			IUseApplication theApp = CompList.GetByID(m_APPL) as IUseApplication;
			IUseApplicationCollection searchColl =
			  CompList.GetByID(m_COMPID_USEapp_SearchColl) as IUseApplicationCollection;
			// The components are checked before the bounds here. If either one is missing, nothing
			// happens and no message is shown.
			if (theApp != null && searchColl != null)
			{
				// Example: with 3 results, index 1 moves to 2, and index 2 shows "LastRecord".
				if (CurrentlyViewedApplicationIndex < searchColl.Count - 1)
				{
					CurrentlyViewedApplicationIndex++;
					theApp.UseApplicationKey = (int)(searchColl[CurrentlyViewedApplicationIndex].PrimaryKey);
					retCode = theApp.LoadByKey();
					retCode += SetPrimaryApplicant();

					bool hasViewAccess =
						CurrentUser.HaveAccRight("CDR/Use/Application Types/" +
						theApp.ApplicationType.ApplicationType + "/Application/View Application/View Application",
						"CDR/Use/Status Codes/Application/View Application/View/Status/" + theApp.UseApplicationStatus.Code);

					// assign value and set button state (and tooltip)
					HasViewAccess = hasViewAccess;
					(SetNavBarButtonAccess()).Assert();

					// From here on the flow matches OnViewPrevious: a blank view when access is
					// denied, or a full view restored or re-swapped when access is granted.
					if (!hasViewAccess)
					{
						//Set app viewer innertitle and some of the titles to n/a //only show Use information and unit							
						string str = null;
						retCode += LoadLocalString(ref str,
							"GBInfoTitle");
						if (str != null && str.Length > 0)
						{
							str = String.Format(str, theApp.ApplicationNumber);
						}
						retCode += theApp.Clear();
						if (!ViewDisabled)
						{
							retCode += this.SwapView(m_UCCID_InformationUCC, PagePath +
								"/UseInformationViewerBlankGB.ascx");
							retCode += SetBlankGBTitle(str, true);
							ViewDisabled = true;
						}
						else
						{
							retCode += SetBlankGBTitle(str, false);
						}
					}
					else // If user has access
					{
						if (ViewDisabled)
						{
							retCode +=
								this.SwapView(m_UCCID_InformationUCC, PagePath +
								"/UseInformationViewerSwap.ascx");
							ViewDisabled = false;
						}
						else
						{
							retCode += this.SwapView(uccHeaderDecoratedID + "uccHeader", PagePath +
									"/UseApplicationViewerHeader.ascx");
							retCode += this.SwapView(uccHeaderDecoratedID + "uccTabPages", PagePath +
								"/UseApplicationViewerTabPages.ascx");
							WasLastShown = true;
						}

						if (retCode.IsSuccess)
						{
							retCode += SetHeaderAreaText();
							retCode += SetViewerTitle(false);
						}
					}
				}
				else
				{
					//This record is the last one in the set
					retCode += DisplayMessage("LastRecord");
				}
			}
			return retCode;
		}

		/// <summary>
		/// Clears the search criteria and Use (viewer) applet.
		/// </summary>
		/// <returns>Result</returns>
		public Result OnClear()
		{
			Result retCode = Result.Success;

			IUseApplication theSearchApplication = CompList.GetByID(m_COMPID_USEapp_Search) as IUseApplication;
			IUseApplication theApplication = CompList.GetByID(m_APPL) as IUseApplication;
			IUseApplicationCollection theColl = CompList.GetByID(m_COMPID_USEapp_SearchColl) as IUseApplicationCollection;

			//Location map stuff
			VisualDelegate chAppletDelegate = FindChild("Welririx.Property.AddressPrimaryReadOnlyApplet");

			if (theApplication != null)
			{
				// After clearing, the read-only address child is reloaded with the cleared
				// application's address key, so it stops showing the old location.
				retCode = theApplication.Clear();
				if (retCode.IsSuccess && chAppletDelegate != null)
				{
					retCode += CallChildApplet(chAppletDelegate, "LoadPrimaryKey", theApplication.Address.AddressKey);
				}
			}
			if (theSearchApplication != null)
			{
				retCode += theSearchApplication.Clear();
			}
			if (theColl != null)
			{
				retCode += theColl.Clear();
			}

			// Matching keys are collected first and changed in a second pass, so ControlValues is
			// not modified while it is being enumerated.
			IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();
			ArrayList removeList = new ArrayList();

			while (enumerator.MoveNext())
			{
				// Matching is by substring anywhere in the key, so decorated control names are
				// caught.
				if (enumerator.Key.ToString().IndexOf("SearchEdit_") != -1 ||
					enumerator.Key.ToString().IndexOf("SearchCheck_") != -1 ||
					enumerator.Key.ToString().IndexOf("SearchRange_") != -1)
				{
					removeList.Add(enumerator.Key.ToString());
				}
			}

			foreach (object key in removeList)
			{
				// Edit values become "" and check values become false. For a range, each EditBox
				// item is cleared through a page command.
				if (((string)key).IndexOf("SearchEdit_") != -1)
				{
					retCode = SetControlValue((string)key, "");
				}
				else if (((string)key).IndexOf("SearchCheck_") != -1)
				{
					retCode = SetControlValue((string)key, false);
				}
				else
				{
					SearchRange range = GetControlValue((string)key) as SearchRange;

					foreach (object o in range.Items)
					{
						if (o is EditBox)
						{
							Page.AddCommand(new CmdSetControlValue(((EditBox)o).ID, ""));
						}
					}
				}
				// The loop stops at the first failed set. The range branch does not change
				// retCode.
				if (!retCode.IsSuccess)
				{
					break;
				}
			}

			// The search button should be disabled, by definition
			retCode += Page.AddCommand(
			  new CmdSetInternalButtonDisabled("btAction", true)
			  );

			// Disable previous and next button
			retCode += DisableNextAndPreviousButton(true);

			// Hide Use application button set
			retCode += this.SwapView(m_UCCID_InformationUCC, PagePath +
				"/UseInformationViewerBlank.ascx");

			return retCode;
		}
		/// <summary>
		/// invokes the application number popup
		/// </summary>
		/// <returns></returns>
		public Result OnApplicationNoPopup()
		{
			Result retCode = Result.Success;
			// OnApplicationNoClosed receives the popup's result when the popup closes.
			retCode = CallChildApplet("Welririx.CDR.Use.UseApplicationsPopupApplet"
				, new EventDelegate(OnApplicationNoClosed)
				, true);
			return retCode;
		}

		/// <summary>
		/// populates the app number control with the appropriate popup value
		/// </summary>
		/// <returns></returns>
		public Result OnApplicationNoClosed(params object[] obj)
		{
			Result retCode = Result.Success;
			// Only a GridState argument is accepted. Anything else leaves the number box
			// unchanged.
			if (obj.Length > 0 && obj[0] is GridState)
			{
				GridState State = (GridState)obj[0];
				// The selected grid key is written into the control whose name contains
				// EBApplicationNumber.
				retCode += SetControlValueContaining("EBApplicationNumber", State.SelectedKey);
			}
			return retCode;
		}

		/// <summary>
		/// Invokes the Work Order Popup Applet
		/// </summary>
		/// <returns></returns>
		public Result AddWorkOrders()
		{
			Result retCode = Result.Success;

			// The popup gets no arguments. The user's selection comes back to
			// AfterLookupWorkOrders.
			retCode = CallChildApplet("Welririx.WorkManagement.WorkOrderPopupApplet",
				new EventDelegate(AfterLookupWorkOrders));

			return retCode;
		}


		/// <summary>
		/// Takes selection from Work Order Popup Applet, then saves to Work Applications subgrid
		/// </summary>
		/// <returns></returns>
		public Result AfterLookupWorkOrders(params object[] parms)
		{
			Result retCode = Result.Success;

			if (parms != null && parms.Length > 0)
			{
				IWorkOrder workOrder = NewComponent("Welririx.WorkManagement.WorkOrder")
					as IWorkOrder;
				IWorkApplication workApplication = NewComponent("Welririx.WorkManagement.WorkApplication")
					as IWorkApplication;
				IUseApplication theApp = CompList.GetByID(m_APPL)
					as IUseApplication;

				// Arguments that are not a GridState do nothing, not even a grid refresh.
				if (parms[0] is GridState)
				{
					GridState grid = (GridState)parms[0];
					if (grid.SelectedRows.Count > 0)
					{
						// A single transaction named "Add" covers every selected row, and one
						// workApplication component is reused for each row.
						workApplication.BeginTransaction("Add");

						foreach (GridState.GridRow selectedRow in grid.SelectedRows)
						{
							// The work order number cell text is parsed as an int, and Int32.Parse
							// throws on text that is not numeric.
							Int32 permit = Int32.Parse(selectedRow.Cells["WorkOrder.WorkOrderNumber"].Value.ToString());
							workApplication.UseApplication.UseApplicationKey = theApp.UseApplicationKey;
							workApplication.WorkOrder.WorkOrderNumber = permit;
							// Load runs first, and Add runs only when no link exists yet, so an
							// order that is already linked is not added again. For example, with
							// rows 5 and 7 selected and 5 already linked, only 7 is added.
							retCode += workApplication.Load();
							if (retCode.IsNoDataFound)
							{
								retCode += workApplication.Add();
							}
						}

						// Whether the transaction commits depends on the accumulated result of
						// every row. Otherwise all the rows are rolled back together.
						if (retCode.IsSuccess)
						{
							workApplication.CommitTransaction("Add");
						}
						else
						{
							workApplication.RollBackTransaction("Add");
						}
					}
					// The collection is reloaded and the grids updated whenever a GridState came
					// back, even with no rows selected.
					theApp.WorkApplications.Load();
					UpdateGridStates();
				}
			}

			return retCode;
		}

		/// <summary>
		/// Create a new Work Order
		/// </summary>
		/// <returns></returns>
		public Result OnCreateWorkOrder()
		{
			Result retCode = Result.Success;

			IUseApplication theApp = CompList.GetByID(m_APPL)
				as IUseApplication;

			if (theApp != null)
			{
				// The create applet receives true and the application key in an object array, and
				// RefreshWorkOrderGrid runs when it closes.
				retCode = CallChildApplet("Welririx.WorkManagement.CreateWorkOrderApplet",
											new EventDelegate(RefreshWorkOrderGrid),
											new object[] { true, theApp.UseApplicationKey });
			}

			return retCode;
		}

		/// <summary>
		/// Callback for when the work order popup applet closes.
		/// </summary>
		/// <param name="parms"></param>
		/// <returns></returns>
		public Result RefreshWorkOrderGrid(params object[] parms)
		{
			Result retCode = Result.Success;
			IUseApplication theApp = CompList.GetByID(m_APPL)
				as IUseApplication;
			if (theApp != null)
			{
				// The collection is reloaded before the refresh, so the grid shows any work order
				// created in the child applet.
				theApp.WorkApplications.Load();
				GridState grid =
					(GridState)this.GetControlValueContaining("gridWorkOrders");
				if (grid != null)
				{
					grid.Refresh(true);
				}
			}
			return retCode;
		}

		/// <summary>
		/// Determines whether the Map Drawer button is enabled based on user rights
		/// </summary>
		/// <returns></returns>
		private Result SetAccessMapDrawerButton()
		{
			Result retCode = Result.Success;
			bool hasAccess = false;

			IUseApplication theApp = CompList.GetByID(m_APPL)
				as IUseApplication;

			// A key of 1 or less counts as no loaded application, and the button is disabled.
			if (theApp != null && theApp.UseApplicationKey > 1)
			{
				// check if user has viewing right to the view application form and the appropriate status
				if (CurrentUser.HasAccess(new string[] { 
					"CDR", "Use", "Application Types", 
					theApp.ApplicationType.ApplicationType,
					UseApplicationViewerApplet.m_COMPID_Application,
					"View Application",
					"View Map"}) && CurrentUser.HasAccess(new string[] { 
					"CDR", "Use", "Status Codes", 
					UseApplicationViewerApplet.m_COMPID_Application,
					"View Application",
					"View Map",
					"Status",
					theApp.UseApplicationStatus.Code}))
				{
					hasAccess = true;
				}
			}

			// The command is sent on every call, so the button is re-enabled or disabled to match
			// the current record.
			retCode += Page.AddCommand(
			  new CmdSetInternalButtonDisabled("btnMapDrawer", !hasAccess)
			  );

			return retCode;
		}
		#endregion
	}
}
