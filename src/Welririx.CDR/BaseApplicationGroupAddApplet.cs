using Welririx.Core;
using Welririx.UI.Web;
using Welririx.CDR.Use;

namespace Welririx.CDR
{
    /// <summary>
    /// Creates a group of applications from a saved one, one per site: the product's applet
    /// collects the sites and the copy options and creates the applications
    /// (OnCreateApplicationGroup); this base copies the details and knows when an applicant must be
    /// entered first.
    /// </summary>
    public class BaseApplicationGroupAddApplet : ChildVisualApplet
    {
        /// <summary>The result code of an application type that needs a primary applicant for its billing account.</summary>
        protected const int PrimaryApplicantNeeded = 2290980;

        protected bool HasCDRBillingLicense
        {
            get { return CurrentUser.HasPurchasedServerLicense("CDR Billing"); }
        }

        /// <summary>Creates the applications (the product's applet does it).</summary>
        public virtual Result OnCreateApplicationGroup()
        {
            return Result.Success;
        }

        /// <summary>Goes on after the applicant was entered.</summary>
        protected virtual Result CheckContinue()
        {
            return OnCreateApplicationGroup();
        }

        protected string GetEditApplicantWindowTitle()
        {
            return "Applicant";
        }

        /// <summary>Whether the applicant entered is the primary one: where the application type has an
        /// applicant hold the account, the user marks it; else every applicant entered here is.</summary>
        protected Result GetSetPrimaryApplicantCheckBoxProperties(CDRRespAccountHolder holder, string checkBoxId, ref bool primaryApplicantType, ref bool respApplicant)
        {
            primaryApplicantType = holder == CDRRespAccountHolder.Applicant;
            respApplicant = !primaryApplicantType || GetControlValue<bool>(checkBoxId);
            return SetControlAttribute(checkBoxId, "Visible", primaryApplicantType && HasCDRBillingLicense);
        }

        /// <summary>Code PrimaryApplicantNeeded when the type's account needs a primary applicant and the application has none.</summary>
        protected Result NeedPrimaryApplicant(ICommonApplication application, ICommonApplicationType type)
        {
            ICommonApplicant primary = null;
            application.GetPrimaryApplicant(ref primary);
            if ((CDRAccountTypeConfiguration)type.AccountType == CDRAccountTypeConfiguration.PrimaryMandatory && primary == null)
                return new Result(PrimaryApplicantNeeded, ResultSeverity.Success, "A primary applicant is needed.");
            return Result.Success;
        }

        /// <summary>Adds to the new application its start details (CopyEnhancedCompDetails).</summary>
        protected Result CopyStartDetails<T>(IApplicationDetailCollection target, IApplicationDetailCollection source, bool copyValues)
        {
            return new CopyEnhancedCompDetails(this).CopyStartDetails<T>(target, source, copyValues);
        }

        /// <summary>Gives the new application's details the values of the source's details of the same types.</summary>
        protected Result CopyDetails(IApplicationDetailCollection target, IApplicationDetailCollection source)
        {
            Result result = Result.Success;
            foreach (IApplicationDetail detail in target)
                foreach (IApplicationDetail from in source)
                    if (from.ApplicationDetailType.ApplicationDetailTypeKey == detail.ApplicationDetailType.ApplicationDetailTypeKey)
                    {
                        detail.Value = from.Value;
                        result += detail.UpdateApplicationDetail();
                        break;
                    }
            return result;
        }

        /// <summary>Copies the agency's own data of the application: the stand-in host has no agency extensions.</summary>
        protected Result CreateAgencyApplicationData(IUseApplication target, IUseApplication source, bool copy)
        {
            return Result.Success;
        }

        /// <summary>Shows what failed, and goes on.</summary>
        protected Result HandleUserErrors(Result result)
        {
            if (!result.IsSuccess && result.Description.Trim().Length > 0)
                OpenMessageBox(result.Description);
            return result.IsSuccess ? result : Result.Success;
        }
    }
}
