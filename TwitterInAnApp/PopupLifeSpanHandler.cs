/*
 * A CefSharp lifespan handler that decides, for each popup, whether to open the URL outside the
 * embedded browser. Only OnBeforePopup does any work: it cancels the popup whenever the link goes
 * external.
 */
using CefSharp;
using System;
using System.Diagnostics;

namespace TwitterInAnApp
{
    public class PopupLifeSpanHandler : ILifeSpanHandler
    {
        public bool DoClose(IWebBrowser browserControl, IBrowser browser)
        {
            return false;
        }

        public void OnAfterCreated(IWebBrowser browserControl, IBrowser browser)
        {
        }

        public void OnBeforeClose(IWebBrowser browserControl, IBrowser browser)
        {
        }

        public bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            bool cancelled = false;
            // Matching is a lowercase substring test, so a URL that only mentions these hosts in
            // its path or query also counts.
            bool isTwitter = targetUrl.ToLower().Contains("twitter.com") || targetUrl.ToLower().Contains("twimg.com");
            
            // if a twitter link open it on the browser, otherwise open it with default external browser
            bool openExternal = (isTwitter && Configuration.OpenTwitterLinksInExternalBrowser || (!isTwitter && targetUrl.ToLower() != "chrome-devtools://devtools/inspector.html"));

            if (openExternal)
            {
                // Only absolute http, https and mailto URLs are launched. Any other external URL
                // is dropped.
                if (IsSafeExternalUrl(targetUrl))
                    Process.Start(targetUrl);
                // The popup is cancelled even when the scheme check fails, so such links open
                // nowhere.
                cancelled = true;
            }
            
            newBrowser = null;
            
            return cancelled; 
        }

        static bool IsSafeExternalUrl(string url)
        {
            Uri uri;

            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                return false;

            return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto;
        }
    }
}
