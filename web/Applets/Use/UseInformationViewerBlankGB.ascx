<%@ Control Language="C#" %>
<wx:GroupBox ID="GBInformation" runat="server">
  <wx:Label ID="labelNoAccess" runat="server" Text="You may not view this application." />
</wx:GroupBox>
