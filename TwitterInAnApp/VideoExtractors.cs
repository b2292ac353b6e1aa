/*
 * Turns a tweet's media source into a list of video addresses, with one nested class per kind of
 * source, each reached through IVideoExtractor.GetVideoUrls. The M3U8 extractor parses a local HLS
 * playlist. If that playlist lists only nested playlists, it downloads the first one into the
 * video cache and parses it, repeating until it finds segments. The other extractors search page
 * source with HtmlAgilityPack or plain string searches and return a one-item list whose string is
 * empty when nothing matched. Their GetVideoUrls contain no await, so they run synchronously.
 */
using HtmlAgilityPack;
using SM.Media.M3U8;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TwitterInAnApp
{
    public static class VideoExtractors
    {
        /// <summary>
        /// Resolves a playlist chain to segment URLs. The only state kept between calls is the
        /// BaseUrl property; the methods below take baseUrl as a parameter instead.
        /// </summary>
        public class M3U8Extractor : IVideoExtractor
        {
            private enum M3uFileType
            {
   TSFile,
   M3U8File
            };

            private string baseUrl = null;

            public string BaseUrl
            {
                get { return baseUrl; }
                set { baseUrl = value; }
            }

            /// <summary>
            /// Downloads baseUrl + m3u8FileLocation into the cache and returns the local path. The
            /// method awaits the continuation rather than the download itself, so the assignment
            /// inside it has run before the return. A faulted download, or one whose result is
            /// empty, gives an empty string instead of an exception.
            /// </summary>
            private async Task <string> DownloadM3U8(string baseUrl, string m3u8FileLocation)
            {
    string cacheFolder = Configuration.GetVideoCachePath();

    string downloadedFile = string.Empty;
    // The cache name is the file name of the URL's path only, without its query, so two
    // playlists with the same file name overwrite each other in the cache.
    string targetFilename = string.Format("{0}{1}",
     cacheFolder, Path.GetFileName(new Uri(baseUrl + m3u8FileLocation).AbsolutePath));

    await VideoAnalyzer.DownloadFile(baseUrl + m3u8FileLocation, targetFilename)
     .ContinueWith(taskResult =>
     {
      if (taskResult.IsCompleted && !taskResult.IsFaulted)
      {
       if(!string.IsNullOrEmpty(taskResult.Result))
       {
        downloadedFile = targetFilename;
       }
      }
     });

    return downloadedFile;
            }

            /// <summary>
            /// Returns null when the chain ends without segments: when the start path is empty,
            /// when a download yields no file, or when a playlist holds neither segments nor nested
            /// playlists.
            /// </summary>
            private async Task<List<string>> getVideoUrl(string baseUrl, string entryM3U8FileLocation)
            {
    bool exitWhile = false;
    bool isNullString = false;
    List<string> result = null;
    string playlistFile = entryM3U8FileLocation;

    //There may need to be several iterations based on what should be returned from the
    //subsequent files
    while ( ! exitWhile && ! isNullString )
    {
     isNullString = string.IsNullOrEmpty(playlistFile);

     if (!isNullString)
     {
      // The same file is opened and parsed twice per pass, once for each entry type.
      List<string> tsUrls = GetFilesFromM3U8(baseUrl, playlistFile, M3uFileType.TSFile);
      List<string> m3u8Urls = GetFilesFromM3U8(baseUrl, playlistFile, M3uFileType.M3U8File);

      // Segments win over nested playlists, so a playlist holding both is never followed further.
      if (tsUrls.Count > 0)
      {
       exitWhile = true;
       result = tsUrls;
      }
      else
      {
       if (m3u8Urls.Count > 0)
       {
        // Only the first nested playlist is followed. Its URI comes back without baseUrl, and
        // DownloadM3U8 adds it.
        string newDownloadedFile =
         await DownloadM3U8(baseUrl, m3u8Urls.First());
        // A failed download sets this to empty, and the next pass's null check ends the loop.
        playlistFile = newDownloadedFile;
       }
       else
        isNullString = true;
      }
     }
    };

    return result;
            }

            /// <summary>
            /// entryM3U8FileLocation is a local file path, because GetFilesFromM3U8 opens it with a
            /// StreamReader.
            /// </summary>
            public async Task<List<string>> GetVideoUrls(string baseUrl, string entryM3U8FileLocation)
            {
    return await getVideoUrl(baseUrl, entryM3U8FileLocation);
            }

            /// <summary>
            /// Opens a local playlist file that has already been downloaded; baseUrl is passed to
            /// the parser and prefixed to each segment URI. The reader is closed even if parsing
            /// throws.
            /// </summary>
            private List<string> GetFilesFromM3U8(string baseUrl, string downloadedM3U8FileLocation,
              M3uFileType typeToFind)
            {
    List<string> urls = new List<string>();

    System.IO.TextReader reader = new System.IO.StreamReader(downloadedM3U8FileLocation);
    try
    {
    if (reader != null)
    {
     M3U8Parser parser = new M3U8Parser();
     parser.Parse(new Uri(baseUrl), reader);

     if (typeToFind == M3uFileType.TSFile)
     {
      // The test is case-insensitive via ToLower. Once any URI contains ".ts", every playlist
      // entry is returned with baseUrl prefixed, not only the matching ones.
      var u = parser.Playlist.FirstOrDefault(item => item.Uri.ToLower().Contains(".ts"));

      if (u != null)
      {
       foreach (M3U8Parser.M3U8Uri item in parser.Playlist)
       {
        urls.Add(baseUrl + item.Uri);
       }
      }
     }
     else
     {
      var u = parser.Playlist.FirstOrDefault(item =>
       item.Uri.ToLower().Contains(".m3u8"));

      if (u != null)
      {
       // Only the first ".m3u8" URI is added, unprefixed, so the list holds at most one entry.
       urls.Add(parser.Playlist.First(item => item.Uri.ToLower().Contains(".m3u8")).Uri);
      }
     }
    }
    }
    finally
    {
    reader.Close();
    }

    return urls;
            }
        }

        public class DefaultExtractor : IVideoExtractor
        {
            /// <summary>
            /// Finds the first div whose class attribute contains "video-display" as a substring,
            /// then the first video element inside it, and returns that element's src.
            /// </summary>
            public async Task<List<string>> GetVideoUrls(string baseUrl, string pageSource)
            {
                string targetUrl = string.Empty;

                HtmlDocument document = new HtmlDocument();
                document.LoadHtml(pageSource);

                IEnumerable<HtmlNode> divs = document.DocumentNode.Descendants("div")
                    .Where(div => div.Attributes["class"] != null &&
                        div.Attributes["class"].Value.Contains("video-display"));

                if (divs.Any())
                {
                    HtmlNode currNode = divs.FirstOrDefault();
                    HtmlNode mediaPlayer = currNode.Descendants("video").FirstOrDefault();

                    // A video element without a src attribute gives no address.
                    if(mediaPlayer != null && mediaPlayer.Attributes["src"] != null)
                    {
                        targetUrl = mediaPlayer.Attributes["src"].Value;
                    }
                }
                document = null;

                return new List<string>() { targetUrl };
            }
        }

        public class TwImgExtractor : IVideoExtractor
        {
            public async Task<List<string>> GetVideoUrls(string baseUrl, string pageSource)
            {
                string targetUrl = string.Empty;

                HtmlDocument document = new HtmlDocument();
                document.LoadHtml(pageSource);

                IEnumerable<HtmlNode> divs = document.DocumentNode.Descendants("div")
                    .Where(div => div.Attributes["class"] != null &&
                        div.Attributes["class"].Value.Contains("player-container"));

                if (divs.Any())
                {
                    HtmlNode currNode = divs.FirstOrDefault();
                    // The attribute name is compared in lower case, so "DATA-CONFIG" also matches.
                    HtmlAttribute configAttr = currNode.Attributes.FirstOrDefault(
                        attr => attr.Name.ToLower() == "data-config");
                 

                    if (configAttr != null)
                    {
                        // The data-config JSON arrives HTML-encoded; turning &quot; into a single
                        // quote lets the following searches look for single quotes only.
                        string valueToInspect = configAttr.Value.Replace("&quot;", "'");
                        // Scans for the key, then the colon after it, then the opening and closing
                        // quotes of its value. For {'video_url':'a\/b'} the quotes are at 13 and
                        // 18, so the substring is taken from 14 with length 4, giving a\/b.
                        int idxFirst = valueToInspect.IndexOf("'video_url'");

                        if(idxFirst > -1)
                        {
                            int idxSecondStart = valueToInspect.IndexOf(":", idxFirst+1);
                            if (idxSecondStart > -1)
                            {
                                int idxThirdStart = valueToInspect.IndexOf("'", idxSecondStart+1);

                                if (idxThirdStart > -1)
                                {
                                    int idxFourthStart = valueToInspect.IndexOf("'", idxThirdStart+1);
                                    
                                    int iLength = idxFourthStart - idxThirdStart;
                                    targetUrl = valueToInspect.Substring(idxThirdStart + 1, iLength-1);
                                    // Strips backslash escapes, turning a\/b into a/b.
                                    targetUrl = targetUrl.Replace("\\", "");
                                }
                            }

                        }

                        // A video element's src, when present, overrides the address taken from
                        // data-config.
                        HtmlNode mediaPlayer = currNode.Descendants("video").FirstOrDefault();
                        if (mediaPlayer != null && mediaPlayer.Attributes["src"] != null)
                        {
                            targetUrl = mediaPlayer.Attributes["src"].Value;
                        }
                    }               
                }
                document = null;

                return new List<string>() { targetUrl };
            }
        }

        public class VineExtractor : IVideoExtractor
        {
            public async Task<List<string>> GetVideoUrls(string baseUrl, string pageSource)
            {
                string targetUrl = string.Empty;

                int idxFound = pageSource.IndexOf("videoUrl");

                if(idxFound > -1)
                {
                    // A missing comma or a missing "http" makes Substring throw. The catch leaves
                    // targetUrl empty, because it is assigned only after every cut succeeds.
                    try
                    {
                        string firstPass = pageSource.Substring(idxFound, pageSource.IndexOf(",", idxFound + 1) - idxFound);
                        firstPass = firstPass.Substring(firstPass.IndexOf("http"));

                        int idxUrlEnd = firstPass.IndexOf("?");

                        // A URL with no "?" ends at its closing quote.
                        if (idxUrlEnd == -1)
                        {
                            idxUrlEnd = firstPass.IndexOf("\"");
                        }

                        if(idxUrlEnd > -1)
                        {
                            firstPass = firstPass.Substring(0, idxUrlEnd);
                            targetUrl = firstPass.Replace("\\", "");
                        }
                    }
                    catch(Exception e)
                    {
                    }
                }

                return new List<string>() { targetUrl };
            }
        }

        public class TDotCo : IVideoExtractor
        {
            public async Task<List<string>> GetVideoUrls(string baseUrl, string pageSource)
            {
                string targetUrl = string.Empty;

                // Reads the quoted URL that follows "og:video:url", as in a meta tag's content
                // attribute.
                int startOfVideoInUrl = pageSource.IndexOf("og:video:url");
                // When "og:video:url" is absent, the empty string is returned.
                int indexOfFullUrl = pageSource.IndexOf("\"http", startOfVideoInUrl + 1);
                // Points at the URL's last character, the one before its closing quote.
                int indexOfLastQuote = pageSource.IndexOf("\"", indexOfFullUrl + 1) - 1;
                try
                {
                    if (startOfVideoInUrl > -1)
                    {
                        targetUrl = pageSource.Substring(indexOfFullUrl + 1, indexOfLastQuote - indexOfFullUrl);
                    }
                }
                catch (Exception e)
                {
                }

                return new List<string>() { targetUrl };
            }
        }
    }
}
