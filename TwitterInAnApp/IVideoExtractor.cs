/*
 * Contract for asynchronously extracting a list of video URLs from page source, given its base
 * URL.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CefSharp;
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using OffScreenBrowser;

namespace TwitterInAnApp
{
	public interface IVideoExtractor
	{
		Task<List<string>> GetVideoUrls(string baseURL, string pageSource);
	}
}
