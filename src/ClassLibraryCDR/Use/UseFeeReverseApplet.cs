/*
 * Modal form that reverses one payment of a Use application. SetDefaultValues registers an
 * application component and a fee payment component. InitView loads both by key and refuses to
 * open unless the payment belongs to that application. OnReversePayment then asks the application
 * record to reverse the payment by its key, passing the comments entered.
 */
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Reverses a payment of an application (one in paid status): its fees are unpaid again.
    /// Closes with true when reversed.
    /// </summary>
    public class UseFeeReverseApplet : ChildVisualApplet
    {
        private const string m_Use = "UseApplication";
        private const string m_Payment = "Payment";

        protected override string PageUrl
        {
            get { return PagePath + "/UseFeeReverse.aspx"; }
        }

        protected override Result SetDefaultValues()
        {
            // Both components are registered under fixed ids, so InitView and OnReversePayment
            // share them.
            CompList.Add(NewComponent("Welririx.CDR.Use.UseApplication"), m_Use);
            CompList.Add(NewComponent("Welririx.CDR.FeePayment"), m_Payment);
            return base.SetDefaultValues();
        }

        public Result InitView(object useKey, object paymentKey)
        {
            IUseApplication use = (IUseApplication)CompList.GetByID(m_Use);
            FeePayment payment = (FeePayment)CompList.GetByID(m_Payment);
            use.UseApplicationKey = Converter.CastToInt(useKey);
            payment.PaymentKey = Converter.CastToInt(paymentKey);
            // The checks short-circuit, so a missing application skips loading the payment. A
            // payment whose Application key differs from the loaded application's key gets the
            // same message: for example, payment 7 of application 12 opened with application 15 is
            // refused.
            if (use.LoadByKey().IsNoDataFound || payment.LoadByKey().IsNoDataFound || payment.Application != use.Application.ApplicationKey)
                return new Result(1, ResultSeverity.Error, "There is no payment " + paymentKey + " of application " + useKey + ".");
            return OpenModalWindow(PageUrl, 600, 300, "Reverse Payment");
        }

        public Result OnReversePayment()
        {
            // When validation fails, Success is returned, so the form stays open with its control
            // messages.
            if (!ValidatePageControls())
                return Result.Success;
            IUseApplication use = (IUseApplication)CompList.GetByID(m_Use);
            FeePayment payment = (FeePayment)CompList.GetByID(m_Payment);
            // Only the payment key goes to the application record, and the record performs the
            // reversal.
            Result result = use.Application.ReversePayment(payment.PaymentKey, Converter.CastToString(GetControlValue("ebComments")));
            // On failure the result is returned and the window stays open.
            return result.IsSuccess ? CloseView(true) : result;
        }
    }
}
