<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplicationAfterSave" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Use Application Saved</title></head>
<body>
  <form runat="server">
    <wx:TextTemplate ID="ttTitle" runat="server">
      <wx:Label ID="lbSaved" runat="server" Text="Use application saved: number" />
      <wx:Label ID="lbNumber" runat="server" InfoViewer="OnApplicationInfoViewer" />
    </wx:TextTemplate>
    <wx:GroupBox ID="GroupBox1" runat="server" GroupBoxTitle="Next">
      <wx:TextTemplate ID="Texttemplate4" runat="server">
        <wx:Label ID="lbView" runat="server" Text="View" InfoViewer="OnApplicationInfoViewer" />
      </wx:TextTemplate>
      <p><wx:Button ID="btCheckStatus" runat="server" Text="Check status" Method="OnCheckApplicationStatus" /></p>
      <wx:TextTemplate ID="Texttemplate3" runat="server">
        <wx:Label ID="lbPayFee" runat="server" Text="Pay fee" InfoViewer="PayFee" />
      </wx:TextTemplate>
      <wx:TextTemplate ID="TextTemplate1" runat="server">
        <wx:Label ID="lbNewApp" runat="server" Text="New application" InfoViewer="NewApp" />
      </wx:TextTemplate>
      <wx:TextTemplate ID="TextTemplate2" runat="server">
        <wx:Label ID="lbNewAppSameInfo" runat="server" Text="New application with the same information" InfoViewer="NewAppSameInfo" />
      </wx:TextTemplate>
      <wx:TextTemplate ID="ttGroupAdd" runat="server">
        <wx:Label ID="lbGroupAdd" runat="server" Text="Group Add" InfoViewer="OnGroupAdd" />
        <wx:Label ID="lbGroupAddPending" runat="server" />
      </wx:TextTemplate>
    </wx:GroupBox>
    <wx:UserControlContainer ID="uccBulkAddApplications" runat="server" />
    <p><wx:Button ID="btnClose" runat="server" Text="Close" Method="OnAfterSaveClose" /></p>
  </form>
</body>
</html>
