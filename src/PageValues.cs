/*
 * Holds eighteen public boolean flags and nothing else: there are no methods or checks. A new
 * instance starts with every flag false, and callers set and read the fields directly.
 */
namespace Welririx.CDR.Use
{
    /// <summary>
    /// Flags describing which parts of an application a page works with.
    /// </summary>
    public class PageValues
    {
        /// <summary>
        /// Nothing here stops contradictory flag combinations, so any code reading these flags must
        /// handle them itself.
        /// </summary>
        public bool bCreateAsGroup;
        public bool bLinkToSource;
        public bool bApplicationData;
        public bool bApplicants;
        public bool bAttachments;
        public bool bBonds;
        public bool bDetails;
        public bool bLicense;
        public bool bWorkOrder;
        public bool bParentChild;
        public bool bBuilding;
        public bool bPlanning;
        public bool bProject;
        public bool bCase;
        public bool bCopySites;
        public bool bValuations;
        public bool bPlanCopies;
        public bool bTrade;
    }
}
