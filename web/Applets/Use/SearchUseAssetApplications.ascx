<%@ Control Language="C#" Inherits="Welririx.CDR.Use.SearchUseAssetApplications" %>
<h1>Search Use Applications</h1>
<wx:GroupBox ID="gbSearchCriteria" runat="server" GroupBoxTitle="Search criteria">
<table>
  <tr><td>Application #</td><td><wx:EditBox ID="ebAPNo" runat="server" Bind="UseApplication.ApplicationNumber" /></td>
      <td>Application Name</td><td><wx:EditBox ID="ebApplicationName" runat="server" Bind="UseApplication.ApplicationName" /></td></tr>
  <tr><td>Application Type</td><td><wx:EditBox ID="ebApplType" runat="server" Bind="UseApplication.ApplicationType.ApplicationType" /></td>
      <td>Priority</td><td><wx:EditBox ID="ebPriority" runat="server" Bind="UseApplication.Priority.Code" /></td></tr>
  <tr><td>Work Type</td><td><wx:EditBox ID="ebWorkType" runat="server" Bind="UseApplication.WorkType.Code" PopupMethod="OnWorkTypePopup" /></td>
      <td>Occupancy Type</td><td><wx:EditBox ID="ebOccupancyType" runat="server" Bind="UseApplication.OccupancyType.Code" PopupMethod="OnOccupancyTypePopup" /></td></tr>
  <tr><td>Application Status</td><td><wx:EditBox ID="ebApplStatus" runat="server" Bind="UseApplication.UseApplicationStatus.Code" PopupMethod="OnApplicationStatusPopup" /></td>
      <td>Milestone</td><td><wx:EditBox ID="ebProcessState" runat="server" Bind="UseApplication.ProcessState.Code" PopupMethod="OnMileStonePopup" /></td></tr>
  <tr><td>Status</td><td><wx:DropDownBox ID="ddbApplStatus" runat="server" ItemsFrom="StatusCode.Code">
        <wx:DropDownItem ID="ddiApplStatusNone" Value="None" Text="None" /></wx:DropDownBox></td>
      <td>Application Group</td><td><wx:EditBox ID="ebGroupName" runat="server" Bind="UseApplication.Application.ApplicationGroupLinks.ApplicationGroup.ApplicationGroupName" PopupMethod="OnGroupNamePopup" /></td></tr>
  <tr><td>Applicant Type</td><td><wx:DropDownBox ID="ddbApplicantType" runat="server">
        <wx:DropDownItem ID="ddiApplicantTypeNone" Value="0" Text="" />
        <wx:DropDownItem ID="ddiApplicantTypePrimary" Value="1" Text="Primary" />
        <wx:DropDownItem ID="ddiApplicantTypeOwner" Value="4" Text="Owner" />
        <wx:DropDownItem ID="ddiApplicantTypeProfessional" Value="7" Text="Professional" /></wx:DropDownBox></td>
      <td>Primary applicant only</td><td><wx:CheckBox ID="cbPrimaryOnly" runat="server" /></td></tr>
  <tr><td>Applicant Last Name</td><td><wx:EditBox ID="ebLastName" runat="server" Bind="UseApplication.Applicants.Contact.Identity.LastName" /></td>
      <td>Applicant First Name</td><td><wx:EditBox ID="ebFirstName" runat="server" Bind="UseApplication.Applicants.Contact.Identity.FirstName" /></td></tr>
  <tr><td>Applicant Capacity</td><td><wx:EditBox ID="ebCapacityType" runat="server" Bind="UseApplication.Applicants.Capacity.Code" /></td><td></td><td></td></tr>
  <tr><td>Search sites</td><td><wx:DropDownBox ID="ddbLocationType" runat="server">
        <wx:DropDownItem ID="ddiLocationTypePrimary" Value="Y" Text="Primary and linked sites" />
        <wx:DropDownItem ID="ddiLocationTypeAssociated" Value="N" Text="Associated sites" /></wx:DropDownBox></td><td></td><td></td></tr>
  <tr><td><wx:Label ID="lblAddress" runat="server" Text="Address" /></td>
      <td colspan="3"><wx:UserControlContainer ID="uccAddress" runat="server" AppletMoniker="Welririx.Property.AddressSearchApplet" /></td></tr>
  <tr><td>Parcel ID</td><td><wx:EditBox ID="ebParcel" runat="server" PopupMethod="OnParcelPopup" /></td>
      <td>Property ID</td><td><wx:EditBox ID="ebProperty" runat="server" PopupMethod="OnPropertyPopup" /></td></tr>
