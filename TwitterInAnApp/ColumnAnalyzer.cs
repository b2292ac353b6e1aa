/*
 * Parses a page's HTML snapshot with HtmlAgilityPack and trims over-long columns in the live
 * browser page. For each column section, columns are skipped if their first h1 has a class
 * containing "messages" or their js-column-detail div holds a js-detail-container div. Otherwise
 * the data-key values of the surplus articles are collected, joined into a JavaScript array
 * literal and passed to a jQuery script run in the main frame. The parsed document is only read;
 * removal happens in the live page through that script. The second method selects storystream divs
 * and their classed child divs but runs no script.
 */
using CefSharp;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TwitterInAnApp
{
    public static class ColumnAnalyzer
    {
        public static async void PurgeTwitterContent(IWebBrowser browser, string pageSource)
        {
            var document = new HtmlDocument();
            document.LoadHtml(pageSource);

            // Class matching is a case-insensitive substring test, so any class containing
            // "js-column" qualifies.
            var columns = document.DocumentNode.Descendants("section")
                .Where(section => section.Attributes["class"] != null && section.Attributes["class"].Value.ToLower().Contains("js-column"));

            foreach (var column in columns)
            {
                var isNotificationsColumn = false;
                var isActivityColumn = false;
                var notificationsHeader = column.Descendants("h1")
                                    .FirstOrDefault();

                var columnContent = column.Descendants("div")
                    .FirstOrDefault(element => element.Attributes["class"] != null && element.Attributes["class"].Value.ToLower().Contains("js-column-detail"));

                if (notificationsHeader != null)
                {
                    // Unlike the other class checks, this one is case-sensitive.
                    isNotificationsColumn = notificationsHeader.Attributes["class"] != null &&
                                                        notificationsHeader.Attributes["class"].Value.Contains("messages");
                }

                if (columnContent != null)
                {
                    var secondaryHeader = columnContent.Descendants("div").FirstOrDefault(span => span.Attributes["class"] != null && span.Attributes["class"].Value.Contains("js-detail-container"));
                    isActivityColumn = secondaryHeader != null;
                }

                if (!isNotificationsColumn && !isActivityColumn)
                {
                    var columnArticles = column.Descendants("article");
                    var columnArticlesCount = columnArticles.Count();

                    // Purging starts only when the count is strictly greater than the limit.
                    if(columnArticlesCount > Configuration.AutoPurgeTweets)
                    {
                        List<string> tweetKeys = new List<string>();
                        int counter = 0;

                        // Walks from the last article in document order. Example: 25 articles with
                        // a limit of 20 visits five of them (25-0 down to 25-4 are all above 20)
                        // and stops at counter 5. Articles without a key still advance the
                        // counter, so fewer than five keys may be collected.
                        foreach (var columnArticle in columnArticles.Reverse())
                        {
                            if ((columnArticlesCount - counter) > Configuration.AutoPurgeTweets)
                            { 
                                var tweetKeyAttribute = columnArticle.Attributes["data-key"];

                                if(tweetKeyAttribute != null && !string.IsNullOrEmpty(tweetKeyAttribute.Value))
                                {
                                    tweetKeys.Add(tweetKeyAttribute.Value);
                                }
                                counter++;
                            }
                            else
                            {
                                break;
                            }
                        }

                        if (tweetKeys.Count > 0)
                        {
                            var jsParameter = new StringBuilder();
                            jsParameter.Append("[");

                            foreach(var tweetKey in tweetKeys)
                            {
                                if (jsParameter.Length > 1)
                                {
                                    jsParameter.Append(", ");
                                }
                                // Produces a literal such as ['k1', 'k2'], with keys inserted as
                                // they are.
                                jsParameter.Append(string.Format("'{0}'", tweetKey));
                            }

                            jsParameter.Append("]");

                            // Doubled braces are escapes for string.Format; only {0} is replaced,
                            // by the key array. The wrapping function runs immediately.
                            var scriptString = @"
								(function() 
									{{
										var activeLinks = $('link');
										var cssLocation = '';

										$.each({0}, function() {{

											var articleKey = this;

											$('article[data-key=' + articleKey + ']').empty().remove();
										}});

										return true; 
									}})
								();
							";

                            var finalScriptString = string.Format(scriptString, jsParameter.ToString());

                            // The returned task is not awaited, so the loop moves to the next
                            // column without waiting for the script.
                            browser.GetMainFrame().EvaluateScriptAsync(finalScriptString);
                        }
                    }
                }
            }
            document = null;
        }

        public static async void PurgeFacebookContent(IWebBrowser browser, string pageSource)
        {
            var document = new HtmlDocument();
            document.LoadHtml(pageSource);

            var columns = document.DocumentNode.Descendants("div")
                .Where(section => section.Attributes["class"] != null && section.Attributes["class"].Value.ToLower().Contains("storystream"));

            foreach (var column in columns)
            {
                // Divs without a class attribute are excluded, as are those whose class contains
                // "story-popup-metadata".
                var storyContainers = column.Descendants("div").Where(element => element.Attributes["class"] != null && !element.Attributes["class"].Value.ToLower().Contains("story-popup-metadata"));

                foreach (var storyContainer in storyContainers)
                { 
                }
            }
            document = null;
        }
    }
}
