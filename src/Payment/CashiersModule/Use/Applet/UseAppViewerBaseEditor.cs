/*
 * Handles the use-application viewer's popup callbacks, data refreshes and per-user access setup
 * for associated sites, valuations, linked projects, attachments, tabs and the details and reviews
 * grids. Most handlers fetch the application from CompList by m_APPL and open a child applet or
 * modal page, and the matching callback validates the result, writes it through the component, may
 * call ProcessNextState and then reloads the page. For projects, OnProjectAdd or OnProjectUpdate
 * must run before OnProjectAppSave, because they store the add-or-update choice in the
 * IsAddNotUpdate state value that the save reads. Where rights are checked with HasAccess, an
 * application-type right and a status-code right are joined with &&, so both must hold.
 */
using System;
using System.Data;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.CDR.Admin.History;
using Welririx.Core.Business;
using Welririx.Core;
using Welririx.Core.Application;
using Welririx.CDR;
using Welririx.Features.Main;
using Welririx.UI.Web.Controls ;

namespace Welririx.CDR.Use
{
	public partial class UseApplicationViewerApplet : ApplicationViewerBaseApplet
	{
		#region private methods

		/// <summary>
		/// Returns true only when the site is neither already linked to the application nor the
		/// application's own primary site; each rejection shows a localized message and returns
		/// false. If the application isn't in CompList, it returns false with no message.
		/// </summary>
		private bool ValidateAssociatedSite(IAssociatedProperty oProp)
		{
			bool rval = false;
			string sqlMsg = "AssocLinked";
			string selfMsg= "AssocAsPrimary";

			IUseApplication useapp = (IUseApplication)this.CompList.GetByID(m_APPL);
			if (useapp != null)
			{
				// The duplicate check signals "not a duplicate" through IsNoDataFound, not through
				// IsSuccess, so a successful result with data found still counts as a duplicate.
				if(useapp.isAssocPropADuplicate(oProp).IsNoDataFound)//NoDataFound returned if association is not duplicate
				{
					bool isSelfLinkAndNotDuplicate=false;
					
					// Self-link detection compares the key that matches the site type; any other
					// type leaves the flag false and the site is accepted.
					switch (oProp.Type)//Verify that user is not linking itself.
					{
							//Primary site as associate site can not be added.
						case ApplicationSiteOption.Address:
							if(useapp.Address.AddressKey == oProp.Address.AddressKey)
								isSelfLinkAndNotDuplicate = true;
							break;
						case ApplicationSiteOption.Parcel:
							if(useapp.Parcel.ParcelKey == oProp.Parcel.ParcelKey)
								isSelfLinkAndNotDuplicate = true;
							break;
						case ApplicationSiteOption.Property:
							if(useapp.Property.PropertyKey == oProp.Property.PropertyKey)
								isSelfLinkAndNotDuplicate = true;
							break;
						case ApplicationSiteOption.PhysicalLocation:
							{
								// A physical location is the application's own site only if asset,
								// floor, room and all four linear measures match. Each measure is
								// rounded to 4 decimals first, so 10.00001 and 10.00004 both
								// become 10.0000 and count as equal.
								if(useapp.Asset.AssetKey == oProp.Asset.AssetKey &&
									useapp.BuildingFloor.FloorDetailKey == oProp.BuildingFloor.FloorDetailKey &&
									useapp.BuildingRoom.RoomDetailKey == oProp.BuildingRoom.RoomDetailKey &&
									Math.Round(useapp.LinearFromFeet, 4) == Math.Round(oProp.LinearFromFeet, 4) && Math.Round(useapp.LinearFromMeters, 4) == Math.Round(oProp.LinearFromMeters, 4) &&
									Math.Round(useapp.LinearToFeet, 4) == Math.Round(oProp.LinearToFeet, 4) && Math.Round(useapp.LinearToMeters, 4) == Math.Round(oProp.LinearToMeters, 4))
									isSelfLinkAndNotDuplicate = true;
								break;
							}
					}
					if (!isSelfLinkAndNotDuplicate)//if its not a self associate then it can be accepted.
						rval = true; 
					else
						OpenMessageBox(LoadLocalString(selfMsg));
				}
				else//If its a duplicate associate.
				{
					OpenMessageBox(LoadLocalString(sqlMsg));
				}
			}
			return rval;
		}


