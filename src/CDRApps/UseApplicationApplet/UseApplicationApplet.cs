/*
 * Prepares the start-application flow for a use application. SetDefaultValues resets state values
 * and fills the component list with the shared use application, two applicant holders, a
 * linked-applications collection, plan-copy components and the use template setup. One InitView
 * overload then fills that shared application from a copied application: plan copies, sites,
 * details, applicants, attachments, project links and site constraints. The other fills it from
 * plain keys. Both set StartUseApplication.aspx as the view. Visited pages are kept on a Stack in
 * state, and CleanUpStateSettings clears the applet's state keys when the flow ends.
 */
using System;
using System.Xml;
using System.Data;
using System.Collections;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Logging;
using Welririx.Core.Validation;
using Welririx.Core.XPath;
using Welririx.CDR;
using Welririx.CDR.WebUtils;
using Welririx.CDR.Use;
using Welririx.Security;
using Welririx.Accela.Integration.Framework;
using Welririx.UI.Communication;
using Welririx.UI.Web;
using ServerControls;


namespace Welririx.CDR.Use
{
	public partial class UseApplet: CDRStartApplicationAppletBase, ILocationBasedStartProcess
	{
		#region Public Methods
		
		/// <summary>
		/// Used to Initialize the View of a Copied Use Application "StartUseApplication.aspx" page
		/// </summary>
		/// <param name="copyApp">The Use Application object containg the copied data</param>
		/// <returns>A Welririx.Core.Result object indicating success or failure</returns>

