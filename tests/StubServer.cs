/*
 * Runs stubs/web.py with python3 as a child process on a free local port for one test, then sets
 * WORDCYCLER_INSTAPAPER_URL to its url. Dispose clears the variable and stops the process. The
 * assembly attribute turns off parallel test runs, since the variable, like the working directory
 * and App.Main, is shared by the whole test process. Control posts the calls that change the
 * server's behaviour during a test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts stubs/web.py on a free port with a fresh copy of the sample data and points the
    /// client at it through WORDCYCLER_INSTAPAPER_URL. Each test that needs it starts its own.
    /// </summary>
    public sealed class StubServer : IDisposable
    {
        public static readonly string Repo = FindRepo();
        public readonly string Url;
        private readonly Process _process;

        public StubServer(string dataFile = "sample.json", string versionFile = "version.xml")
        {
            int port;
            // Port 0 lets the system pick a free port, and the listener is stopped so that the
            // Python server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            _process = Process.Start(new ProcessStartInfo("python3",
                string.Join(" ", Quote(Path.Combine(Repo, "stubs", "web.py")), port,
                    Quote(Path.Combine(Repo, "stubs", dataFile)), Quote(Path.Combine(Repo, "stubs", versionFile))))
                { UseShellExecute = false });
            // Up to 100 connection tries 100 ms apart, about 10 s in all, wait for the server to
            // listen; if none succeeds, the constructor goes on anyway.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            // The variable is set only after the wait, so the client is pointed at a server that
            // is already accepting connections.
            Environment.SetEnvironmentVariable("WORDCYCLER_INSTAPAPER_URL", Url);
        }

        /// <summary>The stand-in's control calls (for example "stub/subscribe", "username=…") that only a test makes.</summary>
        public void Control(string path, string form)
        {
            // The body is sent form-encoded, for example "path=bookmarks/archive&on=1".
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                client.UploadString(Url + path, form);
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WORDCYCLER_INSTAPAPER_URL", null);
            // The server may already have exited, and Kill on an exited process throws, so Kill is
            // called only while it runs.
            if (!_process.HasExited) _process.Kill();
            _process.WaitForExit();
        }

        static string Quote(string s) { return "\"" + s + "\""; }

        /// <summary>
        /// Walks up from the test binaries' folder, one parent at a time, until it reaches a folder
        /// that contains "stubs".
        /// </summary>
        static string FindRepo()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        /// <summary>A fresh temp folder for a test.</summary>
        public static string TempDir()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each call makes a new folder;
            // nothing here deletes it.
            var dir = Path.Combine(Path.GetTempPath(), "wc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
