/*
 * Drives a modal dialog that computes and saves a valuation for a use application.
 * SetDefaultValues creates a use-application component and a valuation component and registers
 * them in CompList under the IDs held in m_Use and m_Valuation, and every later handler fetches
 * them by those IDs. InitView stores the mode and application key in applet state, loads the
 * components and opens the dialog page. The setup-lookup, setup-change and area-change handlers
 * then keep the calculated valuation in step with the chosen setup. OnValuationSave reads the
 * stored mode and key back to choose between add and update, then closes the dialog.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ComponentManager;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Summary description for UseValuationApplet.
	/// </summary>
	public class  UseValuationApplet : ChildVisualApplet
	{
		#region Constants

		/// <summary>
		/// Component ID under which the valuation component is stored in CompList and fetched by
		/// every handler; InitView also passes it to OpenModalWindow.
		/// </summary>
		private const string m_Valuation = "Valuation";
        /// <summary>
        /// Component ID for the use-application component; SetDefaultValues registers it, and
        /// InitView and OnValuationSave look it up by this value.
        /// </summary>
        private const string m_Use = "UseApplication";

        #endregion Constants

        #region Applet_Init

        public UseValuationApplet()
		{
		}

        //PURPOSE:  Determines the name of the webpage associated with
        //          this applet.
        protected override string PageUrl
        {
            get
            {
                // Relative to PagePath; InitView opens this page through OpenModalWindow.
                return PagePath + "/UseValuation.aspx";
            }
        }

        //PURPOSE:  Clean up the session
        protected override void CleanUpStateSettings()
        {
            // After the base cleanup, removes the two state entries that SetDefaultValues and
            // InitView write.
            base.CleanUpStateSettings();
            this.ClearStateValue("CurrentMode");
            this.ClearStateValue("ApplicationKey");
        }

        //PURPOSE:  Initializes the components once they are created
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            try
            {
                // Defaults for the state values that OnValuationSave reads; an empty mode is not
                // "Add", so it would take the update branch there.
                this.SaveStateValue("CurrentMode", "");
                this.SaveStateValue("ApplicationKey", 1);

                //create instance of comp object needed by this applet object
                result = base.SetDefaultValues();

                // Whatever the base call left in CompList is removed, so the list holds at most
                // the two components added below.
                if (CompList != null)
                {
                    CompList.Clear();
                }

                IUseApplication objUseNew;

                // A null from NewComponent is simply not registered.
                objUseNew = (IUseApplication)ServerApplication.NewComponent("Welririx.CDR.Use.UseApplication", null, CurrentUser);
                if (objUseNew != null)
                {
                    CompList.Add(objUseNew, m_Use);
                }

                IValuation objValuationNew;

                objValuationNew = (IValuation)ServerApplication.NewComponent("Welririx.CDR.Use.Valuation", null, CurrentUser);
                if (objValuationNew != null)
                {
                    CompList.Add(objValuationNew, m_Valuation);
                }

            }
            catch (Exception err)
            {
                // Errors are shown in an error box rather than thrown; the returned result is
                // whatever was last assigned before the exception.
                this.OpenErrorBox(err);
            }
            return result;
        }

        #endregion Applet_Init

        #region InitView

        //PURPOSE:		Initialize the applet before loading it into the form
        public Result InitView(object objKey, object objUseKey, object objMode)
        {
            Result result = Result.Success;

            try
            {
                // Mode and application key go into state first so that OnValuationSave can read
                // them back.
                this.SaveStateValue("CurrentMode", objMode);
                this.SaveStateValue("ApplicationKey", objUseKey);

                // Unboxing cast: objKey must be a boxed int, otherwise the InvalidCastException
                // ends up in the catch below.
                int nKey = (int)objKey;
                string strMode = "";

                strMode = objMode.ToString();
                // Only an existing valuation in Update mode is loaded; e.g. key 7 with "Update"
                // loads valuation 7, while key 1 or mode "Add" keeps the fresh component from
                // SetDefaultValues.
                if (nKey > 1 && strMode == "Update")
                {
                    IValuation comValuation = (IValuation)CompList.GetByID(m_Valuation);
                    comValuation.ValuationKey = nKey;
                    result = comValuation.LoadByKey();
                }

                IUseApplication comUse = (IUseApplication)CompList.GetByID(m_Use);
                comUse.UseApplicationKey = (int) objUseKey;
                // The use-application load is folded into result with Result's + operator, and the
                // combined result decides whether the dialog opens.
                result += comUse.LoadByKey();

                if (result.IsSuccess)
                {
                    // Opens the page from PageUrl as a 600 by 536 modal window, with m_Valuation
                    // as the last argument.
                    result = OpenModalWindow(PageUrl, 600, 536, m_Valuation);
                }


            }
            catch (Exception err)
            {
                this.OpenErrorBox(err);
            }
            return result;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Adds nothing to the base load; it only routes exceptions to the error box.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            try
            {
                result = base.InitialLoad();
            }
            catch (Exception err)
            {
                this.OpenErrorBox(err);
            }

            return result;
        }

        #endregion Data Access

        #region Events

        //PURPOSE:  Save
        public Result OnValuationSave()
        {
            // With no valuation component, or if page validation fails, nothing is saved, the
            // dialog stays open and Success is returned.
            Result result = Result.Success;
            IValuation comVal = (IValuation)CompList.GetByID(m_Valuation);
            IUseApplication comUse = (IUseApplication)CompList.GetByID(m_Use);

            if (comVal != null)
            {
                if (ValidatePageControls())
                {
                    // Reads back what InitView stored; any mode other than "Add", including the
                    // default empty string, takes the update path.
                    String strMode = (String) GetStateValue("CurrentMode");
                    Int32 nAppKey = (Int32) GetStateValue("ApplicationKey");
                    // Links the valuation to the application before the add or update call.
                    comVal.UseApplication.UseApplicationKey = nAppKey;
                    if (strMode == "Add")
                    {
                        result = comVal.AddValuation();
                        if (result.IsSuccess)
                        {
                            // The application's valuation is updated only after the valuation
                            // itself was stored successfully.
                            result = comUse.UpdateApplicationValuation();
                        }
                    }
                    else
                    {
                        result = comVal.UpdateValuation();
                        if (result.IsSuccess)
                        {
                            result = comUse.UpdateApplicationValuation();
                        }
                    }

                    if (result.IsSuccess)
                    {
                        // CompList is cleared and the dialog closed only after both writes
                        // succeed; on failure the dialog stays open with its components intact.
                        CompList.Clear();
                        result = this.CloseModalView(true, true);
                    }
                }
            }
            return result;
        }

        //PURPOSE:  Cancel
        public Result OnCloseValuation()
        {
            Result result = Result.Success;
            // Cancel discards the components without saving; the second CloseModalView argument is
            // false here, unlike true after a save.
            CompList.Clear();
            result = this.CloseModalView(true, false);
            return result;
        }

        //PURPOSE:  load the squarefoot lookup
        public Result OnValuationSetupPopup()
        {
            Result result = Result.Success;

            // Opens the setup lookup as a child applet and registers ValuationSetupPopupClosed as
            // the callback that receives its selection.
            result = CallChildApplet("Welririx.CDR.Use.UseValuationSetupPopupApplet", new EventDelegate(ValuationSetupPopupClosed), true);

            return result;
        }
        //PURPOSE:  process lookup result
        public Result ValuationSetupPopupClosed(params object[] val)
        {
            // Acts only when the first argument is a GridState; anything else, or no argument, is
            // ignored and Success is still returned.
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState gsArgs = val[0] as GridState;
                IValuation comVal = (IValuation)CompList.GetByID(m_Valuation);
                if (comVal != null && gsArgs.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow aRow in gsArgs.SelectedRows)
                    {
                        foreach (GridState.GridCell aCell in aRow.Cells)
                        {
                            // Only the cell bound to ValuationSetup.ValuationSetupKey is used; if
                            // several rows are selected each loads in turn, so the last row's
                            // setup remains.
                            if (aCell.Column.ID != null && aCell.Column.Bind.CompareTo("ValuationSetup.ValuationSetupKey") == 0)
                            {
                                Int32 nCols = Int32.Parse(aCell.Value.ToString());
                                // Keys of 1 or below are skipped, as with the nKey > 1 test in
                                // InitView; e.g. a cell value "12" loads setup 12.
                                if (nCols > 1)
                                {
                                    comVal.ValuationSetup.ValuationSetupKey = nCols;
                                    comVal.ValuationSetup.LoadByKey();
                                }
                            }
                        }
                    }
                }
            }
            return Result.Success;
        }
        //PURPOSE:  Called when the area changes
        public Result OnAreaChange()
        {
            Result result = Result.Success;
            // Recomputes CalculatedValuation from the current area and setup;
            // OnValuationSetupChange also calls this after loading a new setup.
            IValuation comVal = (IValuation)CompList.GetByID(m_Valuation);
            // Example: area 1000, multiplier 120.5 and modifier 1.1 give 1000 * 120.5 * 1.1 =
            // 132550; each operand is cast to decimal, so the multiplication is done in decimal.
            if (comVal != null)
            {
                //CDR has been rewritten to only utilize square footage based valuations and will ignore the unit cost
                if (comVal.ValuationSetup.UseSquareFootage)
                {
                    //valuation = multiplier * modifier * area
                    comVal.CalculatedValuation = (decimal)comVal.UseArea * (decimal)comVal.ValuationSetup.Multiplier * (decimal)comVal.ValuationSetup.ValuationModifier.ValuationModifier;
                }
                else
                {
                    // A setup without square footage yields a valuation of zero.
                    comVal.CalculatedValuation = 0.0M;
                }
            }
            return result;
        }
        //PURPOSE: Retrieve the multiplier when user changes the UseGroup, ConstructionType or ValuationModifier
        public Result OnValuationSetupChange()
        {
            Result result = Result.Success;
            // The three codes come from the page controls rather than the component, so the lookup
            // uses what the user has just entered.
            string useGroup = GetControlValue(GetDecoratedName("EBUseGroup")).ToString();
            string constCode = GetControlValue(GetDecoratedName("EBConstructionType")).ToString();
            string modCode = GetControlValue(GetDecoratedName("EBModifier")).ToString();
            // A fresh setup component is built and then looked up by the three codes through
            // LoadByID.
            IValuationSetup comValSetup = (IValuationSetup)ServerApplication.NewComponent("Welririx.CDR.ValuationSetup", null, CurrentUser);
            IValuation comVal = (IValuation)CompList.GetByID(m_Valuation);
            if (comValSetup != null && comVal != null)
            {
                comValSetup.UseGroup.Code = useGroup;
                comValSetup.ConstructionType.Code = constCode;
                comValSetup.ValuationModifier.Code = modCode;
                result += comValSetup.LoadByID();
                // A load that reports no data found is treated like a failure.
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    // The loaded setup replaces the valuation's setup, and the valuation is
                    // recomputed at once.
                    comVal.ValuationSetup = comValSetup;
                    comVal.ValuationSetup.Multiplier = comValSetup.Multiplier;
                    result += OnAreaChange();
                }
                else
                {
                    //reset the multiplier as well as the calculated valuation
                    comVal.ValuationSetup.Multiplier = 0.0;
                    // When no setup matches, the current setup's multiplier and the calculated
                    // valuation both drop to zero, so no stale figure remains.
                    comVal.CalculatedValuation = 0.0M;
                }
            }
            return result;
        }

        #endregion Events
    } 
} // End Namespace: Welririx.CDR.Use
