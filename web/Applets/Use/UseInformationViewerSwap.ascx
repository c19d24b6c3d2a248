<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseInformationViewerSwap" %>
<wx:GroupBox ID="GBInformation" runat="server">
  <wx:UserControlContainer ID="uccHeader" runat="server" />
  <wx:UserControlContainer ID="uccTabPages" runat="server" />
</wx:GroupBox>
