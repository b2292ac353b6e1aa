/*
 * Shows a borderless, rounded, always-on-top pop-up that plays a list of video addresses in a WPF
 * player hosted inside a WinForms ElementHost. Show copies the list, places the window one
 * window-height below its centred spot over the parent and makes it visible. It then starts a
 * timer whose first tick slides the window up into place. When the slide ends, playback starts,
 * unless Close was pressed in the meantime. Close slides the window away, stops the player and
 * hides the form when that slide completes. The _closing flag and the current transition are the
 * shared state that decide whether playback may start.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Media;

namespace TwitterInAnApp
{
    public class VideoPlayer : Form
    {
        #region Member Fields

        #region Statics
        private const int WM_MOUSEMOVE = 0x0200;
        #endregion

        #region Privates
        private Form _parentWindow = null;
        /// <summary>
        /// Non-null only while a slide transition is running. Show checks it to decide whether it
        /// must start playback itself.
        /// </summary>
        private Transitions.Transition _currentAnimation = null;
        /// <summary>
        /// Toggled only in _animationTimer_Tick: NotStarted triggers the slide-in, and Waiting is
        /// put back to NotStarted on the tick that follows the slide-in.
        /// </summary>
        private AnimationStatus _currentAnimationStatus = AnimationStatus.NotStarted;
        private Timer _animationTimer = new Timer();
        private Timer _playerTimer = new Timer();
        private int _currentNotificationIndex = -1;
        private bool _closing = false;
        private List<string> _currentUrls = new List<string>();
        private int _playlistIndex = 0;
        private double _videoLength = 0;
        #endregion

        #region Publics

        public bool IsInitialized { get; set; } = false;
        public EventHandler OnNotificationClicked { get; set; }
        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// The animation timer keeps the WinForms default interval of 100 ms until
        /// AnimationInComplete changes it, so the first tick after Show comes about 100 ms later.
        /// </summary>
        public VideoPlayer()
        {
            InitializeComponent();

            _animationTimer = new Timer();
            _animationTimer.Tick += _animationTimer_Tick;

            _playerTimer.Interval = 1;
            _playerTimer.Tick += _playerTimer_Tick;
        }
        #endregion

        #region Events
        private async void _playerTimer_Tick(object sender, EventArgs e)
        {
        }
        #endregion

        #region WndProc Mouse Handling
        [System.Security.Permissions.SecurityPermission(
        System.Security.Permissions.SecurityAction.LinkDemand,
        Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_MOUSEMOVE:
                    break;
                default:
                    break;
            }
            base.WndProc(ref m);
        }
        #endregion

        #region DLLImports
        [DllImport("Gdi32.dll")]
        private static extern IntPtr CreateRoundRectRgn
        (
            int nLeftRect,     // x-coordinate of upper-left corner
            int nTopRect,      // y-coordinate of upper-left corner
            int nRightRect,    // x-coordinate of lower-right corner
            int nBottomRect,   // y-coordinate of lower-right corner
            int nWidthEllipse, // width of ellipse
            int nHeightEllipse // height of ellipse
        );

        [DllImport("Gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        #endregion

        #region Transitions
        /// <summary>
        /// The timer stops itself at once, so each Start leads to exactly one tick.
        /// </summary>
        private void _animationTimer_Tick(object sender, EventArgs e)
        {
            _animationTimer.Stop();

            switch (_currentAnimationStatus)
            {
                case AnimationStatus.NotStarted:
                    _currentAnimationStatus = AnimationStatus.Waiting;
                    this.AnimateIn();
                    break;
                case AnimationStatus.Waiting:
                    _currentAnimationStatus = AnimationStatus.NotStarted;
                    break;
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Lets the pop-up appear without taking focus from the window that is active.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>
        /// Can be called again while the pop-up is visible: the player and playlist are rebuilt
        /// and play at once when the slide-in has finished, but the window is not moved and the
        /// slide-in is not restarted.
        /// </summary>
        public async void Show(Form parentWindow, List<string> videoURLs)
        {
            // Clears any earlier Close, so playback can start again after the pop-up is reopened.
            _closing = false;

            _currentNotificationIndex = -1;
            _parentWindow = parentWindow;

            AutoSize = false;
            FormBorderStyle = FormBorderStyle.None;

            Theme.ApplyTheme(this);

            this.BringToFront();
            this.TopMost = true;

            // Only a hidden window is moved to its start position below centre. A visible one
            // stays where it is.
            if (!this.Visible)
            {
                this.MoveWindow(parentWindow);
            }
            // The addresses are copied into a new list, so later changes to the caller's list do
            // not reach the player.
            _currentUrls = new List<string>();
            _playlistIndex = 0;

            foreach (var url in videoURLs)
            {
                _currentUrls.Add(url);
            }

            if (_currentUrls != null && _currentUrls.Any())
            {
                // Only the first address is shown in the source label, even when there are
                // several.
                this.lblUrl.Text = string.Format("Source: {0}", _currentUrls.First().ToString());
            }

            // Clips the form to a rectangle with corners of radius 10 (20 px ellipse). It uses the
            // size at this moment, so a later resize leaves the old shape in place. FromHrgn copies
            // the native region, so its handle is deleted after.
            IntPtr regionHandle = CreateRoundRectRgn(0, 0, Width, Height, 20, 20);
            this.Region = Region.FromHrgn(regionHandle);
            DeleteObject(regionHandle);

            // Create the WPF Media Player and add it to the WinHost
            wpfPlayer1 = new WPFIntegratedControls.WpfPlayer();
            elementHost.Child = wpfPlayer1;

            wpfPlayer1.InitializeComponent();
            // Looping is read from the configuration on each Show, so a change takes effect the
            // next time Show is called.
            wpfPlayer1.EnableLooping = Configuration.LoopVideos;
            wpfPlayer1.Playlist = _currentUrls;
            // Playback starts in ShowVideo once the slide-in has finished.
            wpfPlayer1.OnAllMediaEnded += PlayerOnMediaEnded;

            // A hidden window is shown and the timer starts the slide-in. A visible window that is
            // not sliding plays at once. During a slide, playback waits for AnimationInComplete.
            if (!this.Visible)
            {
                this.Show();
                _animationTimer.Start();
            }
            else if (_currentAnimation == null)
            {
                ShowVideo();
            }
        }

        private void ShowVideo()
        {
            wpfPlayer1.InitializeComponent();
            wpfPlayer1.Play();
        }
        #endregion

        #region Player Events
        /// <summary>
        /// Handles the end of the whole playlist. It restarts from the first item only when looping
        /// is configured and Close has not been pressed.
        /// </summary>
        private void PlayerOnMediaEnded()
        {
            if (!_closing)
            {
                if (Configuration.LoopVideos)
                {
                    _playlistIndex = 0;
                    ShowVideo();
                }
            }
        }
        #endregion

        #region Animations
        /// <summary>
        /// Centres the window horizontally over the parent, one window-height below the vertical
        /// centre. With the parent at Y 100 and height 600, and this window 441 high, Top is 100 +
        /// 1041/2 = 620, while the centred top is 100 + 159/2 = 179.
        /// </summary>
        public void MoveWindow(Form parentWindow)
        {
            this.Location = new System.Drawing.Point(
                    parentWindow.Location.X + (parentWindow.Width - this.Width) / 2,
                    parentWindow.Location.Y + (parentWindow.Height + this.Height) / 2);
        }

        /// <summary>
        /// Arms the timer for 3 seconds so that its next tick puts the state back to NotStarted,
        /// then starts playback once the window is in place, unless Close was pressed meanwhile.
        /// </summary>
        private void AnimationInComplete(object sender, Transitions.Transition.Args args)
        {
            _currentAnimation = null;
            _animationTimer.Interval = 3000;
            _animationTimer.Start();

            if (!_closing)
            {
                ShowVideo();
            }
        }

        /// <summary>
        /// Sets the interval back to 100 ms so the next Show begins its slide-in soon. Hiding keeps
        /// the form alive for reuse.
        /// </summary>
        private void AnimationOutComplete(object sender, Transitions.Transition.Args args)
        {
            _currentAnimation = null;
            _animationTimer.Interval = 100;

            this.Hide();
        }

        /// <summary>
        /// Repositions the window first, then moves only Top to the vertically centred position,
        /// using an accelerating transition with 1000 as its time argument.
        /// </summary>
        private void AnimateIn()
        {
            MoveWindow(_parentWindow);

            int top = _parentWindow.Top + (_parentWindow.Height - this.Height) / 2;

            _currentAnimation = new Transitions.Transition(new Transitions.TransitionType_Acceleration(1000));
            _currentAnimation.TransitionCompletedEvent += AnimationInComplete;

            _currentAnimation.add(this, "Top", top);

            _currentAnimation.run();
        }

        /// <summary>
        /// Moves Top to the parent's top plus this window's height. The hide happens in
        /// AnimationOutComplete.
        /// </summary>
        public void AnimateOut()
        {
            var screen = Screen.FromControl(_parentWindow);
            int top = _parentWindow.Top;

            _currentAnimation = new Transitions.Transition(new Transitions.TransitionType_Acceleration(1000));
            _currentAnimation.TransitionCompletedEvent += AnimationOutComplete;

            _currentAnimation.add(this, "Top", top + this.Height);

            _currentAnimation.run();
        }

        #endregion

        #region Control Events
        /// <summary>
        /// _closing is set before the slide-out starts, so a slide-in that ends meanwhile, or a
        /// playlist that finishes, will not restart playback.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            _closing = true;

            this.AnimateOut();
            wpfPlayer1.Stop();
        }

        /// <summary>
        /// Calls Play again on the current player, for media that did not start.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            wpfPlayer1.Play();
        }
        #endregion

        #region Designer Code
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 624 × 441 client area with these parts. A disabled panel at (6,28) holds two
        /// Fill-docked ElementHosts, and Show places the player in elementHost. Along the bottom
        /// sit the refresh button, Close, and a flat button used as the source label.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VideoPlayer));
            this.panVideoPlayer = new System.Windows.Forms.Panel();
            this.elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.videoHost = new System.Windows.Forms.Integration.ElementHost();
            this.btnClose = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.lblUrl = new System.Windows.Forms.Button();
            this.panVideoPlayer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panVideoPlayer
            // 
            this.panVideoPlayer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panVideoPlayer.Controls.Add(this.elementHost);
            this.panVideoPlayer.Controls.Add(this.videoHost);
            this.panVideoPlayer.Enabled = false;
            this.panVideoPlayer.Location = new System.Drawing.Point(6, 28);
            this.panVideoPlayer.Name = "panVideoPlayer";
            this.panVideoPlayer.Size = new System.Drawing.Size(611, 377);
            this.panVideoPlayer.TabIndex = 1;
            // 
            // elementHost
            // 
            this.elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost.Location = new System.Drawing.Point(0, 0);
            this.elementHost.Name = "elementHost";
            this.elementHost.Size = new System.Drawing.Size(611, 377);
            this.elementHost.TabIndex = 1;
            this.elementHost.Text = "elementHost1";
            this.elementHost.Child = null;
            // 
            // videoHost
            // 
            this.videoHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.videoHost.Location = new System.Drawing.Point(0, 0);
            this.videoHost.Name = "videoHost";
            this.videoHost.Size = new System.Drawing.Size(611, 377);
            this.videoHost.TabIndex = 0;
            this.videoHost.Text = "elementHost1";
            this.videoHost.Child = null;
            // 
            // btnClose
            // 
            this.btnClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.Font = new System.Drawing.Font("Verdana", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.Location = new System.Drawing.Point(266, 411);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 19);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(6, 6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRefresh.FlatAppearance.BorderSize = 0;
            this.btnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRefresh.Font = new System.Drawing.Font("Verdana", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRefresh.Image = ((System.Drawing.Image)(resources.GetObject("btnRefresh.Image")));
            this.btnRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRefresh.Location = new System.Drawing.Point(6, 411);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(136, 19);
            this.btnRefresh.TabIndex = 7;
            this.btnRefresh.Text = "Media not loaded?";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // lblUrl
            // 
            this.lblUrl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblUrl.FlatAppearance.BorderSize = 0;
            this.lblUrl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblUrl.Font = new System.Drawing.Font("Verdana", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUrl.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUrl.Location = new System.Drawing.Point(347, 411);
            this.lblUrl.Name = "lblUrl";
            this.lblUrl.Size = new System.Drawing.Size(270, 19);
            this.lblUrl.TabIndex = 8;
            this.lblUrl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUrl.UseVisualStyleBackColor = true;
            // 
            // VideoPlayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 441);
            this.Controls.Add(this.lblUrl);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.panVideoPlayer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VideoPlayer";
            this.ShowInTaskbar = false;
            this.Text = "ExtendedNotifyWindow";
            this.panVideoPlayer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Enums
        /// <summary>
        /// The two states of the animation timer's cycle.
        /// </summary>
        private enum AnimationStatus
        {
            NotStarted,
            Waiting
        }
        #endregion

        #region Privates

        private Panel panVideoPlayer;
        private Button btnClose;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Integration.ElementHost videoHost;
        private System.Windows.Forms.Integration.ElementHost elementHost;
        /// <summary>
        /// Replaced by a new player on every call to Show.
        /// </summary>
        private WPFIntegratedControls.WpfPlayer wpfPlayer1 = null;
        private System.Uri currentVideoUri = null;
        private Button btnRefresh;
        private Button lblUrl;
        private IContainer components = null;

        #endregion
    }
}
