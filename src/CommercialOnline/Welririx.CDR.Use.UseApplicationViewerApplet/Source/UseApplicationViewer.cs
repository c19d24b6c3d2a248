/*
 * Sets what the current user may see and do in each area of a use application's detail panel
 * (inspections, conditions, professional licenses, fees, bonds and valuations), and looks up
 * milestone constraints. Each area method fetches the application from CompList by m_APPL, reads
 * its application type name and status code, and builds rights paths from both, so one right can
 * depend on the type and on the current status at once. The answers are pushed onto controls as
 * grid CanAdd, CanEdit, CanDelete and Visible flags, as handler names or enable flags on links,
 * and as ShowControl calls on wrappers named with an "_Outer" suffix. Several methods take a flag
 * where "I" marks the initial load, which changes live Grid controls, while any other value
 * changes the GridState kept for the grid. Results from ShowControl, page commands and loads are
 * folded into one Result with += and returned to the caller.
 */
namespace Welririx.CDR.Use
{
  using System;
  using System.Data;
  using System.Data.OracleClient;
  using System.Data.Common;
  using Welririx.Core;
  using Welririx.Core.Security;
  using Welririx.Core.Collections;
  using Welririx.Core.Business;
  using Welririx.UI.Web;
  using Welririx.UI.Web.Controls;
  using Welririx.Common;
  using Welririx.CDR;
  using Welririx.CDR.Addr;
  using Welririx.CDR.SDM;
  using System.Linq;

  public partial class UseApplicationViewerApplet : ApplicationViewerBaseApplet
  {


    #region Local Methods
    //////////////////////////////////////////////////////////////////////////////////////
    // SetAccessOnInspectionsArea
    /// <summary>Set the visibility for the grid, links and menu links in the
    /// Inspection Area of the detail panel
    /// </summary>
    private Result SetAccessOnInspectionsArea(string NextPrevOrInitialLoad)
    {
      // Nothing in this method adds to the result, so it returns Success whatever rights the user
      // turns out to have.
      Result m_Result = Result.Success;

      // The type name starts as an empty string, not null, and keeps that value when CompList has
      // no entry for m_APPL.
      string sApplType = "";
      // The application is fetched from CompList on every call, so the rights always follow the
      // record m_APPL points at right now.
      IUseApplication Appl = (IUseApplication)CompList.GetByID(m_APPL);
      if (Appl != null)
      {
        // The type object is cast to IApplicationTypeBase to read its ApplicationType name, which
        // becomes one segment of every type-specific rights path below.
        sApplType = ((IApplicationTypeBase)Appl.ApplicationType).ApplicationType;
      }

      // The block is skipped only when the type name read above is null.
      if (sApplType != null)
      {
        // Both checks must pass. The first walks the type tree down to Record Results, and the
        // second walks the status-code tree, ending in the application's current status code. So a
        // user granted the right for type T but not for status S gets no handler while the
        // application is in S.
        if (CurrentUser.HasAccess("CDR", "Use", "Application Types", sApplType, "Application", "View Application", "View Inspections", "View Inspections", "Record Results") &&
            CurrentUser.HasAccess("CDR", "Use", "Status Codes", "Application", "View Application", "View Inspections", "View Inspections", "Record Results", "Status", Appl.UseApplicationStatus.Code))
        {
          // Putting OnRecordInspectionResults in the InfoViewer attribute wires the Record
          // Inspection Results link to that handler.
          SetControlAttribute(GetDecoratedName("lbRecordInspectionResults"), "InfoViewer", "OnRecordInspectionResults");
        }
        else
        {
          // An empty InfoViewer value leaves the link with no handler, so clicking it starts
          // nothing.
          SetControlAttribute(GetDecoratedName("lbRecordInspectionResults"), "InfoViewer", "");
        }
        // One Grid variable is reused for both inspection grids, and each FindControl below
        // replaces it.
        Grid grid;
        //periodic inspection grid
        grid = (Grid)FindControl(GetDecoratedName("gInspections"));
        // FindControl gives null when the decorated name is not on the page, and in that case the
        // grid's rights are left untouched.
        if (grid != null)
        {
          // Each HaveAccRight call gets a type path and a status path. With type T and status S,
          // this pair ends in ".../Application Types/T/.../View Inspections/Add" and ".../Status
          // Codes/.../View Inspections/Add/Status/S".
          grid.CanAdd = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Inspections/View Inspections/Add",
                                                 "CDR/Use/Status Codes/Application/View Application/View Inspections/View Inspections/Add/Status/" + Appl.UseApplicationStatus.Code);
          // Visibility is set on the grid itself here. Other areas call ShowControl on an "_Outer"
          // wrapper instead.
          grid.Visible = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Inspections/View Inspections/View Inspections",
                                                  "CDR/Use/Status Codes/Application/View Application/View Inspections/View Inspections/View/Status/" + Appl.UseApplicationStatus.Code);
        }

