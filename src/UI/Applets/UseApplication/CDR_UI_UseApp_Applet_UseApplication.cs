/*
 * Event handlers for an applet that builds a use application. They copy application details,
 * together with their enhanced agency child components, into a fresh collection kept in page
 * state. They create the application only after confirming that an "Open" status code exists for
 * its type, reset the form and its state, and maintain the associated-property list through a
 * select popup. The components involved are fetched from CompList by their IDs, and intermediate
 * data goes through SaveStateValue/GetStateValue. Adding or changing an associated property runs
 * in two steps: a handler validates the child applets and opens the popup, then a close callback
 * validates the returned property, updates the collection and reloads the grids.
 */
namespace Welririx.CDR.Use
{
	using System;
	using System.Collections;
	using System.Data.SqlClient;
	using Welririx.CDR;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Property;
	using Welririx.CommonWorkFlow;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.Core.AppServer;
	using Welririx.Core.AppServer.Remote;
	using System.Xml;
	using Welririx.CDR.Reference;

	public partial class UseApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
	{

		#region Event Handlers

		/// <summary>
		/// Deep-copies the detail collection in two passes. The first pass copies each detail into
		/// a new collection and records the non-empty detail type class names. The second pass asks
		/// the server for page extensions for those names and, if it gets any, copies each enhanced
		/// child of an old detail onto the new detail at the same position. The new collection is
		/// saved to state as "DetailCollection" only when every step succeeded.
		/// </summary>
		private Result CopyDetails(IApplicationDetailCollection details)
		{
			Result result = Result.Success;
			AgencyPageExtensionColl agencyextensions = null;
			ArrayList classNames = new ArrayList();

			IApplicationDetailCollection newDetails = (IApplicationDetailCollection)NewComponent("Welririx.CDR.Use.ApplicationDetailCollection");

			if (newDetails != null)
			{
				if (result.IsSuccess)
				{
					foreach (IApplicationDetail detail in details)
					{
						IApplicationDetail newDetail = (IApplicationDetail)NewComponent("Welririx.CDR.Use.ApplicationDetail");

						if (newDetail != null)
						{
							result = newDetail.CopyFrom(detail);

							if (!result.IsSuccess)
							{
								// Stops at the first detail that fails to copy. The error stays in
								// result, so the second pass and the state save are skipped.
								break;
							}

							result = newDetails.Add(newDetail);

							if (!result.IsSuccess)
							{
								break;
							}

							// Update agency page extension hierarchy if necessary
							if (detail.ApplicationDetailType.ClassName.Length > 0)
							{
								// Names are collected as they appear, so a type shared by several
								// details is listed more than once.
								classNames.Add(detail.ApplicationDetailType.ClassName);
							}
						}
						else
						{
							result = new Result(4, ResultSeverity.Error, DetailCreateErrorMsg);
						}
					}
				}
			}
			else
			{
				result = new Result(5, ResultSeverity.Error, DetailCollectionCreateErrorMsg);
			}

			if (result.IsSuccess)
			{
				// The returned extension collection is only tested for null; when it is null, no
				// child components are copied.
				result = ServerApplication.GetPageExtensionCollection(classNames, out agencyextensions);

				if (agencyextensions != null && result.IsSuccess)
				{
					int ix = 0;

					foreach (IApplicationDetail oldDetail in details)
					{
						if (oldDetail.ApplicationDetailType.ClassName.Length > 0)
						{
							// The detail at index ix is the same detail as oldDetail. It is read
							// again as Component because Children lives on that type.
							Component parent = details[ix] as Component;

							if (parent != null)
							{
								foreach (DictionaryEntry child in parent.Children)
								{
									// Only children implementing IEnhancedComponent are copied;
									// any other child is left off the new detail.
									if (child.Value is IEnhancedComponent)
									{
										IEnhancedComponent oldAgency = (IEnhancedComponent)child.Value;

										// The copy is created from the old child's moniker, so it
										// is a new instance of the same registered component.
										IEnhancedComponent newAgency = NewComponent(oldAgency.MonikerName) as IEnhancedComponent;

										if (newAgency != null)
										{
											// The parent and child link properties are set
											// explicitly before CopyFrom copies the rest of the
											// data.
											newAgency.ParentProperty = oldAgency.ParentProperty;
											newAgency.ChildProperty = oldAgency.ChildProperty;

											result = newAgency.CopyFrom(oldAgency);

											if (result.IsSuccess)
											{
												// Pairs the copy with the new detail at the same
												// index. This relies on newDetails holding one copy
												// per source detail, in source order, which the
												// first pass produces.
												Component newDetail = newDetails[ix] as Component;

												if (newDetail != null)
												{
													newDetail.Children.Add(newAgency);
												}
												else
												{
													result = new Result(2, ResultSeverity.Error, DetailCastErrorMsg);
												}
											}
										}
										else
										{
											result = new Result(3, ResultSeverity.Error, AgencyCreateErrorMsg);
										}
									}
								}
							}
							else
							{
								result = new Result(1, ResultSeverity.Error, ParentCastErrorMsg);
							}
						}

						// The index advances for every detail, including those without a class
						// name, so it stays aligned with both collections.
						ix++;
					}
				}
			}

			if (result.IsSuccess)
			{
				SaveStateValue("DetailCollection", newDetails);
			}

			return result;
		}

