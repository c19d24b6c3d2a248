// Stand-in for the platform's signed-in user: sign-in is not rebuilt; the setting CurrentUser of
// web/Web.config names the user the applets work as.
using System.Web.Configuration;

namespace Welririx.Security
{
    public class User
    {
        public string UserName { get; private set; }

        public static User Current
        {
            get { return new User { UserName = WebConfigurationManager.AppSettings["CurrentUser"] }; }
        }
    }
}
