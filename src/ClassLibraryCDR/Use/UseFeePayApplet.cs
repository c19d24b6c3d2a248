/*
 * Modal form that pays a Use application's unpaid fees with one payment. SetDefaultValues
 * registers an application component, InitView loads it by key, and OnPayFees passes the comments
 * box to the application record's PayFees and closes with true on success.
 */
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Pays all the unpaid fees of an application with one payment; closes with true when paid.
    /// </summary>
    public class UseFeePayApplet : ChildVisualApplet
    {
        private const string m_Use = "UseApplication";

        protected override string PageUrl
        {
            get { return PagePath + "/UseFeePay.aspx"; }
        }

        protected override Result SetDefaultValues()
        {
            // Registering the component here lets InitView and OnPayFees find the same component
            // under this id.
            CompList.Add(NewComponent("Welririx.CDR.Use.UseApplication"), m_Use);
            return base.SetDefaultValues();
        }

        public override Result InitView(object useKey)
        {
            IUseApplication use = (IUseApplication)CompList.GetByID(m_Use);
            use.UseApplicationKey = Converter.CastToInt(useKey);
            // An unknown key returns an error, and the window is not opened.
            if (use.LoadByKey().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "There is no application " + useKey + ".");
            return OpenModalWindow(PageUrl, 600, 400, "Pay Fees");
        }

        public Result OnPayFees()
        {
            IUseApplication use = (IUseApplication)CompList.GetByID(m_Use);
            // No page validation runs before paying; the comments are the only input taken from
            // the page.
            Result result = use.Application.PayFees(Converter.CastToString(GetControlValue("ebComments")));
            // On failure the result is returned and the window stays open.
            return result.IsSuccess ? CloseView(true) : result;
        }
    }
}
