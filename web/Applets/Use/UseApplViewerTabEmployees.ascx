<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplViewerTabEmployees" %>
<wx:GroupBox ID="gbEmployee" runat="server" GroupBoxTitle="Employees">
  <wx:Grid ID="gEmployees" runat="server">
    <Columns>
      <wx:GridColumn ID="gcEmployeeID" Title="Employee" Bind="EmployeeID" />
      <wx:GridColumn ID="gcEmployeeName" Title="Name" Bind="LastName" />
      <wx:GridColumn ID="gdTotalTime" Title="Total time" Bind="TotalTime" />
    </Columns>
  </wx:Grid>
</wx:GroupBox>