		public Result InitView(bool isPopup, IUseApplication copyApp, IApplicationDetailCollection copiedDetails, int nEstimateKey, IPlanCopyCollection objCopiedPlanCopies)
		{

			// Results are combined with +=, but several later steps assign with =. The value
			// returned therefore comes from the last assignment plus any additions after it.
			Result res = Result.Success;

			this.IsPopup = isPopup;
			this.SaveStateValue(DATAMINERFLAG, false);

			// A fresh TabPageState keeps tab state from an earlier run from carrying into the
			// copied application.
			TabPageState tps = new TabPageState();
			SaveStateValue("TabPageState", tps);

			// The shared application is the component SetDefaultValues stores under m_CDRUSE. If
			// it is absent, nothing below runs and Success is returned.
			IUseApplication app = (IUseApplication)CompList.GetByID(m_CDRUSE);
			
			if (app != null)
			{

                // Plan copies are rebuilt only when the plan-copy collection exists in the
                // component list and the caller passed copies to reproduce.
                if (CompList.GetByID(m_COMPID_PLANCOPIES) != null && objCopiedPlanCopies != null)
				{
				    IPlanCopyCollection m_PlanCopies = (IPlanCopyCollection)CompList.GetByID(m_COMPID_PLANCOPIES);
				    if (m_PlanCopies != null)
				    {
					    //Create Seperate Copies of the Plan Copies collection since we don't want
					    //both the Copied "copyApp" and the  new Use Application referencing 
					    //the same address objects in memory.
					    
					    //PlanCopies collection contain the plan copy details
					    //like plan Copy Type, Other plan Copy Type, Approved date, Current Location, Current Location Date
					    
					    foreach(IPlanCopy objCopiedPlanCopy in objCopiedPlanCopies)
					    { 
							// Each source plan copy gets a new component, and both the plan copy
							// and its common plan copy are copied. Each CopyFrom result is added
							// into res, so any failure blocks the field copying below.
							IPlanCopy objPlanCopy=(IPlanCopy)NewComponent("Welririx.CDR.PlanCopy");
							res+=objPlanCopy.CopyFrom(objCopiedPlanCopy);
							res+=objPlanCopy.CommonPlanCopy.CopyFrom(objCopiedPlanCopy.CommonPlanCopy);
                            	
                            // The status time is restamped to now. The location time is restamped
                            // only when the location code is not blank after trimming.
                            objPlanCopy.CommonPlanCopy.CopyStatusDateTime = DateTime.Now;
                            if (objPlanCopy.CommonPlanCopy.CurrentLocation.Code.Trim() != "")
                            {
                                objPlanCopy.CommonPlanCopy.CurrentLocationDateTime = DateTime.Now;
                            }
	
							// Zeroing both keys keeps the new plan copies from carrying the source
							// records' keys.
							objPlanCopy.PlanCopyKey=0;
							objPlanCopy.CommonPlanCopy.CommonPlanCopyKey=0;
		                   	res+=m_PlanCopies.Add(objPlanCopy); 
                        }
				    }  
				}
									
				// If any plan-copy step failed, the whole field, site, applicant and constraint
				// copy is skipped. The primary site and view page below are still set.
				if (res.IsSuccess)
				{
					app.ApplicationType		= copyApp.ApplicationType;
					app.Address				= copyApp.Address;
					app.Parcel		        = copyApp.Parcel;
					// Asset, floor, room and linear measurements are copied only when the applet
					// supports assets.
					if (HasAsset)
					{
						app.Asset				= copyApp.Asset;
						app.BuildingFloor.FloorDetailKey= copyApp.BuildingFloor.FloorDetailKey;
						app.BuildingRoom.RoomDetailKey	= copyApp.BuildingRoom.RoomDetailKey;
						app.LinearFromFeet				= copyApp.LinearFromFeet;
						app.LinearFromMeters			= copyApp.LinearFromMeters;
						app.LinearToFeet				= copyApp.LinearToFeet;
						app.LinearToMeters				= copyApp.LinearToMeters;
					}
					app.Property = copyApp.Property;
					app.GroupKey = copyApp.GroupKey;
					app.PropertyConveyance			= copyApp.PropertyConveyance;
					app.PropertyCraneDerrick		= copyApp.PropertyCraneDerrick;
					app.PropertyEquipment			= copyApp.PropertyEquipment;
					app.PropertyFacade				= copyApp.PropertyFacade;
					app.PropertyMaterial			= copyApp.PropertyMaterial;
					app.PropertyOccupancyKey		= copyApp.PropertyOccupancyKey;
					app.PropertyVessel				= copyApp.PropertyVessel;
					app.WorkType					= copyApp.WorkType;
					app.OccupancyType				= copyApp.OccupancyType;
					app.Priority					= copyApp.Priority;
					app.UseArea						= copyApp.UseArea;
					app.NumberOfPages				= copyApp.NumberOfPages;
					app.NumberOfPlans				= copyApp.NumberOfPlans;
					app.ApplicationName				= copyApp.ApplicationName;
					app.DeclaredValuation 			= copyApp.DeclaredValuation;
					app.CalculatedValuation			= copyApp.CalculatedValuation;
					app.Comments					= copyApp.Comments;
					app.Location					= copyApp.Location;
					// Estimate keys of 1 or less mean no estimate; the other InitView and
					// SetDefaultValues both store 1. For example, 1 leaves EstimationName empty,
					// while 5 loads that estimate and copies its details into the application.
					this.SaveStateValue("EstimationKey", nEstimateKey);
					if (nEstimateKey > 1)
					{

						IEstimatedValuation objEstimate = (IEstimatedValuation)ServerApplication.NewComponent("Welririx.CDR.Use.EstimatedValuation", null ,this.CurrentUser);
						if(objEstimate != null)
						{

							objEstimate.EstimatedValuationKey = nEstimateKey;
							objEstimate.LoadByKey();
							// This assignment replaces the result accumulated so far with the
							// result of copying the estimate details.
							res=objEstimate.CopyEstimatedValuationDetails(app);
							this.SaveStateValue("EstimationName", objEstimate.Name);
							this.SaveStateValue("ValuationCopied", true);
						}
						else
						{
							this.SaveStateValue("EstimationName", "");
						}
					}
					else
					{
						this.SaveStateValue("EstimationName", "");
					}
					// Copied sites are numbered 0, 1, 2 and so on in copy order. Skipped sites
					// don't use up a number.
					int copyAPKey = 0;
					
					foreach (IAssociatedProperty site in copyApp.AssociatedProperties)
					{
						IAssociatedProperty objAssociatedProp = (IAssociatedProperty)NewComponent("Welririx.CDR.Use.AssociatedProperty");

						// Linked-location sites are not copied here. FillLinkedProperties is
						// called after this loop, once the copied sites are in place.
						if(objAssociatedProp != null && !site.isLinkedLocation)
						{
							//only add the op if the siteoption is the same... otherwise is screws up everything
							bool isAnAsset = (!HasAsset && site.Type == ApplicationSiteOption.Asset) ? false : true;
							if (isAnAsset == true)
							{
								// Only keys and plain values are set on the new site's
								// sub-objects; the source site's sub-objects are not assigned.
								objAssociatedProp.Address.AddressKey		= site.Address.AddressKey;
								objAssociatedProp.Property.PropertyKey		= site.Property.PropertyKey;
								objAssociatedProp.Parcel.ParcelKey			= site.Parcel.ParcelKey;
								objAssociatedProp.Asset.AssetKey			= site.Asset.AssetKey;
								objAssociatedProp.BuildingFloor.FloorDetailKey = site.BuildingFloor.FloorDetailKey;
								objAssociatedProp.BuildingRoom.RoomDetailKey= site.BuildingRoom.RoomDetailKey;
								objAssociatedProp.LinearFromFeet			= site.LinearFromFeet;
								objAssociatedProp.LinearFromMeters			= site.LinearFromMeters;
								objAssociatedProp.LinearToFeet				= site.LinearToFeet;
								objAssociatedProp.LinearToMeters			= site.LinearToMeters;
								objAssociatedProp.SiteRelationship.Code		= site.SiteRelationship.Code;
								objAssociatedProp.SiteStatus.Code			= site.SiteStatus.Code;
								objAssociatedProp.StartDateTime				= site.StartDateTime;
								objAssociatedProp.EndDateTime				= site.EndDateTime;
								objAssociatedProp.Comments					= site.Comments;
								objAssociatedProp.PropertyGroup				= site.PropertyGroup;
								objAssociatedProp.PropertyOccupancy			= site.PropertyOccupancy;
								objAssociatedProp.Type						= site.Type;
								objAssociatedProp.AssociatedPropertyKey		= copyAPKey++;
								objAssociatedProp.isLinkedLocation = site.isLinkedLocation;
								app.AssociatedProperties.Add(objAssociatedProp);
							}
						}
					}

					res += app.FillLinkedProperties();

					//remove existing application details
					app.ApplicationDetails.Clear();
					
					//copy application details
					if (copiedDetails != null && copiedDetails.Count > 0)
					{
						//add existing details
						foreach(IApplicationDetail detail in copiedDetails)
						{					
							// The detail objects from copiedDetails are added themselves, unlike
							// plan copies and sites, which are rebuilt as new components.
							app.ApplicationDetails.Add(detail);
						}
					}
					else
					{
						//add default details for UseApplication app type
						if(HasStartDetails(app))
						{
							// Default start details are added only when nothing was copied and
							// HasStartDetails allows it. Its result replaces res.
							res = app.AddStartApplicationDetails();
						}
					}
					
					//copy applicants
					foreach (IApplicant c in copyApp.Applicants)
					{
						IApplicant objApplicant = (IApplicant)NewComponent<IApplicant>();
						if (objApplicant != null)
						{
							objApplicant.CopyFrom(c, false);
							app.Applicants.Add(objApplicant);
						}
					}

					// The application's primary applicant replaces whatever is stored under
					// m_COMPID_PRIMARYAPPLICANT. The entry is removed first so the ID is not added
					// twice.
					ICommonApplicant tempCommonAP =  null;
					res += app.GetPrimaryApplicant(ref tempCommonAP);
					if(tempCommonAP != null)
					{
						CompList.RemoveByID(m_COMPID_PRIMARYAPPLICANT);
						CompList.Add(tempCommonAP, m_COMPID_PRIMARYAPPLICANT);
					}
					
					//copy application attachments
					foreach(IApplicationAttachment attachment in copyApp.Application.ApplicationAttachments)
					{
						IApplicationAttachment objApplicationAttachment = 
							(IApplicationAttachment)NewComponent("Welririx.CDR.ApplicationAttachment");
						if(objApplicationAttachment != null)
						{
							// Only the attachment ID and key are carried into the new attachment
							// link.
							objApplicationAttachment.Attachment.AttachmentID	= attachment.Attachment.AttachmentID;
							objApplicationAttachment.Attachment.AttachmentKey	= attachment.Attachment.AttachmentKey;
							app.Application.ApplicationAttachments.Add(objApplicationAttachment);
						}
					}

					//copy project associations
					foreach(Welririx.CDR.Project.IProjectUseApplication  projApp in copyApp.AssociatedProjectApplications)
					{
						Welririx.CDR.Project.IProjectUseApplication objProjectUseApp = 
							(Welririx.CDR.Project.IProjectUseApplication) NewComponent("Welririx.CDR.Project.ProjectUseApplication");
						if(objProjectUseApp != null)
						{
							// Only the project application key is carried over, linking the new
							// application to the same project applications.
							objProjectUseApp.ProjectApplication.ProjectApplicationKey	=  projApp.ProjectApplication.ProjectApplicationKey;					
							app.AssociatedProjectApplications.Add(objProjectUseApp);
						}
					}

					#region TemplateSetup
					// APTypeKey comes from the copied application type and filters both constraint
					// lookups below.
					APTypeKey = copyApp.ApplicationType.ApplicationTypeKey;

					//Get the constraint value for the site requirements.
					IConstraint objConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Use.Constraint", null, CurrentUser);
					if(objConstraint != null)
					{
						//check the primary site requirement
						DBOperativeCollection objOps = new DBOperativeCollection();
						objOps.Add(new IDOperativeByCommonID("CDR.Use", "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.PrimarySite));
						objOps.Add(new IDOperativeByCommonID("CDR.Use", "Constraint.ApplicationTypeKey.ApplicationTypeKey", ComparisonOperator.Equal, APTypeKey));
						res = objConstraint.Load(objOps);
						// When no constraint row exists, the flags keep their current values.
						// Settings other than AlwaysOn and AlwaysOff leave them unchanged too, and
						// nothing here sets a flag back to false.
						if(res.IsSuccess && ! res.IsNoDataFound)
						{
							switch(objConstraint.Setting)
							{
								case CDRConstraintsEnum.AlwaysOn : this.PrimarySiteRequired = true; break;
								case CDRConstraintsEnum.AlwaysOff: this.PrimarySiteNoShow = true; break;
							}
						}

						//check the associated site requirement
						objOps = new DBOperativeCollection();
						objOps.Add(new IDOperativeByCommonID("CDR.Use", "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.AssociatedSite));
						objOps.Add(new IDOperativeByCommonID("CDR.Use", "Constraint.ApplicationTypeKey.ApplicationTypeKey", ComparisonOperator.Equal, APTypeKey));
						res = objConstraint.Load(objOps);
						// Each load replaces res. For associated sites, AlwaysOn makes them
						// required and DisplayOnly marks them display-only.
						if(res.IsSuccess && ! res.IsNoDataFound)
						{
							switch(objConstraint.Setting)
							{
								case CDRConstraintsEnum.AlwaysOn : this.AssocSitesRequired = true; break;
								case CDRConstraintsEnum.DisplayOnly: this.AssocSitesDisplayOnly = true; break;
							}
						}
					}
					#endregion
				}

				// This runs whenever the application exists, even after a failure above. It
				// replaces res, so the returned result is this call plus SetViewPage.
				res = SetInitPrimarySite(copyApp);

				// The page is pushed onto the navigation stack before the view is set.
				AddCurrentPage("StartUseApplication.aspx");
				res += base.SetViewPage(PagePath + "/StartUseApplication.aspx");
			}
			return res;
		}
		
		/// <summary>
		/// Used to Intialize the View of a Start Application page
		/// </summary>
		/// <param name="nAddrKey">Address Key</param>
		/// <param name="nPrclKey">Parcel Key</param>
		/// <param name="nPropKey">Property Key</param>
		/// <returns>A Welririx.Core.Result object indicating success or failure</returns>
		public Result InitView(int nAddrKey, int nPrclKey, int nPropKey, int nContactKey, int nLinkedProjKey)
		{
			Result res = Result.Success;

			this.SaveStateValue(DATAMINERFLAG, false);

			TabPageState tps = new TabPageState();
			SaveStateValue("TabPageState", tps);
			// Storing 1 as the estimate key means no estimate.
			SaveStateValue("EstimationKey", 1);

			IUseApplication app = (IUseApplication)CompList.GetByID(m_CDRUSE);
			if (app != null)
			{
				// Only keys are assigned; nothing is loaded here.
				app.Address.AddressKey		= nAddrKey;
				app.Parcel.ParcelKey		= nPrclKey;
				app.Property.PropertyKey	= nPropKey;

				IApplicant objApplicant = (IApplicant)NewComponent("Welririx.CDR.Use.Applicant");
				if(objApplicant != null)
				{
					// An applicant is added only for a contact key above 1. Otherwise the new
					// applicant component is not used.
					if(nContactKey > 1)
					{
						objApplicant.ApplicantType = UseApplicantType.PrimaryApplicant;
						objApplicant.Contact.ContactKey = nContactKey;
						app.Applicants.Add(objApplicant);
					}
				}

				//Add linked project if necessary
				if( nLinkedProjKey > 1 )
				{										
					Welririx.CDR.Project.IProjectUseApplication objProjectUseApp = 
						(Welririx.CDR.Project.IProjectUseApplication) NewComponent("Welririx.CDR.Project.ProjectUseApplication");
					if(objProjectUseApp != null)
					{
						objProjectUseApp.ProjectApplication.ProjectApplicationKey	=  nLinkedProjKey;					
						app.AssociatedProjectApplications.Add(objProjectUseApp);
					}
				}
			}
			//We are going to have the Primary site filled in before the reponse goes out.
			SetInitPrimarySite(app);

			// Unlike the copy overload, the view is set before the page is pushed. res reflects
			// only SetViewPage.
			res = SetViewPage(this.PagePath + "/StartUseApplication.aspx");
			AddCurrentPage("StartUseApplication.aspx");
			this.SaveStateValue("EstimationName", "");

			return res;
		}		
		#endregion

		#region Protected Methods

		/// <summary>
		/// Runs the base defaults first, then resets this applet's state values, then clears and
		/// rebuilds the component list.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;
			
			res += base.SetDefaultValues();

			this.MainComponent = m_CDRUSE;
			this.ApplicantsGrid = "gUseApplicantGrid";
			this.PrimaryApplicantId = m_COMPID_PRIMARYAPPLICANT;
			this.ValidationType = "";
			

			TabPageState tps = new TabPageState();
			SaveStateValue("TabPageState", tps);
			// The last and current application type start empty. EstimationKey 1 means no
			// estimate, and no valuation has been copied.
			SaveStateValue("LastAPType", string.Empty);
			BulkAddGridFlag = false;
			this.SaveStateValue("CurrentAPType", "");
			this.SaveStateValue("EstimationKey", 1);
			this.SaveStateValue("ValuationCopied", false);

			//the following is used for the bulk add
			this.SaveStateValue("htPropKeys", null);
			this.SaveStateValue("isGroup", false);
			this.GroupAddPending = false;
			
			// A new stack is stored so navigation history starts empty for each flow.
			// AddCurrentPage and GetPreviousPage work on this stored instance.
			Stack pageNav = new Stack();
			
			if (pageNav != null)
			{
				SaveStateValue(m_PAGENAV, pageNav);
			}

			//We need to clear them here in case they have not been cleared before.
			CompList.Clear(); 

			//Only add the component if it doesn't exist in the component list already
			if (CompList.GetByID(m_CDRUSE) == null)
			{
				// The new use application gets key 1 and AutoLoad off. Recursive collection
				// processing is turned on for it and its inner Application, and AutoPage is turned
				// off on its applicant and site collections.
				IUseApplication csBldBasic = (IUseApplication)ServerApplication.NewComponent("Welririx.CDR.Use.UseApplication", null, CurrentUser);
				if (csBldBasic != null)
				{
					csBldBasic.ProcessCollectionsRecursively = true;
					csBldBasic.Application.ProcessCollectionsRecursively = true;
					csBldBasic.AutoLoad = false;	
					csBldBasic.UseApplicationKey	= 1;
					csBldBasic.Applicants.AutoPage = false;
					csBldBasic.OtherApplicants.AutoPage = false;
					csBldBasic.AssociatedProperties.AutoPage = false;
					CompList.Add(csBldBasic, m_CDRUSE);
				}
			}
			if (CompList.GetByID(m_APUSEAPL) == null)
			{
				// This applicant is stored under m_APUSEAPL with AutoLoad off.
				IApplicant objApplicant = (IApplicant)ServerApplication.NewComponent("Welririx.CDR.Use.Applicant", null, CurrentUser);
				if(objApplicant != null)
				{
					objApplicant.AutoLoad = false;
					CompList.Add(objApplicant, m_APUSEAPL);
				}				
			}
			if(CompList.GetByID(m_COMPID_PRIMARYAPPLICANT) == null)
			{
				// This second applicant is stored as the primary applicant. InitView may later
				// replace it with the copied application's primary applicant.
				IApplicant objApplicant = (IApplicant)ServerApplication.NewComponent("Welririx.CDR.Use.Applicant", CurrentUser);
				if (objApplicant != null)
				{
					objApplicant.AutoLoad = false;
					objApplicant.ApplicantType = UseApplicantType.PrimaryApplicant;
					CompList.Add(objApplicant, m_COMPID_PRIMARYAPPLICANT);
				}
			}
			if(CompList.GetByID(m_LINKEDAPPS) == null )
			{
				IApplicationRelatedLinkCollection objLinkedApplications = (IApplicationRelatedLinkCollection)NewComponent("Welririx.CDR.ApplicationRelatedLinkCollection");
				if(objLinkedApplications != null)
				{
					CompList.Add(objLinkedApplications, m_LINKEDAPPS);
				}
			}
			
			if (CompList.GetByID(m_COMPID_PLANCOPIES) == null)
			{
                // The plan-copy collection stored here is the one the copy overload of InitView
                // fills.
                IPlanCopyCollection planCopies = (IPlanCopyCollection)ServerApplication.NewComponent("Welririx.CDR.PlanCopyCollection", CurrentUser);
				if (planCopies != null)
				{
					CompList.Add(planCopies, m_COMPID_PLANCOPIES);
				}
			}

			//Add one instance of PlanCopy
			if (CompList.GetByID(m_COMPID_PLANCOPY) == null)
			{
				IPlanCopy planCopy = (IPlanCopy)ServerApplication.NewComponent("Welririx.CDR.PlanCopy", CurrentUser);
				if (planCopy != null)
				{
					CompList.Add(planCopy, m_COMPID_PLANCOPY);
				}
			}
            
            // The template setup is loaded by the USE product family key and added without a prior
            // existence check.
            ITemplateSetup m_TSetup = (ITemplateSetup)ServerApplication.NewComponent("Welririx.CDR.TemplateSetup", null, CurrentUser);
			if(m_TSetup != null)
			{
				m_TSetup.PrimaryKey = CDRProductFamily.USE;
				m_TSetup.LoadByKey();
				CompList.Add(m_TSetup, m_TEMPLATESETUP);
			}
            
			return res;
		}

		/// <summary>
		/// Adds nothing to the base behaviour; the base result is returned unchanged.
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result res = base.RetrieveStateSettings();
			return res;
		}

		/// <summary>
		/// Saves the state setting for the project. Reptitive refetching of these setting 
		/// could cause a performance hit.
		/// </summary>
		/// <param name="final">when true all state settings could be saved, otheerwize just the tab state is saved</param> 
		protected override void SaveStateSettings( bool final)
		{
			// Passes the final flag straight to the base class.
			base.SaveStateSettings(final); 
		}

		/// <summary>
		/// Base cleanup runs first, then every state key this applet sets is cleared, including the
		/// navigation stack, tab state, estimate values, site flags and bulk-add values. Finally
		/// the popup source entry is removed from the session.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			this.ClearStateValue("IsDetailTabClicked");
			this.ClearStateValue("NextTab");
			this.ClearStateValue("SiteTabDecorator");
			this.ClearStateValue("ContactTabDecorator");
			this.ClearStateValue(DATAMINERFLAG);
			this.ClearStateValue("ValidateType");
			this.ClearStateValue("PrimarySiteKey");
			this.ClearStateValue("LastSiteKey");
			this.ClearStateValue("LastEnteredSite");
			this.ClearStateValue("LastAPType");
			this.ClearStateValue("TabPageState");
			this.ClearStateValue("Applicant_Options");
			this.ClearStateValue(m_PAGENAV);
			this.ClearStateValue("CurrentSwap");
			this.ClearStateValue("EstimationKey");
			this.ClearStateValue("ValuationCopied");
			//adding the following just to be sure
			this.ClearStateValue("PrimarySite");
			this.ClearStateValue("APTypeEditBox");
			this.ClearStateValue("APTypeKey");
			this.ClearStateValue("CurrentAPType");
			this.ClearStateValue("DetailCollection");
			this.ClearStateValue("iAddressKey");
			this.ClearStateValue("sParcelID");
			this.ClearStateValue("sPropertyID");
			this.ClearStateValue("EstimationName");
			this.ClearStateValue("AssocProjNo");
			this.ClearStateValue("HasAsset");
			this.ClearStateValue("PrimarySiteRequired");
			this.ClearStateValue("PrimarySiteNoShow");
			this.ClearStateValue("AssocSitesRequired");
			this.ClearStateValue("AssocSitesDisplayOnly");
			this.ClearStateValue("ApplicantRequired");
			this.ClearStateValue("CurrentPrimarySwap");
			this.ClearStateValue("ApplicantConstraint");
			this.ClearStateValue("WorkOrderNumber");
			this.ClearStateValue(m_BULKADDGRIDFLAG);
			this.ClearStateValue("htPropKeys");
			this.ClearStateValue("isGroup");
			this.ClearStateValue("groupAddPending");
			this.ClearStateValue("IsPopup");
			this.ClearStateValue(m_CurrentTab);
			this.ClearStateValue("EditPlanCopyPage");
            this.ClearStateValue("Param");
            VContext.Session.Remove(this.SessionPopupSource);
		}

		/// <summary>
		/// The URL is pushed onto the stack stored in state. If SetDefaultValues has not stored
		/// one, the call does nothing.
		/// </summary>
		private void AddCurrentPage(string sCurrentPageUrl)
		{
			Stack myPageNav = (Stack)GetStateValue(m_PAGENAV);
			
			if(myPageNav != null)
			{				
				myPageNav.Push(sCurrentPageUrl);			
			}
		}

		/// <summary>
		/// Pops the current page, then peeks at the new top, so the stack shrinks by one. For
		/// example, with [Start, Detail] and Detail on top, it returns Start and leaves Start on
		/// top. With a single entry it pops that entry and returns an empty string.
		/// </summary>
		private string GetPreviousPage()
		{
			string sPrevPage = "";

			Stack myPageNav = (Stack)GetStateValue(m_PAGENAV);
			if(myPageNav != null && myPageNav.Count > 0)
			{
				//Pop the current page off the stack
				myPageNav.Pop();
				if(myPageNav.Count > 0)
				{
					sPrevPage = (string)myPageNav.Peek();
				}
			}

			return sPrevPage;
		}

		/// <summary>
		/// Peeks without changing the stack. Returns an empty string when the stack is missing or
		/// empty.
		/// </summary>
		private string GetCurrentPage()
		{
			string sCurrentPage = "";
			Stack myPageNav = (Stack)GetStateValue(m_PAGENAV);

			if(myPageNav != null && myPageNav.Count > 0)
			{
				sCurrentPage = (string)myPageNav.Peek();
			}
			return sCurrentPage;
		}
		#endregion
	}
}
