/*
 * Adds or removes the program's stylesheet link in the main frame through evaluated scripts keyed
 * on the id twiap_customcss; the scripts are not awaited, so calls return before the page changes.
 */
using CefSharp;

namespace TwitterInAnApp
{
    /// <summary>
    /// Adds and removes the program's stylesheet link in the dashboard page; the stylesheet
    /// itself is answered by CustomSchemeHandlerFactory.
    /// </summary>
    public static class TwitterCSSHacks
    {
        public const string StylesheetUrl = "custom://twitterinanappcustom.css";

        public static void ApplyCSS(IWebBrowser browser)
        {
            // The id check stops repeat calls stacking links; the timestamp query gives each new
            // link a fresh address.
            var scriptText = @"(function() { if (document.getElementById('twiap_customcss') == null) { var link = document.createElement('link'); link.id = 'twiap_customcss'; link.rel = 'stylesheet'; link.href = '[[0]]?' + new Date().getTime(); document.head.appendChild(link); } return true; }) ();";

            browser.GetMainFrame().EvaluateScriptAsync(scriptText.Replace("[[0]]", StylesheetUrl));
        }

        public static void ClearCSS(IWebBrowser browser)
        {
            browser.GetMainFrame().EvaluateScriptAsync(@"(function() { var link = document.getElementById('twiap_customcss'); if (link != null) { link.parentNode.removeChild(link); } return true; }) ();");
        }
    }
}
