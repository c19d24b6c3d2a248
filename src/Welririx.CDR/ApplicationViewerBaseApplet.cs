using System;
using System.Collections;
using System.Collections.Specialized;
using Welririx.Core;
using Welririx.CDR.Use;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR
{
    /// <summary>
    /// The information viewer of an application: one application out of the ones a search found,
    /// with its header, its tab pages (each filled by the Rule the tab names, registered in TabIds
    /// so that a reload can fill them again) and the access to its areas.
    /// </summary>
    public class ApplicationViewerBaseApplet : InfoViewerApplet
    {
        #region Properties
        protected bool HasViewAccess
        {
            get { return GetStateValue<bool>("HasViewAccess"); }
            set { SaveStateValue("HasViewAccess", value); }
        }

        /// <summary>The decoration of the controls of the tab pages' view.</summary>
        protected string TabDecorator
        {
            // This never returns null (unset gives ""), so it can be joined to control ids.
            get { return GetStateValue<string>("TabDecorator") ?? ""; }
            set { SaveStateValue("TabDecorator", value); }
        }

        /// <summary>The decoration of the controls of the tab page shown now.</summary>
        protected string DecoratorTabPane
        {
            get { return GetStateValue<string>("DecoratorTabPane") ?? ""; }
            set { SaveStateValue("DecoratorTabPane", value); }
        }

        /// <summary>The tab pages filled so far, by name (TabStruct: page id and rule).</summary>
        protected IDictionary TabIds
        {
            get
            {
                // The dictionary is created on first use and saved at once, so entries that
                // AddTabId adds go into the stored one.
                IDictionary ids = (IDictionary)GetStateValue("TabIds");
                if (ids == null)
                    SaveStateValue("TabIds", ids = new HybridDictionary());
                return ids;
            }
            set { SaveStateValue("TabIds", value); }
        }

        protected bool UseDefaultTab
        {
            get { return GetStateValue<bool>("UseDefaultTab"); }
            set { SaveStateValue("UseDefaultTab", value); }
        }

        protected string CurrentFeesSubtab
        {
            get { return GetStateValue<string>("CurrentFeesSubtab"); }
            set { SaveStateValue("CurrentFeesSubtab", value); }
        }

        protected bool UseCDRBilling
        {
            get { return GetStateValue<bool>("UseCDRBilling"); }
            set { SaveStateValue("UseCDRBilling", value); }
        }
        #endregion

        #region Methods
        protected Result AddTabId(string name, string clientId, string rule)
        {
            // A later call with the same name replaces the entry, so a tab filled twice is
            // refilled only once on reload.
            TabIds[name] = new TabStruct { ClientId = clientId, Rule = rule };
            return Result.Success;
        }

        /// <summary>A key handed in an array of one (as zoom links do) is the key itself.</summary>
        protected object UnwrapArray(object key)
        {
            object[] keys = key as object[];
            // This unwraps recursively, so [[5]] gives 5. Empty arrays and arrays of two or more
            // are returned as they are.
            return keys != null && keys.Length == 1 ? UnwrapArray(keys[0]) : key;
        }

        public override Result InitView()
        {
            // Without a page URL, no page is set.
            return PageUrl == null ? Result.Success : SetViewPage(PageUrl);
        }

        public override Result InitView(object key)
        {
            return InitInfoViewer(UnwrapArray(key), null);
        }

        protected override Result InitialLoad()
        {
            return Result.Success;
        }

        /// <summary>The viewed application as an application of the CDR product.</summary>
        protected virtual IApplication GetCDRApplicationObject()
        {
            // The base viewer has no application, so GetResponsibleAccountHolderName gives ""
            // unless an override returns one.
            return null;
        }

        /// <summary>Reloads the viewed component and fills the tabs filled so far again.</summary>
        public virtual Result OnApplicationReload(params object[] keys)
        {
            Result result = Result.Success;
            // The values are copied first because each rule calls AddTabId, which writes to
            // TabIds; changing the dictionary while it is being enumerated throws. The results of
            // all tabs are added together.
            foreach (TabStruct tab in new ArrayList(TabIds.Values))
                result += CallEventProc(VContext, tab.Rule, null, tab.ClientId);
            return result;
        }

        /// <summary>Hooks of the product's viewer: access to the tabs by application type, the header's
        /// text and the access to the fees area.</summary>
        protected virtual Result SetAccessFromApType(TabPane tabPane)
        {
            return Result.Success;
        }

        protected virtual Result SetHeaderAreaText()
        {
            return Result.Success;
        }

        protected virtual Result SetAccessOnFeesArea()
        {
            return Result.Success;
        }

        /// <summary>The fees tab: the product's fee view ("Use" viewer: UseApplViewerTabFees.ascx, the billing
        /// form UseApplViewerTabFeesBilling.ascx with CDR Billing), then the access to the fees area.</summary>
        public Result Rule_swpFees(params object[] keys)
        {
            // Only subclasses whose name contains "ApplicationViewerApplet" may call this;
            // otherwise IndexOf gives -1 and Substring throws. For example,
            // "UseApplicationViewerApplet" gives "Use".
            string product = GetType().Name.Substring(0, GetType().Name.IndexOf("ApplicationViewerApplet"));
            // keys[0] must be the tab page's client id as a string. For "Use" with CDR Billing on,
            // the path ends "/UseApplViewerTabFeesBilling.ascx".
            Result result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/" + product + "ApplViewerTabFees" + (UseCDRBilling ? "Billing" : "") + ".ascx");
            // Registering the tab makes OnApplicationReload fill the fees tab again.
            AddTabId("Fees", (string)keys[0], "Rule_swpFees");
            // Access is set after the tab is filled, so it applies to the controls just loaded.
            return result + SetAccessOnFeesArea();
        }

        /// <summary>Deletes the components of the rows deleted from a grid bound to a collection (those deleted already are
        /// passed over: an override may call this once per deleted key).</summary>
        protected virtual Result DeleteGridRows(GridState gs)
        {
            Result result = Result.Success;
            Welririx.Core.Business.IComponentCollection collection = gs.DataSource as Welririx.Core.Business.IComponentCollection;
            // A grid that is not bound to a component collection deletes nothing.
            if (collection == null)
                return result;
            // For each deleted key, the first component with that key is deleted. Keys with no
            // match are passed over.
            foreach (object key in gs.DeletedKeys)
                foreach (object item in collection)
                    if (item is Component && ((Component)item).PrimaryKey == Converter.CastToInt(key))
                    {
                        result += ((Component)item).Delete();
                        break;
                    }
            // Removal happens in a second pass because removing items while the collection is
            // being enumerated above would break that loop.
            foreach (object key in gs.DeletedKeys)
                collection.RemoveByKey(Converter.CastToInt(key));
            return result;
        }

        /// <summary>The search group box of the viewer's search page.</summary>
        protected Result RegisterSearchGB()
        {
            SaveStateValue("SearchGB", "GBSearch");
            return Result.Success;
        }

        protected Result CollapseSearchGB()
        {
            // Without a registered box, the default id "GBSearch" is used.
            return SetControlAttribute(GetStateValue<string>("SearchGB") ?? "GBSearch", "Collapsed", true);
        }

        /// <summary>Shows the bound grids' components anew.</summary>
        protected Result UpdateGridStates()
        {
            Result result = Result.Success;
            foreach (Grid grid in ViewGrids())
                result += grid.State.Refresh(true);
            return result;
        }

        protected Result RefreshFeeGrids()
        {
            Result result = Result.Success;
            // Ids are matched case-insensitively on "Fee" or "Payment" anywhere in them, such as
            // "grdFees" or "gridPayments".
            foreach (Grid grid in ViewGrids())
                if (grid.ID.IndexOf("Fee", StringComparison.OrdinalIgnoreCase) >= 0 || grid.ID.IndexOf("Payment", StringComparison.OrdinalIgnoreCase) >= 0)
                    result += grid.State.Refresh(true);
            return result;
        }

        /// <summary>After the fees changed: the fee grids and the status follow.</summary>
        public Result UpdateFees(params object[] values)
        {
            // Every tab filled so far is filled again, not only the fees tab.
            return OnApplicationReload(values);
        }

        /// <summary>Hands the current values to the applets the view holds.</summary>
        protected Result ToChildApplets()
        {
            return ValidateChildApplets();
        }

        protected Result SetAccountNumber(object account)
        {
            // A null account clears the label.
            return SetControlValue("labelBillingAccountNumber", account == null ? "" : PropertyPath.Eval(account, "Number"));
        }

        protected string GetResponsibleAccountHolderName()
        {
            ICommonApplicant holder = null;
            ICommonApplication common = GetCDRApplicationObject() as ICommonApplication;
            // "" is returned when there is no common application, GetPrimaryApplicant fails, or it
            // gives no holder.
            if (common == null || !common.GetPrimaryApplicant(ref holder).IsSuccess || holder == null)
                return "";
            return DataStore.Text(PropertyPath.Eval(holder, "Contact.Identity.LastName"));
        }

        protected Result ShowHideRespAccountHolderGridColumn(object grid, ICommonApplicationType type, string primaryColumnId, string respAccountHolderColumnId)
        {
            return ApplicantGridColumns.Show(grid, type, primaryColumnId, respAccountHolderColumnId, Page.AddCommand);
        }

        /// <summary>The constraints of the application type's milestone.</summary>
        protected T GetConstraints<T>(int milestoneKey) where T : IConstraintCollection
        {
            T constraints = NewComponent<T>();
            // The milestone is set before Load, so only that milestone's constraints are loaded.
            constraints.Milestone = milestoneKey;
            constraints.Load();
            return constraints;
        }

        private ArrayList ViewGrids()
        {
            ArrayList grids = new ArrayList();
            // Only controls that are Grid instances are kept.
            foreach (object control in ViewControls())
                if (control is Grid)
                    grids.Add(control);
            return grids;
        }
        #endregion
    }
}
