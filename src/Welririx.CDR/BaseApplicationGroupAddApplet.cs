using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR
{
    public class BaseApplicationGroupAddApplet : ChildVisualApplet
    {
    }
}
