// Stand-in for CefSharp's browser objects: one loaded page per browser, read as text. No script runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace CefSharp
{
    public interface IWebBrowser : IDisposable
    {
        event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        string Address { get; }
        bool IsBrowserInitialized { get; }
        bool IsLoading { get; }
        IBrowser GetBrowser();
        void Load(string url);
    }

    public interface IBrowser
    {
        IFrame MainFrame { get; }
        bool HasDocument { get; }
        IBrowserHost GetHost();
        List<string> GetFrameNames();
        IFrame GetFrame(string name);
    }

    public interface IBrowserHost
    {
        IntPtr GetWindowHandle();
    }

    public interface IFrame
    {
        string Name { get; }
        string Url { get; }
        Task<string> GetSourceAsync();
        Task<JavascriptResponse> EvaluateScriptAsync(string script);
    }

    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(IBrowser browser, bool isLoading)
        {
            Browser = browser;
            IsLoading = isLoading;
        }

        public IBrowser Browser { get; private set; }
        public bool IsLoading { get; private set; }
    }

    public interface IRequest
    {
        string Url { get; }
    }

    public static class WebBrowserExtensions
    {
        public static IFrame GetMainFrame(this IWebBrowser browser)
        {
            return browser.GetBrowser().MainFrame;
        }

        public static void Reload(this IWebBrowser browser)
        {
            browser.Load(browser.Address);
        }

        public static void ShowDevTools(this IWebBrowser browser)
        {
            // Only writes a line to the console; in CefSharp this opens the developer tools
            // window.
            Console.WriteLine("Developer tools are not part of the browser stand-in ({0}).", browser.Address);
        }
    }

    /// <summary>
    /// The page of one browser: its address, its loading state, and the text behind it.
    /// </summary>
    internal sealed class PageHost : IBrowser, IFrame, IBrowserHost, IRequest
    {
        private readonly Action<LoadingStateChangedEventArgs> _raise;

        internal PageHost(Action<LoadingStateChangedEventArgs> raise)
        {
            _raise = raise;
        }

        internal bool IsInitialized { get; private set; }
        internal bool IsLoading { get; private set; }
        public string Url { get; private set; }
        public string Name { get { return string.Empty; } }
        public bool HasDocument { get; private set; }
        public IFrame MainFrame { get { return this; } }

        internal void Load(string url)
        {
            Url = url;
            IsLoading = true;
            _raise(new LoadingStateChangedEventArgs(this, true));

            Task.Run(() =>
            {
                Fetch(url);
                IsInitialized = true;
                IsLoading = false;
                HasDocument = true;
                _raise(new LoadingStateChangedEventArgs(this, false));
            });
        }

        public Task<string> GetSourceAsync()
        {
            var url = Url;
            // Reads the address again instead of giving the document as it now stands, as CefSharp
            // does.
            return Task.Run(() => Fetch(url));
        }

        /// <summary>
        /// The scripts the page was given, in order; none of them runs.
        /// </summary>
        internal List<string> EvaluatedScripts { get; } = new List<string>();

        public Task<JavascriptResponse> EvaluateScriptAsync(string script)
        {
            lock (EvaluatedScripts)
            {
                EvaluatedScripts.Add(script);
            }

            // Only records the script and reports success with no result; CefSharp runs the script
            // in the frame and returns its value or error.
            return Task.FromResult(new JavascriptResponse { Success = true });
        }

        public IBrowserHost GetHost() { return this; }
        /// <summary>
        /// Always zero here; in CefSharp this is the handle of the browser's window.
        /// </summary>
        public IntPtr GetWindowHandle() { return IntPtr.Zero; }
        public List<string> GetFrameNames() { return new List<string> { Name }; }
        public IFrame GetFrame(string name) { return this; }

        /// <summary>
        /// The text at an address; "" for about:, an empty address, or one that cannot be read.
        /// </summary>
        internal string Fetch(string url)
        {
            Uri uri;

            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.Scheme == "about")
            {
                return string.Empty;
            }

            try
            {
                if (uri.IsFile)
                {
                    return File.ReadAllText(uri.LocalPath);
                }

                ISchemeHandlerFactory factory;

                if (Cef.Schemes.TryGetValue(uri.Scheme, out factory))
                {
                    using (var reader = new StreamReader(factory.Create(this, this, uri.Scheme, this).Stream))
                    {
                        return reader.ReadToEnd();
                    }
                }

                using (var client = new WebClient { Encoding = System.Text.Encoding.UTF8 })
                {
                    return client.DownloadString(MapToOrigin(uri));
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("Browser stand-in could not load {0}: {1}", url, exception.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// With CEFSHARP_STANDIN_ORIGIN set, an address off this machine is read from
        /// origin/host/path instead, so the dashboard can be served locally.
        /// </summary>
        internal static Uri MapToOrigin(Uri uri)
        {
            var origin = Environment.GetEnvironmentVariable("CEFSHARP_STANDIN_ORIGIN");

            if (string.IsNullOrEmpty(origin) || uri.IsLoopback)
            {
                return uri;
            }

            return new Uri(origin.TrimEnd('/') + "/" + uri.Host + uri.PathAndQuery);
        }
    }
}
