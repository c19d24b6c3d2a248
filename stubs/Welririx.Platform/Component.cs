// Stand-in for the platform's component base: a component is one row of its table in the
// DataStore (the table named as its class); the module's components say by which fields they load.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Welririx.Core
{
    public abstract class Component
    {
        private Dictionary<string, object> m_values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        protected string TableName { get { return GetType().Name; } }

        protected T GetValue<T>(string field)
        {
            object value;
            if (!m_values.TryGetValue(field, out value) || value == null || (value as string == "" && typeof(T) != typeof(string)))
                return default(T);
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        protected void SetValue(string field, object value)
        {
            m_values[field] = value;
        }

        /// <summary>Loads the first row whose fields hold this component's values of those fields.</summary>
        protected Result LoadBy(params string[] fields)
        {
            Dictionary<string, object> row = DataStore.Select(TableName,
                r => fields.All(f => DataStore.Same(r, f, GetValue<object>(f)))).FirstOrDefault();
            if (row == null)
                return Result.NoDataFound;
            m_values = row;
            return Result.Success;
        }

        /// <summary>The components of type T whose row refers to this one through the field.</summary>
        protected List<T> SelectRelated<T>(string field) where T : Component, new()
        {
            object key = GetValue<object>(TableName + "Key");
            return DataStore.Select(typeof(T).Name, r => DataStore.Same(r, field, key))
                .Select(r => new T { m_values = r }).ToList();
        }
    }
}