		#endregion


		#region Associated Property

		/// <summary>
		/// obj[0] is the key of an existing associated property. That entry is copied into a new
		/// component, so the select applet edits a separate instance rather than the one held in
		/// the application's collection.
		/// </summary>
		public Result OnAssocPropChange(params object[] obj)
		{
			IUseApplication useapp = (IUseApplication) this.CompList.GetByID(m_APPL);
			Result rVal = Result.Success;
			if (useapp != null)
			{
				IAssociatedProperty reference = this.NewComponent<IAssociatedProperty>();
				// Results are combined with +=, so a failed lookup does not stop the copy or the
				// child applet call.
				rVal = useapp.AssociatedProperties.FindByKey(obj[0],ref reference);
				IAssociatedProperty assocProp = this.NewComponent<IAssociatedProperty>();
				rVal += assocProp.CopyFrom(reference);
				rVal += base.CallChildApplet("Welririx.CDR.Use.UseAssociatedPropertySelectApplet", new EventDelegate(OnAssocChangeClosed), new object[] { assocProp});
			}
			return rVal;
		}

		/// <summary>
		/// Callback from the select applet after an edit. It reloads the stored record by key,
		/// overlays the edited fields onto it and saves, so fields the popup does not return keep
		/// their stored values.
		/// </summary>
		public Result OnAssocChangeClosed(params object[] obj)
		{
			Result rVal = Result.Success;
			if (obj.Length > 0)
			{
				IAssociatedProperty xOut = (IAssociatedProperty)obj[0];
				if (xOut != null)
				{
					IUseApplication useapp = (IUseApplication) this.CompList.GetByID(m_APPL);
					if (useapp != null)
					{
						if (ValidateAssociatedSite(xOut) == true)
						{
							IAssociatedProperty prop = this.NewComponent<IAssociatedProperty>();
							prop.AssociatedPropertyKey = xOut.AssociatedPropertyKey;
							rVal = prop.LoadByKey();
							// LoadByKey can report success with no data found, so both flags are
							// checked before any field is overwritten.
							if (rVal.IsSuccess && !rVal.IsNoDataFound)
							{
								prop.Type = xOut.Type;
								prop.SiteRelationship = xOut.SiteRelationship;
								prop.SiteStatus = xOut.SiteStatus;
								prop.StartDateTime = xOut.StartDateTime;
								prop.EndDateTime = xOut.EndDateTime;
								prop.Comments = xOut.Comments;
								prop.Address.AddressKey = xOut.Address.AddressKey;
								prop.Asset.AssetKey = xOut.Asset.AssetKey;
								prop.Property.PropertyKey = xOut.Property.PropertyKey;
			                    prop.Parcel.ParcelKey = xOut.Parcel.ParcelKey;
								// Floor and room are assigned as whole objects, while address,
								// asset, property and parcel only take their keys.
								prop.BuildingFloor = xOut.BuildingFloor;
								prop.BuildingRoom = xOut.BuildingRoom;
								prop.LinearFromFeet = xOut.LinearFromFeet;
								prop.LinearToFeet = xOut.LinearToFeet;
								prop.LinearFromMeters = xOut.LinearFromMeters;
								prop.LinearToMeters = xOut.LinearToMeters;
								rVal = prop.Update();
								if (rVal.IsSuccess)
								{
									// The application advances its state only when its
									// AssociatedSites collection holds exactly one entry; with any
									// other count, a successful update goes straight to
									// ReloadApplication.
									if (useapp.AssociatedSites.Count == 1)
										rVal = useapp.ProcessNextState();
									if (rVal.IsSuccess)
										rVal = ReloadApplication();
								}
							}
						}
					}
				}
			}
			return rVal;
		}

