// Stand-in for the platform's signed-in user: sign-in is not rebuilt; the setting CurrentUser of
// web/Web.config names the user the applets work as (a user of web/App_Data/Users.xml, with its
// access rights). Access items known by number are the AccessItem rows (the store numbers a new
// path when it is first asked for). The licences of the maker's other products are not had:
// HasLicense and HasPurchasedServerLicense answer false.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Configuration;
using Welririx.Core;
using Welririx.Core.AccessControl;

namespace Welririx.Security
{
    public class User : AccessUser
    {
        public static User Current
        {
            get
            {
                User user = new User { UserName = WebConfigurationManager.AppSettings["CurrentUser"] };
                user.Load();
                return user;
            }
        }

        /// <summary>What the platform passes of the user to its services.</summary>
        public User UserInfo { get { return this; } }

        public string UsersDefaultProvider { get { return "Store"; } }

        /// <summary>Whether the user's rights grant every one of the access paths.</summary>
        public bool HaveAccRight(params string[] paths)
        {
            return paths.All(p => base.HaveAccRight(p));
        }

        public bool HasAccess(IList<string> segments)
        {
            return base.HasAccess(segments.ToArray());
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
            path = row == null ? new List<string>() : DataStore.Text(row["Path"]).Split('/').ToList();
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
    }
}
