// Stand-in for the platform's Welririx.Core.ServerApplication: creates components by class name.
using System;
using System.Linq;

namespace Welririx.Core
{
    public static class ServerApplication
    {
        /// <summary>A new component of the named class, or null when no loaded assembly holds it.</summary>
        public static object NewComponent(string className, object parent, object user)
        {
            Type type = FindType(className);
            return type == null ? null : Activator.CreateInstance(type);
        }

        internal static Type FindType(string className)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(className, false)).FirstOrDefault(t => t != null);
        }
    }
}
