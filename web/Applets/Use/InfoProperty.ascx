<%@ Control Language="C#" %>
<p>Property ID <wx:EditBox ID="hebPropertyID" runat="server" Bind="UseApplication.Property.PropertyID" ChangeMethod="OnPropertyIDChanged" /></p>
