<%@ Page Language="C#" %>
<%@ Import Namespace="System.Collections" %>
<%@ Import Namespace="System.Linq" %>
<%@ Import Namespace="Welririx.UI.Web" %>
<%-- Stand-in for the platform's start of a job on a selection of records (what a search's rows
     checked give): StartSelection.aspx?applet=<class>&key=2&key=4 calls the applet's InitView
     with the list of the keys and shows its page. --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        AppletHost.Reset();
        VisualApplet applet = AppletHost.Create(Request.QueryString["applet"] ?? "");
        ArrayList keys = new ArrayList((Request.QueryString.GetValues("key") ?? new string[0]).Select(int.Parse).ToList());
        Welririx.Core.Result result = applet == null ? null : AppletHost.InitView(applet, new object[] { keys });
        if (result != null && result.IsSuccess)
            AppletHost.GoNext();
        Response.Write(result == null ? "No applet." : result.Description);
    }
</script>
