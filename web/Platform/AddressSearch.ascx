<%@ Control Language="C#" %>
<%-- Stand-in for the platform's address criteria of a search page. --%>
House # <wx:EditBox ID="ebHouseNumber" runat="server" Columns="6" />
Street <wx:EditBox ID="ebStreetName" runat="server" />
City <wx:EditBox ID="ebCity" runat="server" />
