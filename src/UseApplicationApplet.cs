/*
 * Validates and bulk-edits the plan copies shown in a grid, and turns administrator constraint
 * settings into required-field checks and control states for a plan-use application page. Edit-box
 * values feed one editor plan copy component. ValidatePlanCopy checks it, and FindAndUpdateCopy
 * then copies the chosen fields onto each copy that matches a selected grid row, after which the
 * grid is refreshed. The Check methods add numbered entries to a shared array of three hashtables,
 * each starting its numbering at the current error count so tabs can be checked one after another
 * into the same list. The Apply methods read the same settings and use them to mark controls
 * required, disabled or hidden, to add or reconfigure the applicant child applet, and to swap in a
 * blank view.
 */
namespace Welririx.CDR.Use
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Linq;
    using Welririx.CDR;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.WebUI;
    using Welririx.Core.Logging;

    public partial class UseApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
		#region Plan Copies

		#region Plan Copy
		/// <summary>
		/// Location checks run only when the location checkbox is ticked and both the copy
		/// collection and the editor copy components exist; otherwise bValid stays true and Success
		/// is returned. The returned Result comes only from loading the location, while field
		/// problems are reported through bValid and validation messages, so callers must check
		/// both.
		/// </summary>
		private Welririx.Core.Result ValidatePlanCopy(out bool bValid)
		{
			bValid = true;

			Welririx.Core.Result res = Welririx.Core.Result.Success;

			IPlanCopyCollection oPlanCopies = (IPlanCopyCollection)base.CompList.GetByID(m_COMPID_PLANCOPIES);
			IPlanCopy oPlanCopy = (IPlanCopy)base.CompList.GetByID(m_COMPID_PLANCOPY);

			//  Check to see if only one plan is selected and that the selected Location already exists.
			if (oPlanCopies != null && oPlanCopy != null && (bool)base.GetControlValue("cbLocation"))
			{
				// Check for required Date if Location is valid AND Location Dated checked
				if (oPlanCopy.CommonPlanCopy.CurrentLocationDateTime == NullDefault.DateTimeDefault)
				{
					base.SetValidationMessage(base.GetDecoratedName("ebLocationDate"), "Required Field");
					bValid = false;
				}

				// Loads the location record by its key so IsSinglePlan can be read; a load that
				// succeeds but finds no data skips the single-plan checks.
				res = oPlanCopy.CommonPlanCopy.CurrentLocation.LoadByKey();


				// Only single-plan locations are checked for conflicts; any other location may be
				// shared by several copies.
				if (res.IsSuccess && !res.IsNoDataFound)
				{
					// check if Location is a SINGLE PLAN location
					if (oPlanCopy.CommonPlanCopy.CurrentLocation.IsSinglePlan)
					{
						// Check the Location is already in use or not
						bool bFoundtheSameLocation = false;

						// Scans every copy in the collection, not only the selected ones, so any
						// copy already holding this location code counts as a conflict.
						foreach (IPlanCopy copy in oPlanCopies)
						{
							// Codes are compared after Trim and ToUpper, so " a1 " and "A1" count
							// as the same location.
							if (copy.CommonPlanCopy.CurrentLocation.Code.Trim().ToUpper() == oPlanCopy.CommonPlanCopy.CurrentLocation.Code.Trim().ToUpper())
							{
								bFoundtheSameLocation = true;
								break;
							}
						}

						GridState planList = (GridState)GetControlValue("gPlanCopy");

						if (planList != null)
						{
							// A single-plan location is rejected if another copy already has it,
							// if more than one grid row is selected (the same location would be
							// given to several copies), or if the component reports the location
							// in use elsewhere. With no grid state these checks are skipped.
							if (bFoundtheSameLocation || planList.SelectedRows.Count > 1 || oPlanCopy.CommonPlanCopy.IsLocationInUse())
							{
								base.SetValidationMessage(base.GetDecoratedName("ebLocation"), "Location is in use");
								bValid = false;
							}
						}
					}
				}
			}
			// res holds the LoadByKey result, or Success when the location checks did not run.
			return res;
		}

		/// <summary>
		/// Saves and then closes the plan copy editor. Closing happens only when the save succeeds,
		/// so a failed save leaves the editor open. OnSavePlanCopy validates again on its own.
		/// </summary>
		public Result OnSavePlanCopyClose()
		{
			Welririx.Core.Result res = Welririx.Core.Result.Success;

			//  Check to see if only one plan is selected and that the selected Location already exists.
			bool bValid = true;
			res = ValidatePlanCopy(out bValid);

			// If validation fails, the Result from ValidatePlanCopy is returned and nothing is
			// saved or closed.
			if ((bValid) && ValidatePageControls())
			{
				res = OnSavePlanCopy();
				if (res.IsSuccess)
				{
					res = OnClosePlanCopy(); 
				}
			}

			return res;
		}


		/// <summary>
		/// Applies the editor's ticked fields to every selected grid row's copy, stopping at the
		/// first failure, and refreshes the grid only when all updates succeeded.
		/// </summary>
		public Result OnSavePlanCopy()
		{
			Welririx.Core.Result res = Welririx.Core.Result.Success;


			//  Check to see if only one plan is selected and that the selected Location already exists.
			bool bValid = true;
			res = ValidatePlanCopy(out bValid);

			if ((bValid) && ValidatePageControls()) 
			{
				// The selected rows identify the targets by copy number; the values to apply come
				// from the editor component, not from the rows.
				GridState planList = (GridState)GetControlValue("gPlanCopy");

				if (planList != null)
				{
					foreach (Welririx.UI.Web.Controls.GridState.GridRow row in planList.SelectedRows)
					{
						// apply the selected fields to all selected records.
						int nCopyNo = int.Parse(row.Cells["CommonPlanCopy.CopyNumber"].Value.ToString());
						// Results are accumulated with +=, so earlier results remain part of the
						// returned value.
						res += FindAndUpdateCopy(nCopyNo);

						// Rows after the first failing one are left unchanged.
						if (res.HasFailed)
						{
							break;
						}
					}

					// The refresh runs only after a fully successful loop, so the grid shows the
					// updated copies only when every row was applied.
					if (res.IsSuccess)
					{
						res = res + planList.Refresh(true);
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Exactly one selected row fills the editor boxes from that row's cells. No selection or
		/// several selections clear them, so a multi-row edit starts from empty values.
		/// </summary>
		public Welririx.Core.Result OnSelectGrid()
		{
			Welririx.Core.Result res = Welririx.Core.Result.Success;
			GridState planList = (GridState)GetControlValue("gPlanCopy");

			if (planList != null)
			{
				if (planList.SelectedRows.Count == 1)
				{
					SetControlValue("ebCopyId", planList.SelectedRows[0].Cells["CommonPlanCopy.CopyId"].Value);
					SetControlValue("ebVersion", planList.SelectedRows[0].Cells["CommonPlanCopy.Version"].Value);
					SetControlValue("ebLocation", planList.SelectedRows[0].Cells["CommonPlanCopy.CurrentLocation"].Value);
					SetControlValue("ebType", planList.SelectedRows[0].Cells["CommonPlanCopy.PlanCopyType"].Value);
					SetControlValue("ebLocationDate", planList.SelectedRows[0].Cells["CommonPlanCopy.CurrentLocationDateTime"].Value);
				}
				else
				{
					// Clearing also covers the case of several rows, whose values may differ, so
					// no single row's values are shown as the shared values.
					ClearControlValues();
				}
			}

			return res;		
		}

		/// <summary>
		/// Copies the checked fields from the editor component onto every copy whose CopyNumber
		/// equals CopyKey; more than one copy can match. Missing components leave everything
		/// unchanged and return Success.
		/// </summary>
		private Welririx.Core.Result FindAndUpdateCopy(int CopyKey)
		{
			Welririx.Core.Result res = Welririx.Core.Result.Success;

			IPlanCopyCollection oPlanCopies = (IPlanCopyCollection)base.CompList.GetByID(m_COMPID_PLANCOPIES);
			IPlanCopy oPlanCopy = (IPlanCopy)base.CompList.GetByID(m_COMPID_PLANCOPY);


			// Any exception while copying fields is turned into an error Result carrying the
			// exception message instead of being thrown, so OnSavePlanCopy can stop its loop.
			if (oPlanCopies != null && oPlanCopy != null)
			{
				try
				{
					// find the copies with the given number and apply the selected fields
					foreach (IPlanCopy copy in oPlanCopies)
					{
						// Each checkbox decides independently whether its field is copied;
						// unticked fields keep the copy's existing value.
						if (copy.CommonPlanCopy.CopyNumber == CopyKey)
						{
							if ((bool)GetControlValue("cbCopyId"))
							{
								copy.CommonPlanCopy.CopyId = oPlanCopy.CommonPlanCopy.CopyId;
							}

							// The location code is copied even when it is blank. This is how a
							// location is removed from a copy.
							if ((bool)GetControlValue("cbLocation"))
							{
								copy.CommonPlanCopy.CurrentLocation.Code = oPlanCopy.CommonPlanCopy.CurrentLocation.Code;

								// Apply only if the Location is not empty
								if (!String.IsNullOrEmpty(copy.CommonPlanCopy.CurrentLocation.Code.Trim()))
								{
									copy.CommonPlanCopy.CurrentLocationDateTime = oPlanCopy.CommonPlanCopy.CurrentLocationDateTime;
								}
								else
								{
									// A blank location code gets the default date, so a copy with
									// no location does not keep a stale date.
									copy.CommonPlanCopy.CurrentLocationDateTime = NullDefault.DateTimeDefault;
								}
							}

							if ((bool)GetControlValue("cbVersion"))
							{
								copy.CommonPlanCopy.Version = oPlanCopy.CommonPlanCopy.Version;
							}

							if ((bool)GetControlValue("cbType"))
							{
								copy.CommonPlanCopy.PlanCopyType.Code = oPlanCopy.CommonPlanCopy.PlanCopyType.Code;
							}
						}
					}
				}
				catch (Exception e)
				{
					// Errors are added to res rather than replacing it.
					res += new Result(4783999L, ResultSeverity.Error, e.Message, e);
				}
			}
			return res;
		}

		#endregion

		/// <summary>
		/// Queues a page command that hides the control; it does not change the control at once.
		/// </summary>
		private Welririx.Core.Result DisableHyperLink(string ctlName)
		{
			Welririx.Core.Result res = Welririx.Core.Result.Success;
			res = res + Page.AddCommand(new CmdSetControlAttribute(ctlName, "Visible", false));
			return res;
		}

		private Welririx.Core.Result EnableHyperLink(string ctlName)
		{
			Welririx.Core.Result res = Welririx.Core.Result.Success;
			res = res + Page.AddCommand(new CmdSetControlAttribute(ctlName, "Visible", true));
			return res;
		}

		/// <summary>
		/// Resets every editor box, including ebCopyNo, which OnSelectGrid never fills. The date
		/// box gets the default DateTime value instead of an empty string.
		/// </summary>
		private void ClearControlValues()
		{
			SetControlValue("ebCopyId", "");
			SetControlValue("ebVersion", "");
			SetControlValue("ebLocation", "");
			SetControlValue("ebType", "");
			SetControlValue("ebCopyNo", "");
			SetControlValue("ebLocationDate", NullDefault.DateTimeDefault);
		}
		#endregion


		/// <summary>
		/// Writes one error as three entries, one per hashtable in the array, all keyed by ndx so
		/// they can be matched up later. Hashtable.Add throws on a duplicate key, so each call
		/// needs an index that is not in use yet.
		/// </summary>
		private void AddToValidationList(Hashtable[] ValidationErrorList, int ndx, eValidationErrors error, string msg, string desc)
		{
			ValidationErrorList[(int)eValidationListIndex.ErrorTypeList].Add(ndx, error);
			ValidationErrorList[(int)eValidationListIndex.MessageLookupList].Add(ndx, msg);
			ValidationErrorList[(int)eValidationListIndex.DescriptionList].Add(ndx, desc);
		}

		#region Constraints: Check
		/// <summary>
		/// Checks each job description field whose admin setting is Required, adding one entry per
		/// empty field. It returns false if any entry was added. Setting lookups are accumulated
		/// into res, and each check runs only while res reports success.
		/// </summary>
		private bool CheckConstraintOnJobDecsriptionTab(Hashtable[] ValidationErrorList, IUseApplication oUse, ref Welririx.Core.Result res)
		{
			bool bValid = true;

			CDRConstraintsEnum setting = 0;
			// Numbering continues from the current count, so entries from other tabs keep their
			// keys. For example, with 3 entries already present, the first new entry gets key 3
			// and the next key 4.
			int iMessageNo = ValidationErrorList[(int)eValidationListIndex.ErrorTypeList].Count;

			// CCJobEstimationName
			res = res + GetConstraintSetting(CDRConstraintControlEnum.JobEstimationName, out setting);

			if(res.IsSuccess && setting == CDRConstraintsEnum.Required)
			{
				// The estimation name is read from the edit box, not from oUse, unlike the other
				// fields here.
				string strEstimationName = (string)GetControlValue(base.GetDecoratedName("ebEstimateName"));
				if (strEstimationName.Length <= 0)
				{
					string strMessageToFormat = "";
					Welririx.Core.Result res2 = LoadLocalString(ref strMessageToFormat, "InvldJobEstName");
					// If the localized message is not found, the English fallback is used.
					if (res2.IsNoDataFound)
					{
						strMessageToFormat = "Job Estimation Name is required";
					}
					AddToValidationList(ValidationErrorList, iMessageNo++, eValidationErrors.ConstraintError, strMessageToFormat, "");
					bValid = false;
				}
			}

			// WorkType
			res = res + GetConstraintSetting(CDRConstraintControlEnum.WorkType, out setting);

			// Text fields count as missing when empty; numeric fields when zero or negative; dates
			// when at or before the default DateTime.
			if (res.IsSuccess && setting == CDRConstraintsEnum.Required && oUse.WorkType.Code.Length <= 0)
			{
				string strMessageToFormat = "Work Type is required";
				if (ValidationErrorList != null)
				{
					AddToValidationList(ValidationErrorList, iMessageNo++, eValidationErrors.ConstraintError, strMessageToFormat, "");
					bValid = false;
				}
			}

			// OccupancyType
			res = res + GetConstraintSetting(CDRConstraintControlEnum.OccupancyType, out setting);

			if (res.IsSuccess && setting == CDRConstraintsEnum.Required && oUse.OccupancyType.Code.Length <= 0)
			{
				string strMessageToFormat = "Occupancy Type is required";
				if (ValidationErrorList != null)
				{
					AddToValidationList(ValidationErrorList, iMessageNo++, eValidationErrors.ConstraintError, strMessageToFormat, "");
					bValid = false;
				}
			}
			
			// NumberOfPlans
			res = res + GetConstraintSetting(CDRConstraintControlEnum.NumberOfPlans, out setting);

			if (res.IsSuccess && setting == CDRConstraintsEnum.Required && oUse.NumberOfPlans <= 0)
			{
				string strMessageToFormat = "Number of Plans is required";
				if (ValidationErrorList != null)
				{
					AddToValidationList(ValidationErrorList, iMessageNo++, eValidationErrors.ConstraintError, strMessageToFormat, "");
					bValid = false;
				}
			}

			// NumberOfPages
			res = res + GetConstraintSetting(CDRConstraintControlEnum.NumberOfPages, out setting);

			if (res.IsSuccess && setting == CDRConstraintsEnum.Required && oUse.NumberOfPages <= 0)
			{
				string strMessageToFormat = "Number of Pages is required";
				if (ValidationErrorList != null)
				{
					AddToValidationList(ValidationErrorList, iMessageNo++, eValidationErrors.ConstraintError, strMessageToFormat, "");
					bValid = false;
				}
			}

			// ApplicationName
			res = res + GetConstraintSetting(CDRConstraintControlEnum.ApplicationName, out setting);

			if (res.IsSuccess && setting == CDRConstraintsEnum.Required && oUse.ApplicationName.Length <= 0)
			{
				string strMessageToFormat = "Application Name is required";
				if (ValidationErrorList != null)
				{
					AddToValidationList(ValidationErrorList, iMessageNo++, eValidationErrors.ConstraintError, strMessageToFormat, "");
					bValid = false;
				}
			}

			// Priority
			res = res + GetConstraintSetting(CDRConstraintControlEnum.Priority, out setting);

			if (res.IsSuccess && setting == CDRConstraintsEnum.Required && oUse.Priority.Code.Length <= 0)
			{
				string strMessageToFormat = "Priority is required";
				if (ValidationErrorList != null)
				{
					AddToValidationList(ValidationErrorList, iMessageNo++, eValidationErrors.ConstraintError, strMessageToFormat, "");
					bValid = false;
				}
			}

			// DeclaredValuation
			res = res + GetConstraintSetting(CDRConstraintControlEnum.DeclaredValuation, out setting);

			// A declared valuation of 0 counts as missing, so 0 cannot be entered as a real value
			// when this field is Required.
			if (res.IsSuccess && setting == CDRConstraintsEnum.Required && oUse.DeclaredValuation <= 0M)
			{
				string strMessageToFormat = "Declared Valuation is required";
				if (ValidationErrorList != null)
				{
					AddToValidationList(ValidationErrorList, iMessageNo++, eValidationErrors.ConstraintError, strMessageToFormat, "");
					bValid = false;
				}
			}

			// CalculatedValuation
			res = res + GetConstraintSetting(CDRConstraintControlEnum.CalculatedValuation, out setting);

			if (res.IsSuccess && setting == CDRConstraintsEnum.Required && oUse.CalculatedValuation <= 0M)
			{
				string strMessageToFormat = "Calculated Valuation is required";
				if (ValidationErrorList != null)
				{
					AddToValidationList(ValidationErrorList, iMessageNo++, eValidationErrors.ConstraintError, strMessageToFormat, "");
					bValid = false;
				}
			}

			// StartDate
			res = res + GetConstraintSetting(CDRConstraintControlEnum.StartDate, out setting);

			// Any date at or before the default DateTime counts as not entered.
			if (res.IsSuccess && setting == CDRConstraintsEnum.Required && oUse.StartDate <= NullDefault.DateTimeDefault)
			{
				string strMessageToFormat = "Start Date is required";
				if (ValidationErrorList != null)
				{
					AddToValidationList(ValidationErrorList, iMessageNo++, eValidationErrors.ConstraintError, strMessageToFormat, "");
					bValid = false;
				}
			}

			// EndDate
			res = res + GetConstraintSetting(CDRConstraintControlEnum.EndDate, out setting);

			if (res.IsSuccess && setting == CDRConstraintsEnum.Required && oUse.EndDate <= NullDefault.DateTimeDefault)
			{
				string strMessageToFormat = "EndDate is required";
				if (ValidationErrorList != null)
				{
					AddToValidationList(ValidationErrorList, iMessageNo++, eValidationErrors.ConstraintError, strMessageToFormat, "");
					bValid = false;
				}
			}

			// Comments
			res = res + GetConstraintSetting(CDRConstraintControlEnum.Comments, out setting);

			// Comments are checked on the component because the Unavailable case in
			// ApplyConstraintOnJobDecsriptionTab clears them there.
			if (res.IsSuccess && setting == CDRConstraintsEnum.Required && oUse.Comments.Length <= 0)
			{
				string strMessageToFormat = "Comments are required";
				if (ValidationErrorList != null)
				{
					AddToValidationList(ValidationErrorList, iMessageNo++, eValidationErrors.ConstraintError, strMessageToFormat, "");
					bValid = false;
				}
			}

          
			// res may report failure even when bValid is true, so callers must check both.
			return bValid;
		}

		/// <summary>
		/// Requires a responsible account holder when the billing server license is present, and at
		/// least one applicant when the admin setting is Required.
		/// </summary>
		private bool CheckConstraintOnApplicantTab(Hashtable[] ValidationErrorList, IUseApplication oUse, ref Welririx.Core.Result res)
		{
			bool bValid = true;
			CDRConstraintsEnum setting = 0;

			int iMessageNo = ValidationErrorList[(int)eValidationListIndex.ErrorTypeList].Count;

			// The account holder rule depends only on the license, not on any constraint setting.
			if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
            {
                IApplicant accountHolder = null;
                // FirstOrDefault returns null when no applicant has the flag, including when the
                // list is empty.
                accountHolder = oUse.Applicants.Cast<IApplicant>().FirstOrDefault(x => { return x.IsRespAccountHolder; });

                if (accountHolder == null)
                {
                    string strMessageToFormat = this.LoadLocalString("AccountHolderRequired", this.GetType().BaseType);
                    this.AddToValidationList(ValidationErrorList, iMessageNo++, eValidationErrors.ConstraintError, strMessageToFormat, "");
                    bValid = false;
                }
            }

			// Applicant yes/no
			res = res + GetConstraintSetting(CDRConstraintControlEnum.Applicant, out setting);

			// If there are no applicants and billing is licensed, both this error and the account
			// holder error are added.
			if (res.IsSuccess && setting == CDRConstraintsEnum.Required && oUse.Applicants.Count <= 0)
			{
				string msg = "";
				Welririx.Core.Result res2 = LoadLocalString(ref msg, "ReqdApplicant");
				if (res2.IsNoDataFound)
				{
					msg = "Applicant is required";
				}
				// This is the last entry added here, so the index is not incremented.
				AddToValidationList(ValidationErrorList, iMessageNo, eValidationErrors.ConstraintError, msg, "");
				bValid = false;
			}

			return bValid;
		}

		#region CheckConstraintOnSiteTab()
		/// <summary>
		/// Checks that a primary site is chosen and that associated sites exist, when each is
		/// Required. The two settings use separate variables so the second lookup cannot hide the
		/// first.
		/// </summary>
		private bool CheckConstraintOnSiteTab(Hashtable[] ValidationErrorList, IUseApplication oUse, ref Welririx.Core.Result res)
		{

			bool bValid = true;

			CDRConstraintsEnum setting = 0;
			CDRConstraintsEnum setting2 = 0;

			int iMessageNo = ValidationErrorList[(int)eValidationListIndex.ErrorTypeList].Count;

			// CCPrimarySite
			res = res + GetConstraintSetting(CDRConstraintControlEnum.PrimarySite, out setting);

			// A key of 1 or less counts as not set. The primary site is missing only when all four
			// of address, parcel, asset and property are unset. For example, keys 0, 1, 1, 1 fail,
			// but a parcel key of 5 with the rest at 1 passes.
			if (res.IsSuccess && setting == CDRConstraintsEnum.Required && oUse.Address.AddressKey <= 1 && oUse.Parcel.ParcelKey <= 1 && oUse.Asset.AssetKey <= 1 && oUse.Property.PropertyKey <= 1)
			{

				string msg = "";
				Welririx.Core.Result res2 = LoadLocalString(ref msg, "ReqdPrimarySite");
				if (res2.IsNoDataFound)
				{
					msg = "Primary Site is required";
				}
				AddToValidationList(ValidationErrorList, iMessageNo++, eValidationErrors.PrimarySiteError, msg, "");
				bValid = false;
			}
			// CCAssociatedSites
			res = res + GetConstraintSetting(CDRConstraintControlEnum.AssociatedSites, out setting2);

			// Associated sites are required as a separate check, so both errors can be added.
			if (res.IsSuccess && setting2 == CDRConstraintsEnum.Required && oUse.AssociatedSites.Count <= 0)
			{
				string msg = "";
				Welririx.Core.Result res2 = LoadLocalString(ref msg, "ReqdAssocSite");
				if (res2.IsNoDataFound)
				{
					msg = "Associated Site is required";
				}
				// The last entry, so the index is not incremented; it uses its own error type so
				// it can be told apart from primary site errors.
				AddToValidationList(ValidationErrorList, iMessageNo, eValidationErrors.AssociatedSiteError, msg, "");
				bValid = false;
			}

			return bValid;
		}
		#endregion

		#endregion

		#region Constraints: Apply
		/// <summary>
		/// Maps one constraint setting onto an edit box. Settings other than these three leave the
		/// control's attributes and value unchanged. Always returns Success.
		/// </summary>
		private Welririx.Core.Result SetEditBoxConstraint(string ctlId, CDRConstraintsEnum setting)
		{
			Welririx.Core.Result res = Welririx.Core.Result.Success;
			switch (setting)
			{
				case CDRConstraintsEnum.Required:
					base.SetControlAttribute(ctlId, "Required", true);
					base.EnableControl(ctlId, true);
					base.SetControlAttribute(ctlId, "Visible", true);
					break;
				// Hidden keeps the box visible but disabled and empty, so users see that the field
				// exists but cannot fill it.
				case CDRConstraintsEnum.Hidden:
					base.SetControlAttribute(ctlId, "Required", false);
					base.EnableControl(ctlId, false);
					base.SetControlAttribute(ctlId, "Visible", true);
					base.SetControlValue(ctlId, "");
					break;
				// Unavailable hides the box and clears its value. Its enabled and required state
				// are left unchanged.
				case CDRConstraintsEnum.Unavailable:
					base.SetControlAttribute(ctlId, "Visible", false);
					base.SetControlValue(ctlId, "");
					break;
			}
			return res;
		}

		/// <summary>
		/// Sets which estimation-related boxes can be edited. Nothing changes unless the
		/// application type key is greater than 1.
		/// </summary>
		public Welririx.Core.Result SetEstimationControls(IUseApplication oUse, int nEstimate)
		{
			Welririx.Core.Result res = Welririx.Core.Result.Success;

			// Key 1 or less is treated as no application type chosen, in line with the key checks
			// used elsewhere.
			if (oUse.ApplicationType.ApplicationTypeKey > 1)
			{
				if (oUse.ApplicationType.UseEstimation)
				{
					base.EnableControl(base.GetDecoratedName("ebCalculatedVal"), false);	// calculated value is disabled if estimation exists
					base.EnableControl(base.GetDecoratedName("ebEstimateName"), true);		// job description is enabled if estimation exists
					base.EnableControl(base.GetDecoratedName("SquareFtEditBox"), false);
				}
				else
				{
					// Without estimation on the type, an estimation key above 1 still counts as an
					// existing estimate. Otherwise square footage is entered by hand and the
					// estimate name is disabled.
					if (nEstimate > 1)
					{
						base.EnableControl(base.GetDecoratedName("ebEstimateName"), true);		// job description is enabled if estimation exists
						base.EnableControl(base.GetDecoratedName("SquareFtEditBox"), false);
					}
					else
					{
						base.EnableControl(base.GetDecoratedName("ebEstimateName"), false);		// job description is disabled if estimation does not exist
						base.EnableControl(base.GetDecoratedName("SquareFtEditBox"), true);
					}
				}
			}

			return res;
		}

		#region ApplyConstraintOnJobDecsriptionTab()
		/// <summary>
		/// Applies each job description constraint to its control, then sets the estimation boxes.
		/// </summary>
		private Welririx.Core.Result ApplyConstraintOnJobDecsriptionTab()
		{
			Welririx.Core.Result res = Welririx.Core.Result.Success;

			// Constraint setting taking from admin.
			CDRConstraintsEnum setting = 0;

			// ebEstimateName
			res = res + GetConstraintSetting(CDRConstraintControlEnum.JobEstimationName, out setting);
			res = res + SetEditBoxConstraint(base.GetDecoratedName("ebEstimateName"), setting);

			// WorkTypeEditBox
			res = res + GetConstraintSetting(CDRConstraintControlEnum.WorkType, out setting);
			res = res + SetEditBoxConstraint(base.GetDecoratedName("WorkTypeEditBox"), setting);

			// OccupancyTypeEditBox
			res = res + GetConstraintSetting(CDRConstraintControlEnum.OccupancyType, out setting);
			res = res + SetEditBoxConstraint(base.GetDecoratedName("OccupancyTypeEditBox"), setting);

			// SquareFtEditBox
			res = res + GetConstraintSetting(CDRConstraintControlEnum.SquareFeet, out setting);
			res = res + SetEditBoxConstraint(base.GetDecoratedName("SquareFtEditBox"), setting);

			// NoOfPlanEditBox
			res = res + GetConstraintSetting(CDRConstraintControlEnum.NumberOfPlans, out setting);
			res = res + SetEditBoxConstraint(base.GetDecoratedName("NoOfPlanEditBox"), setting);

			// NoOfPgEditBox
			res = res + GetConstraintSetting(CDRConstraintControlEnum.NumberOfPages, out setting);
			res = res + SetEditBoxConstraint(base.GetDecoratedName("NoOfPgEditBox"), setting);

			// APNameEditBox
			res = res + GetConstraintSetting(CDRConstraintControlEnum.ApplicationName, out setting);
			res = res + SetEditBoxConstraint(base.GetDecoratedName("APNameEditBox"), setting);

			// PriorityEditBox
			res = res + GetConstraintSetting(CDRConstraintControlEnum.Priority, out setting);
			res = res + SetEditBoxConstraint(base.GetDecoratedName("PriorityEditBox"), setting);

			// DeclaredValEditBox
			res = res + GetConstraintSetting(CDRConstraintControlEnum.DeclaredValuation, out setting);
			res = res + SetEditBoxConstraint(base.GetDecoratedName("DeclaredValEditBox"), setting);

			// ebCalculatedVal
			res = res + GetConstraintSetting(CDRConstraintControlEnum.CalculatedValuation, out setting);
			res = res + SetEditBoxConstraint(base.GetDecoratedName("ebCalculatedVal"), setting);

			// ebStartDate
			res = res + GetConstraintSetting(CDRConstraintControlEnum.StartDate, out setting);
			res = res + SetEditBoxConstraint(base.GetDecoratedName("ebStartDate"), setting);

			// ebEndDate
			res = res + GetConstraintSetting(CDRConstraintControlEnum.EndDate, out setting);
			res = res + SetEditBoxConstraint(base.GetDecoratedName("ebEndDate"), setting);


          
			// Comments HTMLControl
			res = res + GetConstraintSetting(CDRConstraintControlEnum.Comments, out setting);

			// The comments field is an HTML control inside a group box, so it is handled here
			// instead of by SetEditBoxConstraint.
			switch (setting)
			{
				case CDRConstraintsEnum.Required:
					//  Comments a required field for Use
					base.SetControlAttribute(base.GetDecoratedName("HTMLDescOfWork"), "Required", true);
					base.SetControlAttribute(base.GetDecoratedName("HTMLDescOfWork"), "Enabled", true);
					base.SetControlAttribute(base.GetDecoratedName("HTMLDescOfWork"), "Visible", true);
					break;
				case CDRConstraintsEnum.Hidden:
					//  Comments NOT a required field for Use
					base.SetControlAttribute(base.GetDecoratedName("HTMLDescOfWork"), "Required", false);
					base.SetControlAttribute(base.GetDecoratedName("HTMLDescOfWork"), "Enabled", false);
					base.SetControlAttribute(base.GetDecoratedName("HTMLDescOfWork"), "Visible", true);

					base.SetControlValue(base.GetDecoratedName("HTMLDescOfWork"), "");
					break;
				// Unavailable hides the whole comments group and clears Comments on the component
				// itself, so a hidden value is not saved.
				case CDRConstraintsEnum.Unavailable:
					base.SetControlAttribute(base.GetDecoratedName("gbComments"), "Visible", false);

					IUseApplication oUse = (IUseApplication)base.CompList.GetByID(m_CDRUSE);

					if (oUse != null)
					{
						oUse.Comments = "";
					}

					break;
				// With any other setting the comments field is optional and editable.
				default:
					base.SetControlAttribute(base.GetDecoratedName("HTMLDescOfWork"), "Required", false);
					base.SetControlAttribute(base.GetDecoratedName("HTMLDescOfWork"), "Enabled", true);
					base.SetControlAttribute(base.GetDecoratedName("HTMLDescOfWork"), "Visible", true);
					break;
			}


			IUseApplication oUse2 = (IUseApplication)base.CompList.GetByID(m_CDRUSE);

			// The state value is unboxed straight to int, so it must hold an int.
			int nEstimation = (int)GetStateValue("EstimationKey");

			if (oUse2 != null)
			{
				// This runs last so its enable and disable choices for ebEstimateName,
				// SquareFtEditBox and ebCalculatedVal override the ones set by the constraints
				// above.
				res = res + this.SetEstimationControls(oUse2, nEstimation);
			}

			return res;
		}
		#endregion

		#region ApplyConstraintOnApplicantTab()
		/// <summary>
		/// Sets up the applicant contact child applet from the Applicant setting, then sets the
		/// responsible account holder checkbox and reloads the applicant type and grid.
		/// hasTypeChanged is passed on to the checkbox setup.
		/// </summary>
		private Welririx.Core.Result ApplyConstraintOnApplicantTab(bool hasTypeChanged = false)
		{

			Welririx.Core.Result res = Welririx.Core.Result.Success;

			string ControlAppletID = "Welririx.Resources.ContactControlApplet";
			string AttributeKey = "PrimaryApplicant.Contact.ContactKey";

			// Constraint setting taking from admin.
			CDRConstraintsEnum setting = 0;

			// res is replaced, not accumulated, so this method's result starts from this lookup.
			res = GetConstraintSetting(CDRConstraintControlEnum.Applicant, out setting);

			if (res.IsSuccess)
			{
				VisualDelegate ControlApplet = base.FindChild(ControlAppletID);
				// When the child applet is not there yet it is created with its required flag set.
				// With Unavailable it is never created, and the blank view is shown instead.
				if (ControlApplet == null)
				{
					switch (setting)
					{
						case CDRConstraintsEnum.Required:
							// The first array value is the required flag; it matches the
							// SetRequired calls used once the applet exists.
							res = base.AddChildAppletEx(null, ControlAppletID, ContactTabDecorator + "uccApplicantSwap", AttributeKey, new object[] { true, false });
							break;
						case CDRConstraintsEnum.Unavailable:
							res = res + this.SwapView(ContactTabDecorator + "uccApplicantSwap", base.PagePath + "/UseDetailBlankPage.ascx");
							break;
						default:
							res = base.AddChildAppletEx(null, ControlAppletID, ContactTabDecorator + "uccApplicantSwap", AttributeKey, new object[] { false, false });
							break;
					}
				}
				else
				{
					// When the applet already exists it is updated in place, not added again.
					switch (setting)
					{
						case CDRConstraintsEnum.Required:
							res = res + base.CallChildApplet(ControlApplet, "SetRequired", new object[] { true });
							break;
						case CDRConstraintsEnum.Unavailable:
							// Loads contact key 1 (the no-record key) before swapping to the blank
							// view, so no applicant stays loaded. This replaces any earlier result
							// in res.
							res = base.CallChildApplet(ControlApplet, "LoadContact", new object[] { 1 });
							res = res + this.SwapView(ContactTabDecorator + "uccApplicantSwap", base.PagePath + "/UseDetailBlankPage.ascx");
							break;
						default:
							res = res + base.CallChildApplet(ControlApplet, "SetRequired", new object[] { false });
							break;
					}
				}
			}

			var planUses = base.CompList.GetById<ICommonApplication>(m_CDRUSE);
			var planUseApplicant = base.CompList.GetById<ICommonApplicant>(m_COMPID_PRIMARYAPPLICANT);

			// Both components are needed to set the account holder checkbox; if either is missing
			// a NULLComponent error is added and the checkbox is not set.
			if (planUses != null && planUseApplicant != null)
			{
				// Links the primary applicant to the application first, since the checkbox setup
				// is given the application's type separately and the applicant carries the link.
				planUseApplicant.CommonApplication = planUses;
				res = res + base.SetRespAccountHolderCheckBoxProperties(planUses.CommonApplicationType, planUseApplicant, RespAccountHolderCBCtrlId, hasTypeChanged);
			}
			else
			{
				res = res + new Result(ResultCodesApplet.NULLComponent, ResultSeverity.Error, "UseApplication/Primary Applicant component is null in ApplyConstraintOnApplicantTab()");
			}

			// These run whatever the outcome above, so the applicant type and grid are always
			// refreshed.
			res = res + this.OnSelectApplicantType();
			res = res + this.LoadApplicantsGrid();
			return res;
		}
		#endregion
		#endregion
	}
}
