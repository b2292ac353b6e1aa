/*
 * Handles CefSharp's request callbacks for the app's browser. Its only active work happens on
 * navigation: OnBeforeBrowse calls SetWindowIcon, which gets the native window handle, loads the
 * icon file into _windowIcon and sends WM_SETICON to that window. The other callbacks return
 * false, null or Continue, or do nothing, which leaves each request, response and prompt to the
 * browser's own handling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using CefSharp;

namespace TwitterInAnApp
{
    public class RequestHandler : IRequestHandler
    {
        /// <summary>
        /// Win32 message and wParam values. SetWindowIcon passes ICON_BIG, so only the large icon,
        /// as shown in the taskbar and Alt+Tab, is replaced.
        /// </summary>
        private const int WM_SETICON = 0x0080;
        private const int ICON_SMALL = 0x00;
        private const int ICON_BIG = 0x01;

        /// <summary>
        /// CharSet.Auto picks the Unicode entry point on current Windows, so the string is passed
        /// as UTF-16.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SetWindowText(IntPtr hwnd, string lpString);


        /// <summary>
        /// For WM_SETICON the return value is the window's previous icon handle, which the caller
        /// ignores.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hwnd, int message, int wParam, IntPtr lParam);

        /// <summary>
        /// Stays null when loading the icon throws, so the next navigation tries to load the file
        /// again.
        /// </summary>
        private Icon _windowIcon;

        /// <summary>
        /// Sets the large window icon from the app folder's Images directory. Any failure, such as
        /// a missing icon file, is swallowed so navigation is not affected.
        /// </summary>
        private void SetWindowIcon(IBrowser browser)
        {
            try
            {
                // The host's native window handle is the target of the WM_SETICON message.
                var handle = browser.GetHost().GetWindowHandle();
                var iconFile = Path.Combine(ApplicationUtility.ApplicationPath(), @"Images\TwitterLogoTransparent.ico");
                // One Icon is kept for every navigation, because the window keeps using its handle.
                _windowIcon = _windowIcon ?? new Icon(iconFile);
                SendMessage(handle, RequestHandler.WM_SETICON, RequestHandler.ICON_BIG, _windowIcon.Handle);
            }
            catch (Exception)
            {
            }
        }

        public Dictionary<string, DateTime> TwitterResourceRequestCache = new Dictionary<string, DateTime>();
        public bool GetAuthCredentials(IWebBrowser browserControl, IBrowser browser, IFrame frame, bool isProxy, string host,
            int port, string realm, string scheme, IAuthCallback callback)
        {
            // Returning false cancels the authentication request, so no credentials are supplied.
            return false;
        }

        /// <summary>
        /// Resets the icon on each navigation. Returning false lets the navigation go ahead.
        /// </summary>
        public bool OnBeforeBrowse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request,
            bool isRedirect)
        {
            SetWindowIcon(browser);
            return false;
        }

        /// <summary>
        /// Every resource load is allowed to continue unchanged.
        /// </summary>
        public CefReturnValue OnBeforeResourceLoad(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request,
            IRequestCallback callback)
        {
            var result = CefReturnValue.Continue;
            return result;
        }

        /// <summary>
        /// Returning false does not accept the certificate, so the request is cancelled.
        /// </summary>
        public bool OnCertificateError(IWebBrowser browserControl, IBrowser browser, CefErrorCode errorCode, string requestUrl,
            ISslInfo sslInfo, IRequestCallback callback)
        {
            return false;
        }

        public bool OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl,
            WindowOpenDisposition targetDisposition, bool userGesture)
        {
            // Returning false lets the tab's URL open in the normal way.
            return false;
        }

        public void OnPluginCrashed(IWebBrowser browserControl, IBrowser browser, string pluginPath)
        {
        }

        public bool OnProtocolExecution(IWebBrowser browserControl, IBrowser browser, string url)
        {
            // Returning false means the external protocol handler is not launched for the URL.
            return false;
        }

        public bool OnQuotaRequest(IWebBrowser browserControl, IBrowser browser, string originUrl, long newSize,
            IRequestCallback callback)
        {
            // Returning false cancels the storage quota request at once.
            return false;
        }

        public void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status)
        {
        }

        public void OnRenderViewReady(IWebBrowser browserControl, IBrowser browser)
        {
        }

        public void OnResourceLoadComplete(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request,
            IResponse response, UrlRequestStatus status, long receivedContentLength)
        {
        }

        public void OnResourceRedirect(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request,
            ref string newUrl)
        {
        }

        /// <summary>
        /// Returning false leaves every response unchanged.
        /// </summary>
        public bool OnResourceResponse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request,
            IResponse response)
        {
            if (request.Url.EndsWith("twitterinanappcustom.css"))
            {
            }

            return false;
        }

        public IResponseFilter GetResourceResponseFilter(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            // Returning null attaches no filter, so each response body reaches the page unchanged.
            return null;
        }
    }
}
