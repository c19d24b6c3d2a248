using System.Collections.Generic;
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
        /// been set without the other (see CodeLookup.Resolve).
        /// </summary>
        protected void ResolveCode<T>(string field) where T : CodeLookup, new()
        {
            T lookup = Ref<T>(field);
            lookup.Resolve();
            SetRef(field, lookup);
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
