using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// A component of the CDR product: a Component whose Clear tells its outcome, which can take
    /// another one's values with or without its key, and which holds collections of the
    /// components that refer to it (several of them may refer to it by the same field).
    /// </summary>
    public abstract class CDRComponent : Component
    {
        private readonly Dictionary<string, KeyValuePair<string, IRelatedCollection>> m_owned =
            new Dictionary<string, KeyValuePair<string, IRelatedCollection>>();

        /// <summary>
        /// The components of the collection's kind whose field refers to this one (loaded when
        /// first read); Add and Update store them, Delete deletes them.
        /// </summary>
        protected TCollection Owned<TCollection>(string field) where TCollection : IRelatedCollection, new()
        {
            string id = typeof(TCollection).FullName + "." + field;
            KeyValuePair<string, IRelatedCollection> owned;
            if (!m_owned.TryGetValue(id, out owned))
            {
                TCollection collection = new TCollection();
                if (PrimaryKey > 1)
                    collection.LoadWhere(field, PrimaryKey);
                m_owned[id] = owned = new KeyValuePair<string, IRelatedCollection>(field, collection);
            }
            return (TCollection)owned.Value;
        }

        public override Result LoadByKey()
        {
            m_owned.Clear();
            return base.LoadByKey();
        }

        protected new Result LoadBy(params string[] fields)
        {
            m_owned.Clear();
            return base.LoadBy(fields);
        }

        public override Result Add()
        {
            Result result = base.Add();
            return result.IsSuccess ? result + SaveOwned() : result;
        }

        public override Result Update()
        {
            if (PrimaryKey <= 1)
                return Add();
            Result result = base.Update();
            return result.IsSuccess ? result + SaveOwned() : result;
        }

        public override Result Delete()
        {
            foreach (KeyValuePair<string, IRelatedCollection> owned in m_owned.Values)
                owned.Value.DeleteAll();
            m_owned.Clear();
            return base.Delete();
        }

        public new Result Clear()
        {
            base.Clear();
            m_owned.Clear();
            return Result.Success;
        }

        public override Result CopyFrom(object other)
        {
            m_owned.Clear();
            return base.CopyFrom(other);
        }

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

        private Result SaveOwned()
        {
            Result result = Result.Success;
            foreach (KeyValuePair<string, IRelatedCollection> owned in m_owned.Values)
                result += owned.Value.SaveWhere(owned.Key, PrimaryKey);
            return result;
        }
    }
}
