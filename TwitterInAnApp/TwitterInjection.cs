using CefSharp;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TwitterInAnApp
{
    /// <summary>
    /// Loads in the Twitter injections - all script files must be added to the Resources folder.
    /// 
    /// Create the file then in the Properties section of the file set the resource type to Embedded HTML
    /// ensuring the file Build Action is Embedded Resource.
    /// </summary>
    public static class TwitterInjection
    {
        /// <summary>
        /// Perform all page injections - this should only be called once for the entire application.
        /// </summary>
        /// <param name="twitterBrowser">The Twitter browser window or instance</param>
        public static async void PerformInjections(IWebBrowser twitterBrowser)
        {
            // When the page is still loading or the browser isn't initialized, no injection runs
            // and nothing schedules a retry.
            if (twitterBrowser.IsLoading == false && twitterBrowser.IsBrowserInitialized == true)
            {
                // injection of the mouse tracking script, for context-sensitive page interaction
                InjectMouseTracker(twitterBrowser);

                // remove the link which takes you to a conversation thread from the tweet card
                InjectConversationLinkRemover(twitterBrowser);

                // remove the in-reply-to context which appears above a reply tweet
                InjectReplyContextRemover(twitterBrowser);

                // intercept video play button clicks to enable external video support.
                InjectVideoIntercept(twitterBrowser);

                // create injection script so we can listen for DOM changes
                InjectDOMListener(twitterBrowser);

                // track the hash-tags being used - for assisted tweeting.
                InjectReplyHashTagTracker(twitterBrowser);

                // send the tweet on an enter key press (or ctrl+enter if not configured)
                InjectSendOnEnter(twitterBrowser);

                // open the reply context in a different way
                InjectReplyPopout(twitterBrowser);
            }
        }

        /// <summary>
        /// Perform the theme switch on the right side window
        /// </summary>
        /// <param name="twitterBrowser"></param>
        public static async void SwitchTheme(IWebBrowser twitterBrowser, string theme)
        {
            // The browser must be initialized and done loading, or the theme change is skipped and
            // nothing retries it.
            if (twitterBrowser.IsLoading == false && twitterBrowser.IsBrowserInitialized == true)
            {
                string themeScript = @"(function() { TD.settings.init(); TD.settings.setTheme('[0]'); TD.settings.theme='[0]'; return true; }) ();";

                // Both "[0]" placeholders take the theme, e.g. "dark" gives setTheme('dark') and
                // theme='dark'.
                themeScript = themeScript.Replace("[0]", theme);
                // The evaluation is not awaited, and a failure here is never reported.
                twitterBrowser.GetMainFrame().EvaluateScriptAsync(themeScript);
            }
        }

        /// <summary>
        /// Injects scripts, but doesn't attach them to the body
        /// </summary>
        /// <param name="browser"></param>
        /// <param name="scriptName"></param>
        /// <param name="scriptText"></param>
        public static async void InjectDynamicScript(IWebBrowser browser, string scriptName, string scriptText)
        {
            // Gives the script its lowercased name, so its "twiap_" marker matches the one the
            // injector looks for.
            scriptText = scriptText.Replace("[[0]]", scriptName.ToLower());
            // The script goes into a single-quoted JavaScript string literal, so CRLF and LF line
            // breaks are flattened to spaces to keep that literal on one line.
            scriptText = scriptText.Replace("\r\n", " ");
            scriptText = scriptText.Replace("\n", " ");
            scriptText = scriptText.Replace("\t", "");

            // Appends only when jQuery is present and no element named "twiap_<name>" is already
            // in the body, so a repeated call for the same name adds no duplicate. Without jQuery
            // the function returns undefined rather than true.
            string injector = @"(function() { if (typeof $ != 'undefined') { if($('body').find('[name=""twiap_[[0]]""]').length == 0) { $('body').append('[[1]]'); } return true; }} ) (); ";
            injector = injector.Replace("[[0]]", scriptName.ToLower());
            injector = injector.Replace("[[1]]", scriptText.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\""));

            Task<JavascriptResponse> injectionTask = browser.GetMainFrame().EvaluateScriptAsync(injector);
            // Injection is not awaited; this continuation only reports a failure once the
            // evaluation finishes.
            injectionTask.ContinueWith(taskResult =>
            {
                // Faulted or cancelled evaluations are not reported; only a completed evaluation
                // whose script failed shows a message.
                if (taskResult.Status == TaskStatus.RanToCompletion)
                {
                    if (!injectionTask.Result.Success)
                    {
                        MessageBox.Show(String.Format("Failed to inject dynamic script: '{0}', error was: {1}", scriptName, injectionTask.Result.Message), "Dynamic Script Injection Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }, TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Dynamically executes a script injected into the browser using the "twiap_' prefixed code
        /// mechanism.
        /// </summary>
        /// <param name="browser"></param>
        /// <param name="scriptReferenceName"></param>
        /// <param name="scriptText"></param>
        /// <returns></returns>
        public static async Task<object> ExecuteDynamicScript(IWebBrowser browser, string scriptReferenceName, string scriptText)
        {
            // The text becomes a function body, so it must use "return" to hand back a value.
            string runner = "(function() { [[0]] }) ();";
            runner = runner.Replace("[[0]]", scriptText);

            JavascriptResponse response = await browser.GetMainFrame().EvaluateScriptAsync(runner);
            // Only the script's value is returned; the response's Success flag and Message are not
            // passed on.
            return response.Result;
        }

        /// <summary>
        /// Get the dynamic script source
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        private static string GetDynamicScriptSource(string resourceName)
        {
            string source = string.Empty;
            string resourceFile = System.IO.Path.GetFileNameWithoutExtension(resourceName).Replace(".", @"\") + System.IO.Path.GetExtension(resourceName);
            string path = string.Format(@"{0}{1}", Configuration.GetDynamicScriptPath(), resourceFile);

            if (System.IO.File.Exists(path))
            {
            }

            // An empty source falls back to the embedded HTML resource of the same name.
            if (string.IsNullOrEmpty(source))
            {
                source = HtmlHelper.GetEmbeddedHTML(resourceName);
            }

            return source;
        }

        /// <summary>
        /// Inject a script to listen for all DOM changes
        /// </summary>
        /// <param name="twitterBrowser"></param>
        private static async void InjectDOMListener(IWebBrowser twitterBrowser)
        {
            InjectDynamicScript(twitterBrowser, "DOMAddedNodesTracker", GetDynamicScriptSource("TwitterInAnApp.Scripts.DOMAddedNodesTracker.html"));
            InjectDynamicScript(twitterBrowser, "DOMListener", GetDynamicScriptSource("TwitterInAnApp.Scripts.DOMListener.html"));
        }

        /// <summary>
        /// The javascript injection for send on enter (if applicable)
        /// </summary>
        /// <param name="twitterBrowser"></param>
        private static async void InjectSendOnEnter(IWebBrowser twitterBrowser)
        {
            // With the setting off nothing is injected, so Enter keeps the page's own behaviour.
            if (Configuration.SendOnEnter)
            {
                InjectDynamicScript(twitterBrowser, "SendOnEnter", GetDynamicScriptSource("TwitterInAnApp.Scripts.SendOnEnter.html"));
            }
        }

        /// <summary>
        /// The javascript injection for removing the conversation link (if applicable)
        /// </summary>
        /// <param name="twitterBrowser"></param>
        private static async void InjectConversationLinkRemover(IWebBrowser twitterBrowser)
        {
            // remove the tweet guff
            if (Configuration.RemoveConversationLink)
            {
                InjectDynamicScript(twitterBrowser, "RemoveConversationLink", GetDynamicScriptSource("TwitterInAnApp.Scripts.RemoveConversationLink.html"));
            }
        }

        /// <summary>
        /// The javascript injection for removing the in reply to tweet bit from replies (if applicable)
        /// </summary>
        /// <param name="twitterBrowser"></param>
        private static async void InjectReplyContextRemover(IWebBrowser twitterBrowser)
        {
            // remove the tweet guff
            if (Configuration.RemoveReplyContext)
            {
                InjectDynamicScript(twitterBrowser, "RemoveReplyContext", GetDynamicScriptSource("TwitterInAnApp.Scripts.RemoveReplyContext.html"));
            }
        }

        /// <summary>
        /// The javascript injection for video support
        /// </summary>
        /// <param name="twitterBrowser"></param>
        private static async void InjectVideoIntercept(IWebBrowser twitterBrowser)
        {
            string source;
            // video support
            if (Configuration.EnableVideoSupport)
            {
                source = GetDynamicScriptSource("TwitterInAnApp.Scripts.VideoChecker.html");
                // bool.ToString gives "True" or "False"; lowercasing turns it into the JavaScript
                // literal true or false.
                InjectDynamicScript(twitterBrowser, "VideoChecker", source.Replace("[[OPEN_VIDEOS_EXTERNALLY]]", Configuration.OpenVideoLinksExternally.ToString().ToLower()));
            }
        }

        /// <summary>
        /// The javascript injection for mouse tracking
        /// </summary>
        /// <param name="twitterBrowser"></param>
        private static async void InjectMouseTracker(IWebBrowser twitterBrowser)
        {
            InjectDynamicScript(twitterBrowser, "MouseTracker", GetDynamicScriptSource("TwitterInAnApp.Scripts.MouseTracker.html"));
        }

        /// <summary>
        /// The javascript injection for hash tag tracking
        /// </summary>
        /// <param name="twitterBrowser"></param>
        private static async void InjectReplyHashTagTracker(IWebBrowser twitterBrowser)
        {
            if (Configuration.IncludeHashTagsInReplies)
            {
                InjectDynamicScript(twitterBrowser, "ReplyHashtagChecker", GetDynamicScriptSource("TwitterInAnApp.Scripts.ReplyHashTagChecker.html"));
            }
        }

        /// <summary>
        /// The javascript injection for popping the reply context out (if applicable)
        /// </summary>
        /// <param name="twitterBrowser"></param>
        private static async void InjectReplyPopout(IWebBrowser twitterBrowser)
        {
            if (Configuration.ReplyUsingFullComposer)
            {
                InjectDynamicScript(twitterBrowser, "ReplyContextChecker", GetDynamicScriptSource("TwitterInAnApp.Scripts.ReplyToPopout.html"));
            }
        }

        /// <summary>
        /// The javascript injection for trends
        /// </summary>
        /// <param name="twitterBrowser"></param>
        private static async void InjectTrendScript(IWebBrowser twitterBrowser)
        {
            InjectDynamicScript(twitterBrowser, "TrendScript", GetDynamicScriptSource("TwitterInAnApp.Scripts.TrendScript.html"));
        }
    }
}
