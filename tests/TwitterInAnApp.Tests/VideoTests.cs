/*
 * Tests the video path end to end against a LocalServer: extractors pull clip addresses from page
 * text, RealTimeHandler tracks and shows videos, VideoAnalyzer follows playlists and expires
 * entries, and the off-screen Browser loads or times out. Every test reads and writes the shared
 * static VideoAnalyzer.TrackingQueue. So the constructor first calls ProgramHost.ResetState with
 * this test's server, serves the dashboard page and recreates an empty video cache folder. Dispose
 * then stops the server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using CefSharp;
using OffScreenBrowser;
using Xunit;

namespace TwitterInAnApp.Tests
{
    public class VideoTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own server, and
        /// Dispose closes it.
        /// </summary>
        private readonly LocalServer _server = new LocalServer();

        public VideoTests()
        {
            ProgramHost.ResetState(_server);
            _server.Set("/tweetdeck.twitter.com/", DashboardPage.Page());
            // The folder is deleted recursively and then recreated, so the playlist test's
            // File.Exists checks see only files written during that test.
            if (Directory.Exists(Configuration.GetVideoCachePath()))
            {
                Directory.Delete(Configuration.GetVideoCachePath(), true);
            }

            Directory.CreateDirectory(Configuration.GetVideoCachePath());
        }

        /// <summary>
        /// Builds a page whose og:video:url meta points at /video/clip.mp4 on this server, with the
        /// marker placed in the body; the TDotCo case below shows that extractor reads that meta
        /// address.
        /// </summary>
        private string VideoPage(string marker)
        {
            return string.Format("<html><head><meta property=\"og:video:url\" content=\"{0}/video/clip.mp4\"></head><body>{1}</body></html>", _server.Origin, marker);
        }

        [Fact]
        public void ShowVideoResolvesTheLinkedPageOffScreenAndReachesThePlayer()
        {
            var link = _server.Origin + "/t.co/abc";
            _server.Set("/t.co/abc", VideoPage("<div class=\"video-display\"></div>"));

            using (var program = new ProgramHost())
            {
                var handler = Private.Get<RealTimeHandler>(program.Form, "_realTimeHandler");
                // Tracking starts first, and the result stays null until ShowVideo resolves the
                // linked page.
                handler.TrackVideo("1234", link);
                Wait.Until(() => VideoAnalyzer.TrackingQueue.ContainsKey("1234"));
                Assert.Null(VideoAnalyzer.TrackingQueue["1234"].Result);

                handler.ShowVideo("1234", link);

                // The test waits up to 20 for a window titled "Video Error", reads the result,
                // then closes the window through program.Invoke.
                var message = Wait.For(() => Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Text == "Video Error"), 20);
                Assert.Equal(new[] { _server.Origin + "/video/clip.mp4" }, VideoAnalyzer.TrackingQueue["1234"].Result.VideoUrls);
                program.Invoke(() => message.Close());
            }
        }

        [Fact]
        public void EachExtractorFindsItsMarkerOrGivesAnEmptyAddress()
        {
            // Single throws unless exactly one entry comes back, so each case also checks that a
            // missing video gives one empty string, not an empty list.
            string Extract(IVideoExtractor extractor, string page) => extractor.GetVideoUrls(string.Empty, page).Result.Single();

            Assert.Equal("https://v/a.mp4", Extract(new VideoExtractors.DefaultExtractor(), "<div class=\"video-display\"><video src=\"https://v/a.mp4\"></video></div>"));
            Assert.Equal(string.Empty, Extract(new VideoExtractors.DefaultExtractor(), "<div class=\"video-display\"></div>"));
            // A src on a nested source element is not picked up; only the video element's own src
            // counts.
            Assert.Equal(string.Empty, Extract(new VideoExtractors.DefaultExtractor(), "<div class=\"video-display\"><video><source src=\"https://v/a.mp4\"></video></div>"));
            Assert.Equal("https://v/b.mp4", Extract(new VideoExtractors.TwImgExtractor(),
                "<div class=\"player-container\" data-config=\"{&quot;video_url&quot;:&quot;https:\\/\\/v\\/b.mp4&quot;}\"></div>"));
            // With an empty config, the video element's src is used instead.
            Assert.Equal("https://v/c.mp4", Extract(new VideoExtractors.TwImgExtractor(),
                "<div class=\"player-container\" data-config=\"{}\"><video src=\"https://v/c.mp4\"></video></div>"));
            // When both are present, the config address wins over the bare video element.
            Assert.Equal("https://v/b.mp4", Extract(new VideoExtractors.TwImgExtractor(),
                "<div class=\"player-container\" data-config=\"{&quot;video_url&quot;:&quot;https:\\/\\/v\\/b.mp4&quot;}\"><video></video></div>"));
            // Escaped slashes are undone and the ?versionId=1 query is dropped, giving the same
            // address as the plain form below.
            Assert.Equal("https://v/d.mp4", Extract(new VideoExtractors.VineExtractor(), "{\"videoUrl\":\"https:\\/\\/v\\/d.mp4?versionId=1\",\"x\":1}"));
            Assert.Equal("https://v/d.mp4", Extract(new VideoExtractors.VineExtractor(), "{\"videoUrl\":\"https://v/d.mp4\",\"x\":1}"));
            Assert.Equal(_server.Origin + "/video/clip.mp4", Extract(new VideoExtractors.TDotCo(), VideoPage(string.Empty)));
            Assert.Equal(string.Empty, Extract(new VideoExtractors.TDotCo(), "no address here"));
        }

        [Fact]
        public void NestedPlaylistsAreFollowedToTheirSegments()
        {
            // The master lists a variant by a root-relative path with a query, and the variant
            // lists two segments around a blank line; only the segment addresses, made absolute on
            // the server origin, are expected back.
            _server.Set("/hls/master.m3u8", "#EXTM3U\n#EXT-X-STREAM-INF:BANDWIDTH=1\n/hls/low/variant.m3u8?tag=1\n");
            _server.Set("/hls/low/variant.m3u8", "#EXTM3U\n#EXTINF:3,\n/hls/low/seg1.ts\n\n#EXTINF:3,\n/hls/low/seg2.ts\n#EXT-X-ENDLIST\n");
            VideoAnalyzer.TrackingQueue["77"] = new VideoAnalyzer.VideoTracker
            {
                AnalysisStartTime = DateTime.Now,
                Result = new VideoAnalyzer.VideoAnalysisResult { SourceWasFound = true, VideoUrls = new List<string> { _server.Origin + "/hls/master.m3u8?tag=1" } }
            };
            List<string> reported = null;

            // No browser is passed; the callback receives the tracker's key and the expanded
            // result.
            VideoAnalyzer.DownloadVideoContent(null, "77", (browser, key, result) => reported = result.VideoUrls);

            Wait.Until(() => reported != null);
            Assert.Equal(new[] { _server.Origin + "/hls/low/seg1.ts", _server.Origin + "/hls/low/seg2.ts" }, reported);
            // The tracker keeps the master address with its query as SourcePlaylistURL, while both
            // playlists are cached under their bare file names.
            Assert.Equal(_server.Origin + "/hls/master.m3u8?tag=1", VideoAnalyzer.TrackingQueue["77"].SourcePlaylistURL);
            Assert.True(File.Exists(Path.Combine(Configuration.GetVideoCachePath(), "master.m3u8")));
            Assert.True(File.Exists(Path.Combine(Configuration.GetVideoCachePath(), "variant.m3u8")));
        }

        [Fact]
        public void TheOffScreenBrowserReportsItsPageOrTimesOut()
        {
            _server.Set("/page", "<p>loaded</p>");
            string loaded = null;
            // The load callback gets the key given to the constructor, shown here as the "key:"
            // prefix.
            new Browser(_server.Origin + "/page", "key", async (instance, sender, key) => loaded = key + ":" + await sender.GetMainFrame().GetSourceAsync(), instance => { });
            Wait.Until(() => loaded != null);
            Assert.Equal("key:<p>loaded</p>", loaded);

            // Port 0 picks a free port; the listener accepts connections but never replies, so the
            // page never finishes loading.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            var events = new List<string>();
            var hanging = new Browser("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/", "slow",
                (instance, sender, key) => { events.Add("loaded"); return System.Threading.Tasks.Task.CompletedTask; },
                instance => events.Add("shut down"));
            // OnTimeout is set after construction, and the expected order is timed out then shut
            // down, with no load event.
            hanging.OnTimeout = instance => events.Add("timed out");

            Wait.Until(() => events.Count == 2, 15);
            Assert.Equal(new[] { "timed out", "shut down" }, events);
            silent.Stop();
        }

        [Fact]
        public void TrackedVideosExpireAfterThirtyMinutesAndGoWhenTheirItemDoes()
        {
            // Exactly 30 minutes old counts as expired while 29 minutes stays, so only "new"
            // survives.
            VideoAnalyzer.TrackingQueue["old"] = new VideoAnalyzer.VideoTracker { AnalysisStartTime = DateTime.Now.AddMinutes(-30) };
            VideoAnalyzer.TrackingQueue["new"] = new VideoAnalyzer.VideoTracker { AnalysisStartTime = DateTime.Now.AddMinutes(-29) };
            VideoAnalyzer.TrackingQueue["gone"] = new VideoAnalyzer.VideoTracker { AnalysisStartTime = DateTime.Now };

            VideoAnalyzer.CheckVideoCache();
            // Removing a tweet drops its tracker even though it is fresh.
            new RealTimeHandler().TweetRemoved("gone");

            Assert.Equal(new[] { "new" }, VideoAnalyzer.TrackingQueue.Keys);
        }

        [Fact]
        public void ShowInBrowserHandsOnlyWebAddressesToTheSystem()
        {
            var found = new VideoAnalyzer.VideoAnalysisResult { SourceWasFound = true, VideoUrls = new List<string> { "x" } };
            VideoAnalyzer.TrackingQueue["1"] = new VideoAnalyzer.VideoTracker { SourceURL = "file:///etc/hostname", Result = found };
            VideoAnalyzer.TrackingQueue["2"] = new VideoAnalyzer.VideoTracker { SourceURL = "http://127.0.0.1:9/video", Result = found };
            var handler = new RealTimeHandler();

            // A file: address raises nothing and only sets the ShowInBrowser flag.
            Assert.Null(Record.Exception(() => handler.ShowInBrowser("1", null)));
            Assert.True(VideoAnalyzer.TrackingQueue["1"].ShowInBrowser);

            // A post that is not tracked yet is tracked to be shown in the browser.
            _server.Set("/video/untracked.mp4", "video");
            // An unknown key with a link starts tracking, and the flag is set on the new tracker.
            handler.ShowInBrowser("3", _server.Origin + "/video/untracked.mp4");
            Wait.Until(() => VideoAnalyzer.TrackingQueue.ContainsKey("3"));
            Assert.True(VideoAnalyzer.TrackingQueue["3"].ShowInBrowser);

            // This machine has no program that opens web addresses, so Process.Start reports that.
            var started = Record.Exception(() => handler.ShowInBrowser("2", null));
            // An http address goes to Process.Start, so the test also accepts a Win32Exception
            // raised from it.
            Assert.True(started == null || (started is Win32Exception && started.StackTrace.Contains("System.Diagnostics.Process.Start")));
        }

        public void Dispose()
        {
            _server.Dispose();
        }
    }
}
