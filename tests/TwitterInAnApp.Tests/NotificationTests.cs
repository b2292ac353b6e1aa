/*
 * Runs the whole program against a local server that plays the dashboard. Each test saves column
 * settings, serves a first page and starts ProgramHost. It waits until the first poll has stored
 * the top key, then serves a page with newer items and waits for the tray, the alert and the sound
 * to react. Console output is captured, because the sound player reports what it plays there.
 * Dispose restores the console and stops the server after every test.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CefSharp;
using Xunit;

namespace TwitterInAnApp.Tests
{
    public class NotificationTests : IDisposable
    {
        private const long Time = 1700000000000;
        /// <summary>
        /// The server answers each path with the content last given to Set. Changing it while the
        /// program runs is how a new poll sees newer items.
        /// </summary>
        private readonly LocalServer _server = new LocalServer();
        private readonly StringWriter _console = new StringWriter();
        private readonly TextWriter _standardOut = Console.Out;

        public NotificationTests()
        {
            ProgramHost.ResetState(_server);
            // The writer is wrapped as synchronized because the program may write from threads
            // other than the test's.
            Console.SetOut(TextWriter.Synchronized(_console));
        }

        /// <summary>
        /// Column ids take the form "Name_@account". This switches on the notification, sound and
        /// window-flash settings for one column.
        /// </summary>
        private static void TurnOnColumn(string id)
        {
            ConfigurationReader.ConfigurationReader.SaveSetting(id, "EnableNotifications", "True");
            ConfigurationReader.ConfigurationReader.SaveSetting(id, "PlaySound", "True");
            ConfigurationReader.ConfigurationReader.SaveSetting(id, "FlashWindow", "True");
        }

        [Fact]
        public void NewerItemsRaiseTheTrayChangeTheAlertAndTheSound()
        {
            TurnOnColumn("Home_@me");
            // A custom sound is enabled, so the sound player should receive /sounds/ding.mp3.
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "EnableCustomNotificationSound", "True");
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "CustomNotificationSound", "/sounds/ding.mp3");
            // The Mentions column gets no settings, so only Home should be reported.
            _server.Set("/tweetdeck.twitter.com/", DashboardPage.Page(
                DashboardPage.Column("Home", "@me", DashboardPage.Article("1001", Time)),
                DashboardPage.Column("Mentions", "@me", DashboardPage.Article("mention_9", Time))));

            using (var program = new ProgramHost())
            {
                // The first poll only records the baseline key. Serving newer items before it
                // finishes would make them part of the baseline.
                Wait.Until(() => ConfigurationReader.ConfigurationReader.GetSetting("Home_@me", "LastDataKey") == "1001", 20);
                _server.Set("/tweetdeck.twitter.com/", DashboardPage.Page(
                    DashboardPage.Column("Home", "@me", DashboardPage.Article("1002", Time + 1000), DashboardPage.Article("1001", Time)),
                    DashboardPage.Column("Mentions", "@me", DashboardPage.Article("mention_10", Time + 1000), DashboardPage.Article("mention_9", Time))));

                var notifyIcon = Private.Get<NotifyIcon>(program.Form, "notifyIcon1");
                // The tray text leaves its default once a notification is raised.
                Wait.Until(() => notifyIcon.Text != "Twitter In An App", 20);
                var alert = Private.Get<BasicAlert>(program.Form, "_alertWindow");
                Wait.Until(() => program.Invoke(() => alert.Visible && !alert.IsAnimatingIn));

                Assert.Equal("Twitter In An App - New activity", notifyIcon.Text);
                // The basic alert's labels, read in control order, give the kind, the column with
                // its account, and the count for that column.
                Assert.Equal(new[] { "New Activity", "Home (@me)", "1 tweet" },
                    program.Invoke(() => Theme.GetControlsRecursive(alert, true, typeof(Label)).Select(label => label.Text).ToList()));
                // The sound player writes this line to the console, which shows that the custom
                // sound path reached it.
                Assert.Contains("Sound player stand-in: playing /sounds/ding.mp3", _console.ToString());
                // The newest key, 1002, becomes the column's saved last key.
                Assert.Equal("1002", ConfigurationReader.ConfigurationReader.GetSetting("Home_@me", "LastDataKey"));
            }
        }

        [Fact]
        public void ExtendedNotificationsShowTheItemsOneAtATimeAndFitThePage()
        {
            TurnOnColumn("Home_@me");
            // Extended notifications with the carousel show each item in the browser-based alert
            // instead of the basic one.
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "ExtendedNotifications", "True");
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "EnableContentCarousel", "True");
            _server.Set("/tweetdeck.twitter.com/", DashboardPage.Page(DashboardPage.Column("Home", "@me", DashboardPage.Article("1001", Time))));

            using (var program = new ProgramHost())
            {
                Wait.Until(() => ConfigurationReader.ConfigurationReader.GetSetting("Home_@me", "LastDataKey") == "1001", 20);
                _server.Set("/tweetdeck.twitter.com/", DashboardPage.Page(DashboardPage.Column("Home", "@me",
                    DashboardPage.Article("1003", Time + 2000), DashboardPage.Article("1002", Time + 1000), DashboardPage.Article("1001", Time))));

                var extended = Private.Get<ExtendedAlert>(program.Form, "_extendedAlertWindow");
                Wait.Until(() => program.Invoke(() => extended.Visible && !extended.IsAnimatingIn), 20);
                // The source is fetched with a blocking .Result on the async call.
                var page = ((IWebBrowser)extended.Controls[0]).GetMainFrame().GetSourceAsync().Result;

                Assert.True(extended.IsInitialized);
                // Only the extended alert opens; the basic alert stays hidden.
                Assert.False(Private.Get<BasicAlert>(program.Form, "_alertWindow").Visible);
                // The page carries the dashboard's stylesheet link, the column heading and only
                // the first item, 1003. Item 1002 waits for its turn in the carousel.
                Assert.Contains("/dashboard.css", page);
                Assert.Contains("Home (@me)", page);
                Assert.Contains("Item 1003", page);
                Assert.DoesNotContain("Item 1002", page);

                // SizeWindow is called on a handler owned by the alert, asking for a height of
                // 240.
                new ExtendedNotificationHandler { Owner = extended }.SizeWindow(240);
                Wait.Until(() => program.Invoke(() => extended.Height) == 240);

                // ResetNotification closes the alert, and the wait checks that it really becomes
                // hidden.
                program.Invoke(() => extended.ResetNotification());
                Wait.Until(() => !program.Invoke(() => extended.Visible));
            }
        }

        public void Dispose()
        {
            // The console is restored before the server is disposed, so later tests write to
            // standard output again.
            Console.SetOut(_standardOut);
            _server.Dispose();
        }
    }
}
