using System;

using Welririx.Core;
using Welririx.Security.Authentication;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.WebControls;
using Welririx.UI.Web.Controls;
using Welririx.Setup;
using Welririx.CDR.Project;
using Welririx.CDR.ProjectApplicationApplet;
using Welririx.CDR.Address;
using Welririx.CDR.Administration;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// The UI Code file for use Application part.
    /// </summary>
    public partial class UseApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        /// <summary>
        /// Error codes for failures while building a detail. The values 1 to 5 are distinct and
        /// should stay that way so a code points to a single step.
        /// </summary>
        private struct DetailErrors
        {
            /// <summary>
            /// Extracting the parent failed.
            /// </summary>
            public const int ParentCastError = 1;
            /// <summary>
            /// Extracting the detail failed.
            /// </summary>
            public const int DetailCastError = 2;
            /// <summary>
            /// Creation of agency fails
            /// </summary>
            public const int AgencyCreateError = 3;
            /// <summary>
            /// Creation of detail fails
            /// </summary>
            public const int DetailCreateError = 4;
            /// <summary>
            /// This means during refresh of detail collection, error occurs.
            /// </summary>
            public const int DetailCollectionCreateError = 5;
        }

        /// <summary>
        /// Summary description for   Validation Errors that may occur to Use.
        /// </summary>
        public enum eValidationErrors
        {
            /// <summary>
            /// Use Business >>Errors related to ApplicationType
            /// </summary>
            ApplicationTypeError = 1,
            /// <summary>
            /// This means no project number is specified.
            /// </summary>
            ProjectNumberError,
            /// <summary>
            /// This means no primary site is specified in Use.
            /// </summary>
            PrimarySiteError,
            /// <summary>
            /// This is true when site is copied already for the associated project.
            /// </summary>
            AssociatedSiteError,
            /// <summary>
            /// This means either name is not specified or primary checkbox is not checked
            /// </summary>
            ApplicantError,
            /// <summary>
            /// This means start job estimation box is not a valid number
            /// </summary>
            InvalidJobEstimationError,
            /// <summary>
            /// This is true when sql error occurs or a use is blocked from validation with some message
            /// </summary>
            ConstraintError,
            /// <summary>
            /// This occurs when add-on value table is not populated properly
            /// </summary>
            ValueError,
            /// <summary>
            /// This means agency is not specified
            /// </summary>
            AgencyError,
            /// <summary>
            /// This means application type is not specified or invalid
            /// </summary>
            ApplicationError
        }

        private Result LoadSiteRule()
        {
            Result result = Result.Success;

            // The site rule's result is combined with the tab fill result. Copying from the
            // project only happens when the combined result is a success.
            result = this.FillTab("tpApplInfo", "tpgApplSites", PagePath + "/UseDetailBlankPage.ascx");

            //call the site rule.....
            result += this.Rule_swpSites();

            // The project's location is copied onto the use only when the primary site is hidden.
            if (result.IsSuccess && this.PrimarySiteNoShow == true)
            {
                IUseApplication oUse = (IUseApplication)CompList.GetByID(m_CDRUSE);

                // Only an associated project key above 1 triggers the copy. Because of
                // short-circuiting, the state value is read only when the use exists. If no value
                // is stored, unboxing it to int throws.
                if (oUse != null && ((int)this.GetStateValue("AssocProjNo")) > 1)
                {
                    IProjectApplication oProject = (IProjectApplication)this.NewComponent("Welririx.CDR.Project.ProjectApplication");
                    if (oProject != null)
                    {
                        oProject.ProjectApplicationKey = (int)this.GetStateValue("AssocProjNo");
                        oProject.LoadByKey();
                        // Address, parcel and property all come from the same loaded project, so
                        // the use's location stays consistent.
                        oUse.Address = oProject.Address;
                        oUse.Parcel = oProject.Parcel;
                        oUse.Property = oProject.Property;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks to see if the application type has a detail to log.
        /// </summary>
        /// <param name="oUse">Use or Parent to Detail that you are starting</param>
        /// <returns></returns>
        private bool HasStartDetails(IUseApplication oUse)
        {
            bool bHasStartDets = false;

            // An empty application type code means there are no details to check. A null code
            // would throw here.
            if (oUse.ApplicationType.ApplicationType.Length > 0)
            {
                foreach (IApplicationDetailType oAppDetType in oUse.ApplicationType.ApplicationDetailTypes)
                {
                    if (oAppDetType.IsShownInStartApplication)
                    {
                        // A detail type qualifies when its add-on state is the initial one or has
                        // no code. The code is trimmed, so a blank-only code counts as none.
                        if (oAppDetType.AddOnProcessState.IsInitialProcessState || oAppDetType.AddOnProcessState.Code.Trim() == "")
                        {
                            if (oAppDetType.IsEffective == true)
                            {
                                bHasStartDets = true;
                                // One qualifying effective detail type is enough, so the search
                                // stops at the first match.
                                break;
                            }
                        }
                    }
                }
            }
            return bHasStartDets;
        }

        /// <summary>
        /// Predicate that picks the responsible account holder out of a list of applicants.
        /// </summary>
        private static bool PrimaryHolder(IApplicant x)
        {
            return x.IsRespAccountHolder;
        }
    }

}
