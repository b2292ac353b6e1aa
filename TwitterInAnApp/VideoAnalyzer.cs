/*
 * Tracks video lookups per tweet id in one shared concurrent map and resolves each lookup to
 * playable video URLs. Add resolves the link's final URL and stores a tracker that either carries
 * that URL as a finished result, starts an off-screen browser, or waits with neither. The
 * browser's load callback starts GetVideoUrl on the thread pool. GetVideoUrl scans each frame's
 * HTML for player markers and picks an extractor, then either reports completion or hands off to
 * VideoAnalysisNotReady, which polls once a second for up to 30 seconds. Completion may download
 * the single found URL into the video cache, expanding an .m3u8 file into its listed URLs or
 * swapping the URL for the local file's URI. Entries leave the map through Remove, the 30-minute
 * sweep in CheckVideoCache, or a timed-out analysis.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.Concurrent;
using CefSharp;
using OffScreenBrowser;

namespace TwitterInAnApp
{
    /// <summary>
    /// All state lives in TrackingQueue, so each method looks entries up by key, and several
    /// re-read the entry after awaits, seeing whatever other threads have written meanwhile.
    /// </summary>
    public static class VideoAnalyzer
    {
        // Written from pool threads and the UI thread alike.
        internal static readonly ConcurrentDictionary<string, VideoTracker> TrackingQueue = new ConcurrentDictionary<string, VideoTracker>();

        /// <summary>
        /// Shuts down the entry's off-screen browser, if it still holds one, then drops the entry.
        /// </summary>
        private static void CleanupTrackingQueueItem(string videoKey)
        {
            if (TrackingQueue.ContainsKey(videoKey))
            {
                // Instance is null for trackers created without a browser and after
                // BrowserShutdown has cleared it.
                var instance = TrackingQueue[videoKey].Instance;
                if (instance != null)
                {
                    instance.Shutdown();
                }
            }

            // TryRemove on an absent key just returns false, so this is harmless when the key was
            // never tracked.
            TrackingQueue.TryRemove(videoKey, out _);
        }

        public static void CheckVideoCache()
        {
            // Keys are copied into a list first so entries can be removed during the loop.
            var itemsToCleanup = TrackingQueue.Keys.ToList();
            foreach (var key in itemsToCleanup)
            {
                // An entry expires 30 minutes after AnalysisStartTime, which Add sets when it
                // stores the tracker; an entry added at 10:00 is cleaned by the first call made at
                // or after 10:30.
                if ((DateTime.Now - TrackingQueue[key].AnalysisStartTime).TotalMinutes >= 30)
                {
                    CleanupTrackingQueueItem(key);
                }
            }
        }

        /// <summary>
        /// Returns before the final URL is known. The tracker appears only when GetFinalURL's task
        /// runs to completion, so a failed or cancelled lookup adds nothing and a later Add for the
        /// same id can try again.
        /// </summary>
        public static async void Add(string tweetId, string videoUrl, bool displayAfterTracking = false, bool displayInBrowser = false)
        {
            // The presence check and the later TryAdd are separate steps; TryAdd leaves untouched
            // an entry that a concurrent Add stored in between.
            if (!TrackingQueue.ContainsKey(tweetId))
            {
                var task = RealTimeHandler.GetFinalURL(videoUrl);
                task.ContinueWith(taskResult =>
                {
                    if (taskResult.Status == TaskStatus.RanToCompletion)
                    {
                        var finalUrl = taskResult.Result;
                        var isVideoHost = videoUrl.Contains("t.co") || videoUrl.Contains("vine");
                        // With pre-parsing on, the browser starts analysing at once and reports
                        // back through GetVideoAnalysisResult; BrowserShutdown is handed over so
                        // the tracker drops its reference when the browser closes.
                        if (isVideoHost && Configuration.PreParseVideoURLs && !displayAfterTracking)
                        {
                            TrackingQueue.TryAdd(tweetId, new VideoTracker()
                            {
                                SourceURL = finalUrl,
                                Instance = new Browser(finalUrl, tweetId, GetVideoAnalysisResult, BrowserShutdown),
                                AnalysisStartTime = DateTime.Now,
                                ShowInBrowser = displayInBrowser
                            });
                        }
                        else if (isVideoHost && !Configuration.PreParseVideoURLs && !displayAfterTracking)
                        {
                            // With pre-parsing off, the tracker records the URL but has neither a
                            // browser nor a result yet.
                            TrackingQueue.TryAdd(tweetId, new VideoTracker()
                            {
                                SourceURL = finalUrl,
                                Instance = null,
                                AnalysisStartTime = DateTime.Now,
                                ShowInBrowser = displayInBrowser
                            });
                        }
                        else
                        {
                            // Links to other hosts, and any call with displayAfterTracking set,
                            // skip page analysis and store the resolved URL itself as the found
                            // video.
                            TrackingQueue.TryAdd(tweetId, new VideoTracker()
                            {
                                SourceURL = finalUrl,
                                Instance = null,
                                AnalysisStartTime = DateTime.Now,
                                ShowInBrowser = displayInBrowser,
                                Result = new VideoAnalysisResult
                                {
                                    SourceWasFound = true,
                                    VideoUrls = new List<string> { finalUrl }
                                }
                            });
                        }
                    }
                }, TaskContinuationOptions.ExecuteSynchronously);
            }
        }

        /// <summary>
        /// Clears each tracker's reference to the closing browser, so CleanupTrackingQueueItem will
        /// not call Shutdown on it again.
        /// </summary>
        private static void BrowserShutdown(Browser instance)
        {
            foreach (var tracker in TrackingQueue.Values.Where(tracker => tracker.Instance == instance))
            {
                tracker.Instance = null;
            }

            instance = null;
        }

        /// <summary>
        /// Expects the entry's Result to hold at least one URL, because the first one is read with
        /// First; only that first URL is downloaded. The callback receives the same result object
        /// with VideoUrls rewritten.
        /// </summary>
        public static void DownloadVideoContent(Browser browser, string videoKey, AnalysisComplete analysisCompleteCallback)
        {
            if (TrackingQueue.ContainsKey(videoKey))
            {
                // IsProcessing keeps a second request for the same key from starting another
                // download while one is in flight. The continuation below clears it.
                if (!TrackingQueue[videoKey].IsProcessing)
                {
                    // The flag is set before the download starts and is cleared on both the
                    // success and failure paths of the continuation, so a failed download can be
                    // tried again.
                    TrackingQueue[videoKey].IsProcessing = true;
                    // The cache path is joined to the file name by plain concatenation, so it must
                    // end with a directory separator for the file to land inside the cache folder.
                    var cachePath = Configuration.GetVideoCachePath();
                    TrackingQueue[videoKey].SourcePlaylistURL = TrackingQueue[videoKey].Result.VideoUrls.First();
                    // The cache file name is the file name of the URL's path, without its query.
                    // For a URL ending in "/clip/video.m3u8?tag=1" the file is cachePath +
                    // "video.m3u8", so two sources with the same last segment share a file.
                    var filename = $"{cachePath}{Path.GetFileName(new Uri(TrackingQueue[videoKey].Result.VideoUrls.First()).AbsolutePath)}";
                    var task = DownloadFile(TrackingQueue[videoKey].Result.VideoUrls.First(), filename);
                    // ExecuteSynchronously runs the continuation on the thread that finished the
                    // download. Because the lambda is async, the continuation task itself ends at
                    // its first await, not when the playlist has been read.
                    task.ContinueWith(async taskResult =>
                    {
                        // IsFaulted is tested before Result is read, so an exception from
                        // DownloadFile is not rethrown here; an empty result means the response
                        // had no stream.
                        if (taskResult.IsCompleted && !taskResult.IsFaulted && !string.IsNullOrEmpty(taskResult.Result))
                        {
                            // The test is on the local file name that DownloadFile returned, which
                            // carries the extension of the URL's path.
                            if (taskResult.Result.ToLower().EndsWith("m3u8"))
                            {
                                var url = new Uri(TrackingQueue[videoKey].Result.VideoUrls.First());
                                var baseUrl = url.GetLeftPart(UriPartial.Authority);
                                var extractor = new VideoExtractors.M3U8Extractor();
                                extractor.BaseUrl = baseUrl;
                                var playlistUrls = await extractor.GetVideoUrls(baseUrl, taskResult.Result);
                                TrackingQueue[videoKey].Result.VideoUrls = playlistUrls;
                            }
                            else
                            {
                                TrackingQueue[videoKey].Result.VideoUrls = new List<string> { (new Uri(taskResult.Result)).AbsoluteUri };
                            }

                            // IsProcessing is cleared before the callback, so a callback that
                            // re-enters a download for this key, as VideoAnalysisComplete does for
                            // a single https URL, is not stopped by the guard.
                            TrackingQueue[videoKey].IsProcessing = false;
                            if (analysisCompleteCallback != null)
                            {
                                analysisCompleteCallback(browser, videoKey, TrackingQueue[videoKey].Result);
                            }
                        }
                        else
                        {
                            TrackingQueue[videoKey].IsProcessing = false;
                        }
                    }, TaskContinuationOptions.ExecuteSynchronously);
                }
            }
        }

        /// <summary>
        /// Follows the same steps as DownloadVideoContent, except that SourcePlaylistURL is not
        /// recorded.
        /// </summary>
        public static void DownloadAndShowVideoContent(Browser browser, string videoKey, AnalysisComplete analysisCompleteCallback)
        {
            if (TrackingQueue.ContainsKey(videoKey))
            {
                if (!TrackingQueue[videoKey].IsProcessing)
                {
                    TrackingQueue[videoKey].IsProcessing = true;
                    var cachePath = Configuration.GetVideoCachePath();
                    var filename = $"{cachePath}{Path.GetFileName(new Uri(TrackingQueue[videoKey].Result.VideoUrls.First()).AbsolutePath)}";
                    var task = DownloadFile(TrackingQueue[videoKey].Result.VideoUrls.First(), filename);
                    task.ContinueWith(async taskResult =>
                    {
                        if (taskResult.IsCompleted && !taskResult.IsFaulted && !string.IsNullOrEmpty(taskResult.Result))
                        {
                            if (taskResult.Result.ToLower().EndsWith("m3u8"))
                            {
                                var url = new Uri(TrackingQueue[videoKey].Result.VideoUrls.First());
                                var baseUrl = url.GetLeftPart(UriPartial.Authority);
                                var extractor = new VideoExtractors.M3U8Extractor();
                                extractor.BaseUrl = baseUrl;
                                var playlistUrls = await extractor.GetVideoUrls(baseUrl, taskResult.Result);
                                TrackingQueue[videoKey].Result.VideoUrls = playlistUrls;
                            }
                            else
                            {
                                TrackingQueue[videoKey].Result.VideoUrls = new List<string> { (new Uri(taskResult.Result)).AbsoluteUri };
                            }

                            TrackingQueue[videoKey].IsProcessing = false;
                            if (analysisCompleteCallback != null)
                            {
                                analysisCompleteCallback(browser, videoKey, TrackingQueue[videoKey].Result);
                            }
                        }
                        else
                        {
                            TrackingQueue[videoKey].IsProcessing = false;
                        }
                    }, TaskContinuationOptions.ExecuteSynchronously);
                }
            }
        }

        /// <summary>
        /// Returns the path written, or an empty string when the response has no stream. Because
        /// the method is async, errors from GetResponse or the copy come back as a faulted task,
        /// not as a throw at the call site. File.Create replaces any existing file of that name.
        /// </summary>
        public static async Task<string> DownloadFile(string targetUrl, string targetFilename)
        {
            var downloadedFile = "";
            var request = WebRequest.Create(targetUrl) as HttpWebRequest;

            using (var response = request.GetResponse() as HttpWebResponse)
            {
                var responseStream = response.GetResponseStream();
                if (responseStream != null)
                {
                    using (var fs = File.Create(targetFilename))
                    {
                        responseStream.CopyTo(fs);
                    }
                    downloadedFile = targetFilename;
                }
            }

            return downloadedFile;
        }

        /// <summary>
        /// Used both as the browser's completion callback and as the download callback. A found
        /// result with exactly one https URL is downloaded, and this method runs again on the
        /// rewritten result. Anything else, including null after a timeout, is stored as the
        /// entry's Result.
        /// </summary>
        public static void VideoAnalysisComplete(Browser browser, string key, VideoAnalysisResult analysisResult)
        {
            if (TrackingQueue.ContainsKey(key))
            {
                if (analysisResult != null && analysisResult.SourceWasFound && analysisResult.VideoUrls.First().ToLower().StartsWith("https") && analysisResult.VideoUrls.Count == 1)
                {
                    DownloadVideoContent(browser, key, VideoAnalysisComplete);
                }
                else
                {
                    TrackingQueue[key].Result = analysisResult;
                }
            }

            // The off-screen browser is shut down on each call, whatever the outcome, and also
            // when the key is no longer tracked.
            if (browser != null)
            {
                browser.Shutdown();
            }
        }

        /// <summary>
        /// Returns true when the frame's HTML contains any of the three player markers. In that
        /// case it also replaces the tracker's Result, so when several frames match, the last check
        /// to finish decides the URLs.
        /// </summary>
        private static async Task<bool> IsVideoFrameRenderedCorrectly(IFrame frame, VideoTracker tracker)
        {
            var result = false;

            var source = await frame.GetSourceAsync();
            if (!string.IsNullOrEmpty(source))
            {
                var hasVideoPlayBackVariable = source.IndexOf("video-display") > -1 ||
                                              source.IndexOf("vine-video-container") > -1 ||
                                              source.IndexOf("playerContainer") > -1;
                result = hasVideoPlayBackVariable;

                if (hasVideoPlayBackVariable)
                {
                    // The extractor is chosen in a fixed order: a vine source URL first, then an
                    // og:video:url tag in the page, then a playerContainer element, else the
                    // default extractor. Result becomes non-null with SourceWasFound set before
                    // its URLs are filled in.
                    var isVineUrl = tracker.SourceURL.Contains("vine");
                    var isTDotCOUrl = source.IndexOf("og:video:url") > -1;
                    var hasPlayerContainer = source.IndexOf("playerContainer") > -1;

                    if (hasVideoPlayBackVariable)
                    {
                        tracker.Result = new VideoAnalysisResult
                        {
                            SourceWasFound = true
                        };

                        if (isVineUrl)
                        {
                            var vineExtractor = new VideoExtractors.VineExtractor();
                            tracker.Result.VideoUrls = await vineExtractor.GetVideoUrls(string.Empty, source);
                        }
                        else if (isTDotCOUrl)
                        {
                            var tDotCoExtractor = new VideoExtractors.TDotCo();
                            tracker.Result.VideoUrls = await tDotCoExtractor.GetVideoUrls(string.Empty, source);                            
                        }
                        else if (hasPlayerContainer)
                        {
                            var twiImgExtractor = new VideoExtractors.TwImgExtractor();
                            tracker.Result.VideoUrls = await twiImgExtractor.GetVideoUrls(string.Empty, source);
                        }
                        else
                        {
                            var defaultExtractor = new VideoExtractors.DefaultExtractor();
                            tracker.Result.VideoUrls = await defaultExtractor.GetVideoUrls(string.Empty, source);
                        }                        
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Runs only once the page has finished loading; if the browser is still initialising or
        /// loading, nothing is scheduled and polling for this call stops.
        /// </summary>
        public static async void GetVideoUrl(Browser offscreenBrowser, IWebBrowser browser, string key, AnalysisComplete completionCallback, AnalysisNotReady notReadyCallback)
        {
            if (browser.IsBrowserInitialized && !browser.IsLoading)
            {
                var complete = false;

                try
                {
                    // Each frame is checked concurrently, and the checks are awaited together.
                    var frameNames = browser.GetBrowser().GetFrameNames();
                    var tasks = new List<Task<bool>>();
                    foreach (var name in frameNames)
                    {
                        var frame = browser.GetBrowser().GetFrame(name);
                        // Looking up a key that has since been removed throws. The catch below
                        // shuts the off-screen browser down, and polling for that key then stops.
                        var taskContinuation = IsVideoFrameRenderedCorrectly(frame, TrackingQueue[key]);
                        tasks.Add(taskContinuation);
                    }

                    await Task.WhenAll(tasks);
                    // complete is true when at least one frame check returned true.
                    complete = (tasks.FirstOrDefault(taskItem => taskItem.Result)) != null;

                    // If no frame matched, or there is no completion callback, the not-ready
                    // callback receives both callbacks so it can schedule another pass.
                    if (complete && completionCallback != null)
                    {
                        completionCallback(offscreenBrowser, key, TrackingQueue[key].Result);
                    }
                    else if (notReadyCallback != null)
                    {
                        notReadyCallback(offscreenBrowser, browser, key, completionCallback, notReadyCallback);
                    }
                }
                catch (Exception)
                {
                    // Any exception, from a removed key or from a frame check, shuts down the
                    // off-screen browser and so ends polling.
                    if (offscreenBrowser != null)
                    {
                        offscreenBrowser.Shutdown();
                    }
                }
            }
        }

        /// <summary>
        /// Carries both callbacks so each retry can pass them on unchanged.
        /// </summary>
        public delegate void AnalysisNotReady(Browser offscreenBrowser, IWebBrowser browser, string twitterId, AnalysisComplete completionCallback, AnalysisNotReady notReadyCallback);

        /// <summary>
        /// Retries only while the entry exists and has no Result. The 30-second limit counts from
        /// AnalysisStartTime, set in Add, so resolving the link and loading the page use it up.
        /// With a start at 12:00:00, retries begin until 12:00:30; the first call after that
        /// reports a null result, which shuts the browser down, and drops the entry.
        /// </summary>
        internal static async void VideoAnalysisNotReady(Browser instance, IWebBrowser sender, string key, AnalysisComplete completionCallback, AnalysisNotReady notReadyCallback)
        {
            if (TrackingQueue.ContainsKey(key))
            {
                var videoTracker = TrackingQueue[key];

                if (videoTracker.Result == null)
                {
                    if (DateTime.Now.Subtract(videoTracker.AnalysisStartTime).TotalSeconds < 30)
                    {
                        await Task.Delay(1000);
                        GetVideoUrl(instance, sender, key, completionCallback, notReadyCallback);
                    }
                    else
                    {
                        VideoAnalysisComplete(instance, key, null);
                        TrackingQueue.TryRemove(key, out _);
                    }
                }
            }
        }

        public delegate void AnalysisComplete(Browser browser, string twitterId, VideoAnalysisResult result);

        /// <summary>
        /// Given to each off-screen Browser that Add creates; it starts GetVideoUrl on the thread
        /// pool and returns without waiting for it.
        /// </summary>
        internal static async Task GetVideoAnalysisResult(Browser instance, IWebBrowser sender, string key)
        {
            Task.Run(() =>
            {
                GetVideoUrl(instance, sender, key, VideoAnalysisComplete, VideoAnalysisNotReady);
            });
        }

        public class VideoAnalysisResult
        {
            internal bool SourceWasFound { get; set; }
            internal List<string> VideoUrls { get; set; }
        }

        /// <summary>
        /// Instance is null when no off-screen browser was created or after BrowserShutdown. Result
        /// stays null until a frame check finds a player or Add fills it in.
        /// </summary>
        internal class VideoTracker
        {
            internal string SourceURL { get; set; }
            internal string SourcePlaylistURL { get; set; }
            internal Browser Instance { get; set; } = null;
            internal DateTime AnalysisStartTime { get; set; }
            internal VideoAnalysisResult Result { get; set; } = null;
            /// <summary>
            /// Set while DownloadVideoContent or DownloadAndShowVideoContent is fetching for this
            /// entry.
            /// </summary>
            internal bool IsProcessing { get; set; } = false;
            internal bool ShowInBrowser { get; set; } = false;
        }

        /// <summary>
        /// Like the expiry path, this shuts down the entry's browser before dropping the entry.
        /// </summary>
        public static void Remove(string tweetId)
        {
            if (TrackingQueue.ContainsKey(tweetId))
            {
                CleanupTrackingQueueItem(tweetId);
            }
        }
    }
}
