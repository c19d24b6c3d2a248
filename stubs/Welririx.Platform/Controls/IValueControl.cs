// Stand-in for the platform's controls: a control whose value an applet reads and sets, a control
// bound to a component path ("UseApplication.ApplicationName": a component of the applet's CompList
// and a property path), and a control that checks its value and shows a validation message.
namespace Welririx.UI.Web.Controls
{
    public interface IValueControl
    {
        object Value { get; set; }
    }

    public interface IBound
    {
        string Bind { get; }
    }

    public interface IValidated
    {
        string ValidationMessage { get; set; }

        /// <summary>The message for a missing or mistyped value, or null.</summary>
        string Validate();
    }

    /// <summary>A control that takes attributes of its own kind (e.g. a tab pane: which tabs show).</summary>
    public interface IAttributeTarget
    {
        /// <summary>Sets the attribute; false when the control has no such one.</summary>
        bool SetAttribute(string attribute, object value);
    }
}
