/*
 * Builds and shows a notification listing, for each tweet column, the count of new notifications
 * of each kind, using AnimatingForm to slide it in with rounded corners. Show(Form) runs the steps
 * in order. RenderNotification rebuilds the logo, title and count labels in the flow panel from
 * NotificationParser.TweetColumns. ResizeLabels widens the window to the widest text and fixes
 * label widths. The height is then taken from the flow panel, and ResizeWindow slides the window
 * in. UpdateNotifications reruns these steps with the stored parent, and ResetNotification slides
 * the alert away.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace TwitterInAnApp
{
    /// <summary>
    /// Basic Alert window
    /// </summary>
    public partial class BasicAlert : AnimatingForm
    {
        [DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr CreateRoundRectRgn
        (
            int nLeftRect, // x-coordinate of upper-left corner
            int nTopRect, // y-coordinate of upper-left corner
            int nRightRect, // x-coordinate of lower-right corner
            int nBottomRect, // y-coordinate of lower-right corner
            int nWidthEllipse, // width of ellipse
            int nHeightEllipse // height of ellipse
        );

        /// <summary>
        /// Resetta la notifica nascondendola
        /// </summary>
        public void ResetNotification()
        {
            // Slides the alert out; AnimatingForm hides it when the transition ends.
            this.AnimateOut();
        }

        /// <summary>
        /// Wired to each label's Click when the label is made, so it must be set before Show or
        /// UpdateNotifications builds the labels.
        /// </summary>
        public EventHandler OnNotificationClicked { get; set; }

        private Label _titleLabel = null;
        private PictureBox _logoBox = null;
        /// <summary>
        /// Kept apart from AnimatingForm's private parent field. This one is set by Show and used
        /// by MoveWindow's default and UpdateNotifications, while the base uses the form given to
        /// the constructor.
        /// </summary>
        private Form _parentWindow = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public BasicAlert(Form parentWindow) : base(parentWindow, true)
        {
            // Passing true to the base turns on rounded corners, which ResizeWindow reapplies
            // after every resize.
            InitializeComponent();
        }

        /// <summary>
        /// Repeats the base override, so showing the alert does not take focus.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Metodo da chiamare per mostrare la finestra (aggiorna alcune proprietà comuni prima di chiamare il Show da base form)
        /// </summary>
        public void Show(Form parentWindow)
        {
            // Any exception during the build is swallowed, and the remaining steps are skipped.
            try
            {
                _parentWindow = parentWindow;

                FormBorderStyle = FormBorderStyle.None;
                // Shown while the labels are built and measured. Hide below then returns the
                // window to the hidden state that ResizeWindow needs before it calls AnimateIn.
                base.Show();
                // Must run before ResizeLabels, which relies on the title label and logo box
                // created here.
                RenderNotification();
                ResizeLabels();
                _titleLabel.Margin = new Padding(5, 0, 5, 0);

                // Adds ten pixels to the flow panel's height: a 36-pixel panel gives a 46-pixel
                // window.
                Height = flowControls.Height + 10;

                Hide();
                Theme.ApplyTheme(this);
                // Queues the height change and, since the window is hidden and idle, the slide in.
                ResizeWindow(Height);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Posiziona la Notifica impostando la posizione in basso a destra
        /// </summary>
        public void MoveWindow(object parentWindow = null)
        {
            // When called off the UI thread, the call is rerun synchronously on that thread
            // through Invoke. ParameterizedThreadStart only serves as a delegate with a matching
            // object parameter.
            if (InvokeRequired)
            {
                ParameterizedThreadStart moveWindow = new ParameterizedThreadStart(this.MoveWindow);
                Invoke(moveWindow, parentWindow);
            }
            else
            {
                Screen currentScreen = null;

                // The screen of the control passed in is used first; otherwise the parent stored
                // by Show is used.
                if (parentWindow != null)
                {
                    currentScreen = Screen.FromControl(parentWindow as Control);
                }
                else
                {
                    currentScreen = Screen.FromControl(_parentWindow);
                }

                int destinationX = currentScreen.WorkingArea.Right;
                int destinationY = currentScreen.WorkingArea.Bottom;

                // Top is set to the working area's bottom edge, which puts the window just below
                // the bottom of the screen.
                Top = destinationY;
                // The right edge sits 20 pixels inside the working area: a working area ending at
                // x 1920 and a 200-wide window give Left 1700.
                Left = destinationX - Width - 20;
            }
        }

        /// <summary>
        /// Resize Notifica in funzione della lunghezza del messaggio
        /// </summary>
        private void ResizeLabels()
        {
            Label label = flowControls.GetControlWithWidestText(typeof(Label), true) as Label;
            Control[] allLabels = flowControls.GetControlsRecursive(true, typeof(Label)).ToArray();

            // Example: text measuring 150 pixels gives 156, but a 184-pixel panel is wider, so 184
            // is used.
            int maxLabelWidth = TextRenderer.MeasureText(label.Text, label.Font).Width + 6;

            if (flowControls.Width > maxLabelWidth)
            {
                maxLabelWidth = flowControls.Width;
            }

            // The window only grows here; a narrower content width leaves it as it is.
            if (Width < maxLabelWidth)
            {
                Width = maxLabelWidth;

                // Calls BasicAlert's own MoveWindow, because AnimatingForm's is private. It keeps
                // the 20-pixel right margin for the new width.
                MoveWindow();
            }

            // Every label except the title stops auto-sizing and takes the common width, so
            // centred text lines up across rows.
            foreach (Label item in allLabels)
            {
                if (item != _titleLabel)
                {
                    item.AutoSize = false;
                    item.Width = maxLabelWidth;
                }
            }

            Control lastControl = allLabels.LastOrDefault();

            if (lastControl != null)
            {
                // The last label gets a 10-pixel bottom margin, leaving space below it.
                lastControl.Margin = new Padding(0, 0, 0, 10);
            }

            _titleLabel.AutoSize = false;
            // The title fills the space to the right of the logo, less 10 pixels. A 184-wide
            // window with the logo at Left 5 and 24 wide gives 145.
            _titleLabel.Width = Width - _logoBox.Left - _logoBox.Width - 10;
        }

        /// <summary>
        /// Pulisce i controlli della flow
        /// </summary>
        private void ClearControls()
        {
            flowControls.ClearControls();
        }

        private void RenderNotification()
        {
            ClearControls();
            flowControls.Padding = new Padding(0);
            flowControls.Margin = new Padding(0);
            flowControls.Controls.Clear();
            // Setting the height to 1 drops the previous height, so the auto-sized panel takes its
            // height from the controls added below.
            flowControls.Height = 1;

            // Loads the logo from an Images folder beside the entry assembly. Image.FromFile
            // throws if the file is missing, and Show swallows that exception.
            FileInfo info = new FileInfo(Assembly.GetEntryAssembly().Location);
            _logoBox = new PictureBox { Image = Image.FromFile(Path.Combine(info.DirectoryName, "Images", "TwitterLogoNewActivity.ico")),
                Size = new Size(24, 24),
                SizeMode = PictureBoxSizeMode.StretchImage,
                Margin = new Padding(5, 5, 0, 0)
            };

            flowControls.Controls.Add(_logoBox);

            _titleLabel = GetLabel("New Activity", true, ContentAlignment.MiddleCenter);
            _titleLabel.Margin = new Padding(0,0,0, 0);
            _titleLabel.AutoSize = true;

            flowControls.Controls.Add(_titleLabel);
            // A flow break after the title puts the next label on its own row. Every later label
            // gets one too, so each sits on a separate line.
            flowControls.SetFlowBreak(_titleLabel, true);

            foreach (var column in NotificationParser.TweetColumns)
            {
                // Columns with a null or empty notification list add no labels.
                if (column.Notifications != null && column.Notifications.Count > 0)
                {
                    Label columnLabel = GetLabel(string.Format("{0} ({1})", column.ColumnName, column.AccountName), true, ContentAlignment.MiddleCenter);
                    columnLabel.Margin = new Padding(0, 10, 0, 5);
                    flowControls.Controls.Add(columnLabel);
                    flowControls.SetFlowBreak(columnLabel, true);

                    // Each count filters the column's notifications by Source. Quote tweets are
                    // counted together with mentions.
                    int tweetCount = column.Notifications.Count(notification => notification.Source == NotificationParser.Notification.Method.Activity);
                    int mentionCount = column.Notifications.Count(notification => notification.Source == NotificationParser.Notification.Method.Mention) + column.Notifications.Count(notification => notification.Source == NotificationParser.Notification.Method.QuoteTweet);
                    int favouriteCount = column.Notifications.Count(notification => notification.Source == NotificationParser.Notification.Method.Favourite);
                    int followerCount = column.Notifications.Count(notification => notification.Source == NotificationParser.Notification.Method.Follower);
                    int retweetCount = column.Notifications.Count(notification => notification.Source == NotificationParser.Notification.Method.Retweet);
                    int messageCount = column.Notifications.Count(notification => notification.Source == NotificationParser.Notification.Method.Message);
                    int facebookCount = column.Notifications.Count(notification => notification.Source == NotificationParser.Notification.Method.Facebook);

                    Label notificationLabel = null;

                    // Kinds are added in a fixed order: tweets, messages, mentions, followers,
                    // favorites, retweets, facebook. A kind is added only when its count is above
                    // zero. The suffix is dropped only for 1, so 1 gives "1 tweet" and 3 gives "3
                    // tweets".
                    if (tweetCount > 0)
                    {
                        notificationLabel = GetLabel(string.Format("{0} tweet{1}", tweetCount, (tweetCount != 1 ? "s" : "")), false, ContentAlignment.MiddleCenter);
                        flowControls.Controls.Add(notificationLabel);
                        flowControls.SetFlowBreak(notificationLabel, true);
                    }

                    if (messageCount > 0)
                    {
                        notificationLabel = GetLabel(string.Format("{0} message{1}", messageCount, (messageCount != 1 ? "s" : "")), false, ContentAlignment.MiddleCenter);
                        flowControls.Controls.Add(notificationLabel);
                        flowControls.SetFlowBreak(notificationLabel, true);
                    }

                    if (mentionCount > 0)
                    {
                        notificationLabel = GetLabel(string.Format("{0} mention{1}", mentionCount, (mentionCount != 1 ? "s" : "")), false, ContentAlignment.MiddleCenter);
                        flowControls.Controls.Add(notificationLabel);
                        flowControls.SetFlowBreak(notificationLabel, true);
                    }
                    if (followerCount > 0)
                    {
                        notificationLabel = GetLabel(string.Format("{0} follower{1}", followerCount, (followerCount != 1 ? "s" : "")), false, ContentAlignment.MiddleCenter);
                        flowControls.Controls.Add(notificationLabel);
                        flowControls.SetFlowBreak(notificationLabel, true);
                    }
                    if (favouriteCount > 0)
                    {
                        notificationLabel = GetLabel(string.Format("{0} favorite{1}", favouriteCount, (favouriteCount != 1 ? "s" : "")), false, ContentAlignment.MiddleCenter);
                        flowControls.Controls.Add(notificationLabel);
                        flowControls.SetFlowBreak(notificationLabel, true);
                    }
                    if (retweetCount > 0)
                    {
                        notificationLabel = GetLabel(string.Format("{0} retweet{1}", retweetCount, (retweetCount != 1 ? "s" : "")), false, ContentAlignment.MiddleCenter);
                        flowControls.Controls.Add(notificationLabel);
                        flowControls.SetFlowBreak(notificationLabel, true);
                    }
                    if (facebookCount > 0)
                    {
                        notificationLabel = GetLabel(string.Format("{0} facebook notification{1}", facebookCount, (facebookCount != 1 ? "s" : "")), false, ContentAlignment.MiddleCenter);
                        flowControls.Controls.Add(notificationLabel);
                        flowControls.SetFlowBreak(notificationLabel, true);
                    }
                }
            }
        }

        private Label GetLabel(string text, bool fontBold, ContentAlignment textAlign)
        {
            // Uses this form's font family and size, bold or regular.
            Font font = new Font(Font.FontFamily, Font.Size, fontBold ? FontStyle.Bold : FontStyle.Regular);
            Size messageSize = TextRenderer.MeasureText(text, font);

            Label messageLabel = new Label();
            messageLabel.AutoSize = false;
            messageLabel.Anchor = (AnchorStyles.None);
            // The height comes from the measured text; the width is left for ResizeLabels to set.
            messageLabel.Height = messageSize.Height;
            messageLabel.Text = text;
            messageLabel.Font = font;
            // A label does not own its font, so the font goes with the label.
            messageLabel.Disposed += (sender, e) => font.Dispose();
            messageLabel.Padding = new Padding(0, 0, 0, 0);
            messageLabel.Margin = new Padding(0, 3, 0, 0);
            messageLabel.TextAlign = textAlign;
            // Attaches whatever delegate is held right now. A later change to
            // OnNotificationClicked does not reach existing labels, and a null value attaches
            // nothing.
            messageLabel.Click += OnNotificationClicked;

            return messageLabel;
        }

        internal void UpdateNotifications()
        {
            // Rebuilds and shows the alert again from the current columns, using the parent stored
            // by the last Show.
            this.Show(_parentWindow);
        }
    }
}
