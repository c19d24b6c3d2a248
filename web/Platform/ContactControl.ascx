<%@ Control Language="C#" %>
<%-- Stand-in for the platform's contact entry (Welririx.Resources.ContactControlApplet): a person's names or an organisation. --%>
First name <wx:EditBox ID="ebFirstName" runat="server" Columns="12" />
Last name <wx:EditBox ID="ebLastName" runat="server" Columns="14" />
Organization <wx:EditBox ID="ebOrganization" runat="server" Columns="18" />
