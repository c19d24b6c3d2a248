// Stand-in for the platform's page commands: what an applet asks of its view's controls through
// Page.AddCommand (set a control's attribute or value, show or hide a tab, disable a button, show a
// validation message, swap or fill a view ...). Each applies to the view of the applet that adds
// it, and is kept by the applet so that it holds whenever the view is shown again.
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web.Controls
{
    public abstract class Command
    {
        internal abstract Result Apply(VisualApplet applet);
    }

    public class CmdSetGroupTitle : Command
    {
        private readonly string m_id, m_title;

        public CmdSetGroupTitle(string id, string title)
        {
            m_id = id;
            m_title = title;
        }

        internal override Result Apply(VisualApplet applet)
        {
            return applet.SetAttributeOf(m_id, "GroupBoxTitle", m_title);
        }
    }

    public class CmdShowMessageBox : Command
    {
        public enum MessageBoxType { Ok, OK = Ok, OkCancel, YesNo, Confirmation, SaveClose }

        [System.Flags]
        public enum MessageBoxButton { Ok = 1, Cancel = 2, Yes = 4, No = 8 }

        private readonly string m_text;

        public CmdShowMessageBox(string text)
        {
            m_text = text;
        }

        internal override Result Apply(VisualApplet applet)
        {
            AppletHost.AddMessage(m_text);
            return Result.Success;
        }

        internal static MessageBoxButton[] ButtonsOf(MessageBoxType type)
        {
            switch (type)
            {
                case MessageBoxType.YesNo:
                    return new[] { MessageBoxButton.Yes, MessageBoxButton.No };
                case MessageBoxType.Ok:
                    return new[] { MessageBoxButton.Ok };
                default:
                    return new[] { MessageBoxButton.Ok, MessageBoxButton.Cancel };
            }
        }

        /// <summary>The names of the buttons that a set of flags holds.</summary>
        internal static string[] Split(MessageBoxButton buttons)
        {
            return System.Enum.GetValues(typeof(MessageBoxButton)).Cast<MessageBoxButton>()
                .Where(b => (buttons & b) == b).Select(b => b.ToString()).ToArray();
        }
    }
}

namespace Welririx.Core
{
    public class CmdSetControlAttribute : Command
    {
        private readonly string m_id, m_attribute;
        private readonly object m_value;

        public CmdSetControlAttribute(string id, string attribute, object value)
        {
            m_id = id;
            m_attribute = attribute;
            m_value = value;
        }

        internal override Result Apply(VisualApplet applet)
        {
            return applet.SetAttributeOf(m_id, m_attribute, m_value);
        }
    }

    /// <summary>An attribute of an action button (the one of the view, or of its menu).</summary>
    public class CmdSetActionButtonAttribute : CmdSetControlAttribute
    {
        public CmdSetActionButtonAttribute(string id, bool ofButton, string attribute, object value)
            : base(id, attribute, value)
        {
        }
    }

    /// <summary>Shows or hides a command of an action menu.</summary>
    public class CmdSetActionButtonCommandsVisibility : CmdSetControlAttribute
    {
        public CmdSetActionButtonCommandsVisibility(string button, bool ofButton, string command, bool visible)
            : base(command, "Visible", visible)
        {
        }
    }

    /// <summary>Disables a button (of a navigation bar, or on its own).</summary>
    public class CmdSetInternalButtonDisabled : CmdSetControlAttribute
    {
        public CmdSetInternalButtonDisabled(string button, bool disabled)
            : base(button, "Enabled", !disabled)
        {
        }

        public CmdSetInternalButtonDisabled(string bar, string button, bool disabled)
            : base(button, "Enabled", !disabled)
        {
        }
    }

    public class CmdRemoveDropDownSelection : CmdSetControlAttribute
    {
        public CmdRemoveDropDownSelection(string id, string text)
            : base(id, "RemovedItem", text)
        {
        }
    }

    public class CmdSetControlValue : Command
    {
        private readonly string m_id;
        private readonly object m_value;

        public CmdSetControlValue(string id, object value)
        {
            m_id = id;
            m_value = value;
        }

        internal override Result Apply(VisualApplet applet)
        {
            return applet.SetValueOf(m_id, m_value);
        }
    }

    public class CmdSetValidationMsg : Command
    {
        public CmdSetValidationMsg(string controlId, string message)
        {
            ControlId = controlId;
            Message = message;
            FieldLevel = true;
        }

        public CmdSetValidationMsg(string controlId, Result result)
            : this(controlId, result.Description)
        {
        }

        public string ControlId { get; set; }
        public string Message { get; set; }
        public bool FieldLevel { get; set; }

        internal override Result Apply(VisualApplet applet)
        {
            return applet.SetMessageOf(ControlId, Message);
        }
    }

    /// <summary>Shows or hides a tab page (named by its id or its title) of a tab pane.</summary>
    public class CmdShowTab : CmdSetControlAttribute
    {
        public CmdShowTab(string tabPane, string tabPage, bool show)
            : base(tabPane, "ShowTab:" + tabPage, show)
        {
        }
    }

    public class CmdSetCurrentTab : CmdSetControlAttribute
    {
        public CmdSetCurrentTab(string tabPane, string tabPage)
            : base(tabPane, "CurrentTab", tabPage)
        {
        }
    }

    public class CmdSetFocus : CmdSetControlAttribute
    {
        public CmdSetFocus(string id)
            : base(id, "Focus", true)
        {
        }
    }

    /// <summary>A script the page runs when it is shown.</summary>
    public class CmdRenderScript : Command
    {
        private readonly string m_script;

        public CmdRenderScript(string script)
        {
            m_script = script;
        }

        internal override Result Apply(VisualApplet applet)
        {
            return applet.AddScript(m_script);
        }
    }

    /// <summary>Points a map drawer at the layer of a view: the map is not rebuilt, so this does nothing.</summary>
    public class CmdSetMapDrawerID : Command
    {
        public CmdSetMapDrawerID(object mapDrawer, string layer, object user)
        {
        }

        internal override Result Apply(VisualApplet applet)
        {
            return Result.Success;
        }
    }

    /// <summary>Fills a tab page with a view; PreloadChildControls loads it at once.</summary>
    public class CmdFillTab : Command
    {
        private readonly string m_tabPane, m_tabPage, m_url;
        private VisualApplet m_applet;

        public CmdFillTab(string tabPane, string tabPage, string url, bool preload, string contextValues)
        {
            m_tabPane = tabPane;
            m_tabPage = tabPage;
            m_url = url;
        }

        internal override Result Apply(VisualApplet applet)
        {
            m_applet = applet;
            return applet.FillTabOf(m_tabPane, m_tabPage, m_url);
        }

        public Result PreloadChildControls()
        {
            return m_applet == null ? Result.Success : m_applet.Preload(m_tabPage);
        }
    }

    /// <summary>The view a swap loaded (Content: its container, while the view is shown).</summary>
    public class CmdSwapView
    {
        public Control Content { get; internal set; }
    }

    /// <summary>Shows an agency's page extensions (none in the stand-in).</summary>
    public class CmdSwapAgencyView
    {
    }
}
