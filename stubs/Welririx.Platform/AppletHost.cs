// Stand-in for the platform's applet host: keeps the applets of a browser session in the ASP.NET
// session, knows which one owns the page shown now, starts applets by class name, and hands the
// events of controls to the method of the applet that the markup names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web.Controls;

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
            get
            {
                VisualApplet applet;
                string id = HttpContext.Current.Session["wx.view"] as string;
                return id != null && Applets.TryGetValue(id, out applet) ? applet : null;
            }
        }

        /// <summary>A new applet of the named class, kept in the session.</summary>
        public static VisualApplet Create(string className)
        {
            Type type = ServerApplication.FindType(className);
            if (type == null || !typeof(VisualApplet).IsAssignableFrom(type))
                return null;
            VisualApplet applet = (VisualApplet)Activator.CreateInstance(type);
            int count = (int)(HttpContext.Current.Session["wx.count"] ?? 0) + 1;
            HttpContext.Current.Session["wx.count"] = count;
            applet.VContext.InstanceId = "A" + count;
            Applets[applet.VContext.InstanceId] = applet;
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

        /// <summary>Calls the applet's InitView whose parameters take the arguments.</summary>
        public static Result InitView(VisualApplet applet, object[] args)
        {
            foreach (MethodInfo method in applet.GetType().GetMethods().Where(m => m.Name == "InitView"))
            {
                ParameterInfo[] parameters = method.GetParameters();
                object[] values = new object[parameters.Length];
                if (parameters.Length == args.Length && Enumerable.Range(0, args.Length).All(i => Fit(args[i], parameters[i].ParameterType, out values[i])))
                    return (Result)method.Invoke(applet, values);
            }
            return new Result(1, ResultSeverity.Error, applet.GetType().Name + " has no InitView for these arguments.");
        }

        private static bool Fit(object arg, Type type, out object value)
        {
            value = arg;
            if (arg == null || type.IsInstanceOfType(arg))
                return arg != null || !type.IsValueType;
            try
            {
                value = Convert.ChangeType(arg, type);
                return arg is string;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Makes the applet's page the one shown next.</summary>
        internal static void Show(VisualApplet applet)
        {
            HttpContext.Current.Session["wx.view"] = applet.VContext.InstanceId;
            HttpContext.Current.Items["wx.next"] = applet.ViewPage;
        }

        /// <summary>Sends the browser to the page chosen in this request, if any.</summary>
        public static void GoNext()
        {
            string url = HttpContext.Current.Items["wx.next"] as string;
            if (url != null)
                HttpContext.Current.Response.Redirect(VirtualPathUtility.ToAbsolute(url));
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
                    return page.Applet;
            }
            return null;
        }

        /// <summary>Calls the applet method the markup names for a control's event.</summary>
        internal static void Raise(Control source, string methodName, string sourceId)
        {
            VisualApplet applet = OwnerOf(source);
            MethodInfo method = applet == null ? null : applet.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance);
            if (method == null)
            {
                AddMessage("No method " + methodName + " for " + source.ID + ".");
                return;
            }
            applet.VContext.SourceID = sourceId;
            object[] args = method.GetParameters().Select(p => p.ParameterType == typeof(object[]) ? (object)new object[0] : null).ToArray();
            Result result = method.Invoke(applet, args) as Result;
            if (result != null && !result.IsSuccess)
                AddMessage(result.Description);
            GoNext();
        }

        public static void AddMessage(string text)
        {
            Messages.Add(text);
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
    }
}
