// Stand-in for the platform's applet context: the applet instance's id, the ASP.NET session, the
// id of the control that raised the current event, the values of the view's controls and the
// signed-in user.
using System.Collections;
using System.Web;
using System.Web.SessionState;
using Welririx.Security;

namespace Welririx.Core
{
    public class Context
    {
        public string InstanceId { get; internal set; }

        public User CurrentUser { get { return User.Current; } }
    }

    public class VisualContext : Context
    {
        public VisualContext()
        {
            ControlValues = new Hashtable();
        }

        /// <summary>The context of another applet instance, to find it with VisualApplet.GetAppletInstance.</summary>
        public VisualContext(object parent, object page, object control, string appletId, string moniker, object data)
            : this()
        {
            InstanceId = appletId;
            Moniker = moniker;
            Data = data;
        }

        public HttpSessionState Session { get { return HttpContext.Current.Session; } }

        /// <summary>The id of the control whose event is handled now.</summary>
        public string SourceID { get; set; }

        /// <summary>The values of the view's controls, by control id.</summary>
        public Hashtable ControlValues { get; internal set; }

        public string Moniker { get; internal set; }

        public object Data { get; set; }
    }
}
