/*
 * Loads a URL into an off-screen Chromium browser on a pool thread and hands the browser to a
 * callback once loading finishes. A timer started at construction bounds the wait: if it elapses
 * first, the timeout callback runs and the instance shuts down. Shutdown and the load both take
 * one lock. If Shutdown runs first, no browser is created; if it runs after creation, the browser
 * is disposed.
 */
using System.Threading.Tasks;
using System.Timers;
using CefSharp;
using CefSharp.OffScreen;

namespace OffScreenBrowser
{
    public class Browser
    {
        public delegate Task BrowserLoaded(Browser instance, IWebBrowser sender, string browserKey);
        public delegate void CloseBrowser(Browser instance);

        public delegate void TimeOut(Browser instance);

        private IWebBrowser _browser;
        private string _browserKey = string.Empty;
        /// <summary>
        /// Its 11-second interval is set in the constructor. Finishing the load stops it; if it
        /// elapses first, it shuts this instance down.
        /// </summary>
        private Timer _lifespanTimer = new Timer();
        // The load runs on a pool thread and the timeout on a timer thread: both go through this
        // lock to reach _browser.
        private readonly object _browserLock = new object();
        /// <summary>
        /// Set by Shutdown under the lock, so a load that has not yet created its browser skips
        /// creating one.
        /// </summary>
        private bool _isShutdown = false;

        public Browser(string offscreenUrl, string browserKey, BrowserLoaded onBrowserLoaded, CloseBrowser onShutdown)
        {
            _browser = null;
            _browserKey = browserKey;
            OnBrowserLoaded = onBrowserLoaded;
            OnShutdown = onShutdown;

            _lifespanTimer.Interval = 11 * 1000;
            _lifespanTimer.Elapsed += _lifespanTimer_Elapsed;
            _lifespanTimer.Start();

            // Loading runs on a pool thread, so the constructor returns before _browser is set; a
            // Shutdown called early keeps the load from making a browser at all.
            Task.Run(() => { LoadUrl(offscreenUrl); });
        }

        public BrowserLoaded OnBrowserLoaded { get; set; }
        public TimeOut OnTimeout { get; set; }
        public CloseBrowser OnShutdown { get; set; }

        /// <summary>
        /// Stops the timer so it fires only once, reports the timeout, then takes the same Shutdown
        /// path as an explicit call, so OnShutdown runs after OnTimeout.
        /// </summary>
        private void _lifespanTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _lifespanTimer.Stop();

            if(OnTimeout != null)
            {
                OnTimeout(this);
            }

            Shutdown();
        }

        private async void LoadUrl(string offscreenUrl)
        {
            var browserSettings = new BrowserSettings();
            browserSettings.WindowlessFrameRate = 1;

            var requestContext = new RequestContext(new RequestContextSettings());

            lock (_browserLock)
            {
                if (_isShutdown)
                {
                    return;
                }

                // Created while the lock is held, so Shutdown either finds the flag set beforehand
                // or finds this browser afterwards and disposes it.
                _browser = new ChromiumWebBrowser(offscreenUrl, browserSettings, requestContext, true);

                _browser.LoadingStateChanged += BrowserOnLoadingStateChanged;
            }
        }

        /// <summary>
        /// The handler unsubscribes itself, so only the first transition to not-loading is handled.
        /// </summary>
        private void BrowserOnLoadingStateChanged(object sender, LoadingStateChangedEventArgs loadingStateChangedEventArgs)
        {
            if (!loadingStateChangedEventArgs.IsLoading)
            {
                lock (_browserLock)
                {
                    // A browser shut down meanwhile is not handed on.
                    if (_browser == null)
                    {
                        return;
                    }

                    _browser.LoadingStateChanged -= BrowserOnLoadingStateChanged;
                    _lifespanTimer.Stop();
                    // This runs while the lock is held, so a timer-driven Shutdown waits for it.
                    // The returned Task is not awaited, so only its synchronous part runs under
                    // the lock.
                    OnBrowserLoaded(this, _browser, _browserKey);
                }
            }
        }

        /// <summary>
        /// OnShutdown is invoked outside the lock on every call, including repeated ones.
        /// </summary>
        public void Shutdown()
        {
            lock (_browserLock)
            {
                _isShutdown = true;

                if (_browser != null)
                {
                    _browser.Dispose();
                }

                _browser = null;
            }

            if (OnShutdown != null)
            {
                OnShutdown(this);
            }
        }
    }
}
