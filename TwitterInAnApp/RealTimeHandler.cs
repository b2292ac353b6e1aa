/*
 * Connects the owning form to the shared VideoAnalyzer tracking queue, keyed by the tweet id as a
 * string. A video request either enqueues tracking, reuses a cached result to show the player or
 * open the source URL, or creates an off-screen Browser whose load callback starts analysis.
 * Results come back through VideoAnalysisComplete, and VideoAnalysisNotReady polls once a second
 * for up to 30 seconds. The class also turns column markup into #RRGGBB colors, posts an update
 * notice while its flag is clear, and confirms exit on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using CefSharp;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OffScreenBrowser;

namespace TwitterInAnApp
{
	public class RealTimeHandler
	{
		public enum ThemeColorType
		{
			Text,
			Column
		}

		internal class BrowserTracker
		{
			internal Browser Instance { get; set; }

			internal int AnalysisAttempts { get; set; }
		}

		/// <summary>
		/// Form used to marshal the player and the exit dialog onto the UI thread; it must be set
		/// before ShowVideo, ShowInBrowser, VideoAnalysisComplete or ExitApplication run.
		/// </summary>
		private TwitterInAnApp owner;

		public TwitterInAnApp Owner
		{
			get
			{
				return this.owner;
			}
			set
			{
				this.owner = value;
			}
		}

		/// <summary>
		/// Ids are stringified as queue keys, so 123L and "123" refer to the same tracker.
		/// </summary>
		public void TrackVideo(object tweetId, string videoUrl)
		{
			VideoAnalyzer.Add(tweetId.ToString(), videoUrl, false, false);
		}

		/// <summary>
		/// Used when a click arrives before tracking exists, so display follows once analysis
		/// finishes.
		/// </summary>
		private void TrackVideo(object tweetId, string videoUrl, bool displayAfterTracking, bool displayInBrowser = false)
		{
			VideoAnalyzer.Add(tweetId.ToString(), videoUrl, displayAfterTracking, displayInBrowser);
		}

		/// <summary>
		/// Returns an empty string unless elementItem carries one of the two class markers
		/// (case-sensitive); columnHtml, when non-null, is what gets parsed instead of elementItem.
		/// </summary>
		public string GetThemeColor(ThemeColorType type, string elementItem, string columnHtml)
		{
			string result = string.Empty;
			if (elementItem != null && !string.IsNullOrEmpty(elementItem) && (elementItem.Contains("js-column-holder") || elementItem.Contains("js-stream-item-content")))
			{
				HtmlAgilityPack.HtmlDocument htmlDocument = new HtmlAgilityPack.HtmlDocument();
				if (columnHtml != null)
				{
					htmlDocument.LoadHtml(columnHtml);
				}
				else
				{
					htmlDocument.LoadHtml(elementItem);
				}
				// The class match is lower-cased, so "Column-Panel" also qualifies; only the first
				// matching div is used.
				HtmlNode firstNode = htmlDocument.DocumentNode.Descendants("div").FirstOrDefault(section => section.Attributes["class"] != null && section.Attributes["class"].Value.ToLower().Contains("column-panel"));
				if (firstNode != null)
				{
					TweetColumn tweetColumn = NotificationParser.CheckColumn(firstNode);
					if (tweetColumn != null)
					{
						if (type == ThemeColorType.Column)
						{
							result = this.HexConverter(tweetColumn.BackgroundColor);
						}
						else
						{
							result = this.HexConverter(tweetColumn.TextColor);
						}
					}
				}
			}
			return result;
		}

		public string GetColumnColor(string elementItem, string columnHtml)
		{
			return this.GetThemeColor(ThemeColorType.Column, elementItem, columnHtml);
		}

		public string GetTextColor(string elementItem, string columnHtml)
		{
			return this.GetThemeColor(ThemeColorType.Text, elementItem, columnHtml);
		}

		/// <summary>
		/// Alpha is dropped; e.g. Color.FromArgb(34, 36, 38) gives "#222426".
		/// </summary>
		private string HexConverter(Color c)
		{
			return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
		}

		public void TweetRemoved(object tweetId)
		{
			VideoAnalyzer.Remove(tweetId.ToString());
		}

		public void ShowVideo(object tweetId, string videoUrl)
		{
			string key = tweetId.ToString();
			if (VideoAnalyzer.TrackingQueue.ContainsKey(key))
			{
				// The flag is reset on every click because a click on ShowInBrowser for the same
				// tracker may have set it, and completion reads it to pick the display.
				VideoAnalyzer.TrackingQueue[key].ShowInBrowser = false;
				if (VideoAnalyzer.TrackingQueue[key].Result == null)
				{
					// With pre-parsing on, analysis is assumed to be running already, so the user
					// is only told to retry; otherwise analysis starts now.
					if (Configuration.PreParseVideoURLs)
					{
						MessageBox.Show("Failed to find the selected video URL in the video cache, I may still be extracting the URL from the video page source.  Try clicking again in a few moments.", "Video URL Not Available", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					else
					{
						// Restarts the 30-second window that VideoAnalysisNotReady measures.
						VideoAnalyzer.TrackingQueue[key].AnalysisStartTime = DateTime.Now;
						// long.Parse throws FormatException if the id is not numeric.
						this.GetAndDisplayVideo(long.Parse(tweetId.ToString()));
					}
				}
				else
				{
					// BeginInvoke posts the call asynchronously to the owner's UI thread and
					// returns at once.
					ParameterizedThreadStart start = this.Owner.ShowVideoPlayer;
					this.Owner.BeginInvoke(start, new object[]
					{
						tweetId
					});
				}
			}
			else
			{
				this.TrackVideo(tweetId, videoUrl, true);
			}
		}

		public void ShowInBrowser(object tweetId, string videoUrl)
		{
			string key = tweetId.ToString();
			if (VideoAnalyzer.TrackingQueue.ContainsKey(key))
			{
				VideoAnalyzer.TrackingQueue[key].ShowInBrowser = true;
				if (VideoAnalyzer.TrackingQueue[key].Result == null)
				{
					if (Configuration.PreParseVideoURLs)
					{
						MessageBox.Show("Failed to find the selected video URL in the video cache, I may still be extracting the URL from the video page source.  Try clicking again in a few moments.", "Video URL Not Available", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					else
					{
						VideoAnalyzer.TrackingQueue[key].AnalysisStartTime = DateTime.Now;
						this.GetAndDisplayVideo(long.Parse(tweetId.ToString()));
					}
				}
				else
				{
					// Opens the tracker's SourceURL, not the analysed video URL.
					RealTimeHandler.OpenInBrowser(VideoAnalyzer.TrackingQueue[key].SourceURL);
				}
			}
			else
			{
				this.TrackVideo(tweetId, videoUrl, true, true);
			}
		}

		/// <summary>
		/// GetResponse blocks the caller, so the returned Task is already complete; redirects are
		/// followed by HttpWebRequest, and ResponseUri holds the address reached last.
		/// </summary>
		public static async Task<string> GetFinalURL(string targetUrl)
		{
			string finalUrl = string.Empty;
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(targetUrl);
			using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
			{
				finalUrl = httpWebResponse.ResponseUri.AbsoluteUri;
			}
			return finalUrl;
		}

		private static void OnBrowserShutdown(Browser instance)
		{
			instance = null;
		}

		private static void OpenInBrowser(string url)
		{
			Uri uri;
			// Relative URLs and schemes other than http or https are ignored without notice.
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
			{
				Process.Start(uri.AbsoluteUri);
			}
		}

		/// <summary>
		/// The result is recorded first. A single URL starting with "https" is passed to a download
		/// step that takes this method as its callback, so this method runs again afterwards; two
		/// URLs, or one http URL, go straight to display.
		/// </summary>
		private void VideoAnalysisComplete(Browser browser, string key, VideoAnalyzer.VideoAnalysisResult analysisResult)
		{
			VideoAnalyzer.VideoAnalysisComplete(browser, key, analysisResult);
			if (analysisResult.SourceWasFound && analysisResult.VideoUrls.First().ToLower().StartsWith("https") && analysisResult.VideoUrls.Count == 1)
			{
				VideoAnalyzer.DownloadAndShowVideoContent(browser, key, new VideoAnalyzer.AnalysisComplete(this.VideoAnalysisComplete));
			}
			else if (VideoAnalyzer.TrackingQueue.ContainsKey(key))
			{
				// The display follows whichever of ShowVideo or ShowInBrowser was clicked last.
				if (VideoAnalyzer.TrackingQueue[key].ShowInBrowser)
				{
					RealTimeHandler.OpenInBrowser(VideoAnalyzer.TrackingQueue[key].SourceURL);
				}
				else
				{
					ParameterizedThreadStart start = this.Owner.ShowVideoPlayer;
					this.Owner.BeginInvoke(start, new object[]
					{
						key
					});
				}
			}
		}

		/// <summary>
		/// If the key is gone or a result already exists, nothing happens. Otherwise it asks again
		/// after 1 s with the same callbacks, which repeats the cycle. Once 30 s have passed since
		/// AnalysisStartTime, a null result is reported and the tracker is dropped.
		/// </summary>
		internal async void VideoAnalysisNotReady(Browser instance, IWebBrowser sender, string key, VideoAnalyzer.AnalysisComplete completionCallback, VideoAnalyzer.AnalysisNotReady notReadyCallback)
		{
			if (VideoAnalyzer.TrackingQueue.ContainsKey(key))
			{
				VideoAnalyzer.VideoTracker tracker = VideoAnalyzer.TrackingQueue[key];
				if (tracker.Result == null)
				{
					if (DateTime.Now.Subtract(tracker.AnalysisStartTime).TotalSeconds < 30.0)
					{
						await Task.Delay(1000);
						VideoAnalyzer.GetVideoUrl(instance, sender, key, completionCallback, notReadyCallback);
					}
					else
					{
						VideoAnalyzer.VideoAnalysisComplete(instance, key, null);
						// With the entry removed, a later click goes through TrackVideo again.
						VideoAnalyzer.TrackingQueue.TryRemove(key, out _);
					}
				}
			}
		}

		/// <summary>
		/// Matches the Browser loaded callback. GetVideoUrl runs on the thread pool without being
		/// awaited, so the returned task completes before analysis does.
		/// </summary>
		internal async Task GetVideoAnalysisResult(Browser instance, IWebBrowser sender, string key)
		{
			Task.Run(delegate
			{
				VideoAnalyzer.GetVideoUrl(instance, sender, key, new VideoAnalyzer.AnalysisComplete(this.VideoAnalysisComplete), new VideoAnalyzer.AnalysisNotReady(this.VideoAnalysisNotReady));
			});
		}

		private async void GetAndDisplayVideo(long tweetId)
		{
			if (VideoAnalyzer.TrackingQueue.ContainsKey(tweetId.ToString()))
			{
				VideoAnalyzer.VideoTracker tracker = VideoAnalyzer.TrackingQueue[tweetId.ToString()];
				// The Browser is not stored here; its load triggers GetVideoAnalysisResult, and
				// its shutdown is sent to OnBrowserShutdown.
				new Browser(tracker.SourceURL, tweetId.ToString(), new Browser.BrowserLoaded(this.GetVideoAnalysisResult), new Browser.CloseBrowser(RealTimeHandler.OnBrowserShutdown));
			}
		}

		public void UpdateTweetDeck()
		{
			// Clearing the flag lets the next TweetDeckUpdateAvailable call post a notice again.
			NotificationParser.HasTweetDeckUpdate = false;
		}

		public void TweetDeckUpdateAvailable()
		{
			// Posts at most once until UpdateTweetDeck clears the flag.
			if (!NotificationParser.HasTweetDeckUpdate)
			{
				// The notice markup carries the js-stream-item-content class but no column-panel
				// div, so GetThemeColor returns an empty string for it.
				string updateHtml = "\r\n\r\n\t\t\t<div class='js-stream-item-content item-box js-show-detail ' style='color: rgb(225, 232, 237); background-color: rgb(34, 36, 38);'>\r\n\t\t\t\t<div class='activity-header has-source-avatar activity-header-wrapping cf'> <div class='obj-left item-img'>\r\n\t\t\t\t\t<img class='avatar pull-right size24' src='https://pbs.twimg.com/profile_images/3759540932/051e36e98a2b3776061fa6f611f5dcb0_400x400.png' width='24' height='24'> \r\n\t\t\t\t\t<i class='pull-right icon txt-base-medium activity-indicator'></i></div> <div class='nbfc'>\r\n\t\t\t\t\t<a class='account-link txt-bold' href='https://twitter.com/TweetDeck' rel='user' target='_blank'>TweetDeck</a> has a new update available!\r\n\t\t\t\t</div>\r\n\t\t\t</div>\r\n\r\n\t\t\t<div class='js-tweet tweet txt-mute' style='color: rgb(225, 232, 237);'>\r\n\t\t\t\t<header class='tweet-header flex flex-row'> \r\n\t\t\t\t\t<a class='account-link link-complex block flex-auto' href='https://twitter.com/tweetdeck' rel='user' target='_blank'>\r\n\t\t\t\t\t<div class='obj-left item-img tweet-img position-rel'>  \r\n\t\t\t\t\t</div> \r\n\t\t\t\t\t<div class='nbfc'> \r\n\t\t\t\t\t\t<span class='account-inline txt-ellipsis txt-small'></span> \r\n\t\t\t\t\t</div> \r\n\t\t\t\t\t</a>\r\n\t\t\t\t\t<time class='tweet-timestamp js-timestamp txt-mute flex-shrink--0 flex-align-self--flex-end' style='color: rgb(225, 232, 237);'>  \r\n\t\t\t\t\t</time>   \r\n\t\t\t\t</header>  \r\n\t\t\t\t<div class='tweet-body'> \r\n\t\t\t\t\t<p class='js-tweet-text tweet-text with-linebreaks ' lang='en'>Twitter have just released a new version of TweetDeck.<br />Click on the 'Settings' icon to update when you are ready!</p>\r\n\t\t\t\t</div> \r\n\t\t\t</div>";
				NotificationParser.Notification notification = new NotificationParser.Notification();
				notification.ColumnHeader = "Twitter In An App";
				notification.Source = NotificationParser.Notification.Method.TweetDeckUpdate;
				notification.Html = updateHtml;
				// Only the first column with notifications enabled gets the notice. If there is
				// none, nothing is added, but the flag is still set.
				TweetColumn firstColumn = NotificationParser.TweetColumns.FirstOrDefault(tweetColumn => tweetColumn.EnableNotifications);
				if (firstColumn != null)
				{
					firstColumn.Notifications.Add(notification);
				}
				NotificationParser.HasTweetDeckUpdate = true;
			}
		}

		public void ExitApplication()
		{
			// Task.Run lets the caller return at once, while Invoke runs the confirmation dialog
			// on the owner's UI thread; CloseApp is called only on Yes.
			Task.Run(delegate
			{
				this.Owner.Invoke(new MethodInvoker(() =>
				{
					DialogResult dialogResult = MessageBox.Show("Are you sure you want to close Twitter In An App?", "Close Twitter In An App", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (dialogResult == DialogResult.Yes)
					{
						this.Owner.CloseApp();
					}
				}));
			});
		}
	}
}
