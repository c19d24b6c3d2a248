/*
 * Drives the screen for changing the sites of a single use application: a primary site that is an
 * address, parcel, property or asset, plus a grid of associated sites. The application component
 * sits in CompList under "UseApplication". Small values such as the primary site kind and the
 * constraint flags are kept with SaveStateValue and GetStateValue. A stack of page file names kept
 * in state tells the overloaded InitialLoad methods which page is loading. SetDefaultValues must
 * run before InitView, because InitView loads the application into the component that
 * SetDefaultValues creates. Saving goes through OnUseChangeSitePropertySave and then either
 * ProcessSiteUpdate directly or, with billing licensed, the account change pages and
 * OnFinalBillingAccountChangePrompt.
 */
namespace Welririx.CDR.Use
{
	using System;
	using Welririx.Web;
	using Welririx.Web.Controls;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.Core.Data;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;
	using System.Collections;
	using Welririx.Utilities;
	using System.Collections.Generic;
	using Welririx.Utilities.Email;
	using Welririx.Resources;
	using Welririx.Property;
	using System.Data;
	using Welririx.AssetManagement;
	using System.Configuration;
	using Welririx.CDR;
	using Welririx.AssetManagement.Building;
	using Welririx.Web.Reporting;
	using Welririx.CDR.Use.XMLWebServices;

	public class UseChangeSitePropertyApplet : Welririx.CDR.CDRChangeSiteAppletBase
	{
		/// <summary>
		/// CompList key of the use application component. SetDefaultValues also assigns it to
		/// MainComponent, and almost every method fetches the application through it.
		/// </summary>
		private const string m_APUSE="UseApplication";
		/// <summary>
		/// Server license name checked by HasAsset. The asset site type is offered only when the
		/// Use template shows assets and the user holds this license, or when InitialLoad finds
		/// that the loaded application already has an asset.
		/// </summary>
		private const string m_Asset = "Asset Management";
		/// <summary>
		/// CompList key of the supervisor approval component, used by the billing account change
		/// approval page and passed to ProcessBillingAccountTransfer.
		/// </summary>
		private const string m_SUPOVR="SupervisorApproval";

		/// <summary>
		/// State key of the Stack of page file names. Its top entry tells InitialLoad which page is
		/// being loaded, so every page opened by this class pushes its name right after opening.
		/// </summary>
		private const string m_PAGENAV="PageNav";

		/// <summary>
		/// Session key built from the view instance id, so separate instances of this applet do not
		/// overwrite each other's popup source. UseApplicationsPopup writes it, PopupClosed reads
		/// and removes it, and CleanUpStateSettings removes it too.
		/// </summary>
		protected string SessionPopupSource
		{
			get{ return VContext.InstanceId + "_SOURCE";}
		}

		/// <summary>
		/// Kind of the primary site as a lowercase string: "address", "parcel", "property",
		/// "asset", or "blank" when the navigation constraint disables site selection.
		/// SwapInfoControl and the save path branch on this exact text, and it reads null until
		/// InitialLoad sets it.
		/// </summary>
		protected String PrimarySite
		{
			get
			{
				return (String)GetStateValue( "PrimarySite" );
			}
			set
			{
				SaveStateValue( "PrimarySite", value );
			}
		}
		/// <summary>
		/// Computed on the first read and then cached in state. The setter lets InitialLoad force
		/// it to true when the application already has an asset.
		/// </summary>
		protected Boolean HasAsset
		{
			get
			{
				if (GetStateValue("HasAsset") == null)
				{
					// First read only: loads the template setup for the Use product family and
					// combines its ShowAsset flag with the asset license check. For example,
					// ShowAsset true without the license gives false.
					ITemplateSetup oTP=NewComponent<ITemplateSetup>();
					oTP.CDRProductFamily = CDRProductFamily.Use;
					oTP.LoadByKey();
					Boolean bHasAsset= oTP.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);
					SaveStateValue( "HasAsset", bHasAsset );
					return bHasAsset;
				}
				else
				{
					return (Boolean)GetStateValue( "HasAsset" );
				}
			}
			set
			{
				SaveStateValue( "HasAsset", value );
			}
		}

		/// <summary>
		/// True when the loaded application has an asset but the user would not otherwise get
		/// assets. The asset control is then disabled, and choosing the asset site type restores
		/// OriginalAsset instead of taking a new asset.
		/// </summary>
		protected Boolean DisableAssetControl
		{
			get
			{
				// GetStateValue<bool?> has no value when the key was never saved, so an unset flag
				// reads as false instead of failing the cast below.
				if (!GetStateValue<bool?>("DisableAssetControl").HasValue)
					return false;
				return (Boolean)GetStateValue<bool>("DisableAssetControl");
			}
			set
			{
				SaveStateValue( "DisableAssetControl", value );
			}
		}
		/// <summary>
		/// Snapshot of the asset site the application had when loaded: asset key, linear from and
		/// to in feet and meters, floor and room. It is created empty on the first read and stored
		/// in state, so later reads return the same object and writes through its members persist.
		/// </summary>
		protected IAssociatedProperty OriginalAsset
		{
			get
			{
				if (GetStateValue("OriginalAsset") == null)
				{
					IAssociatedProperty oAssoc=NewComponent<IAssociatedProperty>();
					SaveStateValue("OriginalAsset", oAssoc);
					return oAssoc;
				}
				return GetStateValue("OriginalAsset") as IAssociatedProperty;
			}
		}
		/// <summary>
		/// Set by InitialLoadCheckConstraints when the navigation constraint for the current
		/// process state is Required. InitialLoad(string) then marks the address, asset, parcel and
		/// property inputs as required. Reads false when never set.
		/// </summary>
		protected Boolean PrimarySiteRequired
		{
			get
			{
				if (GetStateValue("PrimarySiteRequired") == null)
					return false;
				return (Boolean)GetStateValue( "PrimarySiteRequired" );
			}
			set
			{
				SaveStateValue( "PrimarySiteRequired", value );
			}
		}
		/// <summary>
		/// Set when the association constraint is Required. Saving then fails with code 2290975
		/// unless at least one associated site that is not a linked location exists.
		/// </summary>
		protected Boolean AssociatedSiteRequired
		{
			get
			{
				if (GetStateValue("AssociatedSiteRequired") == null)
					return false;
				return (Boolean)GetStateValue( "AssociatedSiteRequired" );
			}
			set
			{
				SaveStateValue( "AssociatedSiteRequired", value );
			}
		}
		/// <summary>
		/// Set when the navigation constraint is DisplayOnly. InitialLoad(string) then shows the
		/// address in view mode and disables the asset, parcel and property inputs.
		/// </summary>
		protected Boolean PrimarySiteDisplayOnly
		{
			get
			{
				if (GetStateValue("PrimarySiteDisplayOnly") == null)
					return false;
				return (Boolean)GetStateValue( "PrimarySiteDisplayOnly" );
			}
			set
			{
				SaveStateValue( "PrimarySiteDisplayOnly", value );
			}
		}

		/// <summary>
		/// Starts the account change dialog. It clears any supervisor approval left from an earlier
		/// attempt and resets the transfer type to undefined so a stale choice is not reused. It
		/// then opens the options page as a modal window and pushes its name so InitialLoad can
		/// recognise the page.
		/// </summary>
		protected override void ChangeAccount()
		{
			ISupervisorApproval oSupApproval = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);
			if( oSupApproval != null )
				oSupApproval.Clear();

			ChangeAccountTransferType = BillingAccountChangeTransferType.undefined;

			string strDialogTitle = "Account Change Options";
			LoadLocalString( ref strDialogTitle, "UseBillAcctChngOptionPageTitle" );

