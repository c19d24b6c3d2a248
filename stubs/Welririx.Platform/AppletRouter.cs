// Stand-in for the platform's start of a top-level job: Start.axd?applet=<class>[&arg=..]
// creates the applet, calls its InitView with the arguments and sends the browser to its page.
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Welririx.Core;

namespace Welririx.UI.Web
{
    public class AppletRouter : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            AppletHost.Reset();
            VisualApplet applet = AppletHost.Create(context.Request.QueryString["applet"] ?? "");
            Result result = applet == null
                ? new Result(1, ResultSeverity.Error, "No applet " + context.Request.QueryString["applet"] + ".")
                : AppletHost.InitView(applet, (context.Request.QueryString.GetValues("arg") ?? new string[0]).Cast<object>().ToArray());
            if (result.IsSuccess && context.Items["wx.next"] != null)
                AppletHost.GoNext();
            context.Response.ContentType = "text/plain";
            context.Response.Write(result.IsSuccess ? "The applet chose no page." : result.Description);
        }
    }
}
