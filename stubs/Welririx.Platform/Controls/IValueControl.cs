// Stand-in for the platform's controls: a control whose value an applet reads and sets.
namespace Welririx.UI.Web.Controls
{
    public interface IValueControl
    {
        object Value { get; set; }
    }
}
