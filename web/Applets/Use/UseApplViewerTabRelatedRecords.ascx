<%@ Control Language="C#" %>
<wx:Grid ID="grParents" runat="server" Bind="UseApplication.ParentRelationships" Title="Parents" AddMethod="OnParentAdd" ChangeMethod="OnParentUpdate">
  <Columns>
    <wx:GridColumn ID="gcParentNumber" Title="Application number" Bind="ParentApplication.ApplicationNumber" />
    <wx:GridColumn ID="gcParentType" Title="Type" Bind="ParentApplication.ApplicationType.ApplicationType" />
    <wx:GridColumn ID="gcParentStatus" Title="Status" Bind="ParentApplication.UseApplicationStatus.Code" />
    <wx:GridColumn ID="gcParentComments" Title="Comments" Bind="Comments" />
  </Columns>
</wx:Grid>
<wx:Grid ID="grChildren" runat="server" Bind="UseApplication.ChildrenRelationships" Title="Children" AddMethod="OnChildAdd" ChangeMethod="OnChildUpdate">
  <Columns>
    <wx:GridColumn ID="gcChildNumber" Title="Application number" Bind="ChildApplication.ApplicationNumber" />
    <wx:GridColumn ID="gcChildType" Title="Type" Bind="ChildApplication.ApplicationType.ApplicationType" />
    <wx:GridColumn ID="gcChildStatus" Title="Status" Bind="ChildApplication.UseApplicationStatus.Code" />
    <wx:GridColumn ID="gcChildComments" Title="Comments" Bind="Comments" />
  </Columns>
</wx:Grid>
<wx:Grid ID="grUseProjects" runat="server" Bind="UseApplication.AssociatedProjectApplications" Title="Projects" AddMethod="OnProjectAdd" ChangeMethod="OnProjectUpdate">
  <Columns>
    <wx:GridColumn ID="gcProjectNumber" Title="Project" Bind="ProjectApplication.ApplicationNumber" />
  </Columns>
</wx:Grid>
<wx:Grid ID="gridWorkOrders" runat="server" Bind="UseApplication.WorkApplications" Title="Work orders" AddMethod="AddWorkOrders" Visible="false">
  <Columns>
    <wx:GridColumn ID="gcWorkOrderNumber" Title="Work order" Bind="WorkOrder.WorkOrderNumber" />
  </Columns>
</wx:Grid>
