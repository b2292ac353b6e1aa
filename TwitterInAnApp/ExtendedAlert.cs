/*
 * Shows new notifications in a borderless popup that hosts a browser. SetupWindow copies the
 * dashboard page's style and stylesheet-link elements, and UpdateNotifications (which Show also
 * calls) stores the list, resets the carousel and renders. Rendering writes an HTML page grouped
 * by column header to a temp file and loads it. The page's onload script then reports its height
 * through the registered handler so the window can fit it. With the carousel on, a timer steps
 * through the items one at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using CefSharp.WinForms;

namespace TwitterInAnApp
{
    /// <summary>
    /// The extended notice: the new items themselves, shown in a small browser with the dashboard
    /// page's stylesheets. With the content carousel on it shows one item at a time.
    /// </summary>
    public class ExtendedAlert : AnimatingForm
    {
        /// <summary>
        /// Milliseconds between carousel steps; the Windows Forms timer ticks on the UI thread.
        /// </summary>
        private const int CarouselInterval = 5000;

        private readonly ChromiumWebBrowser _browser;
        private readonly Timer _carouselTimer = new Timer();
        /// <summary>
        /// One fixed file in the temp folder, overwritten by every render.
        /// </summary>
        private readonly string _pagePath = Path.Combine(Path.GetTempPath(), "twitterinanapp_notifications.html");
        private List<NotificationParser.Notification> _notifications = new List<NotificationParser.Notification>();
        private string _pageStyles = string.Empty;
        /// <summary>
        /// Only ever grows; RenderNotifications takes it modulo the item count, so it never needs
        /// wrapping.
        /// </summary>
        private int _carouselIndex = 0;

        public bool IsInitialized { get; set; } = false;

        public ExtendedAlert(Form parentWindow) : base(parentWindow, true)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(400, 300);
            Text = "New Activity";

            _browser = new ChromiumWebBrowser(string.Empty) { Dock = DockStyle.Fill };
            // With camel-case names on, a .NET method SizeWindow is seen by script as sizeWindow,
            // the name the page's onload script calls on this object.
            _browser.RegisterAsyncJsObject("extendednotificationhandler", new ExtendedNotificationHandler { Owner = this }, true);
            Controls.Add(_browser);

            _carouselTimer.Interval = CarouselInterval;
            _carouselTimer.Tick += (sender, e) =>
            {
                _carouselIndex++;
                RenderNotifications();
            };
        }

        /// <summary>
        /// Keeps the stylesheets of the dashboard page, so the items look as they do there.
        /// </summary>
        public void SetupWindow(string pageSource)
        {
            var document = new HtmlAgilityPack.HtmlDocument();
            // A null source is read as empty, which leaves no styles.
            document.LoadHtml(pageSource ?? string.Empty);

            // Keeps style elements and link elements whose rel contains "stylesheet" (any case),
            // as raw HTML in document order.
            _pageStyles = string.Concat(document.DocumentNode.Descendants()
                .Where(node => node.Name == "style" ||
                               (node.Name == "link" && node.GetAttributeValue("rel", string.Empty).ToLower().Contains("stylesheet")))
                .Select(node => node.OuterHtml));

            IsInitialized = true;
        }

        public void Show(Form parentWindow, List<NotificationParser.Notification> notifications)
        {
            UpdateNotifications(notifications);
        }

        public void UpdateNotifications(List<NotificationParser.Notification> notifications)
        {
            _notifications = notifications;
            // Each new list starts the carousel again at its first item.
            _carouselIndex = 0;

            // The setting is read on every update, so switching the carousel on or off takes
            // effect with the next update.
            if (Configuration.EnableContentCarousel)
            {
                _carouselTimer.Start();
            }
            else
            {
                _carouselTimer.Stop();
            }

            RenderNotifications();
            ResizeWindow(Height);
        }

        /// <summary>
        /// Called by the notice page with the height of its content.
        /// </summary>
        public void CheckContainerSize(int height)
        {
            // Zero, negative and unchanged heights are ignored, so a repeated report causes no
            // resize.
            if (height > 0 && height != Height)
            {
                ResizeWindow(height);
            }
        }

        public void ResetNotification()
        {
            // Stopping the timer first keeps it from re-rendering while the popup animates out.
            _carouselTimer.Stop();
            AnimateOut();
        }

        private void RenderNotifications()
        {
            var shown = _notifications;

            if (Configuration.EnableContentCarousel && _notifications.Count > 0)
            {
                // For example, 3 items and an index of 4 show item 4 % 3 = 1, the second item.
                shown = new List<NotificationParser.Notification> { _notifications[_carouselIndex % _notifications.Count] };
            }

            var page = new StringBuilder();
            page.Append("<html><head>").Append(_pageStyles).Append("</head><body>");

            // GroupBy keeps the order in which headers first appear. Headers are HTML-encoded, but
            // each notification's Html is inserted as it is.
            foreach (var column in shown.GroupBy(notification => notification.ColumnHeader))
            {
                page.AppendFormat("<h3 class=\"column-heading\">{0}</h3>", WebUtility.HtmlEncode(column.Key));

                foreach (var notification in column)
                {
                    page.AppendFormat("<article class=\"stream-item\">{0}</article>", notification.Html);
                }
            }

            page.Append("<script>window.onload = function() { extendednotificationhandler.sizeWindow(document.body.scrollHeight); };</script>");
            page.Append("</body></html>");

            File.WriteAllText(_pagePath, page.ToString());
            _browser.Load(new Uri(_pagePath).AbsoluteUri);
        }
    }
}