			OpenModalWindow(PagePath + "/UseBillAcctChngOptionPage.aspx", 450, 425, strDialogTitle );
			AddCurrentPage( "UseBillAcctChngOptionPage.aspx" );
		}

		/// <summary>
		/// Finds the child delegate whose Moniker equals sMoniker and reads its "PrimaryKey"
		/// property. The result stays 1, which this class treats as no site, when no child matches
		/// or the property is null. For example, with no address child nPrimaryKey is 1. The method
		/// always returns Success.
		/// </summary>
		private Result GetPrimaryKey( string sMoniker, out int nPrimaryKey )
		{
			int nRetPrimaryKey = 1;
			Result oResult = Result.Success;

			if (ChildDelegates.Count > 0)
			{
				foreach (VisualDelegate oVD in ChildDelegates)
				{
					if (oVD != null)
					{
						if (oVD.Moniker.CompareTo(sMoniker) == 0)
						{	
							object objPrimaryKey = GetDelegateProperty(oVD, "PrimaryKey");
							if (objPrimaryKey == null) break;
							// The property must be a boxed Int32; any other type throws
							// InvalidCastException here.
							nRetPrimaryKey = (Int32)objPrimaryKey;
							break;
						}
					}
				}
			}

			nPrimaryKey = nRetPrimaryKey;
			return oResult;
		}

		/// <summary>
		/// Prepares a fresh editing session: stores a new empty navigation stack, runs the base
		/// defaults, then fills CompList with a new UseApplication component and a
		/// SupervisorApproval component. Exceptions are shown in an error box, and the method then
		/// returns whatever the base call produced.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result oResult = Result.Success;

			try
			{
				MainComponent = m_APUSE;

				Stack oStkNav = new Stack();
				if( oStkNav != null )
					SaveStateValue( m_PAGENAV, oStkNav );

				// The base call runs after the stack is saved and before CompList is rebuilt, so
				// this class's components are added last.
				oResult = base.SetDefaultValues();

				if( CompList != null )
					CompList.Clear();
				CompList.Add(NewComponent("Welririx.CDR.Use.UseApplication", Context.CurrentUser), m_APUSE);

				//  Add these components only if they are not previously added.
				if( CompList.GetByID( m_SUPOVR ) == null )
				{
					ISupervisorApproval oSupApproval = (ISupervisorApproval)ServerApplication.NewComponent("Welririx.CDR.Use.SupervisorApproval", null, CurrentUser);

					if (oSupApproval != null)
						CompList.Add(oSupApproval, m_SUPOVR);
				}

			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}

			return oResult;
		}

		/// <summary>
		/// Runs after the base cleanup and removes every state value this class saves, along with
		/// the popup source session entry. A later session in the same state store therefore starts
		/// from defaults, and for example HasAsset is recomputed from the template and license.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("PrimarySite");
			ClearStateValue("HasAsset");
			ClearStateValue("DisableAssetControl");
			ClearStateValue("OriginalAsset");
			ClearStateValue("PrimarySiteRequired");
			ClearStateValue("AssociatedSiteRequired");
			ClearStateValue("PrimarySiteDisplayOnly");
			VContext.Session.Remove(SessionPopupSource);

			ClearStateValue(m_PAGENAV);
		}

		/// <summary>
		/// Entry point that receives the application key. It loads the application into the
		/// CompList component, so SetDefaultValues must already have run. It then opens the change
		/// sites page at 985 by 836 and pushes its name. A failed load is turned into an exception
		/// so it reaches OpenErrorBox, and the failing result is still returned.
		/// </summary>
		public override Result InitView(object objKey)
		{
			Result oResult = Result.Success;

			try
			{
				// objKey must be a boxed int; anything else throws and is reported through the
				// error box.
				int nKey=(int)objKey;
				IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

				oAPUSE.UseApplicationKey = nKey;
				oResult = oAPUSE.LoadByKey();

				if( oResult.IsSuccess == true )
				{
					oResult = this.OpenWindow(PagePath + "/UseChangeSiteProperty.aspx", 985, 836);
					AddCurrentPage( "UseChangeSiteProperty.aspx" );
				}
				else
				{
					throw new Exception(oResult.Description);
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}

			return oResult;
		}

		/// <summary>
		/// Applies the stored constraint flags to the controls of the change sites page after the
		/// base load. Required wins over DisplayOnly because of the else-if. DisableAssetControl is
		/// applied on its own whenever the base load succeeded, and a localized notice is then
		/// written to the label.
		/// </summary>
		protected override Result InitialLoad(string id)
		{
			Result oResult = Result.Success;

			oResult = base.InitialLoad(id);

			
			string strCurPage = GetCurrentPage();

			// GetCurrentPage peeks the navigation stack, so at least one page must have been
			// pushed; an empty stack makes Peek throw InvalidOperationException.
			if(strCurPage.CompareTo("UseChangeSiteProperty.aspx")== 0)
			{
				if (PrimarySiteRequired)
				{
					AddressControl addCtlPrimary = (AddressControl)this.FindControl(GetDecoratedName("uccUseApplicationAddress"));
					if( addCtlPrimary != null)
					{
						((UserControlContainer)(addCtlPrimary)).Required = true;
					}
					
					AssetControl assetCtl = (AssetControl)this.FindControl( GetDecoratedName("AssetControl1"));
					if (assetCtl != null)
					{
						assetCtl.AssetRequired = true;
					}

					EditBox ebParcelID = (EditBox)this.FindControl(GetDecoratedName("ebParcelID"));
					if (ebParcelID != null)
					{
						ebParcelID.Required = true;
					}

					EditBox hebPropertyId = (EditBox)this.FindControl(GetDecoratedName("hebPropertyID"));
					if (hebPropertyId != null)
					{
						hebPropertyId.Required = true;
					}
				}
				else if (PrimarySiteDisplayOnly)
				{
					AddressControl addCtlPrimary = (AddressControl)this.FindControl(GetDecoratedName("uccUseApplicationAddress"));
					if (addCtlPrimary != null)
					{
						addCtlPrimary.Type =  AddressControlBase.ControlType.view;
					}

					AssetControl assetCtl = (AssetControl)this.FindControl( GetDecoratedName("AssetControl1"));
					if (assetCtl != null)
					{
						assetCtl.AssetControlEnabled = false;
					}

					EditBox ebParcelID = (EditBox)this.FindControl(GetDecoratedName("ebParcelID"));
					if (ebParcelID != null)
					{
						ebParcelID.Enabled = false;
					}

					EditBox hebPropertyId = (EditBox)this.FindControl(GetDecoratedName("hebPropertyID"));
					if (hebPropertyId != null)
					{
						hebPropertyId.Enabled = false;
					}
				}
	
				if (oResult.IsSuccess
					&& DisableAssetControl)
				{
					AssetControl assetCtl =(AssetControl)this.FindControl(GetDecoratedName("AssetControl1"));
					if (assetCtl != null)
					{
						assetCtl.AssetControlEnabled = false;
					}
					// This label is looked up by its plain id, while the other controls here use
					// GetDecoratedName.
					Label lblAssetDisable = (Label)this.FindControl("lbAssetDisable");
					if(lblAssetDisable != null)
						lblAssetDisable.Text = LoadLocalString("AssetIsCurrentlyDisabled");
				}
			}

			return oResult;
		}

		/// <summary>
		/// Sets up whichever page is on top of the navigation stack. For the change sites page it
		/// works out the primary site from the keys that are set, snapshots an existing asset, adds
		/// the asset option, and clears all sites when more than one is set. It then applies access
		/// rights, refreshes the grids, checks constraints for process states above 1 and swaps the
		/// info control. The two account change pages only get their prompt text or have the
		/// supervisor fields hidden.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result oResult = base.InitialLoad();

			string strCurPage = GetCurrentPage();

			if(strCurPage.CompareTo("UseChangeSiteProperty.aspx")== 0)
			{
				IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

				if( oAPUSE != null )
				{
					int foundSites = 0;
					// Defaults to "address" so PrimarySite has a value even when no site key is
					// set.
					PrimarySite = "address";

					// Keys 0 and 1 both mean no site. The checks run in the order address, parcel,
					// property, asset, so the last match wins. For example, parcel key 57 and
					// asset key 12 give foundSites 2 and PrimarySite "asset", and the multi-site
					// branch below then resets everything to "address".
					if ( oAPUSE.Address.AddressKey != 0 && oAPUSE.Address.AddressKey != 1)
					{
						foundSites++;
						PrimarySite = "address";
					}

					if( oAPUSE.Parcel.ParcelKey != 0 && oAPUSE.Parcel.ParcelKey != 1 )
					{
						foundSites++;
						PrimarySite = "parcel";
					}

					if ( oAPUSE.Property.PropertyKey != 0 && oAPUSE.Property.PropertyKey != 1 )
					{
						foundSites++;
						PrimarySite = "property";
					}
					
					if ( oAPUSE.Asset.AssetKey != 0 && oAPUSE.Asset.AssetKey != 1 )
					{
						foundSites++;
						PrimarySite = "asset";
						// Keeps the loaded asset details so OnSelectSiteRule can put them back
						// when the asset control is disabled.
						OriginalAsset.Asset.AssetKey = oAPUSE.Asset.AssetKey;
						OriginalAsset.LinearFromFeet = oAPUSE.LinearFromFeet;
						OriginalAsset.LinearFromMeters = oAPUSE.LinearFromMeters;
						OriginalAsset.LinearToFeet = oAPUSE.LinearToFeet;
						OriginalAsset.LinearToMeters = oAPUSE.LinearToMeters;
						OriginalAsset.BuildingFloor.FloorDetailKey = oAPUSE.BuildingFloor.FloorDetailKey;
						OriginalAsset.BuildingRoom.RoomDetailKey = oAPUSE.BuildingRoom.RoomDetailKey;
						// The user would not get assets otherwise, so the existing asset is still
						// shown but its control is disabled and cannot be replaced.
						if (!HasAsset)
						{
							this.HasAsset = true;
							this.DisableAssetControl = true;
						}
					}

					// The "asset" item is added to the site type dropdown only here. Without
					// HasAsset the dropdown offers no asset entry.
					if (HasAsset)
					{
						DropDownBox ddbSiteType = (DropDownBox)this.FindControl("ddbSiteType");
						DropDownItem settingItem = new DropDownItem();
						if (ddbSiteType != null
							&& settingItem != null)
						{
							settingItem.ID = "ddiAsset";
							settingItem.Value = "asset";
							settingItem.Text = "Asset";
							settingItem.Image = "";
							ddbSiteType.AddItem(settingItem);
						}
					}

					// More than one of address, parcel, property and asset is set. All four
					// references on the component are set to null and the primary site falls back
					// to address, so the user must pick a new site before saving.
					if( foundSites > 1 )
					{
						//  clear all primary sites.
						this.OpenMessageBox("This application has more than one Primary Site. Clearing all Primary Sites. Set a new Primary Site.");
						oAPUSE.Address = null;
						oAPUSE.Parcel = null;
						oAPUSE.Property = null;
						oAPUSE.Asset = null;
						PrimarySite = "address";
					}
				}

				IUseApplication oUseApplicationData = (IUseApplication)CompList.GetByID(m_APUSE);

				if(oUseApplicationData != null)
				{
					// SetAccess runs before the constraint check, and SwapInfoControl runs last. A
					// Disabled navigation constraint therefore already has PrimarySite set to
					// "blank" by the time the info control is swapped.
					oResult += SetAccess();

					oResult += LoadSitesGrids();

					// Constraints are only looked up for process states above 1.
					if (oUseApplicationData.ProcessState.ProcessStateKey > 1)
					{
						oResult += this.InitialLoadCheckConstraints();
					}
					
					oResult += SwapInfoControl();
				}
			}
			else if(strCurPage.CompareTo("UseBillAcctChngOptionPage.aspx") == 0)
			{
				string strMsg = "Changing the primary site will also change the associated account.  ";
				LoadLocalString( ref strMsg, "BillAcctChangePromptMessage" );

				this.SetControlValue("Label12", strMsg );
			}
			else if( strCurPage.CompareTo("UsePrimaryChkBillAcctChng.aspx") == 0 )
			{
				//  If transfer does not require approval, then turn off the supervisor approval control
				if( TransferRequiresApproval() == false )
				{
					// Hides and disables the supervisor user name and password fields so they
					// neither show nor block page validation when no approval is needed.
					GroupBox oGbSupApproval = (GroupBox)this.FindControl( "gbSupApproval" );
					if( oGbSupApproval != null )
					{
						oGbSupApproval.Visible = false;
						EditBox oEbUserName = (EditBox)this.FindControl( "ebsupusername" );
						if( oEbUserName != null )
						{
							oEbUserName.Visible = false;
							oEbUserName.Required = false;
							oEbUserName.Enabled	= false;
						}
						EditBox oEbPassward = (EditBox)this.FindControl( "ebSupPassword" );
						if( oEbPassward != null )
						{
							oEbPassward.Visible = false;
							oEbPassward.Enabled = false;
						}
					}

					GroupBox oGbComments = (GroupBox)this.FindControl( "gbComments" );
					if( oGbComments != null )
					{
						// Moves the comments group to the supervisor group's top and left position
						// so it takes the place of the hidden group.
						oGbComments.Style["Top"] = oGbSupApproval.Style["Top"];
						oGbComments.Style["Left"] = oGbSupApproval.Style["Left"];
					}
				}
			}

			return oResult;
		}
		/// <summary>
		/// Pushes a page name onto the navigation stack. It does nothing when no stack is stored in
		/// state.
		/// </summary>
		private void AddCurrentPage( string sCurrentPageUrl )
		{
			Stack oStkPageNav = (Stack)GetStateValue(m_PAGENAV);

			if( oStkPageNav != null )
				oStkPageNav.Push(sCurrentPageUrl);
		}

		/// <summary>
		/// Pops the current page and returns the one beneath it without removing it. For example,
		/// with the approval page on top of the options page, this pops the approval page and
		/// returns "UseBillAcctChngOptionPage.aspx". The stack needs at least two entries,
		/// otherwise Peek throws.
		/// </summary>
		private string GetPreviousPage()
		{
			String strPreviousPage = "";

			Stack oStkPageNav = (Stack)GetStateValue(m_PAGENAV);
			if( oStkPageNav != null )
			{
				oStkPageNav.Pop();
				strPreviousPage = (String)oStkPageNav.Peek();
			}
			
			return strPreviousPage;
		}
		
		/// <summary>
		/// Returns the top page name without removing it, or an empty string only when no stack is
		/// stored.
		/// </summary>
		private string GetCurrentPage()
		{
			String strCurrentPage = "";

			Stack oStkPageNav = (Stack)GetStateValue(m_PAGENAV);
			if (oStkPageNav != null)
			{
				strCurrentPage = (String)oStkPageNav.Peek();
			}
			return strCurrentPage;
		}

		/// <summary>
		/// Refreshes the grid held by the "gAddressesGrid" control when there is one. Otherwise it
		/// refreshes every GridState found among the view's control values. The method returns
		/// NoDataFound in both cases.
		/// </summary>
		public Result RefreshCurrentGrid()
		{
			Result oResult = Result.NoDataFound;
			
			object objVal = this.GetControlValue("gAddressesGrid");
			
			if( objVal is GridState )
			{
				GridState g = (GridState)objVal;

				g.Refresh(true);
			}
			else
			{
				IDictionaryEnumerator k = VContext.ControlValues.GetEnumerator();

				if( k != null )
				{
					while( k.MoveNext() )
					{
						if( k.Value is GridState )
						{
							GridState g = k.Value as GridState;
							g.Refresh(true);
						}
					}
				}
			}

			return oResult;
		}

		/// <summary>
		/// Clears CompList, dropping the unsaved application, before closing the view.
		/// </summary>
		public void OnUseChangeSitePropertyCancel()
		{
			CompList.Clear();

			this.CloseView(false);
		}

		/// <summary>
		/// Save handler. It validates the page controls and the child applets, and continues only
		/// when the child result is a success whose severity is Warning. It then rejects a primary
		/// site that is also an associated site, enforces the associated site requirement,
		/// validates the address child and rebuilds linked locations. Finally it writes the sites,
		/// either directly or through the billing account check.
		/// </summary>
		public Result OnUseChangeSitePropertySave()
		{
			Result oResult = Result.Success;
			IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

			if (ValidatePageControls() && oResult.IsSuccess)
			{
				oResult = this.ValidateChildApplets();
				if (oResult.IsSuccess && oResult.Severity == ResultSeverity.Warning && oAPUSE != null )
				{
					// bDup stays true only while no associated site equals the primary site; false
					// means a match was found.
					bool bDup = true;
					foreach( IAssociatedProperty oPrpty in oAPUSE.AssociatedProperties )
					{
						switch ( oPrpty.Type )
						{
							case ApplicationSiteOption.address:
								if ( oPrpty.Address.AddressKey == oAPUSE.Address.AddressKey )
									bDup = false;
								break;
							case ApplicationSiteOption.parcel:
								if ( oPrpty.Parcel.ParcelKey == oAPUSE.Parcel.ParcelKey )
									bDup = false;
								break;
							case ApplicationSiteOption.property:
								if ( oPrpty.Property.PropertyKey == oAPUSE.Property.PropertyKey )
									bDup = false;
								break;
							case ApplicationSiteOption.asset:
								// An asset matches only when asset, floor, room and all four
								// linear measures agree after rounding to 4 decimals. For example,
								// 10.00004 and 10.0 both round to 10.0 and count as equal, while
								// 10.0001 differs.
								if (oPrpty.Asset.AssetKey == oAPUSE.Asset.AssetKey
									&& oPrpty.BuildingFloor.FloorDetailKey == oAPUSE.BuildingFloor.FloorDetailKey
									&& oPrpty.BuildingRoom.RoomDetailKey == oAPUSE.BuildingRoom.RoomDetailKey
									&& Math.Round(oPrpty.LinearFromFeet, 4) == Math.Round(oAPUSE.LinearFromFeet, 4) 
									&& Math.Round(oPrpty.LinearFromMeters, 4) == Math.Round(oAPUSE.LinearFromMeters, 4)
									&& Math.Round(oPrpty.LinearToFeet, 4) == Math.Round(oAPUSE.LinearToFeet, 4)
									&& Math.Round(oPrpty.LinearToMeters, 4) == Math.Round(oAPUSE.LinearToMeters, 4))
									bDup = false;
								break;
						}
					}

					if ( bDup == false )
					{
						oResult = new Result(2290974, ResultSeverity.Error, "Duplicate Site");
					}

					// Counts the associated sites the user added, leaving out linked locations.
					// When AssociatedSiteRequired is set and the count is 0, save fails with code
					// 2290975.
					bool bAssociatedSiteCount = true;
					if (AssociatedSiteRequired
						&& oResult.IsSuccess)
					{
						int nAssocSiteCount = 0;
						foreach (IAssociatedProperty oPrpty in oAPUSE.AssociatedProperties)
						{
							if (oPrpty.isLinkedLocation == false)
							{
								nAssocSiteCount++;
							}
						}
						if (nAssocSiteCount <= 0)
						{
							bAssociatedSiteCount = false;
						}
					}
					if (!bAssociatedSiteCount)
					{
						oResult = new Result(2290975, ResultSeverity.Error, "Contraints failed");
					}

					if(oResult.IsSuccess)
					{
						if ( bDup )
						{
							// A failed address check stops the save and returns Success, so
							// nothing is written and no error result is passed up.
							oResult = CheckAddress();
							if(!oResult.IsSuccess)
							{
								return Result.Success;
							}

							if( oResult.IsSuccess )
							{
								// Rebuilds the linked locations from whichever primary key is set.
								// Any failure is replaced by the "Linked Site Error" result, code
								// 2290973.
								oResult = FillLinkedLocation();
							}

							if (!oResult.IsSuccess)
							{
								oResult = new Result(2290973, ResultSeverity.Error, "Linked Site Error");
							}

							if( oResult.IsSuccess )
							{
								int nKey = 1;
								// For an address primary site, the key comes from the address
								// child applet, and is 1 when there is none. Linked locations are
								// refilled from that key. Location is captured before the refill
								// and put back afterwards, so the user's value survives the
								// refill.
								if (PrimarySite.Equals("address"))
								{
									string currLocation = oAPUSE.Location;
									GetPrimaryKey("Welririx.Property.AddressFullApplet", out nKey);
									oAPUSE.Address.AddressKey = nKey;
									oResult = FillLinkedLocation(ApplicationSiteOption.address, nKey);
									oResult += LoadSitesGrids();
									oAPUSE.Location = currLocation;
								}
								else
								{
									// For any other primary site kind the address is cleared and
									// its key set to 1, meaning no address.
									oResult = oAPUSE.Address.Clear();
									oAPUSE.Address.AddressKey = 1;
								}

								if (oResult.IsSuccess)
								{
									// With the "CDR Billing" license, HasAccountChanged is
									// consulted first. A successful result carrying code 2290988
									// skips the direct write here. Otherwise the sites are written
									// without closing the view and UpdateAccountKey runs
									// afterwards.
									if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
									{
										oResult = this.HasAccountChanged(oAPUSE, (Int16)oAPUSE.ApplicationType.AccountTypeConfiguration);
										if (oResult.IsSuccess
											&& oResult.Code != 2290988)
										{
											oResult = ProcessSiteUpdate(oAPUSE, true);

											if (oResult.IsSuccess)
											{
												oResult = UpdateAccountKey(oAPUSE);
											}
										}
									}
									else
									{
										// Without billing, the sites are written and the view
										// closes on success.
										oResult = ProcessSiteUpdate(oAPUSE, true);
									}
								}
							}
						}
					}
				}
			}

			return oResult;
		}

		/// <summary>
		/// Writes the site changes. It loads the stored associated sites for this application and,
		/// inside the "Update Sites" transaction, deletes each stored row whose key is no longer in
		/// the in-memory collection. It then updates the application with its collections. On
		/// success it commits and, if bCloseView is set, closes with a success message that opens
		/// the application viewer. On failure it refreshes the grids and rolls back.
		/// </summary>
		private Result ProcessSiteUpdate(IUseApplication oAPUSE, Boolean bCloseView)
		{
			Result oResult = Result.Success;

			IAssociatedPropertyCollection oAssocPropertyCollDB = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.Use.AssociatedPropertyCollection");
			if( oAssocPropertyCollDB != null )
			{
				//   Clean up any associateproperty items that have been removed from
				//   the collection and has not had Update() called on it.
				//
				//   Since these items will be written to the db in this component collection,
				//   the transaction will cover them.
				oAssocPropertyCollDB.UseApplication = oAPUSE.UseApplicationKey;
				oResult = oAssocPropertyCollDB.Load();
				if (oResult.IsSuccess)
				{
					oAssocPropertyCollDB.BeginTransaction("Update Sites");

					// Example: stored keys {4, 7, 9} and in-memory keys {4, 9, 12} delete only 7.
					// The new entry 12 is written by UpdateApplication.
					foreach (IAssociatedProperty oAssocProperty in oAssocPropertyCollDB)
					{
						bool bDelete = true;
						foreach (IAssociatedProperty oAssocItem in oAPUSE.AssociatedProperties)
						{
							if (oAssocProperty.AssociatedPropertyKey == oAssocItem.AssociatedPropertyKey)
							{
								bDelete = false;
								break;
							}
						}

						if (bDelete)
						{
							IAssociatedProperty oAssocDeleteItem = (IAssociatedProperty)NewComponent("Welririx.CDR.Use.AssociatedProperty");
							if (oAssocDeleteItem != null)
							{
								oAssocDeleteItem.AssociatedPropertyKey = oAssocProperty.AssociatedPropertyKey;
								oResult = oAssocDeleteItem.LoadByKey();
								if (oResult.IsSuccess)
								{
									oResult += oAssocDeleteItem.DeleteAssociatedProperty();
								}
							}
							else
							{
								// A failed component creation only shows a message and leaves
								// oResult as it was.
								OpenMessageBox("Cannot create AssociatedProperty component.");
							}
						}
					}

					if (oResult.IsSuccess)
					{
						if (oResult.IsSuccess)
						{
							// ProcessCollectionsRecursively is set so UpdateApplication also
							// writes the associated site collection.
							oAPUSE.ProcessCollectionsRecursively = true;
							oResult = oAPUSE.UpdateApplication();
							if (oResult.IsSuccess)
							{
								oAssocPropertyCollDB.CommitTransaction("Update Sites");

								int nApplKey = oAPUSE.UseApplicationKey;
								string strApplNumber = oAPUSE.ApplicationNumber;

								// The billing prompt passes false here because it commits its own
								// transaction and closes the view itself.
								if( bCloseView == true )
								{
									CloseView(nApplKey,
												null,
												true,
												true,
												nApplKey,
												"Successfully changed sites for Application #",
												strApplNumber,
												"","Welririx.CDR.Use.UseApplicationViewerApplet",
												nApplKey);
								}
							}
							else
							{
								LoadSitesGrids();
								oAssocPropertyCollDB.RollBackTransaction("Update Sites");
							}
						}
						else
						{
							LoadSitesGrids();
							oAssocPropertyCollDB.RollBackTransaction("Update Sites");
						}
					}
					else
					{
						LoadSitesGrids();
						oAssocPropertyCollDB.RollBackTransaction("Update Sites");
					}
				}
				else
				{
					oAssocPropertyCollDB.RollBackTransaction("Update Sites");
				}
			}
			else
			{
				OpenMessageBox("Cannot create AssociatedProperty collection component.");
			}

			return oResult;
		}

		/// <summary>
		/// Opens the application type popup filtered by a fixed path, with APTypePopupClosed as the
		/// callback.
		/// </summary>
		public void APTypePopupSearch()
		{
			String wherePredicate = "";
			wherePredicate = "/Application/Start Application/Start Application";
			CallChildApplet("Welririx.CDR.Use.UseApplTypePopupApplet", new EventDelegate(this.APTypePopupClosed), true, wherePredicate);
		}

		/// <summary>
		/// For each selected row, the "ApplicationType.ApplicationTypeKey" cell sets the
		/// application type key when it is above 1. The "ApplicationType.ApplicationType" cell text
		/// is written into the control that raised the event. A non-numeric key cell makes
		/// Int32.Parse throw. The method always returns Success.
		/// </summary>
		public Result APTypePopupClosed(params object[] val)
		{
			if(val != null && val.Length > 0 && val[0] is GridState) 
			{
				GridState g = val[0] as GridState;

				if(g != null && g.SelectedRows.Count > 0)
				{
					foreach(GridState.GridRow r in g.SelectedRows)
					{
						foreach(GridState.GridCell c in r.Cells) 
						{
							if(c.Column.ID != null)
							{
								if(c.Column.Bind.CompareTo("ApplicationType.ApplicationTypeKey") == 0)
								{
									Int32 applicationTypeKey = Int32.Parse(c.Value.ToString());
									if (applicationTypeKey > 1)
									{
										IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

										if(oAPUSE != null)
										{
											oAPUSE.ApplicationType.ApplicationTypeKey = applicationTypeKey;
										}
									}
								}
								else if(c.Column.Bind.CompareTo("ApplicationType.ApplicationType" ) == 0)
								{
									string id = c.Value.ToString();
									SetControlValue(this.VContext.SourceID, id);
								}
							}
						}
					}
				}
			}

			return Result.Success;
		}

		public Result UseApplicationsPopup()
		{
			Result oResult = Result.Success;

			object[] oaParams = { true };

			// Remembers which control opened the popup, under this instance's session key, so
			// PopupClosed can write the selected key back into that control.
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			oResult = CallChildApplet("Welririx.CDR.Use.UseApplicationsPopupApplet", new EventDelegate(this.PopupClosed), oaParams);

			return oResult;
		}

		/// <summary>
		/// Acts only when the popup returned a GridState and a source control was remembered. It
		/// removes the session entry and writes the selected key, converted to a string, into that
		/// control, returning the result of that write.
		/// </summary>
		public Result PopupClosed(params object[] info)
		{
			if(info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null )
			{
				String sourceId = (String)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);

				GridState oGridState = info[0] as GridState;
				if( oGridState.SelectedKey != null )
				{
					foreach(GridState.GridRow r in oGridState.SelectedRows)
					{
						foreach(GridState.GridCell c in r.Cells) 
						{
							if(c.Column.ID != null
								&& c.Column.Bind.CompareTo("UseApplication.UseApplicationKey" ) == 0)
							{
								Int32.Parse(c.Value.ToString());
								break;
							}
						}
					}
					return SetControlValue( sourceId, Converter.CastToString(oGridState.SelectedKey) );
				}
			}

			return Result.Success;
		}

		/// <summary>
		/// Refreshes the linked site grid and the associated site grid, found by control names
		/// containing "grLinkSite" and "grAssocProp". A missing grid is skipped, and the method
		/// always returns Success. Most site changes call it so the grids match the component.
		/// </summary>
		public Result LoadSitesGrids()
		{
			Result oResult = Result.Success;

			GridState oAddrGrid = (GridState)this.GetControlValueContaining("grLinkSite");

			GridState oAssocGrid = (GridState)this.GetControlValueContaining("grAssocProp");
			if (oAddrGrid != null)
			{
				oAddrGrid.Refresh(true);
			}
			if (oAssocGrid != null)
			{
				oAssocGrid.Refresh(true);
			}
			return oResult;
		}

		/// <summary>
		/// Removes every linked location entry from the application's associated sites and then
		/// refreshes the grids, even when no application is found. The returned result is that of
		/// the last Remove call.
		/// </summary>
		public Result ClearLinkedLocation()
		{
			Result oResult = Result.Success;
			IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

			if( oAPUSE != null )
			{
				IAssociatedPropertyCollection oRemovalCollection = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.Use.AssociatedPropertyCollection", CurrentUser);

				// Matches are gathered into a separate collection first so the associated site
				// collection is not modified while it is being enumerated.
				foreach (IAssociatedProperty  o in oAPUSE.AssociatedProperties )
				{
					if( o.isLinkedLocation == true )
					{
						oRemovalCollection.Add(o);
					}
				}

				foreach (IAssociatedProperty  o in oRemovalCollection )
				{
					oResult = oAPUSE.AssociatedProperties.Remove(o);
				}
			}

			LoadSitesGrids();

			return oResult;
		}

		/// <summary>
		/// When key is above 1, it stores the key on the site field for the given type; a key of 1
		/// or less leaves all fields unchanged. It then drops the existing linked locations and
		/// asks the application to fill them again. For example, parcel and 57 set ParcelKey to 57,
		/// remove the old linked rows and load new ones.
		/// </summary>
		public Result FillLinkedLocation(ApplicationSiteOption type, int key)
		{
			Result oResult = Result.Success;
			IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

			if (oAPUSE != null)
			{
				if (key > 1)
				{
					switch (type)
					{
						case ApplicationSiteOption.address:
							oAPUSE.Address.AddressKey = key;
							break;
						case ApplicationSiteOption.parcel:
							oAPUSE.Parcel.ParcelKey = key;
							break;
						case ApplicationSiteOption.property:
							oAPUSE.Property.PropertyKey = key;
							break;
						case ApplicationSiteOption.asset:
							oAPUSE.Asset.AssetKey = key;
							break;
						default:
							break;
					}
				}
				oResult = this.ClearLinkedLocation();
				if (oResult.IsSuccess)
				{
					oResult = oAPUSE.FillLinkedProperties();
				}
			}
			return oResult;
		}

		/// <summary>
		/// Runs OnValidate on the address child applet when one exists, and returns Success when
		/// there is none.
		/// </summary>
		private Result CheckAddress()
		{
			Result oResult = Result.Success;
			VisualDelegate oAddrapplet = FindChild("Welririx.Property.AddressFullApplet");
			if( oAddrapplet != null)
			{
				return this.CallChildApplet(oAddrapplet, "OnValidate");
			}
			return oResult;
		}
		
		public Result PropertyIDPopupSearch()
		{
			Result oResult = Result.Success;
			
			object [] oaParams = { true };

			// Opens the property search popup, with PropertyIDPopupClosed as the callback.
			oResult = CallChildApplet("Welririx.CDR.PropertySearchPopupApplet", new EventDelegate(this.PropertyIDPopupClosed), oaParams);

			return oResult;
		}

		/// <summary>
		/// Resets the property key to 1 first, so a cancelled popup or a "null" value leaves no
		/// property. It accepts either a GridState, using SelectedKey, or a plain int. Only keys
		/// above 1 are loaded, and only a found property refills the linked locations and grids.
		/// </summary>
		public Result PropertyIDPopupClosed(params object[] val)
		{
			Result oResult = Result.Success;

			IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

			oAPUSE.Property.PropertyKey = 1;

			if (val != null
				&& val.Length > 0
				&& val[0].ToString() != "null")
			{
				Int32 nKey;
				if (val[0] is GridState )
				{
					nKey = (Int32)((GridState)val[0]).SelectedKey;
				}
				else
				{
					nKey = (Int32)val[0];			
				}
				if (nKey > 1)
				{
						oAPUSE.Property.PropertyKey = nKey;
						oResult = oAPUSE.Property.LoadByKey();
						if (oResult.IsSuccess
							&& !oResult.IsNoDataFound)
						{
							oResult = this.FillLinkedLocation(ApplicationSiteOption.property, nKey);
							if(oResult.IsSuccess)
							{
								oResult = LoadSitesGrids();
							}
						}
				}
			}
			return oResult;
		}

		/// <summary>
		/// Applies the site type chosen in the dropdown. It clears the linked locations, sets
		/// PrimarySite, and clears the other site kinds and the asset measures. Address keeps the
		/// address but removes the asset child controls, and other kinds clear the address child.
		/// An unrecognised value leaves PrimarySite unchanged. SwapInfoControl then runs and sets
		/// the dropdown to match.
		/// </summary>
		public void OnSelectSiteRule()
		{
			string strType = (String)this.GetControlValue("ddbSiteType");
			IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

			if (oAPUSE != null)
			{
				ClearLinkedLocation();

				if (strType == "address")
				{
					ClearChildAsset();
					PrimarySite = "address";
					oAPUSE.Parcel.Clear();
					oAPUSE.Property.Clear();
					oAPUSE.Asset.Clear();
					oAPUSE.BuildingFloor.Clear();
					oAPUSE.BuildingRoom.Clear();
					oAPUSE.LinearFromFeet = 0;
					oAPUSE.LinearFromMeters = 0;
					oAPUSE.LinearToFeet = 0;
					oAPUSE.LinearToMeters = 0;
				}
				else
				{
					ClearChildAddress();

					if (strType == "parcel")
					{
						ClearChildAsset();
						PrimarySite = "parcel";
						oAPUSE.Address.Clear();
						oAPUSE.Property.Clear();
						oAPUSE.Asset.Clear();
						oAPUSE.BuildingFloor.Clear();
						oAPUSE.BuildingRoom.Clear();
						oAPUSE.LinearFromFeet = 0;
						oAPUSE.LinearFromMeters = 0;
						oAPUSE.LinearToFeet = 0;
						oAPUSE.LinearToMeters = 0;
					}
					else if (strType == "property")
					{
						ClearChildAsset();
						PrimarySite = "property";
						oAPUSE.Parcel.Clear();
						oAPUSE.Address.Clear();
						oAPUSE.Asset.Clear();
						oAPUSE.BuildingFloor.Clear();
						oAPUSE.BuildingRoom.Clear();
						oAPUSE.LinearFromFeet = 0;
						oAPUSE.LinearFromMeters = 0;
						oAPUSE.LinearToFeet = 0;
						oAPUSE.LinearToMeters = 0;
					}
					else if (strType == "asset")
					{
						// The asset key and measures are not cleared here, so an asset already
						// chosen survives a switch back to the asset type.
						PrimarySite = "asset";
						oAPUSE.Parcel.Clear();
						oAPUSE.Address.Clear();
						oAPUSE.Property.Clear();
						// With the asset control disabled, the snapshot taken at load is restored
						// and the linked locations are rebuilt from it, because the user cannot
						// pick an asset.
						if (DisableAssetControl)
						{
							oAPUSE.Asset.AssetKey = OriginalAsset.Asset.AssetKey;
							oAPUSE.LinearFromFeet = OriginalAsset.LinearFromFeet;
							oAPUSE.LinearFromMeters = OriginalAsset.LinearFromMeters;
							oAPUSE.LinearToFeet = OriginalAsset.LinearToFeet;
							oAPUSE.LinearToMeters = OriginalAsset.LinearToMeters;
							oAPUSE.BuildingFloor.FloorDetailKey = OriginalAsset.BuildingFloor.FloorDetailKey;
							oAPUSE.BuildingRoom.RoomDetailKey = OriginalAsset.BuildingRoom.RoomDetailKey;
							// The parameterless overload picks the first key above 1 in the order
							// address, property, parcel, asset.
							this.FillLinkedLocation();
							this.LoadSitesGrids();
						}
					}
				}

				SwapInfoControl();
			}
			else
			{
				OpenMessageBox("Unable to get UseApplication from the CompList.");
			}
		}

		/// <summary>
		/// Calls ClearAddress with false on the address child applet when one exists.
		/// </summary>
		private Result ClearChildAddress()
		{
			Result oResult = Result.Success;

			VisualDelegate oAddrapplet = FindChild("Welririx.Property.AddressFullApplet");
			if( oAddrapplet != null)
			{
				oResult = this.CallChildApplet(oAddrapplet, "ClearAddress", false);
			}

			return oResult;
		}

		/// <summary>
		/// Removes every child applet whose id contains the asset control name. The ids are
		/// collected first so ChildDelegates is not modified while it is being enumerated.
		/// </summary>
		private void ClearChildAsset()
		{
			ArrayList assetappletlist = new ArrayList();
			foreach( VisualDelegate v in ChildDelegates)
			{
				if (v.AppletID.Contains("Welririx.AssetManagement.AssetControl"))
				{
					assetappletlist.Add(v.AppletID);
				}
			}

			foreach (Object o in assetappletlist)
			{
				RemoveChild((String)o);
			}
		}


		/// <summary>
		/// Loads the info user control for PrimarySite into "ctlInfo". Any other value, including
		/// null, swaps nothing. The dropdown is then set to PrimarySite so the two stay in step.
		/// </summary>
		private Result SwapInfoControl()
		{
			Result oResult = Result.Success;

			if (PrimarySite == "property")
			{
				oResult = this.SwapView("ctlInfo", PagePath + "/InfoProperty.ascx");
			}
			else if (PrimarySite == "address")
			{
				oResult = this.SwapView("ctlInfo", PagePath + "/InfoAddress.ascx");
			}
			else if (PrimarySite == "parcel")
			{
				oResult = this.SwapView("ctlInfo", PagePath + "/InfoParcel.ascx");
			}
			else if (PrimarySite == "asset")
			{
				oResult = this.SwapView("ctlInfo", PagePath + "/InfoAsset.ascx");
			}
			else if (PrimarySite == "blank")
			{
				oResult += this.SwapView("ctlInfo", PagePath + "/UseDetailBlankPage.ascx");
			}

			this.SetControlValue("ddbSiteType", PrimarySite);

			return oResult;
		}

		/// <summary>
		/// Same as adding an associated site.
		/// </summary>
		public Result Continue()
		{
			Result oResult = Result.Success;

			oResult += this.OnAssocPropAdd();

			return oResult;
		}

		public Result RefreshAssocPropGrid()
		{
			Result oResult = Result.NoDataFound;

			// The initial NoDataFound is always replaced by the result of LoadSitesGrids.
			oResult = LoadSitesGrids();

			return oResult;
		}

		/// <summary>
		/// Removes from the component every key the associated site grid reports as deleted, then
		/// refreshes the grid. Stored rows are deleted only later, when ProcessSiteUpdate finds
		/// they are missing. The method returns Success even when it only shows an error message.
		/// </summary>
		public Result OnAssocPropDelete()
		{
			Result oResult = Result.Success;
			IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

			if (oAPUSE != null)
			{
				GridState gsAssocProp = (GridState)this.GetControlValueContaining("grAssocProp");
				if (gsAssocProp != null)
				{
					foreach (int key in gsAssocProp.DeletedKeys)
					{
						oAPUSE.AssociatedProperties.RemoveByKey(key);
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

			RefreshAssocPropGrid();

			return oResult;
		}

		/// <summary>
		/// Returns true only when the application reports no duplicate of oProp among its
		/// associated sites and oProp differs from the primary site, compared as in the save
		/// method. Otherwise it shows the localized "AssocLinked" or "AssocAsPrimary" message. With
		/// no application it returns false without a message.
		/// </summary>
		private bool ValidateAssociatedSite(IAssociatedProperty oProp)
		{
			bool bRetVal = false;
			string sMsgLinked = "AssocLinked";
			string sMsgPrimary = "AssocAsPrimary";
			IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

			if (oAPUSE != null)
			{
				if (oAPUSE.isAssocPropADuplicate(oProp).IsNoDataFound)
				{
					bool bPrimaryDup = false;
					switch (oProp.Type)
					{
						case ApplicationSiteOption.address:
							if (oAPUSE.Address.AddressKey == oProp.Address.AddressKey)
							{
								bPrimaryDup = true;
							}
							break;
						case ApplicationSiteOption.parcel:
							if (oAPUSE.Parcel.ParcelKey == oProp.Parcel.ParcelKey)
							{
								bPrimaryDup = true;
							}
							break;
						case ApplicationSiteOption.property:
							if (oAPUSE.Property.PropertyKey == oProp.Property.PropertyKey)
							{
								bPrimaryDup = true;
							}
							break;
						case ApplicationSiteOption.asset:
							if (oAPUSE.Asset.AssetKey == oProp.Asset.AssetKey
								&& oAPUSE.BuildingFloor.FloorDetailKey == oProp.BuildingFloor.FloorDetailKey
								&& oAPUSE.BuildingRoom.RoomDetailKey == oProp.BuildingRoom.RoomDetailKey
								&& Math.Round(oAPUSE.LinearFromFeet, 4) == Math.Round(oProp.LinearFromFeet, 4)
								&& Math.Round(oAPUSE.LinearFromMeters, 4) == Math.Round(oProp.LinearFromMeters, 4)
								&& Math.Round(oAPUSE.LinearToFeet, 4) == Math.Round(oProp.LinearToFeet, 4)
								&& Math.Round(oAPUSE.LinearToMeters, 4) == Math.Round(oProp.LinearToMeters, 4))
							{
								bPrimaryDup = true;
							}
							break;
					}
					if (!bPrimaryDup)
					{
						bRetVal = true;
					}
					else
					{
						this.OpenMessageBox(this.LoadLocalString(sMsgPrimary));
					}
				}
				else
				{
					this.OpenMessageBox(this.LoadLocalString(sMsgLinked));
				}
			}

			return bRetVal;
		}

		public Result OnAssocPropChange(params object [] obj)
		{
			IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

			Result oResult = Result.Success;

			oResult = this.ValidateChildApplets();

			if (oResult.IsSuccess
				&& oAPUSE != null)
			{
				// The popup edits a copy so the collection entry is untouched until
				// OnAssocChangeClosed validates the result and copies fields back.
				IAssociatedProperty oAssocPropOriginal = NewComponent<IAssociatedProperty>();
				// obj[0] is the key of the grid row being changed.
				oResult = oAPUSE.AssociatedProperties.FindByKey(obj[0], ref oAssocPropOriginal);

				IAssociatedProperty oAssocPropNew = NewComponent<IAssociatedProperty>();
				oResult += oAssocPropNew.CopyFrom((IComponent)oAssocPropOriginal);

				oResult += this.CallChildApplet("Welririx.CDR.Use.UseAssociatedPropertySelectApplet", new EventDelegate(this.OnAssocChangeClosed), oAssocPropNew);
			}

			return oResult;
		}

		/// <summary>
		/// Validates the edited copy, finds the original entry by its key and copies the editable
		/// fields across. Floor and room are assigned as whole objects, while address, asset,
		/// property and parcel take only their keys.
		/// </summary>
		public Result OnAssocChangeClosed(params object [] obj)
		{
			Result oResult = Result.Success;

			if (obj.Length > 0)
			{
				IAssociatedProperty oAssocProp = (IAssociatedProperty)obj[0];

				if (oAssocProp != null)
				{
					IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

					if (oAPUSE != null
						&& this.ValidateAssociatedSite(oAssocProp))
					{
						IAssociatedProperty oAssocPropFind = NewComponent<IAssociatedProperty>();
						oResult = oAPUSE.AssociatedProperties.FindByKey(oAssocProp.AssociatedPropertyKey, ref oAssocPropFind);
						oAssocPropFind.Type = oAssocProp.Type;
						oAssocPropFind.SiteRelationship = oAssocProp.SiteRelationship;
						oAssocPropFind.SiteStatus = oAssocProp.SiteStatus;
						oAssocPropFind.StartDateTime = oAssocProp.StartDateTime;
						oAssocPropFind.EndDateTime = oAssocProp.EndDateTime;
						oAssocPropFind.Comments = oAssocProp.Comments;
						oAssocPropFind.Address.AddressKey = oAssocProp.Address.AddressKey;
						oAssocPropFind.Asset.AssetKey = oAssocProp.Asset.AssetKey;
						oAssocPropFind.Property.PropertyKey = oAssocProp.Property.PropertyKey;
						oAssocPropFind.Parcel.ParcelKey = oAssocProp.Parcel.ParcelKey;
						oAssocPropFind.BuildingFloor = oAssocProp.BuildingFloor;
						oAssocPropFind.BuildingRoom = oAssocProp.BuildingRoom;
						oAssocPropFind.LinearFromFeet = oAssocProp.LinearFromFeet;
						oAssocPropFind.LinearToFeet = oAssocProp.LinearToFeet;
						oAssocPropFind.LinearFromMeters = oAssocProp.LinearFromMeters;
						oAssocPropFind.LinearToMeters = oAssocProp.LinearToMeters;

						oResult += this.RefreshAssocPropGrid();
					}
				}
			}

			return oResult;
		}

		/// <summary>
		/// Opens the site selection popup with no entry, so a new one is created. This happens only
		/// when child validation succeeded without a Retry severity.
		/// </summary>
		public Result OnAssocPropAdd()
		{
			Result oResult = Result.Success;

			oResult = this.ValidateChildApplets();

			if (oResult.IsSuccess
				&& oResult.Severity != ResultSeverity.Retry)
			{
				if (oResult.IsSuccess)
				{
					oResult = this.CallChildApplet("Welririx.CDR.Use.UseAssociatedPropertySelectApplet", new EventDelegate(this.OnAssocPopupClosed), null);
				}
			}

			return oResult;
		}

		/// <summary>
		/// Adds the site returned by the popup when its type's key is above 1. The entry gets the
		/// collection's next free key, is marked as a user site rather than a linked location, and
		/// must pass ValidateAssociatedSite. The map drawer selection also comes through here.
		/// </summary>
		public Result OnAssocPopupClosed(params object [] obj)
		{
			Result oResult = Result.Success;

			if (obj.Length > 0)
			{
				IAssociatedProperty oAssocProp = (IAssociatedProperty)obj[0];

				if (oAssocProp != null)
				{
					if ((oAssocProp.Type == ApplicationSiteOption.address && oAssocProp.Address.AddressKey > 1)
						|| (oAssocProp.Type == ApplicationSiteOption.asset && oAssocProp.Asset.AssetKey > 1)
						|| (oAssocProp.Type == ApplicationSiteOption.parcel && oAssocProp.Parcel.ParcelKey > 1)
						|| (oAssocProp.Type == ApplicationSiteOption.property && oAssocProp.Property.PropertyKey > 1))
					{
						IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

						if (oAPUSE != null)
						{
							oAssocProp.AssociatedPropertyKey = oAPUSE.AssociatedProperties.NextAvailableKey;

							oAssocProp.isLinkedLocation = false;

							if (this.ValidateAssociatedSite(oAssocProp))
							{
								oAPUSE.AssociatedProperties.Add ((IComponent)oAssocProp);

								oResult = this.RefreshAssocPropGrid();
							}
						}
					}
				}
			}

			return oResult;
		}

		public Result OnParcelPopup()
		{
			Result oResult = Result.Success;
			string tableName = "Welririx.CDR.Use.UseApplication";
			string colName = "UseApplication.Parcel.ParcelID";

			// Opens the system popup on the application's parcel id column, with
			// OnParcelPopupClosed as the callback.
			oResult = this.SystemPopupSearch(tableName, colName, new EventDelegate(this.OnParcelPopupClosed));

			return oResult;
		}

		/// <summary>
		/// The key defaults to 1 when the grid is null. With key 1 the parcel field stays
		/// unchanged, but the linked locations are still rebuilt. SystemPopupClosed runs before the
		/// linked locations are refilled.
		/// </summary>
		public Result OnParcelPopupClosed(params object [] obj)
		{
			Result oResult = Result.Success;
			int key = 1;

			if (obj != null && obj.Length > 0 && obj[0] is GridState)
			{
				GridState gs = obj[0] as GridState;
				if (gs != null)
				{
					key = (int)gs.SelectedKey;
				}

				this.SystemPopupClosed(obj);

				oResult = FillLinkedLocation(ApplicationSiteOption.parcel, key);
				if(oResult.IsSuccess)
				{
					oResult = LoadSitesGrids();
				}
			}

			return oResult;
		}

		/// <summary>
		/// Looks up the property by the id typed into the property id box. When it is found, its
		/// key is stored, or 1 when it is not above 1, and the linked locations are refilled. When
		/// it is not found, the key becomes 1 and the linked locations are removed. For example, an
		/// unknown id leaves no property and an empty linked list.
		/// </summary>
		public Result OnPropertyIDChanged()
		{
			Result oResult = Result.Success;
			string sID = (string)this.GetControlValueContaining("hebPropertyID");
			IPropertyInformation oProp = (IPropertyInformation)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyInformation", null, CurrentUser);

			oProp.PropertyID = sID;
			oResult = oProp.LoadByID();
			if (oResult.IsSuccess
				&& !oResult.IsNoDataFound)
			{
				IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

				oAPUSE.Property.PropertyKey = 1;
				if (oProp.PropertyKey > 1)
				{
					oAPUSE.Property.PropertyKey = oProp.PropertyKey;
				}

				oResult = this.FillLinkedLocation(ApplicationSiteOption.property, oProp.PropertyKey);
				if(oResult.IsSuccess)
				{
					oResult = LoadSitesGrids();
				}
			}
			else
			{
				IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);
				if(oAPUSE != null)
				{
					oAPUSE.Property.PropertyKey = 1;
				}
				oResult = this.ClearLinkedLocation();
				oResult += LoadSitesGrids();
			}
			return oResult;
		}

		/// <summary>
		/// Same flow as OnPropertyIDChanged, for the parcel id box and the parcel key.
		/// </summary>
		public Result OnParcelIDChanged()
		{
			Result oResult = Result.Success;
			string sID = (string)this.GetControlValueContaining("ebParcelID");
			IParcel oParcel = (IParcel)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.Parcel", null, CurrentUser);

			oParcel.ParcelID = sID;
			oResult = oParcel.LoadByID();

			if (oResult.IsSuccess
				&& !oResult.IsNoDataFound)
			{
				IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

				oAPUSE.Parcel.ParcelKey = 1;
				if (oParcel.ParcelKey > 1)
				{	
					oAPUSE.Parcel.ParcelKey = oParcel.ParcelKey;
				}

				oResult = this.FillLinkedLocation(ApplicationSiteOption.parcel, oParcel.ParcelKey);
				if(oResult.IsSuccess)
				{
					oResult = LoadSitesGrids();
				}
			}
			else
			{
				IUseApplication oAPUSE = (IUseApplication) CompList.GetByID(m_APUSE);
				if(oAPUSE != null)
				{
					oAPUSE.Parcel.ParcelKey = 1;
				}
				oResult = this.ClearLinkedLocation();
				oResult += LoadSitesGrids();
			}
			return oResult;

		}

		/// <summary>
		/// Rebuilds the linked locations only when the primary site is an asset and child
		/// validation passed without a Retry severity.
		/// </summary>
		public Result OnAssetIDChanged()
		{
			Result oResult = Result.Success;

			oResult = this.ValidateChildApplets();

			if (oResult.IsSuccess
				&& oResult.Severity != ResultSeverity.Retry
				&& PrimarySite == "asset")
			{
				oResult = this.FillLinkedLocation();
				if( oResult.IsSuccess )
				{
					oResult = LoadSitesGrids();
				}
			}
			return oResult;
		}

		/// <summary>
		/// Uses the selected key from the asset popup grid, converted with CastToInt, as the new
		/// asset key.
		/// </summary>
		public Result OnAssetPopupClosed(params object [] val)
		{
			Result oResult = Result.Success;

			if(val.Length > 0 && val[0] is GridState)
			{
				oResult = this.FillLinkedLocation(ApplicationSiteOption.asset, Converter.CastToInt(((GridState)val[0]).SelectedKey));
				if( oResult.IsSuccess )
				{
					oResult = LoadSitesGrids();
				}
			}

			return oResult;
		}
		/// <summary>
		/// Stores the address key from the address popup and refreshes the linked locations and
		/// grids.
		/// </summary>
		public Result OnAddressPopupClosed(int key)
		{
			Result oResult = Result.Success;
			oResult = this.FillLinkedLocation(ApplicationSiteOption.address, key);
			if(oResult.IsSuccess)
			{
				oResult = LoadSitesGrids();
			}
			return oResult;
		}

		/// <summary>
		/// Opens the viewer for the associated site whose key is obj[0], choosing the viewer by
		/// site type. An asset with both linear from and to feet at 0 or below uses the asset
		/// viewer. Otherwise the roadway viewer gets the range; for example, from 0 and to 150
		/// opens the roadway viewer.
		/// </summary>
		public Result OnLocationInfoViewer(params object [] obj)
		{
			Result oResult = Result.Success;

			if (obj != null && obj.Length >= 1)
			{
				int key = (int)obj[0];

				IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APUSE);
				if (oUseApplication != null)
				{
					foreach (IAssociatedProperty oAssocProp in oUseApplication.AssociatedProperties )
					{
						if (oAssocProp.AssociatedPropertyKey == key)
						{
							switch (oAssocProp.Type)
							{
								case ApplicationSiteOption.address:
									oResult = this.CallChildApplet("Welririx.Property.AddressViewerApplet", null, oAssocProp.Address.AddressKey, true);
									break;
								case ApplicationSiteOption.parcel:
									oResult = this.CallChildApplet("Welririx.Property.ParcelViewerApplet", null, oAssocProp.Parcel.ParcelKey, true);
									break;
								case ApplicationSiteOption.property:
									oResult = this.CallChildApplet("Welririx.Property.PropertyViewerApplet", null, oAssocProp.Property.PropertyKey, true);
									break;
								case ApplicationSiteOption.asset:
									if (oAssocProp.LinearFromFeet <= 0 && oAssocProp.LinearToFeet <= 0)
									{
										oResult = this.CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, oAssocProp.Asset.AssetKey, true);
									}
									else
									{
										oResult = this.CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, oAssocProp.Asset.AssetKey, oAssocProp.LinearFromFeet, oAssocProp.LinearToFeet, true, true);
									}
									break;
							}
							break;
						}
					}
				}
			}

			return oResult;
		}

		/// <summary>
		/// Sets the associated site grid's add, delete, edit and view rights. Each right needs both
		/// a path built from the application type name and one built from the status code. The map
		/// drawer button is disabled unless the user can view the map for the type and the status.
		/// </summary>
		protected Result SetAccess()
		{
			Result oResult = Result.Success;
			IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);
			if (oAPUSE != null)
			{
				String sAppTypeDesc = oAPUSE.ApplicationType.ApplicationType;

				Grid gReferencedApplication = (Grid)this.FindControl(GetDecoratedName("grAssocProp"));
				if (gReferencedApplication != null)
				{
					gReferencedApplication.CanAdd = CurrentUser.HaveAccRight("CDR/Use/Application Types/"
																				+ sAppTypeDesc
																				+ "/Application/View Application/Action Menu/Change Sites/Associated Sites/Add",
																				"CDR/Use/Status Codes/Application/View Application/Action Menu/Change Sites/Associated Sites/Add/Status/"
																				+ oAPUSE.UseApplicationStatus.Code);

					gReferencedApplication.CanDelete = CurrentUser.HaveAccRight("CDR/Use/Application Types/"
																				+ sAppTypeDesc
																				+ "/Application/View Application/Action Menu/Change Sites/Associated Sites/Delete",
																				"CDR/Use/Status Codes/Application/View Application/Action Menu/Change Sites/Associated Sites/Delete/Status/"
																				+ oAPUSE.UseApplicationStatus.Code);

					gReferencedApplication.CanEdit = CurrentUser.HaveAccRight("CDR/Use/Application Types/"
																				+ sAppTypeDesc
																				+ "/Application/View Application/Action Menu/Change Sites/Associated Sites/Update",
																				"CDR/Use/Status Codes/Application/View Application/Action Menu/Change Sites/Associated Sites/Update/Status/"
																				+ oAPUSE.UseApplicationStatus.Code);

					gReferencedApplication.Visible = CurrentUser.HaveAccRight("CDR/Use/Application Types/"
																				+ sAppTypeDesc
																				+ "/Application/View Application/Action Menu/Change Sites/Associated Sites/View",
																				"CDR/Use/Status Codes/Application/View Application/Action Menu/Change Sites/Associated Sites/View/Status/"
																				+ oAPUSE.UseApplicationStatus.Code);

				}

				bool bIsVisible = true;
				if (CurrentUser.HasAccess("CDR", "Use",
										"Application Types",
										oAPUSE.ApplicationType.ApplicationType,
										"Application",
										"View Application",
										"Action Menu",
										"Change Sites",
										"View Map"))
				{
					bIsVisible = CurrentUser.HasAccess("CDR", "Use",
														"Status Codes",
														"Application",
														"View Application",
														"Action Menu",
														"Change Sites",
														"View Map",
														"View",
														"Status",
														oAPUSE.UseApplicationStatus.Code);
				}
				else
					bIsVisible = false;

				bool bVisible = bIsVisible;

				oResult += this.Page.AddCommand(new CmdSetInternalButtonDisabled("btnMapDrawer", !bVisible));
			}

			return oResult;
		}


		/// <summary>
		/// True when the user holds the change sites right for the given status code.
		/// </summary>
		protected bool IsApplicationActive(string Status)
		{
			return CurrentUser.HaveAccRight("CDR/Use/Status Codes/Application/View Application/Action Menu/Change Sites/Change/Status/"
											+ Status);
		}

		/// <summary>
		/// Reads two constraints for the current process state. The navigation constraint governs
		/// the site type dropdown and linked site grid, and the association constraint governs the
		/// associated site grid. Optional and Display settings leave the controls alone and reset
		/// the matching required flag to false. The navigation settings act only when both controls
		/// are found.
		/// </summary>
		private Result InitialLoadCheckConstraints()
		{
			Result oResult = Result.Success;
			IUseApplication oUseApplicationData = (IUseApplication)CompList.GetByID(m_APUSE);
			if (oUseApplicationData!= null
				&& oUseApplicationData.ProcessState.ProcessStateKey > 1)
			{
				IConstraint oCons = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Use.Constraint", null, CurrentUser);
				if (oCons != null)
				{
					DBOperativeCollection dbcCons = new DBOperativeCollection();
					dbcCons.Add(new IDOperativeByCommonID("CDR.Use", "Constraint.ConstraintControlType", ComparisonOperator.EQ, CDRConstraintControlEnum.Navigation));
					dbcCons.Add(new IDOperativeByCommonID("CDR.Use", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EQ, oUseApplicationData.ProcessState.ProcessStateKey));
					oResult = oCons.Load(dbcCons);

					if (oResult.IsSuccess
						&& !oResult.IsNoDataFound)
					{
						if (oCons.Setting != CDRConstraintsEnum.Optional
							&& oCons.Setting != CDRConstraintsEnum.Display)
						{
							Grid gLinkSite = (Grid)this.FindControl("grLinkSite");
							DropDownBox ddbSiteType = (DropDownBox)this.FindControl(GetDecoratedName("ddbSiteType"));
							if (gLinkSite != null
								&& ddbSiteType != null)
							{
								switch (oCons.Setting)
								{
									case CDRConstraintsEnum.Required:
										PrimarySiteRequired = true;
										ddbSiteType.Required = true;
										break;
									case CDRConstraintsEnum.DisplayOnly:
										PrimarySiteDisplayOnly = true;
										ddbSiteType.Enabled = false;
										break;
									case CDRConstraintsEnum.Disabled:
										ddbSiteType.IsVisible = false;
										// "blank" makes SwapInfoControl load the blank detail
										// page.
										PrimarySite = "blank";
										gLinkSite.Visible = false;
										break;
								}
							}
						}
						else
						{
							PrimarySiteRequired = false;
						}
					}
					dbcCons = new DBOperativeCollection();
					// The constraint component is cleared before the second Load so values from
					// the navigation constraint are not carried over.
					oResult += oCons.Clear();
					dbcCons.Add(new IDOperativeByCommonID("CDR.Use", "Constraint.ConstraintControlType", ComparisonOperator.EQ, CDRConstraintControlEnum.Association));
					dbcCons.Add(new IDOperativeByCommonID("CDR.Use", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EQ, oUseApplicationData.ProcessState.ProcessStateKey));
					oResult += oCons.Load(dbcCons);

					if (oResult.IsSuccess
						&& !oResult.IsNoDataFound)
					{
						if (oCons.Setting != CDRConstraintsEnum.Optional
							&& oCons.Setting != CDRConstraintsEnum.Display)
						{
							Grid gAssocProp = (Grid)this.FindControl("grAssocProp");
							if (gAssocProp != null)
							{
								switch (oCons.Setting)
								{
									case CDRConstraintsEnum.Required:
										AssociatedSiteRequired = true;
										break;
									case CDRConstraintsEnum.DisplayOnly:
										gAssocProp.Enabled = false;
										break;
									case CDRConstraintsEnum.Disabled:
										gAssocProp.Visible = false;
										break;
								}
							}
						}
						else
						{
							AssociatedSiteRequired = false;
						}
					}
				}
			}

			return oResult;
		}

		/// <summary>
		/// Opens the supervisor approval page as a 650 by 616 modal window and pushes its name for
		/// InitialLoad.
		/// </summary>
		public void OpenChangeBillAccountApproval()
		{
			string strDialogTitle = "Change Associated Account";
			LoadLocalString( ref strDialogTitle, "UsePrimaryChkBillAcctChngTitle" );

			OpenModalWindow( PagePath + "/UsePrimaryChkBillAcctChng.aspx", 650, 616, strDialogTitle );
			AddCurrentPage( "UsePrimaryChkBillAcctChng.aspx" );
		}

		/// <summary>
		/// Starts true and is set false by each failed check: page validation, a missing approval
		/// component, an empty or single-space user name, a user that cannot be loaded, a
		/// non-supervisor, a wrong password, or a missing billing change right. Field errors go to
		/// the user name or password validation message.
		/// </summary>
		private bool HasBillingAccountChangeBeenApproved()
		{
			bool bHasBillingAccountChangeBeenApproved = true;
			Result oResult = Result.Success;
			ISupervisorApproval oSupApproval = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);

			if( ValidatePageControls() == true )
			{
				if( oSupApproval != null )
				{
					//  if no supervisor is entered, then fail
					if( oSupApproval.Supervisor.UserName.Length > 0 && oSupApproval.Supervisor.UserName.CompareTo(" ") != 0 )
					{
						// A failed load or no data found is reported as "User name is required" on
						// the user name field.
						oResult = oSupApproval.Supervisor.Load();

						if( oResult.IsSuccess && !oResult.IsNoDataFound )
						{
							if( oSupApproval.Supervisor.Employee.IsSupervisor == false )
							{
								String strError = "This user name does not belong to a supervisor";
								LoadLocalString( ref strError, "BillAcctChangeApprovalInvalidSupervisor" );
								SetValidationMessage("ebSupUserName", strError );

								bHasBillingAccountChangeBeenApproved = false;
							}
							else
							{
								IAccessUser oUsr = (IAccessUser)ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, CurrentUser);

								if( oUsr != null )
								{
									String sPassWord = "";
									sPassWord = (String)GetControlValue("ebSupPassword");

									oUsr.UserName = oSupApproval.Supervisor.UserName;
									oUsr.Load();

									Boolean IsPasswordEqual = true;
									oResult += oUsr.ComparePassword(sPassWord, ref IsPasswordEqual);
									if( oResult.IsSuccess )
									{
										if( IsPasswordEqual == true )
										{
											if( oUsr.HaveAccRight("CDR/Use/Supervisor Approval/CDR Billing/Change Billing Account" ) == false )
											{
												String strError = "This user does not have sufficient privileges to change the associated Billing Account.";
												LoadLocalString( ref strError, "BillAcctChangeApprovalNoPermission" );

												// The missing right is shown in an OK/Cancel message
												// box rather than as a field message.
												OpenMessageBox(strError, CmdShowMessageBox.MessageBoxType.OkCancel);

												bHasBillingAccountChangeBeenApproved = false;

											}
										}
										else
										{
											String strError = "Invalid Password";
											LoadLocalString( ref strError, "BillAcctChangeApprovalInvalidPassword" );

											SetValidationMessage("ebSupPassword", strError );

											bHasBillingAccountChangeBeenApproved = false;
										}
									}
								}
							}
						}
						else
						{
							String strError = "User name is required";
							LoadLocalString( ref strError, "BillAcctChangeApprovalUserNameRequired" );
							SetValidationMessage("ebSupUserName", strError );

							bHasBillingAccountChangeBeenApproved = false;
						}
					}
					else
					{
						String strError = "User name is required";
						LoadLocalString( ref strError, "BillAcctChangeApprovalUserNameRequired" );
						SetValidationMessage("ebSupUserName", strError );

						bHasBillingAccountChangeBeenApproved = false;
					}
				}
				else
				{
					bHasBillingAccountChangeBeenApproved = false;
				}
			}
			else
			{
				bHasBillingAccountChangeBeenApproved = false;
			}

			return bHasBillingAccountChangeBeenApproved;
		}

		/// <summary>
		/// Checks the supervisor only when the transfer requires approval. Once approved it closes
		/// the modal view, passing the name of OpenFinalBillingAccountChangePrompt.
		/// </summary>
		public void OnPrimaryCheckAndBillingAccountChangeOk()
		{
			bool bBillingAccountChangeApproved = false;

			if( TransferRequiresApproval() == true )
			{
				bBillingAccountChangeApproved = HasBillingAccountChangeBeenApproved();
			}
			else
			{
				bBillingAccountChangeApproved = true;
			}

			if( bBillingAccountChangeApproved == true )
			{
				CloseModalView("OpenFinalBillingAccountChangePrompt");
			}
		}

		public void OnPrimaryCheckAndBillingAccountChangeCancel()
		{
			CloseView(false);
		}

		/// <summary>
		/// Picks the confirmation text for the chosen transfer type; an undefined type leaves it
		/// empty. Cancel is the default button, and the answer goes to
		/// OnFinalBillingAccountChangePrompt.
		/// </summary>
		public void OpenFinalBillingAccountChangePrompt()
		{
			String strMessage = "";
			switch( ChangeAccountTransferType )
			{
				case BillingAccountChangeTransferType.transfer:
					strMessage = "You are about to change the account associated with this application. In addition, all fee transactions will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
					LoadLocalString( ref strMessage, "BillAcctChangeWithTransferConfirmPromptMsg" );
					break;
				case BillingAccountChangeTransferType.noTransfer:
					strMessage = "You are about to change the account associated with this application. No fee transactions will be moved from the current account to the new account. Are you sure you want to continue?";
					LoadLocalString( ref strMessage, "BillAcctChangeConfirmPromptMsg" );
					break;
				case BillingAccountChangeTransferType.partialPaidTransfer:
					strMessage = "You are about to change the account associated with this application. In addition, only fee transactions for unpaid fees will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
					strMessage = LoadLocalString( "BillAcctChangeMoveUnpdBalConfirmPromptMsg" );
					break;
			}

			OpenMessageBox(strMessage, CmdShowMessageBox.MessageBoxType.OkCancel, 
				new EventDelegate(OnFinalBillingAccountChangePrompt), CmdShowMessageBox.MessageBoxButton.Cancel);
		}

		/// <summary>
		/// Runs only when the answer is "Ok". Inside the application transaction it writes the
		/// sites without closing the view, then transfers the billing account using the supervisor
		/// approval and transfer type. It commits or rolls back, then restores the previous page on
		/// the navigation stack and closes with a success message. Exceptions go to the error box.
		/// </summary>
		public Result OnFinalBillingAccountChangePrompt( params object[] obj )
		{
			Result oResult = Result.Success;

			IUseApplication oUseApplication = (IUseApplication)CompList.GetByID(m_APUSE);
			ISupervisorApproval oSupApproval = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);

			if( obj.Length > 0 && obj[0].ToString().Equals("Ok") )
			{
				try
				{				
					if( oResult.IsSuccess )
					{
						if( oUseApplication != null )
						{
							String strBillingTransactionName = "UseChangePrimarySiteAccount";
							oResult = oUseApplication.BeginTransaction( strBillingTransactionName );
							if( oResult.IsSuccess )
							{
								oResult += ProcessSiteUpdate(oUseApplication, false);

								if( oResult.IsSuccess )
								{
									oResult += oUseApplication.ProcessBillingAccountTransfer(
												oSupApproval,
												ChangeAccountTransferType );
								}

								if( oResult.IsSuccess == true )
								{
									oResult += oUseApplication.CommitTransaction( strBillingTransactionName );
								}
								else
								{
									oResult += oUseApplication.RollBackTransaction( strBillingTransactionName );
								}

								if( oResult.IsSuccess == true )
								{
									String sPrevPage = GetPreviousPage();
									if ( sPrevPage.Length > 0 )
										AddCurrentPage( sPrevPage );

									CloseView( oUseApplication.UseApplicationKey,
												null,
												true,
												true,
												oUseApplication.UseApplicationKey,
												"Successfully changed sites for Application #",
												oUseApplication.ApplicationNumber,
												"","Welririx.CDR.Use.UseApplicationViewerApplet",
												oUseApplication.UseApplicationKey);
								}
							}
						}

					}
				}
				catch( Exception e )
				{
					OpenErrorBox(e);
				}
			}
			return oResult;
		}

		/// <summary>
		/// Stores the map coordinates and calls Update on the application at once, outside the save
		/// path. The method returns Success whatever Update reports.
		/// </summary>
		public Result OnMapDrawerSetLocationXY(double X, double Y)
		{
			Result oResult = Result.Success;
			IUseApplication applicationData = (IUseApplication) CompList.GetByID(m_APUSE);

			if(applicationData != null)
			{
				applicationData.XCoordinate = X;
				applicationData.YCoordinate = Y;
				applicationData.Update();
			}
			return oResult;
		}

		/// <summary>
		/// Refills the linked locations from the first key above 1, checked in the order address,
		/// property, parcel, asset. It clears them when no key is set.
		/// </summary>
		private Result FillLinkedLocation()
		{
			Result oResult = Result.Success;
			IUseApplication oUseApplicationData = (IUseApplication)CompList.GetByID(m_APUSE);
			if (oUseApplicationData != null)
			{
				if (oUseApplicationData.Address.AddressKey > 1)
				{
					oResult = FillLinkedLocation(ApplicationSiteOption.address, oUseApplicationData.Address.AddressKey);
				}
				else if (oUseApplicationData.Property.PropertyKey > 1)
				{
					oResult = FillLinkedLocation(ApplicationSiteOption.property, oUseApplicationData.Property.PropertyKey);
				}
				else if (oUseApplicationData.Parcel.ParcelKey > 1)
				{
					oResult = FillLinkedLocation(ApplicationSiteOption.parcel, oUseApplicationData.Parcel.ParcelKey);
				}
				else if (oUseApplicationData.Asset.AssetKey > 1)
				{
					oResult = FillLinkedLocation(ApplicationSiteOption.asset, oUseApplicationData.Asset.AssetKey);
				}
				else
				{
					oResult = this.ClearLinkedLocation();
				}
			}
			return oResult;
		}

		/// <summary>
		/// Turns each component selected on the map into an associated site of the matching type
		/// and passes it to OnAssocPopupClosed, which checks the key and validates before adding.
		/// An asset is used only when HasAsset is true.
		/// </summary>
		public Result OnSelectFromMapDrawer(ComponentList complist)
		{
			Result oResult = Result.Success;
			IDictionaryEnumerator ienumComps = (IDictionaryEnumerator)complist.GetEnumerator();
			if( ienumComps != null )
			{	
				while(ienumComps.MoveNext())
				{
					object [] objVal = new object[1];
					IComponent oSelectComp = (IComponent)(ienumComps.Value as IComponent);
					IAssociatedProperty oAssoc = NewComponent<IAssociatedProperty>();

					if( oSelectComp != null )
					{
						if (oSelectComp is IAddress)
						{
							oAssoc.Address.AddressKey = ((IAddress)oSelectComp).AddressKey;
							oAssoc.Type = ApplicationSiteOption.address;
						}
						else if (oSelectComp is IParcel)
						{
							oAssoc.Parcel.ParcelKey = ((IParcel)oSelectComp).ParcelKey;
							oAssoc.Type = ApplicationSiteOption.parcel;
						}
						else if (oSelectComp is IPropertyInformation)
						{
							oAssoc.Property.PropertyKey = ((IPropertyInformation)oSelectComp).PropertyKey;
							oAssoc.Type = ApplicationSiteOption.property;
						}
						else if (oSelectComp is IBaseAsset && HasAsset)
						{
							oAssoc.Asset.AssetKey = ((IBaseAsset)oSelectComp).AssetKey;
							oAssoc.Type = ApplicationSiteOption.asset;
						}

						objVal[0] = oAssoc;

						OnAssocPopupClosed(objVal);
					}
					else
					{
						OpenMessageBox("Unable to get Component from the CompList.");
					}
				}
			}

			return oResult;
		}
		/// <summary>
		/// For each component selected on the map, collects the associated sites of the same type
		/// and key and removes them from the application. The grid is then refreshed.
		/// </summary>
		public Result OnRemoveFromMapDrawer(ComponentList complist)
		{
			Result oResult = Result.Success;
			IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);
			IDictionaryEnumerator ienumComps = (IDictionaryEnumerator)complist.GetEnumerator();
			IUseApplicationCollection oRemComp = (IUseApplicationCollection)NewComponent("Welririx.CDR.Use.UseApplicationCollection");
			if( ienumComps != null )
			{
				while(ienumComps.MoveNext())
				{
					IComponent oSelectComp = (IComponent)(ienumComps.Value as IComponent);

					if( oSelectComp != null )
					{
						foreach (IAssociatedProperty o in oAPUSE.AssociatedProperties )
						{
							switch( o.Type )
							{
								case ApplicationSiteOption.address:
									if (oSelectComp is IAddress && o.Address.AddressKey == ((IAddress)oSelectComp).AddressKey)
									{
										oRemComp.Add(o);
									}
									break;
								case ApplicationSiteOption.asset:
									if( oSelectComp is IBaseAsset && o.Asset.AssetKey == ((IBaseAsset)oSelectComp).AssetKey)
									{
										oRemComp.Add(o);
									}
									break;
								case ApplicationSiteOption.parcel:
									if( oSelectComp is IParcel && o.Parcel.ParcelKey == ((IParcel)oSelectComp).ParcelKey)
									{
										oRemComp.Add(o);
									}
									break;
								case ApplicationSiteOption.property:
									if( oSelectComp is IPropertyInformation && o.Property.PropertyKey == ((IPropertyInformation)oSelectComp).PropertyKey)
									{
										oRemComp.Add(o);
									}
									break;
							}
						}
					}
					else
					{
						OpenMessageBox("Unable to get Application from the CompList.");
					}

					foreach (IAssociatedProperty j in oRemComp )
					{
						oAPUSE.AssociatedProperties.Remove (j);
					}

					oResult = RefreshAssocPropGrid();
				}
			}

			return oResult;
		}

		/// <summary>
		/// Makes a map selection the primary site. The component must be loaded and have an Int32
		/// primary key above 1. The dropdown is set before OnSelectSiteRule runs because that
		/// method reads it, and it clears the other site kinds but keeps the key just stored. An
		/// asset is ignored when HasAsset is false.
		/// </summary>
		public Result OnMapDrawerSetLocation( IComponent SelectedComp )
		{
			Result oResult = Result.Success;

			IUseApplication oAPUSE = (IUseApplication)CompList.GetByID(m_APUSE);

			if( oAPUSE == null )
			{
				OpenMessageBox("Unable to get Application from the CompList.");
				return oResult;
			}

			if(SelectedComp != null
				&& SelectedComp.IsLoaded
				&& SelectedComp.PrimaryKey is Int32
				&& Converter.CastToInt(SelectedComp.PrimaryKey) > 1)
			{
				if(SelectedComp is IAddress)
				{
					this.SetControlValue("ddbSiteType", "address");
					oAPUSE.Address.AddressKey = ((IAddress)SelectedComp).AddressKey;
				}
				else if (SelectedComp is IBaseAsset)
				{
					if (HasAsset)
					{
						this.SetControlValue("ddbSiteType", "asset");
						oAPUSE.Asset.AssetKey = ((IBaseAsset)SelectedComp).AssetKey;
					}
				}
				else if (SelectedComp is IParcel)
				{
					this.SetControlValue("ddbSiteType", "parcel");
					oAPUSE.Parcel.ParcelKey = ((IParcel)SelectedComp).ParcelKey;
				}
				else if (SelectedComp is IPropertyInformation)
				{
					this.SetControlValue("ddbSiteType", "property");
					oAPUSE.Property.PropertyKey = ((IPropertyInformation)SelectedComp).PropertyKey;
				}
				OnSelectSiteRule();
				this.FillLinkedLocation();
				LoadSitesGrids();
			}

			return oResult;
		}
	}
}
