namespace Welririx.CDR
{
    /// <summary>
    /// The product families of CDR. A family's number is the key of its rows (template setup,
    /// application groups ...), stored as a smallint. The code names some families in more than
    /// one way; the later name stands for the first.
    /// </summary>
    public enum CDRProductFamily : short
    {
        Unknown = 0,
        Use = 2,
        Building = 3,
        Case = 4,
        Licensing = 5,
        Planning = 6,
        Project = 7,
        TradeLicense = 8,
        USE = Use,
        UseApplication = Use,
        UsePermits = Use,
        CDRUse = Use,
        BuildingPermits = Building,
        CodeEnforcement = Case,
        TradeLicensing = TradeLicense
    }

    /// <summary>
    /// The groups of filter codes: which pairs (or the triple) of application type, work type and
    /// occupancy type go together. The code names some groups in more than one way; the later
    /// name stands for the first.
    /// </summary>
    public enum CDRFilterCodeGroupType
    {
        ApplicationTypesWorkTypes,
        ApplicationTypesOccupancyTypes,
        WorkTypesOccupancyTypes,
        ApplicationTypeWorkType = ApplicationTypesWorkTypes,
        ApplType = ApplicationTypesWorkTypes,
        UseWorkType = ApplicationTypesWorkTypes,
        APAndWork = ApplicationTypesWorkTypes,
        ApplicationTypeOccupancyType = ApplicationTypesOccupancyTypes,
        APAndOccupancy = ApplicationTypesOccupancyTypes,
        WorkTypeOccupancyType = WorkTypesOccupancyTypes,
        WorkAndOccupancy = WorkTypesOccupancyTypes,
        WorkType = WorkTypesOccupancyTypes,
        UseOccupancyType = WorkTypesOccupancyTypes
    }

    /// <summary>The setting of a constraint: how a control or an action is offered.</summary>
    public enum CDRConstraintsEnum
    {
        None,
        Optional,
        Required,
        Mandatory,
        Hidden,
        ReadOnly,
        ReadOnlyAll,
        Display,
        DisplayOnly,
        Disabled,
        Open,
        Allow,
        AllowApplicantChange,
        AmendAndAllowApplicantChange,
        BlockAll,
        Unavailable,
        Warning,
        AlwaysOn,
        AlwaysOff,
        Blank,
        Constraint1,
        Constraint2,
        Constraint3,
        Constraint4,
        Constraint5
    }

    /// <summary>The controls and actions a constraint can govern.</summary>
    public enum CDRConstraintControlEnum
    {
        PrimarySite,
        AssociatedSite,
        AssociatedSites,
        Association,
        Navigation,
        Primary,
        Secondary,
        Address,
        Asset,
        Applicant,
        Applicants,
        ApplicantContact,
        ApplicantPrimary,
        ChangeApplicants,
        ApplicationName,
        WorkType,
        OccupancyType,
        Priority,
        NumberOfPlans,
        NumberOfPages,
        SquareFeet,
        DeclaredValuation,
        CalculatedValuation,
        StartDate,
        EndDate,
        Comments,
        JobEstimationName,
        AppAppName,
        AppWorkType,
        AppOccupancyType,
        AppPriority,
        AppNoOfPlans,
        AppNoOfPages,
        AppUseArea,
        AppDeclaredValuation,
        AppCalculatedValuation,
        AppStartDate,
        AppEndDate,
        AppComments,
        AppSLink,
        AppSAssoc
    }

    /// <summary>Who holds the account of an application type's applications.</summary>
    public enum CDRRespAccountHolder
    {
        NA,
        Applicant,
        ContactGroup
    }

    /// <summary>What a change of applicants does.</summary>
    public enum CDRApplicantChangeAction
    {
        Add,
        AddApplicant,
        ChangeApplicant,
        Replace,
        Remove,
        Save
    }

    /// <summary>How an application type's applications get their account.</summary>
    public enum CDRAccountTypeConfiguration
    {
        None,
        PrimaryMandatory
    }

    /// <summary>The tab a new application starts on.</summary>
    public enum CDRStartTab
    {
        Sites,
        Applicants,
        JobDescription,
        Details
    }

    /// <summary>Process state keys with a meaning of their own: keys up to Undefined name no milestone.</summary>
    public enum ProcessStateKeyEnum
    {
        Undefined = 1
    }

    /// <summary>The status of a plan copy.</summary>
    public enum CopyStatus
    {
        Created
    }

    /// <summary>The status of a payment.</summary>
    public enum PaymentStatus
    {
        Awaiting,
        Paid,
        Void,
        Reversed
    }
}
