// Stand-in for the applets of the maker's other products that the module opens by name (billing,
// code enforcement, projects, work management, assets, property viewers ...): they are not
// rebuilt. One plain page (web/Platform/OtherProduct.aspx) names the applet asked for and the
// arguments it was given; Close returns to the caller with no value.
using System.Linq;
using Welririx.Core;

namespace Welririx.UI.Web
{
    public class OtherProductApplet : VisualApplet
    {
        internal static readonly string[] Names =
        {
            "Welririx.Billing.AccountInformationViewerApplet",
            "Welririx.CDR.CodeEnforcement.CaseViewerApplet",
            "Welririx.CDR.Project.ProjApplicationsPopupApplet",
            "Welririx.MapDrawer.UseApplicationElectronicNotificationsApplet",
            "Welririx.WorkManagement.WorkOrderPopupApplet",
            "Welririx.WorkManagement.CreateWorkOrderApplet",
            "Welririx.AssetManagement.AssetInfoViewerApplet",
            "Welririx.AssetManagement.AssetControl_NULLApplet",
            "Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet",
            "Welririx.Property.AddressViewerApplet",
            "Welririx.Property.ParcelViewerApplet",
            "Welririx.Property.PropertyViewerApplet",
            "Welririx.Property.AddressPrimaryReadOnlyApplet",
            "Welririx.Resources.ContactInfoApplet"
        };

        internal string Name { get; set; }

        /// <summary>Shows the page that names the applet and its arguments.</summary>
        internal Result Open(object[] args)
        {
            SetControlValue("lbApplet", Name);
            SetControlValue("lbArguments", string.Join(", ", args.Select(a => a == null ? "null" : DataStore.Text(a))));
            return SetViewPage("~/Platform/OtherProduct.aspx");
        }

        public Result OnClose()
        {
            return CloseView();
        }
    }
}
