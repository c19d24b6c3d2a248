<%@ Control Language="C#" %>
<wx:TabPane ID="tpApplInfo" runat="server" />
