<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplViewerRelationShipEditor" %>
<!DOCTYPE html>
<html>
<head><title>Child Relationship</title></head>
<body>
  <form runat="server">
    <wx:GroupBox ID="GroupBox1" runat="server" GroupBoxTitle="The child application">
      Application number <wx:EditBox ID="ebAppNo" runat="server" Bind="ParentChildRelationship.ChildApplication.ApplicationNumber" Required="true" PopupMethod="UseApplicationsPopup" />
    </wx:GroupBox>
    <wx:GroupBox ID="GroupBox2" runat="server" GroupBoxTitle="Comments">
      <wx:HTMLComments ID="HTMLComments1" runat="server" Bind="ParentChildRelationship.Comments" />
    </wx:GroupBox>
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="btnSave" runat="server" Text="Save" Method="OnParentChildSave" Argument="Child" />
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="OnRelationClose" />
    </wx:NavigationBar>
  </form>
</body>
</html>
