/*
 * Modal form that adds one fee to an existing Use application. SetDefaultValues registers an empty
 * application component, InitView loads it by key, and OnSaveFee adds the fee code and amount from
 * the page to the loaded application's Application record.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Adds a fee (fee code and amount) to an application. Closes with true when a fee was
    /// added, with "Close" when not.
    /// </summary>
    public class UseFeeCreateApplet : ChildVisualApplet
    {
        private const string m_Use = "UseApplication";

        protected override string PageUrl
        {
            get { return PagePath + "/UseFeeCreate.aspx"; }
        }

        protected override Result SetDefaultValues()
        {
            // Registering the component here lets InitView and OnSaveFee find the same component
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
            return OpenModalWindow(PageUrl, 500, 300, "Add Fee");
        }

        public Result OnSaveFee()
        {
            // When validation fails, Success is returned, so the form stays open with its control
            // messages.
            if (!ValidatePageControls())
                return Result.Success;
            IUseApplication use = (IUseApplication)CompList.GetByID(m_Use);
            Result result = use.Application.AddFee(Converter.CastToString(GetControlValue("ddbFeeCode")), Convert.ToDecimal(GetControlValue("ebAmount")));
            // On failure the result is returned without closing, so the user can correct the input
            // and try again.
            return result.IsSuccess ? CloseView(true) : result;
        }

        public Result OnCloseFee()
        {
            // Closes with the string "Close" rather than true, so the caller can tell a cancel
            // from an added fee.
            return CloseView("Close");
        }
    }
}
