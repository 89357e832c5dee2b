/*
 * Runs the stub site as a child Python process. xUnit creates one instance for the whole "site"
 * collection and disposes it once at the end, which kills the process.
 */
using System;
using System.Diagnostics;
using Xunit;

namespace xkcdViewer.Tests
{
    // Starts stubs/xkcd.com on a free port and points this process's http_proxy at it
    public class Site : IDisposable
    {
        private readonly Process _site;

        public Site()
        {
            // The script path is relative to the working directory, four folders up.
            ProcessStartInfo start = new ProcessStartInfo("python3", "../../../../stubs/xkcd.com/site.py");
            start.RedirectStandardOutput = true;
            _site = Process.Start(start);
            // ReadLine blocks until the script prints its first line, the port.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + _site.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            _site.Kill();
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site> { }
}
