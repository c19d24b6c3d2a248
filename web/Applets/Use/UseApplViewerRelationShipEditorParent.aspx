<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplViewerRelationShipEditorParent" %>
<!DOCTYPE html>
<html>
<head><title>Parent Relationship</title></head>
<body>
  <form runat="server">
    <wx:GroupBox ID="GroupBox1" runat="server" GroupBoxTitle="The parent application">
      Application number <wx:EditBox ID="ebAppNo" runat="server" Bind="ParentChildRelationship.ParentApplication.ApplicationNumber" Required="true" PopupMethod="UseApplicationsPopup" />
    </wx:GroupBox>
    <wx:GroupBox ID="GroupBox2" runat="server" GroupBoxTitle="Comments">
      <wx:HTMLComments ID="HTMLComments1" runat="server" Bind="ParentChildRelationship.Comments" />
    </wx:GroupBox>
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="button1" runat="server" Text="Save" Method="OnParentChildSave" Argument="Parent" />
      <wx:Button ID="button2" runat="server" Text="Close" Method="OnRelationClose" />
    </wx:NavigationBar>
  </form>
</body>
</html>
