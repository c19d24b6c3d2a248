using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR
{
    /// <summary>
    /// The start of a new application of a CDR product: the application component (MainComponent),
    /// its applicants shown in a grid (ApplicantsGrid) with the primary applicant kept apart
    /// (PrimaryApplicantId), and the applets of the tabs (sites, contacts) bound to it.
    /// </summary>
    public class CDRStartApplicationAppletBase : VisualApplet
    {
        /// <summary>The lists of a validation: the kind of each error, its message and its description, by the error's index.</summary>
        protected enum eValidationListIndex
        {
            ErrorTypeList,
            MessageLookupList,
            DescriptionList
        }

        /// <summary>The CompList id of the application being started.</summary>
        protected string MainComponent
        {
            get { return GetStateValue<string>("MainComponent"); }
            set { SaveStateValue("MainComponent", value); }
        }

        /// <summary>The id of the grid of the applicants.</summary>
        protected string ApplicantsGrid
        {
            get { return GetStateValue<string>("ApplicantsGrid"); }
            set { SaveStateValue("ApplicantsGrid", value); }
        }

        /// <summary>The CompList id of the primary applicant.</summary>
        protected string PrimaryApplicantId
        {
            get { return GetStateValue<string>("PrimaryApplicantId"); }
            set { SaveStateValue("PrimaryApplicantId", value); }
        }

        /// <summary>Whether a search opens its result in a window of its own.</summary>
        protected bool PerformToWindow { get; set; }

        protected Result SetViewTabTitle(string title)
        {
            Title = title;
            return Result.Success;
        }

        /// <summary>Whether the responsible account holder differs from the applicant that holds it now.</summary>
        protected virtual Result HasResponsibleAccountHolderChanged(ref bool hasRespAccountHolderChanged)
        {
            hasRespAccountHolderChanged = false;
            return Result.Success;
        }

        /// <summary>Removes the applicants of the rows selected in the grid from the collection.</summary>
        protected Result DeleteApplicant<T>(T applicants, string gridId) where T : IComponentCollection
        {
            GridState state = GetControlValue(gridId) as GridState;
            if (state == null || state.SelectedRows.Count == 0)
                return OpenMessageBox("Select a row from the grid.");
            foreach (GridState.GridRow row in state.SelectedRows)
                applicants.RemoveByKey(Converter.CastToInt(row.Key));
            return state.Refresh(false);
        }

        /// <summary>The application has no primary applicant any more: the primary applicant of CompList is an empty one.</summary>
        protected Result ResetAccountHolder(ICommonApplication application, string primaryApplicantId)
        {
            ICommonApplicant holder = null;
            Result result = application.GetPrimaryApplicant(ref holder);
            CompList.RemoveByID(primaryApplicantId);
            if (holder != null)
                CompList.Add(holder, primaryApplicantId);
            return result;
        }

        /// <summary>Shows the grid's column of the responsible account holder where the application type
        /// has the applicants hold the account, else the column of the primary applicant.</summary>
        /// <summary>Shows the check box of the responsible account holder where the type has an applicant hold
        /// the account (with billing), checked as the applicant is.</summary>
        protected Result SetRespAccountHolderCheckBoxProperties(ICommonApplicationType type, ICommonApplicant applicant, string checkBoxId, bool hasTypeChanged)
        {
            return ApplicantGridColumns.ShowCheckBox(type, applicant, checkBoxId, CurrentUser.HasPurchasedServerLicense("CDR Billing"), Page.AddCommand);
        }

        protected Result ShowHideRespAccountHolderGridColumn(object grid, ICommonApplicationType type, string primaryColumnId, string respAccountHolderColumnId)
        {
            return ApplicantGridColumns.Show(grid, type, primaryColumnId, respAccountHolderColumnId, Page.AddCommand);
        }
    }
}
