/*
 * Scans TweetDeck page HTML for new notifications, one column at a time, and keeps them on a
 * static registry of TweetColumn entries. HasNewTwitterNotifications loads the page with
 * HtmlAgilityPack, CheckColumn matches each column section to a registered entry (creating and
 * configuring it on first sight), and GetTwitterContainerNotifications walks that section's
 * articles, classifying each by its data-key through GetMethod. A per-column baseline of last key
 * and timestamp, saved through Configuration, decides which articles count as new, and the first
 * pass for a column only sets that baseline. The Notifications property flattens every column's
 * list for callers, and ClearNotifications empties them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using HtmlAgilityPack;

namespace TwitterInAnApp
{

    public static class NotificationParser
    {
        #region Tweetdeck

        /// <summary>
        /// Empties each registered column's list but keeps the columns and their
        /// LastDataKey/LastTimestamp baselines, so the next scan still compares against the same
        /// baseline.
        /// </summary>
        public static void ClearNotifications()
        {
            foreach (var col in TweetColumns)
            {
                col.Notifications = new List<Notification>();
            }
        }

        public static bool HasTweetDeckUpdate { get; set; }

        public static bool HasTweetDeckUpdateBeenNotified { get; set; }

        public static List<TweetColumn> TweetColumns { get => _columns; set => _columns = value; }
        /// <summary>
        /// Shared, process-wide registry: CheckColumn appends to it, and Notifications and
        /// ClearNotifications read it; assigning TweetColumns swaps out the whole list.
        /// </summary>
        private static List<TweetColumn> _columns = new List<TweetColumn>();

        /// <summary>
        /// Returns true when at least one enabled column produced new items, which are appended to
        /// that column's list. Sections without a class attribute are passed over.
        /// </summary>
        public static bool HasNewTwitterNotifications(string pageSource, ref bool startupCheck,
            bool testNotifications = false)
        {
            var hasNewNotifications = false;
            var htmlDoc = new HtmlDocument();
            htmlDoc.LoadHtml(pageSource);
            // A column is any section element whose class contains js-column, compared in any
            // case.
            var notificationColumns = htmlDoc.DocumentNode.Descendants("section")
                .Where(section => section.Attributes["class"] != null && section.Attributes["class"].Value.ToLower().Contains("js-column")).ToList();
            var notificationCount = Notifications.Count;
            if (notificationColumns != null)
            {
                // ToList never yields null, so startupCheck is cleared on every call, even when
                // the page has no columns at all.
                startupCheck = false;

                foreach (var columnNode in notificationColumns)
                {
                    // Null comes back when the section has no column-head-title span, and such
                    // sections are ignored.
                    var config = CheckColumn(columnNode);
                    if (config != null)
                    {
                        // Columns with notifications switched off are still registered by
                        // CheckColumn but never scanned, so their baselines do not move.
                        if (config.EnableNotifications)
                        {
                            if (config.Notifications == null)
                            {
                                config.Notifications = new List<Notification>();
                            }
                            var newNotifications = GetTwitterContainerNotifications(columnNode, config, testNotifications);
                            if (newNotifications.Count > 0)
                            {
                                hasNewNotifications = true;
                                // New items are appended, so a column's list grows across calls
                                // until ClearNotifications replaces it.
                                config.Notifications.AddRange(newNotifications);
                            }
                        }
                    }
                }
            }
            return hasNewNotifications;
        }

        /// <summary>
        /// Finds the registered column for a section by header text and account name, both compared
        /// case-insensitively, or registers a new one. The account is the trimmed text of the first
        /// span whose class contains attribution (case-sensitive), or empty if there is none; the
        /// header text is used untrimmed. Returns null, registering nothing, when no span class
        /// contains column-head-title.
        /// </summary>
        public static TweetColumn CheckColumn(HtmlNode columnNode)
        {
            TweetColumn result = null;
            var accountName = string.Empty;
            var accountHtml = columnNode.Descendants("span").FirstOrDefault(span =>
                span.Attributes["class"] != null &&
                span.Attributes["class"].Value.Contains("attribution"));
            if (accountHtml != null)
            {
                accountName = accountHtml.InnerText.Trim();
            }
            var columnHeader = columnNode.Descendants("span").FirstOrDefault(item =>
                item.Attributes["class"] != null && item.Attributes["class"].Value != null &&
                item.Attributes["class"].Value.ToString().ToLower().Contains("column-head-title"));
            var columnH1 = columnNode.Descendants("h1").FirstOrDefault();
            if (columnHeader != null)
            {
                result =
                    _columns.FirstOrDefault(col =>
                        col.ColumnName.ToLower() == columnHeader.InnerText.ToLower() &&
                        col.AccountName.ToLower() == accountName.ToLower());
                if (result == null)
                {
                    result = new TweetColumn()
                    {
                        ColumnName = columnHeader.InnerText,
                        AccountName = accountName,
                    };
                    // A column counts as a message column when its first h1 has a class containing
                    // messages; this flag is only set when the entry is first created.
                    if (columnH1 != null)
                    {
                        result.IsMessageColumn = columnH1.Attributes["class"] != null && columnH1.Attributes["class"].Value.Contains("messages");
                    }
                    _columns.Add(result);
                    // The entry is handed to Configuration.GetColumnConfiguration only after it is
                    // in the registry and its name and account are set.
                    Configuration.GetColumnConfiguration(result);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a fresh flat list on every read, column by column in registry order, skipping
        /// columns whose list is null; adding to or removing from the returned list does not change
        /// any column's list.
        /// </summary>
        public static List<Notification> Notifications
        {
            get
            {
                var result = new List<Notification>();
                try
                {
                    foreach (var col in _columns)
                    {
                        if (col.Notifications != null)
                        {
                            result.AddRange(col.Notifications);
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                return result;
            }
        }

        #endregion

        #region Facebook

        /// <summary>
        /// Always reports no new items and leaves startupCheck unchanged.
        /// </summary>
        public static bool HasNewFacebookNotifications(string pageSource, ref bool startupCheck,
            bool testNotifications = false)
        {
            return false;
        }

        #endregion
        
        /// <summary>
        /// Turns a millisecond Unix timestamp into a DateTime of unspecified kind, dropping the
        /// sub-second part by integer division: 1500 gives one second past the epoch. Text that
        /// doesn't parse as a long returns the epoch itself.
        /// </summary>
        public static DateTime GetDate(string javaScriptTimeStamp)
        {
            var result = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            long l;
            if (Int64.TryParse(javaScriptTimeStamp, out l))
            {
                result = result.AddSeconds(l / 1000);
            }
            return result;
        }

        /// <summary>
        /// Current UTC time as milliseconds since the Unix epoch, fractional part included, on the
        /// same scale as JavaScript's Date.now.
        /// </summary>
        private static double GetJavascriptDate()
        {
            return DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        /// <summary>
        /// Collects the new notifications from one column section. The section needs a data-column
        /// attribute and a span whose class is exactly column-head-title (unlike the substring
        /// match in CheckColumn); without both, an empty list comes back. The column's stored
        /// LastDataKey and LastTimestamp act as the baseline, and this method rewrites and saves
        /// them as it goes.
        /// </summary>
        private static List<Notification> GetTwitterContainerNotifications(HtmlNode interactionContainer,
            TweetColumn columnConfiguration, bool forTestNotifications = false)
        {
            var result = new List<Notification>();
            var columnHeader = string.Empty;
            var columnName = string.Empty;
            string lastKey = string.Empty;
            string lastTimestamp = string.Empty;
            string lastActionTime = string.Empty;
            // gets the column name before we go spelunking
            var columnAccount = interactionContainer.Descendants("span").FirstOrDefault(span =>
                span.Attributes["class"] != null &&
                span.Attributes["class"].Value.Contains("attribution"));
            var accountName = String.Empty;
            if (columnAccount != null)
                accountName = columnAccount.InnerText.Trim();

            var columnAttribute = interactionContainer.Attributes.FirstOrDefault(attribute =>
                attribute.Name.ToLower() == "data-column");
            var columnHeaderSpan = interactionContainer.Descendants("span").FirstOrDefault(span =>
                span.Attributes["class"] != null && span.Attributes["class"].Value == "column-head-title");
            var columnH1 = interactionContainer.Descendants("h1").FirstOrDefault();
            var isMessageColumn = false;
            var isFollowerColumn = false;
            if (columnH1 != null)
            {
                isMessageColumn = columnH1.Attributes["class"] != null && columnH1.Attributes["class"].Value.Contains("messages");
            }
            if (columnAttribute != null && columnHeaderSpan != null)
            {

                {

                    columnName = columnHeaderSpan.InnerText.Trim();
                    // Label carried by every notification: a column named Home under account x
                    // gives "Home (x)".
                    columnHeader = $"{columnName} ({accountName})";
                    lastKey = columnConfiguration.LastDataKey;
                    lastTimestamp = columnConfiguration.LastTimestamp;
                    // Articles without a data-key attribute are passed over.
                    var articles = interactionContainer.Descendants("article").Where(article =>
                        article.Attributes["data-key"] != null && !string.IsNullOrEmpty(article.Attributes["data-key"].Value));
                    // ArticleCount records how many keyed articles were found, whether or not any
                    // of them are new.
                    columnConfiguration.ArticleCount = articles.Count();
                    if (articles.Any())
                    {
                        var tweetArticleTop = articles.FirstOrDefault();
                        if (tweetArticleTop != null)
                        {
                            var tweetTimestamp = tweetArticleTop.Descendants("div").FirstOrDefault(div =>
                                div.Attributes["class"] != null &&
                                !string.IsNullOrEmpty(div.Attributes["class"].Value) &&
                                div.Attributes["class"].Value.ToLower() == "twiaptimestamp");
                            if (tweetTimestamp != null)
                            {
                                lastActionTime = tweetTimestamp.InnerText;
                            }
                        }
                    }

                    var artCount = 0;
                    // Articles are visited in document order, and the loop stops at the first one
                    // already known, so nothing below it is examined; artCount is the 1-based
                    // position used by the Favourite rule further down.
                    foreach (var article in articles)
                    {
                        var isNewer = false;
                        artCount++;
                        var tweetTime = article.Descendants("time").FirstOrDefault();
                        var tweetTimestamp = article.Descendants("div").FirstOrDefault(div =>
                            div.Attributes["class"] != null && !string.IsNullOrEmpty(div.Attributes["class"].Value) &&
                            div.Attributes["class"].Value.ToLower() == "twiaptimestamp");
                        var isUnread = article.Attributes["class"] != null &&
                                       article.Attributes["class"].Value.ToLower().Contains("is-unread");
                        var tweetContext =
                            article.Descendants().FirstOrDefault(item =>
                                item.Attributes["class"] != null && item.Attributes["class"].Value != null &&
                                item.Attributes["class"].Value.ToLower().Contains("tweet-context"));
                        var userDetails =
                            article.Descendants().FirstOrDefault(item =>
                                item.Attributes["class"] != null && item.Attributes["class"].Value != null &&
                                item.Attributes["class"].Value.ToLower().Contains("account-link"));
                        var inlineUserDetails =
                            article.Descendants("span").FirstOrDefault(item =>
                                item.Attributes["class"] != null && item.Attributes["class"].Value != null &&
                                item.Attributes["class"].Value.ToLower().Contains("account-inline"));

                        var tweetDataKey = article.Attributes["data-key"] != null
                            ? article.Attributes["data-key"].Value
                            : string.Empty;
                        // The time comes from the time element's data-time, then from a
                        // twiaptimestamp div's text, then from the current time. A failed TryParse
                        // sets the value to 0, so an unparsable stamp ends up as 0 rather than
                        // staying -1.
                        var tweetTimeMilliseconds = -1L;
                        if (tweetTime != null)
                        {
                            Int64.TryParse(tweetTime.Attributes["data-time"].Value, out tweetTimeMilliseconds);
                        }
                        else
                        {
                            if (tweetTimestamp != null)
                            {
                                Int64.TryParse(tweetTimestamp.InnerText, out tweetTimeMilliseconds);
                            }
                            else
                            {
                                // Fallback when the article has no stamp at all: now in
                                // milliseconds, cut at the decimal point, so 1234.56 becomes 1234.
                                var ticksAsString = GetJavascriptDate()
                                    .ToString(CultureInfo.InvariantCulture);
                                if (ticksAsString.IndexOf(".", StringComparison.Ordinal) > 0)
                                {
                                    ticksAsString = ticksAsString.Substring(0,
                                        ticksAsString.IndexOf(".", StringComparison.Ordinal));
                                }
                                Int64.TryParse(ticksAsString, out tweetTimeMilliseconds);
                            }
                        }

                        // In message columns the time is appended to the key, so key abc at 1500
                        // becomes abc-1500, and the same conversation gets a new key whenever its
                        // time changes.
                        if (isMessageColumn)
                        {
                            tweetDataKey = $"{tweetDataKey}-{tweetTimeMilliseconds.ToString()}";
                        }
                        else if (tweetDataKey.ToLower().StartsWith("follow"))
                        {
                            isFollowerColumn = true;
                        }
                        else if (tweetDataKey.IndexOf("_") == -1 && tweetDataKey.IndexOf("-") == -1)
                        {
                            if (tweetContext != null)
                            {
                                // if there are zero icons of class icon-retweet its a mention, if one and its a retweet with spaces like icon icon-retweet is, its a retweet!
                                if (tweetContext.Descendants().Count(item =>
                                        item.Attributes["class"] != null && item.Attributes["class"].Value != null &&
                                        item.Attributes["class"].Value.ToLower().Contains("icon-retweet")) > 0)
                                {
                                    tweetDataKey = $"retweet_{tweetDataKey}";
                                }
                                else if (tweetContext.Descendants().Count(item =>
                                        item.Attributes["class"] != null && item.Attributes["class"].Value != null &&
                                        item.Attributes["class"].Value.ToLower().Contains("icon-reply")) > 0)
                                {
                                    tweetDataKey = $"mention_{tweetDataKey}";
                                }
                            }
                        }

                        var method = GetMethod(tweetDataKey);

                        


                        if (!string.IsNullOrEmpty(tweetDataKey))
                        {
                            // With a stored timestamp, an article counts as newer when its time is
                            // later than the baseline, when it is a retweet (any time), or when it
                            // is a favourite among the first 20 articles. With baseline 1000, a
                            // mention at 900 is not newer but a retweet at 900 is. The stored
                            // value must parse as a long, or Int64.Parse throws.
                            if (!String.IsNullOrEmpty(lastTimestamp))
                            {
                                var lastTimestampNumeric = Int64.Parse(lastTimestamp);
                                isNewer = !(tweetTimeMilliseconds <= lastTimestampNumeric && method != Notification.Method.Retweet) ||
                                          (method == Notification.Method.Favourite && artCount <= 20);
                            }
                            else
                            {
                                // With no baseline yet, this article's key and time become the
                                // baseline and are saved at once. isNewer stays false, so outside
                                // test mode the check below stops the loop right here.
                                columnConfiguration.LastDataKey = tweetDataKey;
                                columnConfiguration.LastTimestamp = tweetTimeMilliseconds.ToString();
                                Configuration.SaveColumnConfiguration(columnConfiguration);
                            }

                            // userAccountName comes from the first span inside the account-inline
                            // span; it and userDetailString stay empty when their elements are
                            // absent.
                            var userAccountName = string.Empty;
                            var userDisplayName = string.Empty;
                            var userDetailString = string.Empty;
                            if (inlineUserDetails != null)
                            {
                                userAccountName = inlineUserDetails.Descendants("span").FirstOrDefault().InnerText;
                            }
                            if (tweetContext != null)
                            {
                                if (tweetContext.Descendants("a").FirstOrDefault() != null)
                                {
                                    userDisplayName = tweetContext.Descendants("a").FirstOrDefault().InnerText;
                                }
                            }

                            // The username span inside the account link is preferred; without one,
                            // the whole link text is used.
                            if (userDetails != null)
                            {
                                if (userDetails.Descendants("span").FirstOrDefault(item =>
                                        item.Attributes["class"] != null && item.Attributes["class"].Value != null &&
                                        item.Attributes["class"].Value.ToLower().Contains("username")) != null)
                                {
                                    userDetailString = userDetails.Descendants("span").FirstOrDefault(item =>
                                        item.Attributes["class"] != null && item.Attributes["class"].Value != null &&
                                        item.Attributes["class"].Value.ToLower().Contains("username")).InnerText;
                                }
                                else
                                {
                                    userDetailString = userDetails.InnerText;
                                }
                            }

                            // I'm being pretty generous here in assuming that if we're logged into TD our name will come through somewhere on a notification container somewhere on the page
                            // we should be pretty safe
                            var actionedBy = false;
                            // Decides whether the column's own account performed the action, by
                            // exact, case-sensitive comparison with the attribution text.
                            // Favourites need both the inline account and the username to match,
                            // and other kinds need either. When one of the two is missing only the
                            // username is compared, so an empty username matches an empty account
                            // name.
                            if (!String.IsNullOrEmpty(userAccountName) && !String.IsNullOrEmpty(userDetailString))
                            {
                                if (method == Notification.Method.Favourite)
                                {
                                    actionedBy = userAccountName == accountName &&
                                                 userDetailString == accountName;
                                }
                                else
                                {
                                    actionedBy = userAccountName == accountName || userDetailString == accountName;
                                }
                            }
                            else
                            {
                                actionedBy = userDetailString == accountName;
                            }
                            if (!userAccountName.StartsWith("@"))
                            {
                                userAccountName = "@" + userAccountName;
                            }

                            // Really simple dupe check:
                            //      - if the key is the same or (AND IS FOR DEBUG NOTIFICATIONS)
                            //      - the action is by us!

                            if (!((tweetDataKey.Equals(lastKey,StringComparison.CurrentCultureIgnoreCase) || !isNewer || actionedBy) && !forTestNotifications))
                            {
                                if (method == Notification.Method.Message)
                                {
                                    // if you log in and there are no unread tweets, it looks like any page you view afterwards is loading old tweets!!
                                    if (!isUnread && !forTestNotifications) // only do this unless we're testing
                                    {
                                        method = Notification.Method.None; // this prevents us from logging tweets that have been read and are just refreshing
                                    }
                                }
                                else
                                {
                                    // actionedBy can be true here only in test mode, since
                                    // otherwise the check above has already stopped the loop; such
                                    // items are still dropped.
                                    if (actionedBy)
                                    {
                                        method = Notification.Method.None;
                                    }
                                }

                                // Method None marks an item as suppressed; only the other kinds
                                // become notifications.
                                if (method != Notification.Method.None)
                                {
                                    var n = new Notification
                                    {
                                        TimeStamp = tweetTimeMilliseconds,
                                        Source = method,
                                        Html = article.InnerHtml,
                                        DataKey = tweetDataKey,
                                        ColumnHeader = columnHeader
                                    };
                                    result.Add(n);
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                // The first collected item, the topmost new article, becomes the new baseline and
                // is saved. When the column had no previous key, the items are then discarded, so
                // a column's first scan only sets its baseline instead of reporting everything on
                // screen.
                if (result.Count > 0)
                {
                    columnConfiguration.LastDataKey = result.First().DataKey;
                    columnConfiguration.LastTimestamp = result.First().TimeStamp.ToString();
                    Configuration.SaveColumnConfiguration(columnConfiguration);

                    if (string.IsNullOrEmpty(lastKey))
                    {
                        result.Clear();
                    }
                }
                }
            }
            return result;
        }

        /// <summary>
        /// Walks articles that carry a non-empty data-store attribute, keying each by
        /// data-dedupekey and timing it from the time element's data-time or, without one, the
        /// current time in whole milliseconds; articles without a dedupe key are skipped.
        /// </summary>
        private static List<Notification> GetFacebookContainerNotifications(HtmlNode interactionContainer,
            bool forTestNotifications = false)
        {

            var result = new List<Notification>();
            string lastKey = string.Empty;
            var articles = interactionContainer.Descendants("article").Where(article =>
                article.Attributes["data-store"] != null && !string.IsNullOrEmpty(article.Attributes["data-store"].Value));
            foreach (var article in articles)
            {
                var tweetTime = article.Descendants("time").FirstOrDefault();
                var isUnread = article.Attributes["class"] != null &&
                               article.Attributes["class"].Value.ToLower().Contains("is-unread");
                var tweetDataKey = article.Attributes["data-dedupekey"] != null
                    ? article.Attributes["data-dedupekey"].Value
                    : string.Empty;
                var tweetTimeMilliseconds = -1L;
                if (tweetTime != null)
                {
                    Int64.TryParse(tweetTime.Attributes["data-time"].Value, out tweetTimeMilliseconds);
                }
                else
                {
                    var ticksAsString = GetJavascriptDate()
                        .ToString(CultureInfo.InvariantCulture);
                    if (ticksAsString.IndexOf(".", StringComparison.Ordinal) > 0)
                    {
                        ticksAsString = ticksAsString.Substring(0,
                            ticksAsString.IndexOf(".", StringComparison.Ordinal));
                    }
                    Int64.TryParse(ticksAsString, out tweetTimeMilliseconds);
                }

                if (!string.IsNullOrEmpty(tweetDataKey))
                {


                    // Really simple dupe check:
                    //      - if the key is the same or (AND IS FOR DEBUG NOTIFICATIONS)
                    //      - the action is by us!

                    if (!string.Equals(tweetDataKey, lastKey, StringComparison.CurrentCultureIgnoreCase) || forTestNotifications)
                    {
                        // Every item collected here is tagged Facebook.
                        var method = Notification.Method.Facebook;

                        if (method == Notification.Method.Message)
                        {
                            // if you log in and there are no unread tweets, it looks like any page you view afterwards is loading old tweets!!
                            if (!isUnread && !forTestNotifications) // only do this unless we're testing
                            {
                                method = Notification.Method.None; // this prevents us from logging tweets that have been read and are just refreshing
                            }
                        }

                        if (method != Notification.Method.None)
                        {
                            var n = new Notification
                            {
                                TimeStamp = tweetTimeMilliseconds,
                                Source = method,
                                Html = article.InnerHtml,
                                DataKey = tweetDataKey
                            };
                            result.Add(n);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }

            if (result.Count > 0)
            {
                if (string.IsNullOrEmpty(lastKey))
                {
                    result.Clear();
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a data key to a notification kind by the text before its first underscore, or
        /// before its first hyphen when there is no underscore, compared case-insensitively.
        /// favorite_9 gives Favourite, conversation_7-1500 gives Message, and follow-3 gives
        /// Follower; a key with neither separator, or with an unknown prefix, gives Activity.
        /// </summary>
        private static Notification.Method GetMethod(string notificationDataKey)
        {
            var result = Notification.Method.Activity;
            var breakBy = "_";
            if (notificationDataKey.IndexOf(breakBy) < 0)
            {
                // We didn't find retweet_ or an underscore, so lets look for a -
                breakBy = "-";
            }

            if (notificationDataKey.IndexOf(breakBy) > -1)
            {
                var firstPart = notificationDataKey.Substring(0, notificationDataKey.IndexOf(breakBy));
                switch (firstPart.ToLower())
                {
                    case "mention":
                        result = Notification.Method.Mention;
                        break;
                    case "quoted":
                        result = Notification.Method.QuoteTweet;
                        break;
                    case "favorite":
                        result = Notification.Method.Favourite;
                        break;
                    case "follow":
                        result = Notification.Method.Follower;
                        break;
                    case "retweet":
                        result = Notification.Method.Retweet;
                        break;
                    case "conversation":
                        result = Notification.Method.Message;
                        break;

                }
            }

            return result;
        }

        #region nested types

        /// <summary>
        /// One detected item. TimeStamp is in milliseconds since the Unix epoch, Html is the
        /// article's inner HTML, and DataKey is the key after any prefix or time suffix was added.
        /// ColumnHeader is the name-and-account label and is left unset for Facebook items.
        /// </summary>
        public class Notification
        {
            public enum Method
            {
                /// <summary>
                /// Used to suppress an item before it is added to the result.
                /// </summary>
                None,
                Activity,
                Mention,
                Favourite,
                Retweet,
                QuoteTweet,
                Follower,
                Message,
                TweetDeckUpdate,
                Facebook
            }

            public long TimeStamp { get; set; }
            public Method Source { get; set; }
            public string Html { get; set; }
            public string ColumnHeader { get; set; }
            public string DataKey { get; set; }
        }

        #endregion
    }
}
