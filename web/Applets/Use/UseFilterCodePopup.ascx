<%@ Control Language="C#" %>
<h1>Codes</h1>
<wx:Grid ID="gdSearch" runat="server" KeyBind="Code2">
  <Columns>
    <wx:GridColumn ID="gcCode" Bind="FilterCode.Code2" Title="Code" />
  </Columns>
</wx:Grid>
<p>
  <wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" />
</p>
