/*
 * Handles actions in a use application viewer applet built on ApplicationViewerBaseApplet. Sites
 * picked on a map arrive as a ComponentList, and each entry becomes a new associated property
 * record keyed by address, parcel, property or asset. Those records go one at a time to
 * OnAssocPopupClosed. The supervisor override opens a child applet only when the application under
 * m_APPL has a next process state and is not in a completed one, with OnApplicationReload as the
 * callback. GetCDRApplicationObject gives the base class the general application object behind
 * that same use application.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Database;
using Welririx.Industry;
using Welririx.UserInterface;
using Welririx.UI.Web.Events;
using Welririx.CDR.Common;
using Welririx.CDR;
using Welririx.Property;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Caching;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
    public partial class UseApplicationViewerApplet :  Welririx.CDR.ApplicationViewerBaseApplet 
	{

        private string m_UseApp = "ProjectUseApplication";
        private string m_PageURL = "";
        private string m_PropertyTabURL = "";
        // reference string for key from popup
        private string m_KeyFromPopup = "KeyFromPopup";

        #region Web Form Designer generated code
        /// <summary>
        /// Holds a static result code; a static field on a struct is shared by the type rather than
        /// stored in each value, and it starts at 0 by language default.
        /// </summary>
        public struct ResultCodesApplet
		{
			public static long ComponentIsNull;
		}

		/// <summary>
		/// Members take the implicit values 0 and 1 in declaration order, so inserting a member
		/// before an existing one changes that member's number.
		/// </summary>
		public enum CustomResultCodes
		{
			GridStateIsNull,
			ComponentFromCompListIsNull
		}


		#endregion

        /// <summary>
        /// Returns Result.Success on every path, since the results of OnAssocPopupClosed and
        /// OpenMessageBox are never assigned to result.
        /// </summary>
        public Welririx.Core.Result OnSelectAssocSitesFromMapDrawer(Welririx.Core.Business.ComponentList complist)
        {
            // This is triggered from OnSelect
            Result result = Result.Success;

            // The cast goes through object, so it is checked at run time; an enumerator that is
            // not an IDictionaryEnumerator throws InvalidCastException here, and the null check
            // below catches only a null result.
            System.Collections.IDictionaryEnumerator enumerator = (System.Collections.IDictionaryEnumerator)(object)complist.GetEnumerator();
            if (enumerator != null)
			{
				while (enumerator.MoveNext())
                {
					// A fresh one-element array per entry, so each OnAssocPopupClosed call gets
					// its own argument.
					object[] args = new Object[1];
                    // The as cast yields null for a value that is not an IComponent, which sends
                    // that entry to the message box branch.
                    Welririx.Core.Business.IComponent complistcomponent = enumerator.Value as Welririx.Core.Business.IComponent;
                    IAssociatedProperty newAssoc = this.NewComponent<IAssociatedProperty>();

                    if (complistcomponent != null)
                    {
                            // The tests run in this order, so a component that implements several
                            // of these interfaces takes the first match; for example, one that is
                            // both IAddress and IParcel becomes an Address association. If none
                            // match, newAssoc keeps the key and Type it had when created and is
                            // still passed on.
                            if (complistcomponent is Welririx.Property.IAddress)
                            {
                                newAssoc.Address.AddressKey = ((Welririx.Property.IAddress)complistcomponent).AddressKey;
                                newAssoc.Type = ApplicationSiteOption.Address;
                            }
                            else if (complistcomponent is Welririx.Property.IParcel)
                            {
                                newAssoc.Parcel.ParcelKey = ((Welririx.Property.IParcel)complistcomponent).ParcelKey;
                                newAssoc.Type = ApplicationSiteOption.Parcel;
                            }
                            else if (complistcomponent is Welririx.Property.IPropertyInformation)
                            {
                                newAssoc.Property.PropertyKey = ((Welririx.Property.IPropertyInformation)complistcomponent).PropertyKey;
                                newAssoc.Type = ApplicationSiteOption.Property;
                            }
                            else if (complistcomponent is Welririx.AssetManagement.IAsset)
                            {
                                newAssoc.Asset.AssetKey = ((Welririx.AssetManagement.IAsset)complistcomponent).AssetKey;
                                newAssoc.Type = ApplicationSiteOption.Asset;
                            }
                           
                            // Called once per entry, so picking three sites makes three separate
                            // OnAssocPopupClosed calls with one association each.
                            args[0] = newAssoc;
                            OnAssocPopupClosed(args);

                    }
                    else
                    {
                        // Shown for each entry that is not an IComponent; the loop then moves on
                        // to the next entry.
                        OpenMessageBox("Unable to get UseApplication from the CompList.");
                    }

                }
            }

            return result;
        }

        /// <summary>
        /// This event is fired when the supervisor override button is clicked.
        /// Supervisors are given the ability to move an application from its current state to a different 
        /// state under special cases.
        /// </summary>
        public Result OnSupervisorOverride()
        {
            Result result = Result.Success;
            
            // The explicit cast throws if the component under m_APPL is some other type; a null
            // lookup skips straight to the return.
            IUseApplication app = (IUseApplication)this.CompList.GetByID(m_APPL);
            // Keys of 1 or lower skip the override and return Success with no message.
            if (app != null && app.UseApplicationKey > 1)
            {
                IApplicationProcessState nextState;

                // Only nextState drives the choice below; the Result from this call is replaced by
                // whichever branch runs.
                result = app.GetNextProcessState(out nextState);

                // Both conditions must hold: a next state exists and the current state is not a
                // completed one. The child applet receives the application key, and
                // OnApplicationReload is its event delegate.
                if (nextState != null && !app.ProcessState.IsCompletedProcessState)
                    result = CallChildApplet("Welririx.CDR.Use.UseSupervisorOverrideApplet", new EventDelegate(this.OnApplicationReload), new Object[] { app.UseApplicationKey });
                else
                {			
                    string message = "";
                
                    // The text is read from the localized strings by key, so changing the wording
                    // means editing that resource.
                    message = LoadLocalString("OverrideNextStateNotAvailable");
                    result = OpenMessageBox(message);
                }
            }
            return result;
        }


		#region CDR Applet template functions
		/// <summary>
		/// Reads the same m_APPL entry as OnSupervisorOverride and returns its Application, or null
		/// when no use application is found there.
		/// </summary>
		protected override Welririx.CDR.IApplication GetCDRApplicationObject()
		{
			Result result = Result.Success;
			IUseApplication useApp = (IUseApplication)this.CompList.GetByID(m_APPL);
            if (useApp != null)
            {
                return useApp.Application;
            }			
            return null;
		}
		#endregion		
		
	}
}
