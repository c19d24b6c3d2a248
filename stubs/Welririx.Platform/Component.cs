// Stand-in for the platform's component base: a component is one row of its table in the
// DataStore (the table named as its class, its key in the field <table>Key). A component refers
// to another by that one's key in a field (Ref), and holds the components whose rows refer to it
// (Related); Add and Update store the row and then the components it holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core
{
    public abstract class Component : IComponent
    {
        private Dictionary<string, object> m_values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Component> m_refs = new Dictionary<string, Component>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, KeyValuePair<string, IRelatedCollection>> m_related = new Dictionary<string, KeyValuePair<string, IRelatedCollection>>();
        /// <summary>The key of the row last loaded or stored.</summary>
        private int m_loadedKey;

        protected virtual string TableName { get { return GetType().Name; } }

        protected string KeyField { get { return TableName + "Key"; } }

        public int PrimaryKey
        {
            get { return GetValue<int>(KeyField); }
            set { SetValue(KeyField, value); }
        }

        public bool IsLoaded { get; protected set; }

        private readonly ComponentChildren m_children = new ComponentChildren();

        /// <summary>The agency's extension components of this one.</summary>
        public ComponentChildren Children { get { return m_children; } }

        public void RemoveAgencyChildren()
        {
            m_children.Clear();
        }

        public static bool IsEmptyValue(object value)
        {
            return value == null || value is DBNull || (value is string && ((string)value).Trim().Length == 0)
                || (value is int && (int)value <= 1) || (value is DateTime && (DateTime)value == DateTime.MinValue);
        }

        #region Values
        protected internal T GetValue<T>(string field)
        {
            object value;
            if (!m_values.TryGetValue(field, out value) || value == null || (value as string == "" && typeof(T) != typeof(string)))
                return typeof(T) == typeof(string) ? (T)(object)"" : default(T);
            if (value is T)
                return (T)value;
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum)
                return (T)Enum.Parse(type, DataStore.Text(value), true);
            if (type == typeof(bool) && value is string)
                return (T)(object)(((string)value).Trim() == "1" || string.Equals((string)value, "true", StringComparison.OrdinalIgnoreCase));
            return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        protected void SetValue(string field, object value)
        {
            m_values[field] = value;
        }

        /// <summary>The component that the key in the field refers to (loaded when first read, and again
        /// when its key was set to another one through the reference).</summary>
        protected T Ref<T>(string field) where T : Component, new()
        {
            Component value;
            if (m_refs.TryGetValue(field, out value) && value is T && value.PrimaryKey > 1 && value.PrimaryKey != value.m_loadedKey)
                value.LoadByKey();
            if (!m_refs.TryGetValue(field, out value) || !(value is T))
            {
                T child = new T();
                int key = GetValue<int>(field);
                if (key > 1)
                {
                    child.PrimaryKey = key;
                    child.LoadByKey();
                }
                m_refs[field] = value = child;
            }
            return (T)value;
        }

        protected void SetRef(string field, object value)
        {
            m_refs[field] = value as Component;
            SetValue(field, value == null ? 0 : ((Component)value).PrimaryKey);
        }

        /// <summary>The components of the collection's kind whose field refers to this one (loaded when
        /// first read); several collections may refer to it by the same field.</summary>
        protected TCollection Related<TCollection>(string field) where TCollection : IRelatedCollection, new()
        {
            string id = typeof(TCollection).FullName + "." + field;
            KeyValuePair<string, IRelatedCollection> related;
            if (!m_related.TryGetValue(id, out related))
            {
                TCollection collection = new TCollection();
                if (PrimaryKey > 1)
                    collection.LoadWhere(field, PrimaryKey);
                m_related[id] = related = new KeyValuePair<string, IRelatedCollection>(field, collection);
            }
            return (TCollection)related.Value;
        }
        #endregion

        #region Store
        public virtual Result LoadByKey()
        {
            return LoadBy(KeyField);
        }

        /// <summary>Loads the first row whose fields hold this component's values of those fields.</summary>
        protected Result LoadBy(params string[] fields)
        {
            object[] values = fields.Select(f => GetValue<object>(f)).ToArray();
            Dictionary<string, object> row = DataStore.Select(TableName,
                r => Enumerable.Range(0, fields.Length).All(i => DataStore.Same(r, fields[i], values[i]))).FirstOrDefault();
            if (row == null)
                return Result.NoDataFound;
            Fill(row);
            return Result.Success;
        }

        internal void Fill(Dictionary<string, object> row)
        {
            m_values = row;
            m_loadedKey = PrimaryKey;
            m_refs.Clear();
            m_related.Clear();
            IsLoaded = true;
        }

        /// <summary>Stores this component as a new row, then the components it holds.</summary>
        public virtual Result Add()
        {
            TakeRefKeys();
            PrimaryKey = m_loadedKey = DataStore.Insert(TableName, KeyField, m_values);
            IsLoaded = true;
            return SaveRelated();
        }

        /// <summary>Stores this component's row again, then the components it holds.</summary>
        public virtual Result Update()
        {
            if (PrimaryKey <= 1)
                return Add();
            TakeRefKeys();
            if (!DataStore.Update(TableName, KeyField, m_values))
                return new Result(1, ResultSeverity.Error, TableName + " " + PrimaryKey + " does not exist.");
            return SaveRelated();
        }

        public virtual Result Delete()
        {
            foreach (KeyValuePair<string, IRelatedCollection> related in m_related.Values)
                related.Value.DeleteAll();
            return DataStore.Delete(TableName, KeyField, PrimaryKey) ? Result.Success : Result.NoDataFound;
        }

        public virtual Result Clear()
        {
            m_values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            m_refs.Clear();
            m_related.Clear();
            IsLoaded = false;
            return Result.Success;
        }

        /// <summary>Takes the values of another component of this kind, but not its key.</summary>
        public virtual Result CopyFrom(object other)
        {
            Component source = other as Component;
            if (source == null)
                return new Result(1, ResultSeverity.Error, "Nothing to copy from.");
            int key = PrimaryKey;
            source.TakeRefKeys();
            m_values = new Dictionary<string, object>(source.m_values, StringComparer.OrdinalIgnoreCase);
            m_refs.Clear();
            m_related.Clear();
            PrimaryKey = key;
            return Result.Success;
        }

        public Result BeginTransaction(string name)
        {
            DataStore.BeginTransaction();
            return Result.Success;
        }

        public Result CommitTransaction(string name)
        {
            DataStore.CommitTransaction();
            return Result.Success;
        }

        public Result RollBackTransaction(string name)
        {
            DataStore.RollBackTransaction();
            return Result.Success;
        }

        /// <summary>Takes the keys of the referenced components; one set to none (1 or less) since it was loaded clears the reference.</summary>
        private void TakeRefKeys()
        {
            foreach (KeyValuePair<string, Component> reference in m_refs)
                if (reference.Value != null && (reference.Value.PrimaryKey > 1 || reference.Value.PrimaryKey != reference.Value.m_loadedKey))
                    m_values[reference.Key] = reference.Value.PrimaryKey;
        }

        private Result SaveRelated()
        {
            Result result = Result.Success;
            foreach (KeyValuePair<string, IRelatedCollection> related in m_related.Values)
                result += related.Value.SaveWhere(related.Key, PrimaryKey);
            return result;
        }
        #endregion

        #region Queries
        /// <summary>The components of the class whose rows meet every condition.</summary>
        public static List<T> Select<T>(DBOperativeCollection where) where T : Component, new()
        {
            return All<T>().Where(c => where == null || where.Matches(c)).ToList();
        }

        internal static IEnumerable<T> All<T>() where T : Component, new()
        {
            return DataStore.Select(new T().TableName, r => true).Select(r => { T c = new T(); c.Fill(r); return c; });
        }

        /// <summary>All stored components of the class of that name.</summary>
        public static IEnumerable<Component> All(Type type)
        {
            Component prototype = (Component)Activator.CreateInstance(type);
            return DataStore.Select(prototype.TableName, r => true)
                .Select(r => { Component c = (Component)Activator.CreateInstance(type); c.Fill(r); return c; });
        }

        internal void SetForeignKey(string field, int key)
        {
            m_values[field] = key;
            m_refs.Remove(field);
        }
        #endregion
    }

    /// <summary>The agency's extension components of a component, each under itself.</summary>
    public class ComponentChildren : Hashtable
    {
        public void Add(object child)
        {
            this[child] = child;
        }
    }

    /// <summary>A collection that a component holds: its rows refer to the component through a field.</summary>
    public interface IRelatedCollection
    {
        void LoadWhere(string field, int key);
        Result SaveWhere(string field, int key);
        void DeleteAll();
    }

    /// <summary>Components of one class: loaded together, and stored with the component that holds them
    /// (the ones removed from the collection are deleted then).</summary>
    public class ComponentCollection<T> : IRelatedCollection, IComponentCollection, IEnumerable<T> where T : Component, new()
    {
        private readonly List<T> m_items = new List<T>();
        private readonly List<T> m_removed = new List<T>();

        public int Count { get { return m_items.Count; } }

        public T this[int index] { get { return m_items[index]; } }

        public Result Add(object item)
        {
            m_items.Add((T)item);
            return Result.Success;
        }

        public Result Remove(object item)
        {
            if (m_items.Remove((T)item) && ((T)item).PrimaryKey > 1)
                m_removed.Add((T)item);
            return Result.Success;
        }

        public Result RemoveByKey(int key)
        {
            foreach (T item in m_items.Where(i => i.PrimaryKey == key).ToList())
                Remove(item);
            return Result.Success;
        }

        public virtual void Clear()
        {
            m_items.Clear();
            m_removed.Clear();
        }

        /// <summary>Loads the components that meet every condition.</summary>
        public virtual Result Load(DBOperativeCollection where)
        {
            Clear();
            m_items.AddRange(Component.Select<T>(where));
            return m_items.Count == 0 ? Result.NoDataFound : Result.Success;
        }

        public void LoadWhere(string field, int key)
        {
            Clear();
            m_items.AddRange(Component.All<T>().Where(c => c.GetValue<int>(field) == key));
        }

        public Result SaveWhere(string field, int key)
        {
            Result result = Result.Success;
            foreach (T removed in m_removed)
                result += removed.Delete();
            m_removed.Clear();
            foreach (T item in m_items)
            {
                item.SetForeignKey(field, key);
                result += item.PrimaryKey > 1 ? item.Update() : item.Add();
            }
            return result;
        }

        public void DeleteAll()
        {
            foreach (T item in m_items.Concat(m_removed))
                item.Delete();
            Clear();
        }

        public Result BeginTransaction(string name)
        {
            DataStore.BeginTransaction();
            return Result.Success;
        }

        public Result CommitTransaction(string name)
        {
            DataStore.CommitTransaction();
            return Result.Success;
        }

        public Result RollBackTransaction(string name)
        {
            DataStore.RollBackTransaction();
            return Result.Success;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
