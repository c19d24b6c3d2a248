<%@ Control Language="C#" %>
<p>Property: <wx:Label ID="lbPropertyLink" runat="server" Text="View" InfoViewer="OnPropertyInfoViewer" />
  <wx:EditBox ID="ebProperty" runat="server" Bind="UseApplication.Property.PropertyID" Enabled="false" /></p>
