<%@ Control Language="C#" %>
<wx:AssetControl ID="AssetControl1" runat="server" Visible="false" />
