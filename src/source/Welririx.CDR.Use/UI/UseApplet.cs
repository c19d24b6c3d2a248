/*
 * Event handlers and helpers of the Use application applet. They work on business components kept
 * in CompList under fixed IDs: the application under m_CDRUSE, the primary applicant under
 * m_COMPID_PRIMARYAPPLICANT, the applicant being edited under m_APUSEAPL, and a temporary
 * applicant copy under m_COMPID_TEMPAPPLICANTS. Applicant rows are edited through the
 * UseApplicantEditApplet child applet. Before its save callback OnUseApplicantEditSave runs,
 * SaveApplicantValues must store a snapshot of the applicants; OnUseApplicantEditSave rebuilds the
 * links from that snapshot and then deletes it. The GroupAddPending and BulkAddGridFlag flags link
 * the group add child applet to its close callback and to save and close. The LastEnteredSite
 * state value stops the owner refresh from repeating for a site it has already handled.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

// Welririx Framework Namespaces
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.ExceptionHandling;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using DateTimeRadioButtonList = Welririx.UI.Web.Controls.DateTimeRadioButtonList;
using Label = Welririx.UI.Web.Controls.Label;
using List = Welririx.UI.Web.Controls.List;
using TextBox = Welririx.UI.Web.Controls.TextBox;

// Welririx Solution Namespaces
using Welririx.Property;
using Welririx.CDR.Common;

namespace Welririx.CDR.Use
{
    public partial class UseApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        /// <summary>
		/// Adds the linked apps.
		/// </summary>
		/// <param name="dKey">The key.</param>
		/// <returns></returns>
        public Result OnZoomLinkedApp(object dKey)
        {
            // Failures inside the try block are returned as an error Result rather than thrown.
            Result result = Result.Success;
            // This cast runs before the try block, so dKey must be a boxed int; any other value
            // throws to the caller instead of becoming an error Result.
            int lProdKey = (int)dKey;

            short family = 0;
            try
            {
                // When the application grid has a selected row, the product key and family come
                // from its first selected row and replace the key passed in as dKey.
                GridState gardApp = (GridState)GetControlValue(GetDecoratedName("gdApplication"));
                if (gardApp != null && gardApp.SelectedRows.Count > 0)
                {
                    lProdKey = (int)gardApp.SelectedRows[0].Cells["gcApProdKey"].Value;
                    family = (short)gardApp.SelectedRows[0].Cells["gcFamilyEnum"].Value;
                    // Only the Use family opens a viewer. Any other family falls through the
                    // switch, and the method returns Success without doing anything.
                    switch (family)
                    {
                        case (short)CDRProductFamily.Use:
                            // Keys of 1 or less are not treated as saved applications, so no
                            // viewer is opened for them.
                            if (lProdKey > 1)
                                CallChildApplet("Welririx.CDR.Use.UseApplicationViewerApplet", null, lProdKey);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception becomes an Error result with code -1 that carries the exception.
                result = new Result(-1, ResultSeverity.Error, e);
            }
            return result;
        }

        /// <summary>
		/// Called when [group add].
		/// </summary>
		/// <returns></returns>
        public Result OnGroupAdd()
        {
            Result res = Result.Success;

            const string appcomp = "UseApplication";

            // This component is looked up by the literal ID "UseApplication", not through the
            // m_CDRUSE constant used by the other methods here.
            IUseApplication m_CompApp = (IUseApplication)CompList.GetByID(appcomp);
            // load all data from the db
            res = m_CompApp.LoadByKey();
            if (m_CompApp != null && m_CompApp.UseApplicationKey > 1)
            {
                // The bulk add applet receives the application key and the htPropKeys and isGroup
                // state values. It reports back through OnGroupAddClosed, which clears the pending
                // flag.
                res = CallChildApplet("Welririx.CDR.Use.UseBulkAddApplet",
                                       OnGroupAddClosed,
                                       m_CompApp.UseApplicationKey,
                                       GetStateValue("htPropKeys"),
                                       GetStateValue("isGroup")
                          );
            }

            // While GroupAddPending is true, OnAfterSaveClose shows a message instead of closing
            // the view.
            if (res.IsSuccess)
                GroupAddPending = true;

            return res;
        }

        /// <summary>
		/// Called when [group add closed].
		/// </summary>
		/// <param name="obj">The obj.</param>
		/// <returns></returns>
        public Result OnGroupAddClosed(params object[] obj)
        {
            Result res = Result.Success;
            // The flag is cleared before the payload is parsed, so a later exception in this
            // method still leaves save and close unblocked.
            GroupAddPending = false;

            // The payload layout is obj[0] = family name, then one int product key per remaining
            // element. For example, {"Use", 12, 15} adds links 12 and 15 as Use applications. An
            // empty obj array throws here.
            String sApp = obj[0].ToString();

            //  Get the IApplicationRelatedLinkCollection Component from the Component List
            IApplicationRelatedLinkCollection appRelLinkCol =
                      (IApplicationRelatedLinkCollection)CompList.GetByID(m_LINKEDAPPS);

            //  Get the Application type from the app name
            CDRProductFamily enumAppType = CDRProductFamily.Unknown;
            // Only "Use" maps to a family. Any other name keeps Unknown, which skips the loop
            // below, so nothing is added.
            switch (sApp)
            {
                case "Use":
                    enumAppType = CDRProductFamily.Use;
                    break;
            }

            //  Add the Applications in the IApplicationRelatedLinkCollection Component
            if (enumAppType != CDRProductFamily.Unknown && appRelLinkCol != null)
            {
                // The loop starts at 1 because element 0 holds the family name.
                for (int i = 1; i < obj.Length; i++)
                {
                    appRelLinkCol.Add((int)obj[i], enumAppType);
                }
                // The first close after a group add loads the bulk add view. Every later close
                // only refreshes the existing grid, since the view is already in place.
                if (BulkAddGridFlag)
                {
                    GridState gdship = (GridState)GetControlValue(GetDecoratedName("gdApplication"));
                    if (gdship != null)
                    { gdship.Refresh(true); }
                }
                else
                {
                    BulkAddGridFlag = true;
                    // A purchased "CDR Billing" server license selects the billing variant of the
                    // bulk add view. The swap result is added to res, so a failed swap is returned
                    // to the caller.
                    if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                        res += SwapView("uccBulkAddApplications", PagePath+"/UseBulkAddApplicationsBilling.ascx");
                    else
                        res += SwapView("uccBulkAddApplications", PagePath+"/UseBulkAddApplications.ascx");
                }
            }

            return res;
        }

        /// <summary>
		/// Called when [after save close].
		/// </summary>
		/// <returns></returns>
        public Result OnAfterSaveClose()
        {
            Result res = Result.Success;
            // The view stays open while a group add child applet is still open, as recorded by the
            // flag that OnGroupAdd sets.
            if (GroupAddPending)
            {
                OpenMessageBox("Group Add is pending. Complete or close Group Add", CmdShowMessageBox.MessageBoxType.SaveClose);
            }
            else
            {
                CloseView();
            }
            return res;
        }

        #region Services
        /// <summary>
		/// Loads the applicants grid.
		/// </summary>
		/// <returns></returns>
        private Result LoadApplicantsGrid()
        {
            Result result = Result.Success;
            const string comp = UseApplet.m_CDRUSE;
            ICommonApplication appcomp = CompList.GetById<ICommonApplication>(comp);

            // The application type is loaded first because the column visibility below is decided
            // from it.
            result += appcomp.CommonApplicationType.Load();

            // This shows or hides the responsible account holder column in gUseApplicantGrid,
            // based on the application type. The assignment replaces the Result of the type load.
            result = ShowHideRespAccountHolderGridColumn("gUseApplicantGrid", appcomp.CommonApplicationType, PrimaryApplicantGridColumnId, RespAcctHolderGridColumnId);

            return result;			
        }

        /// <summary>
		/// Gets the selected grid item.
		/// </summary>
		/// <param name="nSelectedKey">The n selected key.</param>
        private void GetSelectedGridItem(int nSelectedKey)
        {
            // Keys of 1 or less skip the search entirely.
            if (nSelectedKey > 1)
            {
                const string comp = UseApplet.m_CDRUSE;

                IUseApplication compApp = (IUseApplication)CompList.GetByID(comp);
                foreach (IApplicant appl in compApp.Applicants)
                {
                    if (appl.ApplicantKey == nSelectedKey)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
		/// Makes the key.
		/// </summary>
        private void MakeKey()
        {
            const string comp = UseApplet.m_CDRUSE;

            // get the use component
            IUseApplication compApp = (IUseApplication)CompList.GetByID(comp);
            // The counter starts at 1 and is incremented before use, so the keys start at 2. For
            // example, three applicants become keys 2, 3 and 4. All of them pass the "key > 1"
            // checks used elsewhere, and any stored ApplicantKey is overwritten in collection
            // order.
            int keyIndex = 1;

            // see each applicant has a unique number

            foreach (IApplicant curAppl in compApp.Applicants)
            {
                keyIndex++;

                curAppl.ApplicantKey = keyIndex;					// fake out the grid
            }
        }

        /// <summary>
		/// Sets the primary applicant.
		/// </summary>
		/// <returns></returns>
        private Result SetPrimaryApplicant()
        {
            Result result = Result.Success;
            object val = null;
            const string comp = UseApplet.m_CDRUSE;
            const string compPrimaryApplicant = UseApplet.m_COMPID_PRIMARYAPPLICANT;
            const string contactCtlAppletname = "Welririx.Resources.ContactControlApplet";

            IUseApplication compApp = (IUseApplication)CompList.GetByID(comp);
            IApplicant compAPPL = (IApplicant)CompList.GetByID(compPrimaryApplicant);
            // The contact control child applet holds the contact chosen on screen. If it, the
            // primary component or the application is missing, the method returns Success and
            // changes nothing.
            VisualDelegate contactCtlApplet = FindChild(contactCtlAppletname);

            if (contactCtlApplet != null && compAPPL != null && compApp != null)
            {
                // The applet's PrimaryKey may be a contact key (int) or a whole IContact. Each
                // form updates the primary applicant's contact differently; any other type is an
                // error.
                val = GetDelegateProperty(contactCtlApplet, "PrimaryKey");

                if (val != null)
                {
                    if (val is int)
                    {
                        compAPPL.Contact.ContactKey = (int)val;
                    }
                    else if (val is IContact)
                    {
                        compAPPL.Contact = (IContact)val;
                    }
                    else
                    {
                        result = new Result(0, ResultSeverity.Error, "Contact information is not found.");
                    }

                    // Only the first applicant flagged as primary is taken as the current primary.
                    if (result.IsSuccess)
                    {
                        IApplicant curAppl = null;

                        // eliminate current primary (if it exists)
                        foreach (IApplicant appl in compApp.Applicants)
                        {
                            if (appl.IsPrimaryApplicant)
                            {
                                curAppl = appl;
                                break;
                            }
                        }
                        // A contact key above 1 replaces the existing primary with the edited
                        // primary component and keeps its IsAutoPopulated value. The Result of Add
                        // is returned.
                        if (compAPPL.Contact.ContactKey > 1)
                        {
                            if (curAppl != null)
                            {
                                compAPPL.IsAutoPopulated = curAppl.IsAutoPopulated;
                                compApp.Applicants.Remove(curAppl);
                            }
                            compAPPL.IsPrimaryApplicant = true;
                            result = compApp.Applicants.Add(compAPPL);
                        }
                        else if (curAppl != null) //if setting the primary contact to a new contact.
                        {
                            compApp.Applicants.Remove(curAppl); //remove the user from the applicant list
                        }
                    }

                }
            }

            return result;
        }

        /// <summary>
		/// Gets the applicant info.
		/// </summary>
		/// <param name="anAPPL">An APPL.</param>
        protected void GetApplicantInfo(IApplicant anAPPL)
        {
            const string apComp = UseApplet.m_APUSEAPL;
            IApplicant compAppl = (IApplicant)CompList.GetByID(apComp);

            // This copies the edited applicant component into anAPPL and then reloads anAPPL's
            // contact by the copied key, so the contact data comes from storage rather than from
            // the copy.
            anAPPL.CopyFrom(compAppl, false, false);
            anAPPL.Contact.ContactKey = compAppl.Contact.ContactKey;
            anAPPL.Contact.LoadByKey();

            // The key is copied only when the source holds a real key above 1; otherwise anAPPL
            // keeps its own key.
            if (compAppl.ApplicantKey > 1)
                anAPPL.ApplicantKey = compAppl.ApplicantKey;
        }

        /// <summary>
		/// Updates the applicant list.
		/// </summary>
		/// <param name="appl">The appl.</param>
        protected void UpdateApplicantList(IApplicant appl)
        {
            const string appcomp = UseApplet.m_CDRUSE;
            IUseApplication compApp = (IUseApplication)CompList.GetByID(appcomp);

            // now find the current entry

            if (compApp != null)
            {
                // This replaces the entry that has the same ApplicantKey. If no entry matches,
                // appl is not added at all.
                foreach (IApplicant curAppl in compApp.Applicants)
                {
                    if (curAppl.ApplicantKey == appl.ApplicantKey)
                    {
                        compApp.Applicants.Remove(curAppl);
                        compApp.Applicants.Add(appl);
                        // The break right after Remove and Add ends the loop, so it does not go on
                        // enumerating a collection it has just changed.
                        break;
                    }
                }
            }
        }

        /// <summary>
		/// Checks the duplicate applicant.
		/// </summary>
		/// <param name="curAppl">The cur appl.</param>
		/// <returns></returns>
        private bool CheckDuplicateApplicant(IApplicant curAppl)
        {
            bool result = false;

            if (curAppl != null)
            {
                const string appcomp = UseApplet.m_CDRUSE;
                IUseApplication compApp = (IUseApplication)CompList.GetByID(appcomp);

                if (compApp != null)
                {
                    foreach (IApplicant appl in compApp.Applicants)
                    {
                        // Capacity codes are compared after trimming, so values that differ only
                        // by leading or trailing spaces count as equal.
                        String capName = curAppl.Capacity.Code.Trim();
                        String capName2 = appl.Capacity.Code.Trim();

                        // Only Owner and Other applicants are checked for duplicates. For any
                        // other type the method returns false.
                        if (curAppl.ApplicantType == UseApplicantType.Owner || curAppl.ApplicantType == UseApplicantType.Other)
                        {
                            // A duplicate needs a real contact key above 1, the same capacity code
                            // and the same contact key. For example, contact 42 as "OWN" matches
                            // an existing contact 42 as "OWN " but not contact 42 as "AGT".
                            if (curAppl.Contact.ContactKey > 1 && capName2 == capName
                                && appl.Contact.ContactKey == curAppl.Contact.ContactKey)
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
		/// Refreshes the primary owner.
		/// </summary>
		/// <returns></returns>
        protected Result RefreshPrimaryOwner()
        {
            Result result = Result.Success;
            const string appcomp = UseApplet.m_CDRUSE;
            const string compPrimaryApplicant = UseApplet.m_COMPID_PRIMARYAPPLICANT;
            const string contactCtlAppletname = "Welririx.Resources.ContactControlApplet";

            IUseApplication compApp = (IUseApplication)CompList.GetByID(appcomp);

            if (compApp != null)
            {
                // find out which is the primary, and fire that up

                compApp.Applicants.DisableAutoPage();

                bool primaryFound = false;

                foreach (IApplicant appl in compApp.Applicants)
                {
                    if (appl.IsPrimaryApplicant)
                    {
                        // Any component already stored under the primary ID is removed before the
                        // found primary is added under that ID.
                        if (CompList.GetByID(compPrimaryApplicant) != null)
                        {
                            CompList.GetByID(compPrimaryApplicant);
                            CompList.RemoveByID(compPrimaryApplicant);
                            CompList.Add(appl, compPrimaryApplicant);
                        }
                        else
                        {
                            CompList.Add(appl, compPrimaryApplicant);
                        }

                        primaryFound = true;

                        VisualDelegate contactCtlApplet = FindChild(contactCtlAppletname);
                        // Without a contact control applet, the loop stops after registering the
                        // primary. primaryFound is still true, so the new-applicant branch below
                        // does not run.
                        if (contactCtlApplet == null) break;

                        result = CallChildApplet(contactCtlApplet, "LoadContact", appl.Contact.ContactKey);

                        // The applicant type sets the type dropdown and the applet's IsLicensed
                        // flag. Licensed and Other both set IsLicensed to true, while Owner and
                        // any unlisted type select PropertyOwner with IsLicensed false.
                        switch (appl.ApplicantType)
                        {
                            case UseApplicantType.Licensed:
                                SetControlValueContaining("ddbApplicantType", "LicensedContact");
                                SetDelegateProperty(contactCtlApplet, "IsLicensed", true);
                                break;
                            case UseApplicantType.Other:
                                SetControlValueContaining("ddbApplicantType", "OtherContact");
                                SetDelegateProperty(contactCtlApplet, "IsLicensed", true);
                                break;
                            case UseApplicantType.Owner:
                            default:
                                SetControlValueContaining("ddbApplicantType", "PropertyOwner");
                                SetDelegateProperty(contactCtlApplet, "IsLicensed", false);
                                break;
                        }

                        break;
                    }
                }

                // When no applicant is primary, any old primary component is removed and a new
                // Owner applicant takes its place under the primary ID.
                if (!primaryFound)
                {
                    //ensure OldPrimaryApplicant in CL gets deleted
                    if (CompList.GetByID(compPrimaryApplicant) != null)
                    {
                        CompList.RemoveByID(compPrimaryApplicant);
                    }

                    // nothing is primary, so start a new applicant
                    IApplicant anAppl = (IApplicant)NewComponent("Welririx.CDR.Use.Applicant");
                    anAppl.ApplicantType = UseApplicantType.Owner;
                    CompList.Add(anAppl, compPrimaryApplicant);

                    // default to new condition
                    VisualDelegate contactCtlApplet = FindChild(contactCtlAppletname);
                    if (contactCtlApplet != null)
                    {
                        // The contact applet is loaded with key 1, which this method uses as the
                        // new-contact condition.
                        result = CallChildApplet(contactCtlApplet, "LoadContact", 1);
                    }
                }

                // Renumbering runs on both branches, so the grid keys match collection order after
                // every refresh.
                MakeKey();

            }

            return result;
        }

        /// <summary>
		/// Refreshes the property owners.
		/// </summary>
		/// <returns></returns>
        protected Result RefreshPropertyOwners()
        {
            Result result = Result.Success;
            const string comp = UseApplet.m_CDRUSE;
            const string compPrimaryApplicant = UseApplet.m_COMPID_PRIMARYAPPLICANT;

            // get the primary component
            IUseApplication compApp = CompList.GetById<IUseApplication>(comp);

            // PrimarySite selects which site component is reloaded from storage. Any other value
            // reloads neither.
            if (PrimarySite == "parcel")
                compApp.Parcel.LoadByID();
            else if (PrimarySite == "property")
                compApp.Property.LoadByID();

            ApplicationSiteOption siteOption = ApplicationSiteOption.Unknown;
            int locationKey = 1;
            bool validSite = false;
            // validSite is true when no site has been recorded yet, or when the recorded site's
            // key differs from the application's current key of the same kind. For example,
            // recorded Parcel 40 with ParcelKey 40 gives false, and the method returns Success
            // without refreshing.
            if (LastEnteredSite != null)
            {
                if (LastEnteredSite.SiteOption == ApplicationSiteOption.Address)
                {
                    if (LastEnteredSite.Key != compApp.Address.AddressKey)
                        validSite = true;
                }
                else if (LastEnteredSite.SiteOption == ApplicationSiteOption.Parcel)
                {
                    if (LastEnteredSite.Key != compApp.Parcel.ParcelKey)
                        validSite = true;
                }
                else if (LastEnteredSite.SiteOption == ApplicationSiteOption.Property)
                {
                    if (LastEnteredSite.Key != compApp.Property.PropertyKey)
                        validSite = true;
                }
            }
            else
            {
                // With no recorded site, siteOption stays Unknown and locationKey stays 1 for the
                // owner fill below.
                validSite = true;
            }

            if (validSite)
            {
                if (LastEnteredSite != null)
                {
                    siteOption = LastEnteredSite.SiteOption;
                    locationKey = LastEnteredSite.Key;
                }

                // The primary applicant from the contact control is saved into the applicant
                // collection before the current owners are filled in.
                result += SetPrimaryApplicant();

                // perform actual call to db
                result += compApp.FillPrimarySiteCurrentOwners(siteOption, locationKey);

                SiteStruct loc = new SiteStruct();
                
                // When a primary component exists, the application's primary after the fill
                // replaces it under the primary ID. The new primary keeps the old component's
                // IsRespAccountHolder value.
                ICommonApplicant applicant = CompList.GetById<ICommonApplicant>(compPrimaryApplicant);
                if (applicant != null)
                {
                    ICommonApplicant primaryApplicant = null;
                    // This assignment replaces the Results gathered so far with the outcome of
                    // GetPrimaryApplicant.
                    result = ((ICommonApplication)compApp).GetPrimaryApplicant(ref primaryApplicant);
                    if (result.IsSuccess && primaryApplicant != null)
                    {
                        primaryApplicant.IsRespAccountHolder = applicant.IsRespAccountHolder;
                        VisualDelegate contactCtlApplet = FindChild("Welririx.Resources.ContactControlApplet");
                        if (contactCtlApplet != null)
                        {
                            result = CallChildApplet(contactCtlApplet, "LoadContact", primaryApplicant.Contact.ContactKey);
                        }
                        CompList.RemoveByID(compPrimaryApplicant);
                        CompList.Add(primaryApplicant, compPrimaryApplicant);
                    }
                }

                MakeKey();

                // update the key for the contact
                if (compApp.Address.AddressKey > 1 || compApp.Parcel.ParcelKey > 1 || compApp.Property.PropertyKey > 1)
                {
                    if (compApp.Address.AddressKey > 1)
                    {
                        loc.SiteOption = ApplicationSiteOption.Address;
                        loc.Key = compApp.Address.AddressKey;
                    }
                    else if (compApp.Parcel.ParcelKey > 1)
                    {
                        loc.SiteOption = ApplicationSiteOption.Parcel;
                        loc.Key = compApp.Parcel.ParcelKey;
                    }
                    else if (compApp.Property.PropertyKey > 1)
                    {
                        loc.SiteOption = ApplicationSiteOption.Property;
                        loc.Key = compApp.Property.PropertyKey;
                    }
                }

                // The site stored here is what the check at the top compares against, so a repeat
                // call for the same site does nothing. When no site key above 1 was found, the
                // stored value is cleared instead.
                if (loc.Key > 1)
                {
                    LastEnteredSite = loc;
                }
                else
                {
                    ClearStateValue("LastEnteredSite");
                }
            }

            return result;
        }

        /// <summary>
		/// Removes the applicant child applets.
		/// </summary>
        private void RemoveApplicantChildApplets() { RemoveApplicantChildApplets(false); }

        /// <summary>
		/// Removes the applicant child applets.
		/// </summary>
		/// <param name="bPrimary">if set to <c>true</c> [b primary].</param>
        private void RemoveApplicantChildApplets(bool bPrimary)
        {
            Result res = Result.Success;

            const string comp = m_APUSEAPL;
            // The contact control applet is removed only when its binding starts with the chosen
            // component ID: the primary applicant ID when bPrimary is true, otherwise the edited
            // applicant ID. An applet bound elsewhere is kept.
            if (bPrimary)
            {
                const string primaryCompId = UseApplet.m_COMPID_PRIMARYAPPLICANT;
                VisualDelegate contactCtlApplet = FindChild("Welririx.Resources.ContactControlApplet");
                if (contactCtlApplet != null && contactCtlApplet.Bind.StartsWith(primaryCompId))
                {
                    RemoveChild(contactCtlApplet.AppletID);
                }
            }
            else
            {
                VisualDelegate contactCtlApplet = FindChild("Welririx.Resources.ContactControlApplet");
                if (contactCtlApplet != null && contactCtlApplet.Bind.StartsWith(comp))
                {
                    RemoveChild(contactCtlApplet.AppletID);
                }
            }
        }
        #endregion
        /// <summary>
		/// Hases the responsible account holder changed.
		/// </summary>
		/// <param name="hasRespAccountHolderChanged">if set to <c>true</c> [has resp account holder changed].</param>
		/// <returns></returns>
        protected override Result HasResponsibleAccountHolderChanged(ref bool hasRespAccountHolderChanged)
        {
            Result result = Result.Success;
            // The output defaults to false, and it stays false when there is no primary component
            // or no responsible account holder is found.
            hasRespAccountHolderChanged = false;

            ICommonApplicant primaryApplicant = CompList.GetById<ICommonApplicant>(m_COMPID_PRIMARYAPPLICANT);

            IUseApplication compApp = CompList.GetById<IUseApplication>(m_CDRUSE);
            if (primaryApplicant != null)
            {
                IApplicant respAcctHolder;
                result += compApp.Applicants.GetRespAccountHolder(out respAcctHolder);
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    // The flag is true when the applicant under the primary ID differs from the
                    // collection's responsible account holder, as judged by CompareApplicant.
                    hasRespAccountHolderChanged = !primaryApplicant.CompareApplicant(respAcctHolder as ICommonApplicant);
                }
            }

            return result;
        }

        #region Grid Actions
        /// <summary>
		/// Called when [applicant modal close].
		/// </summary>
		/// <returns></returns>
        public Result OnApplicantModalClose()
        {
            // The view is closed first, and then the contact control bound to the edited applicant
            // is removed. A contact control bound to the primary applicant stays.
            Result result = CloseView(false);
            RemoveApplicantChildApplets();
            return result;
        }

        /// <summary>
		/// Saves the applicant values.
		/// </summary>
		/// <param name="args">The args.</param>
		/// <returns></returns>
        public Result SaveApplicantValues(params object[] args)
        {
            Result result = Result.Success;

            IUseApplication compApp = CompList.GetById<IUseApplication>(m_CDRUSE);

            if (compApp != null)
            {
                // The edit applet calls this delegate to snapshot the current applicants into a
                // fresh collection under the temporary ID. OnUseApplicantEditSave rebuilds the
                // links from that snapshot. The args are not used.
                IApplicantCollection applicants = NewComponent<IApplicantCollection>();
                if (applicants != null)
                {
                    applicants.CopyFrom(compApp.Applicants);

                    CompList.Add(applicants, m_COMPID_TEMPAPPLICANTS);//save the contacts temporarily
                }
            }

            return result;
        }

        /// <summary>
		/// Called when [use applicant edit save].
		/// </summary>
		/// <param name="args">The args.</param>
		/// <returns></returns>
        public Result OnUseApplicantEditSave(params object[] args)
        {
            Result result = Result.Success;

            ICommonApplication compApp = CompList.GetById<ICommonApplication>(m_CDRUSE);
            IApplicantCollection applicants = CompList.GetById<IApplicantCollection>(m_COMPID_TEMPAPPLICANTS);

            if (compApp != null && applicants != null)
            {
                ICommonApplicant respAccountHolder = null;
                // The contact links are cleared and then refilled from the snapshot. Each
                // applicant is pointed back at this application before it is added.
                result = compApp.ContactLinks.Clear();
                foreach (IApplicant appl in applicants)
                {
                    appl.UseApplication = compApp as IUseApplication;
                    compApp.ContactLinks.Add(appl);
                }

                if (result.IsSuccess)
                {
                    // The application's primary applicant after the rebuild becomes the new
                    // primary component, and the contact control is loaded with its contact.
                    result = compApp.GetPrimaryApplicant(ref respAccountHolder);
                }

                if (result.IsSuccess && respAccountHolder != null)
                {
                    CompList.RemoveByID(m_COMPID_PRIMARYAPPLICANT);
                    CompList.Add(respAccountHolder, m_COMPID_PRIMARYAPPLICANT);

                    VisualDelegate contactCtlApplet = FindChild("Welririx.Resources.ContactControlApplet");
                    if (contactCtlApplet != null)
                    {
                        result = CallChildApplet(contactCtlApplet, "LoadContact", ((IApplicant)respAccountHolder).Contact.ContactKey);
                    }
                }
                else
                {
                    // With no primary found, or after a failure, the primary component is reset
                    // through ResetAccountHolder.
                    result = ResetAccountHolder(compApp, m_COMPID_PRIMARYAPPLICANT);
                }

                // The snapshot is removed once it has been used, so a later save without a new
                // snapshot skips the rebuild.
                CompList.RemoveByID(m_COMPID_TEMPAPPLICANTS);
            }
            // The grid column setup runs even when there was no snapshot or application.
            result += this.LoadApplicantsGrid();

            return result;
        }

        /// <summary>
		/// Called when [applicant row add].
		/// </summary>
		/// <returns></returns>
        public Result OnApplicantRowAdd()
        {
            Result result = Result.Success;

            // Any failed validation, or one with only Information severity, stops the add before
            // the applicant list is touched.
            result = ValidateChildApplets();

            if (!result.IsSuccess || result.Severity == ResultSeverity.Information)
                return result;

            try
            {
                // The on-screen primary contact is saved into the collection, and the collection
                // is renumbered, before the edit applet opens on the whole application.
                result = SetPrimaryApplicant();
                if (result.IsSuccess)
                {
                    MakeKey();
                    IUseApplication compApp = (IUseApplication)CompList.GetByID(m_CDRUSE);
                    // The edit applet gets SaveApplicantValues to take the applicant snapshot, and
                    // OnUseApplicantEditSave as its close callback.
                    result = CallChildApplet("Welririx.CDR.Use.UseApplicantEditApplet",
                                                OnUseApplicantEditSave,
                                                compApp,
                                                (EventDelegate) this.SaveApplicantValues
                                            );
                }
            }
            catch (Exception oEx)
            {
                // Exceptions become an Error result with code 1.
                result = new Result(1, ResultSeverity.Error, oEx);
            }
            return result;
        }

        /// <summary>
        /// Called when [applicant row change].
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public Result OnApplicantRowChange(object key)
        {
            Result result = Result.Success;
            try
            {
                result = this.ValidateChildApplets();
                // Unlike OnApplicantRowAdd, only Information severity stops here. Any other
                // validation Result is replaced by the SetPrimaryApplicant result.
                if (result.Severity == ResultSeverity.Information)
                    return result;

                result = SetPrimaryApplicant();
                if (result.IsSuccess)
                {
                    IUseApplication compApp = (IUseApplication)CompList.GetByID(m_CDRUSE);
                    if (compApp != null)
                    {
                        IApplicant appl = null;
                        // The grid key is looked up among the applicants, whose keys come from
                        // MakeKey numbering.
                        result = compApp.Applicants.FindByKey(key, ref appl);
                        if (result.IsSuccess && appl != null)
                        {
                            result = CallChildApplet("Welririx.CDR.Use.UseApplicantEditApplet",
                                                        OnUseApplicantEditSave,
                                                        appl,
                                                        compApp,
                                                        (EventDelegate)this.SaveApplicantValues
                                                    );
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is shown in an error box, and the method returns whatever Result
                // was last assigned.
                OpenErrorBox(ex);
            }

            return result;
        }

        /// <summary>
		/// Called when [applicant row delete].
		/// </summary>
        public void OnApplicantRowDelete()
        {
            IUseApplication compApp = CompList.GetById<IUseApplication>(m_CDRUSE);
            // Deletion is delegated to the shared DeleteApplicant helper for the gUseApplicantGrid
            // grid.
            DeleteApplicant<IApplicantCollection>(compApp.Applicants, "gUseApplicantGrid");
        }

        /// <summary>
		/// Called when [use primary check box select].
		/// </summary>
        public void OnUsePrimaryCheckBoxSelect()
        {
            const string comp = m_APUSEAPL;
            IApplicant compAPPL = (IApplicant)CompList.GetByID(comp);

            if (compAPPL != null)
            {
                // The flag is set on the applicant being edited (m_APUSEAPL), not on the component
                // stored under the primary ID.
                compAPPL.IsPrimaryApplicant = true;
            }
        }

        /// <summary>
		/// Called when [use primary check box deselect].
		/// </summary>
        public void OnUsePrimaryCheckBoxDeselect()
        {
            const string comp = m_APUSEAPL;
            IApplicant compAPPL = (IApplicant)CompList.GetByID(comp);

            if (compAPPL != null)
            {
                compAPPL.IsPrimaryApplicant = false;
            }
        }

        /// <summary>
		/// Called when [applicant cancel].
		/// </summary>
        public void OnApplicantCancel()
        {
            // return to the summary page
            OnHomeClick();
        }

        
        /// <summary>
		/// Called when [applicant finish click].
		/// </summary>
		/// <returns></returns>
        public Result OnApplicantFinishClick()
        {
            Result result = Result.Success;

            return result;
        }

        /// <summary>
		/// Validates the primary applicant.
		/// </summary>
		/// <returns></returns>
        private Result ValidatePrimaryApplicant()
        {
            Result result = Result.Success;
            const string compPrimaryApplicant = UseApplet.m_COMPID_PRIMARYAPPLICANT;
            const string comp = UseApplet.m_CDRUSE;

            // Call the contactcontolapplet to validate
            IUseApplication compApp = (IUseApplication)CompList.GetByID(comp);
            IApplicant compAPPL = (IApplicant)CompList.GetByID(compPrimaryApplicant);
            IApplicant curAppl = (IApplicant)NewComponent("Welririx.CDR.Use.Applicant");

            if (compApp != null && compAPPL != null && curAppl != null)
            {
                string Moniker = "";
                string[] Bind = new string[2] { "", "" };

                // The primary component is flagged as primary before it can be added to the
                // collection below.
                compAPPL.IsPrimaryApplicant = true;

                Moniker = "Welririx.Resources.ContactControlApplet";
                // The contact control may be bound either to the contact key or to the whole
                // contact of the primary applicant. Both bindings are accepted.
                Bind[0] = "PrimaryApplicant.Contact.ContactKey";
                Bind[1] = "PrimaryApplicant.Contact";


                if (ChildDelegates.Count > 0)
                {
                    foreach (VisualDelegate child in ChildDelegates)
                    {
                        if (child.Moniker == Moniker && (child.Bind == Bind[0] || child.Bind == Bind[1]))
                        {
                            // Only the first matching child is validated. On success, its
                            // PrimaryKey is written back through the child's binding path into the
                            // component.
                            result = CallChildApplet(child, "OnValidate");

                            if (result.IsSuccess)
                            {
                                if (child.Bind != null && child.Bind.Length > 0)
                                {
                                    SetComponentProperty(child.Bind, GetDelegateProperty(child, "PrimaryKey"));
                                }
                            }
                            break;
                        }
                    }
                }

                if (result.IsSuccess)
                {
                    // see if this applicant is alreay in the collection
                    foreach (IApplicant appl in compApp.Applicants)
                    {
                        // Only the first applicant flagged as primary is examined, whether or not
                        // its contact matches.
                        if (appl.IsPrimaryApplicant)
                        {
                            //we found a primary
                            if (appl.Contact.ContactKey == compAPPL.Contact.ContactKey)
                            {
                                /*We found a primary with the same key as our contact.
                                 *We need to retain the key, so the applicant will update.*/
                                compAPPL.ApplicantKey = appl.ApplicantKey;
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }

                    }

                    // If the collection has no primary, curAppl stays this cleared new applicant,
                    // and the Remove below runs only when its contact key exceeds 1.
                    curAppl.Clear();
                    // now find the current entry
                    foreach (IApplicant appl in compApp.Applicants)
                    {
                        if (appl.IsPrimaryApplicant)
                        {
                            curAppl = appl;
                            break;
                        }
                    }

                    if (curAppl.Contact.ContactKey > 1)
                    {
                        result += compApp.Applicants.Remove(curAppl);
                    }
                }

                // The primary component is added only when it holds a real contact key above 1, so
                // an empty contact leaves the collection without a primary.
                if (result.IsSuccess && compAPPL.Contact.ContactKey > 1)
                {
                    compApp.Applicants.Add(compAPPL);
                }
            }

            return result;
        }
        #endregion

        #region MapDrawer Methods
		/// <summary>
		/// Called when [map drawer set location X Y].
		/// </summary>
		/// <param name="X">The X.</param>
		/// <param name="Y">The Y.</param>
		/// <returns></returns>
        public Result OnMapDrawerSetLocationXY(double X, double Y)
        {
            Result result = Result.Success;
            const string appcomp = UseApplet.m_CDRUSE;
            IUseApplication compApp = (IUseApplication)CompList.GetByID(appcomp);

            if (compApp != null)
            {
                // The coordinates are stored on the application as given. If the application is
                // missing, the call does nothing and returns Success.
                compApp.XCoordinate = X;
                compApp.YCoordinate = Y;
            }
            return result;
        }

		/// <summary>
		/// Called when [map drawer set location].
		/// </summary>
		/// <param name="SelectedComp">The selected comp.</param>
		/// <returns></returns>
        public Result OnMapDrawerSetLocation(Core.Business.IComponent SelectedComp)
        {
            Result result = Result.Success;
            const string appcomp = UseApplet.m_CDRUSE;
            IUseApplication compApp = (IUseApplication)CompList.GetByID(appcomp);

            if (compApp != null)
            {
                string siteTypeControlName;
                // The selection must be a loaded component with an int primary key above 1;
                // anything else goes to the message box branch.
                if (SelectedComp != null && SelectedComp.IsLoaded && SelectedComp.PrimaryKey is int && Converter.CastToInt(SelectedComp.PrimaryKey) > 1)
                {
                    // All site information is cleared first, so only the one site kind set below
                    // remains on the application.
                    result = this.ClearAllSiteInformation();
                    if (result.IsSuccess)
                    {
                        siteTypeControlName = GetDecoratedName("ddbSiteType");
                        // The component type picks the site slot and the value of the site type
                        // dropdown. An asset is taken only when HasAsset is true. If no type
                        // matches, the site stays cleared, but the rule and linked location steps
                        // below still run.
                        if (SelectedComp is IAddress)
                        {
                            compApp.Address.PrimaryKey = SelectedComp.PrimaryKey;
                            result = SetControlValue(siteTypeControlName, "address");
                        }
                        else if (SelectedComp is IParcel)
                        {
                            compApp.Parcel.PrimaryKey = SelectedComp.PrimaryKey;
                            result = SetControlValue(siteTypeControlName, "parcel");
                        }
                        else if (SelectedComp is IPropertyInformation)
                        {
                            compApp.Property.PrimaryKey = SelectedComp.PrimaryKey;
                            result = SetControlValue(siteTypeControlName, "property");
                        }
                        else if (SelectedComp is AssetManagement.IBaseAsset && HasAsset)
                        {
                            compApp.Asset.PrimaryKey = SelectedComp.PrimaryKey;
                            result = SetControlValue(siteTypeControlName, "asset");
                        }

                        OnSelectSiteRule();
                        FillLinkedLocation();
                    }
                }
                else
                {
                    // Shown when the selected component fails the check above.
                    OpenMessageBox("Unable to get Use Application from the CompList.");
                }

                // The site and applicant tabs are marked as not loaded after any location pick.
                TabPageState state = (TabPageState)GetStateValue("TabPageState");
                if (state != null)
                {
                    state.SiteIsLoaded = false;
                    state.ApplicantIsLoaded = false;
                }

                // Only the sites and applicants tabs are reselected inside tpApplInfo. Any other
                // current tab is left unchanged.
                switch ((string)GetStateValue(m_CurrentTab))
                {
                    case "tpgApplSites":
                        SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgApplSites");
                        break;
                    case "tpgApplApplicants":
                        SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgApplApplicants");
                        break;
                }
            }
            return result;
        }
        #endregion
    }

}
