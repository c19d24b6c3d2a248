// Stand-in for the platform's component interfaces and its ComponentList: the components a view
// works on, by id. Enumerating it gives the components; its enumerator is also a dictionary
// enumerator (Key = id, Value = component).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;

namespace Welririx.Core.Business
{
    public interface IComponent
    {
        int PrimaryKey { get; set; }
        bool IsLoaded { get; }
    }

    public interface IComponentCollection : IEnumerable
    {
        int Count { get; }
        Result Add(object item);
        Result RemoveByKey(int key);
    }

    public class ComponentList : IEnumerable<object>
    {
        private readonly List<KeyValuePair<string, object>> m_items = new List<KeyValuePair<string, object>>();

        public int Count { get { return m_items.Count; } }

        public object this[int index] { get { return m_items[index].Value; } }

        public void Add(string id, object component)
        {
            RemoveByID(id);
            m_items.Add(new KeyValuePair<string, object>(id, component));
        }

        public void Add(object component, string id)
        {
            Add(id, component);
        }

        /// <summary>Adds a new component of the named class under the id.</summary>
        public void Add(string className, string id)
        {
            Add(id, ServerApplication.NewComponent(className, null, null));
        }

        /// <summary>Adds a component under an id of its own.</summary>
        public void Add(object component)
        {
            Add("C" + m_items.Count + "_" + component.GetHashCode(), component);
        }

        public object GetByID(string id)
        {
            return m_items.Where(i => i.Key == id).Select(i => i.Value).FirstOrDefault();
        }

        public T GetById<T>(string id)
        {
            return (T)GetByID(id);
        }

        public void RemoveByID(string id)
        {
            m_items.RemoveAll(i => i.Key == id);
        }

        public void Remove(object component)
        {
            m_items.RemoveAll(i => Equals(i.Value, component));
        }

        public void Remove(object component, string id)
        {
            m_items.RemoveAll(i => i.Key == id && Equals(i.Value, component));
        }

        public bool Contains(string id)
        {
            return m_items.Any(i => i.Key == id);
        }

        public void Clear()
        {
            m_items.Clear();
        }

        public IEnumerator<object> GetEnumerator()
        {
            return new Enumerator(m_items.ToList());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private class Enumerator : IEnumerator<object>, IDictionaryEnumerator
        {
            private readonly List<KeyValuePair<string, object>> m_items;
            private int m_index = -1;

            public Enumerator(List<KeyValuePair<string, object>> items)
            {
                m_items = items;
            }

            public object Current { get { return Value; } }
            public object Key { get { return m_items[m_index].Key; } }
            public object Value { get { return m_items[m_index].Value; } }
            public DictionaryEntry Entry { get { return new DictionaryEntry(Key, Value); } }

            public bool MoveNext()
            {
                return ++m_index < m_items.Count;
            }

            public void Reset()
            {
                m_index = -1;
            }

            public void Dispose()
            {
            }
        }
    }
}
