// Stand-in for CefSharp's WinForms and off-screen browsers, built on the page loader in Browser.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    /// <summary>
    /// Starts loading its address once its window exists, as the real control does.
    /// </summary>
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private readonly PageHost _page;
        private readonly string _initialAddress;

        public ChromiumWebBrowser(string address)
        {
            _initialAddress = address;
            _page = new PageHost(OnLoadingStateChanged);
        }

        private void OnLoadingStateChanged(LoadingStateChangedEventArgs args)
        {
            LoadingStateChanged?.Invoke(this, args);

            if (IsHandleCreated)
            {
                BeginInvoke((Action)Invalidate);
            }
        }

        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        public IDownloadHandler DownloadHandler { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public BrowserSettings BrowserSettings { get; set; }

        public string Address { get { return _page.Url ?? _initialAddress; } }
        public bool IsBrowserInitialized { get { return _page.IsInitialized; } }
        public bool IsLoading { get { return _page.IsLoading; } }

        public IBrowser GetBrowser() { return _page; }

        public void Load(string url)
        {
            _page.Load(url);
        }

        public List<string> EvaluatedScripts
        {
            get
            {
                lock (_page.EvaluatedScripts)
                {
                    return _page.EvaluatedScripts.ToList();
                }
            }
        }

        /// <summary>
        /// Kept for the page's scripts to call; the stand-in runs no script, so nothing calls it.
        /// </summary>
        public void RegisterAsyncJsObject(string name, object objectToBind, bool camelCaseJavascriptNames)
        {
        }

        /// <summary>
        /// Nothing is rendered: the area shows which address is loaded.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, string.Format("{0}{1}", Address, IsLoading ? " (loading)" : string.Empty), Font, new System.Drawing.Point(8, 8), ForeColor);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (_page.Url == null)
            {
                Load(_initialAddress);
            }
        }
    }
}

namespace CefSharp.OffScreen
{
    /// <summary>
    /// Creates its browser in the background, then loads its address.
    /// </summary>
    public class ChromiumWebBrowser : IWebBrowser
    {
        private readonly PageHost _page;

        public ChromiumWebBrowser(string address, BrowserSettings browserSettings, RequestContext requestContext, bool automaticallyCreateBrowser)
        {
            _page = new PageHost(args => LoadingStateChanged?.Invoke(this, args));
            // Browser creation takes a moment in the real library too; callers subscribe first.
            Task.Delay(100).ContinueWith(task => Load(address));
        }

        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        public string Address { get { return _page.Url; } }
        public bool IsBrowserInitialized { get { return _page.IsInitialized; } }
        public bool IsLoading { get { return _page.IsLoading; } }

        public IBrowser GetBrowser() { return _page; }

        public void Load(string url)
        {
            _page.Load(url);
        }

        public void Dispose()
        {
        }
    }
}
