/*
 * Starts the real main window against a local server that serves a minimal page and checks what a
 * start produces. It checks the dashboard request, the toolbar and tray menu, the default settings
 * written to disk, window bounds kept between runs, and that a failed start surfaces as an
 * exception from the host. The constructor resets shared state and registers the page before each
 * test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CefSharp.WinForms;
using Xunit;

namespace TwitterInAnApp.Tests
{
    public class StartTests : IDisposable
    {
        private readonly LocalServer _server = new LocalServer();

        public StartTests()
        {
            ProgramHost.ResetState(_server);
            _server.Set("/tweetdeck.twitter.com/", "<html><body><div class=\"js-app-content\"></div></body></html>");
        }

        [Fact]
        public void MainWindowLoadsTheDashboardWritesTheDefaultsAndExits()
        {
            using (var program = new ProgramHost())
            {
                var browser = Private.Get<ChromiumWebBrowser>(program.Form, "_twitterBrowser");
                // Waits until the server has seen the request and the browser holds a document, so
                // the toolbar is checked only after the page has loaded.
                Wait.Until(() => _server.WasAskedFor("/tweetdeck.twitter.com/") && browser.GetBrowser().HasDocument);

                var toolStrip = Private.Get<ToolStrip>(program.Form, "toolStrip1");
                var texts = program.Invoke(() => toolStrip.Items.Cast<ToolStripItem>().Where(item => item.Visible).Select(item => item.Text).ToList());
                // Only visible items with texts longer than one character are compared, so items
                // with empty or one-character text drop out.
                Assert.Equal(new[] { "Exit", "Options", "About", "Refresh", "Auto-purge is: OFF", "Plugins", "Auto-tag is: OFF" },
                    texts.Where(text => text.Length > 1));
                // The browser's parent is read on the UI thread and must be the browser panel
                // itself.
                Assert.Same(Private.Get<Panel>(program.Form, "panBrowser"), program.Invoke(() => browser.Parent));
                Assert.Equal(new[] { "Show", "Settings", "Reset window", "Exit" },
                    Private.Get<ContextMenuStrip>(program.Form, "mnuAppMenu").Items.OfType<ToolStripMenuItem>().Select(item => item.Text));

                var settings = File.ReadAllText(ProgramHost.SettingsFile);
                Assert.Contains("TargetSite=TweetDeck", settings);
                Assert.Contains("AutohideToolbar=True", settings);
                Assert.Contains("[Window]", settings);

                // Exit from the tray menu must end the program; WaitForEnd reports whether it did.
                program.Invoke(() => Private.Get<ToolStripMenuItem>(program.Form, "mnuExit").PerformClick());
                Assert.True(program.WaitForEnd());
            }
        }

        [Fact]
        public void TheWindowComesBackWhereItWasLeft()
        {
            using (var program = new ProgramHost())
            {
                // The bounds set in the first run are in the file after that host is disposed, and
                // the next start must restore them exactly.
                program.Invoke(() => program.Form.Bounds = new Rectangle(30, 40, 800, 600));
            }

            Assert.Contains("LastLeft=30", File.ReadAllText(ProgramHost.SettingsFile));

            using (var program = new ProgramHost())
            {
                Assert.Equal(new Rectangle(30, 40, 800, 600), program.Invoke(() => program.Form.Bounds));
            }
        }

        [Fact]
        public void AStartThatFailsStopsTheProgram()
        {
            // The trailing backslash is trimmed so the same string can name a file created in
            // place of the folder.
            var cache = Configuration.GetUserBrowserCachePath().TrimEnd('\\');
            Directory.CreateDirectory(ProgramHost.SettingsFolder);
            if (Directory.Exists(cache))
            {
                Directory.Delete(cache, true);
            }

            // A file where the browser cache folder belongs: the folder cannot be made.
            File.WriteAllText(cache, string.Empty);
            try
            {
                // The host wraps the failed start: the InvalidOperationException it throws carries
                // the IOException from creating the folder.
                Assert.IsType<IOException>(Assert.Throws<InvalidOperationException>(() => new ProgramHost()).InnerException);
            }
            finally
            {
                // The blocking file is removed in finally so later tests can create the cache
                // folder even if this assertion fails.
                File.Delete(cache);
            }
        }

        public void Dispose()
        {
            _server.Dispose();
        }
    }
}
