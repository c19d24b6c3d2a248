<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplicationViewerDetail" %>
<%@ Register TagPrefix="use" TagName="DetailsTab" Src="UseApplicationViewerDetailsTab.ascx" %>
<%@ Register TagPrefix="use" TagName="CommentsTab" Src="UseApplicationViewerDetailCommentsTab.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Application Detail</title></head>
<body>
  <form runat="server">
    <h1>Application detail</h1>
    <wx:NavigationBar ID="nbDetail" runat="server">
      <wx:Button ID="btSaveOnNav" runat="server" Text="Save" Method="OnSave" />
      <wx:Button ID="btnSaveClose" runat="server" Text="Save and Close" Method="OnClickSaveAndClose" />
      <wx:Button ID="btnClose" runat="server" Text="Close" Method="OnClose" />
    </wx:NavigationBar>
    <wx:TabPane ID="tpViewerDetail" runat="server">
      <wx:TabPage ID="tbDetail" runat="server" Title="Detail" Rule="Rule_swpDetails"><use:DetailsTab ID="ucDetails" runat="server" /></wx:TabPage>
      <wx:TabPage ID="tbComment" runat="server" Title="Comments" Rule="Rule_swpComments"><use:CommentsTab ID="ucComments" runat="server" /></wx:TabPage>
    </wx:TabPane>
    <wx:UserControlContainer ID="UserControlUcc" runat="server" />
  </form>
</body>
</html>