		/// <summary>
		/// The select applet opens with no arguments, which is the add path; OnAssocPopupClosed
		/// receives what it returns.
		/// </summary>
		public Result OnAssocPropAdd()
		{
			Result rVal = Result.Success;
			rVal = base.CallChildApplet("Welririx.CDR.Use.UseAssociatedPropertySelectApplet", new EventDelegate(OnAssocPopupClosed), null);
			return rVal;
		}
        
		public Result OnAssocPopupClosed(params object[] obj)
		{
			Result rVal = Result.Success;

			if (obj.Length > 0)
			{
				IAssociatedProperty xOut = (IAssociatedProperty)obj[0];
				if (xOut != null)
				{
					// The key for the chosen type must be greater than 1. For example, an Address
					// pick with AddressKey 1 skips the add and still returns Success, with no
					// message.
					if ((xOut.Type == ApplicationSiteOption.Address && xOut.Address.AddressKey > 1) ||
						(xOut.Type == ApplicationSiteOption.PhysicalLocation && xOut.Asset.AssetKey > 1) ||
						(xOut.Type == ApplicationSiteOption.Parcel && xOut.Parcel.ParcelKey > 1) ||
						(xOut.Type == ApplicationSiteOption.Property && xOut.Property.PropertyKey > 1))
					{
						IUseApplication useapp = (IUseApplication) this.CompList.GetByID(m_APPL);
						if (useapp != null)
						{
							// The new site is tied to the current application and marked as not a
							// linked location before validation and insert.
							xOut.UseApplication.UseApplicationKey = useapp.UseApplicationKey;

							xOut.isLinkedLocation = false;

							if (ValidateAssociatedSite(xOut) == true)
							{
								// No problem to get Added to the DB
								rVal = xOut.Add();
								if (rVal.IsSuccess)
								{
									// Check if we needed to Process the State or not
									// If not needed te ReloadApplication
									if (useapp.AssociatedSites.Count == 1)
										rVal = useapp.ProcessNextState();
									if (rVal.IsSuccess)
										rVal = ReloadApplication();
								}
							}
						}
					}
				}
			}
			return rVal;
		}

		#endregion


		#region Valuation related code

