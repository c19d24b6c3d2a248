<%@ Control Language="C#" %>
<%-- Stand-in for the platform's address entry (Welririx.Property.AddressFullApplet): house number, street and city. --%>
<wx:EditBox ID="ebHouseNumber" runat="server" Columns="6" />
<wx:EditBox ID="ebStreetName" runat="server" />
<wx:EditBox ID="ebCity" runat="server" Columns="14" />