        // The periodic schedules grid gets add, edit, delete and view rights, each from its own
        // pair of paths under View Periodic Inspection Schedules.
        grid = (Grid)FindControl(GetDecoratedName("gInspectionSchedules"));
        if (grid != null)
        {
          grid.CanAdd = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Inspections/View Periodic Inspection Schedules/Add",
                                                 "CDR/Use/Status Codes/Application/View Application/View Inspections/View Periodic Inspection Schedules/Add/Status/" + Appl.UseApplicationStatus.Code);
          grid.CanEdit = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Inspections/View Periodic Inspection Schedules/Update",
                                                 "CDR/Use/Status Codes/Application/View Application/View Inspections/View Periodic Inspection Schedules/Update/Status/" + Appl.UseApplicationStatus.Code);
          grid.CanDelete = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Inspections/View Periodic Inspection Schedules/Delete",
                                                 "CDR/Use/Status Codes/Application/View Application/View Inspections/View Periodic Inspection Schedules/Delete/Status/" + Appl.UseApplicationStatus.Code);
          // The view right's type path repeats the node name as its leaf. Its status path ends in
          // "View/Status/" followed by the status code.
          grid.Visible = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Inspections/View Periodic Inspection Schedules/View Periodic Inspection Schedules",
                                                  "CDR/Use/Status Codes/Application/View Application/View Inspections/View Periodic Inspection Schedules/View/Status/" + Appl.UseApplicationStatus.Code);
        }

      }
      return m_Result;
    }

    //////////////////////////////////////////////////////////////////////////////////////
    // SetAccessOnConditionsArea
    /// <summary>Set the visibility for the grid, links and menu links in the
    /// Condition Area of the detail panel
    /// </summary>
    private Result SetAccessOnConditionsArea(string NextPrevOrInitialLoad)
    {
      Result m_Result = Result.Success;

      string sApplType = "";
      IUseApplication Appl = (IUseApplication)CompList.GetByID(m_APPL);
      if (Appl != null)
        sApplType = ((IApplicationTypeBase)Appl.ApplicationType).ApplicationType;

      if (sApplType != null)
      {
        // Only the initial load ("I") touches the conditions grid. For any other value the method
        // returns Success without changing anything.
        if (NextPrevOrInitialLoad == "I")
        {
          //conditions grid
          Label oLabel = (Label)FindControl(GetDecoratedName("lbApprove"));
          // The approve label is fetched before the grid because whether its menu is wired depends
          // on the edit right computed for this grid.
          Grid grid = (Grid)FindControl(GetDecoratedName("gConditions"));
          if (grid != null)
          {
            grid.CanAdd = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Conditions/Add",
                                                   "CDR/Use/Status Codes/Application/View Application/View Conditions/Add/Status/" + Appl.UseApplicationStatus.Code);
            grid.CanEdit = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Conditions/Update",
                                                   "CDR/Use/Status Codes/Application/View Application/View Conditions/Update/Status/" + Appl.UseApplicationStatus.Code);
            //Set the menu item to null if the user does not have the authority to alter the fields on the screen.                                       
            if (oLabel != null)
            {
              // CanEdit is read back right after it is assigned above. This test must stay below
              // that assignment, or it would use the grid's previous value.
              if (!grid.CanEdit)
              {
                SetControlAttribute(GetDecoratedName("lbApprove"), "InfoViewer", ""); //clear the menu
              }
              else
              {
                // Users who may update conditions get OnMultiCondApprv as the approve handler.
                // Approving therefore needs the same right as editing a condition row.
                SetControlAttribute(GetDecoratedName("lbApprove"), "InfoViewer", "OnMultiCondApprv");
              }
            }

            grid.CanDelete = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Conditions/Delete",
                                                   "CDR/Use/Status Codes/Application/View Application/View Conditions/Delete/Status/" + Appl.UseApplicationStatus.Code);
            // The view right shows or hides the "_Outer" wrapper rather than the grid, and
            // ShowControl's result is added into m_Result, so a failure there reaches the caller.
            m_Result += ShowControl(GetDecoratedName("gConditions") + "_Outer",
                                        CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Conditions/View Conditions",
                                                   "CDR/Use/Status Codes/Application/View Application/View Conditions/View/Status/" + Appl.UseApplicationStatus.Code));
          }
        }
      }

      return m_Result;
    }

    //////////////////////////////////////////////////////////////////////////////////////
    // SetAccessOnProfLicenseArea
    /// <summary>Set the visibility for the grid, links and menu links in the
    /// Professional License Area of the detail panel
    /// </summary>
    private Result SetAccessOnProfLicenseArea(string NextPrevOrInitialLoad)
    {
      Result m_Result = Result.Success;

      string sApplType = "";
      IUseApplication Appl = (IUseApplication)CompList.GetByID(m_APPL);
      if (Appl != null)
        sApplType = ((IApplicationTypeBase)Appl.ApplicationType).ApplicationType;

      if (sApplType != null)
      {
        // On initial load the live Grid control is changed. On any other value the stored
        // GridState for the grid gets the same three flags instead.
        if (NextPrevOrInitialLoad == "I")
        {
          //required licenses grid
          Grid grid = (Grid)FindControl(GetDecoratedName("gRequiredLicenses"));
          // When the grid is not on the page, its flags and its wrapper's visibility are both left
          // unchanged.
          if (grid != null)
          {
            grid.CanAdd = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Professional Licenses/View Required Licenses/Add",
                                                   "CDR/Use/Status Codes/Application/View Application/View Professional Licenses/View Required Licenses/Add/Status/" + Appl.UseApplicationStatus.Code);
            grid.CanEdit = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Professional Licenses/View Required Licenses/Update",
                                                   "CDR/Use/Status Codes/Application/View Application/View Professional Licenses/View Required Licenses/Update/Status/" + Appl.UseApplicationStatus.Code);
            grid.CanDelete = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Professional Licenses/View Required Licenses/Delete",
                                                   "CDR/Use/Status Codes/Application/View Application/View Professional Licenses/View Required Licenses/Delete/Status/" + Appl.UseApplicationStatus.Code);
            m_Result += ShowControl(GetDecoratedName("gRequiredLicenses") + "_Outer",
                                        CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Professional Licenses/View Required Licenses/View Required Licenses",
                                                   "CDR/Use/Status Codes/Application/View Application/View Professional Licenses/View Required Licenses/View/Status/" + Appl.UseApplicationStatus.Code));
          }
        }
        else
        {
          //required licenses grid
          GridState state = (GridState)GetControlValueContaining("gRequiredLicenses");
          // When no stored state is found for the grid, nothing is set for it on this load.
          if (state != null)
          {
            state.CanAdd = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Professional Licenses/View Required Licenses/Add",
                                                   "CDR/Use/Status Codes/Application/View Application/View Professional Licenses/View Required Licenses/Add/Status/" + Appl.UseApplicationStatus.Code);
            state.CanEdit = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Professional Licenses/View Required Licenses/Update",
                                                   "CDR/Use/Status Codes/Application/View Application/View Professional Licenses/View Required Licenses/Update/Status/" + Appl.UseApplicationStatus.Code);
            state.CanDelete = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Professional Licenses/View Required Licenses/Delete",
                                                   "CDR/Use/Status Codes/Application/View Application/View Professional Licenses/View Required Licenses/Delete/Status/" + Appl.UseApplicationStatus.Code);
            m_Result += ShowControl(GetDecoratedName("gRequiredLicenses") + "_Outer",
                                        CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Professional Licenses/View Required Licenses/View Required Licenses",
                                                   "CDR/Use/Status Codes/Application/View Application/View Professional Licenses/View Required Licenses/View/Status/" + Appl.UseApplicationStatus.Code));
          }
        }

        // The contractor licenses grid only has its view right applied, under View Associated
        // Licenses. No add, edit or delete flags are set for it on either path.
        if (NextPrevOrInitialLoad == "I")
        {
          //contractor licenses grid
          Grid grid = (Grid)FindControl(GetDecoratedName("gContractorLicenses"));
          if (grid != null)
          {
            m_Result += ShowControl(GetDecoratedName("gContractorLicenses") + "_Outer",
                                        CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Professional Licenses/View Associated Licenses/View Associated Licenses",
                                                   "CDR/Use/Status Codes/Application/View Application/View Professional Licenses/View Associated Licenses/View/Status/" + Appl.UseApplicationStatus.Code));
          }
        }
        else
        {
          //contractor licenses grid
          GridState state = (GridState)GetControlValueContaining("gContractorLicenses");
          // On this path the GridState is only checked for null. The wrapper is shown or hidden
          // through ShowControl, just as on initial load.
          if (state != null)
          {
            m_Result += ShowControl(GetDecoratedName("gContractorLicenses") + "_Outer",
                                        CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Professional Licenses/View Associated Licenses/View Associated Licenses",
                                                   "CDR/Use/Status Codes/Application/View Application/View Professional Licenses/View Associated Licenses/View/Status/" + Appl.UseApplicationStatus.Code));
          }
        }
      }

      return m_Result;
    }

    //////////////////////////////////////////////////////////////////////////////////////
    // SetAccessOnFeesArea
    /// <summary>Set the visibility for the grid, links and menu links in the
    /// Fees Area of the detail panel
    /// </summary>
    protected override Result SetAccessOnFeesArea()
    {
      Result m_Result = Result.Success;

      // As in the other areas, the empty default means the checks below run unless the type
      // reports a null name.
      string sApplType = "";
      // bAccess is reused for each fee link in turn, and each assignment replaces the last one
      // before it is applied.
      bool bAccess;
      IUseApplication Appl = (IUseApplication)CompList.GetByID(m_APPL);
      if (Appl != null)
        sApplType = ((IApplicationTypeBase)Appl.ApplicationType).ApplicationType;

      if (sApplType != null)
      {
        //PAY FEES Link
        bAccess = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Fees/Pay Fees",
                                           "CDR/Use/Status Codes/Application/View Application/View Fees/Pay Fees/Status/" + Appl.UseApplicationStatus.Code);
        // The link stays on the page. bAccess is passed to SetControlAttribute together with the
        // InfoViewerEnabled and InfoViewerEnable names.
        SetControlAttribute(GetDecoratedName("labelActFeesPayFeesLink"), "InfoViewerEnabled", "InfoViewerEnable", bAccess);

        //REFUND FEES Link
        bAccess = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Fees/Refund Fees",
                                           "CDR/Use/Status Codes/Application/View Application/View Fees/Refund Fees/Status/" + Appl.UseApplicationStatus.Code);
        SetControlAttribute(GetDecoratedName("labelActFeesRefundFeeLink"), "InfoViewerEnabled", "InfoViewerEnable", bAccess);

        //ADD TOTAL FEES Link and ADJUST TOTAL FEES Link
        Welririx.UI.Web.Controls.Grid grid;
        // The all-fees grid is looked up by its plain name, while the other grids in this method
        // use GetDecoratedName.
        grid = (Welririx.UI.Web.Controls.Grid)FindControl("gAllFees");
        if (grid != null)
        {
          // The fee grid uses HasAccess with separate segments joined by &&, so both the type and
          // the status checks must pass. The type check ends in "Add" and the status check ends in
          // "Add Fees".
          grid.CanAdd = CurrentUser.HasAccess("CDR", "Use", "Application Types", sApplType, "Application", "View Application", "View Fees", "Add") &&
                        CurrentUser.HasAccess("CDR", "Use", "Status Codes", "Application", "View Application", "View Fees", "Add Fees", "Status", Appl.UseApplicationStatus.Code);
          // Adjusting existing fees maps to the grid's edit flag, and it also needs both the type
          // and the status checks to pass.
          grid.CanEdit = CurrentUser.HasAccess("CDR", "Use", "Application Types", sApplType, "Application", "View Application", "View Fees", "Adjust Fees") &&
                         CurrentUser.HasAccess("CDR", "Use", "Status Codes", "Application", "View Application", "View Fees", "Adjust Fees", "Status", Appl.UseApplicationStatus.Code);
        }

        //WAIVE FEE Link
        bAccess = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Fees/Waive Fees",
                                           "CDR/Use/Status Codes/Application/View Application/View Fees/Waive Fees/Status/" + Appl.UseApplicationStatus.Code);
        // Waive, recalculate, refund, transfer, clear, reverse and void links below each follow
        // the same pattern: one HaveAccRight pair under View Fees, then the flag applied to the
        // decorated label.
        SetControlAttribute(GetDecoratedName("labelMaintWaiveFeeLink"), "InfoViewerEnabled", "InfoViewerEnable", bAccess);

        //RECALCULATE FEES Link
        bAccess = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Fees/Recalculate Fees",
                                           "CDR/Use/Status Codes/Application/View Application/View Fees/Recalculate Fees/Status/" + Appl.UseApplicationStatus.Code);
        SetControlAttribute(GetDecoratedName("labelMaintRecalcFeeLink"), "InfoViewerEnabled", "InfoViewerEnable", bAccess);

        //REFUND OVERPAYMENT Link
        bAccess = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Fees/Refund Overpayment",
                                           "CDR/Use/Status Codes/Application/View Application/View Fees/Refund Overpayment/Status/" + Appl.UseApplicationStatus.Code);
        SetControlAttribute(GetDecoratedName("labelActFeesRefundOverpaymentLink"), "InfoViewerEnabled", "InfoViewerEnable", bAccess);

        //TRANSFER OVERPAYMENT Link
        bAccess = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Fees/Transfer Overpayment",
                                           "CDR/Use/Status Codes/Application/View Application/View Fees/Transfer Overpayment/Status/" + Appl.UseApplicationStatus.Code);
        SetControlAttribute(GetDecoratedName("labelActFeesTransferOverpaymentLink"), "InfoViewerEnabled", "InfoViewerEnable", bAccess);

        //REFUND DEPOSITS Link
        bAccess = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Fees/Refund Deposits",
                                           "CDR/Use/Status Codes/Application/View Application/View Fees/Refund Deposits/Status/" + Appl.UseApplicationStatus.Code);
        SetControlAttribute(GetDecoratedName("labelActFeesRefundDepositsLink"), "InfoViewerEnabled", "InfoViewerEnable", bAccess);

        //CLEAR DEPOSITS Link
        bAccess = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Fees/Clear Deposits",
                                           "CDR/Use/Status Codes/Application/View Application/View Fees/Clear Deposits/Status/" + Appl.UseApplicationStatus.Code);
        SetControlAttribute(GetDecoratedName("labelActFeesClearDepositsLink"), "InfoViewerEnabled", "InfoViewerEnable", bAccess);

        //REVERSE LAST PAYMENT Link
        bAccess = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Fees/Reverse Payment",
                                           "CDR/Use/Status Codes/Application/View Application/View Fees/Reverse Payment/Status/" + Appl.UseApplicationStatus.Code);
        SetControlAttribute(GetDecoratedName("labelReverseLastPaymentLink"), "InfoViewerEnabled", "InfoViewerEnable", bAccess);

        //VOID LAST PAYMENT Link
        bAccess = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Fees/Void Payment",
                                           "CDR/Use/Status Codes/Application/View Application/View Fees/Void Payment/Status/" + Appl.UseApplicationStatus.Code);
        SetControlAttribute(GetDecoratedName("labelVoidLastPaymentLink"), "InfoViewerEnabled", "InfoViewerEnable", bAccess);

        //Confirm Payment Link
        if (m_Result.IsSuccess)
        {
          ITemplateSetup oTemplateSetup = null;
          // A template setup component is created through ServerApplication for the current user.
          // If creation gives null, the confirm link's visibility is left as it is.
          oTemplateSetup = (ITemplateSetup)ServerApplication.NewComponent("Welririx.CDR.TemplateSetup", null, CurrentUser);
          if (oTemplateSetup != null)
          {
            // The key is the CDR Use product family, so the automatic confirmation setting read
            // here is the one for this product.
            oTemplateSetup.PrimaryKey = CDRProductFamily.CDRUse;
            // The load's Result is added into m_Result, so a failed load is reported to the caller
            // even though the method goes on.
            m_Result += oTemplateSetup.LoadByKey();
            // The link is not hidden when the load fails or finds no row.
            if (m_Result.IsSuccess && !m_Result.IsNoDataFound)
            {
              if (oTemplateSetup.IsAutomaticConfirmationOn)
              {
                // With automatic confirmation on, a page command sets the confirm link's Visible
                // attribute to false. The rights check below still runs and sets the link's enable
                // flag separately.
                m_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("labelConfirmPaymentLink"),
                       "Visible", false));
              }
            }
          }
        }

        //CONFIRM PAYMENT Link
        bAccess = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Fees/Confirm Payments",
                                           "CDR/Use/Status Codes/Application/View Application/View Fees/Confirm Payments/Status/" + Appl.UseApplicationStatus.Code);
        SetControlAttribute(GetDecoratedName("labelConfirmPaymentLink"), "InfoViewerEnabled", "InfoViewerEnable", bAccess);

        // bAccessToGrid is reset to false before each grid, so one grid's access never carries
        // over to the next.
        bool bAccessToGrid = false;
        //FEE TRANSACTIONS
        grid = (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("gFeeTransactions"));
        if (grid != null)
        {
          // The checks are nested: first the type check, whose path ends in View Fee Transactions
          // twice, then the status check. The grid is shown only when both pass, and it is hidden
          // otherwise.
          if (CurrentUser.HasAccess("CDR", "Use", "Application Types", sApplType, "Application", "View Application", "View Fees", "View Fee Transactions", "View Fee Transactions"))
          {
            if (CurrentUser.HasAccess("CDR", "Use", "Status Codes", "Application", "View Application", "View Fees", "View Fee Transactions", "Status", Appl.UseApplicationStatus.Code))
            {
              bAccessToGrid = true;
            }
          }
          grid.Visible = bAccessToGrid;
        }

        //FEE DEPOSITS
        bAccessToGrid = false;
        // The deposits grid uses the same nested type and status checks, under View Fee Deposits.
        grid = (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("gDepositAccts"));
        if (grid != null)
        {
          if (CurrentUser.HasAccess("CDR", "Use", "Application Types", sApplType, "Application", "View Application", "View Fees", "View Fee Deposits", "View Fee Deposits"))
          {
            if (CurrentUser.HasAccess("CDR", "Use", "Status Codes", "Application", "View Application", "View Fees", "View Fee Deposits", "Status", Appl.UseApplicationStatus.Code))
            {
              bAccessToGrid = true;
            }
          }
          grid.Visible = bAccessToGrid;
        }

        //FEE PAYMENTS
        bAccessToGrid = false;
        // The payments grid uses the same nested checks under View Fee Payments.
        grid = (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("gFeePayments"));
        if (grid != null)
        {
          if (CurrentUser.HasAccess("CDR", "Use", "Application Types", sApplType, "Application", "View Application", "View Fees", "View Fee Payments", "View Fee Payments"))
          {
            if (CurrentUser.HasAccess("CDR", "Use", "Status Codes", "Application", "View Application", "View Fees", "View Fee Payments", "Status", Appl.UseApplicationStatus.Code))
            {
              bAccessToGrid = true;
            }
          }
          grid.Visible = bAccessToGrid;
        }
        
      }
      // Apart from the template load and the confirm link command, nothing in this method adds to
      // the result.
      return m_Result;
    }

    //////////////////////////////////////////////////////////////////////////////////////
    // SetAccessOnBondsArea
    /// <summary>Set the visibility for the grid, links and menu links in the
    /// Bonds Area of the detail panel
    /// </summary>
    private Result SetAccessOnBondsArea(string NextPrevOrInitialLoad)
    {
      Result m_Result = Result.Success;

      string sApplType = "";
      IUseApplication Appl = (IUseApplication)CompList.GetByID(m_APPL);
      if (Appl != null)
        sApplType = ((IApplicationTypeBase)Appl.ApplicationType).ApplicationType;

      if (sApplType != null)
      {
        // Bonds follow the same split as licenses: the live Grid on initial load ("I"), and the
        // stored GridState otherwise.
        if (NextPrevOrInitialLoad == "I")
        {
          //bonds grid
          Grid grid = (Grid)FindControl(GetDecoratedName("grBonds"));
          if (grid != null)
          {
            // The bonds grid gets add and delete flags but no edit flag, plus the view right on
            // its "_Outer" wrapper.
            grid.CanAdd = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Bonds/Add",
                                                   "CDR/Use/Status Codes/Application/View Application/View Bonds/Add/Status/" + Appl.UseApplicationStatus.Code);
            grid.CanDelete = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Bonds/Delete",
                                                   "CDR/Use/Status Codes/Application/View Application/View Bonds/Delete/Status/" + Appl.UseApplicationStatus.Code);
            m_Result += ShowControl(GetDecoratedName("grBonds") + "_Outer",
                                        CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Bonds/View Bonds",
                                                   "CDR/Use/Status Codes/Application/View Application/View Bonds/View/Status/" + Appl.UseApplicationStatus.Code));
          }
        }
        else
        {
          //bonds grid
          GridState state = (GridState)GetControlValueContaining("grBonds");
          // When no stored state is found for the bonds grid, its flags and wrapper are left
          // unchanged for this load.
          if (state != null)
          {
            state.CanAdd = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Bonds/Add",
                                                   "CDR/Use/Status Codes/Application/View Application/View Bonds/Add/Status/" + Appl.UseApplicationStatus.Code);
            state.CanDelete = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Bonds/Delete",
                                                   "CDR/Use/Status Codes/Application/View Application/View Bonds/Delete/Status/" + Appl.UseApplicationStatus.Code);
            m_Result += ShowControl(GetDecoratedName("grBonds") + "_Outer",
                                        CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Bonds/View Bonds",
                                                   "CDR/Use/Status Codes/Application/View Application/View Bonds/View/Status/" + Appl.UseApplicationStatus.Code));
          }
        }

      }

      return m_Result;
    }

    /// <summary>
    /// Sets add, delete, edit and view rights on the valuations grid through FindControl.
    /// NextPrevOrInitialLoad does not change which path is taken.
    /// </summary>
    private Result SetAccessOnValuationsArea(string NextPrevOrInitialLoad)
    {
      Result m_Result = Result.Success;

      string sApplType = "";
      IUseApplication Appl = (IUseApplication)CompList.GetByID(m_APPL);
      if (Appl != null)
        sApplType = ((IApplicationTypeBase)Appl.ApplicationType).ApplicationType;
      if (sApplType != null)
      {
        Grid grid = (Grid)FindControl(GetDecoratedName("GDUseValuation0"));
        if (grid != null)
        {
          grid.CanAdd = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Valuations/Add",
                                                   "CDR/Use/Status Codes/Application/View Application/View Valuations/Add/Status/" + Appl.UseApplicationStatus.Code);
          grid.CanDelete = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Valuations/Delete",
                                                 "CDR/Use/Status Codes/Application/View Application/View Valuations/Delete/Status/" + Appl.UseApplicationStatus.Code);
          grid.CanEdit = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Valuations/Update",
                                                 "CDR/Use/Status Codes/Application/View Application/View Valuations/Update/Status/" + Appl.UseApplicationStatus.Code);
          // The view right again goes to the "_Outer" wrapper via ShowControl, and its result is
          // added into m_Result.
          m_Result += ShowControl(GetDecoratedName("GDUseValuation0") + "_Outer",
                                      CurrentUser.HaveAccRight("CDR/Use/Application Types/" + sApplType + "/Application/View Application/View Valuations/View Valuations",
                                                 "CDR/Use/Status Codes/Application/View Application/View Valuations/View/Status/" + Appl.UseApplicationStatus.Code));
        }
      }
      return m_Result;
    }
    
    //////////////////////////////////////////////////////////////////////////////////////
    // GetConstraint
    private CDRConstraintsEnum GetConstraint(int milestoneKey, CDRConstraintControlEnum control)
    {
        // Returns the setting of a milestone's constraint for one control. Allow is returned when
        // the milestone has no constraint for that control.
        CDRConstraintsEnum result = CDRConstraintsEnum.Allow;

        // The milestone's constraint collection is cast item by item to IConstraint, and the first
        // one whose ConstraintControlType equals control is taken, so any later duplicate for the
        // same control is ignored.
        IConstraint constraint = base.GetConstraints<IConstraintCollection>(milestoneKey).Cast<IConstraint>().FirstOrDefault(x => x.ConstraintControlType == control);
        if (constraint != null)
        {
            // The matched constraint's Setting is returned as it is, overriding the Allow default.
            result = constraint.Setting;
        }

        return result;
    }
    
    #endregion
  }

}
