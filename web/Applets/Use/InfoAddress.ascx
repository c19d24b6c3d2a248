<%@ Control Language="C#" %>
<%@ Register TagPrefix="wxp" Namespace="Welririx.Property" Assembly="Welririx.Platform" %>
<wxp:AddressControl ID="uccUseApplicationAddress" runat="server" AppletMoniker="Welririx.Property.AddressFullApplet" Bind="UseApplication.Address.AddressKey" />
