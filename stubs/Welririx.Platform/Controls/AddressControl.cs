// Stand-in for the platform's address control: the container of the address entry applet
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
