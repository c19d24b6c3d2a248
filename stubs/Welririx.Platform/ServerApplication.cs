// Stand-in for the platform's Welririx.Core.ServerApplication: creates components by class name,
// gives today's date, and runs agency events and page extensions (the stand-in has none, so they
// find nothing to run).
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Welririx.Core
{
    public static class ServerApplication
    {
        private static readonly ConcurrentDictionary<string, Type> ComponentTypes = new ConcurrentDictionary<string, Type>();

        /// <summary>A new component of the named class, or null when no loaded assembly holds it.</summary>
        public static object NewComponent(string className, object parent, object user)
        {
            Type type = FindType(className);
            return type == null ? null : Activator.CreateInstance(type);
        }

        public static object NewComponent(string className, object user)
        {
            return NewComponent(className, null, user);
        }

        /// <summary>A new component of the one class that implements the interface.</summary>
        public static T NewComponent<T>()
        {
            Type type = Implementations().FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
            return type == null ? default(T) : (T)Activator.CreateInstance(type);
        }

        internal static Type FindType(string className)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(className, false)).FirstOrDefault(t => t != null);
        }

        /// <summary>The component class of that name (the module's before the platform's).</summary>
        internal static Type FindComponentType(string name)
        {
            return ComponentTypes.GetOrAdd(name, n => Implementations()
                .Where(t => typeof(Component).IsAssignableFrom(t) && t.Name.Equals(n, StringComparison.OrdinalIgnoreCase))
                .OrderBy(t => t.Namespace.StartsWith("Welririx.CDR") ? 0 : 1).FirstOrDefault());
        }

        private static System.Collections.Generic.IEnumerable<Type> Implementations()
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetName().Name.StartsWith("Welririx"))
                .SelectMany(a => a.GetTypes())
                .Where(t => t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
        }

        public static DateTime GetDateToday()
        {
            return DateTime.Today;
        }

        public static DateTime GetDateNow()
        {
            return DateTime.Now;
        }

        /// <summary>Runs the agency handlers of an event of a component class; the stand-in has none.</summary>
        public static Result InvokeAllAgencyEvents(string className, string eventName, object user, ref object returnValue, params object[] args)
        {
            return Result.Success;
        }

        /// <summary>Runs the handler of the key; the stand-in has none, so nothing is returned.</summary>
        public static Result InvokeSpecificEvent(int handlerKey, object user, ref object returnValue, params object[] args)
        {
            return Result.NoDataFound;
        }

        public static Result GetPageExtensionCollection(object classNames, out AgencyPageExtensionColl extensions)
        {
            extensions = new AgencyPageExtensionColl();
            return Result.Success;
        }

        public static void LogEntry(ResultSeverity severity, string text)
        {
            System.Diagnostics.Trace.WriteLine(severity + ": " + text);
        }

        /// <summary>The local strings of the module (rows LocalString of App_Data).</summary>
        public static LocalStrings Strings { get { return new LocalStrings(); } }
    }

    public class LocalStrings
    {
        public string LoadLocalString(string id, object applet)
        {
            var row = DataStore.Select("LocalString", r => DataStore.Same(r, "Id", id)).FirstOrDefault();
            return row == null ? id : DataStore.Text(row["Text"]);
        }
    }
}
