using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR
{
    /// <summary>
    /// Changes the type and the sites of an application (CompList id MainComponent); where the
    /// billing account goes with the site, the account changes too (only with billing).
    /// </summary>
    public class CDRChangeSiteAppletBase : ChildVisualApplet
    {
        protected string MainComponent
        {
            get { return GetStateValue<string>("MainComponent"); }
            set { SaveStateValue("MainComponent", value); }
        }

        protected BillingAccountChangeTransferType ChangeAccountTransferType
        {
            get { return GetStateValue<BillingAccountChangeTransferType>("ChangeAccountTransferType"); }
            set { SaveStateValue("ChangeAccountTransferType", value); }
        }

        /// <summary>The billing account changes with the site: the stand-in has no billing.</summary>
        protected virtual void ChangeAccount()
        {
        }

        /// <summary>Whether the application's billing account changes with its new site (only with billing).</summary>
        protected Result HasAccountChanged(ICommonApplication application, short accountTypeConfiguration)
        {
            return Result.Success;
        }

        protected Result UpdateAccountKey(ICommonApplication application)
        {
            return ((Component)application).Update();
        }

        protected bool TransferRequiresApproval()
        {
            return CurrentUser.HasPurchasedServerLicense("CDR Billing") && ChangeAccountTransferType != BillingAccountChangeTransferType.None;
        }

        /// <summary>
        /// Checks the site applets of the view (the address entry ...) and takes the site each one
        /// gives (its PrimaryKey) into the component path it is bound to. Sites checked so are a
        /// Warning: the applet stores the application's sites only after that.
        /// </summary>
        protected override Result ValidateChildApplets()
        {
            Result result = base.ValidateChildApplets();
            if (!result.IsSuccess)
                return result;
            foreach (VisualDelegate child in ChildDelegates)
            {
                object key = child.Bind == null ? null : GetDelegateProperty(child, "PrimaryKey");
                if (key != null)
                    SetComponentProperty(child.Bind, key);
            }
            return SitesChecked(result);
        }

        private static Result SitesChecked(Result result)
        {
            return new Result(result.Code, ResultSeverity.Warning, result.Description);
        }
    }
}
