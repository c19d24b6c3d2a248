using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR
{
    /// <summary>
    /// Components that belong to one owner, to be loaded again by Load().
    /// </summary>
    public interface IOwnedCollection : IComponentCollection
    {
        Result Load();
        Result Remove(object item);
        Result Clear();
    }

    /// <summary>
    /// Components of one class that belong to one owner: the rows whose owner field holds the
    /// owner's key. The key is set by the code or by the component that holds the collection;
    /// Load() loads the rows of that key.
    /// </summary>
    public class OwnedCollection<T> : ComponentCollection<T>, IRelatedCollection, IOwnedCollection where T : Component, new()
    {
        public OwnedCollection()
        {
        }

        protected OwnedCollection(string ownerField)
        {
            OwnerField = ownerField;
        }

        protected string OwnerField { get; set; }

        protected int OwnerKey { get; set; }

        /// <summary>Empties the collection (the rows stay stored).</summary>
        public new Result Clear()
        {
            base.Clear();
            return Result.Success;
        }

        public Result Load()
        {
            LoadWhere(OwnerField, OwnerKey);
            return Count == 0 ? Result.NoDataFound : Result.Success;
        }

        void IRelatedCollection.LoadWhere(string field, int key)
        {
            OwnerField = field;
            OwnerKey = key;
            LoadWhere(field, key);
        }

        Result IRelatedCollection.SaveWhere(string field, int key)
        {
            OwnerField = field;
            OwnerKey = key;
            return SaveWhere(field, key);
        }
    }
}
