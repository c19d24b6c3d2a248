// Stand-in for the platform's VisualApplet: the server-side part of a view. Applets live in the
// ASP.NET session (see AppletHost); the life cycle the module overrides is SetDefaultValues when
// a view is opened, InitialLoad when it is first shown (InitialLoad(id) when a view swapped into
// its container id is first shown) and CleanUpStateSettings when it closes. Control values are
// kept by control id so that a view keeps them while another view is shown; controls bound to a
// component path show and take the component's values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
    public class VisualApplet
    {
        private readonly Hashtable m_controlValues = new Hashtable(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> m_messages = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Dictionary<string, object>> m_attributes = new Dictionary<string, Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The component paths the bound controls of the view showed (by control id).</summary>
        private readonly Dictionary<string, string> m_binds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> m_swaps = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> m_loadedSwaps = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Dictionary<string, object>> m_delegateProperties = new Dictionary<string, Dictionary<string, object>>();
        private readonly List<Control> m_views = new List<Control>();
        private HttpContext m_viewRequest;
        private EventDelegate m_callback;
        private readonly Stack<string> m_modalPages = new Stack<string>();
        private Controls.Page m_detachedPage;

        public VisualApplet()
        {
            VContext = new VisualContext { ControlValues = m_controlValues };
            Children = new List<VisualApplet>();
            CompList = new ComponentList();
            Commands = new List<Command>();
        }

        public VisualContext VContext { get; private set; }
        public Context Context { get { return VContext; } }
        public ComponentList CompList { get; private set; }
        internal VisualApplet Parent { get; private set; }
        internal List<VisualApplet> Children { get; private set; }
        /// <summary>The page this applet shows itself in, when it owns a page.</summary>
        internal string ViewPage { get; private set; }
        /// <summary>The page this applet opened last over its own (modal windows lie one over the other).</summary>
        internal string ModalPage { get { return m_modalPages.Count == 0 ? null : m_modalPages.Peek(); } }
        /// <summary>The id of the container that shows this applet, when another applet's view holds it.</summary>
        internal string ContainerId { get; set; }
        /// <summary>The component path the container binds this applet to.</summary>
        internal string Bind { get; set; }
        internal bool NeedsInitialLoad { get; set; }
        /// <summary>Whether the last ValidatePageControls found every control valid.</summary>
        internal bool ControlsValid { get; private set; }
        /// <summary>The commands added to the page since the view was last shown.</summary>
        internal List<Command> Commands { get; private set; }
        protected internal string Title { get; set; }

        internal string ViewUrl { get { return PageUrl; } }

        protected virtual string PageUrl { get; set; }

        /// <summary>The folder of the module's views: ~/Applets/ and the last part of the namespace.</summary>
        protected string PagePath
        {
            get { return "~/Applets/" + GetType().Namespace.Split('.').Last(); }
        }

        protected User CurrentUser { get { return User.Current; } }

        /// <summary>Whether the view's values are stored (nothing to lose when it closes).</summary>
        protected bool IsClean { get; set; }

        /// <summary>The page that shows the view now; its AddCommand applies to this applet's view.</summary>
        protected Controls.Page Page
        {
            get
            {
                Controls.Page page = (HttpContext.Current == null ? null : HttpContext.Current.Handler as Controls.Page)
                    ?? (m_detachedPage ?? (m_detachedPage = new Controls.Page()));
                page.CommandOwner = this;
                return page;
            }
        }

        #region Life cycle
        public virtual Result InitView()
        {
            return PageUrl == null ? Result.Success : SetViewPage(PageUrl);
        }

        /// <summary>The platform sets an applet's default values when it creates it, before its InitView.</summary>
        internal Result Defaults()
        {
            return SetDefaultValues();
        }

        protected virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        protected virtual Result InitialLoad()
        {
            return Result.Success;
        }

        /// <summary>Called when the view swapped into the container of that id is first shown.</summary>
        protected virtual Result InitialLoad(string id)
        {
            return Result.Success;
        }

        protected virtual Result RetrieveStateSettings()
        {
            return Result.Success;
        }

        protected virtual void SaveStateSettings(bool final)
        {
        }

        protected virtual void CleanUpStateSettings()
        {
        }
        #endregion

        #region State values (in the session)
        protected internal object GetStateValue(string name)
        {
            return VContext.Session[VContext.InstanceId + "." + name];
        }

        protected T GetStateValue<T>(string name)
        {
            object value = GetStateValue(name);
            return value == null ? default(T) : (T)PropertyPath.ConvertTo(value, typeof(T));
        }

        protected Result SaveStateValue(string name, object value)
        {
            VContext.Session[VContext.InstanceId + "." + name] = value;
            return Result.Success;
        }

        protected void ClearStateValue(string name)
        {
            VContext.Session.Remove(VContext.InstanceId + "." + name);
        }
        #endregion

        #region Components and strings
        protected object NewComponent(string className)
        {
            return ServerApplication.NewComponent(className, null, CurrentUser);
        }

        protected object NewComponent(string className, object user)
        {
            return ServerApplication.NewComponent(className, null, user);
        }

        protected T NewComponent<T>()
        {
            return ServerApplication.NewComponent<T>();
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

        /// <summary>The module's string of that id, or the id itself when there is none.</summary>
        protected string LoadLocalString(string id)
        {
            string text = id;
            LoadLocalString(ref text, id);
            return text;
        }

        protected string LoadLocalString(string id, object source)
        {
            return LoadLocalString(id);
        }

        /// <summary>Sets a property (path "CompId.Property...") of a component of CompList.</summary>
        protected Result SetComponentProperty(string bind, object value)
        {
            object component = BoundComponent(bind);
            if (component == null)
                return new Result(1, ResultSeverity.Error, "No component " + bind + ".");
            PropertyPath.Set(component, bind.Substring(bind.IndexOf('.') + 1), value);
            return Result.Success;
        }

        internal object BoundComponent(string bind)
        {
            return bind == null ? null : CompList.GetByID(bind.Split('.')[0]);
        }
        #endregion

        #region Views
        /// <summary>Shows this applet's page next; the browser is sent there when the request ends.</summary>
        protected Result SetViewPage(string url)
        {
            ViewPage = url;
            m_modalPages.Clear();
            NeedsInitialLoad = true;
            AppletHost.Show(this);
            return Result.Success;
        }

        /// <summary>Shows this applet's page next; a page shown anew is first loaded whatever the flag says.</summary>
        protected Result SetViewPage(string url, bool initialLoad)
        {
            return SetViewPage(url);
        }

        /// <summary>A window: over this applet's own page when it shows one (closing the window returns
        /// there), else as its page.</summary>
        protected Result OpenWindow(string url, int width, int height)
        {
            return ViewPage == null || url == CurrentPage ? SetViewPage(url) : OpenModalWindow(url, width, height, Title);
        }

        protected Result OpenWindow(string url, int width, int height, string title)
        {
            Title = title;
            return OpenWindow(url, width, height);
        }

        /// <summary>A modal window: over this applet's own page (and its modal windows) when it has one, else as its page.</summary>
        protected Result OpenModalWindow(string url, int width, int height, string title)
        {
            Title = title;
            if (ViewPage == null)
                return SetViewPage(url);
            m_modalPages.Push(url);
            NeedsInitialLoad = true;
            AppletHost.Show(this);
            return Result.Success;
        }

        internal string CurrentPage { get { return ModalPage ?? ViewPage; } }

        /// <summary>Loads the view (user control) into the container of this applet's view (at once when
        /// the view is shown in this request, so that its controls can be found); its grids start empty.</summary>
        protected Result SwapView(string containerId, string url)
        {
            string id = PlainId(containerId);
            UserControlContainer shown = FindContainer(id);
            foreach (Grid grid in shown == null ? Enumerable.Empty<Grid>() : Descendants(shown).OfType<Grid>())
            {
                m_controlValues.Remove(grid.ID);
                grid.Value = null;
            }
            m_swaps[id] = url;
            m_loadedSwaps.Remove(id);
            foreach (VisualApplet child in Children.Where(c => c.ContainerId == id).ToList())
                child.Remove();
            return Preload(id);
        }

        protected Result SwapView(string containerId, string url, out CmdSwapView view)
        {
            Result result = SwapView(containerId, url);
            view = new CmdSwapView { Content = Preload(containerId).IsSuccess ? FindControl(containerId) : null };
            return result;
        }

        /// <summary>Loads what the container of the view is to show now, so that its controls can be found in this request.</summary>
        internal Result Preload(string containerId)
        {
            UserControlContainer container = FindContainer(containerId);
            if (container != null)
                container.Fill();
            return Result.Success;
        }

        /// <summary>Fills a tab page of a tab pane with a view, and makes it the current tab.</summary>
        protected Result FillTab(string tabPaneId, string tabPageId, string url)
        {
            Result result = SwapView(tabPageId, url);
            SetCurrentTab(tabPaneId, tabPageId);
            return result;
        }

        protected Result FillTab(string tabPaneId, string tabPageId, string url, bool preload)
        {
            return FillTab(tabPaneId, tabPageId, url);
        }

        protected Result SetCurrentTab(string tabPaneId, string tabPageId)
        {
            return SetControlAttribute(tabPaneId, "CurrentTab", PlainId(tabPageId));
        }

        internal void SetTab(string tabPaneId, string tabPageId)
        {
            SetControlAttribute(tabPaneId, "CurrentTab", PlainId(tabPageId));
        }

        internal Result FillTabOf(string tabPaneId, string tabPageId, string url)
        {
            return FillTab(tabPaneId, tabPageId, url);
        }

        internal Result SetAttributeOf(string id, string attribute, object value)
        {
            return SetControlAttribute(id, attribute, value);
        }

        internal Result SetValueOf(string id, object value)
        {
            return SetControlValue(id, value);
        }

        internal Result SetMessageOf(string id, string message)
        {
            return SetValidationMessage(id, message);
        }

        internal Result AddScript(string script)
        {
            Scripts.Add(script);
            return Result.Success;
        }

        /// <summary>Scripts the page runs when it is next shown.</summary>
        internal List<string> Scripts { get { return m_scripts; } }

        private readonly List<string> m_scripts = new List<string>();

        internal string SwappedView(string containerId)
        {
            string url;
            return m_swaps.TryGetValue(PlainId(containerId), out url) ? url : null;
        }

        /// <summary>Closes the view shown now: this applet's own modal window when one is open (back to its
        /// page), else this applet: the page of the nearest applet above that owns one is shown again, and
        /// the callback gets the values.</summary>
        protected Result CloseView(params object[] values)
        {
            if (ModalPage != null && ViewPage != null)
            {
                m_modalPages.Pop();
                AppletHost.Show(this);
                return Result.Success;
            }
            VisualApplet owner = Parent;
            while (owner != null && owner.CurrentPage == null)
                owner = owner.Parent;
            Remove();
            if (owner != null)
                AppletHost.Show(owner);
            else
                AppletHost.GoHome();
            return m_callback == null ? Result.Success : m_callback(values ?? new object[0]);
        }

        /// <summary>Closes the modal window: this applet's own top one (back to the page below), or this applet
        /// when it was opened as a modal window. When the first value names a method of the applet below,
        /// that method gets the other values; else the callback gets them all. A method that neither the
        /// applet below nor a callback takes is this applet's own: its window closes and it stays for it.</summary>
        protected Result CloseModalView(params object[] values)
        {
            values = values ?? new object[0];
            if (ModalPage != null && ViewPage != null)
            {
                m_modalPages.Pop();
                AppletHost.Show(this);
                return CallNamed(this, values) ?? Result.Success;
            }
            VisualApplet parent = Parent;
            EventDelegate callback = m_callback;
            if (callback == null && (parent == null || Named(parent, values) == null) && Named(this, values) != null)
            {
                ViewPage = null;
                VisualApplet owner = Parent;
                while (owner != null && owner.CurrentPage == null)
                    owner = owner.Parent;
                if (owner != null)
                    AppletHost.Show(owner);
                else
                    AppletHost.GoHome();
                return CallNamed(this, values);
            }
            m_callback = null;
            Result result = CloseView();
            return (parent == null ? null : CallNamed(parent, values)) ?? (callback == null ? Result.Success : callback(values));
        }

        private static MethodInfo Named(VisualApplet target, object[] values)
        {
            string name = values.Length > 0 ? values[0] as string : null;
            return name == null ? null : target.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object[]) }, null)
                ?? target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).FirstOrDefault(m => m.Name == name);
        }

        private static Result CallNamed(VisualApplet target, object[] values)
        {
            MethodInfo method = Named(target, values);
            if (method == null)
                return null;
            return AppletHost.Invoke(target, method, values.Skip(1).ToArray()) ?? Result.Success;
        }

        /// <summary>The close box of a window: a modal window closes back to the applet's page (nothing
        /// called); the applet's own window closes the applet.</summary>
        public Result OnCloseWindow()
        {
            return CloseView();
        }

        /// <summary>Closes the window this applet's page is in (the stand-in: back to the applet below).</summary>
        protected Result CloseWindow()
        {
            return CloseView();
        }

        protected Result ReturnToHomePage()
        {
            foreach (VisualApplet applet in new[] { this }.Concat(Ancestors()).ToList())
                if (applet.Parent == null)
                    applet.Remove();
            AppletHost.GoHome();
            return Result.Success;
        }

        private IEnumerable<VisualApplet> Ancestors()
        {
            for (VisualApplet parent = Parent; parent != null; parent = parent.Parent)
                yield return parent;
        }

        protected Result OpenMessageBox(string text)
        {
            AppletHost.AddMessage(text);
            return Result.Success;
        }

        protected Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type)
        {
            AppletHost.AddMessage(text);
            return Result.Success;
        }

        /// <summary>A message with buttons: the callback gets the name of the button clicked.</summary>
        protected Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type, EventDelegate callback, params CmdShowMessageBox.MessageBoxButton[] buttons)
        {
            if (buttons == null || buttons.Length == 0)
                buttons = CmdShowMessageBox.ButtonsOf(type);
            AppletHost.AskQuestion(this, text, callback, buttons.SelectMany(CmdShowMessageBox.Split).Distinct().ToArray());
            return Result.Success;
        }

        protected Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type, EventDelegate callback, CmdShowMessageBox.MessageBoxButton buttons)
        {
            return OpenMessageBox(text, type, callback, new[] { buttons });
        }

        protected Result OpenErrorBox(Exception exception)
        {
            AppletHost.AddMessage("Error: " + exception.Message);
            return new Result(1, ResultSeverity.Error, exception.Message);
        }

        protected Result OpenErrorBox(Result result)
        {
            AppletHost.AddMessage("Error: " + result.Description);
            return Result.Success;
        }

        protected Result OpenErrorBox(string text)
        {
            AppletHost.AddMessage("Error: " + text);
            return Result.Success;
        }
        #endregion

        #region Child applets
        /// <summary>Opens the named applet through its InitView with the arguments; when it closes, the callback gets its values.</summary>
        protected Result CallChildApplet(string className, EventDelegate callback, params object[] args)
        {
            VisualApplet child = AppletHost.Create(className);
            if (child == null)
                return new Result(1, ResultSeverity.Error, "No applet " + className + ".");
            AddChild(child);
            child.m_callback = callback;
            Result result = AppletHost.InitView(child, args ?? new object[] { null });
            if (!result.IsSuccess)
                child.Remove();
            return result;
        }

        /// <summary>A lookup of the stored components of a class, listing the values at the path; the callback gets the lookup's grid state.</summary>
        protected Result SystemPopupSearch(string className, string bind, EventDelegate callback)
        {
            return CallChildApplet(typeof(Welririx.Search.SystemSearchApplet).FullName, callback, className, bind);
        }

        /// <summary>After a lookup closed: the value chosen is in the grid state the callback got.</summary>
        protected Result SystemPopupClosed(params object[] values)
        {
            return Result.Success;
        }

        /// <summary>Calls a public method of an applet this one holds.</summary>
        protected Result CallChildApplet(VisualDelegate child, string method, params object[] args)
        {
            return child == null ? new Result(1, ResultSeverity.Error, "No applet.") : CallEventProc(child.Applet.VContext, method, null, args ?? new object[0]);
        }

        /// <summary>Opens the named applet in the container of this applet's view, bound to a component of CompList.</summary>
        protected Result AddChildAppletEx(object parent, string className, string containerId, string bind, params object[] args)
        {
            string id = PlainId(containerId);
            foreach (VisualApplet old in Children.Where(c => c.ContainerId == id).ToList())
                old.Remove();
            m_swaps.Remove(id);
            VisualApplet child = AppletHost.Create(className);
            if (child == null)
                return new Result(1, ResultSeverity.Error, "No applet " + className + ".");
            AddChild(child);
            child.ContainerId = id;
            child.Bind = bind;
            return child.OpenInContainer(BoundComponent(bind), args);
        }

        internal Result OpenZoom(string className, string callbackMethod, object key)
        {
            return CallChildApplet(className, callbackMethod == null ? null : new EventDelegate(values => CallEventProc(VContext, callbackMethod, null, values)), key);
        }

        internal VisualApplet OpenChild(string className, string containerId, string bind)
        {
            Result result = AddChildAppletEx(null, className, containerId, bind);
            if (!result.IsSuccess)
                AppletHost.AddMessage(result.Description);
            return Children.FirstOrDefault(c => c.ContainerId == PlainId(containerId));
        }

        /// <summary>The value at the path this applet is bound to (in the component list of the applet that holds it).</summary>
        protected object BoundValue
        {
            get
            {
                object component = Parent == null ? null : Parent.BoundComponent(Bind);
                return component == null || !Bind.Contains(".") ? component : PropertyPath.Eval(component, Bind.Substring(Bind.IndexOf('.') + 1));
            }
        }

        /// <summary>Writes a key into the path this applet is bound to; the component that holds the key
        /// (a contact, an address ...) is then the stored one of that key.</summary>
        internal void SetBoundKey(int key)
        {
            object component = Parent == null ? null : Parent.BoundComponent(Bind);
            if (component == null || !Bind.Contains("."))
                return;
            string path = Bind.Substring(Bind.IndexOf('.') + 1);
            Component holder = path.Contains(".") ? PropertyPath.Eval(component, path.Substring(0, path.LastIndexOf('.'))) as Component : null;
            if (holder != null && key <= 1)
                holder.Clear();
            PropertyPath.Set(component, path, key);
            if (holder != null && key > 1)
                holder.LoadByKey();
        }

        /// <summary>Opens this applet in a container: its values first, InitialLoad when it is first shown.</summary>
        internal virtual Result OpenInContainer(object component, object[] args)
        {
            NeedsInitialLoad = true;
            return Result.Success;
        }

        internal void AddChild(VisualApplet child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        /// <summary>The applets this one holds in its view.</summary>
        protected ArrayList ChildDelegates
        {
            get { return new ArrayList(Children.Select(c => new VisualDelegate(c)).ToList()); }
        }

        protected VisualDelegate ParentDelegate
        {
            get { return Parent == null ? null : new VisualDelegate(Parent); }
        }

        protected VisualDelegate FindChild(string monikerOrId)
        {
            VisualApplet child = Children.FirstOrDefault(c => c.GetType().FullName == monikerOrId || c.VContext.InstanceId == monikerOrId);
            return child == null ? null : new VisualDelegate(child);
        }

        protected VisualDelegate FindChildContaining(string part)
        {
            VisualApplet child = Children.FirstOrDefault(c => c.GetType().FullName.Contains(part));
            return child == null ? null : new VisualDelegate(child);
        }

        protected Result RemoveChild(string appletId)
        {
            VisualApplet child = Children.FirstOrDefault(c => c.VContext.InstanceId == appletId || c.GetType().FullName == appletId);
            if (child != null)
                child.Remove();
            return Result.Success;
        }

        /// <summary>A property of another applet (a public one of its class, else one set with SetDelegateProperty).</summary>
        protected object GetDelegateProperty(VisualDelegate applet, string name)
        {
            VisualApplet target = applet == null ? null : applet.Applet;
            if (target == null)
                return null;
            PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (property != null)
                return property.GetValue(target);
            Dictionary<string, object> values;
            object value;
            return target.m_delegateProperties.TryGetValue(target.VContext.InstanceId, out values) && values.TryGetValue(name, out value) ? value : null;
        }

        protected Result SetDelegateProperty(VisualDelegate applet, string name, object value)
        {
            VisualApplet target = applet == null ? null : applet.Applet;
            if (target == null)
                return new Result(1, ResultSeverity.Error, "No applet.");
            PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (property != null && property.CanWrite)
                property.SetValue(target, PropertyPath.ConvertTo(value, property.PropertyType));
            else
            {
                if (!target.m_delegateProperties.ContainsKey(target.VContext.InstanceId))
                    target.m_delegateProperties[target.VContext.InstanceId] = new Dictionary<string, object>();
                target.m_delegateProperties[target.VContext.InstanceId][name] = value;
            }
            return Result.Success;
        }

        /// <summary>Calls a public method of the applet that holds this one.</summary>
        protected Result CallParentDelegate(string method, params object[] args)
        {
            return Parent == null ? Result.Success : CallEventProc(Parent.VContext, method, null, args ?? new object[0]);
        }

        /// <summary>Checks the applets this one holds in its view (each one's OnValidate, and its controls).</summary>
        protected virtual Result ValidateChildApplets()
        {
            Result result = Result.Success;
            foreach (VisualApplet child in Children.Where(c => c.ContainerId != null).ToList())
            {
                ContainedVisualApplet contained = child as ContainedVisualApplet;
                result += contained != null ? contained.OnValidate() : Result.Success;
                if (!child.ValidatePageControls())
                    result += new Result(1, ResultSeverity.Error, "");
            }
            return result;
        }

        /// <summary>The conditions of a search that this applet's fields give (the stand-in's address
        /// and property applets add theirs).</summary>
        public virtual Result GetSearchParams(IDictionaryEnumerator values, string product, string path, object tables, DBOperativeCollection where, object builder, bool isPrimary)
        {
            return Result.Success;
        }

        public Result GetSearchParams(string product, string path, object tables, DBOperativeCollection where, object builder, bool isPrimary)
        {
            return GetSearchParams(VContext.ControlValues.GetEnumerator(), product, path, tables, where, builder, isPrimary);
        }

        /// <summary>Calls a public method of the applet of the context.</summary>
        public static Result CallEventProc(VisualContext context, string method, object source, params object[] args)
        {
            VisualApplet applet = AppletHost.Find(context.InstanceId);
            MethodInfo info = applet == null ? null : applet.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).FirstOrDefault(m => m.Name == method);
            if (info == null)
                return new Result(1, ResultSeverity.Error, "No method " + method + ".");
            return AppletHost.Invoke(applet, info, args ?? new object[0]) ?? Result.Success;
        }

        public static Result GetAppletInstance(out VisualApplet applet, VisualContext context)
        {
            applet = AppletHost.Find(context.InstanceId);
            return applet == null ? new Result(1, ResultSeverity.Error, "No applet " + context.InstanceId + ".") : Result.Success;
        }

        public static Control FindControlChild(Control parent, string id)
        {
            if (parent == null)
                return null;
            string plain = PlainId(id);
            foreach (Control child in parent.Controls)
            {
                if (child.ID == plain)
                    return child;
                Control found = FindControlChild(child, id);
                if (found != null)
                    return found;
            }
            return null;
        }
        #endregion

        #region Controls of the view
        /// <summary>The control's id as the page names it (its ClientID), or the id as given when the view
        /// does not hold it now (controls are found by the last part of their ids).</summary>
        protected string GetDecoratedName(string id)
        {
            Control control = FindControl(id);
            return control == null ? id : control.ClientID;
        }

        protected Control FindControl(string name)
        {
            if (name == null)
                return null;
            string plain = PlainId(name);
            return ViewControls().FirstOrDefault(c => c.ID == plain);
        }

        protected T FindControl<T>(string name) where T : class
        {
            return FindControl(name) as T;
        }

        internal UserControlContainer FindContainer(string id)
        {
            return FindControl(id) as UserControlContainer;
        }

        /// <summary>The value of a control: the value of the control while the view is shown, else the kept value.</summary>
        protected object GetControlValue(string name)
        {
            if (name == null)
                return null;
            IValueControl control = FindControl(name) as IValueControl;
            return control != null ? control.Value : m_controlValues[PlainId(name)];
        }

        protected T GetControlValue<T>(string name)
        {
            object value = GetControlValue(name);
            return value is T ? (T)value : (T)PropertyPath.ConvertTo(value, typeof(T));
        }

        /// <summary>The value of the control whose id contains the name.</summary>
        protected object GetControlValueContaining(string name)
        {
            return GetControlValue(ContainingId(name));
        }

        protected object GetControlValContaining(string name)
        {
            return GetControlValueContaining(name);
        }

        protected T GetControlValContaining<T>(string name)
        {
            return GetControlValue<T>(ContainingId(name));
        }

        /// <summary>Sets a control's value (into the component it is bound to, also while another page is shown).</summary>
        protected internal Result SetControlValue(string name, object value)
        {
            if (name == null)
                return Result.Success;
            string plain = PlainId(name);
            m_controlValues[plain] = value;
            Control found = FindControl(name);
            IValueControl control = found as IValueControl;
            if (control != null)
                control.Value = value;
            IBound bound = found as IBound;
            string bind = bound == null ? null : bound.Bind;
            if (found == null)
                m_binds.TryGetValue(plain, out bind);
            if (bind != null && BoundComponent(bind) != null && !(value is GridState))
                SetComponentProperty(bind, value);
            return Result.Success;
        }

        protected Result SetControlValueContaining(string name, object value)
        {
            return SetControlValue(ContainingId(name), value);
        }

        private string ContainingId(string name)
        {
            string plain = PlainId(name);
            List<Control> controls = ViewControls().Where(c => c.ID != null && c.ID.Contains(plain) && c is IValueControl).ToList();
            Control control = controls.FirstOrDefault(c => c.ID == plain) ?? controls.FirstOrDefault();
            if (control != null)
                return control.ID;
            return m_controlValues.ContainsKey(plain) ? plain : m_controlValues.Keys.Cast<string>().FirstOrDefault(k => k.Contains(plain)) ?? plain;
        }

        /// <summary>Sets a property of a control (kept, and applied whenever the view is shown).</summary>
        protected Result SetControlAttribute(string name, string attribute, object value)
        {
            if (name == null)
                return Result.Success;
            string plain = PlainId(name);
            if (!m_attributes.ContainsKey(plain))
                m_attributes[plain] = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            m_attributes[plain][attribute] = value;
            Control control = FindControl(name);
            if (control != null)
                ApplyAttribute(control, attribute, value);
            return Result.Success;
        }

        protected Result SetControlAttribute(string name, string attribute, string clientAttribute, object value)
        {
            return SetControlAttribute(name, attribute, value);
        }

        protected Result ShowControl(string name, bool visible)
        {
            return SetControlAttribute(name.EndsWith("_Outer") ? name.Substring(0, name.Length - 6) : name, "Visible", visible);
        }

        protected Result EnableControl(string name, bool enabled)
        {
            return SetControlAttribute(name, "Enabled", enabled);
        }

        /// <summary>Shows a message beside the control (until the next post-back).</summary>
        protected Result SetValidationMessage(string name, string message)
        {
            if (name == null)
                return Result.Success;
            m_messages[PlainId(name)] = message;
            ControlsValid = false;
            IValidated control = FindControl(name) as IValidated;
            if (control != null)
                control.ValidationMessage = message;
            return Result.Success;
        }

        /// <summary>The attributes kept for a control of the view.</summary>
        internal List<KeyValuePair<string, object>> AttributesOf(string id)
        {
            Dictionary<string, object> attributes;
            return m_attributes.TryGetValue(PlainId(id), out attributes) ? attributes.ToList() : new List<KeyValuePair<string, object>>();
        }

        internal string ValidationMessageOf(string id)
        {
            string message;
            return m_messages.TryGetValue(id, out message) ? message : null;
        }

        /// <summary>Checks the view's controls (required, of their data type) and marks the ones that fail.</summary>
        protected bool ValidatePageControls()
        {
            ControlsValid = true;
            foreach (IValidated control in ViewControls().OfType<IValidated>())
            {
                Control asControl = (Control)control;
                if (!asControl.Visible)
                    continue;
                string message = control.Validate();
                if (message != null)
                {
                    m_messages[asControl.ID] = message;
                    control.ValidationMessage = message;
                    ControlsValid = false;
                }
            }
            return ControlsValid;
        }

        internal static string PlainId(string name)
        {
            if (name == null)
                return null;
            if (name.EndsWith("_Outer"))
                name = name.Substring(0, name.Length - 6);
            return name.Substring(Math.Max(name.LastIndexOf('_'), name.LastIndexOf('$')) + 1);
        }

        /// <summary>The controls of this applet's view in the current request, without those of contained applets.</summary>
        protected internal IEnumerable<Control> ViewControls()
        {
            if (m_viewRequest != HttpContext.Current)
                return Enumerable.Empty<Control>();
            return m_views.SelectMany(Descendants).ToList();
        }

        private IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                UserControlContainer container = child as UserControlContainer;
                if (container == null || container.Applet == null || container.Applet == this)
                    foreach (Control grandChild in Descendants(child))
                        yield return grandChild;
            }
        }

        /// <summary>Called by the page or container that shows (a part of) this applet's view in the current request.</summary>
        internal void AttachView(Control view)
        {
            if (m_viewRequest != HttpContext.Current)
            {
                m_views.Clear();
                m_viewRequest = HttpContext.Current;
            }
            if (!m_views.Contains(view))
                m_views.Add(view);
        }

        /// <summary>Keeps a control's value (as its view shows it now).</summary>
        internal void KeepValue(string id, object value)
        {
            m_controlValues[PlainId(id)] = value;
        }

        /// <summary>A view part the page shows no more.</summary>
        internal void DetachView(Control view)
        {
            m_views.Remove(view);
        }

        /// <summary>Keeps the values the browser posted (into the bound components too, but for labels, which
        /// only show), the controls having first taken the attributes kept for them (their events see them).</summary>
        internal void CaptureValues(Control root)
        {
            m_messages.Clear();
            List<Control> controls = new[] { root }.Concat(Descendants(root)).Where(c => c.ID != null).ToList();
            foreach (Control control in controls)
            {
                Dictionary<string, object> attributes;
                if (m_attributes.TryGetValue(control.ID, out attributes))
                    foreach (KeyValuePair<string, object> attribute in attributes)
                        ApplyAttribute(control, attribute.Key, attribute.Value);
            }
            foreach (Control control in controls.Where(c => c is IValueControl))
            {
                object value = ((IValueControl)control).Value;
                m_controlValues[control.ID] = value;
                IBound bound = control as IBound;
                if (bound != null && bound.Bind != null && !(value is GridState) && !(control is Label) && BoundComponent(bound.Bind) != null && (!(control is System.Web.UI.WebControls.WebControl) || ((System.Web.UI.WebControls.WebControl)control).Enabled))
                    SetComponentProperty(bound.Bind, value);
            }
        }

        /// <summary>Before a view part renders: the first load, then kept and bound values, attributes and messages into its controls.</summary>
        internal void ShowView(Control root, string containerId)
        {
            if (NeedsInitialLoad)
            {
                NeedsInitialLoad = false;
                Report(InitialLoad());
            }
            if (containerId != null && !m_loadedSwaps.Contains(containerId) && m_swaps.ContainsKey(containerId))
            {
                m_loadedSwaps.Add(containerId);
                Report(InitialLoad(containerId));
            }
            foreach (Control control in new[] { root }.Concat(Descendants(root)).Where(c => c.ID != null).ToList())
                ShowControlState(control);
        }

        private void ShowControlState(Control control)
        {
            IBound bound = control as IBound;
            if (bound != null && bound.Bind != null)
                m_binds[control.ID] = bound.Bind;
            object component = bound == null ? null : BoundComponent(bound.Bind);
            IValueControl valueControl = control as IValueControl;
            if (component != null && valueControl != null)
            {
                object value = bound.Bind.Contains(".") ? PropertyPath.EvalWhole(component, bound.Bind.Substring(bound.Bind.IndexOf('.') + 1)) : component;
                Grid grid = control as Grid;
                if (grid != null)
                    value = grid.StateOf(value, m_controlValues[control.ID] as GridState);
                m_controlValues[control.ID] = value;
                valueControl.Value = value;
            }
            else if (valueControl != null && m_controlValues.ContainsKey(control.ID) && !ShowsPostedValue(control, valueControl))
                valueControl.Value = m_controlValues[control.ID];
            else if (control is Grid && valueControl != null)
                m_controlValues[control.ID] = valueControl.Value;
            Dictionary<string, object> attributes;
            if (m_attributes.TryGetValue(control.ID, out attributes))
                foreach (KeyValuePair<string, object> attribute in attributes)
                    ApplyAttribute(control, attribute.Key, attribute.Value);
            IValidated validated = control as IValidated;
            if (validated != null)
                validated.ValidationMessage = ValidationMessageOf(control.ID);
        }

        /// <summary>Whether an edit box shows, as the browser posted it, the value kept (a blank number box is 0, and stays blank).</summary>
        private bool ShowsPostedValue(Control control, IValueControl valueControl)
        {
            return control is EditBox && control.Page.Request.Form[control.UniqueID] != null && Equals(valueControl.Value, m_controlValues[control.ID]);
        }

        private static void ApplyAttribute(Control control, string attribute, object value)
        {
            IAttributeTarget target = control as IAttributeTarget;
            if (target != null && target.SetAttribute(attribute, value))
                return;
            if (attribute.Equals("Focus", StringComparison.OrdinalIgnoreCase))
            {
                control.Focus();
                return;
            }
            PropertyInfo property = control.GetType().GetProperty(attribute, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property != null && property.CanWrite)
                property.SetValue(control, PropertyPath.ConvertTo(value, property.PropertyType));
            else
            {
                System.Web.UI.WebControls.WebControl web = control as System.Web.UI.WebControls.WebControl;
                if (web != null)
                    web.Attributes[attribute] = DataStore.Text(value);
            }
        }

        private static void Report(Result result)
        {
            if (result != null && !result.IsSuccess && result.Description.Length > 0)
                AppletHost.AddMessage(result.Description);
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
