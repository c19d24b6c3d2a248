<%@ Control Language="C#" %>
<wx:GroupBox ID="gbReviews" runat="server" GroupBoxTitle="Reviews">
  <wx:Grid ID="gReviews" runat="server" Bind="UseApplication.Reviews" AddMethod="OnCreateReview">
    <Columns>
      <wx:GridColumn ID="gcReviewKey" Title="Key" Bind="ReviewKey" HideAlways="true" />
      <wx:GridColumn ID="gcReviewDescription" Title="Review" Bind="Description" />
      <wx:GridColumn ID="gcReviewDue" Title="Due" Bind="DueDate" />
      <wx:GridColumn ID="gcReviewer" Title="Reviewer" Bind="Reviewer" />
      <wx:GridColumn ID="gcReviewStatus" Title="Status" Bind="Status" />
    </Columns>
  </wx:Grid>
  <wx:Label ID="lbRecordReviewResults" runat="server" Text="Record results" />
</wx:GroupBox>
