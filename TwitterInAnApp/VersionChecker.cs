/*
 * Downloads a JSON document from the VersionCheckUrl app setting and compares its version with the
 * build version. A missing address or any failure (network, parse or version format) gives
 * IsNewVersion false.
 */
using System;
using System.Net;
using Newtonsoft.Json.Linq;

namespace TwitterInAnApp
{
    /// <summary>
    /// Reads {"version": "x.y.z", "url": "...zip"} from the VersionCheckUrl app setting. No
    /// address, or any failure, means there is no new version.
    /// </summary>
    public static class VersionChecker
    {
        public class VersionState
        {
            public bool IsNewVersion { get; set; }
            public string Version { get; set; }
            public string Url { get; set; }
        }

        public static VersionState CheckVersion()
        {
            var result = new VersionState();
            var checkUrl = ConfigurationReader.ConfigurationReader.GetAppSetting("VersionCheckUrl");

            if (string.IsNullOrEmpty(checkUrl))
            {
                // With no address, Version and Url stay null.
                return result;
            }

            try
            {
                using (var client = new WebClient())
                {
                    var versionInfo = JObject.Parse(client.DownloadString(checkUrl));
                    result.Version = (string)versionInfo["version"];
                    result.Url = (string)versionInfo["url"];
                    // The comparison is numeric per component, so "1.10.0" is newer than "1.9.0".
                    // A missing version, a malformed one, or one with a single component makes
                    // Version throw, and the catch below handles it.
                    result.IsNewVersion = new Version(result.Version) > new Version(Utilities.BuildVersion());
                }
            }
            catch (Exception)
            {
                // Version and Url may still hold what was read before the failure.
                result.IsNewVersion = false;
            }

            return result;
        }
    }
}
