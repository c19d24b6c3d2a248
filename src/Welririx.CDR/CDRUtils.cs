using System;
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// Checks of the CDR product over its rows: which application types, work types and
    /// occupancy types go together (the filter codes), and the rules of applicants.
    /// </summary>
    public static class CDRUtils
    {
        /// <summary>
        /// Whether the filter codes of the family link the two codes in the group (e.g. the
        /// application type RES and the work type NEW in ApplicationTypesWorkTypes); with no first
        /// code there is nothing to filter by.
        /// </summary>
        public static bool ValidateFilterCode(CDRProductFamily family, CDRFilterCodeGroupType group, object code1, object code2, object user)
        {
            // Convert.ToString gives "" for null, so a null first code passes like an empty one.
            // Both codes are trimmed.
            string first = Convert.ToString(code1).Trim(), second = Convert.ToString(code2).Trim();
            // Only an empty first code skips the check; an empty second code still needs a row
            // whose Code2 is empty.
            if (first.Length == 0)
                return true;
            // Codes are compared ignoring case, so "res" matches a row with "RES".
            foreach (FilterCode code in Component.Select<FilterCode>(null))
                if (code.ProductFamily == family && code.GroupType == group
                    && string.Equals(code.Code1, first, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(code.Code2, second, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        /// <summary>Whether the application type, work type and occupancy type go together, each pair of them.</summary>
        public static bool ValidateAppTypeWorkTypeOccTypeFilterCode(CDRProductFamily family, object applicationType, object workType, object occupancyType, object user)
        {
            // The first failing pair stops the rest. An empty application type passes both of its
            // pairs, but an empty work type passes only the work/occupancy pair.
            return ValidateFilterCode(family, CDRFilterCodeGroupType.ApplicationTypesWorkTypes, applicationType, workType, user)
                && ValidateFilterCode(family, CDRFilterCodeGroupType.WorkTypesOccupancyTypes, workType, occupancyType, user)
                && ValidateFilterCode(family, CDRFilterCodeGroupType.ApplicationTypesOccupancyTypes, applicationType, occupancyType, user);
        }

        /// <summary>Success code: the applicant will replace the application's primary applicant.</summary>
        internal const int ReplacesPrimaryApplicant = 2290983;
        /// <summary>Success code: the applicant will replace the application's account-responsible applicant.</summary>
        internal const int ReplacesRespAccountHolder = 2290982;
        /// <summary>Success code: the action will change an applicant of the application.</summary>
        private const int ChangesApplicant = 2290981;

        /// <summary>
        /// Checks a change of an application's applicants. A success whose code asks for a
        /// confirmation when the applicant would replace the primary applicant, the
        /// account-responsible applicant or (when the action replaces) another applicant.
        /// </summary>
        public static Result ValidateApplicants(ICommonApplication application, ICommonApplicationType applicationType, ICommonApplicant applicant, CDRApplicantChangeAction action)
        {
            if (application == null || applicant == null)
                return new Result(CDRResultCodes.CDR_INTERNAL_APPLET_ERROR, ResultSeverity.Error, "No application or applicant to check.");
            bool others = false, primary = false, holder = false;
            // The applicant itself is skipped both by reference and by an equal key above 1. So a
            // separately loaded copy of the same row does not count as another applicant.
            foreach (ICommonApplicant other in application.ContactLinks)
                if (!ReferenceEquals(other, applicant) && (other.PrimaryKey <= 1 || other.PrimaryKey != applicant.PrimaryKey))
                {
                    others = true;
                    primary |= other.IsPrimary;
                    holder |= other.IsRespAccountHolder;
                }
            // Only one code is returned, in this order: primary, then responsible account holder,
            // then change. An applicant that is both primary and holder therefore gets only the
            // primary code.
            if (applicant.IsPrimary && primary)
                return new Result(ReplacesPrimaryApplicant, ResultSeverity.Info, "This action will replace the primary applicant of the application.");
            // A holder clash is ignored when the type's rule is NA.
            if (applicant.IsRespAccountHolder && applicationType.RespAccountHolder != CDRRespAccountHolder.NA && holder)
                return new Result(ReplacesRespAccountHolder, ResultSeverity.Info, "This action will replace the account-responsible applicant of the application.");
            // Add and Remove never get this code; Replace and ChangeApplicant get it whenever any
            // other applicant exists.
            if ((action == CDRApplicantChangeAction.Replace || action == CDRApplicantChangeAction.ChangeApplicant) && others)
                return new Result(ChangesApplicant, ResultSeverity.Info, "This action will change the applicants of the application.");
            return Result.Success;
        }

        /// <summary>
        /// Makes the applicant the application's account-responsible applicant as the rule says
        /// (a CDRRespAccountHolder): none under NA; under ContactGroup only the primary
        /// applicant; else the applicant, and no other one of the application.
        /// </summary>
        public static Result SetRespAccountHolder(ICommonApplication application, ICommonApplicant applicant, int respAccountHolder)
        {
            // The int is cast without a range check; any value other than Applicant and
            // ContactGroup clears the flag.
            CDRRespAccountHolder rule = (CDRRespAccountHolder)respAccountHolder;
            applicant.IsRespAccountHolder = rule == CDRRespAccountHolder.Applicant
                || (rule == CDRRespAccountHolder.ContactGroup && applicant.IsPrimary);
            // The others are cleared only when this applicant becomes the holder; clearing this
            // one leaves the others unchanged.
            if (applicant.IsRespAccountHolder)
                foreach (ICommonApplicant other in application.ContactLinks)
                    if (!ReferenceEquals(other, applicant))
                        other.IsRespAccountHolder = false;
            return Result.Success;
        }

        /// <summary>The items in the comparison's order, equal ones as they came; sorted when read.</summary>
        internal static IEnumerable<T> Sorted<T>(IEnumerable<T> items, Comparison<T> comparison)
        {
            // This is an insertion sort: each item moves back only past strictly greater items, so
            // equal items keep their arrival order. Example: 3a, 1, 3b sorted by number gives 1,
            // 3a, 3b. The number of comparisons grows with the square of the count.
            List<T> sorted = new List<T>();
            foreach (T item in items)
            {
                int i = sorted.Count;
                while (i > 0 && comparison(sorted[i - 1], item) > 0)
                    i--;
                sorted.Insert(i, item);
            }
            // Nothing is read or sorted until the first MoveNext, and each new enumeration reads
            // and sorts the items again.
            foreach (T item in sorted)
                yield return item;
        }
    }

    /// <summary>A filter code row: two codes of a group that go together in a product family.</summary>
    public class FilterCode : Component
    {
        public CDRProductFamily ProductFamily { get { return GetValue<CDRProductFamily>("ProductFamily"); } }
        public CDRFilterCodeGroupType GroupType { get { return GetValue<CDRFilterCodeGroupType>("GroupType"); } }
        public string Code1 { get { return GetValue<string>("Code1"); } }
        public string Code2 { get { return GetValue<string>("Code2"); } }
    }
}
