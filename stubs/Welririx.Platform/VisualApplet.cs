// Stand-in for the platform's VisualApplet: the server-side part of a view. Applets live in the
// ASP.NET session (see AppletHost); the life cycle the module overrides is SetDefaultValues when
// a view is opened, InitialLoad when it is first shown and CleanUpStateSettings when it closes.
// Control values are kept by control id so that a view keeps them while another view is shown.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
    public class VisualApplet
    {
        private readonly Dictionary<string, object> m_controlValues = new Dictionary<string, object>();
        private Control m_view;
        private HttpContext m_viewRequest;
        private string m_prefix = "";
        private EventDelegate m_callback;

        public VisualApplet()
        {
            VContext = new VisualContext();
            Children = new List<VisualApplet>();
        }

        public VisualContext VContext { get; private set; }
        internal VisualApplet Parent { get; private set; }
        internal List<VisualApplet> Children { get; private set; }
        /// <summary>The page this applet shows itself in, when it owns a page.</summary>
        internal string ViewPage { get; private set; }
        /// <summary>The id of the container that shows this applet, when another applet's view holds it.</summary>
        internal string ContainerId { get; set; }
        internal bool NeedsInitialLoad { get; set; }
        /// <summary>Whether the last ValidatePageControls found every control valid.</summary>
        internal bool ControlsValid { get; private set; }

        internal string ViewUrl { get { return PageUrl; } }

        protected virtual string PageUrl { get; set; }

        /// <summary>The folder of the module's views: ~/Applets/ and the last part of the namespace.</summary>
        protected string PagePath
        {
            get { return "~/Applets/" + GetType().Namespace.Split('.').Last(); }
        }

        protected User CurrentUser { get { return User.Current; } }

        protected virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        protected virtual Result InitialLoad()
        {
            return Result.Success;
        }

        protected virtual void CleanUpStateSettings()
        {
        }

        #region State values (in the session)
        protected object GetStateValue(string name)
        {
            return VContext.Session[VContext.InstanceId + "." + name];
        }

        protected void SaveStateValue(string name, object value)
        {
            VContext.Session[VContext.InstanceId + "." + name] = value;
        }

        protected void ClearStateValue(string name)
        {
            VContext.Session.Remove(VContext.InstanceId + "." + name);
        }
        #endregion

        protected object NewComponent(string className)
        {
            return ServerApplication.NewComponent(className, null, CurrentUser);
        }

        /// <summary>Reads a string of the module from the LocalString rows of App_Data.</summary>
        protected Result LoadLocalString(ref string text, string id)
        {
            Dictionary<string, object> row = DataStore.Select("LocalString", r => DataStore.Same(r, "Id", id)).FirstOrDefault();
            if (row == null)
                return Result.NoDataFound;
            text = DataStore.Text(row["Text"]);
            return Result.Success;
        }

        /// <summary>Shows this applet's page next; the browser is sent there when the request ends.</summary>
        protected Result SetViewPage(string url)
        {
            ViewPage = url;
            NeedsInitialLoad = true;
            AppletHost.Show(this);
            return Result.Success;
        }

        /// <summary>Opens the named applet through its InitView with the arguments; when it closes, the callback gets its values.</summary>
        protected Result CallChildApplet(string className, EventDelegate callback, params object[] args)
        {
            VisualApplet child = AppletHost.Create(className);
            if (child == null)
                return new Result(1, ResultSeverity.Error, "No applet " + className + ".");
            AddChild(child);
            child.m_callback = callback;
            Result result = AppletHost.InitView(child, args);
            if (!result.IsSuccess)
                child.Remove();
            return result;
        }

        /// <summary>Closes this applet: the page of the nearest applet above that owns one is shown again, and the callback gets the values.</summary>
        protected Result CloseView(params object[] values)
        {
            VisualApplet owner = Parent;
            while (owner != null && owner.ViewPage == null)
                owner = owner.Parent;
            Remove();
            if (owner != null)
                AppletHost.Show(owner);
            return m_callback == null ? Result.Success : m_callback(values);
        }

        protected Result OpenMessageBox(string text)
        {
            AppletHost.AddMessage(text);
            return Result.Success;
        }

        #region Controls of the view
        /// <summary>The control's id as this applet's view names it, or null when the view has no such control.</summary>
        protected string GetDecoratedName(string id)
        {
            return FindControl(id) == null ? null : DecoratedName(id);
        }

        internal string DecoratedName(string id)
        {
            return m_prefix + id;
        }

        protected Control FindControl(string name)
        {
            return ViewControls().FirstOrDefault(c => c.ID == PlainId(name));
        }

        internal UserControlContainer FindContainer(string id)
        {
            return FindControl(id) as UserControlContainer;
        }

        /// <summary>The value of a control: the typed value of the control while the view is shown, else the kept value.</summary>
        protected object GetControlValue(string name)
        {
            if (name == null)
                return null;
            IValueControl control = FindControl(name) as IValueControl;
            object value;
            if (control != null)
                return control.Value;
            return m_controlValues.TryGetValue(PlainId(name), out value) ? value : null;
        }

        protected Result SetControlValue(string name, object value)
        {
            m_controlValues[PlainId(name)] = value;
            IValueControl control = FindControl(name) as IValueControl;
            if (control != null)
                control.Value = value;
            return Result.Success;
        }

        /// <summary>Checks the edit boxes of the view (required, of their data type) and marks the ones that fail.</summary>
        protected bool ValidatePageControls()
        {
            ControlsValid = true;
            foreach (EditBox box in ViewControls().OfType<EditBox>())
            {
                box.ValidationMessage = box.Validate();
                ControlsValid &= box.ValidationMessage == null;
            }
            return ControlsValid;
        }

        private static string PlainId(string name)
        {
            return name.Substring(name.LastIndexOf('_') + 1);
        }

        /// <summary>The controls of this applet's view in the current request, without those of contained applets.</summary>
        private IEnumerable<Control> ViewControls()
        {
            if (m_view == null || m_viewRequest != HttpContext.Current)
                return Enumerable.Empty<Control>();
            return Descendants(m_view);
        }

        private static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                if (!(child is UserControlContainer))
                    foreach (Control grandChild in Descendants(child))
                        yield return grandChild;
            }
        }

        /// <summary>Called by the page or container that shows this applet's view in the current request.</summary>
        internal void AttachView(Control view, string prefix)
        {
            m_view = view;
            m_viewRequest = HttpContext.Current;
            m_prefix = prefix;
        }

        /// <summary>Keeps the values the browser posted.</summary>
        internal void CaptureValues()
        {
            foreach (Control control in ViewControls().Where(c => c is IValueControl))
                m_controlValues[control.ID] = ((IValueControl)control).Value;
        }

        /// <summary>Before the view renders: the first load, then the kept values into the controls.</summary>
        internal void ShowView()
        {
            if (NeedsInitialLoad)
            {
                NeedsInitialLoad = false;
                Result result = InitialLoad();
                if (!result.IsSuccess)
                    AppletHost.AddMessage(result.Description);
            }
            foreach (KeyValuePair<string, object> value in m_controlValues)
            {
                IValueControl control = FindControl(value.Key) as IValueControl;
                if (control != null)
                    control.Value = value.Value;
            }
        }

        internal void AddChild(VisualApplet child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        /// <summary>Closes this applet and the ones it holds, and forgets their state.</summary>
        internal void Remove()
        {
            foreach (VisualApplet child in Children.ToList())
                child.Remove();
            CleanUpStateSettings();
            foreach (string key in VContext.Session.Keys.Cast<string>().Where(k => k.StartsWith(VContext.InstanceId + ".")).ToList())
                VContext.Session.Remove(key);
            if (Parent != null)
                Parent.Children.Remove(this);
            AppletHost.Unregister(this);
        }
        #endregion
    }
}
