/*
 * Extends MediaElement with an IsPlaying flag that is true only after its own Play and false after
 * its own Pause or Stop, or after the media ends or fails. The flag stays accurate only when these
 * methods are called through a VideoElement reference.
 */
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;


namespace WPFIntegratedControls
{
    public class VideoElement : MediaElement
    {
        private bool _isPlaying = false;

        public VideoElement()
        {
            MediaEnded += VideoElement_MediaEnded;
            MediaFailed += VideoElement_MediaFailed;
        }

        void VideoElement_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            _isPlaying = false;
        }

        void VideoElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            _isPlaying = false;
        }

        /// <summary>
        /// Play, Pause and Stop hide the base methods rather than overriding them, so a call made
        /// through a MediaElement reference leaves the flag unchanged.
        /// </summary>
        public new void Play()
        {
            _isPlaying = true;
            base.Play();
        }

        public new void Pause()
        {
            _isPlaying = false;
            base.Pause();
        }

        public new void Stop()
        {
            _isPlaying = false;
            base.Stop();
        }

        public bool IsPlaying { get { return _isPlaying; } }
    }
}
