using System;
using System.Collections.Generic;
using System.Drawing;

namespace TwitterInAnApp
{
    /// <summary>
    /// One dashboard column with its notification settings, its colours and the last item seen.
    /// Copied by binary serialisation in the settings dialog, so pending notifications are not
    /// part of the copy.
    /// </summary>
    [Serializable]
    public class TweetColumn
    {
        public string ColumnName { get; set; }
        public string AccountName { get; set; }

        [field: NonSerialized]
        public List<NotificationParser.Notification> Notifications { get; set; }

        public bool EnableNotifications { get; set; }
        public bool PlaySound { get; set; }
        public bool FlashWindow { get; set; }
        public bool AlwaysNotify { get; set; }
        public string LastDataKey { get; set; }
        public string LastTimestamp { get; set; }
        public Color BackgroundColor { get; set; }
        public Color TextColor { get; set; }
        public bool IsMessageColumn { get; set; }
        public int ArticleCount { get; set; }
    }
}
