<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseChangeAPInfo" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Change Application Information</title></head>
<body>
  <form runat="server">
    <h1>Change Application Information</h1>
    <wx:GroupBox ID="GroupBox2" runat="server" GroupBoxTitle="Application">
      <table>
        <tr><td>Application #</td><td><wx:EditBox ID="ebApNumber" runat="server" Bind="UseApplication.ApplicationNumber" Enabled="false" /></td></tr>
        <tr><td>Expires</td><td><wx:EditBox ID="ebExpires" runat="server" Bind="UseApplication.ExpireDateTime" DataType="DateTime" Enabled="false" /></td></tr>
        <tr><td>Temporary C of O</td><td><wx:EditBox ID="ebTempCOODttm" runat="server" DataType="DateTime" Enabled="false" /></td></tr>
        <tr><td>Project #</td><td><wx:EditBox ID="ProjectNoEditBox" runat="server" Enabled="false" /></td></tr>
      </table>
    </wx:GroupBox>
    <wx:GroupBox ID="GroupBox1" runat="server" GroupBoxTitle="Job Description">
      <table>
        <tr><td>Work Type</td><td><wx:EditBox ID="WorkTypeEditBox" runat="server" Bind="UseApplication.WorkType.Code" /></td></tr>
        <tr><td>Occupancy Type</td><td><wx:EditBox ID="OccupancyTypeEditBox" runat="server" Bind="UseApplication.OccupancyType.Code" /></td></tr>
        <tr><td>Application Name</td><td><wx:EditBox ID="APNameEditBox" runat="server" Bind="UseApplication.ApplicationName" /></td></tr>
        <tr><td>Priority</td><td><wx:EditBox ID="PriorityEditBox" runat="server" Bind="UseApplication.Priority.Code" /></td></tr>
        <tr><td>Number of Plans</td><td><wx:EditBox ID="NoOfPlanEditBox" runat="server" Bind="UseApplication.NumberOfPlans" DataType="Integer" /></td></tr>
        <tr><td>Number of Pages</td><td><wx:EditBox ID="NoOfPgEditBox" runat="server" Bind="UseApplication.NumberOfPages" DataType="Integer" /></td></tr>
        <tr><td>Square Feet</td><td><wx:EditBox ID="SquareFtEditBox" runat="server" Bind="UseApplication.UseArea" DataType="Decimal" /></td></tr>
        <tr><td>Declared Valuation</td><td><wx:EditBox ID="DeclaredValEditBox" runat="server" Bind="UseApplication.DeclaredValuation" DataType="Decimal" /></td></tr>
        <tr><td>Calculated Valuation</td><td><wx:EditBox ID="ebCalculatedVal" runat="server" Bind="UseApplication.CalculatedValuation" DataType="Decimal" Enabled="false" /></td></tr>
        <tr><td>Actual Valuation</td><td><wx:EditBox ID="ebActualValuation" runat="server" Bind="UseApplication.ActualValuation" DataType="Decimal" Enabled="false" /></td></tr>
        <tr><td>Description of Work</td><td><wx:HTMLComments ID="HTMLDescOfWork" runat="server" Bind="UseApplication.Comments" /></td></tr>
      </table>
    </wx:GroupBox>
    <wx:GroupBox ID="GroupBox3" runat="server" GroupBoxTitle="Attachments">
      <wx:AttachmentsCtl ID="acUseAttachment" runat="server" />
    </wx:GroupBox>
    <wx:NavigationBar ID="nbUseApplicationEdit" runat="server">
      <wx:Button ID="button1" runat="server" Text="Save" Method="OnChangeAPInfoSave" />
      <wx:Button ID="button2" runat="server" Text="Cancel" Method="OnChangeAPInfoCancel" />
    </wx:NavigationBar>
  </form>
</body>
</html>