		/// <summary>AddAnApplication</summary>
		public Result AddAnApplication()
		{
			// Creates the application: copies its details, checks that the use type has an "Open"
			// status code, then adds it and moves to the after-save page.
			Result result = Result.Success;

			IUseApplication ucomp = (IUseApplication)(CompList.GetByID(m_CDRUSE));

			if (ucomp != null)
			{
				result = CopyDetails(ucomp.ApplicationDetails);

				// make sure we have a valid type and status
				// new component for the status codes for the use type
				IStatusCodeLinkCollection oStatusCollwRegTyp = (IStatusCodeLinkCollection)ServerApplication.NewComponent("Welririx.CDR.Use.StatusCodeLinkCollection", null, CurrentUser);

				if (oStatusCollwRegTyp != null)
				{
					//create dborativecollection
					Welririx.Core.Data.DBOperativeCollection colOps = new Welririx.Core.Data.DBOperativeCollection();

					//create dboperative for registration status		
					colOps.Add(new Welririx.Core.Data.IDOperativeByCommonID("CDR.Use", "StatusCodeLink.StatusCode", Welririx.Core.Data.ComparisonOperator.Equal, "Open"));

					//create dboperative for use registration type key
					colOps.Add(new Welririx.Core.Data.IDOperativeByCommonID("CDR.Use", "StatusCodeLink.UseTypeKey", Welririx.Core.Data.ComparisonOperator.Equal, ucomp.ApplicationType.ApplicationTypeKey));

					//load the status bus into the status collection.
					result = oStatusCollwRegTyp.Load(colOps);

					// A load that succeeds but returns no rows means the type has no open status.
					// The user is told, and AddApplication is never called.
					if (result.IsSuccess && result.IsNoDataFound)
					{
						OpenMessageBox("Application Create Failed becuase there is no status code associated to '" + ucomp.ApplicationType.ApplicationType + "' type.");
					}
					else
					{
						result = ucomp.AddApplication();

						// Result code 4212996 is handled like a success for navigation: the
						// after-save page still opens. The message further down then reports the
						// failure description as an initial milestone failure.
						if (result.IsSuccess || (!result.IsSuccess && result.Code == 4212996))
						{
							int use = ucomp.UseApplicationKey;
							string useref = ucomp.ApplicationNumber;

							string pgpath = "";
							pgpath = "/UseApplicationAfterSave.aspx";
							SetViewPage(PagePath + pgpath, false);
							AddCurrentPage("UseApplicationAfterSave.aspx");
						}
					}

					if (!result.IsSuccess && result.Code == 4212996)
					{
						OpenMessageBox("Application Create - Initial Milestone Failed: " + result.Description);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Clears the use, applicant and primary applicant components when they are in CompList.
		/// The primary applicant's type is reset to Other after the clear so that it does not
		/// remain empty.
		/// </summary>
		private void ClearAllComponents()
		{
			IUseApplication oUse = (IUseApplication)(CompList.GetByID(m_CDRUSE));
			IApplicant oApplicant = (IApplicant)(CompList.GetByID(m_APUSEAPL));
			IApplicant oPrimaryApplicant = (IApplicant)(CompList.GetByID(m_COMPID_PRIMARYAPPLICANT));

			if (oUse != null)
			{
				oUse.Clear();
			}

			if (oApplicant != null)
			{
				oApplicant.Clear();
			}

			if (oPrimaryApplicant != null)
			{
				oPrimaryApplicant.Clear();
				oPrimaryApplicant.ApplicantType = UseApplicantType.Other;
			}
		}

		/// <summary>
		/// User Story - 15448 - Stop displaying License Information frame when Applicant-Type is not Licensed 
		/// </summary>
		public Result OnSelectApplicantType()
		{
			// Tells the contact applet whether the selected applicant type is Licensed. The
			// dropdown value can arrive either as a string (compared with the enum name) or as the
			// enum itself, and both forms are handled. Any other value type, or a missing contact
			// applet, leaves IsLicensed untouched. The method always returns Success.
			Result result = Result.Success;
			bool isLicensed = false;

			VisualDelegate oContactApplet = FindChild("Welririx.Resources.ContactControlApplet"); //Get Contact Applet
			if (oContactApplet != null)
			{
				if (GetControlValue(GetDecoratedName("ddbApplicantType")) is string)
				{
					if ((string)GetControlValue(GetDecoratedName("ddbApplicantType")) == UseApplicantType.Licensed.ToString())
					{
						isLicensed = true;
					}

					SetDelegateProperty(oContactApplet, "IsLicensed", isLicensed);
				}
				else if (GetControlValue(GetDecoratedName("ddbApplicantType")) is UseApplicantType)
				{
					if ((UseApplicantType)GetControlValue(GetDecoratedName("ddbApplicantType")) == UseApplicantType.Licensed)
					{
						isLicensed = true;
					}

					SetDelegateProperty(oContactApplet, "IsLicensed", isLicensed);
				}
			}

			return result;
		}

		/// <summary>
		/// Resets the whole form: components, detail and plan copy collections, site and applicant
		/// lists, state flags, tabs, asset child applets, contact data and grids. Each step's
		/// Result is combined with += into a single return value.
		/// </summary>
		public Result OnClearClick()
		{
			Result result = Result.Success;

			try
			{
				// Don't want to trount tabs contant validation again, so marking as false.
				IsDetailTabClicked = false;
				// oUse and oPrimaryApplicant are used below without a null test. If either is
				// absent, the exception goes to the catch block, and the remaining reset steps are
				// skipped.
				IUseApplication oUse = (IUseApplication)(CompList.GetByID(m_CDRUSE));
				IApplicant oPrimaryApplicant = (IApplicant)(CompList.GetByID(m_COMPID_PRIMARYAPPLICANT));
				IApplicationDetailCollection oDetail = (IApplicationDetailCollection)GetStateValue("DetailCollection");
				IPlanCopyCollection oCopy = (IPlanCopyCollection)(CompList.GetByID(m_COMPID_PLANCOPIES));

				SetControlValue(GetDecoratedName("APTypeEditBox"), string.Empty);
				SetControlValue(GetDecoratedName("ebProjNumber"), string.Empty);

				result = oUse.Clear();
				oUse.UseApplicationKey = 1;
				result += oUse.ClearAgencyChildren();
				result += oPrimaryApplicant.Clear();
				oPrimaryApplicant.ApplicantType = UseApplicantType.Other;

				if (oDetail != null)
				{
					result += oDetail.Clear();
				}

				if (oCopy != null)
				{
					result += oCopy.Clear();
				}

				result += oUse.AssociatedSites.Clear();
				result += oUse.LinkedSites.Clear();
				result += oUse.Applicants.Clear();

				SaveStateValue(DATAMINERFLAG, false);

				// The estimation key is reset to 1, the same value given to UseApplicationKey
				// above.
				SaveStateValue("EstimationKey", 1);

				//to clear the text box value on clear button click
				SaveStateValue("CurrentAPType", string.Empty);
				SaveStateValue("EstimationName", string.Empty);
				SaveStateValue("ValuationCopied", false);

				TabPageState oCurrentTabPageState = (TabPageState)GetStateValue("TabPageState");
				oCurrentTabPageState.ResetTabPages();
				result += Page.AddCommand(new CmdShowTab(GetDecoratedName("tpApplInfo"), "Details", false));
				result += SetActiveTab(oUse);

				// The site key is rebuilt as PrimarySite plus "_1", and LastSiteKey is set to the
				// same value.
				PrimarySiteKey = PrimarySite + "_1";
				LastSiteKey = PrimarySiteKey;

				SaveStateValue(DATAMINERFLAG, false);

				// Asset control applet IDs are collected first and removed in a separate loop,
				// because removing children while enumerating ChildDelegates would change the
				// collection being iterated.
				ArrayList oList = new ArrayList();

				foreach (VisualDelegate oChildDelegate in ChildDelegates)
				{
					if (oChildDelegate.AppletID.Contains("Welririx.AssetManagement.AssetControl"))
					{
						oList.Add(oChildDelegate.AppletID);
					}
				}

				foreach (object oObject in oList)
				{
					RemoveChild((string)oObject);
				}

				// The site tab constraint is reapplied only when the sites tab is the current tab.
				// The applicant constraint below is reapplied only when the applicants tab is not
				// current.
				if ((string)GetStateValue(m_CurrentTab) == "tpgApplSites")
				{
					ApplyConstraintOnSiteTab();
				}

				VisualDelegate oContactApplet = FindChild("Welririx.Resources.ContactControlApplet"); //Get Contact Applet

				if (oContactApplet != null)
				{
					result += CallChildApplet(oContactApplet, "LoadContact", new object[] { 0 }); //Call Load Contact Applet passing ContactKey =0
				}

				if ((string)GetStateValue(m_CurrentTab) != "tpgApplApplicants")
				{
					ApplyConstraintOnApplicantTab(false);
				}

				GridState grid = (GridState)GetControlValContaining("gUseApplicantGrid");
				if (grid != null)
				{
					grid.Refresh(true);//To refresh Applicant tab
				}

				ClearStateValue("LastEnteredSite");

				result += ClearAllSiteInformation();

				APTypeChanged(oUse);

				// After a clear, the Save button is disabled until the form is filled in again.
				result += Page.AddCommand(new CmdSetActionButtonAttribute("btnSave", true, "enabled", "false")); // VCs No: 15065
				PerformToWindow = true;
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
				// The exception is already shown in an error box, so Success is returned and the
				// caller does not report it a second time.
				result = Result.Success;
			}

			return result;
		}

		public Result RefreshAssocPropGrid()
		{
			// The initial NoDataFound is overwritten at once; the method returns whatever
			// LoadSitesGrids returns.
			Result result = Result.NoDataFound;

			result = LoadSitesGrids();

			return result;
		}

		public Result OnFillAssociatedProperties()
		{
			// Fills the associated properties from the primary site after the child applets
			// validate. The CHECKCONTINUECAMEFROM marker is written before validation and cleared
			// only when validation passes, so after a failed validation it still names this
			// handler.
			Result result = Result.Success;

			//Validate the Child Applets before proceeding
			SaveStateValue("CHECKCONTINUECAMEFROM", "OnFillAssociatedProperties");
			result = ValidateChildApplets();

			if (result.Severity != ResultSeverity.Critical && result.IsSuccess)
			{
				ClearStateValue("CHECKCONTINUECAMEFROM");

				//Check if validated or proceed button is clicked open popup with validated data
				IUseApplication oUse = (IUseApplication)(CompList.GetByID(m_CDRUSE));

				if (oUse != null)
				{
					// Automatic loading is turned off and recursive collection processing is
					// turned on before the fill.
					oUse.AssociatedProperties.AutoLoad = false;
					oUse.ProcessCollectionsRecursively = true;

					if (result.IsSuccess)
					{
						result = oUse.FillAssociatedProperties();
					}
				}

				if (result.IsSuccess)
				{
					// Clear and reload the grids
					RefreshAssocPropGrid();
				}
				else 
				{
					// Only these two exact descriptions, for no primary site or several primary
					// sites, become a message box and a Success result. Any other failure is
					// returned unchanged.
					if (result.Description.Equals("No primary sites found. Unable to load associated properties.") || result.Description.Equals("More than one primary site found. Unable to load associated properties."))
					{
						OpenMessageBox(result.Description);
						result = Result.Success;
					}
				}
			}
			return result;
		}

		public Result OnAssocPropDelete()
		{
			Result result = Result.Success;
			IUseApplication oUse = (IUseApplication)(CompList.GetByID(m_CDRUSE));

			if (oUse != null)
			{
				Welririx.UI.Web.Controls.GridState oGrid = (GridState)GetControlValueContaining("grAssocProp");

				if (oGrid != null)
				{
					// CheckInDatabase decides which path is taken. If the application is stored,
					// each key deleted in the grid is removed from the database. If it is not, the
					// key is only removed from the in-memory collection.
					oUse.CheckInDatabase();

					bool validLink = oUse.IsLoaded ? true : false;

					if (validLink)
					{
						foreach (int deletedKey in oGrid.DeletedKeys)
						{
							IAssociatedProperty oBusDelete = (IAssociatedProperty)NewComponent("Welririx.CDR.Use.AssociatedProperty");

							oBusDelete.AssociatedPropertyKey = deletedKey;

							// After each successful delete, the collection is cleared and reloaded
							// for this application's key. result keeps only the last delete's
							// outcome.
							result = oBusDelete.DeleteAssociatedProperty();

							if (result.IsSuccess)
							{
								oUse.AssociatedProperties.Clear();

								oUse.AssociatedProperties.UseApplication = oUse.UseApplicationKey;

								oUse.AssociatedProperties.Load();
							}
						}
					}
					else
					{
						foreach (int deletedKey in oGrid.DeletedKeys)
						{
							oUse.AssociatedProperties.RemoveByKey(deletedKey);
						}
					}
				}
				else
				{
					OpenMessageBox("Could not get GridState.");
				}
			}
			else
			{
				OpenMessageBox("Could not get Use Application from CompList.");
			}

			// The grids are reloaded on every path, including the error-message paths.
			RefreshAssocPropGrid();

			return result;
		}

		private bool ValidateAssociatedSite(IAssociatedProperty oProp)
		{
			// Returns true only when the property is not already in the list (the duplicate check
			// returns NoDataFound) and does not point at the application's own primary site. Each
			// failure shows a localized message. A missing use component gives false with no
			// message.
			Result result = Result.Success;
			bool pass = false;
			string duplicateMsg = "AssocLinked";
			string primaryAssocMsg = "AssocAsPrimary";

			IUseApplication oUse = (IUseApplication)(CompList.GetByID(m_CDRUSE));

			if (oUse != null)
			{
				result = oUse.isAssocPropADuplicate(oProp);
				if (result.IsNoDataFound)
				{
					bool matchesPrimary = false;
					// Site types not listed here leave matchesPrimary false, so they are never
					// rejected as matching the primary site.
					switch(oProp.Type)
					{
						case ApplicationSiteOption.Address:
							if(oUse.Address.AddressKey == oProp.Address.AddressKey)
								matchesPrimary = true;
							break;

						case ApplicationSiteOption.Parcel:
							if(oUse.Parcel.ParcelKey == oProp.Parcel.ParcelKey)
								matchesPrimary = true;
							break;

						case ApplicationSiteOption.Base_Property:
							if( oUse.Property.PropertyKey == oProp.Property.PropertyKey)
								matchesPrimary = true;
							break;

						case ApplicationSiteOption.Physical_Asset:
							// Physical assets must match on asset, floor and room keys and on all
							// four linear measures rounded to four decimals. For example, 10.00004
							// and 10.0 both round to 10.0 and count as equal.
							if (oUse.Asset.AssetKey == oProp.Asset.AssetKey &&
								oUse.BuildingFloor.FloorDetailKey == oProp.BuildingFloor.FloorDetailKey &&
								oUse.BuildingRoom.RoomDetailKey == oProp.BuildingRoom.RoomDetailKey &&
								Math.Round(oUse.LinearFromFeet,4) == Math.Round(oProp.LinearFromFeet,4) &&
								Math.Round(oUse.LinearFromMeters,4) == Math.Round(oProp.LinearFromMeters,4) &&
								Math.Round(oUse.LinearToFeet,4) == Math.Round(oProp.LinearToFeet,4) &&
								Math.Round(oUse.LinearToMeters,4) == Math.Round(oProp.LinearToMeters,4) ) matchesPrimary = true;
							break;
					}

					if (!matchesPrimary)
					{
						pass = true;
					}
					else
					{
						OpenMessageBox(LoadLocalString(primaryAssocMsg));
					}
				}
				else
				{
					OpenMessageBox(LoadLocalString(duplicateMsg));
				}
			}

			return pass;
		}

		public Result OnAssocPropChange(params object[] obj)
		{
			IUseApplication oUse = (IUseApplication)(CompList.GetByID(m_CDRUSE));

			Result result = Result.Success;

			// ValidationType and Param are stored on the applet before child validation runs.
			this.ValidationType = "ChangeAssocProp";

			this.Param = obj;

			//Validate the Child Applets before proceeding
			result = ValidateChildApplets();

			if (result.IsSuccess && result.Severity != ResultSeverity.Critical && oUse != null)
			{
				// obj[0] is the key of the entry to edit. The entry found is copied into a new
				// component, so the popup edits the copy and the stored entry stays unchanged
				// until the popup closes.
				IAssociatedProperty oPropSearch = NewComponent<IAssociatedProperty>();

				result = oUse.AssociatedProperties.FindByKey<IAssociatedProperty>(obj[0], ref oPropSearch);

				IAssociatedProperty oPropReload = NewComponent<IAssociatedProperty>();
				result += oPropReload.CopyFrom(oPropSearch);

				result += CallChildApplet("Welririx.CDR.Use.UseAssociatedPropertySelectApplet", new EventDelegate(this.OnAssocChangeClosed), new object[] { oPropReload });
			}
			return result;
		}

		public Result OnAssocChangeClosed(params object[] obj)
		{
			// Replaces the edited entry: the old entry is removed by key and the returned one is
			// added, but only if it passes ValidateAssociatedSite. Otherwise the list stays
			// unchanged.
			Result result = Result.Success;
			if (obj.Length > 0)
			{
				IAssociatedProperty oProp = (IAssociatedProperty)obj[0];

				if (oProp != null)
				{
					IUseApplication oUse = (IUseApplication)(CompList.GetByID(m_CDRUSE));

					if (oUse != null)
					{
						if (ValidateAssociatedSite(oProp))
						{
							IAssociatedProperty oPropSearch = NewComponent<IAssociatedProperty>();

							result = oUse.AssociatedProperties.RemoveByKey(oProp.AssociatedPropertyKey);
							result += oUse.AssociatedProperties.Add(oProp);
							result += RefreshAssocPropGrid();
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Validates the child applets and then opens the property select popup. OnAssocPopupClosed
		/// receives the chosen property.
		/// </summary>
		public Result OnAssocPropAdd()
		{
			Result result = Result.Success;

			this.ValidationType = "AddAssocProp";

			// Validate the Child Applets before proceeding
			result = ValidateChildApplets();

			if (result.IsSuccess && result.Severity != ResultSeverity.Critical)
			{
				result = CallChildApplet("Welririx.CDR.Use.UseAssociatedPropertySelectApplet", new EventDelegate(this.OnAssocPopupClosed), null);
			}

			return result;
		}

		public Result OnAssocPopupClosed(params object[] obj)
		{
			// Accepts the popup's property only if the key for its site type is above 1. For
			// example, an Address with AddressKey 1 is ignored and Success is returned.
			Result result = Result.Success;
			if (obj.Length > 0)
			{
				IAssociatedProperty oProp = (IAssociatedProperty)obj[0];

				if (oProp != null)
				{
					if (	(oProp.Type == ApplicationSiteOption.Address && oProp.Address.AddressKey > 1) ||
							(oProp.Type == ApplicationSiteOption.Physical_Asset && oProp.Asset.AssetKey > 1) ||
							(oProp.Type == ApplicationSiteOption.Parcel && oProp.Parcel.ParcelKey > 1) ||
							(oProp.Type == ApplicationSiteOption.Base_Property && oProp.Property.PropertyKey > 1))
					{
						IUseApplication oUse = (IUseApplication)(CompList.GetByID(m_CDRUSE));

						if (oUse != null)
						{
							// A new key and the not-linked flag are set before validation, so the
							// duplicate check compares the property in the form it will be stored.
							oProp.AssociatedPropertyKey = oUse.AssociatedProperties.NextAvailableKey;
							oProp.isLinkedLocation = false;

							if (ValidateAssociatedSite(oProp))
							{
								oUse.AssociatedProperties.Add(oProp);

								result = RefreshAssocPropGrid();
							}
						}
					}
				}
			}
			return result;
		}

		//To close AP Status
		public void OnAPStatusClose()
		{
			// Closing the status view works the same as the home action.
			OnHomeClick();
		}

		/// <summary>
		/// return to search page 
		/// </summary>
		public void OnHomeClick()
		{
			// Clear componentlist cache
			if (CompList != null)
			{
				// Clearing CompList drops the cached components, so the next application starts
				// from newly created ones.
				CompList.Clear();
			}

			SaveStateValue(m_PAGENAV, null);
			ReturnToHomePage();
		}

		#endregion
	}
}
