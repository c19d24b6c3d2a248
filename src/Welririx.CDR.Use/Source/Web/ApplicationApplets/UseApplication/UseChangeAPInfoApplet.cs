/*
 * Edits the job description of one Use application, or applies one set of entered values to
 * several. The single path loads the application into the component list in InitView and saves it
 * through that component. The multi path keeps only the keys in state under MultiKeys, and loads a
 * fresh component for each key in InitialLoad and again on save. InitialLoad picks its path by
 * whether MultiKeys is in state, so the keys must be saved before the multi page loads and cleared
 * when the applet is cleaned up.
 */
namespace Welririx.CDR.Use
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.CDR;
	using Welririx.CDR.Project;

	/// <summary>
	/// Changes the job description of an application (its work and occupancy types, name,
	/// priority, plans and pages, area, declared valuation and description of work) on
	/// UseChangeAPInfo.aspx, or of several applications at once on UseChangeMultiAPInfo.aspx
	/// (the values entered there are given to each; the fields left blank stay as they are).
	/// </summary>
	public class UseChangeAPInfoApplet : ChildVisualApplet
	{
		/// <summary>
		/// Id of the component in CompList that holds the single application; in the multi path it
		/// is used only to run the transaction.
		/// </summary>
		private const string m_APUSE = "UseApplication";
		/// <summary>
		/// State key of the ArrayList of application keys; its presence is what makes InitialLoad
		/// take the multi path.
		/// </summary>
		private const string m_MULTIKEYS = "MultiKeys";

		#region Applet Life Cycle Events
		protected override Result SetDefaultValues()
		{
			Result oResult = base.SetDefaultValues();

			CompList.Clear();
			CompList.Add(NewComponent("Welririx.CDR.Use.UseApplication"), m_APUSE);

			return oResult;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			// Without this, keys left from a multi edit would make a later single edit's
			// InitialLoad take the multi path.
			ClearStateValue(m_MULTIKEYS);
		}

		/// <summary>The application of the key.</summary>
		public override Result InitView(object objKey)
		{
			IUseApplication oUseApp = (IUseApplication)CompList.GetByID(m_APUSE);
			oUseApp.UseApplicationKey = Converter.CastToInt(objKey);

			Result oResult = oUseApp.LoadByKey();
			// A key that finds no record becomes an error instead of opening a window on an empty
			// application.
			if (oResult.IsNoDataFound)
				oResult = new Result(1, ResultSeverity.Error, "Invalid record selected");
			if (oResult.IsSuccess)
				oResult = OpenWindow(PagePath + "/UseChangeAPInfo.aspx", 800, 636);

			return oResult;
		}

		/// <summary>The applications of the keys.</summary>
		public Result InitView(ArrayList oKeys)
		{
			SaveStateValue(m_MULTIKEYS, oKeys);

			return OpenWindow(PagePath + "/UseChangeMultiAPInfo.aspx", 800, 636);
		}

		protected override Result InitialLoad()
		{
			Result oResult = base.InitialLoad();

			List<string> oNumbers = new List<string>();
			ArrayList oKeys = GetStateValue<ArrayList>(m_MULTIKEYS);
			if (oKeys != null)
			{
				// Only applications that load are listed, e.g. keys 5, 6 and 9 where 6 fails and
				// the others have numbers U1 and U2 give "U1, U2".
				foreach (IUseApplication oUseApp in LoadApplications(oKeys))
					oNumbers.Add(oUseApp.ApplicationNumber);
				SetControlValue("ebApNumber", string.Join(", ", oNumbers));
			}
			else
			{
				IUseApplication oUseApp = (IUseApplication)CompList.GetByID(m_APUSE);
				// In single mode the box lists the numbers of the project applications tied to the
				// application, joined the same way.
				foreach (IProjectUseApplication oProject in oUseApp.AssociatedProjectApplications)
					oNumbers.Add(oProject.ProjectApplication.ApplicationNumber);
				SetControlValue("ProjectNoEditBox", string.Join(", ", oNumbers));
			}

			return oResult;
		}
		#endregion

		#region Event Handlers
		/// <summary>Stores the job description of the application and closes with the status page's values.</summary>
		public Result OnChangeAPInfoSave()
		{
			IUseApplication oUseApp = (IUseApplication)CompList.GetByID(m_APUSE);

			// On failed validation it returns success without saving or closing; ValidateCodes has
			// already set its messages on the type boxes.
			if (!ValidatePageControls()
				|| !ValidateCodes(oUseApp.ApplicationType.ApplicationType, oUseApp.WorkType.Code, oUseApp.OccupancyType.Code))
				return Result.Success;

			Result oResult = oUseApp.UpdateApplication();
			if (oResult.IsSuccess)
			{
				int nKey = oUseApp.UseApplicationKey;
				oResult = CloseView(nKey, null, true, true, nKey,
					"Successfully changed the job description for Application #", oUseApp.ApplicationNumber,
					"", "Welririx.CDR.Use.UseApplicationViewerApplet", nKey);
			}

			return oResult;
		}

		/// <summary>Gives each application the values entered, in one transaction.</summary>
		public Result OnChangeMultiAPInfoSave()
		{
			if (!ValidatePageControls())
				return Result.Success;

			// A blank text box, or a null area or declared value, means each application keeps its
			// own value for that field.
			string sWorkType = Converter.CastToString(GetControlValue("WorkTypeEditBox")).Trim();
			string sOccupancyType = Converter.CastToString(GetControlValue("OccupancyTypeEditBox")).Trim();
			string sPriority = Converter.CastToString(GetControlValue("PriorityEditBox")).Trim();
			string sName = Converter.CastToString(GetControlValue("APNameEditBox")).Trim();
			string sDescription = Converter.CastToString(GetControlValue("HTMLDescOfWork")).Trim();
			object oArea = GetControlValue("SquareFtEditBox");
			string sPlans = FindControl<EditBox>("NoOfPlanEditBox").Text.Trim();
			string sPages = FindControl<EditBox>("NoOfPgEditBox").Text.Trim();
			object oDeclared = GetControlValue("DeclaredValEditBox");

			List<IUseApplication> oApplications = LoadApplications(GetStateValue<ArrayList>(m_MULTIKEYS));
			// All applications are checked before any is changed, so one that fails stops the
			// whole batch. A blank work or occupancy type is checked as that application's current
			// code.
			foreach (IUseApplication oUseApp in oApplications)
			{
				if (!ValidateCodes(oUseApp.ApplicationType.ApplicationType,
						sWorkType.Length > 0 ? sWorkType : oUseApp.WorkType.Code,
						sOccupancyType.Length > 0 ? sOccupancyType : oUseApp.OccupancyType.Code))
				{
					OpenMessageBox("The values do not fit Application #" + oUseApp.ApplicationNumber + ". No application was changed.");
					return Result.Success;
				}
			}

			const string sTransaction = "Change Job Description";
			IUseApplication oTransaction = (IUseApplication)CompList.GetByID(m_APUSE);
			// The transaction is begun and ended through the list's component, while each
			// application is updated through its own component.
			Result oResult = oTransaction.BeginTransaction(sTransaction);
			foreach (IUseApplication oUseApp in oApplications)
			{
				if (sWorkType.Length > 0)
					oUseApp.WorkType.Code = sWorkType;
				if (sOccupancyType.Length > 0)
					oUseApp.OccupancyType.Code = sOccupancyType;
				if (sPriority.Length > 0)
					oUseApp.Priority.Code = sPriority;
				if (sName.Length > 0)
					oUseApp.ApplicationName = sName;
				if (sDescription.Length > 0)
					oUseApp.Comments = sDescription;
				if (oArea != null)
					oUseApp.UseArea = Convert.ToDouble(oArea);
				if (sPlans.Length > 0)
					oUseApp.NumberOfPlans = Convert.ToInt32(sPlans);
				if (sPages.Length > 0)
					oUseApp.NumberOfPages = Convert.ToInt32(sPages);
				if (oDeclared != null)
					oUseApp.DeclaredValuation = Convert.ToDecimal(oDeclared);

				// Results are summed, so one failed update makes the total fail; the loop still
				// updates the remaining applications before the rollback.
				oResult += oUseApp.UpdateApplication();
			}
			if (!oResult.IsSuccess)
			{
				oTransaction.RollBackTransaction(sTransaction);
				return oResult;
			}

			oTransaction.CommitTransaction(sTransaction);
			return CloseView(true, "Save");
		}

		public Result OnChangeAPInfoCancel()
		{
			CompList.Clear();
			return CloseView(false);
		}
		#endregion

		#region Private methods
		/// <summary>Checks the work and occupancy types against the application type, as the start page does.</summary>
		private bool ValidateCodes(string sApType, string sWorkType, string sOccupancyType)
		{
			bool bValid = true;

			// A blank work type is not checked.
			if (sWorkType.Trim().Length > 0
				&& !CDRUtils.ValidateFilterCode(CDRProductFamily.Use, CDRFilterCodeGroupType.ApplicationTypeWorkType, sApType, sWorkType, CurrentUser))
			{
				SetValidationMessage("WorkTypeEditBox", "Invalid Work Type");
				bValid = false;
			}

			// With a work type given, the occupancy type is checked against the application type
			// and work type together, else against the application type alone. Both checks run, so
			// both boxes can get a message at once.
			if (sOccupancyType.Trim().Length > 0
				&& !(sWorkType.Trim().Length > 0
					? CDRUtils.ValidateAppTypeWorkTypeOccTypeFilterCode(CDRProductFamily.Use, sApType, sWorkType, sOccupancyType, CurrentUser)
					: CDRUtils.ValidateFilterCode(CDRProductFamily.Use, CDRFilterCodeGroupType.ApplicationTypeOccupancyType, sApType, sOccupancyType, CurrentUser)))
			{
				SetValidationMessage("OccupancyTypeEditBox", "Invalid Occupancy Type");
				bValid = false;
			}

			return bValid;
		}

		private List<IUseApplication> LoadApplications(ArrayList oKeys)
		{
			List<IUseApplication> oApplications = new List<IUseApplication>();
			// Keys that fail to load, or load no record, are skipped silently, so the list can be
			// shorter than the keys and those applications are neither shown nor changed.
			foreach (object oKey in oKeys)
			{
				IUseApplication oUseApp = (IUseApplication)NewComponent("Welririx.CDR.Use.UseApplication");
				oUseApp.UseApplicationKey = Converter.CastToInt(oKey);
				if (oUseApp.LoadByKey().IsSuccess && oUseApp.IsLoaded)
					oApplications.Add(oUseApp);
			}
			return oApplications;
		}
		#endregion
	}
}
