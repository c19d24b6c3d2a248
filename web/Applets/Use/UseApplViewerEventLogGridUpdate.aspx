<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseInformationViewerEventLogGridUpdate" %>
<!DOCTYPE html>
<html>
<head><title>Event Log</title></head>
<body>
  <form id="Form1" runat="server">
    <wx:GroupBox ID="GroupBox1" runat="server" GroupBoxTitle="Event log entry">
      <table>
        <tr><td>Event</td><td><wx:EditBox ID="ebLogType" runat="server" Bind="EventLog.LogType" Required="true" /></td></tr>
        <tr><td>From</td><td><wx:EditBox ID="ebLogFromDate" runat="server" Bind="EventLog.LogFromDate" DataType="DateTime" Required="true" /></td></tr>
        <tr><td>To</td><td><wx:EditBox ID="ebLogToDate" runat="server" Bind="EventLog.LogToDate" DataType="DateTime" /></td></tr>
        <tr><td>Started by</td><td><wx:EditBox ID="ebStartedBy" runat="server" Bind="EventLog.StartedBy" /></td></tr>
        <tr><td>Stopped by</td><td><wx:EditBox ID="ebStoppedBy" runat="server" Bind="EventLog.StoppedBy" /></td></tr>
        <tr><td>Total time</td><td><wx:EditBox ID="ebTotalTime" runat="server" Bind="EventLog.TotalTime" DataType="Decimal" /></td></tr>
        <tr><td>Comments</td><td><wx:HTMLComments ID="HTMLComments1" runat="server" Bind="EventLog.Comments" /></td></tr>
      </table>
    </wx:GroupBox>
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="btnSave" runat="server" Text="Save" Method="OnClickSaveEventLog" />
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="OnCloseWindow" />
    </wx:NavigationBar>
  </form>
</body>
</html>
