/*
 * Holds the application's settings in static fields that start at built-in defaults, exposes them
 * through get/set properties, and copies them to and from a section/key store through
 * ConfigurationReader. GetConfiguration sets up that store under the name TwitterInAnApp. When
 * settings.ini exists in the user folder, it overwrites each field from its key; when the file is
 * missing, it writes the defaults out instead. Property setters change memory only, so nothing is
 * persisted until SaveConfiguration runs. Per-column options live in their own section named from
 * the column and account, and GetColumnConfiguration moves entries from an older timestamp layout
 * across once. Folder-path helpers and a cached registry probe for the media player complete the
 * class.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ConfigurationReader;
using Microsoft.Win32;

namespace TwitterInAnApp
{
    /// <summary>
    /// Static, so there is one set of values per process, and every caller reads and changes the
    /// same fields.
    /// </summary>
    public static class Configuration
    {
        /// <summary>
        /// Saved by member name through ToString and read back with Enum.TryParse. Renaming a
        /// member changes what existing files load into; reordering members does not.
        /// </summary>
        public enum DestinationSite
        {
            /// <summary>
            /// As the member with value 0, this is what Enum.TryParse leaves in the field when the
            /// stored text can't be parsed.
            /// </summary>
            TweetDeck,
            Twitter,
            Mobile,
            BrowserSupportTestSite
        }

        /// <summary>
        /// Each initializer is the value used when no settings file exists, and it is what
        /// SaveConfiguration then writes. When the file exists, missing keys take the fallback
        /// strings passed to GetSetting instead. A few of those fallbacks differ from these
        /// initializers, so compare both when changing a default.
        /// </summary>
        private static bool _enableDarkTheme = false;
        private static bool _enableBrowserCache = true;
        private static bool _enableCloseToTray = false;
        /// <summary>
        /// _notifyOnMention, _flashOnMention, _notifyWhenFocussed and _enableSounds are loaded and
        /// saved here. GetColumnConfiguration also reads the same keys straight from the file to
        /// seed columns moved over from the old layout.
        /// </summary>
        private static bool _notifyOnMention = true;
        private static bool _notifyWhenFocussed = false;
        private static bool _flashOnMention = true;
        private static bool _startMinimized = false;
        private static bool _startMaximized = false;
        private static bool _autosizeOnStartup = false;
        private static bool _autoPurgeOnStartup = false;
        private static bool _enableSounds = true;
        private static bool _autohideToolbar = true;
        private static bool _enableObserverMode = false;
        private static bool _extendedNotifications = false;
        private static bool _enableFacebook = false;
        private static bool _enableDevTools = false;
        private static bool _enableConversationButtonFix = false;
        private static bool _removeConversationLink = false;
        private static bool _removeReplyContext = false;
        private static bool _hideConversationButtons = false;
        private static bool _includeHashtagsInReplies = true;
        private static bool _enableVideoSupport = true;
        private static bool _preParseVideoURLs = false;
        private static bool _showMenuConfirmations = true;
        private static bool _autoHideNotifications = true;
        private static bool _enableContentCarousel = false;
        private static bool _sendOnEnter = true;
        private static bool _loopVideos = true;
        private static bool _replyUsingFullComposer = false;
        private static bool _openTwitterLinksInExternalBrowser = false;
        private static bool _openVideoLinksExternally = false;
        private static bool _enableCustomNotification = false;

        /// <summary>
        /// -1 means the loaded file had no SettingsVersion key, or no file existed.
        /// GetConfiguration turns it into 1 and saves, and it also decides whether
        /// EnableObserverMode is taken from the file.
        /// </summary>
        private static int _settingsVersion = -1;
        private static int _autoPurgeTweets = 50;
        /// <summary>
        /// -1 is both the starting value and the fallback when a Window key is absent. An
        /// unparseable entry yields 0, because int.TryParse sets its output to 0 on failure.
        /// </summary>
        private static int _lastWidth = -1;
        private static int _lastHeight = -1;
        private static int _lastTop = -1;
        private static int _lastLeft = -1;
        private static int _autohideNotificationSeconds = 5;

        /// <summary>
        /// Kept space-separated in memory and stored semicolon-separated.
        /// </summary>
        private static string _autoTags = string.Empty;
        private static string _customNotificationSound = string.Empty;

        /// <summary>
        /// Persisted as its integer value, so the member values of AnimatingForm.AnimationPosition
        /// decide what a stored number means.
        /// </summary>
        private static AnimatingForm.AnimationPosition _notificationLocation = AnimatingForm.AnimationPosition.BottomRight;

        private static DestinationSite _destinationSite = DestinationSite.TweetDeck;

        /// <summary>
        /// Cache for IsMediaPlayerInstalled. Null means not probed yet, an empty string means
        /// probed and not found, and any other text is the version read from the registry.
        /// </summary>
        private static string _installedMPVersion = null;

        public static DestinationSite TargetSite
        {
            get { return _destinationSite; }
            set { _destinationSite = value; }
        }

        /// <summary>
        /// Callers give and receive tags separated by spaces. SaveConfiguration turns each space
        /// into a semicolon and GetConfiguration reverses it, so "a b" is stored as "a;b" and loads
        /// back as "a b".
        /// </summary>
        public static string AutoTags
        {
            get { return _autoTags; }
            set { _autoTags = value; }
        }

        public static string CustomNotificationSound
        {
            get { return _customNotificationSound; }
            set { _customNotificationSound = value; }
        }

        public static bool EnableCustomNotificationSound
        {
            get { return _enableCustomNotification; }
            set { _enableCustomNotification = value; }
        }

        public static bool EnableDarkTheme
        {
            get { return _enableDarkTheme; }
            set { _enableDarkTheme = value; }
        }

        public static bool StartMinimized
        {
            get { return _startMinimized; }
            set { _startMinimized = value; }
        }

        public static bool StartMaximized
        {
            get { return _startMaximized; }
            set { _startMaximized = value; }
        }

        public static bool EnableBrowserCache
        {
            get { return _enableBrowserCache; }
            set { _enableBrowserCache = value; }
        }

        public static bool EnableCloseToTray
        {
            get { return _enableCloseToTray; }
            set { _enableCloseToTray = value; }
        }

        public static bool AutoSizeToContent
        {
            get { return _autosizeOnStartup; }
            set { _autosizeOnStartup = value; }
        }

        public static bool AutoHideToolbar
        {
            get { return _autohideToolbar; }
            set { _autohideToolbar = value; }
        }

        public static bool AutoHideNotifications
        {
            get { return _autoHideNotifications; }
            set { _autoHideNotifications = value; }
        }

        public static bool EnableObserverMode
        {
            get { return _enableObserverMode; }
            set { _enableObserverMode = value; }
        }

        public static int AutoPurgeTweets
        {
            get { return _autoPurgeTweets; }
            set { _autoPurgeTweets = value; }
        }

        public static bool AutoPurgeOnStartup
        {
            get { return _autoPurgeOnStartup; }
            set { _autoPurgeOnStartup = value; }
        }

        public static bool ExtendedNotifications
        {
            get { return _extendedNotifications; }
            set { _extendedNotifications = value; }
        }

        public static bool EnableContentCarousel
        {
            get { return _enableContentCarousel; }
            set { _enableContentCarousel = value; }
        }

        public static bool EnableFacebook
        {
            get { return _enableFacebook; }
            set { _enableFacebook = value; }
        }

        public static bool EnableDevTools
        {
            get { return _enableDevTools; }
            set { _enableDevTools = value; }
        }

        public static bool EnableConversationButtonFix
        {
            get { return _enableConversationButtonFix; }
            set { _enableConversationButtonFix = value; }
        }

        public static bool RemoveConversationLink
        {
            get { return _removeConversationLink; }
            set { _removeConversationLink = value; }
        }

        public static bool RemoveReplyContext
        {
            get { return _removeReplyContext; }
            set { _removeReplyContext = value; }
        }

        public static bool HideConversationButtons
        {
            get { return _hideConversationButtons; }
            set { _hideConversationButtons = value; }
        }

        public static bool IncludeHashTagsInReplies
        {
            get { return _includeHashtagsInReplies; }
            set { _includeHashtagsInReplies = value; }
        }

        public static bool EnableVideoSupport
        {
            get { return _enableVideoSupport; }
            set { _enableVideoSupport = value; }
        }

        public static bool PreParseVideoURLs
        {
            get { return _preParseVideoURLs; }
            set { _preParseVideoURLs = value; }
        }

        public static bool ShowMenuConfirmations
        {
            get { return _showMenuConfirmations; }
            set { _showMenuConfirmations = value; }
        }

        public static bool SendOnEnter
        {
            get { return _sendOnEnter; }
            set { _sendOnEnter = value; }
        }

        public static bool LoopVideos
        {
            get { return _loopVideos; }
            set { _loopVideos = value; }
        }

        public static bool ReplyUsingFullComposer
        {
            get { return _replyUsingFullComposer; }
            set { _replyUsingFullComposer = value; }
        }

        /// <summary>
        /// Changing this only affects memory until SaveConfiguration runs; the file holds the
        /// number, not the name.
        /// </summary>
        public static AnimatingForm.AnimationPosition NotificationLocation
        {
            get { return _notificationLocation; }
            set { _notificationLocation = value; }
        }

        public static int AutoHideNotificationSeconds
        {
            get { return _autohideNotificationSeconds; }
            set { _autohideNotificationSeconds = value; }
        }

        public static bool OpenTwitterLinksInExternalBrowser
        {
            get { return _openTwitterLinksInExternalBrowser; }
            set { _openTwitterLinksInExternalBrowser = value; }
        }

        public static bool OpenVideoLinksExternally
        {
            get { return _openVideoLinksExternally; }
            set { _openVideoLinksExternally = value; }
        }

        /// <summary>
        /// LastWidth, LastHeight, LastTop and LastLeft only change memory; the geometry reaches the
        /// file when SaveConfiguration next runs.
        /// </summary>
        public static int LastWidth
        {
            get { return _lastWidth; }
            set { _lastWidth = value; }
        }

        public static int LastHeight
        {
            get { return _lastHeight; }
            set { _lastHeight = value; }
        }

        public static int LastTop
        {
            get { return _lastTop; }
            set { _lastTop = value; }
        }

        public static int LastLeft
        {
            get { return _lastLeft; }
            set { _lastLeft = value; }
        }

        /// <summary>
        /// Environment.SpecialFolder.Personal is the user's Documents folder on Windows, so this
        /// gives something like C:\Users\&lt;user&gt;\Documents\TwitterInAnApp\ with a trailing
        /// backslash. GetConfiguration looks for settings.ini under it.
        /// </summary>
        public static string GetUserApplicationPath()
        {
            return String.Format("{0}\\TwitterInAnApp\\", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        }

        /// <summary>
        /// A subfolder of the folder from GetUserApplicationPath, with a trailing backslash.
        /// Nothing in this class creates it.
        /// </summary>
        public static string GetUserBrowserCachePath()
        {
            return String.Format("{0}\\TwitterInAnApp\\Cache\\", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        }

        /// <summary>
        /// Same layout as the browser cache path, in a VideoCache subfolder.
        /// </summary>
        public static string GetVideoCachePath()
        {
            return String.Format("{0}\\TwitterInAnApp\\VideoCache\\", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        }

        /// <summary>
        /// Unlike the other helpers, this returns the Documents folder itself with a trailing
        /// backslash, not a subfolder of the application folder.
        /// </summary>
        public static string GetDynamicScriptPath()
        {
            return String.Format("{0}\\", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        }

        /// <summary>
        /// Probes the registry until the cache holds a non-null value, then answers from the cache.
        /// If the key is absent or an exception occurs, the cache is set to empty and every later
        /// call returns false without probing. If the key exists but has no PlayerVersion value,
        /// the cache stays null, so each call probes again and returns false.
        /// </summary>
        public static bool IsMediaPlayerInstalled()
        {
            //check if the player has been already installed.
            if (_installedMPVersion == null)
            {
                try
                {
                    // Opens under HKEY_LOCAL_MACHINE read-only (the false argument). OpenSubKey
                    // returns null rather than throwing when the key is absent, which the null
                    // check handles.
                    RegistryKey reg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MediaPlayer\PlayerUpgrade", false);

                    if (reg != null)
                    {
                        // GetValue returns null for a missing value, leaving the cache null. A
                        // value that isn't a string makes the cast throw, and the catch below
                        // records an empty string.
                        _installedMPVersion = (string)reg.GetValue("PlayerVersion");
                        reg.Close();
                    }
                    else
                    {
                        _installedMPVersion = string.Empty;
                    }
                }
                catch (Exception)
                {
                    _installedMPVersion = string.Empty;
                }
            }

            // True only for a non-empty version string.
            return !String.IsNullOrEmpty(_installedMPVersion);
        }

        /// <summary>
        /// Until this runs, the properties hold the field initializers. It either loads every known
        /// key from an existing file or writes a fresh file from the defaults.
        /// </summary>
        public static void GetConfiguration()
        {
            // Every later GetSetting and SaveSetting call in this class goes through
            // ConfigurationReader, so this initialisation comes before them, including the save in
            // the else branch.
            ConfigurationReader.ConfigurationReader.Initialize("TwitterInAnApp");

            // Looks for settings.ini in the folder from GetUserApplicationPath. The inner
            // string.Format has no arguments and returns that path as is when it contains no
            // braces.
            if (File.Exists(String.Format("{0}\\settings.ini", string.Format(GetUserApplicationPath()))))
            {
                // Each int.TryParse writes its field directly. A key that is present but not a
                // number loads as 0, not as the fallback, because TryParse assigns 0 on failure;
                // for example AutoPurgeTweets=abc loads as 0 rather than 50.
                int.TryParse(ConfigurationReader.ConfigurationReader.GetSetting("Mentions", "SettingsVersion", "-1"), out _settingsVersion);
                int.TryParse(ConfigurationReader.ConfigurationReader.GetSetting("Options", "AutoPurgeTweets", "50"), out _autoPurgeTweets);
                int.TryParse(ConfigurationReader.ConfigurationReader.GetSetting("Window", "LastWidth", "-1"), out _lastWidth);
                int.TryParse(ConfigurationReader.ConfigurationReader.GetSetting("Window", "LastHeight", "-1"), out _lastHeight);
                int.TryParse(ConfigurationReader.ConfigurationReader.GetSetting("Window", "LastLeft", "-1"), out _lastLeft);
                int.TryParse(ConfigurationReader.ConfigurationReader.GetSetting("Window", "LastTop", "-1"), out _lastTop);
                int.TryParse(ConfigurationReader.ConfigurationReader.GetSetting("Options", "AutoHideNotificationSeconds", "5"), out _autohideNotificationSeconds);

                // The number is cast without a range check, so any integer becomes an
                // AnimationPosition value. A missing key gives 0, which is whatever member has
                // value 0 and not necessarily the BottomRight initializer.
                var i = 0;
                int.TryParse(ConfigurationReader.ConfigurationReader.GetSetting("Options", "NotificationLocation", "0"), out i);
                _notificationLocation = (AnimatingForm.AnimationPosition)i;

                // SaveConfiguration writes booleans through bool.ToString as True or False.
                // Lowercasing before the compare makes True, TRUE and true all load as true, while
                // any other text, such as yes or 1, loads as false.
                _enableDarkTheme = ConfigurationReader.ConfigurationReader.GetSetting("Options", "EnableDarkTheme", "false").ToLower() == "true";
                _enableBrowserCache = ConfigurationReader.ConfigurationReader.GetSetting("Options", "EnableBrowserCache", "true").ToLower() == "true";
                _enableCloseToTray = ConfigurationReader.ConfigurationReader.GetSetting("Options", "EnableCloseToTray", "true").ToLower() == "true";
                _flashOnMention = ConfigurationReader.ConfigurationReader.GetSetting("Options", "FlashOnMention", "true").ToLower() == "true";
                _notifyOnMention = ConfigurationReader.ConfigurationReader.GetSetting("Options", "NotifyOnMention", "true").ToLower() == "true";
                _notifyWhenFocussed = ConfigurationReader.ConfigurationReader.GetSetting("Options", "NotifyWhenFocussed", "false").ToLower() == "true";
                _startMinimized = ConfigurationReader.ConfigurationReader.GetSetting("Options", "StartMinimized", "false").ToLower() == "true";
                _startMaximized = ConfigurationReader.ConfigurationReader.GetSetting("Options", "StartMaximized", "false").ToLower() == "true";
                _autosizeOnStartup = ConfigurationReader.ConfigurationReader.GetSetting("Options", "AutoSizeOnStartup", "false").ToLower() == "true";
                _enableSounds = ConfigurationReader.ConfigurationReader.GetSetting("Options", "EnableSounds", "true").ToLower() == "true";
                _autohideToolbar = ConfigurationReader.ConfigurationReader.GetSetting("Options", "AutohideToolbar", "true").ToLower() == "true";
                _autoPurgeOnStartup = ConfigurationReader.ConfigurationReader.GetSetting("Options", "AutoPurgeOnStartup", "false").ToLower() == "true";
                _extendedNotifications = ConfigurationReader.ConfigurationReader.GetSetting("Options", "ExtendedNotifications", "false").ToLower() == "true";
                _enableFacebook = ConfigurationReader.ConfigurationReader.GetSetting("Options", "EnableFacebook", "false").ToLower() == "true";
                _enableDevTools = ConfigurationReader.ConfigurationReader.GetSetting("Options", "EnableDevTools", "false").ToLower() == "true";
                _includeHashtagsInReplies = ConfigurationReader.ConfigurationReader.GetSetting("Options", "IncludeHashTagsInReplies", "true").ToLower() == "true";
                // The spelling EnableVideoSUpport matches the key SaveConfiguration writes.
                // Changing only one of them would make this setting fall back to true on every
                // load.
                _enableVideoSupport = ConfigurationReader.ConfigurationReader.GetSetting("Options", "EnableVideoSUpport", "true").ToLower() == "true";
                _preParseVideoURLs = ConfigurationReader.ConfigurationReader.GetSetting("Options", "PreParseVideoURLs", "false").ToLower() == "true";
                _showMenuConfirmations = ConfigurationReader.ConfigurationReader.GetSetting("Options", "ShowMenuConfirmations", "true").ToLower() == "true";
                _autoHideNotifications = ConfigurationReader.ConfigurationReader.GetSetting("Options", "AutoHideNotifications", "true").ToLower() == "true";
                _enableContentCarousel = ConfigurationReader.ConfigurationReader.GetSetting("Options", "EnableContentCarousel", "false").ToLower() == "true";
                _sendOnEnter = ConfigurationReader.ConfigurationReader.GetSetting("Options", "SendOnEnter", "false").ToLower() == "true";
                _loopVideos = ConfigurationReader.ConfigurationReader.GetSetting("Options", "LoopVideos", "true").ToLower() == "true";
                _replyUsingFullComposer = ConfigurationReader.ConfigurationReader.GetSetting("Options", "ReplyUsingFullComposer", "false").ToLower() == "true";
                _openTwitterLinksInExternalBrowser = ConfigurationReader.ConfigurationReader.GetSetting("Options", "OpenTwitterLinksInExternalBrowser", "true").ToLower() == "true";
                // The key on disk is "OpenVideoLinksInExternalBrowser"; keep the key as it is so
                // existing files still load.
                _openVideoLinksExternally = ConfigurationReader.ConfigurationReader.GetSetting("Options", "OpenVideoLinksInExternalBrowser", "false").ToLower() == "true";
                _enableCustomNotification = ConfigurationReader.ConfigurationReader.GetSetting("Options", "EnableCustomNotificationSound", "false").ToLower() == "true";
                // A missing key gives an empty string. Otherwise each semicolon becomes a space,
                // so "a;b" is held as "a b".
                var tags = ConfigurationReader.ConfigurationReader.GetSetting("AutoTags", "HashTags", string.Empty);
                _autoTags = tags.Replace(";", " ");
                // Read as raw text with no lowercasing or conversion, unlike the flags around it.
                _customNotificationSound = ConfigurationReader.ConfigurationReader.GetSetting("Options", "CustomNotificationSound", string.Empty);
                // These four flags live in a TweetDeck section rather than Options, and
                // SaveConfiguration writes them back to the same section.
                _enableConversationButtonFix = ConfigurationReader.ConfigurationReader.GetSetting("TweetDeck", "EnableConversationButtonFix", "false").ToLower() == "true";
                _removeConversationLink = ConfigurationReader.ConfigurationReader.GetSetting("TweetDeck", "RemoveConversationLink", "false").ToLower() == "true";
                _hideConversationButtons = ConfigurationReader.ConfigurationReader.GetSetting("TweetDeck", "HideConversationButtons", "false").ToLower() == "true";
                _removeReplyContext = ConfigurationReader.ConfigurationReader.GetSetting("TweetDeck", "RemoveReplyContext", "false").ToLower() == "true";
                

                // Observer mode is taken from the file only when SettingsVersion is positive. A
                // file with version 0 or no version (-1) loads it as false. Because this check
                // runs before the version is raised below, the first save after that raise writes
                // False.
                if (_settingsVersion > 0)
                {
                    _enableObserverMode = ConfigurationReader.ConfigurationReader.GetSetting("Options", "EnableObserverMode", "false").ToLower() == "true";
                }
                else
                {
                    _enableObserverMode = false;
                }

                // Enum.TryParse here is case-sensitive and also accepts numeric text, so "1" loads
                // as Twitter. On failure it sets the field to default(DestinationSite), which is
                // TweetDeck.
                Enum.TryParse(ConfigurationReader.ConfigurationReader.GetSetting("Options", "TargetSite", "TweetDeck"), out _destinationSite);

                // A file without SettingsVersion is stamped as version 1 and written back once.
                // That save also adds any keys the file lacked, using the values just loaded.
                if (_settingsVersion == -1)
                {
                    _settingsVersion = 1;
                    SaveConfiguration();
                }
            }
            else
            {
                // With no file yet, the field initializers are saved and SettingsVersion is still
                // -1. On the next start the branch above reads -1, stamps it as 1 and saves again.
                SaveConfiguration();
            }
        }

        /// <summary>
        /// Writes every field, including EnableObserverMode, which the version check can ignore on
        /// load. Booleans go out as True or False, TargetSite by name, NotificationLocation as its
        /// integer and AutoTags with semicolons.
        /// </summary>
        public static void SaveConfiguration()
        {
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "EnableDarkTheme", _enableDarkTheme.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "EnableBrowserCache", _enableBrowserCache.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "EnableCloseToTray", _enableCloseToTray.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "FlashOnMention", _flashOnMention.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "NotifyOnMention", _notifyOnMention.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "NotifyWhenFocussed", _notifyWhenFocussed.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "StartMinimized", _startMinimized.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "StartMaximized", _startMaximized.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "TargetSite", _destinationSite.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "AutoSizeOnStartup", _autosizeOnStartup.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "EnableSounds", _enableSounds.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "AutohideToolbar", _autohideToolbar.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "EnableObserverMode", _enableObserverMode.ToString());
            // SettingsVersion sits in a Mentions section, not Options, and GetConfiguration reads
            // it from the same place.
            ConfigurationReader.ConfigurationReader.SaveSetting("Mentions", "SettingsVersion", _settingsVersion.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "AutoPurgeTweets", _autoPurgeTweets.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "AutoPurgeOnStartup", _autoPurgeOnStartup.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "ExtendedNotifications", _extendedNotifications.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "EnableFacebook", _enableFacebook.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "EnableDevTools", _enableDevTools.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "IncludeHashTagsInReplies", _includeHashtagsInReplies.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "EnableVideoSUpport", _enableVideoSupport.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "PreParseVideoURLs", _preParseVideoURLs.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "ShowMenuConfirmations", _showMenuConfirmations.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "AutoHideNotifications", _autoHideNotifications.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "EnableContentCarousel", _enableContentCarousel.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "SendOnEnter", _sendOnEnter.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "LoopVideos", _loopVideos.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "ReplyUsingFullComposer", _replyUsingFullComposer.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "OpenTwitterLinksInExternalBrowser", _openTwitterLinksInExternalBrowser.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "OpenVideoLinksInExternalBrowser", _openVideoLinksExternally.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "EnableCustomNotificationSound", _enableCustomNotification.ToString());
            // The inverse of the load step: each space becomes a semicolon.
            ConfigurationReader.ConfigurationReader.SaveSetting("AutoTags", "HashTags", _autoTags.Replace(" ", ";"));
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "CustomNotificationSound", _customNotificationSound);
            ConfigurationReader.ConfigurationReader.SaveSetting("TweetDeck", "EnableConversationButtonFix", _enableConversationButtonFix.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("TweetDeck", "RemoveConversationLink", _removeConversationLink.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("TweetDeck", "HideConversationButtons", _hideConversationButtons.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("TweetDeck", "RemoveReplyContext", _removeReplyContext.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Window", "LastWidth", _lastWidth.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Window", "LastHeight", _lastHeight.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Window", "LastLeft", _lastLeft.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Window", "LastTop", _lastTop.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "AutoHideNotificationSeconds", _autohideNotificationSeconds.ToString());
            // Stored as a number, which the load step casts straight back without a range check.
            ConfigurationReader.ConfigurationReader.SaveSetting("Options", "NotificationLocation", ((int)_notificationLocation).ToString());
        }

        /// <summary>
        /// Fills an existing TweetColumn from the section named ColumnName_AccountName; for
        /// example, a column Home on account acct reads section Home_acct. Every flag falls back to
        /// false. After reading, an empty LastDataKey triggers a one-time import from the older
        /// layout.
        /// </summary>
        public static void GetColumnConfiguration(TweetColumn column)
        {
            var id = string.Format("{0}_{1}", column.ColumnName, column.AccountName);
            column.AlwaysNotify = ConfigurationReader.ConfigurationReader.GetSetting(id, "AlwaysNotify", "false").ToLower() == "true";
            column.EnableNotifications = ConfigurationReader.ConfigurationReader.GetSetting(id, "EnableNotifications", "false").ToLower() == "true";
            column.FlashWindow = ConfigurationReader.ConfigurationReader.GetSetting(id, "FlashWindow", "false").ToLower() == "true";
            column.PlaySound = ConfigurationReader.ConfigurationReader.GetSetting(id, "PlaySound", "false").ToLower() == "true";
            column.LastDataKey = ConfigurationReader.ConfigurationReader.GetSetting(id, "LastDataKey", string.Empty);
            // The key is LastTimeStamping even though the property is LastTimestamp, and
            // SaveColumnConfiguration uses the same key.
            column.LastTimestamp = ConfigurationReader.ConfigurationReader.GetSetting(id, "LastTimeStamping", string.Empty);
            
            // ColorTranslator.FromHtml throws on text it can't parse. The empty catch then leaves
            // column.BackgroundColor as it was, so one bad entry doesn't stop the rest of the
            // column from loading. A missing key falls back to the theme's default background in
            // HTML form.
            try
            {
                var colorHtml = ConfigurationReader.ConfigurationReader.GetSetting(id, "ColumnColor", ColorTranslator.ToHtml(Theme.DefaultBackgroundColour));
                column.BackgroundColor = ColorTranslator.FromHtml(colorHtml);
            }
            catch
            {
            }

            // Handled the same way as the background colour, with the theme's default foreground
            // as the fallback.
            try
            {
                var colorHtml = ConfigurationReader.ConfigurationReader.GetSetting(id, "TextColor", ColorTranslator.ToHtml(Theme.DefaultForegroundColour));
                column.TextColor = ColorTranslator.FromHtml(colorHtml);
            }
            catch (Exception)
            {
            }

            // When the column's own section has no LastDataKey, the older layout is tried: a
            // TimeStamps section keyed by the same id. If that gives a value, the column takes its
            // notification flags from the global Options keys and is saved in the new layout, so
            // the next load finds LastDataKey and skips this branch. If neither layout has it, the
            // column keeps the flags read above.
            if (String.IsNullOrEmpty(column.LastDataKey))
            {
                //Convert from the old config format to the new one
                column.LastDataKey = ConfigurationReader.ConfigurationReader.GetSetting("TimeStamps", id);
                if (!string.IsNullOrEmpty(column.LastDataKey))
                {
                    // Maps old global options onto column flags: EnableSounds to PlaySound,
                    // FlashOnMention to FlashWindow, NotifyWhenFocussed to AlwaysNotify and
                    // NotifyOnMention to EnableNotifications. They are read from the file, not
                    // from the static fields, with false as the fallback.
                    column.PlaySound = ConfigurationReader.ConfigurationReader.GetSetting("Options", "EnableSounds", "false").ToLower() == "true";
                    column.FlashWindow = ConfigurationReader.ConfigurationReader.GetSetting("Options", "FlashOnMention", "false").ToLower() == "true";
                    column.AlwaysNotify = ConfigurationReader.ConfigurationReader.GetSetting("Options", "NotifyWhenFocussed", "false").ToLower() == "true";
                    column.EnableNotifications = ConfigurationReader.ConfigurationReader.GetSetting("Options", "NotifyOnMention", "false").ToLower() == "true";

                    // Writes all eight column keys, including the colours read above, under the
                    // column's own section.
                    SaveColumnConfiguration(column);
                }
            }
        }

        /// <summary>
        /// The inverse of GetColumnConfiguration, with the same section id and key names. Colours
        /// go out through ColorTranslator.ToHtml, which gives a name for known colours or #RRGGBB
        /// otherwise and drops the alpha channel, so a translucent colour reloads opaque.
        /// </summary>
        public static void SaveColumnConfiguration(TweetColumn column)
        {
            // Must match the id built in GetColumnConfiguration. A column whose name or account
            // changes is looked up under a new section and starts from the fallbacks.
            var id = string.Format("{0}_{1}", column.ColumnName, column.AccountName);
            ConfigurationReader.ConfigurationReader.SaveSetting(id, "AlwaysNotify", column.AlwaysNotify.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting(id, "EnableNotifications", column.EnableNotifications.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting(id, "FlashWindow", column.FlashWindow.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting(id, "PlaySound", column.PlaySound.ToString());
            ConfigurationReader.ConfigurationReader.SaveSetting(id, "LastDataKey", column.LastDataKey);
            ConfigurationReader.ConfigurationReader.SaveSetting(id, "LastTimeStamping", column.LastTimestamp);
            ConfigurationReader.ConfigurationReader.SaveSetting(id, "ColumnColor", ColorTranslator.ToHtml(column.BackgroundColor));
            ConfigurationReader.ConfigurationReader.SaveSetting(id, "TextColor", ColorTranslator.ToHtml(column.TextColor));
        }
    }
}
