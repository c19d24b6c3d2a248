using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;
using Welririx.Property;
using Welririx.Resources;
using Welririx.AssetManagement;
using Welririx.CDR.Project;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Application viewer for Use Application.
	/// </summary>
	public partial class UseApplicationViewerApplet : ApplicationViewerBaseApplet
	{
		#region METHODS

		/// <summary>
		/// sets grid data update scripts for use project grid.
		/// </summary>
		/// <returns>success or not.</returns>
		private Result SetBoundDataUpdateForGrids()
		{
			Result result = Result.Success;

			// A grid is refreshed only if its control value is a GridState, so grids not on the
			// page are skipped. Fee grids are refreshed between the status and license grids. The
			// method always returns Success.
			string gridName = GetGridName("grUseProjects");
			object control = this.GetControlValue(gridName);
			GridState gs = (control as GridState);

			if (gs != null)
			{
				gs.Refresh(true);
			}

			gridName = GetGridName("gApplicants");
			control = this.GetControlValue(gridName);
			gs = (control as GridState);

			if (gs != null)
			{
				gs.Refresh(true);
			}

			gridName = GetGridName("gInspections");
			control = this.GetControlValue(gridName);
			gs = (control as GridState);

			if (gs != null)
			{
				gs.Refresh(true);
			}

			gridName = GetGridName("gReviews");
			control = this.GetControlValue(gridName);
			gs = (control as GridState);

			if (gs != null)
			{
				gs.Refresh(true);
			}

			gridName = GetGridName("gConditions");
			control = this.GetControlValue(gridName);
			gs = (control as GridState);

			if (gs != null)
			{
				gs.Refresh(true);
			}

			gridName = GetGridName("gAddressesGrid");
			control = this.GetControlValue(gridName);
			gs = (control as GridState);

			if (gs != null)
			{
				gs.Refresh(true);
			}

			gridName = GetGridName("gParcelsGrid");
			control = this.GetControlValue(gridName);
			gs = (control as GridState);

			if (gs != null)
			{
				gs.Refresh(true);
			}

			gridName = GetGridName("gStatus");
			control = this.GetControlValue(gridName);
			gs = (control as GridState);

			if (gs != null)
			{
				gs.Refresh(true);
			}

			RefreshFeeGrids();

			gridName = GetGridName("gContractorLicenses");
			control = this.GetControlValue(gridName);
			gs = (control as GridState);

			if (gs != null)
			{
				gs.Refresh(true);
			}

			gridName = GetGridName("gRequiredLicenses");
			control = this.GetControlValue(gridName);
			gs = (control as GridState);

			if (gs != null)
			{
				gs.Refresh(true);
			}

			return result;
		}


		/// <summary>
		/// This method is used to show a message in the message box.
		/// </summary>
		/// <returns>Success if show message successfully.</returns>
		private Result DisplayMessage(string sMsgID)
		{
			Result result = Result.Success;

			string sMsg = null;
			// Without a string table, nothing is loaded or shown and the result is Success. An
			// empty message is also never shown.
			if (ServerApplication.Strings != null)
				result = LoadLocalString(ref sMsg, sMsgID);
			if (result.IsSuccess && sMsg != null && sMsg.Length > 0)
				OpenMessageBox(sMsg);

			return result;

		} // DisplayMessage()

		/// <summary>
		/// This method is used to reload the primary applicant applet.
		/// </summary>
		/// <returns>Success if reload all applicants applets successfully.</returns>
		private Result ReloadApplicantsApplets()
		{
			Result result = Result.Success;

			IUseApplication use = (m_APPL == null ? null
				: (IUseApplication)base.CompList.GetByID(m_APPL));
			if (use != null)
			{

				// The primary applicant must be set first, so that m_COMPID_PRIMARYAPPLICANT names
				// the current primary contact.
				result = SetPrimaryApplicant();

				if (result.IsSuccess)
				{

					Welririx.Resources.IContact componentPrimary = (m_COMPID_PRIMARYAPPLICANT == null ? null
						: (IContact)base.CompList.GetByID(m_COMPID_PRIMARYAPPLICANT));

					if (componentPrimary != null)
					{
						foreach (VisualDelegate childApp in ChildDelegates)
						{
							// Every contact info child applet receives the primary contact key,
							// and their results are accumulated.
							if (childApp.Moniker == "Welririx.Resources.ContactInfoApplet")
							{
								result += CallChildApplet(childApp, "LoadPrimaryKey",
									componentPrimary.ContactKey);
							}
						}
					} // if (componentPrimary != null)
				}
			}

			return result;

		} // ReloadApplicantsApplets()

		/// <summary>
		/// This method is used to reload the address primary read only applet.
		/// </summary>
		/// <returns>Success if reload all address applets successfully.</returns>
		private Result ReloadAddressApplets()
		{
			Result result = Result.Success;

			IUseApplication use = (m_APPL == null ? null
				: (IUseApplication)CompList.GetByID(m_APPL));
			if (use != null)
			{

				foreach (VisualDelegate childApp in ChildDelegates)
				{
					if (childApp.Moniker == "Welririx.Property.AddressPrimaryReadOnlyApplet")
					{
						result += CallChildApplet(childApp, "LoadPrimaryKey",
							use.Address.AddressKey);
					}
				}

			} // if (use != null)

			return result;

		} // ReloadAddressApplets()

		/// <summary>
		/// This method is used to reload all grids in the viewer.
		/// </summary>
		/// <returns>Success if reload all grids successfully.</returns>
		private Result ReloadAllGrids()
		{
			Result result = Result.Success;

			foreach (object val in VContext.ControlValues.Values)
			{
				if (val is GridState)
				{
					GridState gridstate = (GridState)val;
					gridstate.Refresh(true);
				}
			}

			return result;

		} // ReloadAllGrids()

		/// <summary>
		/// This method is used as an event handler for use application applet
		/// to refresh a use application applet.
		/// </summary>
		/// <param name="keys">As event handler object parameters, none is best.</param>
		/// <returns>Success is refresh successfully.</returns>
		public Result ReloadApplication(params object[] keys)
		{
			Result result = Result.Success;

			IUseApplication use = (m_APPL == null ? null
				: (IUseApplication)base.CompList.GetByID(m_APPL));
			if (use != null)
			{
				// The open fees subtab is stored before the reload.
				string tab = GetDecoratedName("tpApplicationFees");
				if (tab != null)
					base.CurrentFeesSubtab = base.GetControlValContaining<string>(GetDecoratedName("tpApplicationFees"));

				result = SetHeaderAreaText();

				// Named grids are refreshed before the application is reloaded. All grids are then
				// refreshed again only if the reload succeeded.
				result += SetBoundDataUpdateForGrids();

				result += use.LoadByKey();
				
				if (result.IsSuccess)
					result += ReloadAllGrids();

				if (result.IsSuccess)
					result = ToChildApplets();
			}

			return result;

		} // ReloadApplication()


		/// <summary>
		/// This method is used to find an actual grid state by grid name
		/// </summary>
		/// <param name="sGridID">Grid id</param>
		/// <returns>GridState</returns>
		private GridState FindGridState(string sGridID)
		{
			string sFullName = "_" + sGridID;

			IDictionaryEnumerator enumVCtxControlValues = this.VContext.ControlValues.GetEnumerator();
			while (enumVCtxControlValues.MoveNext())
			{
				// A key matches either the exact grid ID or any key containing "_" plus the ID,
				// which covers decorated names. The first match in enumeration order is returned.
				if ((enumVCtxControlValues.Key.ToString() == sGridID) || enumVCtxControlValues.Key.ToString().IndexOf(sFullName) != -1)
				{
					// The exact type name is compared, so types derived from GridState are not
					// returned.
					if (enumVCtxControlValues.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
						return (GridState)enumVCtxControlValues.Value;
				}
			}
			return null;
		} // FindGridState

		/// <summary>
		///  displays the Application Viewer and all of its tabpages
		/// </summary>
		/// <returns></returns>
		private Result DisplayInfo()
		{
			Result result = Result.Success;
			IUseApplication useApp = (m_APPL == null ? null : (IUseApplication)CompList.GetByID(m_APPL));
			if (useApp != null)
			{
				// View access needs both the right for the application type and the right for the
				// current status code.
				HasViewAccess = CurrentUser.HaveAccRight(
						"CDR/Use/Application Types/" + useApp.ApplicationType.ApplicationType +
						"/Application/View Application/View Application"
						, "CDR/Use/Status Codes/Application/View Application/View/Status/" + useApp.UseApplicationStatus.Code);

				result += SetViewerTitle(false);

				//Authorize tab
				SetNavBarButtonAccess().Assert();

				if (HasViewAccess)
				{
					// Parent and child grid titles are set only when the BoolOnParentTab state is
					// present and true.
					if (GetStateValue("BoolOnParentTab") != null && (bool)GetStateValue("BoolOnParentTab"))
						result += SetParentChildGridTitles();

					//Get the primary applicant id from selected application
					result += SetPrimaryApplicant();
					result += SwapView("uccHeader", PagePath + "/UseApplicationViewerHeader.ascx");
					result += SwapView("uccTabPages", PagePath + "/UseApplicationViewerTabPages.ascx");

					//Set header contents
					if (result.IsSuccess)
						result += SetHeaderAreaText();

					// WasLastShown records whether the full view was shown or the blank no-access
					// pages were.
					WasLastShown = true;
				} // if (HasViewAccess)
				else
				{
					result += SwapView("uccHeader", PagePath + "/UseApplicationViewerHeaderNo.ascx");
					result += SwapView("uccTabPages", PagePath + "/UseDetailBlankPage.ascx");
					WasLastShown = false;
				}
			}

			return result;
		} // DisplayInfo


		/// <summary>
		/// This method is the event handler for the Info Next button.
		/// </summary>
		/// <param name="val">Object</param>
		/// <param name="windowClosed">bool</param>
		/// <returns>Welririx.Core.Result</returns>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result result = base.InfoNextButtonClicked(val, windowClosed);
			// The base class moves to the next record first, and the viewer is then redrawn for
			// it.
			result += DisplayInfo();
			return result;
		} // InfoNextButtonClicked

		/// <summary>
		/// This method is the event handler for the Info Previous button.
		/// </summary>
		/// <param name="val">Object</param>
		/// <param name="windowClosed">bool</param>
		/// <returns>Welririx.Core.Result</returns>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result result = base.InfoPreviousButtonClicked(val, windowClosed);
			result += DisplayInfo();
			return result;
		} // InfoPreviousButtonClicked

		/// <summary>
		/// This method validates the new relationship.
		/// </summary>
		/// <param name="app">IUseApplication</param>
		/// <param name="addedNumber">string: the relationship being added.</param>
		/// <param name="Relation">IParentChildRelationship: the relationship being edited.</param>
		/// <returns>string: validation strings.</returns>
		public string ValidateNewRelationShip(IUseApplication app, string addedNumber, IParentChildRelationship Relation)
		{
			// Checks run in this order: the application exists, it is not the same application, it
			// is not expired, and it is not already a child or parent. The first failure returns a
			// localized message, or the English text if no localized string is found.
			string strResult = "";

			//Check if added number is a correct application
			IUseApplication useApp = (IUseApplication)NewComponent("Welririx.CDR.Use.UseApplication");
			useApp.ApplicationNumber = addedNumber;
			Result result = useApp.Load();
			if (result.IsNoDataFound)
			{

				result = LoadLocalString(ref strResult, "NoAppExists");
				if (result.IsNoDataFound)
					strResult = "No application exists with this number.";

				return strResult;
			}

			//check if the number is its own
			if (app.ApplicationNumber.ToUpper() == addedNumber.ToUpper())
			{

				result = LoadLocalString(ref strResult, "SelfRelation");
				if (result.IsNoDataFound)
					strResult = "Cannot make an application a parent or a child of itself.";

				return strResult;
			}

			//check if application is expired, ignore if date = 0001 which is default value
			DateTime curDate = System.DateTime.Now;
			// The default DateTime value marks an application with no expiry date, so the expiry
			// check is skipped for it.
			DateTime ydate = System.DateTime.Parse("01/01/0001");
			if (useApp.ExpireDateTime.Date != ydate.Date)
			{
				// Only the dates are compared, so an application counts as expired from the start
				// of its expiry day onward.
				if (curDate.Date >= useApp.ExpireDateTime.Date)
				{

					result += LoadLocalString(ref strResult, "Expired");
					if (result.IsNoDataFound)
						strResult = "Expired application";

					return strResult;
				}
			}

			foreach (IParentChildRelationship rel in app.ChildrenRelationships)
			{
				if (rel.ChildApplication.ApplicationNumber.ToUpper() == addedNumber.ToUpper())
				{
					// The relationship being edited is skipped, so it is not reported as a
					// duplicate of itself.
					if (Relation.ParentChildRelationshipKey != rel.ParentChildRelationshipKey)
					{
						Result resultCommit;
						resultCommit = LoadLocalString(ref strResult, "AlreadyChild");
						if (resultCommit.IsNoDataFound)
							strResult = "Application is already a child.";
						return strResult;
					}
				}
			}

			foreach (IParentChildRelationship rel in app.ParentRelationships)
			{
				if (rel.ParentApplication.ApplicationNumber.ToUpper() == addedNumber.ToUpper())
				{
					if (Relation.ParentChildRelationshipKey != rel.ParentChildRelationshipKey)
					{
						Result resultCommit;
						resultCommit = LoadLocalString(ref strResult, "AlreadyParent");
						if (resultCommit.IsNoDataFound)
							strResult = "Application is already a parent.";
						return strResult;
					}
				}
			}

			// "PASSES" is the success marker that OnParentChildSave checks for. Any other return
			// value is a message for the user.
			return "PASSES";

		} // ValidateNewRelationShip()


		/// <summary>
		/// This method will open the parent relationship modal.
		/// </summary>
		/// <returns>Success or not</returns>
		public Result OnParentAdd()
		{
			Result result = Result.Success;

			IParentChildRelationship relation = (m_Relationship == null ? null
				: (IParentChildRelationship)base.CompList.GetByID(m_Relationship));
			// The shared relationship component is cleared so that the editor opens blank in add
			// mode.
			relation.Clear();

			// Set the form mode state to add
			SaveStateValue("IsAddNotUpdate", true);

			result = OpenModalWindow(PagePath + @"/UseApplViewerRelationShipEditorParent.aspx", 575, 366, "Parent Relationship");

			return result;
		} // OnParentAdd()

		/// <summary>
		/// This method will open the parent relationship modal.
		/// </summary>
		/// <returns>Success or not</returns>
		public Result OnParentUpdate(params object[] obj)
		{
			Result result = Result.Success;

			IParentChildRelationship relation = (m_Relationship == null ? null
				: (IParentChildRelationship)base.CompList.GetByID(m_Relationship));
			relation.Clear();
			// obj[0] must be the boxed int key of the relationship. It is loaded before the editor
			// opens so the editor shows the stored values.
			relation.ParentChildRelationshipKey = (int)obj[0];
			relation.Load();

			SaveStateValue("IsAddNotUpdate", false);
			result = OpenModalWindow(PagePath + @"/UseApplViewerRelationShipEditorParent.aspx", 575, 366, "Parent Relationship");

			return result;
		} // OnParentUpdate()



		/// <summary>
		/// This method will open the child relationship modal.
		/// </summary>
		/// <returns>Success or not</returns>
		public Result OnChildAdd()
		{
			Result result = Result.Success;

			IParentChildRelationship relation = (m_Relationship == null ? null
				: (IParentChildRelationship)base.CompList.GetByID(m_Relationship));
			relation.Clear();

			// Set the form mode state to add
			SaveStateValue("IsAddNotUpdate", true);

			result = OpenModalWindow(PagePath + @"/UseApplViewerRelationShipEditorChild.aspx", 575, 366, "Child Relationship");

			return result;
		} // OnChildAdd()

		/// <summary>
		/// This method will open the child relationship modal.
		/// </summary>
		/// <returns>Success or not</returns>
		public Result OnChildUpdate(params object[] obj)
		{
			Result result = Result.Success;

			IParentChildRelationship relation = (m_Relationship == null ? null
				: (IParentChildRelationship)base.CompList.GetByID(m_Relationship));
			relation.Clear();
			relation.ParentChildRelationshipKey = (int)obj[0];
			relation.Load();
			SaveStateValue("IsAddNotUpdate", false);
			result = OpenModalWindow(PagePath + @"/UseApplViewerRelationShipEditorChild.aspx", 575, 366, "Child Relationship");

			return result;
		} // OnChildUpdate()

		/// <summary>
		/// This method saves a relationship from either the parent or the child editor.
		/// Parent and children are treated as different relationships even if they are to the same application.
		/// </summary>
		/// <param name="obj">The relationship type, "Parent" or "Child".</param>
		/// <returns>Success or not</returns>
		public Result OnParentChildSave(params object[] obj)
		{
			Result result = Result.Success;
			IParentChildRelationship relation = (m_Relationship == null ? null
				: (IParentChildRelationship)base.CompList.GetByID(m_Relationship));

			IUseApplication app = (m_APPL == null ? null
				: (IUseApplication)base.CompList.GetByID(m_APPL));

			// The cast requires OnParentAdd, OnParentUpdate, OnChildAdd or OnChildUpdate to have
			// saved IsAddNotUpdate first.
			bool isAddNotUpdate = (bool)this.GetStateValue("IsAddNotUpdate");
			string type = (string)obj[0];
			string res = "";
			if (isAddNotUpdate)
			{
				if (type.Equals("Parent"))
				{
					res = ValidateNewRelationShip(app, relation.ParentApplication.ApplicationNumber, relation);
				}
				if (type.Equals("Child"))
				{
					res = ValidateNewRelationShip(app, relation.ChildApplication.ApplicationNumber, relation);
				}
			}
			else
			{
				// Updates skip validation. Only new relationships are checked for existence,
				// self-reference, expiry and duplicates.
				res = "PASSES";
			}

			if (res.Equals("PASSES"))
			{
				if (isAddNotUpdate)
				{
					result = AddRelationship(app, relation, type);
				}
				else
				{
					result = UpdateRelationship(app, relation, type);
				}

				if (result.IsSuccess)
				{
					this.ClearStateValue("IsAddNotUpdate");
					// The flag is cleared only after a successful save. The modal then closes and
					// RefreshParentChildGrids runs.
					result = CloseModalView("RefreshParentChildGrids");
				}
			}
			else
			{
				// If validation fails, the message is attached to the application number box and
				// the modal stays open.
				CmdSetValidationMsg validMsg = new CmdSetValidationMsg(GetDecoratedName("ebAppNo"), res);
				result = Page.AddCommand(validMsg);
			}

			return result;
		} // OnParentChildSave

		/// <summary>
		/// Adds a parent or child relationship to the application and reloads its relationships.
		/// </summary>
		/// <param name="app">The use application.</param>
		/// <param name="relation">The relationship to add.</param>
		/// <param name="parentOrchild">"Parent" or "Child".</param>
		/// <returns>Success or not</returns>
		public Result AddRelationship(IUseApplication app, IParentChildRelationship relation, string parentOrchild)
		{
			Result result = Result.Success;

			// For "Parent", the current application is the child side of the new row. The editor
			// has already filled in the parent side.
			if (parentOrchild.Equals("Parent"))
			{
				relation.ChildApplication.UseApplicationKey = app.UseApplicationKey;
				result = relation.AddParentChildRelationship();
				if (result.IsSuccess)
				{
					// After a successful add, the flag switches to update mode.
					this.SaveStateValue("IsAddNotUpdate", false);
					// The parent list is reloaded for this application so that later validation
					// and grids include the new row.
					app.ParentRelationships.Clear();
					app.ParentRelationships.ChildApplication = app.UseApplicationKey;
					app.ParentRelationships.LoadByID();
				}
			}

			// Any type other than "Parent" or "Child" does nothing and returns Success.
			if (parentOrchild.Equals("Child"))
			{
				relation.ParentApplication.UseApplicationKey = app.UseApplicationKey;
				result = relation.AddParentChildRelationship();
				if (result.IsSuccess)
				{
					this.SaveStateValue("IsAddNotUpdate", false);
					app.ChildrenRelationships.Clear();
					app.ChildrenRelationships.ParentApplication = app.UseApplicationKey;
					app.ChildrenRelationships.LoadByID();
				}
			}

			return result;
		} // AddRelationship

		/// <summary>
		/// Updates a parent or child relationship of the application and reloads its relationships.
		/// </summary>
		/// <param name="app">The use application.</param>
		/// <param name="relation">The relationship to update.</param>
		/// <param name="parentOrchild">"Parent" or "Child".</param>
		/// <returns>Success or not</returns>
		public Result UpdateRelationship(IUseApplication app, IParentChildRelationship relation, string parentOrchild)
		{
			Result result = Result.Success;

			
			if (parentOrchild.Equals("Parent"))
			{
				result = relation.UpdateParentChildRelationship();
				if (result.IsSuccess)
				{
					app.ParentRelationships.Clear();
					app.ParentRelationships.ChildApplication = app.UseApplicationKey;
					app.ParentRelationships.LoadByID();
				}
			}

			if (parentOrchild.Equals("Child"))
			{
				result = relation.UpdateParentChildRelationship();
				if (result.IsSuccess)
				{
					app.ChildrenRelationships.Clear();
					app.ChildrenRelationships.ParentApplication = app.UseApplicationKey;
					app.ChildrenRelationships.LoadByID();
				}

			}

			return result;
		} // UpdateRelationship

		/// <summary>
		/// Closes the relationship editor and refreshes the relationship grids.
		/// </summary>
		/// <returns>Success or not</returns>
		public Result OnRelationClose()
		{
			Result result = Result.Success;
			// Closing the editor without saving still clears the mode flag and refreshes the
			// grids.
			this.ClearStateValue("IsAddNotUpdate");
			result = CloseModalView("RefreshParentChildGrids");
			return result;
		} // OnRelationClose

		/// <summary>
		/// refreshes grids.
		/// </summary>
		/// <returns>Success or not</returns>
		public Result RefreshParentChildGrids()
		{
			Result result = Result.Success;

			GridState gsChildren = (GridState)this.GetControlValueContaining("grChildren");
			GridState gsParents = (GridState)this.GetControlValueContaining("grParents");

			// Neither grid is refreshed unless both are found.
			if ((gsChildren != null) && (gsParents != null))
			{
				gsChildren.Refresh(true);
				gsParents.Refresh(true);
			}

			IUseApplication app = (m_APPL == null ? null
				: (IUseApplication)base.CompList.GetByID(m_APPL));

			if (app != null)
			{
				// Let the component determine which state should be next.
				result = app.ProcessNextState();
				if (result.IsSuccess)
					result += SetHeaderAreaText();
			}

			return result;

		} // RefreshParentChildGrids

		/// <summary>
		/// Sets the titles for the parent and child grids.
		/// </summary>
		/// <returns>Result result</returns>
		public Result SetParentChildGridTitles()
		{
			Result result = Result.Success;

			IUseApplication useApplication = (m_APPL == null ? null
				: (IUseApplication)base.CompList.GetByID(m_APPL));

			if (useApplication != null)
			{
				string parentTitle = "This " + useApplication.ApplicationType.Description + " application has the following applications as parents:";
				string childrenTitle = "This " + useApplication.ApplicationType.Description + " application has the following applications as children:";
				// Backslashes must be escaped before quotes so that the text is a valid script
				// string literal. In the other order, the backslash added in front of each quote
				// would be doubled. For example, a description of A"B becomes A\"B.
				parentTitle = parentTitle.Replace(@"\", @"\\").Replace(@"""", @"\""");
				childrenTitle = childrenTitle.Replace(@"\", @"\\").Replace(@"""", @"\""");

				string parentGrid =  GetDecoratedName("grParents");
				string childrenGrid = GetDecoratedName("grChildren");

				if ((childrenGrid != null) && (parentGrid != null))
				{
					string parentGridScript = ControlUtils.GetFindControlScript("parentGrid", parentGrid);
					string childrenGridScript = ControlUtils.GetFindControlScript("childGrid", childrenGrid);

					string parentGridTitle = @"parentGrid.setTitle(""" + parentTitle + @""");";
					string childrenGridTitle = @"childGrid.setTitle(""" + childrenTitle + @""");";

					Page.AddCommand(new CmdRenderScript(parentGridScript + parentGridTitle));
					Page.AddCommand(new CmdRenderScript(childrenGridScript + childrenGridTitle));
				}
			}

			return result;

		} // SetParentChildGridTitles

		/// <summary>
		/// This method is used to open use applications popup.
		/// </summary>
		/// <returns>Success if open the applet appropriately.</returns>
		public Result UseApplicationsPopup()
		{
			Result result = Result.Success;
			object[] parms = new object[] { true }; // Filters only against those with non-expired ExpireDateTime(ActualEndDate is set to null).
			// The current popup source is saved before being replaced, and PopupClosed puts it
			// back. The single true parameter limits the popup to non-expired applications.
			SaveStateValue("PrevSource", VContext.Session[SessionPopupSource]);
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet(
				"Welririx.CDR.Use.UseApplicationsPopupApplet", new EventDelegate(PopupClosed), parms);

			return result;
		} // UseApplicationsPopup()

		/// <summary>
		/// This method is used to open use applications popup without filtering out the expired use application,
		/// </summary>
		/// <returns>Success if open the applet appropriately.</returns>
		public Result UseApplicationsPopupWithoutExpired()
		{
			Result result = Result.Success;
			// The second parameter, false, turns off the expiry filter.
			object[] parms = new object[] { true, false }; // No filtering will be done against those with expired ExpireDateTime
			SaveStateValue("PrevSource", VContext.Session[SessionPopupSource]);
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet(
				"Welririx.CDR.Use.UseApplicationsPopupApplet", new EventDelegate(PopupClosed), parms);

			return result;
		} // UseApplicationsPopupWithoutExpired()

		/// <summary>
		/// This method is used to set popup value to different purpose text fields.
		/// </summary>
		/// <returns>Success</returns>
		public Result PopupClosed(params object[] info)
		{
			//	A GridState is that the popup was indeed closed with confirmation.
			if (info != null
				&& info.Length > 0 && info[0] is GridState)
			{
				// The session entry holds the control ID that receives the selected key. The
				// previous source saved when the popup opened is restored, so an outer popup still
				// gets its own result.
				string strControl = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				if (GetStateValue("PrevSource") != null)
				{
					string prevSource = GetStateValue("PrevSource").ToString();
					if (prevSource.Trim().Length > 0)
					{
						VContext.Session[SessionPopupSource] = prevSource;
					}
					SaveStateValue("PrevSource", "");
				}

				GridState gridstate = (info[0] as GridState); //retrieve the selected grid state

				if (gridstate != null)
					return SetControlValue(strControl, Converter.CastToString(gridstate.SelectedKey));
			}

			return Result.Success;
		} // PopupClosed()


		/// <summary>
		/// This method is to be invoked by the project popup for the purpose of retrieving the use application and set to use application applet.
		/// </summary>
		/// <returns></returns>
		public Result ProjectPopupClosed(params object[] info)
		{
			//	A GridState is that the popup was indeed closed with confirmation.
			if (info != null
				&& info.Length > 0 && info[0] is GridState)
			{
				// This handler does not restore a previous popup source. Every selected row is
				// applied, so the last row's values are kept.
				string strControl = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				GridState gridstate = (info[0] as GridState); //retrieve the selected grid state
				if ((gridstate != null) && (gridstate.SelectedRows.Count > 0))
				{
					foreach (GridState.GridRow row in gridstate.SelectedRows)
					{
						foreach (GridState.GridCell cell in row.Cells)
						{
							if (cell.Column.ID != null)
							{
								if (cell.Column.Bind.CompareTo(@"ProjectApplication.ApplicationNumber") == 0)
								{
									SetControlValue(strControl, cell.Value.ToString());
								}
								else if (cell.Column.Bind.CompareTo(@"ProjectApplication.ProjectApplicationKey") == 0)
								{
									// int.Parse throws if the cell value is not numeric. Keys of 1
									// or less are ignored.
									int prjAppKey = int.Parse(cell.Value.ToString());
									if (prjAppKey > 1)
									{
										IProjectUseApplication prjApp = (IProjectUseApplication)this.CompList.GetByID(m_UseApp);
										if (prjApp != null)
											prjApp.ProjectApplication.ProjectApplicationKey = prjAppKey;
									}

								}
							}
						}
					}
				}
			}

			return Result.Success;
		} // ProjectPopupClosed()

		/// <summary>
		/// This event handler will refresh the associated properties grid
		/// </summary>
		public Result RefreshAssocPropGrid()
		{
			// NoDataFound means the grid is not on the page.
			Result result = Result.NoDataFound;
			object control = GetControlValueContaining("grAssocProp");
			if (control is GridState)
			{
				((GridState)control).Refresh(true);
				result = Result.Success;
			}
			return result;
		} // RefreshAssocPropGrid()

		/// <summary>
		/// This method is to be invoked by the Use Application Applet to handle the FillAssociatedProperties.
		/// </summary>
		/// <returns></returns>
		public Result OnFillAssociatedProperties()
		{
			Result result = Result.Success;

			IUseApplication use = (m_APPL == null ? null : (IUseApplication)base.CompList.GetByID(m_APPL));
			if (use != null)
			{
				// AutoLoad is turned off and recursive collection processing is turned on before
				// the fill.
				use.AssociatedProperties.AutoLoad = false;
				use.ProcessCollectionsRecursively = true;

				if (result.IsSuccess)
					result = use.FillAssociatedProperties();
			}
			if (result.IsSuccess)
				RefreshAssocPropGrid();
			else if (result.Description.Equals("No primary sites found. Unable to load associated properties."))
			{
				OpenMessageBox(result.Description);
				result = Result.Success;
			} else if (result.Description.Equals("More than one primary site found. Unable to load associated properties."))
			{
				OpenMessageBox(result.Description);
				result = Result.Success;
			}

			return result;
		} // OnFillAssociatedProperties()

		/// <summary>
		/// This method is to be invoked by the Use Application Applet to handle the Associated Properties Delete button.
		/// </summary>
		/// <returns></returns>
		public Result OnAssocPropDelete()
		{
			Result result = Result.Success;

			IUseApplication use = (m_APPL == null ? null : (IUseApplication)base.CompList.GetByID(m_APPL));
			if (use != null)
			{
				GridState gs = (GridState)GetControlValueContaining("grAssocProp");
				if (gs != null)
				{
					// After each successful delete, the collection is reloaded from the store so
					// it matches the grid.
					foreach (int key in gs.DeletedKeys)
					{
						IAssociatedProperty assocProp = (IAssociatedProperty)this.NewComponent("Welririx.CDR.Use.AssociatedProperty");
						assocProp.AssociatedPropertyKey = key;
						result = assocProp.DeleteAssociatedProperty();
						if (result.IsSuccess)
						{
							use.AssociatedProperties.Clear();
							use.AssociatedProperties.UseApplication = use.UseApplicationKey;
							use.AssociatedProperties.Load();
						}
					}
				}
				else
					base.OpenMessageBox("Could not get GridState.");
			}
			else
				base.OpenMessageBox("Could not get Use Application from CompList.");

			// If the application or grid is missing, a message is shown but the result stays
			// Success, so the associated locations are still refreshed.
			if (result.IsSuccess)
				result = RefreshAssociatedLocations();

			return result;
		} // OnAssocPropDelete()

		/// <summary>
		/// This method is to be invoked by the Use Application applet when a viewer button is clicked
		/// for an associated property.
		/// </summary>
		/// <param name="obj">AssociatedPropertyKey</param>
		/// <returns>Success</returns>
		public Result OnLocationInfoViewer(params object[] obj)
		{
			Result result = Result.Success;

			if (obj != null && obj.Length >= 1)
			{
				// obj[0] must be a boxed int key. Only the first associated property with that key
				// is opened.
				int assocPropKey = (int)obj[0];
				IUseApplication use = (m_APPL == null ? null : (IUseApplication)base.CompList.GetByID(m_APPL));
				if (use != null)
				{
					foreach (IAssociatedProperty assocProp in use.AssociatedProperties)
					{
						if (assocProp.AssociatedPropertyKey == assocPropKey)
						{
							switch(assocProp.Type)
							{
								case ApplicationSiteOption.Address:
									result = CallChildApplet(@"Welririx.Property.AddressViewerApplet", null, assocProp.Address.AddressKey, true);
									break;
								case ApplicationSiteOption.Parcel:
									result = CallChildApplet(@"Welririx.Property.ParcelViewerApplet", null, assocProp.Parcel.ParcelKey, true);
									break;
								case ApplicationSiteOption.Property:
									result = CallChildApplet(@"Welririx.Property.PropertyViewerApplet", null, assocProp.Property.PropertyKey, true);
									break;
								case ApplicationSiteOption.Asset:
									// An asset with a linear range opens the roadway viewer with
									// the from and to feet. Otherwise the general asset viewer
									// opens. An unrecognized site type opens nothing.
									if (assocProp.LinearFromFeet > 0 || assocProp.LinearToFeet > 0)
										result = CallChildApplet(@"Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, assocProp.Asset.AssetKey, assocProp.LinearFromFeet, assocProp.LinearToFeet, true, true);
									else
										result = CallChildApplet(@"Welririx.AssetManagement.AssetInfoViewerApplet", null, assocProp.Asset.AssetKey, true);
									break;
							}
							break;
						}
					}
				}
			}

			return result;
		} // OnLocationInfoViewer()
		#endregion
	} // class UseApplicationViewerApplet
} // namespace Welririx.CDR.Use
