/*
 * Hosts two embedded Chromium browsers in one Windows form: a main browser for the configured site
 * and a second browser that can be shown beside it in a splitter. It turns their page content into
 * tray notifications. The constructor initialises CEF once, builds both browsers and wires the
 * tray, menu and toolbar handlers. A one-second timer runs UpdateUI on every fifth tick; UpdateUI
 * reads both page sources, hands them to NotificationParser and then flashes the window, plays a
 * sound or shows an alert window. Configuration is the shared state: most handlers read it, and
 * moves, resizes and settings changes write and save it. Toolbar auto-hide runs on two timers and
 * a slide transition, and a version check can download, unpack and launch an installer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using Newtonsoft.Json.Linq;
using TwitterInAnApp.Extensions;
using TwitterInAnApp.Properties;
using CalraTra.PhatHack_Media_Player;
using Timer = System.Windows.Forms.Timer;

namespace TwitterInAnApp
{
	public class TwitterInAnApp : Form
	{
		/// <summary>
		/// Window message and system command codes that WndProc reads so it can remember the window
		/// state just before a minimise or close.
		/// </summary>
		private const int WM_SYSCOMMAND = 0x0112;
		private const int WM_KEYDOWN = 256;
		private const int SC_MINIMIZE = 0xF020;
		private const int SC_CLOSE = 0xF060;

		/// <summary>
		/// One-shot countdown (5000 ms, set in BindAnimationFunctions) that slides the toolbar away
		/// when auto-hide is on; ResetAnimationTimer restarts it whenever the pointer hovers over
		/// or leaves the toolbar.
		/// </summary>
		private readonly System.Windows.Forms.Timer _animationTimer = new System.Windows.Forms.Timer();
		/// <summary>
		/// One-shot 500 ms delay between the pointer entering the tracker strip and the toolbar
		/// sliding in; Navigation_MouseLeave stops it, so a brief pass over the strip shows
		/// nothing.
		/// </summary>
		private readonly System.Windows.Forms.Timer _toolbarTimer = new System.Windows.Forms.Timer();

		private Options _optionsWindow = null;
		private MediaPlayer _player = null;
		private RealTimeHandler _realTimeHandler = null;
		private ChromiumWebBrowser _twitterBrowser = null;
		private ChromiumWebBrowser _facebookBrowser = null;
		private Dictionary<string, string> _videoURLs = new Dictionary<string, string>();
		/// <summary>
		/// Polling timer that ticks every second; its handler counts ticks and only does work on
		/// every fifth one.
		/// </summary>
		private Timer _mentionTimer = null;

		/// <summary>
		/// When false, a close started by the user is cancelled in FormClosing. SetupAppBehaviour
		/// sets it from the close-to-tray setting and CloseApp forces it to true.
		/// </summary>
		private bool _allowClose = false;
		private bool _doFlash = false;
		/// <summary>
		/// Set in Load when the app starts minimised with close-to-tray on; the first Activated
		/// event clears it and hides the form.
		/// </summary>
		private bool _startupHide = false;
		/// <summary>
		/// Passed by reference into NotificationParser, so its value after the first check is up to
		/// the parser; while it is true, ResetNotificationState does nothing and UpdateUI treats
		/// the pass as the startup pass.
		/// </summary>
		private bool _isStartupCheck = true;

		/// <summary>
		/// Counts mention-timer ticks from 0 up to 5, and is reset to 0 when it reaches 5, so
		/// UpdateUI runs about every five seconds.
		/// </summary>
		private int _notificationElapsedTimer = 0;

		private static DateTime? _lastPumpCheck = null;

		/// <summary>
		/// Audio source read from the loaded page by GetBrowserNotificationSound; it stays empty
		/// until that script returns a value.
		/// </summary>
		private string _defaultNotificationSound = string.Empty;

		private BasicAlert _alertWindow = null;
		private ExtendedAlert _extendedAlertWindow = null;
		private VideoPlayer _videoPlayer = null;
		private About _aboutForm = null;

		/// <summary>
		/// Captured by WndProc before a minimise or close command so that ShowApp can restore the
		/// same state, for example back to maximised.
		/// </summary>
		private FormWindowState _previousState = FormWindowState.Normal;
		/// <summary>
		/// True from ShowToolbar until the next transition completes; transition_completed uses it
		/// to choose between the shown-toolbar and hidden-toolbar layouts.
		/// </summary>
		private bool _isAnimating = false;
		private IContainer components = null;

		private NotifyIcon notifyIcon1;
		private ContextMenuStrip mnuAppMenu;
		private ToolStripMenuItem mnuShow;
		private ToolStripSeparator mnuSeparator0;
		private ToolStripMenuItem mnuExit;
		private ToolStripSeparator mnuSeparator1;
		private ToolStripMenuItem mnuSettings;
		private Panel panBrowser;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripMenuItem mnuResetWindow;
		private SplitContainer splitterMain;
		private Panel panMouseTracker;
		private ToolStripButton btnClose;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton btnOptions;
		private ToolStripButton btnAbout;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripButton btnDevTools;
		private ToolStripButton btnFacebookDevTools;
		private ToolStripSeparator separatorDevTools;
		private ToolStripButton btnRefresh;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripButton btnAutoPurge;
		private ToolStripButton btnPlugins;
		private ToolStripLabel labelSplitter;
		private ToolStripLabel lblNewVersion;
		private ToolStripButton btnAutoTag;
		private ToolStripLabel lblAutoTag;
		private ToolStripTextBox txtAutoTags;
		private ToolStrip toolStrip1;

		/// <summary>
		/// Exposes the panel that holds either the splitter or, when the second browser is off, the
		/// main browser directly.
		/// </summary>
		public Panel VideoBrowserPanel
		{
			get { return panBrowser; }
		}

		public TwitterInAnApp()
		{
			// The designer controls must exist first, because every later step reads or wires
			// them.
			InitializeComponent();

			try
			{
				// Loads settings before anything below reads Configuration properties.
				Configuration.GetConfiguration();

				// Any previous debug.log is removed at start; a failed delete is ignored and
				// startup continues.
				if (File.Exists("debug.log"))
				{
					try
					{
						File.Delete("debug.log");
					}
					catch (Exception)
					{
					}
				}

				Load += TwitterInAnApp_Load;

				Theme.ApplyTheme(this);
				Theme.ApplyTheme(lblNewVersion);

				var settings = new CefSettings();

				var browserCachePath = Configuration.GetUserBrowserCachePath();
				var videoCachePath = Configuration.GetVideoCachePath();

				// Both cache folders are created if they are missing. A failure rethrows out of
				// the constructor, so the form is never built.
				if (Directory.Exists(browserCachePath) == false)
				{
					try
					{
						Directory.CreateDirectory(browserCachePath);
					}
					catch (Exception ex)
					{
						// We got an error
						throw;
					}
				}

				if (Directory.Exists(videoCachePath) == false)
				{
					try
					{
						Directory.CreateDirectory(videoCachePath);
					}
					catch (Exception ex)
					{
						// We got an error
						throw;
					}
				}

				// The browser cache path is applied only when caching is enabled; otherwise the
				// library default stays in place.
				if (Configuration.EnableBrowserCache)
				{
					settings.CachePath = browserCachePath;
				}

				// Schemes have to be registered on the settings before Cef.Initialize; pages then
				// load custom: URLs through CustomSchemeHandlerFactory.
				settings.RegisterScheme(new CefCustomScheme
				{
					SchemeName = "custom",
					SchemeHandlerFactory = new CustomSchemeHandlerFactory()
				});

				// The debugging port lets any local process drive the browser, so it is opened only
				// when the developer tools are turned on.
				if (Configuration.EnableDevTools)
				{
					settings.RemoteDebuggingPort = 8088;
				}
				settings.CefCommandLineArgs.Add("disable-gpu", "1");
				settings.CefCommandLineArgs.Add("allow-running-insecure-content", "1");

				settings.CefCommandLineArgs.Add("enable-media-stream", "1");
				settings.CefCommandLineArgs.Add("debug-plugin-loading", "debug-plugin-loading");

				// Turns off CEF's own log output.
				settings.LogSeverity = LogSeverity.Disable;

				// Runs once the CEF context is ready. Cookies go to the browser cache folder even
				// when EnableBrowserCache is false, and the second argument keeps session cookies
				// as well.
				Cef.OnContextInitialized = () =>
				{
					var cm = Cef.GetGlobalCookieManager();
					cm.SetStoragePath(browserCachePath, true);
				};

				// Every setting above must be in place before this call, and both
				// ChromiumWebBrowser instances below must be created after it.
				Cef.Initialize(settings, true, false);

				Cef.EnableHighDPISupport();

				// The main browser takes its start address from TargetSite. Only this browser gets
				// the MenuHandler, which is given this form as its owner.
				_twitterBrowser = new ChromiumWebBrowser(GetTwitterTargetURL())
				{
					DownloadHandler = new DownloadHandler(),
					RequestHandler = new RequestHandler(),
					LifeSpanHandler = new PopupLifeSpanHandler(),
					MenuHandler = new MenuHandler { OwnerForm = this },
					BrowserSettings = new BrowserSettings
					{
						FileAccessFromFileUrls = CefState.Enabled,
						UniversalAccessFromFileUrls = CefState.Enabled,
						Plugins = CefState.Enabled,
						Databases = CefState.Disabled,
					},
				};

				// GetFacebookTargetURL returns a non-empty address only for the TweetDeck target;
				// with TargetSite set to Mobile, for example, this browser is created with an
				// empty address.
				_facebookBrowser = new ChromiumWebBrowser(GetFacebookTargetURL())
				{
					DownloadHandler = new DownloadHandler(),
					RequestHandler = new RequestHandler(),
					LifeSpanHandler = new PopupLifeSpanHandler(),
					BrowserSettings = new BrowserSettings
					{
						FileAccessFromFileUrls = CefState.Enabled,
						UniversalAccessFromFileUrls = CefState.Enabled,
					},
				};

				// Needs both browsers to exist, because it places each of them in the splitter or
				// the panel.
				SetupUI();

				_twitterBrowser.LoadingStateChanged += _twitterBrowser_LoadingStateChanged;
				_facebookBrowser.LoadingStateChanged += _facebookBrowser_LoadingStateChanged;

				// Needed for mouse tracking...don't ask.
				BindAnimationFunctions();

				// The handler is exposed to page script under the name realtimehandler; the script
				// injected in UpdateUI calls realtimehandler.tweetDeckUpdateAvailable(), so that
				// name must match.
				_realTimeHandler = new RealTimeHandler
				{
					Owner = this,
				};

				_twitterBrowser.RegisterAsyncJsObject("realtimehandler", _realTimeHandler, true);

				_twitterBrowser.BringToFront();

				// Starts the polling loop, then applies the tray and close behaviour with both
				// flags false, so nothing is reloaded or resized here.
				SetupMentionTimer();
				SetupAppBehaviour(false, false);

				notifyIcon1.MouseDown += NotifyIcon1OnMouseDown;
				notifyIcon1.MouseMove += notifyIcon1_MouseMove;

				notifyIcon1.BalloonTipClicked += (sender, args) => ShowApp();

				mnuShow.Click += (sender, e) => ShowApp();
				mnuExit.Click += (sender, e) => CloseApp();

				mnuSettings.Click += (sender, e) => ShowSettings();

				toolStrip1.Cursor = Cursors.Hand;

				panMouseTracker.Click += panMouseTracker_Click;

				// The alert windows are created once here and reused; UpdateUI only shows or
				// updates them.
				_alertWindow = new BasicAlert(this);

				_alertWindow.OnNotificationClicked +=
					OnNotificationClicked;

				_alertWindow.MoveWindow(this);

				// The video player is created only when a media player is installed. Otherwise
				// _videoPlayer stays null and ShowVideoPlayer shows an error message instead of
				// using it.
				if (Configuration.IsMediaPlayerInstalled() == true)
				{
					CreateVideoPlayer();
				}

				_aboutForm = new About();
				_aboutForm.MoveWindow(this);

				_extendedAlertWindow = new ExtendedAlert(this);

				// Check for "dark" theme
				if (Configuration.EnableDarkTheme == true)
				{
					toolStrip1.Renderer = new ToolstripRenderer();
				}

				// The purge button starts unchecked, so toggling here turns it on and immediately
				// runs one UpdateUI pass.
				if (Configuration.AutoPurgeOnStartup == true)
				{
					ToggleAutoPurge();
				}

				// Runs without being awaited: the folder cleanup and version lookup finish after
				// the constructor returns.
				CheckForNewVersion();
				EnableDevTools();

				txtAutoTags.GotFocus += txtAutoTags_GotFocus;
				txtAutoTags.LostFocus += txtAutoTags_LostFocus;
			}
			catch (Exception)
			{
				throw;
			}
		}

		private void Application_Idle(object sender, EventArgs e)
		{
			if (_lastPumpCheck.HasValue == false)
			{
				_lastPumpCheck = DateTime.Now.Subtract(new TimeSpan(0, 0, 0, 0, 5));
			}

			_lastPumpCheck = DateTime.Now;

			try
			{
				Cef.DoMessageLoopWork();
			}
			catch (Exception ex)
			{
				Console.WriteLine(@"Error sending CEF message pump: {0}", ex.Message);
			}
		}

		private void panMouseTracker_Click(object sender, EventArgs e)
		{
			ShowToolbar();
		}

		/// <summary>
		/// Can be called again after settings change. It first detaches each browser from whichever
		/// splitter panel holds it and then re-adds them. With the second browser on and a form
		/// width of 1000, the splitter sits at 700 (70%). With it off, the main browser goes
		/// straight into panBrowser and the splitter is hidden, but the second browser stays in
		/// Panel2, invisible.
		/// </summary>
		private void SetupUI()
		{
			var parentControl = _facebookBrowser.Parent;
			var twitterParent = _twitterBrowser.Parent;

			if (parentControl is SplitterPanel)
			{
				splitterMain.Panel2.Controls.Remove(_facebookBrowser);
			}

			if (twitterParent is SplitterPanel)
			{
				splitterMain.Panel1.Controls.Remove(_twitterBrowser);
			}
			else
			{
				Controls.Remove(_twitterBrowser);
			}

			splitterMain.SplitterWidth = 5;
			splitterMain.Panel2.Controls.Add(_facebookBrowser);

			if (Configuration.EnableFacebook == true)
			{
				splitterMain.SplitterDistance = Convert.ToInt32(.7 * Width);
				splitterMain.Panel1.Controls.Add(_twitterBrowser);

				_facebookBrowser.Visible = true;
				splitterMain.Visible = true;
			}
			else
			{
				_facebookBrowser.Visible = false;
				panBrowser.Controls.Add(_twitterBrowser);

				splitterMain.Visible = false;
			}

			_twitterBrowser.Dock = DockStyle.Fill;
			_facebookBrowser.Dock = DockStyle.Fill;
		}

		/// <summary>
		/// Runs on every loading state change, both start and finish, and starts a notification
		/// pass without awaiting it.
		/// </summary>
		private void _facebookBrowser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
		{
			AfterFacebookDocumentLoaded();
			UpdateUI();
		}

		/// <summary>
		/// A saved value of -1 means nothing was stored, so that dimension keeps its designer
		/// default; position is restored only when both LastLeft and LastTop are set.
		/// </summary>
		private void TwitterInAnApp_Load(object sender, EventArgs e)
		{
			if (Configuration.LastLeft != -1 && Configuration.LastTop != -1)
			{
				Location = new Point(Configuration.LastLeft, Configuration.LastTop);
			}

			if (Configuration.LastHeight != -1)
			{
				Height = Configuration.LastHeight;
			}

			if (Configuration.LastWidth != -1)
			{
				Width = Configuration.LastWidth;
			}

			if (Configuration.StartMinimized == true)
			{
				if (Configuration.EnableCloseToTray == true)
				{
					_startupHide = true;
				}
				else
				{
					WindowState = FormWindowState.Minimized;
				}
			}
			else if (Configuration.StartMaximized == true)
			{
				WindowState = FormWindowState.Maximized;
			}

			// These handlers are attached only after the geometry has been restored, so the
			// assignments above do not fire them and re-save the same values.
			this.Resize += TwitterInAnApp_Resize;

			FormClosing += TwitterInAnApp_FormClosing;
			Activated += TwitterInAnApp_Activated;

			LocationChanged += OnLocationChanged;
		}

		/// <summary>
		/// Position is saved only in the normal state, so maximised or minimised coordinates never
		/// replace the stored ones. Every move writes the configuration.
		/// </summary>
		private void OnLocationChanged(object sender, EventArgs eventArgs)
		{
			if (WindowState != FormWindowState.Maximized &&
				WindowState != FormWindowState.Minimized)
			{
				Configuration.LastTop = Top;
				Configuration.LastLeft = Left;

				Configuration.SaveConfiguration();
			}
		}

		/// <summary>
		/// Hovering over the tray icon brings the matching alert window back while any parsed
		/// notifications are still pending.
		/// </summary>
		private void notifyIcon1_MouseMove(object sender, MouseEventArgs e)
		{
			if (NotificationParser.Notifications.Count > 0)
			{
				if (Configuration.ExtendedNotifications == true)
				{
					_extendedAlertWindow.AnimateIn();
					_extendedAlertWindow.Activate();
				}
				else
				{
					_alertWindow.AnimateIn();
					_alertWindow.Activate();
				}
			}
		}

		private void OnNotificationClicked(object sender, EventArgs eventArgs)
		{
			_alertWindow.Hide();

			ShowApp();
		}

		/// <summary>
		/// Any existing player is stopped and shut down before it is replaced, so only one player
		/// holds a sound at a time. Exceptions are swallowed, so a failed setup only means no sound
		/// is played.
		/// </summary>
		private void InitializePlayer(string notificationSound)
		{
			try
			{
				if (_player != null)
				{
					_player.StopPlaying(true);
					_player.ShutDown();
				}

				// Alert sound (if included)
				_player = new MediaPlayer("licensee@mail.example", "YOUR_LICENSE_KEY", new string[] {notificationSound});
				_player.Initialise();

				_player.RepeatMode(MediaPlayer.Repeat_Mode.NO_REPEAT);
			}
			catch (Exception exception)
			{
			}
		}

		/// <summary>
		/// The refresh button is disabled on every loading change. It comes back only when the
		/// AfterDocumentLoaded callback measures a positive content width.
		/// </summary>
		private async void _twitterBrowser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
		{
			EnableRefresh(false);

			// Injection, sound lookup and observer layout run only once loading has finished and a
			// document exists.
			if (e.IsLoading == false && e.Browser.HasDocument == true)
			{
				// Inject CSS
				AfterDocumentLoaded();

				GetBrowserNotificationSound();

				if (Configuration.EnableObserverMode)
				{
					EnableObserverMode();
				}
			}
		}

		delegate void SetWindowWidthCallback(object intWidth);

		/// <summary>
		/// Marshals to the UI thread through Invoke. It accepts any object whose text parses to a
		/// positive integer: 1284 sets Width to 1284, while 0 or non-numeric text leaves the width
		/// unchanged.
		/// </summary>
		async void SetWindowWidth(object intWidth)
		{
			if (this.InvokeRequired)
			{
				SetWindowWidthCallback cd = new SetWindowWidthCallback(SetWindowWidth);
				Invoke(cd, new object[] { intWidth});
			}
			else
			{
				if (intWidth != null)
				{
					var widthValue = intWidth.ToString();
					int browserWidth = 0;

					Int32.TryParse(widthValue, out browserWidth);

					if (browserWidth > 0)
					{
						this.Width = browserWidth;
					}
				}
			}
		}

		delegate void EnableRefreshCallback(object isEnabled);

		/// <summary>
		/// Marshals to the UI thread; a value that is not a bool is ignored and leaves the button
		/// as it was.
		/// </summary>
		private async void EnableRefresh(object isEnabled)
		{
			if (this.InvokeRequired)
			{
				EnableRefreshCallback cd = new EnableRefreshCallback(EnableRefresh);
				Invoke(cd, new object[] { isEnabled });
			}
			else
			{
				if (isEnabled is bool)
				{
					btnRefresh.Enabled = (bool)isEnabled;
				}
			}
		}

		/// <summary>
		/// Switches the tray icon back to the idle image, loaded from the Images folder beside the
		/// entry assembly, and clears every parsed notification.
		/// </summary>
		private void BrowserActivated()
		{
			_doFlash = false;

			var fileInfo = new FileInfo(Assembly.GetEntryAssembly().Location);

			notifyIcon1.Text = Resources.NoNewActivityText;
			notifyIcon1.Icon = Images.LoadIcon(string.Format("{0}\\{1}", fileInfo.Directory, @"Images\TwitterLogoTransparent.ico"));

			NotificationParser.ClearNotifications();
		}

		public void ResetNotificationState()
		{
			// Skipped while the startup check is still pending, so activating the window early
			// does not clear notifications found on the first pass.
			if (_isStartupCheck == false)
			{
				// Switch the icon back
				BrowserActivated();

				notifyIcon1.Text = Resources.NoNewActivityText;

				if (Configuration.ExtendedNotifications == true)
				{
					if (_extendedAlertWindow.Visible == true)
					{
						_extendedAlertWindow.ResetNotification();
					}
				}
				else
				{
					if (_alertWindow.Visible == true)
					{
						_alertWindow.ResetNotification();
					}
				}
			}
		}

		/// <summary>
		/// On the first activation after starting minimised to tray, the form hides itself. Then,
		/// if the application is in front, the notification state is reset.
		/// </summary>
		private void TwitterInAnApp_Activated(object sender, EventArgs e)
		{
			if (_startupHide)
			{
				_startupHide = false;
				Hide();
			}

			if (ApplicationUtility.ApplicationIsActivated() == true)
			{
				// Switch the icon back
				ResetNotificationState();
			}
		}

		/// <summary>
		/// A user close is cancelled unless _allowClose is set, and with close-to-tray on the form
		/// hides instead. Closes for other reasons (for example, Windows shutting down) always go
		/// ahead. For example, with close-to-tray off, SetupAppBehaviour has set _allowClose to
		/// true, so Cancel stays false and the app shuts down.
		/// </summary>
		private void TwitterInAnApp_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = !_allowClose;

				if (Configuration.EnableCloseToTray == true)
				{
					Hide();
				}
			}

			// Teardown order: CEF is shut down first, then the alert windows are closed, then the
			// tray icon is cleared so no stale icon stays in the notification area, and finally
			// the player is stopped.
			if (e.Cancel == false)
			{
				Cef.Shutdown();

				if (_extendedAlertWindow != null)
				{
					_extendedAlertWindow.Close();
					_extendedAlertWindow = null;
				}

				if (_alertWindow != null)
				{
					_alertWindow.Close();
					_alertWindow = null;
				}

				notifyIcon1.Icon = null;
				notifyIcon1.Dispose();

				if (_player != null)
				{
					_player.StopPlaying(true);
					_player = null;
				}

				GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
				GC.WaitForPendingFinalizers();
			}
		}

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			switch (m.Msg)
			{
				case WM_SYSCOMMAND:
					// The low four bits of a system command are used by the system, so they are
					// masked off before comparing. For example, 0xF022 & 0xFFF0 gives 0xF020,
					// which is treated as a minimise.
					var command = m.WParam.ToInt32() & 0xfff0;

					if (command == SC_MINIMIZE || command == SC_CLOSE)
					{
						_previousState = WindowState;
					}

					break;
			}

			base.WndProc(ref m);
		}

		/// <summary>
		/// Setting the flag first keeps FormClosing from cancelling or hiding, so this always exits
		/// even with close-to-tray on.
		/// </summary>
		public void CloseApp()
		{
			_allowClose = true;
			Close();
		}

		private void NotifyIcon1OnMouseDown(object sender, MouseEventArgs mouseEventArgs)
		{
			if (mouseEventArgs.Button == MouseButtons.Left)
			{
				ShowApp();
			}
		}

		/// <summary>
		/// Re-enters itself on the UI thread when called from elsewhere. In observer mode the
		/// window is always maximised; otherwise it returns to the state saved in WndProc.
		/// </summary>
		private async void ShowApp()
		{
			if (InvokeRequired == true)
			{
				Invoke(new MethodInvoker(ShowApp));
			}
			else
			{
				if (Visible == false)
				{
					Show();
				}

				if (Configuration.EnableObserverMode == true)
				{
					WindowState = FormWindowState.Maximized;
				}
				else
				{
					WindowState = _previousState;
				}

				BringToFront();
				Activate();

				notifyIcon1.Text = Resources.NoNewActivityText;
			}
		}

		/// <summary>
		/// Snapshots the current settings, shows the dialog, and on OK compares each snapshot with
		/// the new value so it only redoes work whose setting actually changed. The dialog is shown
		/// only if it is not already visible.
		/// </summary>
		private void ShowSettings()
		{
			if (_optionsWindow == null)
			{
				_optionsWindow = new Options();
			}

			// The dialog edits a copy of the columns; the live list is replaced only when the
			// dialog reports that a browser refresh is needed.
			_optionsWindow.TweetColumns = (NotificationParser.TweetColumns.Clone()) as List<TweetColumn>;
			var currentTargetSite = Configuration.TargetSite;
			var currentAutoResize = Configuration.AutoSizeToContent;
			var autoHideToolbar = Configuration.AutoHideToolbar;
			var darkMode = Configuration.EnableDarkTheme;
			var observerMode = Configuration.EnableObserverMode;
			var showFacebook = Configuration.EnableFacebook;
			var removeConversation = Configuration.RemoveConversationLink;
			var includeHashTags = Configuration.IncludeHashTagsInReplies;
			var hasReplyContext = Configuration.RemoveReplyContext;
			var cleanReply = Configuration.ReplyUsingFullComposer;
			var sendOnEnter = Configuration.SendOnEnter;
			var openVideoLinks = Configuration.OpenVideoLinksExternally;
			var currentSoundFile = Configuration.CustomNotificationSound;
			var hasRefreshed = false;

			// Even if a window exists, the refresh button gets disabled, so ignore that and recreate the options if it can't be seen.
			//
			if (_optionsWindow.Visible == false)
			{
				var result = _optionsWindow.ShowDialog();

				if (result == DialogResult.OK)
				{
					// The two flags make SetupAppBehaviour reload the page only when the target
					// site changed, and re-measure the width only when auto-size changed.
					SetupAppBehaviour(currentTargetSite != Configuration.TargetSite, currentAutoResize != Configuration.AutoSizeToContent);
					hasRefreshed = _optionsWindow.BrowserRefreshRequired;

					if (hasRefreshed == true)
					{
						NotificationParser.TweetColumns = _optionsWindow.TweetColumns;
					}

					if (autoHideToolbar == true && Configuration.AutoHideToolbar == false)
					{
						ShowToolbar();
					}
					else if (autoHideToolbar == false && Configuration.AutoHideToolbar == true)
					{
						HideToolbar();
					}

					if (darkMode == true && Configuration.EnableDarkTheme == false)
					{
						// Change from dark to light
						toolStrip1.Renderer = null;
					}
					else if (Configuration.EnableDarkTheme == true)
					{
						toolStrip1.Renderer = new ToolstripRenderer();
					}

					if (Configuration.EnableDarkTheme != darkMode)
					{
						TwitterInjection.SwitchTheme(_twitterBrowser, Configuration.EnableDarkTheme ? "dark" : "light");
					}

					// Entering observer mode shows the toolbar and starts the five-second hide
					// countdown. Leaving it runs a show and then a hide, so the toolbar ends up
					// laid out for the current auto-hide setting.
					if (observerMode == false && Configuration.EnableObserverMode == true)
					{
						EnableObserverMode();
						ShowToolbar();
						_animationTimer.Start();
					}
					else if (observerMode == true && Configuration.EnableObserverMode == false)
					{
						DisableObserverMode();
						ShowToolbar();
						HideToolbar();
					}

					// After refreshes, all this is overridden anyway, so save the CPU and skip setting these values.
					if (hasRefreshed == false)
					{
						hasRefreshed = removeConversation != Configuration.RemoveConversationLink ||
						               includeHashTags != Configuration.IncludeHashTagsInReplies ||
						               sendOnEnter != Configuration.SendOnEnter ||
						               hasReplyContext != Configuration.RemoveReplyContext ||
						               cleanReply != Configuration.ReplyUsingFullComposer ||
						               openVideoLinks != Configuration.OpenVideoLinksExternally;
					}

					// A reload re-runs every injection through the loading handler. Without one,
					// only the CSS is cleared and reapplied.
					if (hasRefreshed == true)
					{
						btnRefresh_Click(null, null);
					}
					else
					{
						TwitterCSSHacks.ClearCSS(_twitterBrowser);
						TwitterCSSHacks.ApplyCSS(_twitterBrowser);
					}

					if (showFacebook != Configuration.EnableFacebook)
					{
						SetupUI();
					}
				}

				EnableDevTools();

				// This check sits outside the OK branch, so it runs whatever the dialog returned,
				// and rebuilds the player only when the custom sound path differs.
				if (currentSoundFile != Configuration.CustomNotificationSound)
				{
					InitializeNotificationPlayer();
				}
			}
		}

		/// <summary>
		/// The key is the id's text. The player opens only when the analyzer has an entry for that
		/// key with a finished Result; otherwise nothing happens.
		/// </summary>
		public void ShowVideoPlayer(object tweetId)
		{
			if (Configuration.IsMediaPlayerInstalled())
			{
				var key = tweetId.ToString();

				if (VideoAnalyzer.TrackingQueue.ContainsKey(key))
				{
					if (VideoAnalyzer.TrackingQueue[key].Result != null)
						ShowVideoPlayerWindow(VideoAnalyzer.TrackingQueue[key].Result.VideoUrls);
				}
			}
			else
			{
				MessageBox.Show("Unable to play video, as Windows Media Player is not installed.", "Video Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		// The player is WPF: kept in methods of its own so that a runtime without WPF can still
		// compile and run their callers.
		private void CreateVideoPlayer()
		{
			_videoPlayer = new VideoPlayer();
			_videoPlayer.MoveWindow(this);
		}

		private void ShowVideoPlayerWindow(List<string> videoUrls)
		{
			_videoPlayer.Show(this, videoUrls);
		}

		/// <summary>
		/// The second browser's dev tools button needs both dev tools and that browser enabled; the
		/// main button and the separator follow the dev tools setting alone.
		/// </summary>
		private void EnableDevTools()
		{
			btnFacebookDevTools.Visible = Configuration.EnableDevTools && Configuration.EnableFacebook;
			btnDevTools.Visible = Configuration.EnableDevTools;

			separatorDevTools.Visible = Configuration.EnableDevTools;
		}

		/// <summary>
		/// With close-to-tray on, minimising sends the window to the tray. Size is saved only in
		/// the normal state; with auto-size on, -1 is stored so that Load does not restore a size
		/// the content measurement would override.
		/// </summary>
		private void TwitterInAnApp_Resize(object sender, EventArgs e)
		{
			if (WindowState == FormWindowState.Minimized &&
				Configuration.EnableCloseToTray == true)
			{
				Hide();
			}

			if (WindowState != FormWindowState.Maximized &&
				WindowState != FormWindowState.Minimized)
			{
				if (Configuration.AutoSizeToContent == false)
				{
					Configuration.LastWidth = Width;
					Configuration.LastHeight = Height;
				}
				else
				{
					Configuration.LastWidth = -1;
					Configuration.LastHeight = -1;
				}

				Configuration.SaveConfiguration();
			}
		}

		private void SetupMentionTimer()
		{
			_mentionTimer = new Timer();
			_mentionTimer.Interval = 1000;
			_mentionTimer.Tick += _mentionTimer_Tick;

			_mentionTimer.Start();
		}

		/// <summary>
		/// The timer is stopped for the whole handler and restarted at the end. Because the handler
		/// awaits UpdateUI, a running timer would otherwise fire again and start overlapping
		/// passes, so each cycle is five ticks plus however long UpdateUI takes.
		/// </summary>
		private async void _mentionTimer_Tick(object sender, EventArgs e)
		{
			_mentionTimer.Stop();

			_notificationElapsedTimer++;

			if (_notificationElapsedTimer == 5)
			{
				_notificationElapsedTimer = 0;

				// Every 5 seconds, reload it
				if (Configuration.EnableFacebook == true)
				{
					if (_facebookBrowser.IsBrowserInitialized == true)
					{
						_facebookBrowser.Reload();
					}
				}

				await UpdateUI();
			}

			_mentionTimer.Start();
		}

		/// <summary>
		/// The page script returns the src of the audio source element typed audio/mp3. Only a
		/// successful evaluation stores it and rebuilds the player; the continuation runs on
		/// whichever thread completes the evaluation.
		/// </summary>
		private async void GetBrowserNotificationSound()
		{
			var scriptText = @"
			
			(function() { 
			
			var contentWidth = 0; 
			var soundTypes = $('source'); 
			var soundType = '';

			$.each(soundTypes, function () {
				soundType = $(this).attr('type');

				if (soundType == 'audio/mp3') {
					sourceSound = $(this).attr('src');
				}
			});
			
			return sourceSound; 
				
			}) 
			
			();";

			var soundTask =
				_twitterBrowser.GetMainFrame().EvaluateScriptAsync(scriptText);

			soundTask.ContinueWith(taskResult =>
			{
				if (soundTask.Status == TaskStatus.RanToCompletion)
				{
					if (soundTask.Result.Success)
					{
						_defaultNotificationSound = Convert.ToString(soundTask.Result.Result);
						InitializeNotificationPlayer();
					}
				}
			}, TaskContinuationOptions.ExecuteSynchronously);
		}

		/// <summary>
		/// The custom sound wins only when it is enabled and its path is non-empty; otherwise the
		/// sound read from the page is used, and that may still be empty.
		/// </summary>
		private void InitializeNotificationPlayer()
		{
			if (Configuration.EnableCustomNotificationSound &&
			    !string.IsNullOrEmpty(Configuration.CustomNotificationSound))
			{
				InitializePlayer(Configuration.CustomNotificationSound);
			}
			else
			{
				InitializePlayer(_defaultNotificationSound);
			}
		}

		async void AfterFacebookDocumentLoaded()
		{
		}

		async void AfterDocumentLoaded()
		{
			// Sums the outer widths, margins included, of the header and of every column, then
			// adds 24. For example, a 60 px header and two 310 px columns give 704.
			var scriptText = @"

			(function() 
			{
				var contentWidth = 0;

				var composeColumn = $('.js-app-header');
				var contentColumns = $('.js-column');

				if (composeColumn.length > 0)
				{
					contentWidth += $(composeColumn).outerWidth(true);
				}

				if (contentColumns.length > 0)
				{

					$.each(contentColumns, function(){
						contentWidth += $(this).outerWidth(true);
					});
				}
				
				return contentWidth + 24; 
			})
						
			();

			";

			var columnTask =
				_twitterBrowser.GetMainFrame().EvaluateScriptAsync(scriptText);

			columnTask.ContinueWith(taskResult =>
			{
				if (columnTask.Status == TaskStatus.RanToCompletion)
				{
					if (columnTask.Result != null && columnTask.Result.Result != null)
					{
						var value = columnTask.Result.Result.ToString();
						int browserWidth = 0;

						Int32.TryParse(value, out browserWidth);

						// A positive width means the page has laid out its columns, so the refresh
						// button is re-enabled here. The window is resized only with auto-size on
						// and observer mode off.
						if (browserWidth > 0)
						{
							// Re-enable refresh if it's still loading
							EnableRefresh(true);

							if (Configuration.AutoSizeToContent &&
								Configuration.EnableObserverMode == false)
							{
								SetWindowWidth(browserWidth);
							}
						}
					}
				}
			}, TaskContinuationOptions.ExecuteSynchronously);

			// CSS and script injections start straight away and do not wait for the width result
			// above.
			TwitterCSSHacks.ApplyCSS(_twitterBrowser);
			TwitterInjection.PerformInjections(_twitterBrowser);
		}

		/// <summary>
		/// Hides the compose header and the account drawer and shifts the content to the left edge,
		/// then makes the window borderless and maximised.
		/// </summary>
		async void EnableObserverMode()
		{
			var scriptText =
				@"

			(function() 
			{
				var composeColumn = $('.js-app-header');
				var accountManagerColumn = $('.js-drawer');
				var jsContent = $('.js-app-content');

				if (composeColumn.length > 0)
				{
					$(composeColumn).css('visibility', 'hidden');
				}

				if (accountManagerColumn.length > 0)
				{
					$(accountManagerColumn).css('visibility', 'hidden');
				}

				if (jsContent.length > 0)
				{
					$(jsContent).css('left', '0px');
				}
						
				return composeColumn != null;
			})
						
			();

			";

			EnableObserverModeBorder();
			_twitterBrowser.GetMainFrame().EvaluateScriptAsync(scriptText);
		}

		/// <summary>
		/// Can be reached from the browser's loading event, so it re-invokes itself on the UI
		/// thread when needed.
		/// </summary>
		void EnableObserverModeBorder()
		{
			if (this.InvokeRequired)
			{
				ThreadStart cd = new ThreadStart(EnableObserverModeBorder);
				Invoke(cd);
			}
			else
			{
				FormBorderStyle = FormBorderStyle.None;
				WindowState = FormWindowState.Maximized;
			}
		}

		void DisableObserverModeBorder()
		{
			if (this.InvokeRequired)
			{
				ThreadStart cd = new ThreadStart(DisableObserverModeBorder);
				Invoke(cd);
			}
			else
			{
				FormBorderStyle = FormBorderStyle.Sizable;
				WindowState = FormWindowState.Normal;
			}
		}

		/// <summary>
		/// Clearing the visibility values hands them back to the page's stylesheet. The content is
		/// pushed back 50 px, and the window returns to a sizable, normal-state frame.
		/// </summary>
		async void DisableObserverMode()
		{
			var scriptText =
				@"

			(function() 
			{
				var composeColumn = $('.js-app-header');
				var accountManagerColumn = $('.js-drawer');
				var jsContent = $('.js-app-content');

				if (composeColumn.length > 0)
				{
					$(composeColumn).css('visibility', '');
				}

				if (accountManagerColumn.length > 0)
				{
					$(accountManagerColumn).css('visibility', '');
				}

				if (jsContent.length > 0)
				{
					$(jsContent).css('left', '50px');
				}
						
				return composeColumn != null;
			})

			();

			";

			DisableObserverModeBorder();
			_twitterBrowser.GetMainFrame().EvaluateScriptAsync(scriptText);
		}

		async Task UpdateUI()
		{
			var pageSource = string.Empty;
			var facebookPageSource = string.Empty;

			try
			{
				var doNotification = false;
				var doFBNotification = false;
				// Captured before the parser calls, because they may change _isStartupCheck by
				// reference; the first pass therefore still counts as startup when deciding on
				// alerts.
				var isStartup = _isStartupCheck;

				if (_twitterBrowser.IsBrowserInitialized == true &&
				    _twitterBrowser.IsLoading == false)
				{
					// A source is read only from a browser that is initialised and not loading. A
					// read slower than two seconds throws TimeoutException, which ends the pass
					// below, skipping alerts and purge, while CheckVideoCache still runs.
					var mainSource = _twitterBrowser.GetBrowser().MainFrame.GetSourceAsync();
					pageSource = await mainSource.TimeoutAfter(new TimeSpan(0, 0, 0, 2));

					// Check for TweetDeck update message, the continued ad hoc testing for these
					// is annoying, auto-reload doesn't seem available via this message
					//
					var scriptTask = _twitterBrowser.GetMainFrame().EvaluateScriptAsync(@"(function() { console.log(""Checking for TweetDeck Update...""); var navContainer = $("".app-navigator""); if ($(navContainer).find("".txt-seamful-yellow"").length > 0) { realtimehandler.tweetDeckUpdateAvailable(); }}) ();");
					scriptTask.ContinueWith(taskResult =>
					{
					}, TaskContinuationOptions.ExecuteSynchronously);
				}

				if (_facebookBrowser.IsBrowserInitialized == true &&
				    _facebookBrowser.IsLoading == false)
				{
					var facebookSource = _facebookBrowser.GetBrowser().MainFrame.GetSourceAsync();
					facebookPageSource = await facebookSource.TimeoutAfter(new TimeSpan(0, 0, 0, 2));
				}

				if (string.IsNullOrEmpty(pageSource) == false)
				{
					// A pending update banner, reported through realtimehandler, also counts as a
					// reason to notify.
					doNotification |= NotificationParser.HasNewTwitterNotifications(pageSource, ref _isStartupCheck, false) ||
					                          NotificationParser.HasTweetDeckUpdate;
				}

				if (string.IsNullOrEmpty(facebookPageSource) == false)
				{
					doFBNotification |= NotificationParser.HasNewFacebookNotifications(facebookPageSource, ref _isStartupCheck, false);
				}

				if ((doNotification == true || doFBNotification == true) &&
				    NotificationParser.Notifications.Count > 0)
				{
					var shouldFlash = false;
					var shouldAlert = false;
					var shouldPlay = false;

					// Each flag is ORed across every column that has pending notifications and
					// stays true once set. For example, if column A plays a sound and column B
					// flashes, the pass both plays and flashes.
					foreach (var column in NotificationParser.TweetColumns)
					{
						if (column.Notifications != null && column.Notifications.Count > 0)
						{
							if (shouldFlash == false)
							{
								shouldFlash = column.FlashWindow;
							}

							if (shouldAlert == false)
							{
								// Alert when the column allows it and the app is not in front, on
								// the startup pass, or whenever the column is set to always
								// notify.
								shouldAlert = (column.EnableNotifications == true && ApplicationUtility.ApplicationIsActivated() == false) || isStartup == true || column.AlwaysNotify;
							}

							if (shouldPlay == false)
							{
								shouldPlay = column.PlaySound;
							}
						}
					}

					var fileInfo = new FileInfo(Assembly.GetEntryAssembly().Location);

					notifyIcon1.Icon = Images.LoadIcon(string.Format("{0}\\{1}", fileInfo.Directory, @"Images\TwitterLogoNewActivity.ico"));
					notifyIcon1.Text = Resources.NewActivityText;

					if (shouldPlay == true)
					{
						PlayNotification();
					}

					if (shouldFlash == true)
					{
						FlashWindow.Flash(this);
					}

					if (shouldAlert == true)
					{
						if (Configuration.ExtendedNotifications == true)
						{
							// The extended window is set up once, from the page source of the
							// first pass that alerts; after that it is only shown or updated.
							if (_extendedAlertWindow.IsInitialized == false)
							{
								_extendedAlertWindow.SetupWindow(pageSource);
							}

							if (_extendedAlertWindow.Visible == false)
							{
								_extendedAlertWindow.AnimationLocation = Configuration.NotificationLocation;
								_extendedAlertWindow.Show(this, NotificationParser.Notifications);
							}
							else
							{
								_extendedAlertWindow.UpdateNotifications(NotificationParser.Notifications);
							}
						}
						else
						{
							if (_alertWindow.Visible == false)
							{
								_alertWindow.AnimationLocation = Configuration.NotificationLocation;
								_alertWindow.Show(this);
							}
							else
							{
								_alertWindow.UpdateNotifications();
							}
						}
					}

					Configuration.SaveConfiguration();
				}

				// When the user is already looking at this form, pending notifications are cleared
				// straight away and the tray icon is reset.
				if (NotificationParser.Notifications.Count > 0 &&
				    ApplicationUtility.ApplicationIsActivated() &&
				    Form.ActiveForm == this)
				{
					BrowserActivated();
				}

				// Purging uses the sources read in this pass; a browser that was loading passes an
				// empty string.
				if (btnAutoPurge.Checked == true)
				{
					// Check for new tweets/notifications/etc and purge old stuff to help performance.
					ColumnAnalyzer.PurgeTwitterContent(_twitterBrowser, pageSource);

					if (Configuration.EnableFacebook == true)
					{
						ColumnAnalyzer.PurgeFacebookContent(_facebookBrowser, facebookPageSource);
					}
				}
			}
			catch (TimeoutException)
			{
				// Ignore issues from sources that didn't load in time
			}
			catch (Exception exception)
			{
			}

			// Runs at the end of every pass, including passes that threw.
			VideoAnalyzer.CheckVideoCache();
		}

		async void CheckForNewVersion()
		{
			// Remove the unpacked download of the running version
			await System.Threading.Tasks.Task.Run(() =>
			{
				// Builds the folder name from the running version with its dots turned into
				// underscores, for example 1.2.3 becomes twitterinanapp_1_2_3 under the user's
				// Downloads folder. A failed delete is ignored.
				var formattedVersion = Utilities.BuildVersion();
				var downloadFolder = string.Format("twitterinanapp_{0}",formattedVersion.Replace(".", "_"));
				var userFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				var downloadPath = Path.Combine(userFolder, string.Format("Downloads\\{0}", downloadFolder));

				if (Directory.Exists(downloadPath))
				{
					try
					{
						Directory.Delete(downloadPath, true);
					}
					catch (Exception exception)
					{
					}
				}
			});

			// The lookup runs on the thread pool. A newer version is shown as a link label, and
			// its VersionState is kept in Tag for the click handler.
			var task = Task.Run(() => VersionChecker.CheckVersion());
			var version = await task;

			if (version.IsNewVersion == true)
			{
				lblNewVersion.Text = string.Format("New version available: v{0}", version.Version);
				lblNewVersion.Visible = true;
				lblNewVersion.Tag = version;
			}
		}

		private void btnVersionCheck_Click(object sender, EventArgs e)
		{
			// The label is disabled before the download starts, so a second click cannot start
			// another download.
			lblNewVersion.Enabled = false;

			var versionInfo = lblNewVersion.Tag as VersionChecker.VersionState;

			if (versionInfo != null)
			{
				DownloadNewVersion(versionInfo);
			}
		}

		async void DownloadNewVersion(VersionChecker.VersionState downloadInfo)
		{
			// Start 
			await System.Threading.Tasks.Task.Run(() => BeginDownload(downloadInfo));
		}

		/// <summary>
		/// The file name is the last segment of the URL path: a path of /files/pkg.zip is saved as
		/// pkg.zip in the user's Downloads folder. The VersionState is passed as user state so that
		/// the completion handler can read it back.
		/// </summary>
		void BeginDownload(VersionChecker.VersionState downloadInfo)
		{
			//This could be extended for multiple downloads...

			Thread t = new Thread(
				delegate()
				{
					var userFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
					var downloadPath = Path.Combine(userFolder, "Downloads/{0}");


					Uri packageUri = new Uri(downloadInfo.Url);
					var pkgPath = packageUri.PathAndQuery.Replace('/', Path.DirectorySeparatorChar);
					FileInfo file = new FileInfo(pkgPath);

					WebClient client = new WebClient();

					client.DownloadProgressChanged += client_DownloadProgressChanged;
					client.DownloadFileCompleted += client_DownloadFileCompleted;

					client.DownloadFileAsync(new Uri(downloadInfo.Url), string.Format(downloadPath, file.Name), downloadInfo);
				}
			);

			t.Start();
		}

		void client_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
		{
			// WebClient events may arrive off the UI thread, so label updates are posted through
			// BeginInvoke.
			this.BeginInvoke((MethodInvoker) delegate()
			{
				lblNewVersion.Text = string.Format(@"Downloading: {0} %", e.ProgressPercentage);
			});
		}

		/// <summary>
		/// Recomputes the same download path as BeginDownload. It extracts next to the package into
		/// a folder named after it without the extension; for example, Downloads\pkg.zip unpacks
		/// into Downloads\pkg.
		/// </summary>
		void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			this.BeginInvoke((MethodInvoker)delegate()
			{
				var downloadInfo = e.UserState as VersionChecker.VersionState;

				if (e.Error != null)
				{
					// The download itself failed
					MessageBox.Show(string.Format("Failed to download file: {0}", downloadInfo.Url),"Download Failed",  MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				try
				{
					var userFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
					var downloadPath = Path.Combine(userFolder, "Downloads/{0}");
					var pkgPath = new Uri(downloadInfo.Url).PathAndQuery.Replace('/', Path.DirectorySeparatorChar);
					var clientFile = new FileInfo(pkgPath);
					var downloadPackagePath = new FileInfo(string.Format(downloadPath, clientFile.Name));
					var extractedPath = downloadPackagePath.FullName.Substring(0, downloadPackagePath.FullName.IndexOf(downloadPackagePath.Extension));

					if (downloadPackagePath.Exists)
					{
						// Use sharplib zip to extract the archive, then run the setup
						using ( ICSharpCode.SharpZipLib.Zip.ZipInputStream s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(System.IO.File.OpenRead(downloadPackagePath.FullName)))
						{
							ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;

							while ((theEntry = s.GetNextEntry()) != null)
							{
								// Every entry is written under the extraction folder, keeping its
								// relative directories. Entries with no file name are skipped, and
								// so is any entry whose resolved path falls outside that folder.
								string directoryName = extractedPath;
								string pathToZip = Path.GetFileName(theEntry.Name);

								if (directoryName.Length > 0)
								{
									if (!Directory.Exists(directoryName))
									{
										Directory.CreateDirectory(directoryName);
									}
								}

								if (pathToZip != string.Empty)
								{
									var basePath = Path.GetFullPath(directoryName).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
									var entryPath = Path.GetFullPath(Path.Combine(directoryName, theEntry.Name));

									if (entryPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) == false)
									{
										continue;
									}

									Directory.CreateDirectory(Path.GetDirectoryName(entryPath));

									using (FileStream streamWriter = File.Create(entryPath))
									{
										int size = 2048;
										byte[] data = new byte[2048];

										// Copies in 2048-byte chunks until Read returns 0, which
										// marks the end of the current entry.
										while (true)
										{
											size = s.Read(data, 0, data.Length);

											if (size > 0)
											{
												streamWriter.Write(data, 0, size);
											}
											else
											{
												break;
											}
										}
									}
								}
							}
						}

						// Only a setup.exe at the top of the extracted folder is launched. The app
						// then exits through CloseApp, so close-to-tray does not keep it running.
						if (File.Exists(extractedPath+"\\setup.exe") == true)
						{
							MessageBox.Show(string.Format("Twitter In An App version {0} has been downloaded and will now be installed.", downloadInfo.Version), "Ready to install new version", MessageBoxButtons.OK, MessageBoxIcon.Information);

							Process.Start(extractedPath + "\\setup.exe");
							CloseApp();
						}
					}
				}
				catch (Exception downloadException)
				{
					throw;
				}
			});
		}

		private static string CreateFilenameFromUri(Uri uri)
		{
			var invalidChars = Path.GetInvalidFileNameChars();
			var fileName = new StringBuilder(uri.OriginalString.Length);

			foreach (var character in uri.OriginalString)
			{
				fileName.Append(Array.IndexOf(invalidChars, character) < 0 ? character : '_');
			}

			return fileName.ToString();
		}

		/// <summary>
		/// Plays only when a player exists and some sound source is set, and does not restart a
		/// sound that is already playing when alerts come quickly one after another.
		/// </summary>
		private void PlayNotification()
		{
			try
			{
				if (_player != null)
				{
					if (string.IsNullOrEmpty(_defaultNotificationSound) == false ||
					    (Configuration.EnableCustomNotificationSound && !string.IsNullOrEmpty(Configuration.CustomNotificationSound)))
					{
						if (_player.CurrentPlayerState != MediaPlayer.PlayerPlayState.PLAYER_STATE_PLAYING)
						{
							// Force to zero to counter the volume bug, who cares about the browser level here.
							_player.StartPlaying(0f);
						}
					}
				}
			}
			catch (Exception exception)
			{
			}
		}

		private void btnOptions_Click(object sender, EventArgs e)
		{
			ShowSettings();
		}

		/// <summary>
		/// Only the TweetDeck target gets an address; every other target returns an empty string.
		/// </summary>
		private string GetFacebookTargetURL()
		{
			var targetURL = string.Empty;

			switch (Configuration.TargetSite)
			{
				case Configuration.DestinationSite.TweetDeck:
					targetURL = @"https://m.facebook.com";
					break;
			}

			return targetURL;
		}

		/// <summary>
		/// A target without a case here returns an empty string.
		/// </summary>
		private string GetTwitterTargetURL()
		{
			var targetURL = string.Empty;

			switch (Configuration.TargetSite)
			{
				case Configuration.DestinationSite.TweetDeck:
					targetURL = @"https://tweetdeck.twitter.com";
					break;
				case Configuration.DestinationSite.Mobile:
					targetURL = @"https://mobile.twitter.com";
					break;
				case Configuration.DestinationSite.Twitter:
					targetURL = @"https://twitter.com";
					break;
				case Configuration.DestinationSite.BrowserSupportTestSite:
					targetURL = @"http://html5test.com/";
					break;
			}

			return targetURL;
		}

		/// <summary>
		/// With close-to-tray on, the close button only hides the window, and a minimised visible
		/// window is sent to the tray now. With it off, closing exits, and a hidden window is shown
		/// again.
		/// </summary>
		private void SetupAppBehaviour(bool refreshTargetUrl, bool refreshContentSize)
		{
			notifyIcon1.ContextMenuStrip = mnuAppMenu;

			if (Configuration.EnableCloseToTray == true)
			{
				btnClose.Text = Resources.CloseButtonText;
				_allowClose = false;

				if (Visible == true && WindowState == FormWindowState.Minimized)
				{
					Hide();
				}
			}
			else
			{
				btnClose.Text = Resources.ExitButtonText;
				_allowClose = true;

				if (Visible == false)
				{
					Show();
				}
			}

			Theme.ApplyTheme(this);
			Theme.ApplyTheme(lblNewVersion);

			if (refreshTargetUrl == true)
			{
				var targetURL = string.Empty;

				switch (Configuration.TargetSite)
				{
					case Configuration.DestinationSite.TweetDeck:
						targetURL = @"https://tweetdeck.twitter.com";
						break;
					case Configuration.DestinationSite.Mobile:
						targetURL = @"https://mobile.twitter.com";
						break;
					case Configuration.DestinationSite.Twitter:
						targetURL = @"https://twitter.com";
						break;
					case Configuration.DestinationSite.BrowserSupportTestSite:
						targetURL = @"http://html5test.com/";
						break;
				}

				// An empty address leaves the current page in place.
				if (string.IsNullOrEmpty(targetURL) == false)
				{
					_twitterBrowser.Load(targetURL);
				}
			}

			// Width is re-measured only when no reload was started, because a reload re-runs
			// AfterDocumentLoaded through the loading handler anyway.
			if (refreshTargetUrl == false &&
				refreshContentSize == true)
			{
				AfterDocumentLoaded();
				AfterFacebookDocumentLoaded();
			}
		}

		/// <summary>
		/// Closes any options window first. Close still goes through FormClosing, so with
		/// close-to-tray on this hides the form.
		/// </summary>
		private void btnClose_Click(object sender, EventArgs e)
		{
			if (_optionsWindow != null)
			{
				_optionsWindow.Close();
				_optionsWindow = null;
			}

			Close();
		}

		private void btnAbout_Click(object sender, EventArgs e)
		{
			_aboutForm.Show(this, Utilities.BuildVersion());
		}

		private void btnDevTools_Click(object sender, EventArgs e)
		{
			_twitterBrowser.ShowDevTools();
		}

		/// <summary>
		/// Wires the auto-hide cycle. Entering the tracker strip starts the 500 ms show delay.
		/// Showing cancels the hide countdown, and leaving or hovering over the toolbar restarts
		/// it. The initial ResetAnimationTimer call starts the first countdown when auto-hide is
		/// on.
		/// </summary>
		private void BindAnimationFunctions()
		{
			panMouseTracker.BackColor = Color.Yellow;

			panMouseTracker.MouseEnter += Navigation_MouseEnter;
			panMouseTracker.MouseLeave += Navigation_MouseLeave;

			toolStrip1.MouseHover += OnMouseHover;

			toolStrip1.MouseLeave += ResetAnimationTimer;

			_toolbarTimer.Interval = 500;
			_toolbarTimer.Tick += _toolbarTimer_Tick;

			_animationTimer.Interval = 5000;
			_animationTimer.Tick += _accordionAnimation_Tick;

			ResetAnimationTimer(this, null);
		}

		private void Navigation_MouseLeave(object sender, EventArgs e)
		{
			if (_toolbarTimer.Enabled == true)
			{
				_toolbarTimer.Stop();
			}
		}

		/// <summary>
		/// One-shot: shows the toolbar unless a slide is already running, then cancels the hide
		/// countdown so the toolbar stays until the pointer leaves it.
		/// </summary>
		private void _toolbarTimer_Tick(object sender, EventArgs e)
		{
			_toolbarTimer.Stop();

			if (_isAnimating == false &&
				Configuration.AutoHideToolbar == true)
			{
				ShowToolbar();
			}

			CancelAnimationTimer(null, null);
		}

		/// <summary>
		/// One-shot: stops itself and hides only if auto-hide is still on when it fires.
		/// </summary>
		private void _accordionAnimation_Tick(object sender, EventArgs e)
		{
			_animationTimer.Stop();

			if (Configuration.AutoHideToolbar == true)
			{
				HideToolbar();
			}
		}

		private void Navigation_MouseEnter(object sender, EventArgs e)
		{
			if (Configuration.AutoHideToolbar == true)
			{
				_toolbarTimer.Start();
			}
		}

		private void OnMouseHover(object sender, EventArgs eventArgs)
		{
			ResetAnimationTimer(sender, eventArgs);
		}

		/// <summary>
		/// Slides the toolbar to Top 0 over 500 ms and hides the tracker strip. Setting
		/// _isAnimating makes the completion handler use the shown-toolbar layout.
		/// </summary>
		private void ShowToolbar()
		{
			_toolbarTimer.Stop();

			panMouseTracker.Visible = false;

			Theme.ApplyTheme(this);
			Theme.ApplyTheme(lblNewVersion);

			// Feel free to use any Type you want , to make your own animation
			var transition = new Transitions.Transition(new Transitions.TransitionType_Acceleration(500));

			transition.TransitionCompletedEvent += transition_completed; // get notified when each animation completes.
			transition.add(toolStrip1, "Top", 0);
			toolStrip1.BringToFront();
			transition.run(); // starts the animation.

			_isAnimating = true;
		}

		/// <summary>
		/// Slides the toolbar to Top -18 without setting _isAnimating, so with auto-hide on,
		/// completion uses the hidden layout and brings back the tracker strip.
		/// </summary>
		private void HideToolbar()
		{
			// Feel free to use any Type you want , to make your own animation
			var transition = new Transitions.Transition(new Transitions.TransitionType_Acceleration(500));

			transition.TransitionCompletedEvent += transition_completed; // get notified when each animation completes.
			transition.add(toolStrip1, "Top", -18);
			toolStrip1.BringToFront();
			transition.run(); // starts the animation.
		}

		/// <summary>
		/// Lays out the browser panel after each slide. For example, with the toolbar at Top 0 and
		/// 25 px tall, the panel top is 24, and on a 700 px form its height is 700 - 24 - 40 = 636.
		/// In the hidden layout the top is 4, giving 656.
		/// </summary>
		void transition_completed(object sender, Transitions.Transition.Args e)
		{
			if (Configuration.AutoHideToolbar == true && _isAnimating == false)
			{
				panBrowser.Top = 4;
				panMouseTracker.Visible = true;

				toolStrip1.SendToBack();
				panMouseTracker.BringToFront();
			}
			else
			{
				panBrowser.Top = toolStrip1.Top + toolStrip1.Height - 1;

				panBrowser.BringToFront();
			}

			panBrowser.Height = Height - panBrowser.Top - 40;

			_twitterBrowser.Height = panBrowser.Height;

			_isAnimating = false;
		}

		private void CancelAnimationTimer(object sender, EventArgs eventArgs)
		{
			_animationTimer.Stop();
		}

		/// <summary>
		/// Restarts the five-second hide countdown from zero when auto-hide is on; otherwise it
		/// only stops it.
		/// </summary>
		private void ResetAnimationTimer(object sender, EventArgs eventArgs)
		{
			if (Configuration.AutoHideToolbar == true)
			{
				// seems to be a problem with snapping, but not sure if it's person legacy issue.
				CancelAnimationTimer(null, null);
				_animationTimer.Start();
			}
			else
			{
				CancelAnimationTimer(null, null);
			}
		}

		/// <summary>
		/// Reloading fires the loading handler, which disables this button until the content width
		/// is measured again.
		/// </summary>
		private void btnRefresh_Click(object sender, EventArgs e)
		{
			_twitterBrowser.Reload();
		}

		/// <summary>
		/// Flipping the button is the on/off state itself. Turning it on runs one UpdateUI pass at
		/// once, not awaited, so purging does not wait for the next timer cycle.
		/// </summary>
		private void ToggleAutoPurge()
		{
			btnAutoPurge.Checked = !btnAutoPurge.Checked;
			btnAutoPurge.Text = btnAutoPurge.Checked ? "Auto-purge is: ON" : "Auto-purge is: OFF";

			//Force an update cycle on purge
			if (btnAutoPurge.Checked == true)
			{
				UpdateUI();
			}
		}

		private void btnAutoPurge_Click(object sender, EventArgs e)
		{
			ToggleAutoPurge();
		}

		private void mnuResetWindow_Click(object sender, EventArgs e)
		{
			ShowApp();
			CenterToScreen();
		}

		private void btnPlugins_Click(object sender, EventArgs e)
		{
			_twitterBrowser.Load("about:plugins");
		}

		private void btnAutoTag_Click(object sender, EventArgs e)
		{
			ToggleAutoTag();
		}

		/// <summary>
		/// Turning it on loads the saved tags into the box; turning it off clears the box. Either
		/// way the current text is pushed to the page.
		/// </summary>
		private void ToggleAutoTag()
		{
			btnAutoTag.Checked = !btnAutoTag.Checked;
			btnAutoTag.Text = btnAutoTag.Checked ? "Auto-tag is: ON" : "Auto-tag is: OFF";
			lblAutoTag.Visible = btnAutoTag.Checked;
			txtAutoTags.Visible = btnAutoTag.Checked;
			txtAutoTags.Enabled = btnAutoTag.Checked;

			if (btnAutoTag.Checked == true)
			{
				txtAutoTags.Text = Configuration.AutoTags;
			}
			else
			{
				txtAutoTags.Text = string.Empty;
			}

			SetupAutoTags();
		}

		/// <summary>
		/// Each space-separated word gets a leading # unless it already has one, so "news #tech"
		/// becomes "#news #tech". The template is filled with string.Format, so any literal braces
		/// in it must be doubled. The script runs on the thread pool.
		/// </summary>
		async void SetupAutoTags()
		{
			var tagText = txtAutoTags.Text.Trim().Split(' ').ToList();
			
			var tagStr = string.Empty;

			foreach (var tag in tagText)
			{
				if (tag.Trim().StartsWith("#") == false)
				{
					if (tagStr.Length > 0)
					{
						tagStr += " ";
					}

					tagStr += string.Format("#{0}", tag);
				}
				else
				{
					if (tagStr.Length > 0)
					{
						tagStr += " ";
					}

					tagStr += tag;
				}
			}

			var scriptText = HtmlHelper.GetEmbeddedHTML("TwitterInAnApp.Scripts.AutoTagUpdate.html");
			scriptText = string.Format(scriptText, tagStr);

			Task.Run(() => TwitterInjection.ExecuteDynamicScript(_twitterBrowser, "Auto Tag Update", scriptText));
		}

		/// <summary>
		/// Restores the theme colours, restarts the hide countdown that focusing cancelled, pushes
		/// the tags, and saves them only when the box is non-empty, so an empty box keeps the
		/// stored tags.
		/// </summary>
		async void txtAutoTags_LostFocus(object sender, EventArgs e)
		{
			txtAutoTags.BackColor = Theme.DefaultBackgroundColour;
			txtAutoTags.ForeColor = Theme.DefaultForegroundColour;

			ResetAnimationTimer(this, null);

			SetupAutoTags();

			if (string.IsNullOrEmpty(txtAutoTags.Text) == false)
			{
				Configuration.AutoTags = txtAutoTags.Text;
				Configuration.SaveConfiguration();
			}
		}

		/// <summary>
		/// Stops the hide countdown so the toolbar does not slide away while the user is typing
		/// tags.
		/// </summary>
		private void txtAutoTags_GotFocus(object sender, EventArgs e)
		{
			txtAutoTags.BackColor = Color.White;
			txtAutoTags.ForeColor = Color.Black;

			CancelAnimationTimer(this, null);
		}

		private void btnFacebookDevTools_Click(object sender, EventArgs e)
		{
			_facebookBrowser.ShowDevTools();
		}

		private void btnPlayNotification_Click(object sender, EventArgs e)
		{
			PlayNotification();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: builds the tray menu, the toolbar items and the panels, with their
		/// texts, images and sizes taken from the form's resources. The constructor expects every
		/// control created here to exist.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TwitterInAnApp));
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this.mnuAppMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuShow = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSeparator0 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuSettings = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuResetWindow = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
			this.panBrowser = new System.Windows.Forms.Panel();
			this.splitterMain = new System.Windows.Forms.SplitContainer();
			this.panMouseTracker = new System.Windows.Forms.Panel();
			this.btnClose = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.btnOptions = new System.Windows.Forms.ToolStripButton();
			this.btnAbout = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.btnDevTools = new System.Windows.Forms.ToolStripButton();
			this.btnFacebookDevTools = new System.Windows.Forms.ToolStripButton();
			this.separatorDevTools = new System.Windows.Forms.ToolStripSeparator();
			this.btnRefresh = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.btnAutoPurge = new System.Windows.Forms.ToolStripButton();
			this.btnPlugins = new System.Windows.Forms.ToolStripButton();
			this.labelSplitter = new System.Windows.Forms.ToolStripLabel();
			this.lblNewVersion = new System.Windows.Forms.ToolStripLabel();
			this.btnAutoTag = new System.Windows.Forms.ToolStripButton();
			this.lblAutoTag = new System.Windows.Forms.ToolStripLabel();
			this.txtAutoTags = new System.Windows.Forms.ToolStripTextBox();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.mnuAppMenu.SuspendLayout();
			this.panBrowser.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitterMain)).BeginInit();
			this.splitterMain.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// notifyIcon1
			// 
			resources.ApplyResources(this.notifyIcon1, "notifyIcon1");
			// 
			// mnuAppMenu
			// 
			this.mnuAppMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mnuShow,
			this.mnuSeparator0,
			this.mnuSettings,
			this.toolStripSeparator5,
			this.mnuResetWindow,
			this.mnuSeparator1,
			this.mnuExit});
			this.mnuAppMenu.Name = "mnuAppMenu";
			resources.ApplyResources(this.mnuAppMenu, "mnuAppMenu");
			// 
			// mnuShow
			// 
			this.mnuShow.Name = "mnuShow";
			resources.ApplyResources(this.mnuShow, "mnuShow");
			// 
			// mnuSeparator0
			// 
			this.mnuSeparator0.Name = "mnuSeparator0";
			resources.ApplyResources(this.mnuSeparator0, "mnuSeparator0");
			// 
			// mnuSettings
			// 
			this.mnuSettings.Name = "mnuSettings";
			resources.ApplyResources(this.mnuSettings, "mnuSettings");
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// mnuResetWindow
			// 
			this.mnuResetWindow.Name = "mnuResetWindow";
			resources.ApplyResources(this.mnuResetWindow, "mnuResetWindow");
			this.mnuResetWindow.Click += new System.EventHandler(this.mnuResetWindow_Click);
			// 
			// mnuSeparator1
			// 
			this.mnuSeparator1.Name = "mnuSeparator1";
			resources.ApplyResources(this.mnuSeparator1, "mnuSeparator1");
			// 
			// mnuExit
			// 
			this.mnuExit.Name = "mnuExit";
			resources.ApplyResources(this.mnuExit, "mnuExit");
			// 
			// panBrowser
			// 
			resources.ApplyResources(this.panBrowser, "panBrowser");
			this.panBrowser.Controls.Add(this.splitterMain);
			this.panBrowser.Name = "panBrowser";
			// 
			// splitterMain
			// 
			resources.ApplyResources(this.splitterMain, "splitterMain");
			this.splitterMain.Name = "splitterMain";
			// 
			// panMouseTracker
			// 
			resources.ApplyResources(this.panMouseTracker, "panMouseTracker");
			this.panMouseTracker.BackColor = System.Drawing.SystemColors.Control;
			this.panMouseTracker.Cursor = System.Windows.Forms.Cursors.Hand;
			this.panMouseTracker.Name = "panMouseTracker";
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.Name = "btnClose";
			this.btnClose.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// btnOptions
			// 
			resources.ApplyResources(this.btnOptions, "btnOptions");
			this.btnOptions.Name = "btnOptions";
			this.btnOptions.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
			// 
			// btnAbout
			// 
			this.btnAbout.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			resources.ApplyResources(this.btnAbout, "btnAbout");
			this.btnAbout.Margin = new System.Windows.Forms.Padding(0, 1, 10, 2);
			this.btnAbout.Name = "btnAbout";
			this.btnAbout.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// btnDevTools
			// 
			resources.ApplyResources(this.btnDevTools, "btnDevTools");
			this.btnDevTools.Name = "btnDevTools";
			this.btnDevTools.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			this.btnDevTools.Click += new System.EventHandler(this.btnDevTools_Click);
			// 
			// btnFacebookDevTools
			// 
			resources.ApplyResources(this.btnFacebookDevTools, "btnFacebookDevTools");
			this.btnFacebookDevTools.Name = "btnFacebookDevTools";
			this.btnFacebookDevTools.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			this.btnFacebookDevTools.Click += new System.EventHandler(this.btnFacebookDevTools_Click);
			// 
			// separatorDevTools
			// 
			this.separatorDevTools.Name = "separatorDevTools";
			resources.ApplyResources(this.separatorDevTools, "separatorDevTools");
			// 
			// btnRefresh
			// 
			resources.ApplyResources(this.btnRefresh, "btnRefresh");
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// btnAutoPurge
			// 
			resources.ApplyResources(this.btnAutoPurge, "btnAutoPurge");
			this.btnAutoPurge.Name = "btnAutoPurge";
			this.btnAutoPurge.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			this.btnAutoPurge.Click += new System.EventHandler(this.btnAutoPurge_Click);
			// 
			// btnPlugins
			// 
			this.btnPlugins.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			resources.ApplyResources(this.btnPlugins, "btnPlugins");
			this.btnPlugins.Margin = new System.Windows.Forms.Padding(0, 1, 10, 2);
			this.btnPlugins.Name = "btnPlugins";
			this.btnPlugins.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			this.btnPlugins.Click += new System.EventHandler(this.btnPlugins_Click);
			// 
			// labelSplitter
			// 
			this.labelSplitter.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.labelSplitter.Name = "labelSplitter";
			this.labelSplitter.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			resources.ApplyResources(this.labelSplitter, "labelSplitter");
			// 
			// lblNewVersion
			// 
			this.lblNewVersion.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			resources.ApplyResources(this.lblNewVersion, "lblNewVersion");
			this.lblNewVersion.IsLink = true;
			this.lblNewVersion.Name = "lblNewVersion";
			this.lblNewVersion.Click += new System.EventHandler(this.btnVersionCheck_Click);
			// 
			// btnAutoTag
			// 
			resources.ApplyResources(this.btnAutoTag, "btnAutoTag");
			this.btnAutoTag.Name = "btnAutoTag";
			this.btnAutoTag.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			this.btnAutoTag.Click += new System.EventHandler(this.btnAutoTag_Click);
			// 
			// lblAutoTag
			// 
			this.lblAutoTag.Name = "lblAutoTag";
			resources.ApplyResources(this.lblAutoTag, "lblAutoTag");
			// 
			// txtAutoTags
			// 
			resources.ApplyResources(this.txtAutoTags, "txtAutoTags");
			// Keeps the box its set width where a tool strip sizes text boxes to their text (Mono).
			this.txtAutoTags.TextBox.MinimumSize = new System.Drawing.Size(this.txtAutoTags.Width, 0);
			this.txtAutoTags.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtAutoTags.CausesValidation = false;
			this.txtAutoTags.Name = "txtAutoTags";
			// 
			// toolStrip1
			// 
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.btnClose,
			this.toolStripSeparator1,
			this.btnOptions,
			this.btnAbout,
			this.toolStripSeparator2,
			this.btnDevTools,
			this.btnFacebookDevTools,
			this.separatorDevTools,
			this.btnRefresh,
			this.toolStripSeparator4,
			this.btnAutoPurge,
			this.btnPlugins,
			this.labelSplitter,
			this.lblNewVersion,
			this.btnAutoTag,
			this.lblAutoTag,
			this.txtAutoTags});
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			// 
			// TwitterInAnApp
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panMouseTracker);
			this.Controls.Add(this.panBrowser);
			this.Controls.Add(this.toolStrip1);
			this.Name = "TwitterInAnApp";
			this.mnuAppMenu.ResumeLayout(false);
			this.panBrowser.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitterMain)).EndInit();
			this.splitterMain.ResumeLayout(false);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
