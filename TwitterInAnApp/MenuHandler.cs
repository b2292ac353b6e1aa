/*
 * Adds custom items to the embedded Chromium browser's right-click menu and carries out the chosen
 * item: copying or opening a link, saving or copying an image, and collecting the links of the
 * element under the mouse. OnBeforeContextMenu builds the menu from what was clicked and, in the
 * same call, asks the page for its current mouse-tracking object. That object is stored in a field
 * and read later by ParseElementForUrl when Find Urls is picked. Image items download through
 * Images.LoadImage, then save the image under the user's Pictures folder or put it on the
 * clipboard. Message boxes confirm each result only when Configuration.ShowMenuConfirmations is
 * set.
 */
using CefSharp;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TwitterInAnApp
{
    public class MenuHandler : IContextMenuHandler
    {
        #region Member Fields
        #region Statics
        /// <summary>
        /// Command ids are cast to CefMenuCommand both when items are added and in the command
        /// switch, so the two places must agree. They sit in the range CEF keeps for custom menu
        /// commands, which starts at 26500, so they cannot clash with its built-in ids.
        /// </summary>
        private const int CopyURL = 26501;
        private const int CopyImageUrl = 26502;
        private const int CopyImage = 26503;
        private const int FindTweetUrls = 26511;
        private const int SaveImage = 26512;
        private const int GotoURL = 26520;
        #endregion

        #region Privates
        /// <summary>
        /// While this is null, OnBeforeContextMenu adds nothing, so the form must be assigned
        /// before the custom items appear.
        /// </summary>
        private Form _ownerForm = null;
        /// <summary>
        /// Holds the value returned by the last page script evaluation that completed. If Find Urls
        /// is picked before the current evaluation finishes, the earlier value is used.
        /// </summary>
        private object _mouseoverElement = null;
        #endregion

        #region Publics
        public Form OwnerForm
        {
            get
            {
                return _ownerForm;
            }
            set
            {
                _ownerForm = value;
            }
        }
        #endregion
        #endregion

        #region Constructor
        public MenuHandler() { }
        #endregion

        #region Overrides
        /// <summary>
        /// Appends to the menu CEF has already built, so the custom items come after a separator
        /// below the default ones.
        /// </summary>
        public async void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            if (_ownerForm != null)
            {
                model.AddSeparator();

                // Link items are offered only when a link was right-clicked, which keeps the
                // LinkUrl used by CopyURL and GotoURL non-empty.
                if (!string.IsNullOrEmpty(parameters.LinkUrl))
                {
                    model.AddItem((CefMenuCommand)CopyURL, "Copy Url");
                    model.AddItem((CefMenuCommand)GotoURL, "Browse Url");

                    model.AddSeparator();
                }

                model.AddItem((CefMenuCommand)FindTweetUrls, "Find Urls");

                // The image items need both a source address and image content, since
                // SaveImageFromUrl downloads from SourceUrl.
                if (!string.IsNullOrEmpty(parameters.SourceUrl) && parameters.HasImageContents)
                {
                    model.AddSeparator();

                    model.AddItem((CefMenuCommand)SaveImage, "Save Image");
                    model.AddItem((CefMenuCommand)CopyImage, "Copy Image");
                }

                // The page script returns the global currentMouseTracker object, which the page is
                // expected to define.
                var jsToExecute = @"
					(function() 
					{						
						return currentMouseTracker;
					})
						
					();
				";

                // This call is not awaited, so the menu shows at once and the field is filled
                // whenever the continuation runs.
                var mouseTrackerTask = browserControl.GetMainFrame().EvaluateScriptAsync(jsToExecute);
                mouseTrackerTask.ContinueWith(taskResult =>
                {
                    // A faulted or cancelled evaluation leaves the previous element in place.
                    if (mouseTrackerTask.Status == TaskStatus.RanToCompletion)
                    {
                        if (mouseTrackerTask.Result != null)
                        {
                            _mouseoverElement = mouseTrackerTask.Result.Result;
                        }
                    }
                }, TaskContinuationOptions.ExecuteSynchronously);
            }
        }

        /// <summary>
        /// Returns false for every command, custom ones included.
        /// </summary>
        public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            switch ((int)commandId)
            {

                case CopyURL:

                    Clipboard.SetText(parameters.LinkUrl);

                    if (Configuration.ShowMenuConfirmations)
                    {
                        MessageBox.Show("The selected Url has been copied to the clipboard", "Copy Url", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;
                // Prefers the image source address and falls back to the link address when there
                // is none.
                case (CopyImageUrl):

                    if (!string.IsNullOrEmpty(parameters.SourceUrl))
                    {
                        Clipboard.SetText(parameters.SourceUrl);
                    }
                    else
                    {
                        Clipboard.SetText(parameters.LinkUrl);
                    }

                    if (Configuration.ShowMenuConfirmations)
                    {
                        MessageBox.Show("The selected Url has been copied to the clipboard", "Copy Url", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    break;
                case GotoURL:
                    Uri linkUri;
                    // Only absolute http or https addresses are passed to Process.Start, which
                    // opens them with the shell. Any other scheme, or a relative or malformed
                    // address, is ignored without a message.
                    if (Uri.TryCreate(parameters.LinkUrl, UriKind.Absolute, out linkUri)
                        && (linkUri.Scheme == Uri.UriSchemeHttp || linkUri.Scheme == Uri.UriSchemeHttps))
                    {
                        System.Diagnostics.Process.Start(linkUri.AbsoluteUri);
                    }
                    break;
                case FindTweetUrls:
                    this.ParseElementForUrl();
                    break;
                case SaveImage:
                    // The downloaded image is needed only to be written to disk, so it is disposed
                    // at once. If the download fails, null is returned and the null-conditional
                    // skips the Dispose.
                    this.SaveImageFromUrl(parameters.SourceUrl, true)?.Dispose();
                    break;
                case CopyImage:

                    // With saveImage set to false, SaveImageFromUrl only downloads and shows no
                    // messages of its own, so both outcomes are reported here.
                    var imgCopy = SaveImageFromUrl(parameters.SourceUrl, false);
                    
                    if (imgCopy != null)
                    {
                        Clipboard.SetImage(imgCopy);

                        if (Configuration.ShowMenuConfirmations)
                        {
                            MessageBox.Show("The selected image has been copied to the clipboard", "Copy Image", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    else
                    {
                        if (Configuration.ShowMenuConfirmations)
                        {
                            MessageBox.Show("Failed to copy the selected image to the clipboard", "Copy Image", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    break;
            }

            return false;
        }

        public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {

        }

        /// <summary>
        /// Returning false leaves CEF to display its own menu built from the model filled in
        /// OnBeforeContextMenu.
        /// </summary>
        public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            return false;
        }
        #endregion

        #region Event Methods
        /// <summary>
        /// If no element object has been stored yet, or it is not a dictionary, nothing happens and
        /// no message is shown.
        /// </summary>
        public void ParseElementForUrl()
        {
            var dictObj = _mouseoverElement as Dictionary<string, object>;

            if (dictObj != null)
            {
                if (dictObj.ContainsKey("element") && dictObj["element"] != null)
                { 
                    // The element entry is treated as HTML markup, and only its first paragraph is
                    // searched.
                    string html = dictObj["element"].ToString();

                    HtmlAgilityPack.HtmlDocument html_document = new HtmlAgilityPack.HtmlDocument();

                    html_document.LoadHtml(html);

                    // If the markup has no p element, the method ends silently, with no warning.
                    HtmlNode tweetTextNode = html_document.DocumentNode.Descendants("p").FirstOrDefault();

                    if (tweetTextNode != null)
                    {
                        // Keeps anchors that have a rel attribute which contains neither "user"
                        // nor "hashtag". Anchors without rel are left out.
                        var tweetUrlNodes = tweetTextNode.Descendants("a").Where(item => item.Attributes["rel"] != null && item.Attributes["rel"].Value != null && !item.Attributes["rel"].Value.Contains("user") && !item.Attributes["rel"].Value.Contains("hashtag"));

                        if (tweetUrlNodes.Any())
                        {
                            // The hrefs are joined with CRLF. Two links, a and b, give "a\r\nb",
                            // with no separator before the first or after the last.
                            var copyUrls = string.Empty;

                            foreach (HtmlNode node in tweetUrlNodes)
                            {
                                copyUrls += (copyUrls.Length > 0) ? "\r\n" : "";
                                copyUrls += node.Attributes["href"].Value;
                            }

                            if (!string.IsNullOrEmpty(copyUrls))
                            {
                                Clipboard.SetText(copyUrls);

                                if (Configuration.ShowMenuConfirmations)
                                {
                                    MessageBox.Show("One or more Urls has been copied to the clipboard", "Copy Url", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                            }
                        }
                        else
                        {
                            if (Configuration.ShowMenuConfirmations)
                            {
                                MessageBox.Show("There are no Urls availble to be copied to the clipboard", "Copy Url", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }

                    html_document = null;
                }
                else
                {
                    if (Configuration.ShowMenuConfirmations)
                    {
                        MessageBox.Show("There are no Urls availble to be copied to the clipboard", "Copy Url", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the downloaded image, or null if loading failed. The caller owns the returned
        /// image and must dispose it.
        /// </summary>
        private Image SaveImageFromUrl(string imageUrl, bool saveImage = true)
        {
            var img = Images.LoadImage(imageUrl);

            // With saveImage false, no file is written and no message is shown, even when the
            // download fails.
            if (img != null && saveImage)
            {
                // Example: for /media/abc.jpg:large?format=jpg, the path without its query becomes
                // \media\abc.jpg:large, the last segment is abc.jpg:large, and cutting at the colon
                // leaves abc.jpg.
                var fileName = new Uri(imageUrl).AbsolutePath.Replace('/', '\\');
                fileName = fileName.Substring(fileName.LastIndexOf("\\")).Replace("\\", "");

                if (fileName.Contains(":"))
                {
                    fileName = fileName.Substring(0, fileName.IndexOf(":"));
                }

                // FileInfo.Name reduces the cut segment to a bare file name before it is combined
                // with the Pictures folder.
                FileInfo file = new FileInfo(fileName);

                var userProfileFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

                // The file goes to the Pictures folder under the user profile. An existing file
                // with the same name is replaced by Image.Save.
                var fileSaveLoc = Path.Combine(userProfileFolder, "Pictures", file.Name);

                img.Save(fileSaveLoc);

                if (Configuration.ShowMenuConfirmations)
                {
                    MessageBox.Show(string.Format(@"Image has been saved as: {0}", fileSaveLoc), "Save Image", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                if (saveImage)
                {
                    if (Configuration.ShowMenuConfirmations)
                    {
                        MessageBox.Show("Image failed to download", "Save Image", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            return img;
        }
        #endregion
    }
}
