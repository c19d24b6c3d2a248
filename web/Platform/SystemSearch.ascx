<%@ Control Language="C#" %>
<%-- Stand-in for the platform's lookup of the values of a component class. --%>
<h1>Lookup</h1>
<wx:Grid ID="gdSearch" runat="server" />
<p>
  <wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" />
</p>
