/*
 * Tests the settings flow end to end: the options dialog writes the settings file, the main window
 * applies what was saved, and the static Configuration and ConfigurationReader read the file back,
 * migrate older files and keep values for each column. The static configuration and the settings
 * file are shared by all tests, so each test starts with ProgramHost.ResetState and a new
 * LocalServer rather than running in isolation. Tests that open a ProgramHost touch its controls
 * only through BeginInvoke or program.Invoke, because the controls belong to the UI thread. They
 * poll with Wait until the window has reacted.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Controls;
using Xunit;

namespace TwitterInAnApp.Tests
{
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server, which
        /// Dispose releases.
        /// </summary>
        private readonly LocalServer _server = new LocalServer();

        public SettingsTests()
        {
            // Resets the shared configuration and settings file and hands this test's server to
            // the reset, so no state from earlier tests carries over.
            ProgramHost.ResetState(_server);
        }

        [Fact]
        public void OptionsSavesTheSettingsTheWindowAppliesAndTheNextStartReads()
        {
            // The dashboard holds one column, Home for account @me, with one article; the
            // [Home_@me] section checked below comes from this name and account.
            _server.Set("/tweetdeck.twitter.com/", DashboardPage.Page(DashboardPage.Column("Home", "@me", DashboardPage.Article("1001", 1700000001000))));

            using (var program = new ProgramHost())
            {
                // Waits for the parser to know the one column before options opens; the Single
                // lookup of the column's checkbox below needs that column.
                Wait.Until(() => NotificationParser.TweetColumns.Count == 1, 20);

                // The click is posted with BeginInvoke and not run with Invoke: if the dialog
                // opens modally, Invoke would block until it closed. The test therefore polls for
                // the visible Options form instead.
                program.Form.BeginInvoke((Action)(() => Private.Get<ToolStripButton>(program.Form, "btnOptions").PerformClick()));
                var options = Wait.For(() => Application.OpenForms.OfType<Options>().FirstOrDefault(form => form.Visible));

                program.Invoke(() =>
                {
                    // All edits and the save run in one UI-thread call. The column checkbox is
                    // found by its Tag among all nested checkboxes, and Single throws if no
                    // checkbox or more than one carries that tag.
                    Private.Get<CheckBox>(options, "chkCloseToTray").Checked = true;
                    Private.Get<CheckBox>(options, "chkEnableDevTools").Checked = true;
                    ((CheckBox)Theme.GetControlsRecursive(options, true, typeof(CheckBox)).Single(box => "0;1".Equals(box.Tag))).Checked = true;
                    Private.Get<Button>(options, "btnSave").PerformClick();
                });
                // The window must show the saved options: the close button reads Close and the dev
                // tools button becomes available.
                Wait.Until(() => program.Invoke(() => Private.Get<ToolStripButton>(program.Form, "btnClose").Text) == "Close");
                Wait.Until(() => program.Invoke(() => Private.Get<ToolStripButton>(program.Form, "btnDevTools").Available));
            }

            // The file is read after the host is disposed, so it holds what the program had
            // written by the time it ended.
            var settings = File.ReadAllText(ProgramHost.SettingsFile);
            Assert.Contains("EnableCloseToTray=True", settings);
            // A column's section name joins its column name and account with an underscore: Home
            // and @me give [Home_@me].
            Assert.Contains("[Home_@me]", settings);

            // The flag is cleared in memory first, so a true value afterwards can only come from
            // reading the file again.
            Configuration.EnableCloseToTray = false;
            Configuration.GetConfiguration();
            // A bare column with only its name and account is enough to find its section;
            // EnableNotifications must then come from the file.
            var column = new TweetColumn { ColumnName = "Home", AccountName = "@me" };
            Configuration.GetColumnConfiguration(column);

            Assert.True(Configuration.EnableCloseToTray);
            Assert.True(Configuration.EnableDevTools);
            Assert.True(column.EnableNotifications);
        }

        [Fact]
        public void TheTrayMenuOpensOptionsAndEscapeClosesWithoutSaving()
        {
            using (var program = new ProgramHost())
            {
                // The tray menu's settings item opens the same dialog; BeginInvoke again leaves
                // the test thread free to poll.
                program.Form.BeginInvoke((Action)(() => Private.Get<ToolStripMenuItem>(program.Form, "mnuSettings").PerformClick()));
                var options = Wait.For(() => Application.OpenForms.OfType<Options>().FirstOrDefault(form => form.Visible));

                program.Invoke(() =>
                {
                    // The dark theme box is ticked, but Escape sent through ProcessCmdKey must
                    // close the dialog without saving the change.
                    Private.Get<CheckBox>(options, "chkDarkTheme").Checked = true;
                    var escape = new Message();
                    Private.Call(options, "ProcessCmdKey", escape, Keys.Escape);
                });

                Wait.Until(() => !program.Invoke(() => options.Visible));
                Assert.False(Configuration.EnableDarkTheme);
                // The key is present and still False, so the file holds the start-up value and not
                // the unsaved tick.
                Assert.Contains("EnableDarkTheme=False", File.ReadAllText(ProgramHost.SettingsFile));
            }
        }

        [Fact]
        public void ConfigurationReaderKeepsSectionsKeysAndDefaultsAndWritesTheFile()
        {
            // Both values are saved before Initialize, and the assertions show they are still
            // there after it.
            ConfigurationReader.ConfigurationReader.SaveSetting("One", "Key", "a=b");
            ConfigurationReader.ConfigurationReader.SaveSetting("Two", "Key", "2");
            ConfigurationReader.ConfigurationReader.Initialize("TwitterInAnApp");

            // Section and key lookups ignore case ("one", "KEY"), and the value a=b comes back
            // whole, including its own '='.
            Assert.Equal("a=b", ConfigurationReader.ConfigurationReader.GetSetting("one", "KEY", "default"));
            Assert.Equal("2", ConfigurationReader.ConfigurationReader.GetSetting("Two", "Key"));
            // A missing key returns the default that is passed in.
            Assert.Equal("default", ConfigurationReader.ConfigurationReader.GetSetting("One", "Other", "default"));
            // With no default given, a missing section gives the empty string.
            Assert.Equal(string.Empty, ConfigurationReader.ConfigurationReader.GetSetting("Three", "Key"));
            // The file layout is a header, then its key lines, then a blank line, with sections in
            // the order they were first saved.
            Assert.Equal(new[] { "[One]", "Key=a=b", "", "[Two]", "Key=2", "" }, File.ReadAllLines(ProgramHost.SettingsFile));
        }

        [Fact]
        public void AFirstRunWritesTheDefaultsAndOlderFilesAreMigrated()
        {
            // With no settings file, reading the configuration writes the defaults with
            // SettingsVersion -1.
            Configuration.GetConfiguration();
            Assert.Contains("SettingsVersion=-1", File.ReadAllText(ProgramHost.SettingsFile));

            // An older-style file: observer mode on, a purge count that is not a number, an
            // unknown site name and a numeric location. After migration, observer mode is off and
            // the count falls back to 0. The site becomes TweetDeck, location 1 becomes TopRight,
            // close-to-tray and send-on-enter take their defaults, and the version is 1.
            File.WriteAllText(ProgramHost.SettingsFile,
                "[Options]\nEnableObserverMode=True\nAutoPurgeTweets=many\nTargetSite=Gone\nNotificationLocation=1\n");
            // Initialize runs before GetConfiguration so that the file written by hand is the one
            // that is read.
            ConfigurationReader.ConfigurationReader.Initialize("TwitterInAnApp");
            Configuration.GetConfiguration();

            Assert.False(Configuration.EnableObserverMode);
            Assert.Equal(0, Configuration.AutoPurgeTweets);
            Assert.Equal(Configuration.DestinationSite.TweetDeck, Configuration.TargetSite);
            Assert.Equal(AnimatingForm.AnimationPosition.TopRight, Configuration.NotificationLocation);
            Assert.True(Configuration.EnableCloseToTray);
            Assert.False(Configuration.SendOnEnter);
            Assert.Contains("SettingsVersion=1", File.ReadAllText(ProgramHost.SettingsFile));
        }

        [Fact]
        public void ColumnSettingsRoundTripAndOldTimeStampsAreConverted()
        {
            // Every value saved for Home_@me must come back. EnableNotifications was never set, so
            // it must stay false.
            var saved = new TweetColumn
            {
                ColumnName = "Home", AccountName = "@me", PlaySound = true, LastDataKey = "1001", LastTimestamp = "17",
                BackgroundColor = System.Drawing.Color.FromArgb(1, 2, 3), TextColor = System.Drawing.Color.White
            };
            Configuration.SaveColumnConfiguration(saved);
            var loaded = new TweetColumn { ColumnName = "Home", AccountName = "@me" };
            Configuration.GetColumnConfiguration(loaded);

            Assert.True(loaded.PlaySound);
            Assert.False(loaded.EnableNotifications);
            Assert.Equal("1001", loaded.LastDataKey);
            Assert.Equal("17", loaded.LastTimestamp);
            // Colours are compared by ToArgb because Color equality also compares names, so a
            // colour from FromArgb would not equal a named colour with the same value.
            Assert.Equal(System.Drawing.Color.FromArgb(1, 2, 3).ToArgb(), loaded.BackgroundColor.ToArgb());

            // Older layout: the last key sat in a TimeStamps section keyed by column_account, and
            // the notify and sound flags were global Options. Reading the Mentions column takes
            // LastDataKey 2002 from TimeStamps, EnableNotifications from NotifyOnMention and
            // PlaySound from EnableSounds.
            ConfigurationReader.ConfigurationReader.SaveSetting("TimeStamps", "Mentions_@me", "2002");
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "NotifyOnMention", "True");
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "EnableSounds", "False");
            var old = new TweetColumn { ColumnName = "Mentions", AccountName = "@me" };
            Configuration.GetColumnConfiguration(old);

            Assert.Equal("2002", old.LastDataKey);
            Assert.True(old.EnableNotifications);
            Assert.False(old.PlaySound);
            // The converted key is also written into the column's own section, so it is found
            // there from now on.
            Assert.Equal("2002", ConfigurationReader.ConfigurationReader.GetSetting("Mentions_@me", "LastDataKey"));
        }

        [Fact]
        public void TheDialogsCheckBoxRulesHold()
        {
            using (var program = new ProgramHost())
            program.Invoke(() =>
            {
                // An Options form with an empty column list is enough to test how ticking one box
                // enables, disables or changes others.
                using (var options = new Options { TweetColumns = new System.Collections.Generic.List<TweetColumn>() })
                {
                    CheckBox Box(string name) => Private.Get<CheckBox>(options, name);

                    // Ticking start minimized disables both observer mode and start maximized.
                    Box("chkStartMinimized").Checked = true;
                    Assert.False(Box("chkEnableObserverMode").Enabled);
                    Assert.False(Box("chkStartMaximized").Enabled);

                    // Ticking observer mode forces start maximized on, clears auto-size and
                    // disables start minimized.
                    Box("chkStartMinimized").Checked = false;
                    Box("chkAutoSizeOnStartup").Checked = true;
                    Box("chkEnableObserverMode").Checked = true;
                    Assert.True(Box("chkStartMaximized").Checked);
                    Assert.False(Box("chkAutoSizeOnStartup").Checked);
                    Assert.False(Box("chkStartMinimized").Enabled);

                    // While extended notifications and the carousel are both ticked, auto-hide is
                    // disabled. Unticking extended notifications also unticks the carousel and
                    // enables auto-hide again.
                    Box("chkExtendedNotifications").Checked = true;
                    Box("chkEnableContentCarousel").Checked = true;
                    Assert.False(Box("chkAutohideNotifications").Enabled);
                    Box("chkExtendedNotifications").Checked = false;
                    Assert.False(Box("chkEnableContentCarousel").Checked);
                    Assert.True(Box("chkAutohideNotifications").Enabled);

                    // Unticking video also unticks URL pre-parsing.
                    Box("chkEnableVideo").Checked = true;
                    Box("chkPreparseURLs").Checked = true;
                    Box("chkEnableVideo").Checked = false;
                    Assert.False(Box("chkPreparseURLs").Checked);
                }
            });
        }

        public void Dispose()
        {
            _server.Dispose();
        }
    }
}
