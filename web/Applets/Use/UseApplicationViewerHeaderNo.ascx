<%@ Control Language="C#" %>
<p>Application <wx:Label ID="lbAPNo" runat="server" Bind="UseApplication.ApplicationNumber" />: you may not view this application.</p>
