/*
 * Tests the program's changes to the dashboard page. These are the custom-scheme stylesheet and
 * its link, auto tags, column colours, auto-purge, injected scripts, observer mode, themes and the
 * hiding toolbar. Every test starts from reset state, with the server giving one Home column of 55
 * items. Checks on the browser read EvaluatedScripts, the list of scripts it was asked to run, in
 * order. Some tests start the program through ProgramHost, and others call the helpers directly on
 * a browser they load themselves.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using Xunit;

namespace TwitterInAnApp.Tests
{
    public class PageTweakTests : IDisposable
    {
        private const long Time = 1700000000000;
        /// <summary>
        /// These are the names of the embedded script resources, checked below for the format the
        /// injector reads.
        /// </summary>
        private static readonly string[] InjectedScripts =
        {
            "DOMAddedNodesTracker", "DOMListener", "SendOnEnter", "RemoveConversationLink", "RemoveReplyContext",
            "VideoChecker", "MouseTracker", "ReplyHashTagChecker", "ReplyToPopout"
        };

        private readonly LocalServer _server = new LocalServer();

        public PageTweakTests()
        {
            ProgramHost.ResetState(_server);
            // Articles(55, Time) gives keys 1055 at Time down to 1001 at Time − 54.
            _server.Set("/tweetdeck.twitter.com/", DashboardPage.Page(DashboardPage.Column("Home", "@me", DashboardPage.Articles(55, Time))));
        }

        /// <summary>
        /// The wait lets the browser finish starting and loading, so scripts can be run in it.
        /// </summary>
        private static ChromiumWebBrowser LoadedBrowser()
        {
            var browser = new ChromiumWebBrowser(string.Empty);
            browser.Load("about:blank");
            Wait.Until(() => browser.IsBrowserInitialized && !browser.IsLoading);
            return browser;
        }

        [Fact]
        public void TheCustomSchemeAnswersTheStylesheetTheSettingsAskFor()
        {
            var settings = new CefSettings();
            settings.RegisterScheme(new CefCustomScheme { SchemeName = "custom", SchemeHandlerFactory = new CustomSchemeHandlerFactory() });
            Cef.Initialize(settings, true, false);
            var browser = LoadedBrowser();
            string Stylesheet() => browser.GetMainFrame().GetSourceAsync().Result;

            browser.Load(TwitterCSSHacks.StylesheetUrl);
            // While no page tweak is on, the stylesheet URL answers an empty body.
            Assert.Equal(string.Empty, Stylesheet());

            Configuration.HideConversationButtons = true;
            // With HideConversationButtons on, the answer holds a display: none rule.
            Assert.Contains("display: none", Stylesheet());

            TwitterCSSHacks.ApplyCSS(browser);
            TwitterCSSHacks.ClearCSS(browser);
            // ApplyCSS adds a link element pointing at the custom stylesheet, and ClearCSS removes
            // it. They are the first and second scripts run.
            Assert.Contains("link.href = 'custom://twitterinanappcustom.css?'", browser.EvaluatedScripts[0]);
            Assert.Contains("removeChild(link)", browser.EvaluatedScripts[1]);
        }

        [Fact]
        public void AutoTagsGetTheirHashAreSavedAndReachTheScript()
        {
            using (var program = new ProgramHost())
            {
                var browser = Private.Get<ChromiumWebBrowser>(program.Form, "_twitterBrowser");
                var box = Private.Get<ToolStripTextBox>(program.Form, "txtAutoTags");

                // Clicking the auto-tag button shows the tag box. Losing focus then applies and
                // saves what was typed.
                program.Invoke(() => Private.Get<ToolStripButton>(program.Form, "btnAutoTag").PerformClick());
                Assert.True(program.Invoke(() => box.Available));
                program.Invoke(() =>
                {
                    box.Text = "one #two";
                    Private.Call(program.Form, "txtAutoTags_LostFocus", box, EventArgs.Empty);
                });

                // Each word gets a leading # if it lacks one, so "one #two" reaches the script as
                // '#one #two'.
                Wait.Until(() => browser.EvaluatedScripts.Any(script => script.Contains("var tags = '#one #two';")));
                // The settings file keeps the words as typed, joined with ';': one;#two.
                Assert.Contains("HashTags=one;#two", File.ReadAllText(ProgramHost.SettingsFile));
                Assert.Equal("Auto-tag is: ON", program.Invoke(() => Private.Get<ToolStripButton>(program.Form, "btnAutoTag").Text));
            }

            // A second ProgramHost reads the saved file, so the box comes back holding the text as
            // typed.
            using (var program = new ProgramHost())
            {
                program.Invoke(() => Private.Get<ToolStripButton>(program.Form, "btnAutoTag").PerformClick());
                Assert.Equal("one #two", program.Invoke(() => Private.Get<ToolStripTextBox>(program.Form, "txtAutoTags").Text));
            }
        }

        [Fact]
        public void ColumnColoursComeFromTheColumnsSettings()
        {
            ConfigurationReader.ConfigurationReader.SaveSetting("Home_@me", "ColumnColor", "#102030");
            ConfigurationReader.ConfigurationReader.SaveSetting("Home_@me", "TextColor", "#A0B0C0");
            var column = DashboardPage.Column("Home", "@me");
            var handler = new RealTimeHandler();

            // An element with class js-stream-item-content in the Home @me column gets that
            // column's saved ColumnColor and TextColor.
            Assert.Equal("#102030", handler.GetColumnColor("<div class=\"js-stream-item-content\"></div>", column));
            Assert.Equal("#A0B0C0", handler.GetTextColor("<div class=\"js-stream-item-content\"></div>", column));
            // Another element class, or column markup with no panel, gives an empty string.
            Assert.Equal(string.Empty, handler.GetColumnColor("<div class=\"other\"></div>", column));
            Assert.Equal(string.Empty, handler.GetColumnColor("<div class=\"js-column-holder\"></div>", "<div>no panel</div>"));
        }

        [Fact]
        public void AutoPurgeRemovesTheOldestItemsBeyondTheLimit()
        {
            using (var program = new ProgramHost())
            {
                var browser = Private.Get<ChromiumWebBrowser>(program.Form, "_twitterBrowser");
                Wait.Until(() => browser.IsBrowserInitialized && !browser.IsLoading);

                // With auto-purge on and 55 items served, the purge script lists exactly 1001 to
                // 1005. These are the five oldest keys, oldest first, which leaves 50 items.
                program.Invoke(() => Private.Get<ToolStripButton>(program.Form, "btnAutoPurge").PerformClick());

                Wait.Until(() => browser.EvaluatedScripts.Any(script => script.Contains("$.each(['1001', '1002', '1003', '1004', '1005']")));
                Assert.Equal("Auto-purge is: ON", program.Invoke(() => Private.Get<ToolStripButton>(program.Form, "btnAutoPurge").Text));
            }
        }

        [Fact]
        public void PurgeLeavesMessageAndDetailColumnsAndItemsWithinTheLimitAlone()
        {
            // The limit is set to 2 items per column.
            Configuration.AutoPurgeTweets = 2;
            var browser = new ChromiumWebBrowser(string.Empty);
            var keyless = "<article class=\"stream-item\" data-key=\"\"></article>";

            // Messages columns (marked by the messages header class) and detail columns (holding
            // js-detail-container) are skipped even with 4 items. The Short column has exactly 2
            // items and is within the limit.
            ColumnAnalyzer.PurgeTwitterContent(browser, DashboardPage.Page(
                DashboardPage.Column("Messages", "@me", DashboardPage.Articles(4, Time)).Replace("column-header", "column-header messages"),
                DashboardPage.Column("Detail", "@me", "<div class=\"js-detail-container\"></div>" + DashboardPage.Articles(4, Time)),
                DashboardPage.Column("Short", "@me", DashboardPage.Articles(2, Time))));
            // Nothing is purged, so no script runs.
            Assert.Empty(browser.EvaluatedScripts);

            // Home has 1002, 1001, an article with an empty key, and 0001. The keyless article is
            // passed over, and only the oldest keyed item beyond the limit, 0001, is purged in one
            // script.
            ColumnAnalyzer.PurgeTwitterContent(browser, DashboardPage.Page(
                DashboardPage.Column("Home", "@me", DashboardPage.Articles(2, Time) + keyless + DashboardPage.Article("0001", Time - 9))));
            Assert.Contains("$.each(['0001'],", browser.EvaluatedScripts.Single());
        }

        [Fact]
        public void TheInjectedScriptsAreResourcesInTheInjectorsFormatAndFollowTheSettings()
        {
            foreach (var name in InjectedScripts)
            {
                var script = HtmlHelper.GetEmbeddedHTML(string.Format("TwitterInAnApp.Scripts.{0}.html", name));

                // Each resource starts with a script tag whose name holds the [[0]] placeholder
                // and ends with a closing tag. Lines are separated only by CRLF.
                Assert.StartsWith("<script name=\"twiap_[[0]]\">\r\n", script);
                Assert.EndsWith("</script>\r\n", script);
                Assert.DoesNotContain("'", script);
                // The lines are joined into one when injected, as the later check for no CRLF
                // shows, so a // comment would swallow the code after it.
                Assert.DoesNotContain("//", script);
                Assert.DoesNotContain("\n", script.Replace("\r\n", string.Empty));
            }

            // AutoTagUpdate is a format string: {0} takes the tags, and the result has no double
            // quotes.
            var autoTag = string.Format(HtmlHelper.GetEmbeddedHTML("TwitterInAnApp.Scripts.AutoTagUpdate.html"), "#a");
            Assert.DoesNotContain("\"", autoTag);
            Assert.StartsWith("var tags = '#a';", autoTag);

            Configuration.SendOnEnter = false;
            Configuration.ReplyUsingFullComposer = true;
            Configuration.OpenVideoLinksExternally = true;
            var browser = LoadedBrowser();
            // The settings above are read when the scripts are injected.
            TwitterInjection.PerformInjections(browser);
            var injected = string.Join("\n", browser.EvaluatedScripts);

            // The placeholder becomes the lower-cased script name, here twiap_mousetracker.
            Assert.Contains("[name=\"twiap_mousetracker\"]", injected);
            Assert.Contains("twiap_replycontextchecker", injected);
            // With SendOnEnter off, its script is left out. With video links opening externally,
            // the video script carries openExternally = true.
            Assert.Contains("var openExternally = true;", injected);
            Assert.DoesNotContain("twiap_sendonenter", injected);
            Assert.DoesNotContain("\r\n", injected);

            // Code run as it is keeps its quotes.
            TwitterInjection.ExecuteDynamicScript(browser, "Run", "return \"a\";");
            // ExecuteDynamicScript wraps the code in a function and calls it at once, and the
            // code's own double quotes are kept.
            Assert.Equal("(function() { return \"a\"; }) ();", browser.EvaluatedScripts.Last());
        }

        [Fact]
        public void ObserverModeThemeAndToolStripButtons()
        {
            using (var program = new ProgramHost())
            {
                var form = program.Form;
                var browser = Private.Get<ChromiumWebBrowser>(form, "_twitterBrowser");

                // Observer mode removes the window border and hides the compose column.
                program.Invoke(() => Private.Call(form, "EnableObserverMode"));
                Assert.Equal(FormBorderStyle.None, program.Invoke(() => form.FormBorderStyle));
                Assert.Contains("$(composeColumn).css('visibility', 'hidden');", browser.EvaluatedScripts.Last());

                // Turning it off restores a sizable border and sets the content's left edge to
                // 50px.
                program.Invoke(() => Private.Call(form, "DisableObserverMode"));
                Assert.Equal(FormBorderStyle.Sizable, program.Invoke(() => form.FormBorderStyle));
                Assert.Contains("$(jsContent).css('left', '50px');", browser.EvaluatedScripts.Last());

                // The browser must have finished loading before SwitchTheme, which calls
                // TD.settings.setTheme with the name given.
                Wait.Until(() => browser.IsBrowserInitialized && !browser.IsLoading);
                TwitterInjection.SwitchTheme(browser, "dark");
                Assert.Contains("TD.settings.setTheme('dark');", browser.EvaluatedScripts.Last());

                program.Invoke(() => Private.Get<ToolStripButton>(form, "btnPlugins").PerformClick());
                // The plugins button points the browser at about:plugins.
                Assert.Equal("about:plugins", browser.Address);
            }
        }

        [Fact]
        public void TheToolStripHidesAfterFiveSecondsAndComesBackOverTheTracker()
        {
            using (var program = new ProgramHost())
            {
                var toolStrip = Private.Get<ToolStrip>(program.Form, "toolStrip1");

                // Left alone, the toolbar slides up to a Top of −18, and the mouse-tracker panel
                // is shown in its place.
                Wait.Until(() => program.Invoke(() => toolStrip.Top) == -18, 10);
                Assert.True(program.Invoke(() => Private.Get<Panel>(program.Form, "panMouseTracker").Visible));

                // Calling the mouse-enter handler directly brings the toolbar back to a Top of 0.
                program.Invoke(() => Private.Call(program.Form, "Navigation_MouseEnter", null, EventArgs.Empty));
                Wait.Until(() => program.Invoke(() => toolStrip.Top) == 0, 5);
            }
        }

        public void Dispose()
        {
            // Each test gets its own server, which is stopped here.
            _server.Dispose();
        }
    }
}
