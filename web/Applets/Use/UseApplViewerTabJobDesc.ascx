<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplViewerTabJobDesc" %>
<wx:GroupBox ID="gbWorkDesc" runat="server" GroupBoxTitle="Job description">
  <table>
    <tr><td>Name</td><td colspan="3"><wx:EditBox ID="ebApplicationName" runat="server" Bind="UseApplication.ApplicationName" Enabled="false" /></td></tr>
    <tr><td>Work type</td><td><wx:EditBox ID="ebWorkType" runat="server" Bind="UseApplication.WorkType.Code" Enabled="false" /></td>
        <td colspan="2"><wx:EditBox ID="ebWorkTypeDesc" runat="server" Bind="UseApplication.WorkType.Description" Enabled="false" /></td></tr>
    <tr><td>Occupancy type</td><td><wx:EditBox ID="ebOccupancyType" runat="server" Bind="UseApplication.OccupancyType.Code" Enabled="false" /></td>
        <td colspan="2"><wx:EditBox ID="ebOccupancyTypeDesc" runat="server" Bind="UseApplication.OccupancyType.Description" Enabled="false" /></td></tr>
    <tr><td>Priority</td><td><wx:EditBox ID="ebPriority" runat="server" Bind="UseApplication.Priority.Code" Enabled="false" /></td>
        <td colspan="2"><wx:EditBox ID="ebPriorityDesc" runat="server" Bind="UseApplication.Priority.Description" Enabled="false" /></td></tr>
    <tr><td>Status</td><td><wx:EditBox ID="ebState" runat="server" Bind="UseApplication.UseApplicationStatus.Code" Enabled="false" /></td>
        <td>Milestone</td><td><wx:EditBox ID="ebProcessStatus" runat="server" Bind="UseApplication.ProcessState.Code" Enabled="false" />
        <wx:EditBox ID="ebProcessStatusDesc" runat="server" Bind="UseApplication.ProcessState.Description" Enabled="false" /></td></tr>
    <tr><td>Use area</td><td><wx:EditBox ID="ebUseArea" runat="server" Bind="UseApplication.UseArea" Enabled="false" /></td>
        <td>Plans / pages</td><td><wx:EditBox ID="ebNoOfPlans" runat="server" Bind="UseApplication.NumberOfPlans" Enabled="false" Columns="4" />
        <wx:EditBox ID="ebNoOfPages" runat="server" Bind="UseApplication.NumberOfPages" Enabled="false" Columns="4" /></td></tr>
    <tr><td>Declared valuation</td><td><wx:EditBox ID="ebDeclaredValuation" runat="server" Bind="UseApplication.DeclaredValuation" Enabled="false" /></td>
        <td>Calculated / actual</td><td><wx:EditBox ID="ebCalculatedValuation" runat="server" Bind="UseApplication.CalculatedValuation" Enabled="false" />
        <wx:EditBox ID="ebActualValuation" runat="server" Bind="UseApplication.ActualValuation" Enabled="false" /></td></tr>
    <tr><td>Start / end</td><td><wx:EditBox ID="ebStartDate" runat="server" Bind="UseApplication.StartDate" DataType="DateTime" Enabled="false" />
        <wx:EditBox ID="ebEndDate" runat="server" Bind="UseApplication.EndDate" DataType="DateTime" Enabled="false" /></td>
        <td>Expires</td><td><wx:EditBox ID="ebAPExpires" runat="server" Bind="UseApplication.ExpireDateTime" DataType="DateTime" Enabled="false" /></td></tr>
    <tr><td><wx:Label ID="lblComments" runat="server" Text="Comments" /></td>
        <td colspan="3"><wx:HTMLComments ID="ebComments" runat="server" Bind="UseApplication.Comments" Enabled="false" /></td></tr>
  </table>
</wx:GroupBox>
