<%@ Control Language="C#" Inherits="Welririx.CDR.Use.StartUseDetailsTab" %>
<wx:UserControlContainer ID="uccDetailSwap" runat="server" />
