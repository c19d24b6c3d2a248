<%@ Control Language="C#" %>
<%@ Register TagPrefix="wp" Namespace="Welririx.Property" Assembly="Welririx.Platform" %>
<p>Address (house number, street, city):
  <wp:AddressControl ID="uccUseApplicationAddress" runat="server" AppletMoniker="Welririx.Property.AddressFullApplet" Bind="UseApplication.Address.AddressKey" /></p>
