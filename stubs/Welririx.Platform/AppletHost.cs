// Stand-in for the platform's applet host: keeps the applets of a browser session in the ASP.NET
// session, knows which one owns the page shown now, starts applets by class name, hands the
// events of controls to the method of the applet that the markup names, and keeps the messages
// and the open question (a message box with buttons) that the next page shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
    public static class AppletHost
    {
        private static Dictionary<string, VisualApplet> Applets
        {
            get
            {
                var applets = HttpContext.Current.Session["wx.applets"] as Dictionary<string, VisualApplet>;
                if (applets == null)
                    HttpContext.Current.Session["wx.applets"] = applets = new Dictionary<string, VisualApplet>();
                return applets;
            }
        }

        /// <summary>The applet that owns the page shown now.</summary>
        public static VisualApplet Current
        {
            get { return Find(HttpContext.Current.Session["wx.view"] as string); }
        }

        internal static VisualApplet Find(string instanceId)
        {
            VisualApplet applet;
            return instanceId != null && Applets.TryGetValue(instanceId, out applet) ? applet : null;
        }

        /// <summary>A new applet of the named class, kept in the session.</summary>
        public static VisualApplet Create(string className)
        {
            Type type = ServerApplication.FindType(className);
            if ((type == null || !typeof(VisualApplet).IsAssignableFrom(type)) && OtherProductApplet.Names.Contains(className))
                type = typeof(OtherProductApplet);
            if (type == null || !typeof(VisualApplet).IsAssignableFrom(type))
                return null;
            VisualApplet applet = (VisualApplet)Activator.CreateInstance(type);
            int count = (int)(HttpContext.Current.Session["wx.count"] ?? 0) + 1;
            HttpContext.Current.Session["wx.count"] = count;
            applet.VContext.InstanceId = "A" + count;
            Applets[applet.VContext.InstanceId] = applet;
            if (applet is OtherProductApplet)
                ((OtherProductApplet)applet).Name = className;
            Result defaults = applet.Defaults();
            if (!defaults.IsSuccess)
                AddMessage(defaults.Description);
            return applet;
        }

        internal static void Unregister(VisualApplet applet)
        {
            Applets.Remove(applet.VContext.InstanceId);
        }

        /// <summary>Forgets every applet of the session (a job started anew from the start page).</summary>
        public static void Reset()
        {
            HttpContext.Current.Session.Clear();
        }

        /// <summary>Calls the applet's InitView whose parameters take the arguments (of two that do,
        /// the one with fewer parameters of type object).</summary>
        public static Result InitView(VisualApplet applet, object[] args)
        {
            if (applet is OtherProductApplet)
                return ((OtherProductApplet)applet).Open(args);
            foreach (MethodInfo method in applet.GetType().GetMethods().Where(m => m.Name == "InitView").OrderBy(m => m.GetParameters().Length)
                .ThenBy(m => m.GetParameters().Count(p => p.ParameterType == typeof(object))))
            {
                ParameterInfo[] parameters = method.GetParameters();
                object[] values = new object[parameters.Length];
                if (parameters.Length == args.Length && Enumerable.Range(0, args.Length).All(i => Fit(args[i], parameters[i].ParameterType, out values[i])))
                    return (Result)method.Invoke(applet, values);
            }
            return new Result(1, ResultSeverity.Error, applet.GetType().Name + " has no InitView for these arguments.");
        }

        /// <summary>Whether the argument fits the parameter type (Start.axd gives text: a whole number
        /// is a key where an object is asked for).</summary>
        private static bool Fit(object arg, Type type, out object value)
        {
            value = arg;
            int key;
            if (arg is string && type == typeof(object) && int.TryParse((string)arg, out key))
                value = key;
            if (arg == null || type.IsInstanceOfType(arg))
                return arg != null || !type.IsValueType;
            try
            {
                value = Convert.ChangeType(arg, type);
                return arg is string || (arg is IConvertible && type.IsPrimitive && arg.GetType().IsPrimitive && type != typeof(bool) && arg.GetType() != typeof(bool));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Opens an applet in the container of the owner's view, bound to the component path.</summary>
        internal static VisualApplet OpenIn(VisualApplet owner, string className, string containerId, string bind)
        {
            return owner.OpenChild(className, containerId, bind);
        }

        /// <summary>Calls an applet's method with the values, fitted to its parameters.</summary>
        internal static Result Invoke(VisualApplet applet, MethodInfo method, object[] values)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] args;
            if (parameters.Length == 1 && parameters[0].ParameterType == typeof(object[]))
                args = new object[] { values };
            else
                args = parameters.Select((p, i) => i < values.Length ? PropertyPath.ConvertTo(values[i], p.ParameterType)
                    : (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null)).ToArray();
            try
            {
                return method.Invoke(applet, args) as Result;
            }
            catch (TargetInvocationException e)
            {
                throw new InvalidOperationException(applet.GetType().Name + "." + method.Name + ": " + e.InnerException.Message, e.InnerException);
            }
        }

        /// <summary>Makes the applet's page the one shown next.</summary>
        internal static void Show(VisualApplet applet)
        {
            HttpContext.Current.Session["wx.view"] = applet.VContext.InstanceId;
            HttpContext.Current.Items["wx.next"] = applet.CurrentPage;
        }

        /// <summary>After the last applet closed: the start page.</summary>
        internal static void GoHome()
        {
            HttpContext.Current.Session.Remove("wx.view");
            HttpContext.Current.Items["wx.next"] = "~/Default.aspx";
        }

        /// <summary>Sends the browser to the page chosen in this request, if any.</summary>
        public static void GoNext()
        {
            string url = HttpContext.Current.Items["wx.next"] as string;
            if (url != null)
                HttpContext.Current.Response.Redirect(VirtualPathUtility.ToAbsolute(url.Split('?')[0]) + (url.Contains("?") ? url.Substring(url.IndexOf('?')) : ""));
        }

        /// <summary>The applet whose view holds the control.</summary>
        internal static VisualApplet OwnerOf(Control control)
        {
            for (Control parent = control.Parent; parent != null; parent = parent.Parent)
            {
                UserControlContainer container = parent as UserControlContainer;
                if (container != null && container.Applet != null)
                    return container.Applet;
                Controls.Page page = parent as Controls.Page;
                if (page != null)
                    return page.OwnerApplet;
            }
            return null;
        }

        /// <summary>Calls the applet method the markup names for a control's event; a method with one
        /// parameter (params too) gets the value given (e.g. the key of the grid row chosen).</summary>
        internal static void Raise(Control source, string methodName, object value)
        {
            VisualApplet applet = OwnerOf(source);
            MethodInfo method = applet == null || methodName == null ? null : applet.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(m => m.Name == methodName).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            if (method == null)
            {
                AddMessage("No method " + methodName + " for " + source.ID + ".");
                return;
            }
            applet.VContext.SourceID = source.ID;
            object[] values = method.GetParameters().Length == 1 && (value != null || method.GetParameters()[0].ParameterType != typeof(object[])) ? new[] { value } : new object[0];
            Result result = Invoke(applet, method, values);
            if (result != null && !result.IsSuccess && result.Description.Trim().Length > 0)
                AddMessage(result.Description);
            GoNext();
        }

        /// <summary>A zoom: opens the applet with the key as a child of the applet whose view holds the
        /// control; when it closes, the method of that name (if any) gets its values.</summary>
        internal static void Zoom(Control source, string className, string callbackMethod, object key)
        {
            VisualApplet applet = OwnerOf(source);
            if (applet == null)
                return;
            Result result = applet.OpenZoom(className, callbackMethod, key);
            if (!result.IsSuccess && result.Description.Trim().Length > 0)
                AddMessage(result.Description);
            GoNext();
        }

        /// <summary>Shows each line of the text on the next page, but a line shown there already.</summary>
        public static void AddMessage(string text)
        {
            foreach (string line in (text ?? "").Split('\n'))
                if (line.Trim().Length > 0 && !Messages.Contains(line))
                    Messages.Add(line);
        }

        internal static List<string> Messages
        {
            get
            {
                var messages = HttpContext.Current.Session["wx.messages"] as List<string>;
                if (messages == null)
                    HttpContext.Current.Session["wx.messages"] = messages = new List<string>();
                return messages;
            }
        }

        /// <summary>A message with buttons; the next page shows it, and a click calls the callback with the button's name.</summary>
        internal static void AskQuestion(VisualApplet applet, string text, EventDelegate callback, string[] buttons)
        {
            HttpContext.Current.Session["wx.question"] = new Question { Text = text, Callback = callback, Buttons = buttons };
        }

        internal static Question OpenQuestion
        {
            get { return HttpContext.Current.Session["wx.question"] as Question; }
        }

        internal static void Answer(string button)
        {
            Question question = OpenQuestion;
            HttpContext.Current.Session.Remove("wx.question");
            if (question == null || question.Callback == null)
                return;
            Result result = question.Callback(button);
            if (result != null && !result.IsSuccess)
                AddMessage(result.Description);
            GoNext();
        }

        internal class Question
        {
            public string Text;
            public EventDelegate Callback;
            public string[] Buttons;
        }
    }
}