		/// <summary>
		/// The valuation applet gets key 1, the application key and mode "Add"; LoadValuation is
		/// the callback. An exception is shown in an error box and the method still returns
		/// Success.
		/// </summary>
		public Result OnValuationAdd()
		{
			Result rVal = Result.Success;
			try
			{
				IUseApplication theApp = (IUseApplication)this.CompList.GetByID(m_APPL);
				if (theApp != null)
				{
					rVal = base.CallChildApplet("Welririx.CDR.Use.UseValuationApplet", new EventDelegate(LoadValuation), 1, theApp.UseApplicationKey, "Add");
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return rVal;
		}

		/// <summary>
		/// Same as OnValuationAdd but passes the caller's valuation key and mode "Update".
		/// </summary>
		public Result OnValuationUpdate(object key)
		{
			Result rVal = Result.Success;

			try
			{
				IUseApplication theApp = (IUseApplication)this.CompList.GetByID(m_APPL);
				if (theApp != null)
				{
					rVal = base.CallChildApplet("Welririx.CDR.Use.UseValuationApplet", new EventDelegate(LoadValuation), key, theApp.UseApplicationKey, "Update");
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return rVal;
		}

		public Result OnValuationDelete()
		{
			Result rVal = Result.Success;

			//do here as don't want to delete in grid object in applet until later
			//in case of failed validation!
			IUseApplication theApp = (IUseApplication)this.CompList.GetByID(m_APPL);

			// The key comes from the grid's DeletedKeys rather than from the applet's edited
			// valuation. With no grid or an empty list, error code 100 is returned and nothing is
			// deleted.
			GridState valGrid = (GridState)GetControlValueContaining("GDUseValuation0");
			if (valGrid == null || valGrid.DeletedKeys.Count == 0)
			{
				return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
			}

			if (theApp != null)
			{
				//if the valuation has been edited, the action should be relative to the
				//Selected Valuation in the grid and not the EditedValuation.
				int valuationKey = Int32.Parse(valGrid.DeletedKeys[0].ToString());

				// Keys of 1 or less are skipped, which leaves the result at Success with no
				// reload.
				if (valuationKey > 1)
				{
					if (theApp.IsLoaded)
						//don't let it try to get from DB if not saved - must be added!
					{
						// When the application isn't loaded nothing is deleted from the database,
						// but rVal stays Success, so the valuations are still recalculated and the
						// grid refreshed.
						IValuation deleteValuation = (IValuation)ServerApplication.NewComponent("Welririx.CDR.Use.Valuation", null, base.CurrentUser);
						if (deleteValuation != null)
						{
							deleteValuation.ValuationKey = valuationKey;
							rVal = deleteValuation.DeleteValuation();
						}
					}
					if (rVal.IsSuccess)
					{
						rVal += LoadValuation(true);
					}
				}
			}

			return rVal;
		}

		/// <summary>
		/// keys[0] must be a boxed bool or the cast throws. The application is reloaded so its
		/// Valuations collection is current, then the totals are rebuilt from scratch and saved
		/// with UpdateApplicationValuation.
		/// </summary>
		public Result LoadValuation(params object[] keys)
		{
			Result rVal = Result.Success;
			bool isAdd = (bool)keys[0];

			IUseApplication theApp = (IUseApplication)this.CompList.GetByID(m_APPL);
			if (theApp != null)
			{
				rVal = theApp.LoadByKey(); //so Valuations get refreshed!						
				if (rVal.IsSuccess)
				{
					// Both totals are reset before summing so a repeated call does not add onto
					// old values.
					theApp.CalculatedValuation = 0.0M;
					theApp.UseArea = 0;

					// Loop thro find the accumulated Valuation
					foreach (IValuation xVal in theApp.Valuations)
					{
						// Calculate the Accumulated Valuation
						theApp.CalculatedValuation += xVal.CalculatedValuation;
						// Area counts only for valuations whose setup uses square footage. For
						// example, valuations of 1000.00 (area 120, square footage on) and 250.50
						// (area 80, square footage off) give a CalculatedValuation of 1250.50 and
						// a UseArea of 120.
						switch (xVal.ValuationSetup.UseSquareFootage)
						{
							case true:
								theApp.UseArea += xVal.UseArea;
								break;
						}
					}

					// Update the Application back with the accumulated Valuation
					rVal = theApp.UpdateApplicationValuation();
				}
			}

			// The grid refresh runs even when the application is missing or the reload failed.
			GridState valGrid = (GridState)GetControlValueContaining("GDUseValuation0");
			if (valGrid != null)
			{
				valGrid.Refresh(true);
			}

			return rVal;
		}

		#endregion

		#region Project Related Code


		//Popup List Applet
		public Result ProjectApplicationsPopup()
		{
			Result rVal = Result.Success;
			object[] args=new object[]{true};
			// The caller's source id is stored in session under SessionPopupSource before the
			// popup opens, so ProjectPopupClosed can find the page that opened it.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			rVal = base.CallChildApplet("Welririx.CDR.Project.ProjApplicationsPopupApplet", new EventDelegate(ProjectPopupClosed), args);
			return rVal;
		}

		/// <summary>
		/// Clears the shared project-link component so the modal editor starts blank, and records
		/// that the next save is an add.
		/// </summary>
		public Result OnProjectAdd()
		{
			Result rVal = Result.Success;
			Welririx.CDR.Project.IProjectUseApplication pa = (Welririx.CDR.Project.IProjectUseApplication)CompList.GetByID(m_UseApp);
			pa.Clear();
			this.SaveStateValue("IsAddNotUpdate", true);
			rVal = base.OpenModalWindow(this.PagePath + "/UseApplViewerProjectEditor.aspx", 430, 366, "Associated Project");
			return rVal;
		}

		/// <summary>
		/// obj[0] must be a boxed int holding the project-link key. The component is cleared and
		/// then loaded, so no values from an earlier edit remain.
		/// </summary>
		public Result OnProjectUpdate(params object[] obj)
		{
			Result rVal = Result.Success;
			Welririx.CDR.Project.IProjectUseApplication pa = (Welririx.CDR.Project.IProjectUseApplication)this.CompList.GetByID(m_UseApp);
			pa.Clear();
			pa.ProjectUseApplicationKey = (int)obj[0];
			pa.Load();
			this.SaveStateValue("IsAddNotUpdate", false);
			rVal = base.OpenModalWindow(this.PagePath + "/UseApplViewerProjectEditor.aspx", 430, 366, "Associated Project");
			return rVal;
		}

		public Result OnProjectAppSave()
		{
			Result rVal = Result.Success;
			Welririx.CDR.Project.IProjectUseApplication op = (Welririx.CDR.Project.IProjectUseApplication)this.CompList.GetByID(m_UseApp);
			IUseApplication parent = (IUseApplication)this.CompList.GetByID(m_APPL);
			// The IsAddNotUpdate state value must already be set by OnProjectAdd or
			// OnProjectUpdate; a missing value fails the bool cast.
			bool isAdd = (bool)this.GetStateValue("IsAddNotUpdate");
			if (ValidatePageControls() == true)
			{

				Welririx.CDR.Project.IProjectApplication pa = (Welririx.CDR.Project.IProjectApplication)NewComponent("Welririx.CDR.Project.ProjectApplication", this.Context.CurrentUser);
				if (pa != null)
				{
					// The typed application number is resolved to a project application key. If it
					// isn't found, a message is shown and nothing is saved.
					pa.ApplicationNumber = (string)GetControlValue("ebAppNo");
					rVal = pa.LoadByID();
					if (!rVal.IsSuccess || rVal.IsNoDataFound)
					{
						base.OpenMessageBox("Application Number Not Found");
						return rVal;
					}
					op.ProjectApplication.ProjectApplicationKey = pa.ProjectApplicationKey;
				}
				if (op != null && parent != null)
				{
					op.UseApplication.UseApplicationKey = parent.UseApplicationKey;
					if (isAdd == true)
					{
						// On add, a copy of the link is looked up first so an existing
						// project-to-application link is reported instead of inserted twice.
						Welririx.CDR.Project.IProjectUseApplication useApplication = (Welririx.CDR.Project.IProjectUseApplication)NewComponent("Welririx.CDR.Project.ProjectUseApplication", this.Context.CurrentUser);
						if (useApplication != null)
						{
							useApplication.CopyFrom(op);
							rVal = useApplication.LoadByID();
							if (rVal.IsSuccess && !rVal.IsNoDataFound) // There is a UseApplication
							{
								base.OpenMessageBox("Found Existing Use Application");
								return rVal;
							}
						}
					}
					if (isAdd == true)
					{
						rVal = op.AddProjectUse();
					}
					else
						rVal = op.UpdateProjectUse();
					if (rVal.IsSuccess == true)
					{
						// The modal closes with the RefreshProjectGrid command after any
						// successful save, whatever ProcessNextState returns.
						rVal += parent.ProcessNextState();
						base.CloseModalView("RefreshProjectGrid");
					}
				}
			}
			return rVal;
		}

		/// <summary>
		/// Clears the add/update flag so a stale value cannot leak into the next modal session,
		/// then reloads and closes.
		/// </summary>
		public Result OnProjectClosed()
		{
			Result rVal = Result.Success;
			this.ClearStateValue("IsAddNotUpdate");
			rVal = ReloadApplication();
			rVal += base.CloseModalView("RefreshProjectGrid");
			return rVal;
		}

		public Result RefreshProjectGrid()
		{
			Result rVal = Result.Success;
			GridState gs = (GridState)GetControlValueContaining("grUseProjects");
			if (gs != null)
				gs.Refresh(true);
			return rVal;
		}


		#endregion

		#region Attachments Code

		/// <summary>
		/// Access is set only when both the application type and the status code are non-blank;
		/// otherwise the control keeps its current access ids.
		/// </summary>
		private Result SetAccessOnAttachmentArea()
		{
			Result rval = Result.Success;
			string strAppType = string.Empty;
			string strAppStatus = string.Empty;
			IUseApplication useApp = (IUseApplication)this.CompList.GetByID(m_APPL);
			if (useApp != null)
			{
				strAppType = useApp.ApplicationType.ApplicationType;
				strAppStatus = useApp.UseApplicationStatus.Code;
			}

			// If the Application Type and Application Status are not blank set the Attachments access
			if (!string.IsNullOrEmpty(strAppType.Trim()) && !string.IsNullOrEmpty(strAppStatus.Trim()))
			{
				AttachmentsCtl ctlAttach = (AttachmentsCtl)FindControl(GetDecoratedName("AttachmentsCtl1"));
				if (ctlAttach != null)
				{
					// Each right needs the application-type check and the status-code check to
					// pass together. An access id of 0 grants that action and -1 withholds it.
					bool isViewAccess = CurrentUser.HasAccess("CDR", "Use", "Application Types", strAppType, UseApplicationViewerApplet.m_COMPID_Application, "View Application", "View Attachments", "View Attachments")
						&& CurrentUser.HasAccess("CDR", "Use", "Status Codes", UseApplicationViewerApplet.m_COMPID_Application, "View Application", "View Attachments", "View", "Status", strAppStatus);
					bool isDeleteAccess = CurrentUser.HasAccess("CDR", "Use", "Application Types", strAppType, UseApplicationViewerApplet.m_COMPID_Application, "View Application", "View Attachments", "Delete")
						&& CurrentUser.HasAccess("CDR", "Use", "Status Codes", UseApplicationViewerApplet.m_COMPID_Application, "View Application", "View Attachments", "Delete", "Status", strAppStatus);
					bool isAddAccess = CurrentUser.HasAccess("CDR", "Use", "Application Types", strAppType, UseApplicationViewerApplet.m_COMPID_Application, "View Application", "View Attachments", "Add")
						&& CurrentUser.HasAccess("CDR", "Use", "Status Codes", UseApplicationViewerApplet.m_COMPID_Application, "View Application", "View Attachments", "Add", "Status", strAppStatus);

					ctlAttach.ViewAccessId = isViewAccess ? 0 : -1;
					ctlAttach.DeleteAccessId = isDeleteAccess ? 0 : -1;
					ctlAttach.AddAccessId = isAddAccess ? 0 : -1;
				}
			}
			return rval;
		}

		#endregion

		#region Fees Related Code

		/// <summary>
		/// Records the selected fees subtab, runs each tab's rule with its client id, then selects
		/// the info tab.
		/// </summary>
		private Result SetAccessOnNextPrevious()
		{
			Result rVal = Result.Success;

			if (GetDecoratedName("tpApplicationFees") != null)
			{
				CurrentFeesSubtab = GetControlValContaining<string>(GetDecoratedName("tpApplicationFees"));
			}

			foreach (DictionaryEntry e in TabIds)
			{
				object[] args = new object[] { ((TabStruct)e.Value).ClientId };
				// rVal is reassigned on each pass, so the returned result holds the last tab
				// rule's outcome plus the tab-selection command.
				rVal = VisualApplet.CallEventProc(VContext, ((TabStruct)e.Value).Rule, null, args);
			}

			string currentTab = GetControlValue<string>(TabDecorator + "tpApplInfo");
			if (UseDefaultTab)
				currentTab = m_defaultTabID;
			rVal += Page.AddCommand(new CmdSetCurrentTab(TabDecorator + "tpApplInfo", currentTab));

			return rVal;

		}

		#endregion

		#region AfterDetailZoom

		/// <summary>
		/// Zoom delegate for the details grid's Description column. ProcessCollectionsRecursively
		/// is set before LoadByKey so the reload covers nested collections before DisplayInfo
		/// redraws the page.
		/// </summary>
		public Result AfterDetailZoom()
		{
			Result rVal = Result.Success;

			IUseApplication useapp = (IUseApplication)this.CompList.GetByID(m_APPL);
			if (useapp != null)
			{
				useapp.ProcessCollectionsRecursively = true;
				rVal = useapp.LoadByKey();
				this.DisplayInfo();
			}
			return rVal;
		}

		#endregion

		#region Page Display Info

		/// <summary>
		/// "I" means initial load, where the Grid control itself is set up and the zoom delegate is
		/// wired. Any other value updates the posted GridState, with rights checked through
		/// HaveAccRight path strings.
		/// </summary>
		private Result SetAccessOnApplicationDetailsArea(string NextPrevOrInitialLoad)
		{
			Result rVal = Result.Success;

			string strAppType = string.Empty;
			IUseApplication useApp = (IUseApplication)this.CompList.GetByID(m_APPL);
			if (useApp != null)
			{
				strAppType = useApp.ApplicationType.ApplicationType;
			}

			// strAppType starts empty, so this check fails only when the application type returns
			// null.
			if (strAppType != null)
			{
				// Slightly different behaviour depending upon if it is refresh or not..
				if (NextPrevOrInitialLoad == "I")
				{
					Welririx.UI.Web.Controls.Grid ctlAPPL_DETAIL = (Welririx.UI.Web.Controls.Grid)this.FindControl(this.GetDecoratedName("gridApplicationDetails"));
					if (ctlAPPL_DETAIL != null)
					{
						for (int j = 0; j < ctlAPPL_DETAIL.Columns.Count; j++)
						{
							if (ctlAPPL_DETAIL.Columns[j].ID == "Description")
							{
								ctlAPPL_DETAIL.Columns[j].ZoomDelegate = "AfterDetailZoom";
							}
						}

						ctlAPPL_DETAIL.CanAdd = CurrentUser.HasAccess("CDR", "Use", "Application Types", strAppType, UseApplicationViewerApplet.m_COMPID_Application, "View Application", "View Application Details", "Add")
							&& CurrentUser.HasAccess("CDR", "Use", "Status Codes", UseApplicationViewerApplet.m_COMPID_Application, "View Application", "View Application Details", "Add", "Status", ((IUseApplication)useApp).UseApplicationStatus.Code);
						ctlAPPL_DETAIL.CanDelete = CurrentUser.HasAccess("CDR", "Use", "Application Types", strAppType, UseApplicationViewerApplet.m_COMPID_Application, "View Application", "View Application Details", "Delete")
							&& CurrentUser.HasAccess("CDR", "Use", "Status Codes", UseApplicationViewerApplet.m_COMPID_Application, "View Application", "View Application Details", "Delete", "Status", ((IUseApplication)useApp).UseApplicationStatus.Code);
						// Visibility is applied to the grid's "_Outer" wrapper control, not to the
						// grid itself.
						rVal += ShowControl(GetDecoratedName("gridApplicationDetails") + "_Outer",
												CurrentUser.HasAccess("CDR", "Use", "Application Types", strAppType, UseApplicationViewerApplet.m_COMPID_Application, "View Application", "View Application Details", "View Application Details")
							&& CurrentUser.HasAccess("CDR", "Use", "Status Codes", UseApplicationViewerApplet.m_COMPID_Application, "View Application", "View Application Details", "View", "Status", ((IUseApplication)useApp).UseApplicationStatus.Code));
					}
				}
				else
				{
					GridState ctlApplDetailState = (GridState)this.GetControlValueContaining("gridApplicationDetails");
					if (ctlApplDetailState != null)
					{
						ctlApplDetailState.CanAdd = this.CurrentUser.HaveAccRight("CDR/Use/Application Types/" + strAppType + "/Application/View Application/View Application Details/Add", "CDR/Use/Status Codes/Application/View Application/View Application Details/Add/Status/" + ((IUseApplication)useApp).UseApplicationStatus.Code);
						ctlApplDetailState.CanDelete = this.CurrentUser.HaveAccRight("CDR/Use/Application Types/" + strAppType + "/Application/View Application/View Application Details/Delete", "CDR/Use/Status Codes/Application/View Application/View Application Details/Delete/Status/" + ((IUseApplication)useApp).UseApplicationStatus.Code);
						rVal += this.ShowControl(GetDecoratedName("gridApplicationDetails") + "_Outer",
							this.CurrentUser.HaveAccRight("CDR/Use/Application Types/" + strAppType + "/Application/View Application/View Application Details/View Application Details", "CDR/Use/Status Codes/Application/View Application/View Application Details/View/Status/" + ((IUseApplication)useApp).UseApplicationStatus.Code));
					}
				}
			}
			return rVal;
		}

		

		/// <summary>
		/// Sets the record-results link's InfoViewer attribute to OnRecordReviewResults only when
		/// both record rights pass; otherwise clears it. Then it sets the reviews grid's add right
		/// and visibility, as in the details area.
		/// </summary>
		private Result SetAccessOnReviewsArea(string NextPrevOrInitialLoad)
		{
			Result rVal = Result.Success;
			string strAppType = string.Empty;
			IUseApplication useApp = (IUseApplication)this.CompList.GetByID(m_APPL);
			if (useApp != null)
			{
				strAppType = useApp.ApplicationType.ApplicationType;
			}
			if (strAppType != null)
			{
				if (CurrentUser.HasAccess("CDR", "Use", "Application Types", strAppType, UseApplicationViewerApplet.m_COMPID_Application, "View Application", "View Reviews", "Record Results")
					&& CurrentUser.HasAccess("CDR", "Use", "Status Codes", UseApplicationViewerApplet.m_COMPID_Application, "View Application", "View Reviews", "Record Results", "Status", ((IUseApplication)useApp).UseApplicationStatus.Code))
					SetControlAttribute(GetDecoratedName("lbRecordReviewResults"), "InfoViewer", "OnRecordReviewResults");
				else SetControlAttribute(this.GetDecoratedName("lbRecordReviewResults"), "InfoViewer", "");
				// Slightly different behaviour depending upon if it is refresh or not..
				if (NextPrevOrInitialLoad == "I")
				{
					Welririx.UI.Web.Controls.Grid ctlAPPL_REVIEWS = (Welririx.UI.Web.Controls.Grid)this.FindControl(GetDecoratedName("gReviews"));
					if (ctlAPPL_REVIEWS != null)
					{
						ctlAPPL_REVIEWS.CanAdd = this.CurrentUser.HaveAccRight("CDR/Use/Application Types/" + strAppType + "/Application/View Application/View Reviews/Add", "CDR/Use/Status Codes/Application/View Application/View Reviews/Add/Status/" + useApp.UseApplicationStatus.Code);
						rVal += ShowControl(GetDecoratedName("gReviews") + "_Outer",
							this.CurrentUser.HaveAccRight("CDR/Use/Application Types/" + strAppType + "/Application/View Application/View Reviews/View Reviews", "CDR/Use/Status Codes/Application/View Application/View Reviews/View/Status/" + useApp.UseApplicationStatus.Code));
					}
				}
				else
				{
					// On refresh, the posted grid state is updated rather than the control,
					// matching the details area's non-initial branch.
					GridState ctlAPPL_REVIEWS;

					ctlAPPL_REVIEWS = (GridState)this.GetControlValueContaining("gReviews");
					if (ctlAPPL_REVIEWS != null)
					{
						ctlAPPL_REVIEWS.CanAdd = this.CurrentUser.HaveAccRight("CDR/Use/Application Types/" + strAppType + "/Application/View Application/View Reviews/Add", "CDR/Use/Status Codes/Application/View Application/View Reviews/Add/Status/" + useApp.UseApplicationStatus.Code);
						rVal += this.ShowControl(GetDecoratedName("gReviews") + "_Outer",
							this.CurrentUser.HaveAccRight("CDR/Use/Application Types/" + strAppType + "/Application/View Application/View Reviews/View Reviews", "CDR/Use/Status Codes/Application/View Application/View Reviews/View/Status/" + useApp.UseApplicationStatus.Code));
					}
				}
			}
			return rVal;
		}

		#endregion
	}
}
