/*
 * Runs the start-a-use-application page: saving, choosing and filling the primary site, opening
 * site viewers and popups, and reacting to application type changes. Most handlers fetch the
 * IUseApplication from CompList under m_CDRUSE and keep page state in state values such as
 * TabPageState, the current tab, LastAPType and DATAMINERFLAG. OnSaveClick validates in stages
 * (page controls, detail-review hooks, agency CustomValidate, child applets, associated sites, tab
 * constraints). Only after that does it fill linked locations, run data miners while the flag is
 * false, add start details and plan copies, and call AddApplication. Site handlers funnel into
 * FillLinkedLocation, which sets one site key, rebuilds the linked associated properties,
 * refreshes owners and reloads the site grids. Throughout, a key of 1 or below is treated as not
 * set.
 */
using Welririx.AssetManagement;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.WorkManagement;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Welririx.CDR.Use
{
  /// <summary>
  /// This applet handles rules for the Start a Use Application type. 
  /// </summary>
  public partial class UseApplet : Welririx.CDR.CDRStartApplicationAppletBase, ILocationBasedStartProcess
  {
    #region Events

    #region OnSaveClick

    /// <summary>
    /// Each stage that fails returns before anything is added, so the application is only saved
    /// once every check above the AddApplication call has passed.
    /// </summary>
    public Welririx.Core.Result OnSaveClick()
    { 
      Result oResult                   = Result.Success;
      // ValidationType is set before ValidatePageControls runs, so controls are checked under save
      // rules; OnApplicationTypeChange sets "TypeChange" instead.
      ValidationType                   = "Save";
      bool isChildAppletValid          = true;
      IUseApplication oUse             = (IUseApplication)CompList.GetByID(m_CDRUSE);

      if (!ValidatePageControls())
        return oResult; // return On field validation error
      
      /* If we have determined that we have a specific UI hook, 
       * then determine whether its conditions are true and
       * if so, then alert the user that they should first 
       * review the UI.
       */
      if (!this.IsDetailTabClicked)
      {
        bool showMessage = false;
        // A detail type counts as a review hook only when it is shown in start application, sits
        // at the initial process state or has a blank state code, is effective, and has a
        // condition handler key above 1. The scan stops at the first hook whose handler returns
        // true.
        foreach (IApplicationDetailType appDtl in oUse.ApplicationType.ApplicationDetailTypes)
        {
          if (appDtl.IsShownInStartApplication)
            if (appDtl.AddOnProcessState.IsInitialProcessState || appDtl.AddOnProcessState.Code.Trim() == "")
              if (appDtl.IsEffective && appDtl.AddOnConditionFormula.HandlerKey > 1)
              {
                bool hasUI = false;
                object returnValue = null;
                oResult = ServerApplication.InvokeSpecificEvent(appDtl.AddOnConditionFormula.HandlerKey,
                                                                CurrentUser.UserInfo, ref returnValue, oUse);
                // Only a boxed bool from the handler is read; a failed call, a null or any other
                // type counts as no UI to review.
                if (oResult.IsSuccess && returnValue != null && returnValue.GetType() == typeof (bool))
                  hasUI = (bool) returnValue;

                if (hasUI)
                {
                  showMessage = true;
                  break;
                }
              }
        }

        /* Display a message to the user and let them review it
         * first.
         */
        if (showMessage)
        {
          oResult = this.OpenMessageBox("Review details before saving");
          return oResult;
        }
      }

      object attr = null;    
      // Agency CustomValidate handlers receive the use application. Any result other than success
      // with Success severity skips every remaining step, and that result is returned.
      oResult = ServerApplication.InvokeAllAgencyEvents(("Welririx.CDR.Use.UseApplication"), "CustomValidate", CurrentUser, ref attr, oUse);

      if (oResult.IsSuccess && oResult.Severity == ResultSeverity.Success)
      {
        oResult = ValidateChildApplets();
        // Verbose severity from the child applets is treated like a failure and ends the save.
        if (!oResult.IsSuccess || oResult.Severity == ResultSeverity.Verbose)
          return oResult;
        else
        {
          bool assocPropValid = false;
          // assocPropValid becomes true as soon as ValidateAssociatedSite rejects one associated
          // property, and the save then stops with the current result.
          foreach (IAssociatedProperty assocProp in oUse.AssociatedProperties)
            if (!this.ValidateAssociatedSite(assocProp))
            {
              assocPropValid = true;
              break;
            }
          if (assocPropValid)
            return oResult;

          // FillLinkedLocation and SetPrimaryApplicant run in that order, and a failure in either
          // ends the save.
          oResult = FillLinkedLocation();

          if (oResult.IsSuccess)
            oResult = SetPrimaryApplicant(); // Make sure Primary Applicant is set.

          if (!oResult.IsSuccess)
            return oResult;

          // The same three tables go to all three tab checks and, on failure, to the errors
          // applet. All three checks run even after one fails, so the errors of every tab are
          // collected.
          Hashtable[] errors = new Hashtable[] { new Hashtable(), new Hashtable(), new Hashtable() };

          if (!CheckConstraintOnSiteTab(errors, oUse, ref oResult))
            isChildAppletValid = false;

          if (!CheckConstraintOnApplicantTab(errors, oUse, ref oResult))
            isChildAppletValid = false;

          if (!CheckConstraintOnJobDecsriptionTab(errors, oUse, ref oResult))
            isChildAppletValid = false;
          
          // The errors applet opens only when some tab check failed while oResult stayed
          // successful, and the save ends there.
          if (!isChildAppletValid && oResult.IsSuccess)
          {
            oResult += CallChildApplet("Welririx.CDR.Use.StartUseErrorsApplet", null, PrimarySite, errors);

            return oResult; //Open the Errors applet on unsuccessful validation checks
          }

          // Data miners run only when the flag is false, the primary site has a key above 1, and
          // the type has start details. The flag is set before they run, and APTypeChanged sets it
          // back to false.
          if (oResult.IsSuccess && !(bool) GetStateValue(DATAMINERFLAG) && IsPrimarySiteValid(oUse) &&
              HasStartDetails(oUse))
          {
            //this tells the DataMiner not to execute.
            SaveStateValue(DATAMINERFLAG, true);
            Result dataMinerResult = oUse.ProcessesDataMiners("Welririx.CDR.Use.UseApplet:BeforeWorkbench", "GIS");
            if (!dataMinerResult.IsSuccess)
            {
              /* if there's a problem, present it to the user
               * and ignore the result.
               */
              OpenErrorBox(dataMinerResult);
              oResult = Result.Success;
            }
          }

          TabPageState tabState = (TabPageState) GetStateValue("TabPageState");

          // Start details are added here when the Details tab was never loaded, so they exist even
          // if the user never opened that tab.
          if (tabState != null && !tabState.DetailsIsLoaded && HasStartDetails(oUse))
          {
            oResult = oUse.AddStartApplicationDetails();
            object[] arguments = new object[] {"tpgApplDetails"};
            oResult += VisualApplet.CallEventProc(this.VContext, "Rule_swpDetails", null, arguments);
          }

          //Create the Plan Copies
          if (oResult.IsSuccess)
          {
            // PlanCopies is cleared first so it holds only the copies built here. Each plan copy
            // in m_COMPID_PLANCOPIES is copied, together with its CommonPlanCopy, into a new
            // component attached to the application.
            oUse.Application.PlanCopies.Clear();
            if (oUse.NumberOfPlans > 0)
            {
              IPlanCopyCollection plans = (IPlanCopyCollection) this.CompList.GetByID(m_COMPID_PLANCOPIES);
              if (plans != null)
              {
                foreach (IPlanCopy copy in plans)
                {
                  IPlanCopy newcopy = ServerApplication.NewComponent<IPlanCopy>();
                  oResult += newcopy.CopyFrom(copy);
                  oResult += newcopy.CommonPlanCopy.CopyFrom(copy.CommonPlanCopy);
                  newcopy.Application = oUse.Application;
                  oResult += oUse.Application.PlanCopies.Add(newcopy); // adds to the collection
                }
              }
            }
          }

          // saving the use start application
          if (oResult.IsSuccess)
          {
            oUse.Application.ApplicationKey = 0;
            oResult = oUse.AddApplication();

            // On success the page moves to the after-save page. If state holds a WorkOrderNumber,
            // that work order is tied to the new use application key through an added
            // WorkApplication.
            if (oResult.IsSuccess)
            {
              string processUrl = "/UseApplicationAfterSave.aspx";
              AddCurrentPage("UseApplicationAfterSave.aspx");
              SetViewPage(this.PagePath + processUrl, false);

              //updating workorder with generated key
              if (GetStateValue("WorkOrderNumber") != null)
              {
                // Create a WorkApplication component to reset in the WorkOrder
                // concurrency check attributes indicating that we changed that row.
                IWorkApplication workApplication = (IWorkApplication) NewComponent("Welririx.WorkManagement.WorkApplication");
                
                if (workApplication != null)
                {
                  workApplication.WorkOrder.WorkOrderNumber =
                    Converter.CastToInt(GetStateValue("WorkOrderNumber"));
                  workApplication.UseApplication.UseApplicationKey = oUse.UseApplicationKey;
                  oResult += workApplication.Add();
                }
              }
            }

            // Only three specific result codes get a message here. The first shows its description
            // after the milestone text, and the other two show the localized AcctGenNumberSetup
            // string. Other failures are returned unchanged.
            if (!oResult.IsSuccess && oResult.Code == 4212996L)
            {
              this.OpenMessageBox("Application Create - Initial Milestone Failed: " + oResult.Description);
            }
            else if (!oResult.IsSuccess)
            {
              if (oResult.Code == 2432972L || oResult.Code == 2432971L)
              {
                oResult = this.OpenMessageBox(ServerApplication.Strings.LoadLocalString("AcctGenNumberSetup", this), CmdShowMessageBox.MessageBoxType.OK);
              }
            }
          }
        }
      }

      return oResult;
    }
    #endregion
    
    #region Refresh all Sites grids

    /// <summary>
    /// Both site grids refresh only when both are found, first looked up as GridState control
    /// values and then as Grid controls. The result is always Success.
    /// </summary>
    public Result LoadSitesGrids()
    {
      Result oResult = Result.Success;
      IUseApplication oUse = (IUseApplication)this.CompList.GetByID(UseApplet.m_CDRUSE);

      object linkedLoc = GetControlValueContaining("grLinkSite");
      object assocProp = GetControlValueContaining("grAssocProp");
      if (linkedLoc !=null && assocProp != null)
      {
        ((GridState)linkedLoc).Refresh(true);
        ((GridState)assocProp).Refresh(true);
      }
      else
      {
        linkedLoc = FindControl("grLinkSite");
        assocProp = FindControl("grAssocProp");
        
        if (linkedLoc != null && assocProp != null)
        {
          ((Grid)linkedLoc).State.Refresh(true);
          ((Grid)assocProp).State.Refresh(true);
        }
      }

      return oResult;
    }   
    #endregion

    #region Clear Linked Locations

    public Result ClearLinkedLocation() { return ClearLinkedLocation( true ); }

    /// <summary>
    /// Removes every associated property flagged isLinkedLocation, then reloads the site grids even
    /// when the application is missing. The returned result is that of the last removal.
    /// </summary>
    public Result ClearLinkedLocation(bool bUsedDecoratedCtl)
    {
      Result oResult = Result.Success;
      IUseApplication oUse = (IUseApplication)this.CompList.GetByID(
                                                      m_CDRUSE);
      if (oUse != null)
      {
        // Matching entries are gathered into a separate collection first, so the removal loop does
        // not change oUse.AssociatedProperties while it is being enumerated.
        IAssociatedPropertyCollection assocPropsToRemove = 
          (IAssociatedPropertyCollection)this.NewComponent("Welririx.CDR.Use.AssociatedPropertyCollection", this.CurrentUser);

        foreach (IAssociatedProperty assocProp in oUse.AssociatedProperties)
          if (assocProp.isLinkedLocation)
            assocPropsToRemove.Add(assocProp);

        foreach (IAssociatedProperty assocProp in assocPropsToRemove)
          oResult = oUse.AssociatedProperties.Remove(assocProp);
      }
      LoadSitesGrids();

      return oResult;
    }

    #endregion

    #region Filling Sites Information

    /// <summary>
    /// Picks one site in a fixed order (address, property, parcel, then asset), and the first with
    /// a key above 1 wins. For example, address key 1 and parcel key 42 fills from the parcel. With
    /// no key set, linked locations are cleared and owners refreshed.
    /// </summary>
    public Result FillLinkedLocation()
    {
      Result oResult = Result.Success;
      IUseApplication oUse = (IUseApplication)this.CompList.GetByID(
                                                      m_CDRUSE);

      if(oUse != null)
      {
        if (oUse.Address.AddressKey > 1)
        {
          oResult = FillLinkedLocation(ApplicationSiteOption.Address, oUse.Address.AddressKey);
          if (oResult.IsSuccess)
          {
            // After an address fill, the primary applicant is set only when it still has contact
            // key 1.
            IApplicant primaryApplicant = this.CompList.GetById<IApplicant>(m_COMPID_PRIMARYAPPLICANT);
            if (primaryApplicant != null && primaryApplicant.Contact.ContactKey == 1)
              oResult = SetPrimaryApplicant(); // Make sure Primary Applicant is set.
          }
        }
        else if (oUse.Property.PropertyKey > 1)
          oResult = FillLinkedLocation(ApplicationSiteOption.Property, oUse.Property.PropertyKey);
        else if (oUse.Parcel.ParcelKey > 1)
          oResult = FillLinkedLocation(ApplicationSiteOption.Parcel, oUse.Parcel.ParcelKey);
        else if (oUse.Asset.AssetKey > 1)
          oResult = FillLinkedLocation(ApplicationSiteOption.Asset, oUse.Asset.AssetKey);
        else
        {
          oResult = ClearLinkedLocation();
          if (oResult.IsSuccess)
            oResult = RefreshPropertyOwners();
        }
      }
      return oResult;
    }

    /// <summary>
    /// Stores key on the matching site of the use application when it is above 1. Whatever the key,
    /// it then clears linked locations, refills them from the application, refreshes owners and
    /// reloads the grids. The grid reload is added to the result even after an earlier failure.
    /// </summary>
    public Result FillLinkedLocation(ApplicationSiteOption type, int key)
    {
      Result oResult = Result.Success;
      IUseApplication oUse = (IUseApplication)this.CompList.GetByID(
                                                      m_CDRUSE);

      if (oUse != null)
      {
        // Can be less than 1 when we are clearing
        if (key > 1)
        {
          switch (type)
          {
            case ApplicationSiteOption.Address:
              oUse.Address.AddressKey = key;
              break;
            case ApplicationSiteOption.Parcel:
              oUse.Parcel.ParcelKey = key;
              break;
            case ApplicationSiteOption.Property:
              oUse.Property.PropertyKey = key;
              break;
            case ApplicationSiteOption.Asset:
              oUse.Asset.AssetKey = key;
              break;
          }
        }
          oResult = ClearLinkedLocation();

          if (oResult.IsSuccess)
            oResult = oUse.FillLinkedProperties();

          if (oResult.IsSuccess)
            oResult = RefreshPropertyOwners();

          oResult += LoadSitesGrids();
      }
      return oResult;
    }

    /// <summary>
    /// Sites are only refilled when the child applets validated without Verbose severity and the
    /// primary site is "asset".
    /// </summary>
    public Result OnAssetIDChanged()
    {
      Result result = Result.Success;
      result = ValidateChildApplets();

      if (result.IsSuccess && result.Severity != ResultSeverity.Verbose && this.PrimarySite == "asset")
      {
        result = FillLinkedLocation();
        if (result.IsSuccess)
          result = LoadSitesGrids();
      }

      return result;
    }

    /// <summary>
    /// Expects the popup's GridState as the first argument. Anything else leaves the site unchanged
    /// and returns Success.
    /// </summary>
    public Result OnAssetPopupClosed(params object[] val)
    {
      Result result = Result.Success;

      if (val.Length > 0 && val[0] is GridState)
      {
        result = FillLinkedLocation(ApplicationSiteOption.Asset, Converter.CastToInt(((GridState) val[0]).SelectedKey));
        
        if (result.IsSuccess)
          result = LoadSitesGrids();

      }

      return result;
    }

    public Result OnAddressPopupClosed(int key)
    {
      Result result = Result.Success;

      // The applicant tab is flagged not loaded before the address is applied.
      TabPageState tabState = (TabPageState) GetStateValue("TabPageState");

      if (tabState != null)
        tabState.ApplicantIsLoaded = false;

      result = FillLinkedLocation(ApplicationSiteOption.Address, key);

      if (result.IsSuccess)
        result = LoadSitesGrids();

      return result;
    }

    public Result OnParcelPopup()
    {
      Result result = Result.Success;
      // ParcelIDPopupClosed is passed as the callback, so the parcel chosen in the search popup
      // comes back through it.
      result = CallChildApplet("Welririx.CDR.ParcelSearchPopupApplet", ParcelIDPopupClosed, true);

      return result;
    }
    public Result ParcelIDPopupClosed(params object[] val)
    {
      Result result         = Result.Success;
      IUseApplication useApp    = (IUseApplication)this.CompList.GetByID(m_CDRUSE);
      // The parcel key is reset to 1, the not-set value, before the popup result is read. A "null"
      // result or a selected key of 1 or below therefore leaves no parcel.
      useApp.Parcel.ParcelKey = 1;
      if (val != null && val.Length > 0 && val[0].ToString() != "null")
      {
        int grdParcelKey = (int)((GridState)val[0]).SelectedKey;

        if (grdParcelKey > 1)
        {
          useApp.Parcel.ParcelKey = grdParcelKey;
          result = useApp.Parcel.LoadByKey();
          // The linked locations are filled only when the parcel loads and data is found.
          if (result.IsSuccess && !result.IsNoDataFound)
          {
            result = FillLinkedLocation(ApplicationSiteOption.Parcel, grdParcelKey);
            if (result.IsSuccess)
              result = LoadSitesGrids();
          }
        }
      }
    return result;

    }
    #endregion

    #region Viewers

    /// <summary>
    /// obj[0] is the associated property key. The first matching entry decides which viewer opens,
    /// and no match returns Success.
    /// </summary>
    public Result OnLocationInfoViewer(params object[] obj)
    {
      Result oResult               = Result.Success;
      if(obj != null && obj.Length >= 1)
      {
        int assocPropKey           = (int)obj[0];
        IUseApplication oUse       = (IUseApplication)this.CompList.GetByID("UseApplication");
        if(oUse != null)
        {
          foreach(IAssociatedProperty item in oUse.AssociatedProperties)
          {
            if(item.AssociatedPropertyKey == assocPropKey)
            {
              switch(item.Type)
              {
                case ApplicationSiteOption.Address:
                  oResult = CallChildApplet("Welririx.Property.AddressViewerApplet", null, item.Address.AddressKey, true);
                  break;
                case ApplicationSiteOption.Parcel:
                  oResult                = CallChildApplet("Welririx.Property.ParcelViewerApplet", null, item.Parcel.ParcelKey, true);
                  break;
                case ApplicationSiteOption.Property:
                  oResult          = CallChildApplet("Welririx.Property.PropertyViewerApplet", null, item.Property.PropertyKey, true);
                  break;
                case ApplicationSiteOption.Asset:
                  // An asset with no positive linear range opens the asset viewer. For example,
                  // from 0 and to 250 feet opens the roadway viewer with that range.
                  if (item.LinearFromFeet <= 0 && item.LinearToFeet <= 0)
                    oResult = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, item.Asset.AssetKey, true);
                  else
                    oResult = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null,
                                              item.Asset.AssetKey, item.LinearFromFeet, item.LinearToFeet, true, true);
                  break;
              }
              break;
            }
          }
        }
      }
      return oResult;
    }
    #endregion

    #region Others

    public void OnAddressEditCancel()
    {
      OnHomeClick();
    }

    #endregion

    /// <summary>
    /// Exceptions from opening the window are shown in an error box. The method then returns
    /// Success, because oResult was never reassigned.
    /// </summary>
    public Result OpenStartInstructions()
		{
			Result oResult = Result.Success;
			try
			{
        oResult = this.OpenWindow(this.PagePath + "/UseStdOperatingProcedures.aspx", 600, 436);
        if (oResult.IsSuccess)
          AddCurrentPage("UseStdOperatingProcedures.aspx");
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex );
			}
			return oResult;
		}

    #region Private methods
    
    /// <summary>
    /// Set the Active Tab page
    /// </summary>
    /// <param name="oUse">UseApplication</param>
    private Result SetActiveTab(IUseApplication oUse)
    {
      // Acts only when the current tab is the details tab. Without an application type, or with
      // one that has no start details, it moves to the template's initial tab. Always returns
      // Success.
      Result oResult   = Result.Success;

      string currentTab = (string)GetStateValue(UseApplet.m_CurrentTab);
      switch (currentTab)
      {                
        case "tpgApplDetails":
          if (oUse.ApplicationType.ApplicationType.Length > 0)
          {
            //We need to get a server round trip if there are details to show.
            if ( !HasStartDetails(oUse) )
              SetInitialTab(oUse);
          }
          else
            SetInitialTab(oUse);
          break;
      }
      return oResult;
    }
    private void SetInitialTab(IUseApplication oUse)
    {
      // The template's StartTab picks the tab and records it as current. A Details start with no
      // start details changes nothing, and any unlisted value falls through to Sites.
      ITemplateSetup setup = (ITemplateSetup)this.CompList.GetByID(UseApplet.m_TEMPLATESETUP);
      switch(setup.StartTab)
      {
        case CDRStartTab.Applicants:
          SetCurrentTab(this.GetDecoratedName("tpApplInfo"), "tpgApplApplicants");
          SaveStateValue(UseApplet.m_CurrentTab, "tpgApplApplicants");
        break;
        case CDRStartTab.JobDescription:
          SetCurrentTab(this.GetDecoratedName("tpApplInfo"), "tpgApplJobDescription");
          SaveStateValue(UseApplet.m_CurrentTab, "tpgApplJobDescription");
          break;
        case CDRStartTab.Details:
          if (HasStartDetails(oUse))
          {
            SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgApplDetails");
            SaveStateValue(m_CurrentTab, "tpgApplDetails");
          }
          break;
        default:
        case CDRStartTab.Sites:
          SetCurrentTab(this.GetDecoratedName("tpApplInfo"), "tpgApplSites");
          SaveStateValue(UseApplet.m_CurrentTab, "tpgApplSites");
        break;
      }
    }

    #endregion

    /// <summary>
    /// Check the Given Application type with the new app
    /// type code. If both are same do nothing about it.
    /// Else change the combo box to the new value and set 
    /// the tab details.
    /// </summary>
    /// <param name="oUse">the use application</param>
    public Result APTypeChanged(IUseApplication oUse)
    {
      Result oResult = Result.Success;
      // LastAPType holds the type seen last, so the work below runs only when the type actually
      // differs. A missing edit box is logged and skips all of it.
      string oldAppType = GetStateValue<string>("LastAPType");
      if(oldAppType == oUse.ApplicationType.ApplicationType)
      {
        //there is no change in application type. nothing to do
        return oResult;
      }
      SaveStateValue("LastAPType", oUse.ApplicationType.ApplicationType);
      string ctrlID = this.GetDecoratedName("APTypeEditBox");
      if( ctrlID == null )
      {
        ServerApplication.LogEntry(ResultSeverity.Fatal, "APTypeEditBox does not exist in ControlValues collection");
      }
      else
      {
        this.SetControlValue(ctrlID, oUse.ApplicationType.ApplicationType);
        bool hasDetails = false;
        bool hasSOPText = false;
        oResult += this.ValidateChildApplets();

        // do this logic here in case we will not fire the server event.
        SaveStateValue(DATAMINERFLAG, false);

        //clear details and std procedures
        oUse.ApplicationDetails.Clear();
        // Details and SOP text are only checked for type keys above 1. Otherwise both stay false,
        // which disables the start-info button and hides the Details tab.
        if(oUse.ApplicationType.ApplicationTypeKey> 1)
        {
          hasDetails = HasStartDetails(oUse);
          string sop = oUse.ApplicationType.StandardOperatingProcedure;
          if (sop != null && sop.Trim() != "")
            hasSOPText = true;
        }
        oResult += Page.AddCommand(new CmdSetInternalButtonDisabled("btnStartInfo", !hasSOPText));
        object[] arguments = new object[]{"tpgApplJobDescription"};
        // The job description rule runs on every type change. The details rule runs, after details
        // are added, only when the type has start details.
        oResult = VisualApplet.CallEventProc(VContext, "Rule_swpJobDescription", null, arguments);
        if(hasDetails)
        {
          oResult = oUse.AddStartApplicationDetails();
          arguments[0] = "tpgApplDetails";
          oResult += VisualApplet.CallEventProc(this.VContext, "Rule_swpDetails", null, arguments);
        }
        oResult += Page.AddCommand(new CmdShowTab(GetDecoratedName("tpApplInfo"), "Details", hasDetails));

        SetActiveTab(oUse);

      //reset all the tab states since the start details have changed
      TabPageState tabState = (TabPageState)GetStateValue("TabPageState");        
      // Tab pages are reset and the tab constraints reapplied because the start details changed.
      if(tabState != null)
      {
        tabState.ResetTabPages();
      }
      ApplyConstraintOnJobDecsriptionTab();
      ApplyConstraintOnApplicantTab(true);
      ApplyConstraintOnSiteTab();
      }
      return oResult;
    }

    public Result OnApplicationTypeChange()
    {
      Result oResult = Result.Success;
      this.ValidationType = "TypeChange";
      // When the type box fails validation, its lone validation message is made field-level
      // instead of running the type change.
      if (!this.ValidatePageControls())
      {
        oResult = this.SetSingleControlValidationMessage(GetDecoratedName("APTypeEditBox"));
      }
      else
      {
        IUseApplication oUse = (IUseApplication)this.CompList.GetByID(m_CDRUSE);
        if (oUse != null)
          oResult = this.APTypeChanged(oUse);
      }
      
      return oResult;
    }

    private Result SetSingleControlValidationMessage(string controlID)
    {
      Result oResult = Result.Success;
      // Marks the message field-level only when exactly one validation message is queued and it
      // targets controlID; otherwise nothing changes. Always returns Success.
      IEnumerable<CmdSetValidationMsg> msgs = Page.Commands.Items.Cast<Command>().OfType<CmdSetValidationMsg>();
      if (msgs.Count() == 1)
      {
        CmdSetValidationMsg cmd = msgs.ToList()[0];
        if (cmd.ControlId == controlID)
          cmd.FieldLevel = true;
      }
      return oResult;
    }

    private bool IsPrimarySiteValid(IUseApplication oApp)
    {
      // Checks that the key of the site named by PrimarySite is above 1. With "parcel" and parcel
      // key 1 the result is false, and any other site string also gives false.
      bool siteIsSet = false;
      switch (this.PrimarySite)
      {
        case "address":
          if (oApp.Address.AddressKey > 1)
            siteIsSet = true;
          break;
        case "property":
          if (oApp.Property.PropertyKey > 1)
            siteIsSet = true;
          break;
        case "parcel":
          if (oApp.Parcel.ParcelKey > 1)
            siteIsSet = true;
          break;
        case "asset":
          if (oApp.Asset.AssetKey > 1)
            siteIsSet = true;
          break;
      }
      return siteIsSet;
    }

    /// <summary>
    /// New Site entries are cleared when the user switches between sites.
    /// </summary>
    public void OnSelectSiteRule()
    {
      Result result = Result.Success;
      // The dropdown value becomes the primary site and linked locations are cleared. The other
      // site kinds are then cleared, so only the chosen kind keeps its key.
      this.PrimarySite = (string)GetControlValue(GetDecoratedName("ddbSiteType"));
      IUseApplication useApp = (IUseApplication)this.CompList.GetByID(m_CDRUSE);

      if (useApp != null)
      {
        result = this.ClearLinkedLocation();
        switch (this.PrimarySite)
        {
          case "property":
            useApp.Address.Clear();
            useApp.Parcel.Clear();
            useApp.Asset.Clear();
            break;
          case "parcel":
            this.PrimarySite = "parcel";
            useApp.Address.Clear();
            useApp.Property.Clear();
            useApp.Asset.Clear();
            break;
          case "address":
            useApp.Asset.Clear();
            useApp.Parcel.Clear();
            useApp.Property.Clear();
            break;
          case "asset":
            useApp.Parcel.Clear();
            useApp.Address.Clear();
            useApp.Property.Clear();
            break;
        }
        // Building floor and room are kept only for the asset site.
        if (!string.Equals(this.PrimarySite, "asset"))
        {
          useApp.BuildingFloor.Clear();
          useApp.BuildingRoom.Clear();
        }

        VisualDelegate addressDelegate = this.FindChild("Welririx.Property.AddressFullApplet");
        if (addressDelegate != null)
          this.RemoveChild(addressDelegate.AppletID);
        // Asset-control applet IDs are gathered first, so ChildDelegates is not changed while it
        // is being enumerated.
        ArrayList assetDelegateIDs = new ArrayList();

        foreach (VisualDelegate assetDelegate in this.ChildDelegates)
          if (assetDelegate.AppletID.Contains("Welririx.AssetManagement.AssetControl"))
            assetDelegateIDs.Add(assetDelegate.AppletID);

        foreach (object assetDelegateID in assetDelegateIDs)
          RemoveChild((string) assetDelegateID);

        result += RefreshPropertyOwners();

        // The site tab is flagged not loaded before OnSelectSitesTab runs.
        TabPageState tabState = (TabPageState)GetStateValue("TabPageState");
        if (tabState != null)
          tabState.SiteIsLoaded = false;

        result += OnSelectSitesTab();
      }
      else
        this.OpenMessageBox("Unable to get Application Component from the CompList.");
    }

    #endregion
  }
}
