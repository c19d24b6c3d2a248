// Stand-in for the platform's event delegate: the method an applet gets called back with, e.g.
// when a child applet it opened closes.
using Welririx.Core;

namespace Welririx.UI.Web.Events
{
    public delegate Result EventDelegate(params object[] args);
}
