<%@ Control Language="C#" %>
<h1>Application Statuses</h1>
<table>
  <tr><td>Application Type</td><td><wx:EditBox ID="ebApplType" runat="server" Bind="StatusCodeLink.UseTypeKey.ApplicationType" /></td></tr>
  <tr><td>Status</td><td><wx:EditBox ID="ebStatusCode" runat="server" Bind="StatusCodeLink.StatusCode.Code" /></td></tr>
</table>
<p>
  <wx:Button ID="btnSearch" runat="server" Text="Search" Method="OnSearch" />
  <wx:Button ID="btnClear" runat="server" Text="Clear" Method="OnClear" />
</p>
<wx:Grid ID="gdSearch" runat="server" KeyBind="StatusCode.Code">
  <Columns>
    <wx:GridColumn ID="gcCode" Bind="StatusCodeLink.StatusCode.Code" Title="Status" />
    <wx:GridColumn ID="gcDescription" Bind="StatusCodeLink.StatusCode.Description" Title="Description" />
    <wx:GridColumn ID="gcApplType" Bind="StatusCodeLink.UseTypeKey.ApplicationType" Title="Application Type" />
  </Columns>
</wx:Grid>
<p>
  <wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" />
</p>
