/*
 * Builds dashboard HTML for the tests as nested strings. Page wraps the concatenated columns in a
 * js-app-content div, after a stylesheet link to /dashboard.css. Column places its articles inside
 * a js-column-detail div, under a header of title and account. Article and Articles build the
 * items from the top of the column down, so the first string passed is the newest item.
 */
using System.Linq;

namespace TwitterInAnApp.Tests
{
    /// <summary>
    /// Dashboard markup in the shape the program reads: column sections with a title, an
    /// account, and articles with a data-key and a data-time.
    /// </summary>
    internal static class DashboardPage
    {
        public static string Page(params string[] columns)
        {
            return "<html><head><link rel=\"stylesheet\" href=\"/dashboard.css\"></head><body><div class=\"js-app-content\">" +
                   string.Concat(columns) + "</div></body></html>";
        }

        public static string Column(string title, string account, params string[] articles)
        {
            // The title fills both the data-column attribute and the header title, so one argument
            // names the column in both places.
            return string.Format(
                "<section class=\"js-column column\" data-column=\"{0}\"><div class=\"column-panel\">" +
                "<h1 class=\"column-header\"><span class=\"column-head-title\">{0}</span> <span class=\"attribution\">{1}</span></h1>" +
                "<div class=\"js-column-detail\">{2}</div></div></section>",
                title, account, string.Concat(articles));
        }

        public static string Article(string key, long time, string user = "@alice", string extraClass = "")
        {
            return string.Format(
                "<article class=\"stream-item {3}\" data-key=\"{0}\"><div class=\"js-stream-item-content\">" +
                "<time data-time=\"{1}\"></time><a class=\"account-link\"><span class=\"username\">{2}</span></a>" +
                "<p class=\"js-tweet-text\">Item {0}</p></div></article>",
                key, time, user, extraClass);
        }

        public static string Articles(int count, long newestTime)
        {
            // Keys and times fall from the newest item down. For count 3 and newest time T the
            // items are 1003 at T, 1002 at T-1 and 1001 at T-2, so the oldest key is always 1001.
            return string.Concat(Enumerable.Range(0, count).Select(index => Article((1000 + count - index).ToString(), newestTime - index)));
        }
    }
}
