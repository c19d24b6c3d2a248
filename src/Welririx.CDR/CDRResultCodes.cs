namespace Welririx.CDR
{
    /// <summary>
    /// The result codes of the CDR product (Result.Code of its failures).
    /// </summary>
    public static class CDRResultCodes
    {
        /// <summary>A new record would take the key of one that exists already.</summary>
        public const int CDR_ATTEMPT_TO_CHANGE_KEY_OF_EXSISTING_RECORD = 6001;
        /// <summary>An applet could not go on (e.g. a component it needs is missing).</summary>
        public const int CDR_INTERNAL_APPLET_ERROR = 6002;
        /// <summary>The application cannot be deleted (it has payments).</summary>
        public const int CDR_CANNOT_DELETE_APPLICATION = 6012;
        /// <summary>The application was stored, but its type gives it no initial milestone.</summary>
        public const int CDR_INITIAL_MILESTONE_FAILED = 4212996;
    }

    /// <summary>
    /// The result codes of the CDR applets.
    /// </summary>
    public static class ResultCodesApplet
    {
        /// <summary>A component the applet needs is not in its component list.</summary>
        public const int NULLComponent = 6003;
    }
}
