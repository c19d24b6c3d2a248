// Stand-in for the platform's property paths ("ApplicationType.Code"): read and written on the
// module's components by their properties (those of their interfaces too); a component's field
// that no property shows is read from its row, and a key field named as a component class is
// followed to that component.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Welririx.Core
{
    public static class PropertyPath
    {
        /// <summary>The value at the path, or null (the first one where the path goes through a collection;
        /// a collection at its end is the value).</summary>
        public static object Eval(object source, string path)
        {
            int dot = path.LastIndexOf('.');
            if (path.Length == 0)
                return source;
            if (dot < 0)
                return Step(source, path); // the value itself, a collection too
            return EvalAll(source, path.Substring(0, dot)).Select(o => Step(o, path.Substring(dot + 1))).FirstOrDefault();
        }

        /// <summary>The value at the path as it is: a collection at its end is the value (a grid's rows), not its first item.</summary>
        public static object EvalWhole(object source, string path)
        {
            int dot = path.LastIndexOf('.');
            return Step(dot < 0 ? source : Eval(source, path.Substring(0, dot)), path.Substring(dot + 1));
        }

        /// <summary>The values at the path: more than one where the path goes through or ends at a collection.</summary>
        public static IEnumerable<object> EvalAll(object source, string path)
        {
            return Walk(source, path).SelectMany(Spread).ToList();
        }

        private static List<object> Walk(object source, string path)
        {
            List<object> current = new List<object> { source };
            bool first = true;
            foreach (string segment in path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                current = (first ? current : current.SelectMany(Spread)).Select(o => Step(o, segment)).ToList();
                first = false;
            }
            return current;
        }

        /// <summary>Sets the value at the path (converted to the property's type).</summary>
        public static void Set(object source, string path, object value)
        {
            int dot = path.LastIndexOf('.');
            object owner = dot < 0 ? source : EvalAll(source, path.Substring(0, dot)).FirstOrDefault();
            string name = path.Substring(dot + 1);
            PropertyInfo property = owner == null ? null : Find(owner.GetType(), name);
            if (property == null || !property.CanWrite)
                return;
            property.SetValue(owner, ConvertTo(value, property.PropertyType));
        }

        public static object ConvertTo(object value, Type type)
        {
            Type plain = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || type.IsInstanceOfType(value))
                return value ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            string text = DataStore.Text(value).Trim();
            if (plain == typeof(string))
                return text;
            if (text.Length == 0)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (plain.IsEnum)
                return Enum.Parse(plain, text, true);
            if (plain == typeof(bool))
                return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase) || text.Equals("on", StringComparison.OrdinalIgnoreCase);
            try
            {
                return Convert.ChangeType(text, plain, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
        }

        private static IEnumerable<object> Spread(object value)
        {
            IEnumerable items = value as IEnumerable;
            if (items == null || value is string)
                return new[] { value };
            return items.Cast<object>();
        }

        private static object Step(object source, string name)
        {
            if (source == null)
                return null;
            PropertyInfo property = Find(source.GetType(), name);
            if (property != null)
                return property.GetValue(source);
            Component component = source as Component;
            if (component == null)
                return null;
            object value = component.GetValue<object>(name);
            Type type = ServerApplication.FindComponentType(name);
            if (type == null)
                return value;
            Component referred = (Component)Activator.CreateInstance(type);
            referred.PrimaryKey = component.GetValue<int>(name);
            Result loaded = referred.PrimaryKey > 1 ? referred.LoadByKey() : Result.NoDataFound;
            return loaded.IsSuccess && !loaded.IsNoDataFound ? referred : null;
        }

        private static PropertyInfo Find(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
            PropertyInfo property = type.GetProperties(flags).FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0);
            if (property != null)
                return property;
            return type.GetInterfaces().SelectMany(i => i.GetProperties()).FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
