/*
 * Scales images to fit a box while keeping their aspect ratio, loads icons and images from disk or
 * the web, and steps through the frames of an animated image. LoadImage chooses between disk and
 * web with a drive-letter check and resolves bare names against the ImagesWebUrl setting; any load
 * failure yields null. GifImage keeps one decoded image and a frame cursor that GetNextFrame moves
 * by step, either wrapping or bouncing at the ends.
 */
using System;

namespace TwitterInAnApp
{
    public static class Images
    {
        /// <summary>
        /// Uses the smaller of the two scale factors so both sides fit. For example, 400x200 into
        /// 100x100 gives wScale 0.25 and hScale 0.5, so the result is 100x50. A larger target box
        /// scales the image up.
        /// </summary>
        public static System.Drawing.Image ResizeImage(System.Drawing.Image inImage, System.Drawing.Size inSize)
        {
            int thumbnailOriginalWidth = inImage.Width;
            int thumbnailOriginalHeight = inImage.Height;

            float thumbnailScale = 0;
            float wScale = 0;
            float hScale = 0;

            wScale = (float)inSize.Width / (float)thumbnailOriginalWidth;
            hScale = (float)inSize.Height / (float)thumbnailOriginalHeight;

            if (hScale < wScale)
            {
                thumbnailScale = hScale;
            }
            else
            {
                thumbnailScale = wScale;
            }

            // The cast truncates, so a side that falls below one pixel is kept at one pixel.
            int thumbnailWidth = Math.Max(1, (int)(thumbnailOriginalWidth * thumbnailScale));
            int thumbnailHeight = Math.Max(1, (int)(thumbnailOriginalHeight * thumbnailScale));

            // The caller owns the returned bitmap; only the Graphics is disposed here.
            System.Drawing.Bitmap target = new System.Drawing.Bitmap(thumbnailWidth, thumbnailHeight);
            System.Drawing.Graphics graphic = System.Drawing.Graphics.FromImage(target);

            graphic.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            graphic.DrawImage(inImage, 0, 0, thumbnailWidth, thumbnailHeight);
            graphic.Dispose();

            return target;
        }

        /// <summary>
        /// Returns the icon associated with the file at iconLocation.
        /// </summary>
        public static System.Drawing.Icon LoadIcon(string iconLocation)
        {
            return System.Drawing.Icon.ExtractAssociatedIcon(iconLocation);
        }

        public static System.Drawing.Image LoadImage(string imageLocation)
        {
            System.Drawing.Image loadedImage = null;
            bool isAnLocalFile = false;

            // A null or empty location returns null.
            if (string.IsNullOrEmpty(imageLocation) == false)
            {
                // A colon as the second character marks a drive path such as C:\pics\a.png.
                // Anything else, including a relative path, is fetched over HTTP.
                isAnLocalFile = imageLocation.Length > 1 && imageLocation.Substring(1, 1) == ":";

                if (!isAnLocalFile)
                {
                    // The scheme check ignores case. A bare name such as logo.png becomes the
                    // ImagesWebUrl value followed by /logo.png.
                    if (imageLocation.ToLower().StartsWith("http://") == false && imageLocation.ToLower().StartsWith("https://") == false)
                    {
                        string webServerImagesFolderURL = ConfigurationReader.ConfigurationReader.GetAppSetting("ImagesWebUrl");
                        imageLocation = string.Format("{0}/{1}", webServerImagesFolderURL, imageLocation);
                    }

                    // Any download or decode failure is swallowed, leaving loadedImage null.
                    try
                    {
                        // The image keeps reading its stream, so the download is held in memory and
                        // the connection is closed.
                        using (System.Net.WebClient downloadPicture = new System.Net.WebClient())
                        {
                            System.IO.Stream s = new System.IO.MemoryStream(downloadPicture.DownloadData(imageLocation));
                            loadedImage = System.Drawing.Image.FromStream(s);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    try
                    {
                        System.IO.FileInfo pictureFile = new System.IO.FileInfo(imageLocation);
                        // FromFile keeps the file locked until the returned image is disposed;
                        // failures here also leave null.
                        loadedImage = System.Drawing.Image.FromFile(pictureFile.FullName);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return loadedImage;
        }

        public class GifImage
        {
            private System.Drawing.Image gifImage;
            private System.Drawing.Imaging.FrameDimension dimension;

            private int frameCount;
            /// <summary>
            /// Starting at -1 makes the first GetNextFrame return frame 0.
            /// </summary>
            private int currentFrame = -1;
            /// <summary>
            /// Holds +1 or -1; its sign flips at each end only when ReverseAtEnd is set.
            /// </summary>
            private int step = 1;

            private bool reverse;

            public GifImage(string path)
            {
                // Read from memory, so the file is not locked while the image lives.
                gifImage = System.Drawing.Image.FromStream(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(path)));
                // Frames are counted along the first dimension the image reports.
                dimension = new System.Drawing.Imaging.FrameDimension(gifImage.FrameDimensionsList[0]);
                frameCount = gifImage.GetFrameCount(dimension);
            }

            public bool ReverseAtEnd
            {
                get { return reverse; }
                set { reverse = value; }
            }

            public System.Drawing.Image GetNextFrame()
            {
                currentFrame += step;
                // With 3 frames and ReverseAtEnd off, frames run 0,1,2,0,1. With it on, index 3
                // flips step to -1 and moves back to 2, giving 0,1,2,2,1,0,0,1, so each end frame
                // is returned twice.
                if (currentFrame >= frameCount || currentFrame < 0)
                {
                    if (reverse)
                    {
                        step *= -1;
                        currentFrame += step;
                    }
                    else
                    {
                        currentFrame = 0;
                    }
                }
                return GetFrame(currentFrame);
            }

            public System.Drawing.Image GetFrame(int index)
            {
                // Selecting the frame changes the shared image's active frame, so the clone must
                // be taken right after. The caller owns the returned clone.
                gifImage.SelectActiveFrame(dimension, index);
                return (System.Drawing.Image)gifImage.Clone();
            }
        }
    }
}
