/*
 * Runs scripts/start.sh under bash from the solution's root with a fresh port in WX_PORT, then
 * polls Default.aspx once a second until it answers OK; Dispose runs scripts/stop.sh the same way.
 * Ports come from a process-wide set, so WebApp instances built side by side never pick the same
 * one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

namespace Welririx.CDR.Use.Tests
{
    /// <summary>The web application, started with the README's command on free ports: one for each test
    /// class, so that what one class stores does not meet another's.</summary>
    public sealed class WebApp : IDisposable
    {
        /// <summary>
        /// A field initializer runs before the constructor body, so the port is chosen before
        /// start.sh is run.
        /// </summary>
        private readonly int m_port = FreePort();

        public WebApp()
        {
            Script("start.sh");
            var deadline = DateTime.Now.AddMinutes(3);
            using (var client = new HttpClient())
                while (true)
                {
                    try
                    {
                        // .Result wraps a refused connection in an AggregateException; until the
                        // three-minute deadline it is swallowed and retried, after that it leaves
                        // the constructor.
                        if (client.GetAsync(BaseUrl + "Default.aspx").Result.StatusCode == HttpStatusCode.OK)
                            return;
                    }
                    catch (AggregateException) when (DateTime.Now < deadline) { }
                    Thread.Sleep(1000);
                }
        }

        /// <summary>
        /// The trailing slash lets page names such as Default.aspx be appended directly.
        /// </summary>
        public string BaseUrl { get { return "http://127.0.0.1:" + m_port + "/"; } }

        public Browser Browser() { return new Browser(BaseUrl); }

        /// <summary>The information viewer of the application, from the start page.</summary>
        public Browser Viewer(string number)
        {
            return Browser().Open("Default.aspx").Follow("Information viewer").Click("btnSearch", "EBApplicationNumber", number);
        }

        public void Dispose() { Script("stop.sh"); }

        private void Script(string name)
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // The search climbs from the test binaries' folder until it finds the solution file.
            // TrimEnd is needed because Path.GetDirectoryName("/a/b/") gives "/a/b", not "/a".
            while (!File.Exists(Path.Combine(root, "Welririx.CDR.Use.sln")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            var start = new ProcessStartInfo("bash", "scripts/" + name) { WorkingDirectory = root, UseShellExecute = false };
            start.EnvironmentVariables["WX_PORT"] = m_port.ToString();
            // Each run, stop.sh included, gets a newly picked FastCGI port, while WX_PORT stays
            // the same.
            start.EnvironmentVariables["WX_FCGI_PORT"] = FreePort().ToString();
            start.EnvironmentVariables["WX_NO_BUILD"] = "1";
            // This blocks until the script itself exits.
            Process.Start(start).WaitForExit();
        }

        private static readonly HashSet<int> s_taken = new HashSet<int>();

        /// <summary>A free port that no other test class's application has taken (they start side by side).</summary>
        private static int FreePort()
        {
            lock (s_taken)
                while (true)
                {
                    // Port 0 lets the system pick a free port, which is released again at once and
                    // recorded in s_taken; the lock keeps two threads from adding the same port.
                    var listener = new TcpListener(IPAddress.Loopback, 0);
                    listener.Start();
                    int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                    listener.Stop();
                    if (s_taken.Add(port))
                        return port;
                }
        }
    }
}
