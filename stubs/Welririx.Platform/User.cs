// Stand-in for the platform's signed-in user: sign-in is not rebuilt; the setting CurrentUser of
// web/Web.config names the user the applets work as. Access rights are the user's AccessRight rows
// in web/App_Data/Users.xml: a right grants every access path that starts with its segments.
// Access items known by number are the AccessItem rows (the store numbers a new path when it is
// first asked for). The licences of the maker's other products are not had: HasLicense and
// HasPurchasedServerLicense answer false.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Configuration;
using Welririx.Core;
using Welririx.Core.AccessControl;

namespace Welririx.Security
{
    public class User
    {
        public string UserName { get; private set; }

        public static User Current
        {
            get { return new User { UserName = WebConfigurationManager.AppSettings["CurrentUser"] }; }
        }

        /// <summary>What the platform passes of the user to its services.</summary>
        public User UserInfo { get { return this; } }

        public string UsersDefaultProvider { get { return "Store"; } }

        /// <summary>The user's employee record.</summary>
        public Employee Employee
        {
            get
            {
                AccessUser user = new AccessUser { UserName = UserName };
                user.Load();
                return user.Employee;
            }
        }

        /// <summary>Whether the user's rights grant every one of the access paths ("CDR/Use/...").</summary>
        public bool HaveAccRight(params string[] paths)
        {
            return paths.All(Grants);
        }

        private bool Grants(string path)
        {
            string[] asked = Segments(path);
            return DataStore.Select("AccessRight", r => DataStore.Same(r, "UserName", UserName))
                .Select(r => Segments(DataStore.Text(r["Path"])))
                .Any(right => right.Length <= asked.Length && right.Select((s, i) => string.Equals(s, asked[i], StringComparison.OrdinalIgnoreCase)).All(b => b));
        }

        public bool HasAccess(params string[] segments)
        {
            return HaveAccRight(string.Join("/", segments));
        }

        public bool HasAccess(IList<string> segments)
        {
            return HaveAccRight(string.Join("/", segments));
        }

        public bool HasAccess(int accessId)
        {
            IList<string> path;
            return GetAccessPath(accessId, out path).IsSuccess && HasAccess(path);
        }

        /// <summary>The number of an access path.</summary>
        public int GetAccessId(string path, out Result result)
        {
            Dictionary<string, object> row = DataStore.Select("AccessItem", r => DataStore.Same(r, "Path", path.Trim('/'))).FirstOrDefault();
            result = Result.Success;
            if (row != null)
                return Converter.CastToInt(row["AccessItemKey"]);
            return DataStore.Insert("AccessItem", "AccessItemKey", new Dictionary<string, object> { { "Path", path.Trim('/') } });
        }

        public Result GetAccessPath(int accessId, out IList<string> path)
        {
            Dictionary<string, object> row = DataStore.Select("AccessItem", r => DataStore.Same(r, "AccessItemKey", accessId)).FirstOrDefault();
            path = row == null ? new List<string>() : Segments(DataStore.Text(row["Path"])).ToList();
            return row == null ? new Result(1, ResultSeverity.Error, "No access item " + accessId + ".") : Result.Success;
        }

        /// <summary>The maker's other products are not had here.</summary>
        public bool HasLicense(string product)
        {
            return false;
        }

        public bool HasPurchasedServerLicense(string product)
        {
            return false;
        }

        private static string[] Segments(string path)
        {
            return path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
        }
    }
}
