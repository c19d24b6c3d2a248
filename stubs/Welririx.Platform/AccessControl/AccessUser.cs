// Stand-in for the platform's access control: a user of the system (rows User of
// web/App_Data/Users.xml, password in plain text) and the user's access rights (rows AccessRight:
// a right grants every access path that starts with it, segments separated by "/").
using System;
using System.Linq;
using Welririx.Core;

namespace Welririx.Core.AccessControl
{
    /// <summary>
    /// A user of the system: user name, password, the employee the user is, and access rights.
    /// </summary>
    public interface IAccessUser
    {
        string UserName { get; set; }
        Employee Employee { get; }
        Result Load();
        Result ComparePassword(string password, ref bool matches);
        bool HasAccess(params string[] pathSegments);
        bool HaveAccRight(string path);
    }

    public class AccessUser : Component, IAccessUser
    {
        protected override string TableName { get { return "User"; } }

        public string UserName
        {
            get { return GetValue<string>("UserName"); }
            set { SetValue("UserName", value); }
        }

        /// <summary>The employee the user is: the same row of the store.</summary>
        public Employee Employee
        {
            get { return Ref<Employee>(KeyField); }
        }

        /// <summary>Loads the user of the name set in UserName (NoDataFound when there is none).</summary>
        public Result Load()
        {
            return LoadBy("UserName");
        }

        /// <summary>Sets matches to whether the password is the loaded user's.</summary>
        public Result ComparePassword(string password, ref bool matches)
        {
            matches = IsLoaded && string.Equals(GetValue<string>("Password"), password ?? "", StringComparison.Ordinal);
            return Result.Success;
        }

        /// <summary>Whether a right of the user grants the access path of these segments.</summary>
        public bool HasAccess(params string[] pathSegments)
        {
            return HaveAccRight(string.Join("/", pathSegments));
        }

        /// <summary>Whether a right of the user grants the access path: the right is the path or
        /// the path starts with the right and "/".</summary>
        public bool HaveAccRight(string path)
        {
            return DataStore.Select("AccessRight", r => DataStore.Same(r, "UserName", UserName))
                .Select(r => DataStore.Text(r["Path"]).TrimEnd('/'))
                .Any(right => path.Equals(right, StringComparison.OrdinalIgnoreCase)
                    || path.StartsWith(right + "/", StringComparison.OrdinalIgnoreCase));
        }
    }
}
