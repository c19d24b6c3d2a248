/*
 * Defines IUseApplication and the main part of UseApplication, a Use application record stored
 * through CDRComponent. Plain values are read and written by field name with GetValue and
 * SetValue, and lookups with Ref and SetRef. Child rows come from Related collections keyed by
 * "UseApplication", except the parent/child relationships, which are keyed by the opposite
 * application field. Across the class a key above 1 means a stored row; 0 or 1 means none. Update
 * and AddApplication first run ResolveCodes, which turns lookups set by code into rows and keeps
 * the milestone consistent with the type. Adding and deleting run inside named transactions and
 * roll back when any step fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.AssetManagement;
using Welririx.Core;
using Welririx.Core.Data.Paging;
using Welririx.Property;
using Welririx.WorkManagement;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A Use application (a permit): its type, work, occupancy and priority, its primary site
    /// and associated sites, its applicants, details, conditions, valuations, inspections and
    /// relationships, and where it is in its type's milestones (process state) with its status.
    /// </summary>
    public interface IUseApplication : ICommonApplication
    {
        int UseApplicationKey { get; set; }
        string ApplicationNumber { get; set; }
        string ApplicationName { get; set; }
        IApplicationType ApplicationType { get; set; }
        IWorkType WorkType { get; set; }
        IOccupancyType OccupancyType { get; set; }
        IPriority Priority { get; set; }
        IApplicationProcessState ProcessState { get; set; }
        IStatusCode UseApplicationStatus { get; }
        IAddress Address { get; set; }
        IParcel Parcel { get; set; }
        IPropertyInformation Property { get; set; }
        IAsset Asset { get; set; }
        FloorDetail BuildingFloor { get; set; }
        RoomDetail BuildingRoom { get; set; }
        double LinearFromFeet { get; set; }
        double LinearToFeet { get; set; }
        double LinearFromMeters { get; set; }
        double LinearToMeters { get; set; }
        double XCoordinate { get; set; }
        double YCoordinate { get; set; }
        int PropertyConveyance { get; set; }
        int PropertyCraneDerrick { get; set; }
        int PropertyEquipment { get; set; }
        int PropertyFacade { get; set; }
        int PropertyMaterial { get; set; }
        int PropertyOccupancyKey { get; set; }
        int PropertyVessel { get; set; }
        int GroupKey { get; set; }
        string Location { get; set; }
        string Comments { get; set; }
        int NumberOfPlans { get; set; }
        int NumberOfPages { get; set; }
        double UseArea { get; set; }
        decimal DeclaredValuation { get; set; }
        decimal CalculatedValuation { get; set; }
        decimal ActualValuation { get; set; }
        DateTime StartDate { get; set; }
        DateTime EndDate { get; set; }
        DateTime ExpireDateTime { get; set; }
        DateTime FinalizedDateTime { get; set; }
        bool IsLoaded { get; }
        bool AutoLoad { get; set; }
        bool ProcessCollectionsRecursively { get; set; }
        IApplicantCollection Applicants { get; }
        /// <summary>The applicants besides the primary one.</summary>
        IApplicantCollection OtherApplicants { get; }
        IAssociatedPropertyCollection AssociatedProperties { get; }
        /// <summary>The associated sites the user chose (not the locations linked to the primary site).</summary>
        IAssociatedPropertyCollection AssociatedSites { get; }
        /// <summary>The locations linked to the primary site.</summary>
        IAssociatedPropertyCollection LinkedSites { get; }
        IApplicationDetailCollection ApplicationDetails { get; }
        IConditionCollection Conditions { get; }
        IOwnedCollection Valuations { get; }
        IOwnedCollection PeriodicInspections { get; }
        IOwnedCollection Inspections { get; }
        IOwnedCollection Reviews { get; }
        IOwnedCollection ApplicantLicenseChecks { get; }
        IOwnedCollection WorkApplications { get; }
        IOwnedCollection AssociatedProjectApplications { get; }
        IParentChildRelationshipCollection ParentRelationships { get; }
        IParentChildRelationshipCollection ChildrenRelationships { get; }
        Result Clear();
        /// <summary>Loads the application of the key, or else the one of the number set.</summary>
        Result Load();
        Result Update();
        Result UpdateApplication();
        Result AddApplication();
        Result DeleteApplication();
        Result CheckInDatabase();
        Result ClearAgencyChildren();
        Result ProcessesDataMiners(string eventName, string context);
        Result BeginTransaction(string name);
        Result CommitTransaction(string name);
        Result RollBackTransaction(string name);
        Result AddStartApplicationDetails();
        Result AddCondition(ICondition condition);
        Result UpdateCondition(ICondition condition);
        Result DeleteCondition(ICondition condition);
        Result ClearEstimatedValuation();
        Result UpdateApplicationValuation();
        Result VoidPayment(IFeePayment payment);
        Result ProcessBillingAccountTransfer(ISupervisorApproval approval, object transferType);
        Result LoadAPInfoByAddressKey(out DataSetPager applications);
        Result GroupAddParentChildLinks(ArrayList parentKeys, ArrayList childKeys);
        Result GroupAddPlanCopies(IUseApplication source);
        Result GroupAddWorkOrderLink(IUseApplication source);
        Result CopySites(IUseApplication target, bool copySites);
        Result CopySites(IUseApplication target, bool copySites, bool associatedOnly);
        /// <summary>NoDataFound when the site is neither the primary site nor one of the associated sites.</summary>
        Result isAssocPropADuplicate(IAssociatedProperty site);
        Result FillAssociatedProperties();
        Result FillLinkedProperties();
        Result FillPrimarySiteCurrentOwners();
        Result FillPrimarySiteCurrentOwners(ApplicationSiteOption siteOption, int siteKey);
        bool IsCurrentMilestoneValid();
        Result GetNextProcessState(out IApplicationProcessState next);
        Result ProcessNextState();
        Result ProcessNextState(ISupervisorApproval approval);
        Result UpdateProcessState(IStatusLog statusLog);
        Result UpdateStatusMilestoneForMultipleApplications(ArrayList keys, IStatusLog statusLog, bool differentTypes);
        Result CheckApplicationStatus(bool showAll, ref DataTable status, ArrayList caseStatuses);
    }

    public partial class UseApplication : CDRComponent, IUseApplication
    {
        #region Values
        /// <summary>
        /// Another name for the component's PrimaryKey.
        /// </summary>
        public int UseApplicationKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        object ICommonApplication.PrimaryKey
        {
            get { return PrimaryKey; }
            // The key comes in as an object and is converted with Convert.ToInt32, so both 12 and
            // "12" store 12, and a null object stores 0.
            set { PrimaryKey = Convert.ToInt32(value); }
        }

        public string ApplicationNumber
        {
            get { return GetValue<string>("ApplicationNumber"); }
            set { SetValue("ApplicationNumber", value); }
        }

        public string ApplicationName
        {
            get { return GetValue<string>("ApplicationName"); }
            set { SetValue("ApplicationName", value); }
        }

        public IApplication Application
        {
            get { return Ref<Application>("Application"); }
            set { SetRef("Application", value); }
        }

        public IApplicationType ApplicationType
        {
            get { return Ref<ApplicationType>("ApplicationType"); }
            set { SetRef("ApplicationType", value); }
        }

        public ICommonApplicationType CommonApplicationType
        {
            // Reads the same "ApplicationType" reference as ApplicationType, but without a setter.
            get { return Ref<ApplicationType>("ApplicationType"); }
        }

        public IWorkType WorkType
        {
            get { return Ref<WorkType>("WorkType"); }
            set { SetRef("WorkType", value); }
        }

        public IOccupancyType OccupancyType
        {
            get { return Ref<OccupancyType>("OccupancyType"); }
            set { SetRef("OccupancyType", value); }
        }

        public IPriority Priority
        {
            get { return Ref<Priority>("Priority"); }
            set { SetRef("Priority", value); }
        }

        public IApplicationProcessState ProcessState
        {
            get { return Ref<ApplicationProcessState>("ProcessState"); }
            set { SetRef("ProcessState", value); }
        }

        public IStatusCode UseApplicationStatus
        {
            // There is no setter. AddApplication sets the status through EnterMilestone and
            // DeleteApplication sets it through SetRef.
            get { return Ref<StatusCode>("UseApplicationStatus"); }
        }

        /// <summary>The code of the application's status (what the search's status choice compares).</summary>
        public string ApplicationStatus
        {
            get { return UseApplicationStatus.Code; }
        }

        public IAddress Address
        {
            // The type name is written in full because, inside this class, the bare name Address
            // would refer to the property.
            get { return Ref<Welririx.Property.Address>("Address"); }
            set { SetRef("Address", value); }
        }

        public IParcel Parcel
        {
            get { return Ref<Parcel>("Parcel"); }
            set { SetRef("Parcel", value); }
        }

        public IPropertyInformation Property
        {
            get { return Ref<PropertyInformation>("Property"); }
            set { SetRef("Property", value); }
        }

        public IAsset Asset
        {
            get { return Ref<Asset>("Asset"); }
            set { SetRef("Asset", value); }
        }

        public FloorDetail BuildingFloor
        {
            get { return Ref<FloorDetail>("BuildingFloor"); }
            set { SetRef("BuildingFloor", value); }
        }

        public RoomDetail BuildingRoom
        {
            get { return Ref<RoomDetail>("BuildingRoom"); }
            set { SetRef("BuildingRoom", value); }
        }

        /// <summary>
        /// Feet and meters are stored as separate values, and nothing here converts one to the
        /// other.
        /// </summary>
        public double LinearFromFeet
        {
            get { return GetValue<double>("LinearFromFeet"); }
            set { SetValue("LinearFromFeet", value); }
        }

        public double LinearToFeet
        {
            get { return GetValue<double>("LinearToFeet"); }
            set { SetValue("LinearToFeet", value); }
        }

        public double LinearFromMeters
        {
            get { return GetValue<double>("LinearFromMeters"); }
            set { SetValue("LinearFromMeters", value); }
        }

        public double LinearToMeters
        {
            get { return GetValue<double>("LinearToMeters"); }
            set { SetValue("LinearToMeters", value); }
        }

        public double XCoordinate
        {
            get { return GetValue<double>("XCoordinate"); }
            set { SetValue("XCoordinate", value); }
        }

        public double YCoordinate
        {
            get { return GetValue<double>("YCoordinate"); }
            set { SetValue("YCoordinate", value); }
        }

        public int PropertyConveyance
        {
            get { return GetValue<int>("PropertyConveyance"); }
            set { SetValue("PropertyConveyance", value); }
        }

        public int PropertyCraneDerrick
        {
            get { return GetValue<int>("PropertyCraneDerrick"); }
            set { SetValue("PropertyCraneDerrick", value); }
        }

        public int PropertyEquipment
        {
            get { return GetValue<int>("PropertyEquipment"); }
            set { SetValue("PropertyEquipment", value); }
        }

        public int PropertyFacade
        {
            get { return GetValue<int>("PropertyFacade"); }
            set { SetValue("PropertyFacade", value); }
        }

        public int PropertyMaterial
        {
            get { return GetValue<int>("PropertyMaterial"); }
            set { SetValue("PropertyMaterial", value); }
        }

        public int PropertyOccupancyKey
        {
            get { return GetValue<int>("PropertyOccupancyKey"); }
            set { SetValue("PropertyOccupancyKey", value); }
        }

        public int PropertyVessel
        {
            get { return GetValue<int>("PropertyVessel"); }
            set { SetValue("PropertyVessel", value); }
        }

        public int GroupKey
        {
            get { return GetValue<int>("GroupKey"); }
            set { SetValue("GroupKey", value); }
        }

        public string Location
        {
            get { return GetValue<string>("Location"); }
            set { SetValue("Location", value); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }

        public int NumberOfPlans
        {
            get { return GetValue<int>("NumberOfPlans"); }
            set { SetValue("NumberOfPlans", value); }
        }

        public int NumberOfPages
        {
            get { return GetValue<int>("NumberOfPages"); }
            set { SetValue("NumberOfPages", value); }
        }

        public double UseArea
        {
            get { return GetValue<double>("UseArea"); }
            set { SetValue("UseArea", value); }
        }

        public decimal DeclaredValuation
        {
            get { return GetValue<decimal>("DeclaredValuation"); }
            set { SetValue("DeclaredValuation", value); }
        }

        public decimal CalculatedValuation
        {
            get { return GetValue<decimal>("CalculatedValuation"); }
            set { SetValue("CalculatedValuation", value); }
        }

        public decimal ActualValuation
        {
            get { return GetValue<decimal>("ActualValuation"); }
            set { SetValue("ActualValuation", value); }
        }

        public DateTime StartDate
        {
            get { return GetValue<DateTime>("StartDate"); }
            set { SetValue("StartDate", value); }
        }

        public DateTime EndDate
        {
            get { return GetValue<DateTime>("EndDate"); }
            set { SetValue("EndDate", value); }
        }

        public DateTime ExpireDateTime
        {
            get { return GetValue<DateTime>("ExpireDateTime"); }
            set { SetValue("ExpireDateTime", value); }
        }

        public DateTime FinalizedDateTime
        {
            get { return GetValue<DateTime>("FinalizedDateTime"); }
            set { SetValue("FinalizedDateTime", value); }
        }

        /// <summary>
        /// These two flags are plain object fields, not values read through GetValue and SetValue
        /// like the ones above.
        /// </summary>
        public bool AutoLoad { get; set; }

        public bool ProcessCollectionsRecursively { get; set; }
        #endregion

        #region Collections
        public IApplicantCollection Applicants
        {
            get { return Related<ApplicantCollection>("UseApplication"); }
        }

        /// <summary>The primary applicant (an empty one when the application has none).</summary>
        public IApplicant PrimaryApplicant
        {
            get
            {
                IApplicant primary;
                // Whether a primary applicant exists or not, the value given back through the out
                // parameter is returned.
                Related<ApplicantCollection>("UseApplication").GetPrimaryApplicant(out primary);
                return primary;
            }
        }

        public ICommonApplicantCollection ContactLinks
        {
            get { return Related<ApplicantCollection>("UseApplication"); }
        }

        /// <summary>
        /// A new collection is built on each read. Adding to or removing from it does not change
        /// Applicants, although it holds the same applicant objects.
        /// </summary>
        public IApplicantCollection OtherApplicants
        {
            get
            {
                ApplicantCollection others = new ApplicantCollection();
                foreach (Applicant applicant in Related<ApplicantCollection>("UseApplication"))
                    if (!applicant.IsPrimaryApplicant)
                        others.Add(applicant);
                return others;
            }
        }

        public IAssociatedPropertyCollection AssociatedProperties
        {
            get { return Related<AssociatedPropertyCollection>("UseApplication"); }
        }

        public IAssociatedPropertyCollection AssociatedSites
        {
            // The application's sites are split by isLinkedLocation: false gives the chosen sites,
            // and LinkedSites below gives the true ones.
            get { return Sites(false); }
        }

        public IAssociatedPropertyCollection LinkedSites
        {
            get { return Sites(true); }
        }

        public IApplicationDetailCollection ApplicationDetails
        {
            get { return Related<ApplicationDetailCollection>("UseApplication"); }
        }

        public IConditionCollection Conditions
        {
            get { return Related<ConditionCollection>("UseApplication"); }
        }

        public IOwnedCollection Valuations
        {
            get { return Related<OwnedCollection<Valuation>>("UseApplication"); }
        }

        public IOwnedCollection PeriodicInspections
        {
            get { return Related<OwnedCollection<PeriodicInspectionSchedule>>("UseApplication"); }
        }

        public IOwnedCollection Inspections
        {
            get { return Related<OwnedCollection<Inspection>>("UseApplication"); }
        }

        public IOwnedCollection Reviews
        {
            get { return Related<OwnedCollection<Review>>("UseApplication"); }
        }

        public IOwnedCollection ApplicantLicenseChecks
        {
            get { return Related<OwnedCollection<ApplicantLicenseCheck>>("UseApplication"); }
        }

        public IOwnedCollection WorkApplications
        {
            get { return Related<OwnedCollection<WorkApplication>>("UseApplication"); }
        }

        /// <summary>The application's projects, read anew each time once it is stored (the project editor stores them by themselves).</summary>
        public IOwnedCollection AssociatedProjectApplications
        {
            get
            {
                IRelatedCollection projects = Related<OwnedCollection<Welririx.CDR.Project.ProjectUseApplication>>("UseApplication");
                // An application not yet stored has no key to load by, so it keeps whatever rows
                // the collection holds.
                if (PrimaryKey > 1)
                    projects.LoadWhere("UseApplication", PrimaryKey);
                return (IOwnedCollection)projects;
            }
        }

        /// <summary>The application's event log and its log of milestone and status changes, read anew each
        /// time: their rows are stored by themselves, never with the application.</summary>
        public IOwnedCollection EventLogs
        {
            // A new, unrelated collection is built on each read. Key 0 or 1 yields an empty
            // collection.
            get { return Logged<Log>(); }
        }

        public IOwnedCollection StatusLogs
        {
            get { return Logged<StatusLog>(); }
        }

        private OwnedCollection<T> Logged<T>() where T : Component, new()
        {
            OwnedCollection<T> rows = new OwnedCollection<T>();
            if (PrimaryKey > 1)
                ((IRelatedCollection)rows).LoadWhere("UseApplication", PrimaryKey);
            return rows;
        }

        public IParentChildRelationshipCollection ParentRelationships
        {
            // Relationship rows whose ChildApplication is this application are the ones that name
            // its parents; ChildrenRelationships works the other way round.
            get { return Related<ParentChildRelationshipCollection>("ChildApplication"); }
        }

        public IParentChildRelationshipCollection ChildrenRelationships
        {
            get { return Related<ParentChildRelationshipCollection>("ParentApplication"); }
        }

        /// <summary>The collections of rows that belong to the application (deleted with it, new with a new one).</summary>
        private IEnumerable<IEnumerable> OwnedRows()
        {
            // Building the array reads every getter. As a side effect,
            // AssociatedProjectApplications loads its rows from the store when the application has
            // a key.
            return new IEnumerable[]
            {
                Applicants, AssociatedProperties, ApplicationDetails, Conditions, Valuations, PeriodicInspections,
                Inspections, Reviews, ApplicantLicenseChecks, WorkApplications, AssociatedProjectApplications,
                ParentRelationships, ChildrenRelationships
            };
        }

        private AssociatedPropertyCollection Sites(bool linked)
        {
            AssociatedPropertyCollection sites = new AssociatedPropertyCollection();
            foreach (AssociatedProperty site in Related<AssociatedPropertyCollection>("UseApplication"))
                if (site.isLinkedLocation == linked)
                    sites.Add(site);
            return sites;
        }
        #endregion

        #region Store
        public Result Load()
        {
            // Key 57 loads row 57. Key 0 or 1 looks the application up by whatever
            // ApplicationNumber is set.
            return PrimaryKey > 1 ? LoadByKey() : LoadBy("ApplicationNumber");
        }

        /// <summary>The primary applicant (left null when the application has none).</summary>
        public Result GetPrimaryApplicant(ref ICommonApplicant primaryApplicant)
        {
            IApplicant primary;
            // On NoDataFound the ref argument keeps the value the caller passed in.
            if (Related<ApplicantCollection>("UseApplication").GetPrimaryApplicant(out primary).IsNoDataFound)
                return Result.NoDataFound;
            primaryApplicant = primary;
            return Result.Success;
        }

        public Result UpdateApplication()
        {
            return Update();
        }

        public CDRConstraintsEnum GetConstraintSetting(CDRConstraintControlEnum control)
        {
            // Every constraint is read and the first one whose control and milestone key both
            // match wins. With no milestone (key 0 or 1) no constraint can match, so the answer is
            // None.
            int milestone = ProcessState.ProcessStateKey;
            foreach (Constraint constraint in Component.Select<Constraint>(null))
                if (milestone > 1 && constraint.ConstraintControlType == control && constraint.Milestone.ProcessStateKey == milestone)
                    return constraint.Setting;
            return CDRConstraintsEnum.None;
        }

        public override Result Update()
        {
            Result result = ResolveCodes();
            // Of all the lookups, only the application type's resolve result can stop the update.
            return result.IsSuccess ? base.Update() : result;
        }

        /// <summary>
        /// Stores a new application: its common application record, a new key and number
        /// (the type's code and the key, e.g. "RES-000012"), the type's first milestone and its
        /// status, and what it holds (applicants, sites, details, plan copies ...). When the
        /// type has no milestones the application is stored without one and the result says so
        /// (CDR_INITIAL_MILESTONE_FAILED).
        /// </summary>
        public Result AddApplication()
        {
            // The resolve result is ignored here. The type is judged by its key alone on the next
            // lines.
            ResolveCodes();
            ApplicationType type = Ref<ApplicationType>("ApplicationType");
            if (type.PrimaryKey <= 1)
                return new Result(1, ResultSeverity.Error, "The application has no valid application type.");

            Result result = BeginTransaction("AddApplication");
            Application application = Ref<Application>("Application");
            // With key 0 the common application record is added as a new row for this application,
            // tagged as the Use family.
            application.ApplicationKey = 0;
            application.CDRProductFamily = CDRProductFamily.Use;
            result += application.Add();
            SetRef("Application", application);

            // Every owned row's key is set to 0 before base.Add stores the application, the same
            // as the application's own key further down.
            foreach (IEnumerable rows in OwnedRows())
                foreach (Component row in rows)
                    row.PrimaryKey = 0;
            ApplicationProcessState first = FirstMilestone(type);
            if (first != null)
                EnterMilestone(first);

            // Clearing the key makes base.Add insert a new application instead of reusing a loaded
            // key.
            PrimaryKey = 0;
            if (result.IsSuccess)
                result += base.Add();
            if (result.IsSuccess)
            {
                // The number needs the key that base.Add just gave, so a second store follows.
                // Type code "RES" with key 12 gives "RES-000012". Key 1234567 gives "RES-1234567",
                // because D6 pads but never cuts.
                ApplicationNumber = type.Code + "-" + PrimaryKey.ToString("D6");
                result += base.Update();
            }
            if (result.IsSuccess && first != null)
                result += AddMilestoneDetails(first);
            // Zeros as the previous milestone and status record this as the application's first
            // status entry.
            if (result.IsSuccess)
                result += LogStatusChange(new StatusLog(), 0, 0, 0);
            if (!result.IsSuccess)
            {
                RollBackTransaction("AddApplication");
                // The key is reset after the rollback, so a failed add never leaves a key that
                // looks stored.
                PrimaryKey = 0;
                return result;
            }
            result += CommitTransaction("AddApplication");
            // Without milestones the add is committed and the application stays stored, yet the
            // caller gets an error. The commit result is not returned in this case.
            if (first == null)
                return new Result(CDRResultCodes.CDR_INITIAL_MILESTONE_FAILED, ResultSeverity.Error,
                    "The application type " + type.Code + " has no milestones.");
            return result;
        }

        /// <summary>
        /// Deletes the application with what it holds; when fees were assessed on it, it is kept
        /// and marked deleted (status DELETED) instead; when payments were made on it, it cannot
        /// be deleted (CDR_CANNOT_DELETE_APPLICATION).
        /// </summary>
        public Result DeleteApplication()
        {
            // Key 0 or 1 means nothing is stored, so there is nothing to delete.
            if (PrimaryKey <= 1)
                return Result.NoDataFound;
            Application application = Ref<Application>("Application");
            // A single paid payment blocks deletion before any transaction begins. Payments in
            // other statuses do not block it.
            foreach (IFeePayment payment in application.FeePayments)
                if (payment.PaymentStatus == PaymentStatus.Paid)
                    return new Result(CDRResultCodes.CDR_CANNOT_DELETE_APPLICATION, ResultSeverity.Error,
                        "Payments were made on application " + ApplicationNumber + ".");

            Result result = BeginTransaction("DeleteApplication");
            // Any assessed fee turns the delete into a status change, and the rows are kept.
            if (application.Fees.Count > 0)
            {
                StatusCode deleted = new StatusCode { Code = "DELETED" };
                // When the DELETED status is not found, the error leads to the rollback below and
                // nothing changes.
                if (deleted.Load().IsNoDataFound)
                    result = new Result(1, ResultSeverity.Error, "There is no status code DELETED.");
                else
                {
                    // The raw stored keys of the current status and milestone are captured before
                    // the status is replaced, so the log can record where the application came
                    // from.
                    int fromStatus = GetValue<int>("UseApplicationStatus"), fromState = GetValue<int>("ProcessState");
                    SetRef("UseApplicationStatus", deleted);
                    result += base.Update();
                    result += LogStatusChange(new StatusLog(), fromState, fromStatus, 0);
                }
            }
            else
            {
                OwnedRows(); // read now, the collections are deleted with the application
                // Group and related links are found by scanning every row and matching the common
                // application key on either side. They are deleted before the common record they
                // point to.
                foreach (ApplicationGroupLink link in Component.Select<ApplicationGroupLink>(null))
                    if (link.Application.ApplicationKey == application.ApplicationKey)
                        result += link.Delete();
                foreach (ApplicationRelatedLink link in Component.Select<ApplicationRelatedLink>(null))
                    if (link.Application1.ApplicationKey == application.ApplicationKey || link.Application2.ApplicationKey == application.ApplicationKey)
                        result += link.Delete();
                // The common record is deleted only when it has a stored key; the Use application
                // itself is deleted after it.
                if (application.PrimaryKey > 1)
                    result += application.Delete();
                result += Delete();
            }
            if (result.IsSuccess)
                return result + CommitTransaction("DeleteApplication");
            RollBackTransaction("DeleteApplication");
            return result;
        }

        /// <summary>Whether another stored application has this one's number (CDR_ATTEMPT_TO_CHANGE_KEY_OF_EXSISTING_RECORD).</summary>
        public Result CheckInDatabase()
        {
            string number = ApplicationNumber;
            // A blank number never counts as taken. The match ignores case and skips this
            // application's own key, so "res-000012" collides with another application's
            // "RES-000012" but not with its own.
            if (number.Trim().Length > 0)
                foreach (UseApplication application in Component.Select<UseApplication>(null))
                    if (application.PrimaryKey != PrimaryKey && string.Equals(application.ApplicationNumber, number, StringComparison.OrdinalIgnoreCase))
                        return new Result(CDRResultCodes.CDR_ATTEMPT_TO_CHANGE_KEY_OF_EXSISTING_RECORD, ResultSeverity.Warning, "Application " + number + " exists.");
            return Result.NoDataFound;
        }

        public Result ClearAgencyChildren()
        {
            RemoveAgencyChildren();
            return Result.Success;
        }

        /// <summary>Runs the agency's handlers (data miners) of the event on the application.</summary>
        public Result ProcessesDataMiners(string eventName, string context)
        {
            object returned = null;
            // The handlers are looked up by the runtime type's full name and the current user. The
            // value they return through the ref argument is discarded.
            return ServerApplication.InvokeAllAgencyEvents(GetType().FullName, eventName, Welririx.Security.User.Current, ref returned, this, context);
        }

        /// <summary>
        /// The lookups and the milestone may have been set by their codes or keys only: find
        /// their rows. When the type changed, the milestone becomes the new type's milestone of
        /// the same code, or else the new type's first one.
        /// </summary>
        private Result ResolveCodes()
        {
            Result result = ResolveCode<ApplicationType>("ApplicationType");
            ResolveCode<WorkType>("WorkType");
            ResolveCode<OccupancyType>("OccupancyType");
            ResolveCode<Priority>("Priority");
            ResolveCode<StatusCode>("UseApplicationStatus");
            ApplicationType type = Ref<ApplicationType>("ApplicationType");
            ApplicationProcessState state = Ref<ApplicationProcessState>("ProcessState");
            // Whether the type changed is worked out before the milestone is bound to the current
            // type below, which would otherwise hide the difference.
            bool typeChanged = state.PrimaryKey > 1 && type.PrimaryKey > 1 && state.ApplicationType.ApplicationTypeKey != type.PrimaryKey;
            // A milestone given by code is looked up within the application's current type.
            if (state.Code.Trim().Length > 0)
                state.ApplicationType = type;
            state.Resolve();
            SetRef("ProcessState", state);
            // When the type changed, the milestone is reloaded under the new type. For example,
            // milestone code REVIEW of type A, after the type becomes B, turns into B's REVIEW if
            // B has one, and otherwise into B's first milestone.
            if (typeChanged && state.Load().IsNoDataFound)
            {
                ApplicationProcessState first = FirstMilestone(type);
                if (first != null)
                    EnterMilestone(first);
            }
            // Only the application type's result is returned; failures in the other lookups are
            // not reported.
            return result;
        }
        #endregion

        #region Conditions, valuations, payments
        public Result AddCondition(ICondition condition)
        {
            condition.UseApplication = this;
            // The condition is stored first and joins the application's collection only when
            // storing succeeds.
            Result result = ((Condition)condition).Add();
            if (result.IsSuccess)
                result += Conditions.Add(condition);
            return result;
        }

        public Result UpdateCondition(ICondition condition)
        {
            condition.UseApplication = this;
            return condition.Update();
        }

        public Result DeleteCondition(ICondition condition)
        {
            // The condition leaves the collection even when deleting the stored row fails.
            Result result = ((Condition)condition).Delete();
            Related<ConditionCollection>("UseApplication").RemoveByKey(condition.ConditionKey);
            return result;
        }

        /// <summary>Takes off the valuations (those of a job estimation) and their totals.</summary>
        public Result ClearEstimatedValuation()
        {
            // The valuation rows are taken off the collection and the totals reset, but nothing is
            // stored until the next Update.
            OwnedCollection<Valuation> valuations = Related<OwnedCollection<Valuation>>("UseApplication");
            foreach (Valuation valuation in valuations)
                valuations.Remove(valuation);
            CalculatedValuation = 0M;
            UseArea = 0;
            return Result.Success;
        }

        /// <summary>
        /// Stores the application with its valuation and area as its stored valuations give them:
        /// the sum of their calculated valuations, and of the areas of those figured by square footage.
        /// </summary>
        public Result UpdateApplicationValuation()
        {
            // The valuations are read fresh from the store, so changes not yet stored are left
            // out. Two rows of 1000 and 2500, where only the first, with area 120, uses square
            // footage, give a valuation of 3500 and an area of 120.
            OwnedCollection<Valuation> valuations = new OwnedCollection<Valuation>();
            ((IRelatedCollection)valuations).LoadWhere("UseApplication", PrimaryKey);
            decimal valuation = 0M;
            double area = 0;
            foreach (Valuation each in valuations)
            {
                valuation += each.CalculatedValuation;
                if (each.ValuationSetup.UseSquareFootage)
                    area += each.UseArea;
            }
            CalculatedValuation = valuation;
            UseArea = area;
            return Update();
        }

        /// <summary>Voids a payment of the application that is still awaiting.</summary>
        public Result VoidPayment(IFeePayment payment)
        {
            FeePayment stored = new FeePayment { PaymentKey = payment.PaymentKey };
            // The payment is reloaded by its key. It must exist and belong to this application's
            // common record, whatever the caller's object says.
            if (stored.LoadByKey().IsNoDataFound || stored.Application != Application.ApplicationKey)
                return new Result(1, ResultSeverity.Error, "Payment " + payment.PaymentKey + " is not a payment of application " + ApplicationNumber + ".");
            if (stored.PaymentStatus != PaymentStatus.Awaiting)
                return new Result(1, ResultSeverity.Error, "Only a payment awaiting can be voided.");
            // Both the stored row and the caller's object are marked void, but only the stored row
            // is saved.
            stored.PaymentStatus = PaymentStatus.Void;
            payment.PaymentStatus = PaymentStatus.Void;
            return stored.Update();
        }

        /// <summary>
        /// Records the supervisor's approval of moving the application's account to its
        /// account-responsible applicant, and stores the application.
        /// </summary>
        public Result ProcessBillingAccountTransfer(ISupervisorApproval approval, object transferType)
        {
            Result result = Result.Success;
            SupervisorApproval given = approval as SupervisorApproval;
            // An approval is recorded only when it is a SupervisorApproval that names a supervisor
            // and is not stored yet (key 0 or 1). Anything else simply stores the application.
            if (given != null && given.Supervisor.UserName.Trim().Length > 0 && given.PrimaryKey <= 1)
                result += given.Approve(PrimaryKey);
            return result.IsSuccess ? Update() : result;
        }
        #endregion

        #region Group add
        /// <summary>Makes the applications of the keys parents and children of this one.</summary>
        public Result GroupAddParentChildLinks(ArrayList parentKeys, ArrayList childKeys)
        {
            Result result = Result.Success;
            // Each key becomes a parent of this application and each child key its child. The keys
            // may be ints or numeric strings because of Convert.ToInt32, and a failed link does
            // not stop the rest.
            foreach (object key in parentKeys)
                result += Relate(Convert.ToInt32(key), PrimaryKey);
            foreach (object key in childKeys)
                result += Relate(PrimaryKey, Convert.ToInt32(key));
            return result;
        }

        private static Result Relate(int parent, int child)
        {
            ParentChildRelationship relationship = new ParentChildRelationship();
            relationship.ParentApplication.UseApplicationKey = parent;
            relationship.ChildApplication.UseApplicationKey = child;
            return relationship.AddParentChildRelationship();
        }

        /// <summary>Gives this application copies of the source's plan copies.</summary>
        public Result GroupAddPlanCopies(IUseApplication source)
        {
            Result result = Result.Success;
            foreach (PlanCopy planCopy in source.Application.PlanCopies)
            {
                PlanCopy copy = new PlanCopy();
                result += copy.CopyFrom(planCopy);
                // The shared plan-copy record is copied as well, and its key is set to 0 so the
                // copy gets a record of its own instead of sharing the source's.
                result += copy.CommonPlanCopy.CopyFrom(planCopy.CommonPlanCopy);
                copy.CommonPlanCopy.CommonPlanCopyKey = 0;
                copy.Application = Application;
                result += copy.Add();
            }
            return result;
        }

        /// <summary>Links this application to the source's work orders.</summary>
        public Result GroupAddWorkOrderLink(IUseApplication source)
        {
            Result result = Result.Success;
            foreach (IWorkApplication link in source.WorkApplications)
            {
                IWorkApplication copy = new WorkApplication();
                // The link is rebuilt from the work order number and this application's key, so
                // the work orders themselves are not copied.
                copy.WorkOrder.WorkOrderNumber = link.WorkOrder.WorkOrderNumber;
                copy.UseApplication.UseApplicationKey = PrimaryKey;
                result += copy.Add();
            }
            return result;
        }
        #endregion

        #region Lists of applications
        /// <summary>The applications at this application's address.</summary>
        public Result LoadAPInfoByAddressKey(out DataSetPager applications)
        {
            int address = Address.AddressKey;
            List<UseApplication> found = new List<UseApplication>();
            // An application without an address (key 0 or 1) gets an empty list, still with
            // Success. A stored application at the address appears in its own list.
            foreach (UseApplication application in Component.Select<UseApplication>(null))
                if (address > 1 && application.Address.AddressKey == address)
                    found.Add(application);
            applications = ToPager(found);
            return Result.Success;
        }

        /// <summary>A list of applications: key, number, type, status and milestone.</summary>
        internal static DataSetPager ToPager(IEnumerable<UseApplication> applications)
        {
            DataTablePager table = new DataTablePager();
            table.Columns.Add("USEAPPLICATIONKEY", typeof(int));
            table.Columns.Add("APPLICATIONNUMBER", typeof(string));
            table.Columns.Add("APPLICATIONTYPE", typeof(string));
            table.Columns.Add("USEAPPLSTATUS", typeof(string));
            table.Columns.Add("PROCESSSTATE", typeof(string));
            // Each row's values follow the column order declared above.
            foreach (UseApplication application in applications)
                table.Rows.Add(application.PrimaryKey, application.ApplicationNumber, application.ApplicationType.ApplicationType,
                    application.UseApplicationStatus.Code, application.ProcessState.Code);
            DataSetPager pager = new DataSetPager();
            pager.Tables.Add(table);
            return pager;
        }
        #endregion
    }
}
