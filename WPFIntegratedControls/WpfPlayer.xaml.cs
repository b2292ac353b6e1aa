/*
 * Plays a list of media sources in order with two VideoElement controls, MediaPlayer and
 * BufferPlayer, that swap roles. The visible, active element plays the current item while the
 * collapsed one opens the next item and holds it paused. Play resets both elements, loads item
 * zero and preloads item one. Each MediaEnded then calls SwitchSource, which advances
 * _currentIndex, plays the preloaded element and preloads the following item into the other. Play
 * must run before SwitchSource, because _activePlayer is null until then. Failed media is reloaded
 * up to five times per source, and every handler does nothing while IsClosing is true.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System;
using Dispatcher = System.Windows.Threading.Dispatcher;

namespace WPFIntegratedControls
{
    public partial class WpfPlayer
    {
        public delegate void AllMediaEnded();

        /// <summary>
        /// This action will be triggered when all media has finished playing.
        /// </summary>
        public AllMediaEnded OnAllMediaEnded { get; set; }

        /// <summary>
        /// Mark as true if you manually terminate the player activities.  This will ignore the MediaEnded event if set.
        /// </summary>
        public bool IsClosing { get; set; }

        /// <summary>
        /// If true, this will play the playlist (or its single file) repeatedly.
        /// </summary>
        public bool EnableLooping { get; set; }

        /// <summary>
        /// This is a list of file names that will be played in sequence.  As each media is completed, the next one in the list will start.
        /// </summary>
        public List<string> Playlist { get; set; }

        /// <summary>
        /// The element currently shown and playing; it is either MediaPlayer or BufferPlayer.
        /// </summary>
        VideoElement _activePlayer = null;
        int _currentIndex = -1;
        /// <summary>
        /// These two fields count reload attempts for the most recently failed source string, so
        /// retries of different sources are counted apart.
        /// </summary>
        int _currentMediaRetryAttempts = 0;
        string _lastFailedMedia = string.Empty;

        public WpfPlayer()
        {
            InitializeComponent();

            // Manual loaded behavior is required for the Play, Pause and Stop calls below to
            // control the elements; a MediaElement in any other mode throws when these are called.
            MediaPlayer.LoadedBehavior = MediaState.Manual;
            MediaPlayer.BufferingStarted += Player_OnBufferingStarted;
            MediaPlayer.BufferingEnded += Player_OnBufferingEnded;
            MediaPlayer.MediaOpened += Player_MediaOpened;
            MediaPlayer.MediaFailed += Player_MediaFailed;
            MediaPlayer.MediaEnded += Player_MediaEnded;
            BufferPlayer.LoadedBehavior = MediaState.Manual;
            BufferPlayer.BufferingStarted += Player_OnBufferingStarted;
            BufferPlayer.BufferingEnded += Player_OnBufferingEnded;
            BufferPlayer.MediaOpened += Player_MediaOpened;
            BufferPlayer.MediaFailed += Player_MediaFailed;
            BufferPlayer.MediaEnded += Player_MediaEnded;
        }

        /// <summary>
        /// Starts playback only on the visible element that is not already marked playing, so the
        /// collapsed preloading element stays paused. Play sets the flag before the media opens, so
        /// this handler does not start it a second time.
        /// </summary>
        private void Player_MediaOpened(object sender, RoutedEventArgs e)
        {
            if (!IsClosing)
            {
                StatusLabel.Content = "";
                var playerInstance = sender as VideoElement;
                if (playerInstance != null && playerInstance.IsVisible && !playerInstance.IsPlaying)
                {
                    StatusLabel.Content = "";
                    playerInstance.Play();
                }
            }
        }

        /// <summary>
        /// Returns the ten characters that follow "HRESULT:" in the error message, including any
        /// leading space, or an empty string when the key is absent. Substring throws if fewer than
        /// ten characters follow the key.
        /// </summary>
        private string GetHresultFromErrorMessage(ExceptionRoutedEventArgs e)
        {
            var codeBegins = string.Empty;
            var hresultKey = "HRESULT:";
            var hresultKeyIndex = e.ErrorException.Message.IndexOf(hresultKey, StringComparison.Ordinal);
            if (hresultKeyIndex != -1)
            {
                codeBegins = e.ErrorException.Message.Substring(hresultKeyIndex + hresultKey.Length, 10);
            }
            return codeBegins;
        }

        private void Player_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            if (!IsClosing)
            {
                var playerInstance = sender as VideoElement;
                if (playerInstance != null)
                {
                    // A failure on a new source resets the counter to zero and records that
                    // source. The same source is retried while the count is below five: its first
                    // failure brings the count to 1, its fifth to 5, and its sixth falls through
                    // to the else branch.
                    if (playerInstance.Source.ToString() != _lastFailedMedia || _currentMediaRetryAttempts < 5)
                    {
                        if (playerInstance.Source.ToString() != _lastFailedMedia)
                        {
                            _currentMediaRetryAttempts = 0;
                            _lastFailedMedia = playerInstance.Source.ToString();
                        }
                        _currentMediaRetryAttempts++;

                        var hresultCode = GetHresultFromErrorMessage(e);
                        Console.WriteLine($"Video Player Media playback attempt {_currentMediaRetryAttempts} failed ({hresultCode}), retrying...");
                        StatusLabel.Content = $"Media playback attempt {_currentMediaRetryAttempts} failed ({hresultCode}), retrying...";

                        // Clearing Source and then assigning it again forces the element to reopen
                        // the media. Play followed by Pause, when the element was not playing,
                        // restores a preloading element to its held, paused state.
                        var currentlyPlaying = playerInstance.IsPlaying;
                        var currentSource = playerInstance.Source;

                        if (currentlyPlaying)
                        {
                            playerInstance.Pause();
                        }
                        playerInstance.Source = null;
                        playerInstance.Source = currentSource;
                        playerInstance.Play();
                        if (!currentlyPlaying)
                        {
                            playerInstance.Pause();
                        }
                    }
                    else
                    {
                        // With retries used up, the player skips ahead only when a later item
                        // exists and this element reports playing. A failing preload or a failing
                        // last item is left as it is.
                        if (_currentIndex < Playlist.Count - 1 && playerInstance.IsPlaying)
                        {
                            playerInstance.Stop();
                            SwitchSource();
                        }
                    }
                }
            }
        }

        private void Player_MediaEnded(object sender, RoutedEventArgs e)
        {
            if (!IsClosing)
            {
                var playerInstance = sender as VideoElement;
                // A playlist of two or more items always goes through SwitchSource, which also
                // handles looping at the end. A single item loops by rewinding, except when its
                // source ends in "m3u8", compared case-insensitively, which is left untouched.
                if (playerInstance != null && Playlist != null && Playlist.Count > 1)
                {
                    playerInstance.Stop();
                    SwitchSource();
                }
                else if (playerInstance != null && EnableLooping)
                {
                    if (!playerInstance.Source.ToString().ToLower().EndsWith("m3u8"))
                    {
                        playerInstance.Position = TimeSpan.Zero;
                        playerInstance.Play();
                    }
                }
                else if (playerInstance != null)
                {
                    playerInstance.Stop();
                }
            }
        }

        /// <summary>
        /// The two buffering handlers check state on a thread-pool task and marshal the console and
        /// status-label updates back through Dispatcher.Invoke.
        /// </summary>
        private void Player_OnBufferingStarted(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            Task.Run(() =>
            {
                if (!IsClosing)
                {
                    var playerInstance = sender as VideoElement;
                    if (playerInstance != null && playerInstance.IsVisible && !playerInstance.IsPlaying)
                    {
                        Dispatcher.Invoke(delegate
                        {
                            Console.WriteLine($"Video Player: Buffering Started ({playerInstance.BufferingProgress * 100}%) video: {playerInstance.Source}");
                            StatusLabel.Content = "Buffering...";
                        });
                    }
                }
            });
        }

        private void Player_OnBufferingEnded(object sender, RoutedEventArgs e)
        {
            Task.Run(() =>
            {
                if (!IsClosing)
                {
                    var playerInstance = sender as VideoElement;
                    if (playerInstance != null && playerInstance.IsVisible && !playerInstance.IsPlaying)
                    {
                        Dispatcher.Invoke(delegate
                        {
                            Console.WriteLine($"Video Player: Buffering stopped ({playerInstance.BufferingProgress * 100}%) video: {playerInstance.Source}");
                            StatusLabel.Content = "";
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Stops and clears both elements and restores the starting layout, with MediaPlayer
        /// visible and BufferPlayer collapsed.
        /// </summary>
        private void Reset()
        {
            if (MediaPlayer.Source != null)
            {
                MediaPlayer.Stop();
                MediaPlayer.Source = null;
            }

            if (BufferPlayer.Source != null)
            {
                BufferPlayer.Stop();
                BufferPlayer.Source = null;
            }

            MediaPlayer.Visibility = Visibility.Visible;
            BufferPlayer.Visibility = Visibility.Collapsed;
        }

        public void SwitchSource()
        {
            // Traced with three items: Play starts item 0 on MediaPlayer and preloads item 1 into
            // BufferPlayer. The first switch makes index 1 and shows BufferPlayer while
            // MediaPlayer loads item 2. The second switch makes index 2 on MediaPlayer with
            // nothing left to preload. The third switch makes index 3, which takes the else
            // branch.
            _currentIndex++;
            _currentMediaRetryAttempts = 0;

            if (_currentIndex <= Playlist.Count - 1)
            {
                // Roles are compared by element Name. The element that was preloading becomes
                // active, and the outgoing one is stopped and cleared so it can receive the next
                // preload.
                if (!Equals(_activePlayer.Name, MediaPlayer.Name))
                {
                    MediaPlayer.Visibility = Visibility.Visible;
                    _activePlayer = MediaPlayer;
                    BufferPlayer.Visibility = Visibility.Collapsed;
                    BufferPlayer.Stop();
                    BufferPlayer.Source = null;
                }
                else
                {
                    BufferPlayer.Visibility = Visibility.Visible;
                    _activePlayer = BufferPlayer;
                    MediaPlayer.Visibility = Visibility.Collapsed;
                    MediaPlayer.Stop();
                    MediaPlayer.Source = null;
                }

                if (_activePlayer.Source != null)
                {
                    _activePlayer.Play();
                }

                // The next item is preloaded only when one exists; BufferNextVideo itself does no
                // bounds check.
                if (_currentIndex + 1 <= Playlist.Count - 1)
                {
                    BufferNextVideo();
                }
            }
            else
            {
                // Past the end, looping restarts a multi-item list through Play. A single item is
                // rewound instead, and without looping the OnAllMediaEnded callback, if set, is
                // invoked once.
                if (EnableLooping)
                {
                    if (Playlist.Count > 1)
                    {
                        Play();
                    }
                    else
                    {
                        _activePlayer.Position = TimeSpan.Zero;
                        _activePlayer.Play();
                    }
                }
                else if (OnAllMediaEnded != null)
                {
                    OnAllMediaEnded();
                }
            }
        }

        /// <summary>
        /// Always restarts from item 0 after Reset. If the element is not yet initialized, nothing
        /// is loaded and no error is raised.
        /// </summary>
        public void Play()
        {
            Reset();
            _activePlayer = MediaPlayer;
            _activePlayer.LoadedBehavior = MediaState.Manual;

            _currentIndex = 0;
            var currentPlayListItem = Playlist?.FirstOrDefault();
            if (Playlist != null && Playlist.Any())
            {
                if (_activePlayer.IsInitialized)
                {
                    _activePlayer.Source = new Uri(currentPlayListItem, UriKind.RelativeOrAbsolute);
                    // Pause followed by Play leaves IsPlaying true before the media opens, which
                    // keeps Player_MediaOpened from calling Play again.
                    _activePlayer.Pause();
                    _activePlayer.Play();

                    //Buffer next video 
                    if (Playlist.Count > 1)
                    {
                        BufferNextVideo();
                    }
                }
            }
            else
            {
                // A null or empty Playlist throws here, after both elements have already been
                // reset.
                throw new Exception("No media to play.  Set the playlist first.");
            }
        }

        /// <summary>
        /// Stop only resets the elements; it does not set IsClosing, so any event that arrives
        /// later is still handled.
        /// </summary>
        public void Stop()
        {
            Reset();
        }

        /// <summary>
        /// Loads Playlist[_currentIndex + 1] into whichever element is not active. Play followed by
        /// Pause opens the media and holds it paused. Callers must make sure that index exists, or
        /// the list indexer throws.
        /// </summary>
        private void BufferNextVideo()
        {
            if (_activePlayer.Name == MediaPlayer.Name)
            {
                BufferPlayer.Source = new Uri(Playlist[_currentIndex + 1], UriKind.RelativeOrAbsolute);
                BufferPlayer.Play();
                BufferPlayer.Pause();
            }
            else
            {
                MediaPlayer.Source = new Uri(Playlist[_currentIndex + 1], UriKind.RelativeOrAbsolute);
                MediaPlayer.Play();
                MediaPlayer.Pause();
            }
        }
    }
}
