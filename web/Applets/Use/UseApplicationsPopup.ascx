<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseApplicationsPopup" %>
<h1>Use Applications</h1>
<p>Application # <wx:EditBox ID="ebApplNo" runat="server" Bind="UseApplication.ApplicationNumber" />
  Application Type <wx:EditBox ID="ebApplType" runat="server" Bind="UseApplication.ApplicationType.ApplicationType" /></p>
<p><wx:Button ID="btnSearch" runat="server" Text="Search" Method="OnSearch" />
  <wx:Button ID="btnClear" runat="server" Text="Clear" Method="OnClear" /></p>
<wx:Grid ID="gdSearch" runat="server">
  <Columns>
    <wx:GridColumn ID="gcApplNo" Bind="UseApplication.ApplicationNumber" Title="Application #" />
    <wx:GridColumn ID="gcApplType" Bind="UseApplication.ApplicationType.ApplicationType" Title="Type" />
    <wx:GridColumn ID="gcApplName" Bind="UseApplication.ApplicationName" Title="Name" />
    <wx:GridColumn ID="gcWorkType" Bind="UseApplication.WorkType.Code" Title="Work Type" />
    <wx:GridColumn ID="gcStatus" Bind="UseApplication.UseApplicationStatus.Code" Title="Status" />
    <wx:GridColumn ID="gcMilestone" Bind="UseApplication.ProcessState.Code" Title="Milestone" />
    <wx:GridColumn ID="gcHouse" Bind="UseApplication.Address.HouseNumber" Title="Number" />
    <wx:GridColumn ID="gcStreet" Bind="UseApplication.Address.StreetName" Title="Street" />
    <wx:GridColumn ID="gcParcel" Bind="UseApplication.Parcel.ParcelID" Title="Parcel" />
    <wx:GridColumn ID="gcApplicant" Bind="UseApplication.Applicants.Contact.Identity.LastName" Title="Applicant" />
  </Columns>
</wx:Grid>
<p><wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancel" /></p>
