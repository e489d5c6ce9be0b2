/*
 * Provides two helpers the tests run against. FeedServer is an HttpListener on a loopback port
 * that answers each request with the named file's text or an empty 404. PhoneHost launches the
 * host program as a child dotnet process loaded with the demo assembly and returns its output.
 * Test parallelization is off for the assembly because FeedServer.Demo always binds port 8080 and
 * FrameworkTests shares process-wide state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WeldeVik.Tests
{
    /// <summary>Serves files on 127.0.0.1 as a news site does, until disposed.</summary>
    sealed class FeedServer : IDisposable
    {
        private readonly HttpListener _Listener = new HttpListener();

        public FeedServer(int port, IDictionary<string, string> files)
        {
            _Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _Listener.Start();
            // A background thread does not keep the test process alive. The loop ends once Next
            // returns null.
            new Thread(() =>
            {
                HttpListenerContext context;
                while ((context = Next()) != null)
                {
                    // The request path without its leading slash is looked up as a file name, so a
                    // request for /feed.xml reads the "feed.xml" entry.
                    var found = files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out var text);
                    context.Response.StatusCode = found ? 200 : 404;
                    var body = Encoding.UTF8.GetBytes(found ? text : string.Empty);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>The stand-in news sites' feeds, at the addresses that the demo's feed list names.</summary>
        public static FeedServer Demo()
        {
            var files = new Dictionary<string, string>();
            // Every file in stubs/feeds is served under its bare file name.
            foreach (var file in Directory.GetFiles(Path.Combine(PhoneHost.RepositoryRoot, "stubs", "feeds")))
                files[Path.GetFileName(file)] = File.ReadAllText(file);
            return new FeedServer(8080, files);
        }

        private HttpListenerContext Next()
        {
            try
            {
                // GetContext throws once Dispose closes the listener, and returning null here ends
                // the serving loop.
                return _Listener.GetContext();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void Dispose() => _Listener.Close();
    }

    /// <summary>Starts the demo in the stand-in phone host, as the README does, with its own isolated storage.</summary>
    sealed class PhoneHost
    {
        public static string RepositoryRoot
        {
            get
            {
                var dir = AppContext.BaseDirectory;
                // Walks up from the build output to the first directory holding stubs/feeds. At
                // the root, GetDirectoryName returns null and Path.Combine throws.
                while (!Directory.Exists(Path.Combine(dir, "stubs", "feeds")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        /// <summary>
        /// One temporary directory per PhoneHost, reused by every Run, so storage persists across
        /// the runs of one test.
        /// </summary>
        private readonly string _Storage = Directory.CreateTempSubdirectory().FullName;

        /// <summary>Runs the commands, then quits, and gives back all that the host printed.</summary>
        public string Run(params string[] commands) => Run(false, commands);

        public string Run(bool lightTheme, params string[] commands)
        {
            // The host takes Host.dll first, then the optional --light switch, then the demo
            // assembly.
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
            if (lightTheme)
                start.ArgumentList.Add("--light");
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "WeldeVik.NewsFramework.Demo.dll"));
            start.Environment["XDG_DATA_HOME"] = _Storage;
            using var process = Process.Start(start);
            // Commands go one per line, then quit. Closing input gives the host end of input after
            // the script.
            process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            process.StandardInput.Close();
            // Output is read to the end before WaitForExit, so a full output pipe cannot block the
            // child.
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        /// <summary>The last screen that the host printed.</summary>
        public static string LastScreen(string output)
        {
            // Finds the last header that follows a newline, and +1 skips that newline. With no
            // header, start is -1 and Substring(0) returns the whole output.
            var start = output.LastIndexOf("\n=== ", StringComparison.Ordinal);
            return output.Substring(start + 1);
        }
    }
}