</table>
<wx:AssetControl ID="UseAssetControl" runat="server" />
<wx:UserControlContainer ID="UserControlContainer1" runat="server" />
<wx:UserControlContainer ID="UserControlContainer2" runat="server" />
<wx:SearchRange ID="srProcessedDate" runat="server" />
<wx:SearchRange ID="srPermitIssuedDate" runat="server" />
<wx:SearchRange ID="srFinalizedDate" runat="server" />
<wx:SearchRange ID="srCOOIssuedDate" runat="server" />
<wx:SearchRange ID="srTempCOOIssuedDate" runat="server" />
<wx:SearchRange ID="srExpireDate" runat="server" />
<wx:EditBox ID="ebApNumber" runat="server" Visible="false" />
<wx:EditBox ID="Editbox1" runat="server" Visible="false" />
<wx:GroupBox ID="gbRelatedRecords" runat="server" GroupBoxTitle="Related records">
  Work Order <wx:EditBox ID="ebWorkOrder" runat="server" Bind="UseApplication.WorkApplications.WorkOrder.WorkOrderNumber" PopupMethod="OnWorkOrderPopup" />
</wx:GroupBox>
</wx:GroupBox>
<wx:NavigationBar ID="nbSearchUseAppl" runat="server">
  <wx:Button ID="button1" runat="server" Text="Search" Method="OnSearch" />
  <wx:Button ID="button2" runat="server" Text="Clear" Method="OnClickClear" />
  <wx:Button ID="button3" runat="server" Text="Close" Method="OnCancel" />
</wx:NavigationBar>
<p>Selected applications:
  <wx:MenuCommand ID="mcChangeApplicationInfo" runat="server" Text="Change Job Description" Method="OnChangeAPInfo" />
  <wx:MenuCommand ID="mcChangeSiteProperty" runat="server" Text="Change Application Type and Sites" Method="OnChangeSitePropertyInfo" />
  <wx:MenuCommand ID="mcChangeApplicants" runat="server" Text="Change Applicants" Method="OnChangeApplicants" />
  <wx:MenuCommand ID="mcChangeApplicant" runat="server" Text="Change Applicants" Method="OnChangeApplicants" Visible="false" />
  <wx:MenuCommand ID="mcChangeStatusState" runat="server" Text="Change Status and Milestone" Method="OnChangeStatusState" />
  <wx:MenuCommand ID="mcChangeStatus" runat="server" Text="Change Status and Milestone" Method="OnChangeStatusState" Visible="false" />
  <wx:MenuCommand ID="mcCreateReview" runat="server" Text="Create Review" Method="OnCreateReview" />
  <wx:MenuCommand ID="mcCreateInspection" runat="server" Text="Create Inspection" Method="OnCreateInspection" />
  <wx:MenuCommand ID="mcDeleteApplication" runat="server" Text="Delete" Method="OnDeleteApplication" />
  <wx:MenuCommand ID="mcAddToGroup" runat="server" Text="Add to Group" Method="OnAddToGroup" />
  <wx:MenuCommand ID="mcRemoveFromGroup" runat="server" Text="Remove from Group" Method="OnRemoveFromGroup" />
  <wx:MenuCommand ID="mcSetParent" runat="server" Text="Set Parent" Method="OnSetParent" />
</p>
<wx:SearchGridLayout ID="RG" runat="server">
<wx:TabPane ID="gdSearchTabPane" runat="server">
  <wx:TabPage ID="List" runat="server" Title="List">
    <wx:Grid ID="gdSearch" runat="server" Title="Use Applications">
      <Columns>
        <wx:GridColumn ID="gridColumn1" Bind="UseApplication.ApplicationNumber" Title="Application #" />
        <wx:GridColumn ID="gridColumn2" Bind="UseApplication.ApplicationType.ApplicationType" Title="Type" />
        <wx:GridColumn ID="gridColumn3" Bind="UseApplication.ApplicationName" Title="Name" />
        <wx:GridColumn ID="gridColumn4" Bind="UseApplication.UseApplicationStatus.Code" Title="Status" />
        <wx:GridColumn ID="gridColumn5" Bind="UseApplication.ProcessState.Code" Title="Milestone" />
        <wx:GridColumn ID="gridColumn6" Bind="UseApplication.Address.HouseNumber" Title="House #" />
        <wx:GridColumn ID="gcAddress" Bind="UseApplication.Address.StreetName" Title="Street" />
        <wx:GridColumn ID="gridColumn10" Bind="UseApplication.ApplicationType.ApplicationTypeKey" HideAlways="true" />
        <wx:GridColumn ID="gcApplKey" Bind="UseApplication.UseApplicationKey" HideAlways="true" />
      </Columns>
    </wx:Grid>
  </wx:TabPage>
  <wx:TabPage ID="Map" runat="server" Title="Map">
    <wx:MapDrawer ID="MapDrawer1" runat="server" />
  </wx:TabPage>
</wx:TabPane>
</wx:SearchGridLayout>
