// Stand-in for the platform's applet context: the applet instance's id, the ASP.NET session and
// the id of the control that raised the current event.
using System.Web;
using System.Web.SessionState;

namespace Welririx.Core
{
    public class Context
    {
        public string InstanceId { get; internal set; }
    }

    public class VisualContext : Context
    {
        public HttpSessionState Session { get { return HttpContext.Current.Session; } }

        public string SourceID { get; set; }
    }
}
