<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplicationViewerScheduleEdit" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Periodic Inspection Schedule</title></head>
<body>
  <form runat="server">
    <h1>Periodic Inspection Schedule</h1>
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="btnSave" runat="server" Text="Save" Method="OnSaveInspectionSchedule" />
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="OnCloseInspectionSchedule" />
    </wx:NavigationBar>
    <wx:GroupBox ID="GroupBox1" runat="server" GroupBoxTitle="Schedule">
      <table>
        <tr><td>Inspection type</td><td><wx:EditBox ID="ebInspectionType" runat="server" Bind="InspectionSchedule.InspectionType.Code" PopupMethod="OnInspectionTypePopup" Required="true" /></td></tr>
        <tr><td>Starting date</td><td><wx:EditBox ID="ebStartingDate" runat="server" Bind="InspectionSchedule.TimeSchedule.StartingDate" DataType="DateTime" Required="true" /></td></tr>
        <tr><td>Effective</td><td><wx:EditBox ID="ebEffective" runat="server" Bind="InspectionSchedule.EffectiveDate" DataType="DateTime" /></td></tr>
        <tr><td>Expires</td><td><wx:EditBox ID="ebExpire" runat="server" Bind="InspectionSchedule.ExpireDate" DataType="DateTime" /></td></tr>
        <tr><td>Assign to</td><td><wx:EditBox ID="ebAssignTo" runat="server" Bind="InspectionSchedule.AssignTo" /></td></tr>
        <tr><td></td><td><wx:CheckBox ID="cbAutoAssign" runat="server" Bind="InspectionSchedule.AutoAssign" Text="Assign automatically" /></td></tr>
        <tr><td></td><td><wx:CheckBox ID="cbHold" runat="server" Bind="InspectionSchedule.Hold" Text="On hold" /></td></tr>
      </table>
    </wx:GroupBox>
    <wx:GroupBox ID="gbRecurrence" runat="server" GroupBoxTitle="Recurrence">
      <wx:UserControlContainer ID="UserControlContainer1" runat="server" AppletMoniker="Welririx.Resources.TimeSchedulingApplet" Bind="InspectionSchedule.TimeSchedule" />
    </wx:GroupBox>
    <wx:GroupBox ID="gbComments" runat="server" GroupBoxTitle="Comments">
      <wx:HTMLComments ID="htmlComments" runat="server" Bind="InspectionSchedule.Comments" />
    </wx:GroupBox>
  </form>
</body>
</html>
