<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseAPInfoExternal" %>
<wx:Grid ID="gUseAPInfoExternal" runat="server" Title="Use applications">
  <Columns>
    <wx:GridColumn ID="APPLICATIONNUMBER" Title="Application number" />
    <wx:GridColumn ID="APPLICATIONTYPE" Title="Type" />
    <wx:GridColumn ID="USEAPPLSTATUS" Title="Status" />
    <wx:GridColumn ID="PROCESSSTATE" Title="Milestone" />
  </Columns>
</wx:Grid>
