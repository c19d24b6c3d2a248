// Stand-in for the platform's Label: a System.Web label.
namespace Welririx.UI.Web.Controls
{
    public class Label : System.Web.UI.WebControls.Label
    {
    }
}
