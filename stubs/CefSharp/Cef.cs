// Stand-in for CefSharp (the embedded Chromium browser), a renderer that is not rebuilt here.
// It loads pages for real (http and https through WebClient, file: from disk, schemes registered
// in CefSettings through their factory) and runs no script. See README.md.
using System;
using System.Collections.Generic;
using System.IO;

namespace CefSharp
{
    public static class Cef
    {
        internal static readonly Dictionary<string, ISchemeHandlerFactory> Schemes =
            new Dictionary<string, ISchemeHandlerFactory>(StringComparer.OrdinalIgnoreCase);

        public static Action OnContextInitialized { get; set; }

        /// <summary>
        /// Always returns true and ignores both flags here; CefSharp's Initialize starts the
        /// browser process and returns false when that fails.
        /// </summary>
        public static bool Initialize(CefSettings settings, bool performDependencyCheck, bool browserProcessHandler)
        {
            foreach (var scheme in settings.Schemes)
            {
                Schemes[scheme.SchemeName] = scheme.SchemeHandlerFactory;
            }

            if (OnContextInitialized != null)
            {
                OnContextInitialized();
            }

            return true;
        }

        public static ICookieManager GetGlobalCookieManager()
        {
            return new CookieManager();
        }

        /// <summary>
        /// Does nothing here, unlike CefSharp, where it turns on high-DPI support for the process.
        /// </summary>
        public static void EnableHighDPISupport()
        {
        }

        /// <summary>
        /// Empty here; in CefSharp each call runs one pass of the browser's message loop.
        /// </summary>
        public static void DoMessageLoopWork()
        {
        }

        /// <summary>
        /// Empty here; CefSharp's Shutdown closes the browser process.
        /// </summary>
        public static void Shutdown()
        {
        }

        private class CookieManager : ICookieManager
        {
            /// <summary>
            /// Stores nothing here and only reports whether the folder exists; CefSharp's cookie
            /// manager sets where cookies are kept.
            /// </summary>
            public bool SetStoragePath(string path, bool persistSessionCookies)
            {
                return Directory.Exists(path);
            }
        }
    }

    public interface ICookieManager
    {
        bool SetStoragePath(string path, bool persistSessionCookies);
    }

    public class CefSettings
    {
        internal readonly List<CefCustomScheme> Schemes = new List<CefCustomScheme>();

        public string CachePath { get; set; }
        public int RemoteDebuggingPort { get; set; }
        public Dictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
        public LogSeverity LogSeverity { get; set; }

        public void RegisterScheme(CefCustomScheme scheme)
        {
            Schemes.Add(scheme);
        }
    }

    public class CefCustomScheme
    {
        public string SchemeName { get; set; }
        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
    }

    public interface ISchemeHandlerFactory
    {
        IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request);
    }

    public interface IResourceHandler
    {
        string MimeType { get; }
        Stream Stream { get; }
    }

    /// <summary>
    /// A response held in memory, as a scheme handler factory answers it.
    /// </summary>
    public class ResourceHandler : IResourceHandler
    {
        public string MimeType { get; private set; }
        public Stream Stream { get; private set; }

        public static ResourceHandler FromString(string text, string mimeType)
        {
            return new ResourceHandler
            {
                MimeType = mimeType,
                Stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text))
            };
        }
    }

    public interface IBrowserSettings
    {
    }

    public class BrowserSettings : IBrowserSettings
    {
        public CefState FileAccessFromFileUrls { get; set; }
        public CefState UniversalAccessFromFileUrls { get; set; }
        public CefState Plugins { get; set; }
        public CefState Databases { get; set; }
        public int WindowlessFrameRate { get; set; }
    }

    public class RequestContextSettings
    {
    }

    public class RequestContext
    {
        public RequestContext(RequestContextSettings settings)
        {
        }
    }

    public enum CefState { Default, Enabled, Disabled }

    public enum LogSeverity { Default, Verbose, Info, Warning, Error, Disable }

    public enum CefReturnValue { Cancel, Continue, ContinueAsync }

    public enum CefMenuCommand { NotFound = -1 }

    [Flags]
    public enum CefEventFlags { None = 0 }

    public enum WindowOpenDisposition { Unknown, CurrentTab, NewForegroundTab, NewBackgroundTab, NewPopup, NewWindow }

    public enum UrlRequestStatus { Unknown, Success, IoPending, Canceled, Failed }

    public enum CefErrorCode { None = 0, Failed = -2 }

    public enum CefTerminationStatus { AbnormalTermination, ProcessWasKilled, ProcessCrashed }
}
