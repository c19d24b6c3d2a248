<%@ Control Language="C#" %>
<%-- Stand-in for the platform's lookup of a contact's contractors' licences. --%>
<h1>Contractor Licenses</h1>
<wx:Grid ID="gdSearch" runat="server">
  <Columns>
    <wx:GridColumn ID="gcKey" Bind="ContractorsLicense.ContractorsLicenseKey" Title="Key" HideAlways="true" />
    <wx:GridColumn ID="gcNumber" Bind="ContractorsLicense.LicenseNumber" Title="License #" />
    <wx:GridColumn ID="gcType" Bind="ContractorsLicense.LicenseType.Code" Title="Type" />
    <wx:GridColumn ID="gcExpire" Bind="ContractorsLicense.ExpireDate" Title="Expires" />
    <wx:GridColumn ID="gcInactive" Bind="ContractorsLicense.IsInactive" Title="Inactive" />
  </Columns>
</wx:Grid>
<p>
  <wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" />
</p>
