namespace Welririx.CDR.Use
{
    /// <summary>
    /// The kinds of applicant of a Use application, and the applicant choices of the pages that
    /// search or add them.
    /// </summary>
    public enum UseApplicantType
    {
        Default,
        Primary,
        PrimaryApplicant,
        UseApplicantPrimary,
        Owner,
        Organization,
        Consultant,
        Professional,
        Licensed,
        ContractorOrLicensed,
        ContractorOrPropertyOwner,
        UseApplicantInsurance,
        Other,
        New,
        Search
    }
}
