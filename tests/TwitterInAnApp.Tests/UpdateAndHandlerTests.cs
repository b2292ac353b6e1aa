/*
 * Covers the update check, download and install, the about dialog, and the browser handlers for
 * context menus, popups, downloads and requests. One static server on the fixed update port serves
 * every test. The constructor resets shared state, clears the server's files, serves a one-column
 * dashboard and turns off menu confirmations. Dispose only clears the files, because the server
 * lives beyond each test. Small stubs at the end stand in for CefSharp's menu model, context menu
 * parameters and download callback. They record what the handlers do, so tests can assert on
 * labels, URLs and paths without a real right-click or download.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;
using Label = System.Windows.Forms.Label;

namespace TwitterInAnApp.Tests
{
    public class UpdateAndHandlerTests : IDisposable
    {
        // One server for the fixed port of the tests' App.config: Mono does not free a port
        // for a second listener in the same process.
        private static readonly LocalServer _server = new LocalServer(LocalServer.UpdatePort);
        /// <summary>
        /// The user's Downloads folder, where the update test expects the package to be unpacked.
        /// </summary>
        private readonly string _downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");

        public UpdateAndHandlerTests()
        {
            ProgramHost.ResetState(_server);
            _server.Files.Clear();
            _server.Set("/tweetdeck.twitter.com/", DashboardPage.Page(DashboardPage.Column("Home", "@me")));
            // Confirmations are turned off so the handlers under test do not stop on a question
            // nobody answers.
            Configuration.ShowMenuConfirmations = false;
        }

        /// <summary>
        /// Polls the open forms for one with the given title, so tests can reach message boxes the
        /// program raises.
        /// </summary>
        private static Form WaitForDialog(string title)
        {
            return Wait.For(() => Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Text == title), 20);
        }

        /// <summary>
        /// Builds an update zip. It holds a tiny executable whose Main only returns, created with
        /// Reflection.Emit in a temp folder, plus text entries. One text entry sits in nested
        /// folders and one has a parent-directory path.
        /// </summary>
        private static byte[] UpdatePackage()
        {
            var folder = Path.Combine(Path.GetTempPath(), "twitterinanapp-setup");
            Directory.CreateDirectory(folder);
            // AssemblyBuilderAccess.Save lets the dynamic assembly be written to disk, and setting
            // Main as its entry point makes setup.exe a runnable program.
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("setup"), AssemblyBuilderAccess.Save, folder);
            var type = assembly.DefineDynamicModule("setup", "setup.exe").DefineType("Setup", TypeAttributes.Public);
            var main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            main.GetILGenerator().Emit(OpCodes.Ret);
            type.CreateType();
            assembly.SetEntryPoint(main);
            assembly.Save("setup.exe");

            using (var package = new MemoryStream())
            {
                using (var zip = new ZipOutputStream(package))
                {
                    foreach (var entry in new[] { "setup.exe", "readme.txt", "docs/notes/guide.txt", "../outside.txt" })
                    {
                        zip.PutNextEntry(new ZipEntry(entry));
                        // Only setup.exe gets real bytes; every other entry gets one byte, enough
                        // for its file to exist once unpacked.
                        var content = entry == "setup.exe" ? File.ReadAllBytes(Path.Combine(folder, "setup.exe")) : new byte[] { 65 };
                        zip.Write(content, 0, content.Length);
                    }
                }

                // Disposing the zip stream first writes the archive's directory. ToArray still
                // works on the closed MemoryStream, so the bytes returned form a complete archive.
                return package.ToArray();
            }
        }

        [Fact]
        public void ANewerVersionIsOfferedDownloadedUnpackedAndStarted()
        {
            // The unpack folder carries the package's name, so it is removed first and the file
            // checks below depend only on this run.
            var unpacked = Path.Combine(_downloads, "twitterinanapp_9_1_0");
            if (Directory.Exists(unpacked))
            {
                Directory.Delete(unpacked, true);
            }

            Directory.CreateDirectory(_downloads);
            _server.Files["/update/twitterinanapp_9_1_0.zip"] = UpdatePackage();
            // The version file offers 9.1.0 and points at the package on this same server.
            _server.Set("/update/version.json", "{\"version\": \"9.1.0\", \"url\": \"" + _server.Origin + "/update/twitterinanapp_9_1_0.zip\"}");

            using (var program = new ProgramHost())
            {
                var label = Private.Get<ToolStripLabel>(program.Form, "lblNewVersion");
                // The label becomes available once the check finds a higher version, and its text
                // shows that version with a v prefix.
                Wait.Until(() => program.Invoke(() => label.Available));
                Assert.Equal("New version available: v9.1.0", program.Invoke(() => label.Text));

                // Clicking starts the download. When it finishes, the label shows 100 % and the
                // ready dialog appears.
                program.Invoke(() => label.PerformClick());
                var message = WaitForDialog("Ready to install new version");
                Assert.Equal("Downloading: 100 %", program.Invoke(() => label.Text));
                // Closing the ready dialog must end the program.
                program.Invoke(() => message.Close());

                Assert.True(program.WaitForEnd());
            }

            // Unpacking keeps nested folders, and the entry with a parent-directory path must not
            // be written into Downloads itself.
            Assert.True(File.Exists(Path.Combine(unpacked, "readme.txt")));
            Assert.True(File.Exists(Path.Combine(unpacked, "docs", "notes", "guide.txt")));
            Assert.True(File.Exists(Path.Combine(unpacked, "setup.exe")));
            Assert.False(File.Exists(Path.Combine(_downloads, "outside.txt")));
        }

        [Fact]
        public void OnlyAHigherVersionCountsAndFailuresMeanNone()
        {
            // Serves the given body as the version file and runs one check against it.
            VersionChecker.VersionState Check(string json)
            {
                _server.Set("/update/version.json", json);
                return VersionChecker.CheckVersion();
            }

            // The build's own version. Here 1.0.1 must count as newer, while an equal version, a
            // lower one, text that is not JSON and a missing file must all report no new version.
            var current = Utilities.BuildVersion();
            var newer = Check("{\"version\": \"1.0.1\", \"url\": \"http://127.0.0.1/u.zip\"}");
            Assert.True(newer.IsNewVersion);
            Assert.Equal("http://127.0.0.1/u.zip", newer.Url);
            Assert.False(Check("{\"version\": \"" + current + "\", \"url\": \"u\"}").IsNewVersion);
            Assert.False(Check("{\"version\": \"0.9\", \"url\": \"u\"}").IsNewVersion);
            Assert.False(Check("not json").IsNewVersion);
            // With the file removed the request fails, and a failed check also means no new
            // version.
            _server.Files.Remove("/update/version.json");
            Assert.False(VersionChecker.CheckVersion().IsNewVersion);
        }

        [Fact]
        public void AFailedDownloadSaysSo()
        {
            Directory.CreateDirectory(_downloads);
            // The URL names a file the server does not hold, so the download fails and the
            // Download Failed dialog must appear.
            _server.Set("/update/version.json", "{\"version\": \"9.2.0\", \"url\": \"" + _server.Origin + "/update/missing.zip\"}");

            using (var program = new ProgramHost())
            {
                var label = Private.Get<ToolStripLabel>(program.Form, "lblNewVersion");
                Wait.Until(() => program.Invoke(() => label.Available));
                program.Invoke(() => label.PerformClick());

                var message = WaitForDialog("Download Failed");
                program.Invoke(() => message.Close());
            }
        }

        [Fact]
        public void AboutShowsTheVersionCentredAndCloses()
        {
            using (var program = new ProgramHost())
            {
                program.Invoke(() => Private.Get<ToolStripButton>(program.Form, "btnAbout").PerformClick());
                // The about form is held in a private field of the main form and is shown by the
                // button click.
                var about = Private.Get<About>(program.Form, "_aboutForm");

                Assert.True(program.Invoke(() => about.Visible));
                Assert.Equal("Twitter In An App v" + Utilities.BuildVersion(), program.Invoke(() => Private.Get<Label>(about, "lblVersion").Text));
                Assert.Equal(Properties.Resources.StrapLine, program.Invoke(() => Private.Get<Label>(about, "lblStrapLine").Text));
                // The about form is centred horizontally on the main form: its left is the form's
                // left plus (form width minus about width) / 2 with integer division. For example,
                // 100 + (800 − 400) / 2 = 300.
                Assert.Equal(program.Invoke(() => program.Form.Left + (program.Form.Width - about.Width) / 2), program.Invoke(() => about.Left));

                program.Invoke(() => Private.Get<Button>(about, "btnClose").PerformClick());
                Assert.False(program.Invoke(() => about.Visible));
            }
        }

        [Fact]
        public void TheContextMenuAddsItsItemsAndCopiesAndBrowsesLinks()
        {
            using (var program = new ProgramHost())
            {
                // The handler is built directly with the main form as owner and called with stubs,
                // so no real right-click is needed.
                var menu = new MenuHandler { OwnerForm = program.Form };
                var browser = Private.Get<ChromiumWebBrowser>(program.Form, "_twitterBrowser");
                var model = new MenuModel();
                var link = new MenuParameters { LinkUrl = "https://example.org/a", SourceUrl = "https://pbs/i.png", HasImageContents = true };

                // A link on an image yields these five items in this order. The last script the
                // browser evaluated must contain the mouse-tracker return.
                menu.OnBeforeContextMenu(browser, null, null, link, model);
                Assert.Equal(new[] { "Copy Url", "Browse Url", "Find Urls", "Save Image", "Copy Image" }, model.Items);
                Assert.Contains("return currentMouseTracker;", browser.EvaluatedScripts.Last());

                // Runs on the UI thread because the clipboard needs an STA thread; afterwards the
                // clipboard must hold the link URL.
                program.Invoke(() => menu.OnContextMenuCommand(browser, null, null, link, (CefMenuCommand)26501, CefEventFlags.None));
                Assert.Equal("https://example.org/a", program.Invoke(() => Clipboard.GetText()));

                var unsafeLink = new MenuParameters { LinkUrl = "file:///etc/hostname" };
                // For a file: link this command must not throw; Record.Exception returns null when
                // nothing is thrown.
                Assert.Null(Record.Exception(() => menu.OnContextMenuCommand(browser, null, null, unsafeLink, (CefMenuCommand)26520, CefEventFlags.None)));
            }
        }

        [Fact]
        public void FindUrlsCopiesOnlyTheTweetsOwnLinks()
        {
            using (var program = new ProgramHost())
            {
                var menu = new MenuHandler { OwnerForm = program.Form };
                // The hovered element's HTML is put straight into the private field under the key
                // element.
                typeof(MenuHandler).GetField("_mouseoverElement", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(menu,
                    new Dictionary<string, object>
                    {
                        ["element"] = "<article><p class=\"js-tweet-text\">" +
                                      "<a rel=\"url\" href=\"https://t.co/one\">one</a> <a rel=\"user\" href=\"https://twitter.com/bob\">@bob</a> " +
                                      "<a rel=\"hashtag\" href=\"https://twitter.com/hashtag/x\">#x</a> <a href=\"https://plain\">plain</a> " +
                                      "<a rel=\"url nofollow\" href=\"https://t.co/two\">two</a></p><p><a rel=\"url\" href=\"https://later\">later</a></p></article>"
                    });

                // Only links inside the tweet-text paragraph whose rel includes url are copied,
                // joined by CRLF. The user, hashtag and plain links are left out, and so is the
                // link in the later paragraph.
                program.Invoke(() => menu.ParseElementForUrl());

                Assert.Equal("https://t.co/one\r\nhttps://t.co/two", program.Invoke(() => Clipboard.GetText()));
            }
        }

        [Fact]
        public void ImagesAreSavedUnderTheirOwnNameAndBareNamesUseTheImagesAddress()
        {
            // Images are saved to Pictures. Old copies are deleted first so the checks below see
            // only this run's files.
            var pictures = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Pictures");
            Directory.CreateDirectory(pictures);
            File.Delete(Path.Combine(pictures, "abc.png"));
            File.Delete(Path.Combine(pictures, "def.png"));
            byte[] png;
            // A 3 by 2 PNG gives a size that both the saved and the loaded images can be checked
            // against.
            using (var image = new Bitmap(3, 2))
            using (var stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                png = stream.ToArray();
            }

            // A loaded image keeps its download open, and a host takes two at a time.
            using (var media = new LocalServer())
            using (var program = new ProgramHost())
            {
                // The :large suffix is part of the served path, but the saved file must still be
                // named abc.png.
                media.Files["/media/abc.png:large"] = png;
                var menu = new MenuHandler { OwnerForm = program.Form };
                var image = new MenuParameters { SourceUrl = media.Origin + "/media/abc.png:large", HasImageContents = true };

                // The browser arguments are null, so saving an image works from the source URL
                // alone.
                program.Invoke(() => menu.OnContextMenuCommand(null, null, null, image, (CefMenuCommand)26512, CefEventFlags.None));
                Assert.Equal(new Size(3, 2), Image.FromFile(Path.Combine(pictures, "abc.png")).Size);

                media.Files["/media/def.png"] = png;
                // The query string is dropped from the file name: def.png?format=png is saved as
                // def.png.
                var queried = new MenuParameters { SourceUrl = media.Origin + "/media/def.png?format=png", HasImageContents = true };
                program.Invoke(() => menu.OnContextMenuCommand(null, null, null, queried, (CefMenuCommand)26512, CefEventFlags.None));
                Assert.True(File.Exists(Path.Combine(pictures, "def.png")));

                // With this command the image must end up on the clipboard.
                program.Invoke(() => menu.OnContextMenuCommand(null, null, null, image, (CefMenuCommand)26503, CefEventFlags.None));
                Assert.True(program.Invoke(() => Clipboard.ContainsImage()));
            }

            // A bare name is fetched from the images path on the shared server; a name the server
            // lacks gives null.
            _server.Files["/images/bare.png"] = png;
            Assert.Equal(new Size(3, 2), Images.LoadImage("bare.png").Size);
            Assert.Null(Images.LoadImage("missing.png"));
        }

        [Fact]
        public void PopupsOpenOutsideUnlessTheyAreTwitterLinksOrDevTools()
        {
            var handler = new PopupLifeSpanHandler();
            // Runs the popup handler for one URL. In CefSharp, returning true cancels the popup in
            // the browser.
            bool Popup(string url)
            {
                var noScript = false;
                IWebBrowser created;
                return handler.OnBeforePopup(null, null, null, url, null, WindowOpenDisposition.NewPopup, true, null, null, null, ref noScript, out created);
            }

            // Twitter status links and dev tools may open in the browser, while javascript: and
            // file: URLs are stopped.
            Assert.False(Popup("https://twitter.com/bob/status/1"));
            Assert.False(Popup("chrome-devtools://devtools/inspector.html"));
            Assert.True(Popup("javascript:alert(1)"));
            Assert.True(Popup("file:///etc/hostname"));

            // This machine has no program that opens web addresses, so Process.Start reports that.
            var external = Record.Exception(() => Popup("https://example.org/"));
            // Either the address opens, or Process.Start reports that no program can open it; any
            // other exception fails the test.
            Assert.True(external == null || (external is Win32Exception && external.StackTrace.Contains("System.Diagnostics.Process.Start")));

            // With this option even a Twitter media address is handed outside, and again the only
            // failure allowed is a Win32Exception.
            Configuration.OpenTwitterLinksInExternalBrowser = true;
            var twitter = Record.Exception(() => Popup("https://pbs.twimg.com/media/x.png"));
            Assert.True(twitter == null || twitter is Win32Exception);
        }

        [Fact]
        public void DownloadsAskWhereToSaveUnderTheSuggestedName()
        {
            var callback = new DownloadCallback();
            var handler = new DownloadHandler();

            // The handler must continue with the suggested name and ask with a save dialog, then
            // dispose the callback.
            handler.OnBeforeDownload(null, new DownloadItem { SuggestedFileName = "clip.mp4" }, callback);
            Assert.Equal("clip.mp4 dialog", callback.Continued);
            Assert.True(callback.IsDisposed);

            // A callback that is already disposed must not be continued.
            var used = new DownloadCallback { IsDisposed = true };
            handler.OnBeforeDownload(null, new DownloadItem { SuggestedFileName = "again.mp4" }, used);
            Assert.Null(used.Continued);

            // In CefSharp, returning false from OnBeforeBrowse lets the navigation go ahead.
            Assert.False(new RequestHandler().OnBeforeBrowse(null, new ChromiumWebBrowser(string.Empty).GetBrowser(), null, null, false));
        }

        [Fact]
        public void ExitAsksFirstAndTheUpdateNoticeGoesToTheFirstNotifyingColumnOnce()
        {
            // Mentions_@me has notifications on, which makes Mentions the first notifying column,
            // at index 1 after parsing.
            ConfigurationReader.ConfigurationReader.SaveSetting("Mentions_@me", "EnableNotifications", "True");
            var startup = false;
            // Parsing a page with Home and Mentions fills TweetColumns in page order.
            NotificationParser.HasNewTwitterNotifications(DashboardPage.Page(DashboardPage.Column("Home", "@me"), DashboardPage.Column("Mentions", "@me")), ref startup);
            // An empty list is set so that the single update notice can be counted.
            NotificationParser.TweetColumns[1].Notifications = new List<NotificationParser.Notification>();
            var handler = new RealTimeHandler();

            // Two calls in a row add only one notice. After UpdateTweetDeck, another call adds a
            // second, so the overall list holds two.
            handler.TweetDeckUpdateAvailable();
            handler.TweetDeckUpdateAvailable();
            Assert.Equal(NotificationParser.Notification.Method.TweetDeckUpdate, NotificationParser.TweetColumns[1].Notifications.Single().Source);
            handler.UpdateTweetDeck();
            handler.TweetDeckUpdateAvailable();
            Assert.Equal(2, NotificationParser.Notifications.Count);

            using (var program = new ProgramHost())
            {
                // ExitApplication asks first, and answering Yes in that dialog must end the
                // program.
                Private.Get<RealTimeHandler>(program.Form, "_realTimeHandler").ExitApplication();
                var question = WaitForDialog("Close Twitter In An App");
                program.Invoke(() => Theme.GetControlsRecursive(question, true, typeof(Button)).Cast<Button>().Single(button => button.Text.Contains("Yes")).PerformClick());

                Assert.True(program.WaitForEnd());
            }
        }

        /// <summary>
        /// The static server outlives each test, so its files are cleared instead of disposing it.
        /// </summary>
        public void Dispose()
        {
            _server.Files.Clear();
        }

        /// <summary>
        /// Records each added label in order; separators are accepted but not recorded.
        /// </summary>
        private class MenuModel : IMenuModel
        {
            public List<string> Items { get; } = new List<string>();
            public bool AddSeparator() { return true; }
            public bool AddItem(CefMenuCommand commandId, string label) { Items.Add(label); return true; }
        }

        /// <summary>
        /// Carries only the link, source and image flag that the tests set.
        /// </summary>
        private class MenuParameters : IContextMenuParams
        {
            public string LinkUrl { get; set; }
            public string SourceUrl { get; set; }
            public bool HasImageContents { get; set; }
        }

        /// <summary>
        /// Records the path and whether a dialog was asked for: clip.mp4 with a dialog gives
        /// "clip.mp4 dialog". It also records whether Dispose ran; IsDisposed is settable so a test
        /// can pass in a callback already used.
        /// </summary>
        private class DownloadCallback : IBeforeDownloadCallback
        {
            public string Continued { get; private set; }
            public bool IsDisposed { get; set; }
            public void Continue(string downloadPath, bool showDialog) { Continued = downloadPath + (showDialog ? " dialog" : string.Empty); }
            public void Dispose() { IsDisposed = true; }
        }
    }
}
