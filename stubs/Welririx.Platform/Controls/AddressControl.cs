// Stand-in for the platform's address and asset controls: the container of the address entry applet
// (AppletMoniker Welririx.Property.AddressFullApplet, bound to an address of a component); Type
// view shows the address read-only.
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.Property
{
    public class AddressControl : UserControlContainer
    {
        public AddressControlBase.ControlType Type { get; set; }
    }
}

namespace Welririx.UI.Web.Controls
{
    /// <summary>Stand-in for the platform's asset control: the container of the asset applet (Asset
    /// Management, whose licence is not had, so the views keep it hidden).</summary>
    public class AssetControl : UserControlContainer
    {
        public bool AssetControlEnabled { get; set; }
        public bool AssetRequired { get; set; }
    }
}
