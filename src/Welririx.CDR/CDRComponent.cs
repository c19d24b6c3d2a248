using System.Collections.Generic;
using System.Text.RegularExpressions;
using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// A component of the CDR product: a Component which can take another one's values with or
    /// without its key, and whose references may be set by code.
    /// </summary>
    public abstract class CDRComponent : Component
    {
        /// <summary>Takes the values of another component of this kind; its key too when withKey.</summary>
        public Result CopyFrom(object other, bool withKey)
        {
            Result result = CopyFrom(other);
            if (result.IsSuccess && withKey)
                PrimaryKey = ((Component)other).PrimaryKey;
            return result;
        }

        /// <summary>
        /// Points the reference at the row its component means now: its key or its code may have
        /// been set without the other (see CodeLookup.Resolve). A code that names no row points it
        /// at none, and the result refuses it ("XYZ is an invalid value for Application Type").
        /// </summary>
        protected Result ResolveCode<T>(string field) where T : CodeLookup, new()
        {
            T lookup = Ref<T>(field);
            lookup.Resolve();
            SetRef(field, lookup);
            if (lookup.PrimaryKey <= 1 && lookup.Code.Trim().Length > 0)
                return new Result(1, ResultSeverity.Error, lookup.Code + " is an invalid value for " + Regex.Replace(field, "\\B([A-Z])", " $1"));
            return Result.Success;
        }

        /// <summary>Whether today lies between the row's EffectiveDate and ExpireDate (either may be open).</summary>
        protected bool IsEffectiveToday()
        {
            System.DateTime effective = GetValue<System.DateTime>("EffectiveDate"), expire = GetValue<System.DateTime>("ExpireDate");
            System.DateTime today = ServerApplication.GetDateToday();
            return effective <= today && (expire == System.DateTime.MinValue || expire > today);
        }
    }
}
