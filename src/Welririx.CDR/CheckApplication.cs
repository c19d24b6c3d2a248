namespace Welririx.CDR
{
    /// <summary>
    /// The checks an application must pass before it moves on from a milestone.
    /// </summary>
    public static class CheckApplication
    {
        /// <summary>What a status check of a milestone checks.</summary>
        public enum CheckTypeCode
        {
            /// <summary>The conditions of a mandatory condition type are approved.</summary>
            Mandatory,
            /// <summary>Every condition of the application is approved.</summary>
            Permit,
            /// <summary>The fees of the application are paid.</summary>
            Fees,
            /// <summary>The inspections of the application have passed.</summary>
            Inspection,
            /// <summary>The reviews of the application have passed.</summary>
            Review,
            /// <summary>No case of the application's sites is open in one of the check's case statuses.</summary>
            OpenCase,
            /// <summary>The required fields of the application are filled.</summary>
            Formula,
            /// <summary>The applicants' contractor licences that the application requires are current.</summary>
            RequiredLicense
        }
    }
}
