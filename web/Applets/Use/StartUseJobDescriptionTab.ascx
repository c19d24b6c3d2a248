<%@ Control Language="C#" Inherits="Welririx.CDR.Use.StartUseJobDescriptionTab" %>
<wx:GroupBox ID="gbAppInfo" runat="server" GroupBoxTitle="Job Description">
  <table>
    <tr><td>Work Type</td><td><wx:EditBox ID="WorkTypeEditBox" runat="server" Bind="UseApplication.WorkType.Code" /></td></tr>
    <tr><td>Occupancy Type</td><td><wx:EditBox ID="OccupancyTypeEditBox" runat="server" Bind="UseApplication.OccupancyType.Code" /></td></tr>
    <tr><td>Application Name</td><td><wx:EditBox ID="APNameEditBox" runat="server" Bind="UseApplication.ApplicationName" /></td></tr>
    <tr><td>Priority</td><td><wx:EditBox ID="PriorityEditBox" runat="server" Bind="UseApplication.Priority.Code" /></td></tr>
    <tr><td>Number of Plans</td><td><wx:EditBox ID="NoOfPlanEditBox" runat="server" DataType="Integer" Bind="UseApplication.NumberOfPlans" ChangeMethod="OnChangeNumberOfPlanCopies" /></td></tr>
    <tr><td>Number of Pages</td><td><wx:EditBox ID="NoOfPgEditBox" runat="server" DataType="Integer" Bind="UseApplication.NumberOfPages" /></td></tr>
    <tr><td>Job Estimation</td><td><wx:EditBox ID="ebEstimateName" runat="server" ChangeMethod="OnEstimationChange" /></td></tr>
    <tr><td>Area (sq ft)</td><td><wx:EditBox ID="SquareFtEditBox" runat="server" DataType="Decimal" Bind="UseApplication.UseArea" /></td></tr>
    <tr><td>Declared Valuation</td><td><wx:EditBox ID="DeclaredValEditBox" runat="server" DataType="Decimal" Bind="UseApplication.DeclaredValuation" /></td></tr>
    <tr><td>Calculated Valuation</td><td><wx:EditBox ID="ebCalculatedVal" runat="server" DataType="Decimal" Bind="UseApplication.CalculatedValuation" /></td></tr>
    <tr><td>Start Date</td><td><wx:EditBox ID="ebStartDate" runat="server" DataType="DateTime" Bind="UseApplication.StartDate" /></td></tr>
    <tr><td>End Date</td><td><wx:EditBox ID="ebEndDate" runat="server" DataType="DateTime" Bind="UseApplication.EndDate" /></td></tr>
  </table>
</wx:GroupBox>
<wx:GroupBox ID="gbComments" runat="server" GroupBoxTitle="Description of Work">
  <wx:HTMLComments ID="HTMLDescOfWork" runat="server" Bind="UseApplication.Comments" />
</wx:GroupBox>
