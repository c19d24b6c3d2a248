// Stand-in for the platform's Label: its value is its text.
namespace Welririx.UI.Web.Controls
{
    public class Label : System.Web.UI.WebControls.Label, IValueControl
    {
        public object Value
        {
            get { return Text; }
            set { Text = value == null ? "" : value.ToString(); }
        }
    }
}
