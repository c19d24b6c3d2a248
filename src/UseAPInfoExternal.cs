/*
 * Shows, in a tab, a grid of use applications found either by an address key or by a contractor
 * id, with rows whose status the current user may not view taken out. UseAPInfoExternal is the
 * user control that holds the grid, and UseAPInfoExternalApplet locates that grid by the end of
 * its ClientID. SetDefaultValues registers the shared "UseAppl" component, which InitViewEx and
 * DMTabUseAppAddr fetch, clear and point at an address. Both load paths end in a LoadAPGrid
 * overload, which fetches the rows, runs FilterOpenApplications and then passes the first table
 * either to the live grid or to its stored GridState.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Interface;
using Welririx.Core.Data.Paging;
using Welririx.Core.UI;
using Welririx.Core.Security;
using Welririx.ExceptionManagement;
using Welririx.Localize;
using Welririx.Globalization;
using Welririx.UI;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.CDR.Common;
using Welririx.Property;
using Welririx.UI.Edit;
using Welririx.WebDataOutput;

namespace Welririx.CDR.Use
{
    public abstract class UseAPInfoExternal : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.Grid gUseAPInfoExternal;
        protected Welririx.UI.Web.Controls.GridColumn gcAddrKey;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Put user code to initialize the page here
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit, so Page_Load is attached during
        /// initialization, ahead of the Load stage.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
       }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }  

    }
}
namespace Welririx.CDR.Use
{
    public class UseAPInfoExternalApplet : Welririx.UI.Web.ContainedVisualApplet
    {
        /// <summary>
        /// Keys are compared against this value, and only keys above 1 count as real address keys,
        /// so a key of 0, 1 or a negative number leaves the grid empty.
        /// </summary>
        private const int LOAD_BY_ADDRKEY = 1;

        protected override string PageUrl
        {
            get
            {
                return PagePath + "/UseAPInfoExternal.ascx";
            }
        }

        protected override Result SetDefaultValues()
        {
            Result dr;
            dr = base.SetDefaultValues();
            if (dr.IsSuccess)
            {
                // Registers a UseApplication under the id "UseAppl", but only when the base
                // defaults succeed. InitViewEx later reads it back from CompList by that id and
                // casts it without a null check.
                CompList.Add("Welririx.CDR.Use.UseApplication", "UseAppl");
            }
            return dr;
        }

        protected override Result RetrieveStateSettings()
        {
            Result dr = base.RetrieveStateSettings();
            return dr;
        }

        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }

        /// <summary>
        /// Runs the base setup, finds the grid, and, when given an int key above LOAD_BY_ADDRKEY,
        /// loads the grid by that address key. The returned result combines the base result with
        /// the load result.
        /// </summary>
        public override Result InitViewEx(object key, UserControlContainer ucc)
        {
            Result dr = Result.Success;
            string strGridId = "";
            dr = base.InitViewEx(key, ucc);

            if (dr.IsSuccess)
            {
                if (ucc.Controls.Count > 0)
                {
                    // Searches two levels deep: each child of the container and each child of
                    // those. A Grid is matched by the end of its ClientID because the naming
                    // container adds a prefix to the id.
                    foreach (Control _control in ucc.Controls)
                    {
                        foreach (Control c in _control.Controls)
                        {
                            if (c != null)
                            {
                                Welririx.UI.Web.Controls.Grid theGrid = c as Welririx.UI.Web.Controls.Grid;
                                if (theGrid != null && theGrid.ClientID.Length > 0 && theGrid.ClientID.EndsWith("gUseAPInfoExternal"))
                                {
                                    strGridId = theGrid.ClientID;
                                    theGrid.UseBindForId = true;
                                    // The break leaves only the inner loop, and the outer loop
                                    // still visits the other children, so a later matching grid
                                    // would replace strGridId.
                                    break;
                                }
                            }
                        }
                    }
                }

                // The key must be a boxed int. For example, a key of 250 loads the grid for
                // address 250, while a key of 1 or a string key skips loading.
                if (key != null && key is int && (int)key > LOAD_BY_ADDRKEY)
                {
                    IUseApplication theUse = (IUseApplication)CompList.GetByID("UseAppl");
                    // Clear removes whatever an earlier load left on this shared component before
                    // the new address is attached.
                    theUse.Clear();
                    IAddress addr = (IAddress)base.NewComponent("Welririx.Property.Address", base.CurrentUser);
                    if (addr != null)
                    {
                        (addr as IAddress).AddressKey = (int)key;
                        theUse.Address = (IAddress)addr;
                        // When no grid id was found above, the address is still attached but
                        // nothing is loaded.
                        if (strGridId.Length > 0)
                        {
                            dr += LoadAPGrid(theUse, strGridId);
                        }
                    }
                }
            }
            return dr;
        }

        public override Result OnValidate()
        {
            Result dr = Result.Success;
            dr = base.OnValidate();
            return dr;
        }

        /// <summary>
        /// Removes in place each row of the first table whose USEAPPLSTATUS names a status the
        /// current user has no view right for. Rows with a null or empty status are kept. No row is
        /// removed if the status list cannot be created, fails to load or returns no data.
        /// </summary>
        protected void FilterOpenApplications(ref DataSetPager LookupData)
        {
            Result dr = Result.Success;
            int index = 0;
            ArrayList deleteRows = new ArrayList();
            IStatusCodeCollection StatusList = (IStatusCodeCollection)this.NewComponent("Welririx.CDR.Use.StatusCodeCollection", CurrentUser);
            if (StatusList != null)
            {
                dr = StatusList.Load();
                if (dr.IsSuccess && !dr.IsNoDataFound)
                {
                    String strStatusData;
                    String strTmp;
                    // Rows are only recorded by position here, because removing rows from the
                    // collection while a foreach is enumerating it is not allowed.
                    foreach (DataRow dersw in LookupData.Tables[0].Rows)
                    {
                        strStatusData = "";
                        if (dersw["USEAPPLSTATUS"] != DBNull.Value)
                        {
                            strStatusData = (string)dersw["USEAPPLSTATUS"];
                        }

                        if (strStatusData.Length > 0)
                        {
                            // The right name is this fixed path followed by the raw status; for
                            // example, status "A1" checks the path ending in "/View/Status/A1".
                            strTmp = "CDR/Use/Status Codes/Application/View Application/View/Status/";
                            strTmp += strStatusData;
                            if (!CurrentUser.HaveAccRight(strTmp))
                            {
                                deleteRows.Add(index);
                            }
                        }
                        index++;
                    }
                }
            }
            // Deletes from the highest recorded index downward. With recorded indexes [1, 3],
            // removing 3 first leaves row 1 where it is, whereas removing 1 first would shift the
            // old row 3 down to position 2.
            index = deleteRows.Count - 1;
            //remove rows from lookup.........................................................
            for (; index >= 0; index--)
            {
                LookupData.Tables[0].Rows.RemoveAt((int)deleteRows[index]);
            }
        }

        /// <summary>
        /// Loads the application rows for the address held by paramAP, filters them by status
        /// right, and adds only the first table to the grid. The result returned is that of the
        /// load call, and a missing grid or empty table set does not change it.
        /// </summary>
        private Result LoadAPGrid(IUseApplication paramAP, string strGridID)
        {
            Result dr = Result.Success;
            DataSetPager LookupData;

            dr = paramAP.LoadAPInfoByAddressKey(out LookupData);
            if (dr.IsSuccess)
            {
                FilterOpenApplications(ref LookupData);
                // When the grid control exists on this request, it receives the rows directly.
                // Otherwise the rows go into the GridState that GetControlValue returns for the
                // same id.
                Welririx.UI.Web.Controls.Grid dg = (Welririx.UI.Web.Controls.Grid)base.FindControl(strGridID);
                if (dg != null)
                {
                    if (LookupData.Tables.Count > 0)
                    {
                        DataTablePager dtStops = LookupData.Tables[0];
                        dg.AddData(dtStops);
                    }
                }
                else
                {
                    Welririx.UI.Web.Controls.GridState gState = (Welririx.UI.Web.Controls.GridState)base.GetControlValue(strGridID);
                    if (gState != null && (LookupData.Tables.Count > 0))
                    {
                        DataTablePager dtStops = LookupData.Tables[0];
                        gState.AddData(dtStops);
                    }
                }
            }
            return dr;
        }//LoadAPGrid(IUseApplication paramAP, string strGridID)

        /// <summary>
        /// Follows the same flow as the address overload, but the rows come from
        /// LoadAPInfoByContractorID on an applicant whose contractor id the caller has already set.
        /// </summary>
        private Result LoadAPGrid(IApplicant paramAPL, string strGridID)
        {
            Result dr = Result.Success;
            DataSetPager LookupData;

            dr = paramAPL.LoadAPInfoByContractorID(out LookupData);
            if (dr.IsSuccess)
            {
                //filter rows based on security right......
                FilterOpenApplications(ref LookupData);
                Welririx.UI.Web.Controls.Grid dg = (Welririx.UI.Web.Controls.Grid)base.FindControl(strGridID);
                if (dg != null)
                {
                    if (LookupData.Tables.Count > 0)
                    {
                        DataTablePager dtStops = LookupData.Tables[0];
                        dg.AddData(dtStops);
                    }
                }
                else
                {
                    Welririx.UI.Web.Controls.GridState gState = (Welririx.UI.Web.Controls.GridState)base.GetControlValue(strGridID);
                    if (gState != null && (LookupData.Tables.Count > 0))
                    {
                        DataTablePager dtStops = LookupData.Tables[0];
                        gState.AddData(dtStops);
                    }
                }
            }
            return dr;
        }//LoadAPGrid(IApplicant paramAPL, string strGridID)

        /// <summary>
        /// Fills the tab named by keys[0] with this control. It loads the grid when keys[1] is an
        /// int above LOAD_BY_ADDRKEY; with only keys[0], the key defaults to LOAD_BY_ADDRKEY and
        /// the tab shows an empty grid.
        /// </summary>
        public Result DMTabUseAppAddr(params object[] keys)
        {
            CmdFillTab aCmd = new CmdFillTab(VContext.SourceID, (string)keys[0], PagePath + "/UseAPInfoExternal.ascx", false, ""); //We need not have context variables here!!!!
            Result dr = this.Page.AddCommand(aCmd);
            Welririx.UI.Web.Controls.Grid theGrid = null;
            int intKey;

            // keys[1] is unboxed directly, so it must be a boxed int.
            if (keys.Length > 1)
                intKey = (int)keys[1];
            else
                intKey = LOAD_BY_ADDRKEY;

            // PreloadChildControls runs only if adding the command succeeded, and the grid is
            // looked up only if preloading succeeded as well.
            if (dr.IsSuccess)
                dr = aCmd.PreloadChildControls();

            if (dr.IsSuccess)
                theGrid = (Welririx.UI.Web.Controls.Grid)this.FindControl("gUseAPInfoExternal");

            if (theGrid != null)
            {
                theGrid.UseBindForId = true;
                if (intKey > LOAD_BY_ADDRKEY)
                {
                    //load the grid by addrKey.........................
                    IUseApplication theUse = (IUseApplication)CompList.GetByID("UseAppl");
                    // When no "UseAppl" component is registered, one is added and then fetched
                    // again under the same id.
                    if (theUse == null)
                    {                        
                        CompList.Add("Welririx.CDR.Use.UseApplication", "UseAppl");
                        theUse = (IUseApplication)CompList.GetByID("UseAppl");
                    }

                    if (theUse != null)
                    {
                        theUse.Clear();
                        // After Clear, an existing Address is reused with the new key; a new
                        // Address component is created only when none is attached.
                        if (theUse.Address == null)
                        {
                            IAddress addr = (IAddress)base.NewComponent("Welririx.Property.Address", CurrentUser);
                            addr.AddressKey = intKey;
                            theUse.Address = (IAddress)addr;
                        }
                        else
                        {
                            theUse.Address.AddressKey = intKey;
                        }
                        if (theGrid.ClientID.Length > 0)
                        {
                            // The += merges the load result into the command result instead of
                            // replacing it.
                            dr += LoadAPGrid(theUse, theGrid.ClientID);
                        }
                  }
                }
            }
            return dr;
        }//DMTabUseAppAddr

        /// <summary>
        /// Fills the tab the same way as DMTabUseAppAddr, but keys[1] is a contractor id string,
        /// and the grid loads only when that id is neither empty nor a single space.
        /// </summary>
        public Result DMTabUseAppContractor(params object[] keys)
        {
            CmdFillTab aCmd = new CmdFillTab(VContext.SourceID, (string)keys[0], PagePath + "/UseAPInfoExternal.ascx", false, ""); //We need not have context variables here!!!!
            Result dr = this.Page.AddCommand(aCmd);
            Welririx.UI.Web.Controls.Grid theGrid = null;
            string strContractorId="";

            // A missing keys[1] becomes a single space, which the check below treats as "no
            // contractor id" and so skips the load.
            if ((keys != null) && (keys.Length > 1))
                strContractorId = (string)keys[1];
            else
                strContractorId = " ";

            if (dr.IsSuccess)
                dr = aCmd.PreloadChildControls();

            if (dr.IsSuccess)
                theGrid = (Welririx.UI.Web.Controls.Grid)this.FindControl("gUseAPInfoExternal");

            if (theGrid != null)
            {
                theGrid.UseBindForId = true;
                if (strContractorId.Length > 0 && strContractorId.CompareTo(" ") != 0)
                {
                    //load the grid by contractor id.........................
                    IApplicant theApplicant;
                    // A new Applicant is created on each call, unlike the shared "UseAppl"
                    // component that the address path reuses.
                    theApplicant = (IApplicant)ServerApplication.NewComponent("Welririx.CDR.Use.Applicant", null, CurrentUser);
                    if (theApplicant != null)
                    {
                        theApplicant.Contact.Identity.ContractorId = strContractorId;
                        if (theGrid.ClientID.Length > 0)
                        {
                            // This is a plain assignment: when a load happens, its result replaces
                            // the command result instead of merging with it.
                            dr = LoadAPGrid(theApplicant, theGrid.ClientID);
                      }
                    }
                }
            }
            return dr;
        }//DMTabUseAppContractor

    }//class UseAPInfoExternalApplet : Welririx.UI.Web.ContainedVisualApplet
}//namespace.........
