/*
 * Builds a fixed-size dialog with two centred labels and a Close button, which Show(parent,
 * version) fills, themes and centres over the main window each time it runs. A user close request
 * and the Close button only hide the form, so one instance can be shown again and again.
 */
using System.Drawing;
using System.Windows.Forms;
using TwitterInAnApp.Properties;

namespace TwitterInAnApp
{
    /// <summary>
    /// Shows the version and the strap line, centred on the main window. It is kept for reuse,
    /// so closing only hides it.
    /// </summary>
    public class About : Form
    {
        private Label lblVersion;
        private Label lblStrapLine;
        private Button btnClose;

        public About()
        {
            InitializeComponent();

            FormClosing += (sender, e) =>
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    // Without the cancel, a user close would dispose the form, and the next Show
                    // would act on a disposed form.
                    e.Cancel = true;
                    Hide();
                }
            };
        }

        public void MoveWindow(Form parentWindow)
        {
            Location = new Point(
                parentWindow.Left + (parentWindow.Width - Width) / 2,
                parentWindow.Top + (parentWindow.Height - Height) / 2);
        }

        public void Show(Form parentWindow, string version)
        {
            lblVersion.Text = string.Format("Twitter In An App v{0}", version);
            lblStrapLine.Text = Resources.StrapLine;

            Theme.ApplyTheme(this);
            MoveWindow(parentWindow);

            // A dialog that is already open is only refilled, re-centred and brought to the front.
            if (!Visible)
            {
                Show(parentWindow);
            }

            Activate();
        }

        private void InitializeComponent()
        {
            lblVersion = new Label
            {
                Font = new Font("Verdana", 9F, FontStyle.Bold),
                Location = new Point(12, 15),
                Size = new Size(296, 20),
                TextAlign = ContentAlignment.MiddleCenter
            };
            lblStrapLine = new Label
            {
                Font = new Font("Verdana", 8.25F),
                Location = new Point(12, 42),
                Size = new Size(296, 36),
                TextAlign = ContentAlignment.MiddleCenter
            };
            btnClose = new Button
            {
                Location = new Point(122, 88),
                Size = new Size(75, 23),
                Text = "Close"
            };
            btnClose.Click += (sender, e) => Hide();

            ClientSize = new Size(320, 124);
            Controls.Add(lblVersion);
            Controls.Add(lblStrapLine);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "About";
            AcceptButton = btnClose;
            CancelButton = btnClose;
        }
    }
}
