<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseChangeMultiAPInfo" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Change Application Information</title></head>
<body>
  <form runat="server">
    <h1>Change Application Information</h1>
    <p>The values entered are given to each application; the fields left blank stay as they are.</p>
    <wx:GroupBox ID="GroupBox2" runat="server" GroupBoxTitle="Application">
      <table>
        <tr><td>Applications</td><td><wx:EditBox ID="ebApNumber" runat="server" Enabled="false" /></td></tr>
        <tr><td>Expires</td><td><wx:EditBox ID="ebExpires" runat="server" DataType="DateTime" Enabled="false" /></td></tr>
        <tr><td>Temporary C of O</td><td><wx:EditBox ID="ebTempCOODttm" runat="server" DataType="DateTime" Enabled="false" /></td></tr>
        <tr><td>Project #</td><td><wx:EditBox ID="ProjectNoEditBox" runat="server" Enabled="false" /></td></tr>
      </table>
    </wx:GroupBox>
    <wx:GroupBox ID="GroupBox1" runat="server" GroupBoxTitle="Job Description">
      <table>
        <tr><td>Work Type</td><td><wx:EditBox ID="WorkTypeEditBox" runat="server" /></td></tr>
        <tr><td>Occupancy Type</td><td><wx:EditBox ID="OccupancyTypeEditBox" runat="server" /></td></tr>
        <tr><td>Application Name</td><td><wx:EditBox ID="APNameEditBox" runat="server" /></td></tr>
        <tr><td>Priority</td><td><wx:EditBox ID="PriorityEditBox" runat="server" /></td></tr>
        <tr><td>Number of Plans</td><td><wx:EditBox ID="NoOfPlanEditBox" runat="server" DataType="Integer" /></td></tr>
        <tr><td>Number of Pages</td><td><wx:EditBox ID="NoOfPgEditBox" runat="server" DataType="Integer" /></td></tr>
        <tr><td>Square Feet</td><td><wx:EditBox ID="SquareFtEditBox" runat="server" DataType="Decimal" /></td></tr>
        <tr><td>Declared Valuation</td><td><wx:EditBox ID="DeclaredValEditBox" runat="server" DataType="Decimal" /></td></tr>
        <tr><td>Calculated Valuation</td><td><wx:EditBox ID="ebCalculatedVal" runat="server" DataType="Decimal" Enabled="false" /></td></tr>
        <tr><td>Actual Valuation</td><td><wx:EditBox ID="ebActualValuation" runat="server" DataType="Decimal" Enabled="false" /></td></tr>
        <tr><td>Description of Work</td><td><wx:HTMLComments ID="HTMLDescOfWork" runat="server" /></td></tr>
      </table>
    </wx:GroupBox>
    <wx:GroupBox ID="GroupBox3" runat="server" GroupBoxTitle="Attachments">
      <wx:AttachmentsCtl ID="acUseAttachment" runat="server" />
    </wx:GroupBox>
    <wx:NavigationBar ID="nbUseApplicationEdit" runat="server">
      <wx:Button ID="button1" runat="server" Text="Save" Method="OnChangeMultiAPInfoSave" />
      <wx:Button ID="button2" runat="server" Text="Cancel" Method="OnChangeAPInfoCancel" />
    </wx:NavigationBar>
  </form>
</body>
</html>
