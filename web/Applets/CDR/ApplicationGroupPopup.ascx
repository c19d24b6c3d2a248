<%@ Control Language="C#" %>
<h1>Application Groups</h1>
<p>Group name <wx:EditBox ID="ebGroupName" runat="server" Bind="ApplicationGroup.ApplicationGroupName" />
  <wx:Button ID="btnSearch" runat="server" Text="Search" Method="OnSearch" /></p>
<wx:Grid ID="gdSearch" runat="server">
  <Columns>
    <wx:GridColumn ID="gcGroupName" Bind="ApplicationGroup.ApplicationGroupName" Title="Group Name" />
    <wx:GridColumn ID="gcGroupKey" Bind="ApplicationGroup.ApplicationGroupKey" HideAlways="true" />
  </Columns>
</wx:Grid>
<p>
  <wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" />
</p>
