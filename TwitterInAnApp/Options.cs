/*
 * Lets the user edit the application configuration and the per-column notification and colour
 * settings. The constructor defines the column table's layout; the Shown handler copies
 * Configuration values and the TweetColumns list into the controls; Save writes the controls back
 * to Configuration and saves each column. Table edits change the TweetColumn objects in place as
 * they happen and raise BrowserRefreshRequired, while the other settings only reach Configuration
 * when Save is clicked. CheckedChanged handlers keep dependent controls enabled, disabled or
 * cleared, and they also fire while Shown is loading values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Controls;
using ConfigurationReader;
using ColorSelector;
using System.IO;

namespace TwitterInAnApp
{
    public partial class Options : Form
    {
        /// <summary>
        /// Row N of the table stands for TweetColumns[N], and the handlers index this list by row.
        /// It must be assigned before the form is shown, because the Shown handler iterates it.
        /// </summary>
        public List<TweetColumn> TweetColumns { get; set; } // Our Columns
        /// <summary>
        /// Set to true by any checkbox, colour or default-colour change to a column. This form
        /// never sets it back to false.
        /// </summary>
        public bool BrowserRefreshRequired { get; set; }

        /// <summary>
        /// Shown is only subscribed here. Loading values there, rather than in the constructor,
        /// gives the caller time to assign TweetColumns first.
        /// </summary>
        public Options()
        {
            InitializeComponent();
            Shown += Options_Shown;
            lblVersion.Text = String.Format("v{0}", Utilities.BuildVersion());

            // Column order sets the indexes the handlers depend on: 0 is the name label, 1 to 4
            // are the notification checkboxes, and 5 and 6 are the text and background colour
            // pickers. The two colour columns give no DefaultWidth.
            chkTableColumnConfiguration.Columns = new List<CheckableTableControl.CheckTableColumn>
            {
                new CheckableTableControl.CheckTableColumn
                {
                    HeaderText = "Column Header",
                    ColumnType = CheckableTableControl.CheckTableColumn.CheckTableColumnType.Label,
                    DefaultWidth = 150
                },
                new CheckableTableControl.CheckTableColumn
                {
                    HeaderText = "Enable Notifications",
                    ColumnType = CheckableTableControl.CheckTableColumn.CheckTableColumnType.Checkbox,
                    DefaultWidth = 150
                },
                new CheckableTableControl.CheckTableColumn
                {
                    HeaderText = "Play Sound",
                    ColumnType = CheckableTableControl.CheckTableColumn.CheckTableColumnType.Checkbox,
                    DefaultWidth = 120
                },
                new CheckableTableControl.CheckTableColumn
                {
                    HeaderText = "Flash Window",
                    ColumnType = CheckableTableControl.CheckTableColumn.CheckTableColumnType.Checkbox,
                    DefaultWidth = 120
                },
                new CheckableTableControl.CheckTableColumn
                {
                    HeaderText = "Always Notify",
                    ColumnType = CheckableTableControl.CheckTableColumn.CheckTableColumnType.Checkbox,
                    DefaultWidth = 140
                },
                new CheckableTableControl.CheckTableColumn
                {
                    HeaderText = "Text Color",
                    ColumnType = CheckableTableControl.CheckTableColumn.CheckTableColumnType.ColorPicker
                },
                new CheckableTableControl.CheckTableColumn
                {
                    HeaderText = "Column Color",
                    ColumnType = CheckableTableControl.CheckTableColumn.CheckTableColumnType.ColorPicker
                }
            };
            chkTableColumnConfiguration.OnCheckChanged += new CheckableTableControl.ColumnCheckEvent(NotificationConfigurationChanged);
        }

        /// <summary>
        /// Copies a single checkbox change straight onto the matching TweetColumn. Column 0 and the
        /// colour columns 5 and 6 fall through the switch untouched. Any state other than Checked,
        /// including Indeterminate, counts as false.
        /// </summary>
        private void NotificationConfigurationChanged(object sender, CheckState checkState, int row, int column)
        {
            TweetColumn tweetColumn = TweetColumns[row];
            switch (column)
            {
                case 1:
                    tweetColumn.EnableNotifications = (checkState == CheckState.Checked);
                    BrowserRefreshRequired = true;
                    break;
                case 2:
                    tweetColumn.PlaySound = (checkState == CheckState.Checked);
                    BrowserRefreshRequired = true;
                    break;
                case 3:
                    tweetColumn.FlashWindow = (checkState == CheckState.Checked);
                    BrowserRefreshRequired = true;
                    break;
                case 4:
                    tweetColumn.AlwaysNotify = (checkState == CheckState.Checked);
                    BrowserRefreshRequired = true;
                    break;
            }
        }

        /// <summary>
        /// Escape closes the form without running the Save logic. Returning true marks the key as
        /// handled, so base processing does not see it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Setting Checked here raises the same CheckedChanged handlers a user click would. The
        /// enabled state of dependent controls is therefore derived from the loaded values, not
        /// stored separately.
        /// </summary>
        private void Options_Shown(object sender, EventArgs e)
        {
            chkEnableCache.Checked = Configuration.EnableBrowserCache;
            chkDarkTheme.Checked = Configuration.EnableDarkTheme;
            chkCloseToTray.Checked = Configuration.EnableCloseToTray;
            chkExtendedNotifications.Checked = Configuration.ExtendedNotifications;
            chkStartMinimized.Checked = Configuration.StartMinimized;
            // The enum value is used directly as an index into the fixed items TweetDeck, Twitter
            // and Mobile. A value outside 0 to 2 throws ArgumentOutOfRangeException.
            cboDestination.SelectedIndex = (int)Configuration.TargetSite;
            chkAutoSizeOnStartup.Checked = Configuration.AutoSizeToContent;
            chkAutoHideToolbar.Checked = Configuration.AutoHideToolbar;
            chkEnableObserverMode.Checked = Configuration.EnableObserverMode;
            chkStartMaximized.Checked = Configuration.StartMaximized;
            chkAutoPurgeOnStartup.Checked = Configuration.AutoPurgeOnStartup;
            chkEnableDevTools.Checked = Configuration.EnableDevTools;
            chkEnableFacebook.Checked = Configuration.EnableFacebook;
            chkConversationButtonFix.Checked = Configuration.EnableConversationButtonFix;
            chkRemoveConversationLink.Checked = Configuration.RemoveConversationLink;
            chkHideConversationButtons.Checked = Configuration.HideConversationButtons;
            chkIncludeHashtagsInReply.Checked = Configuration.IncludeHashTagsInReplies;
            chkEnableVideo.Checked = Configuration.EnableVideoSupport;
            chkPreparseURLs.Checked = Configuration.PreParseVideoURLs;
            chkShowMenuConfirmations.Checked = Configuration.ShowMenuConfirmations;
            chkAutohideNotifications.Checked = Configuration.AutoHideNotifications;
            chkSendOnEnter.Checked = Configuration.SendOnEnter;
            // The same index mapping applies here. It must fall within the four location items, 0
            // to 3.
            cboNotificationLocation.SelectedIndex = (int)Configuration.NotificationLocation;
            chkRemoveReplyContext.Checked = Configuration.RemoveReplyContext;
            chkLoopVideos.Checked = Configuration.LoopVideos;
            chkFullComposer.Checked = Configuration.ReplyUsingFullComposer;
            chkOpenTwitterLinksExternally.Checked = Configuration.OpenTwitterLinksInExternalBrowser;
            chkAlwaysViewExternally.Checked = Configuration.OpenVideoLinksExternally;
            chkCustomSound.Checked = Configuration.EnableCustomNotificationSound;
            // Tag keeps the full path and Text shows only the file name, so a path such as
            // C:\sounds\ping.wav is displayed as ping.wav. Save reads Tag, not Text.
            txtCustomSound.Tag = Configuration.CustomNotificationSound;
            if (!String.IsNullOrEmpty(Configuration.CustomNotificationSound))
            {
                txtCustomSound.Text = new FileInfo(Configuration.CustomNotificationSound).Name;
            }

            // The carousel setting is only loaded while extended notifications are on. With
            // extended off and the carousel saved as on, the box stays unchecked, and the next
            // Save writes false.
            if (chkExtendedNotifications.Checked)
            {
                chkEnableContentCarousel.Checked = Configuration.EnableContentCarousel;
            }

            // NumericUpDown throws if the value lies outside its range. That range is 0 to 200
            // here, and 3 to 300 for the auto-hide seconds below.
            numAutoPurge.Value = Configuration.AutoPurgeTweets;
            numAutoHideSeconds.Value = Configuration.AutoHideNotificationSeconds;

            // rowIndex follows each column's position in TweetColumns, which is the row number the
            // change handlers later use to look the column up.
            int rowIndex = 0;
            chkTableColumnConfiguration.Rows = new List<CheckableTableControl.CheckTableRow>();
            foreach (TweetColumn column in TweetColumns)
            {
                // Each row carries seven values whose ColumnIndex values, 0 to 6, match the column
                // layout set in the constructor.
                chkTableColumnConfiguration.Rows.Add(new CheckableTableControl.CheckTableRow
                {
                    RowIndex = rowIndex,
                    Values = new List<CheckableTableControl.CheckColumnValue>
                    {
                        new CheckableTableControl.CheckColumnValue
                        {
                            ColumnIndex = 0,
                            Value = column.ColumnName
                        },
                        new CheckableTableControl.CheckColumnValue
                        {
                            ColumnIndex = 1,
                            Value = column.EnableNotifications
                        },
                        new CheckableTableControl.CheckColumnValue
                        {
                            ColumnIndex = 2,
                            Value = column.PlaySound
                        },
                        new CheckableTableControl.CheckColumnValue
                        {
                            ColumnIndex = 3,
                            Value = column.FlashWindow
                        },
                        new CheckableTableControl.CheckColumnValue
                        {
                            ColumnIndex = 4,
                            Value = column.AlwaysNotify
                        },
                        new CheckableTableControl.CheckColumnValue
                        {
                            ColumnIndex = 5,
                            Value = column.TextColor
                        },
                        new CheckableTableControl.CheckColumnValue
                        {
                            ColumnIndex = 6,
                            Value = column.BackgroundColor
                        }
                    }
                });

                rowIndex++;
            }

            // The colour handler is attached only after DataBind has run.
            chkTableColumnConfiguration.DataBind();
            chkTableColumnConfiguration.OnColorSelectionChanged += OnColorSelectionChanged;
            // With no rows there is nothing to reset, so the default-colours button stays
            // disabled.
            btnDefault.Enabled = chkTableColumnConfiguration.Rows.Count > 0;
            
            // The theme is applied last, once all values and table rows are in place.
            Theme.ApplyTheme(this);
        }
        
        /// <summary>
        /// Column 6 sets the background colour. Every other column, which in practice is column 5,
        /// sets the text colour.
        /// </summary>
        private void OnColorSelectionChanged(object sender, Color selectedColor, int row, int column)
        {
            TweetColumn tweetColumn = TweetColumns[row];
            if (column == 6)
            {
                tweetColumn.BackgroundColor = selectedColor;
            }
            else
            {
                tweetColumn.TextColor = selectedColor;
            }
            BrowserRefreshRequired = true;
        }

        /// <summary>
        /// Copies every control back into Configuration. It then persists the general settings
        /// first and each column after them.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            Configuration.EnableCloseToTray = chkCloseToTray.Checked;
            Configuration.EnableBrowserCache = chkEnableCache.Checked;
            Configuration.EnableDarkTheme = chkDarkTheme.Checked;
            Configuration.StartMinimized = chkStartMinimized.Checked;
            Configuration.AutoSizeToContent = chkAutoSizeOnStartup.Checked;
            Configuration.AutoHideToolbar = chkAutoHideToolbar.Checked;
            Configuration.EnableObserverMode = chkEnableObserverMode.Checked;
            Configuration.StartMaximized = chkStartMaximized.Checked;
            Configuration.AutoPurgeTweets = (int) numAutoPurge.Value;
            Configuration.AutoPurgeOnStartup = chkAutoPurgeOnStartup.Checked;
            Configuration.ExtendedNotifications = chkExtendedNotifications.Checked;
            Configuration.EnableDevTools = chkEnableDevTools.Checked;
            Configuration.EnableFacebook = chkEnableFacebook.Checked;
            Configuration.EnableConversationButtonFix = chkConversationButtonFix.Checked;
            Configuration.RemoveConversationLink = chkRemoveConversationLink.Checked;
            Configuration.RemoveReplyContext = chkRemoveReplyContext.Checked;
            Configuration.HideConversationButtons = chkHideConversationButtons.Checked;
            Configuration.IncludeHashTagsInReplies = chkIncludeHashtagsInReply.Checked;
            Configuration.EnableVideoSupport = chkEnableVideo.Checked;
            Configuration.PreParseVideoURLs = chkPreparseURLs.Checked;
            Configuration.ShowMenuConfirmations = chkShowMenuConfirmations.Checked;
            Configuration.AutoHideNotifications = chkAutohideNotifications.Checked;
            Configuration.EnableContentCarousel = chkEnableContentCarousel.Checked;
            Configuration.SendOnEnter = chkSendOnEnter.Checked;
            Configuration.LoopVideos = chkLoopVideos.Checked;
            Configuration.ReplyUsingFullComposer = chkFullComposer.Checked;
            Configuration.OpenTwitterLinksInExternalBrowser = chkOpenTwitterLinksExternally.Checked;
            Configuration.OpenVideoLinksExternally = chkAlwaysViewExternally.Checked;
            Configuration.EnableCustomNotificationSound = chkCustomSound.Checked;
            // With no sound ever chosen, Tag is null and the stored path becomes an empty string.
            Configuration.CustomNotificationSound = txtCustomSound.Tag != null ? txtCustomSound.Tag.ToString() : String.Empty;
            // Casts the list index straight to the enum, so it relies on the item order lining up
            // with the enum's values.
            Configuration.NotificationLocation = (AnimatingForm.AnimationPosition) cboNotificationLocation.SelectedIndex;
            // Clamps the value to the range 3 to 300. For example, 500 becomes 300 and 1 becomes
            // 3.
            Configuration.AutoHideNotificationSeconds = Math.Min((int) numAutoHideSeconds.Value, 300);
            if (Configuration.AutoHideNotificationSeconds < 3)
            {
                Configuration.AutoHideNotificationSeconds = 3;
            }

            Configuration.TargetSite = (Configuration.DestinationSite)cboDestination.SelectedIndex;
            Configuration.SaveConfiguration();

            foreach (TweetColumn column in TweetColumns)
            {
                Configuration.SaveColumnConfiguration(column);
            }

            // The form is hidden rather than disposed, so its DialogResult and
            // BrowserRefreshRequired stay readable afterwards.
            DialogResult = DialogResult.OK;
            this.Hide();
        }

        /// <summary>
        /// Enforces these rules: observer mode forces Start Maximized on and turns off minimized
        /// and auto-size, while minimized and maximized exclude each other. Every Checked change
        /// below raises a CheckedChanged event that calls this method again. The nesting ends
        /// because setting a box to the value it already has raises no event.
        /// </summary>
        private void CheckMinimizedMaximizeState()
        {
            // The enabled flags are computed from the state before the changes below. Any nested
            // call caused by a change recomputes them from the new state.
            chkStartMaximized.Enabled = !chkEnableObserverMode.Checked && !chkStartMinimized.Checked;
            chkStartMinimized.Enabled = !chkEnableObserverMode.Checked && !chkStartMaximized.Checked;
            chkEnableObserverMode.Enabled = !chkStartMinimized.Checked;
            chkAutoSizeOnStartup.Enabled = !chkEnableObserverMode.Checked && !chkStartMaximized.Checked;

            // Example: ticking observer mode clears minimized and ticks maximized. That nested
            // call clears auto-size, and the outer call then clears it again with no further
            // effect. Maximized is left both checked and disabled.
            if (chkEnableObserverMode.Checked)
            {
                chkStartMinimized.Checked = false;
                chkStartMaximized.Checked = true;
                chkAutoSizeOnStartup.Checked = false;

            }

            if (chkStartMinimized.Checked)
            {
                chkStartMaximized.Checked = false;
                chkEnableObserverMode.Checked = false;
            }

            if (chkStartMaximized.Checked)
            {
                chkStartMinimized.Checked = false;
                chkAutoSizeOnStartup.Checked = false;
            }
        }

        private void chkStartMinimized_CheckedChanged(object sender, EventArgs e)
        {
            CheckMinimizedMaximizeState();
        }

        private void chkStartMaximized_CheckedChanged(object sender, EventArgs e)
        {
            CheckMinimizedMaximizeState();
        }

        private void chkEnableObserverMode_CheckedChanged(object sender, EventArgs e)
        {
            CheckMinimizedMaximizeState();
        }

        /// <summary>
        /// Only Pre-parse is unticked when video support is turned off. Loop and View Externally
        /// are disabled but keep their ticks.
        /// </summary>
        private void chkEnableVideo_CheckedChanged(object sender, EventArgs e)
        {
            chkPreparseURLs.Enabled = chkEnableVideo.Checked;
            chkLoopVideos.Enabled = chkEnableVideo.Checked && !chkAlwaysViewExternally.Checked;
            chkAlwaysViewExternally.Enabled = chkEnableVideo.Checked;
            if (!chkPreparseURLs.Enabled)
            {
                chkPreparseURLs.Checked = false;
            }
        }

        private void chkAutohideNotifications_CheckedChanged(object sender, EventArgs e)
        {
            numAutoHideSeconds.Enabled = chkAutohideNotifications.Checked;
        }

        /// <summary>
        /// Turning the carousel on disables and clears auto-hide, and that change in turn disables
        /// the seconds box. Turning the carousel off re-enables auto-hide but does not tick it
        /// again.
        /// </summary>
        private void chkEnableContentCarousel_CheckedChanged(object sender, EventArgs e)
        {
            chkAutohideNotifications.Enabled = !chkEnableContentCarousel.Checked;
            if (!chkAutohideNotifications.Enabled)
            {
                chkAutohideNotifications.Checked = false;
            }
        }

        private void chkExtendedNotifications_CheckedChanged(object sender, EventArgs e)
        {
            // The carousel can only be used while notification content is shown. This matches the
            // Shown handler, which loads it only in that case.
            chkEnableContentCarousel.Enabled = chkExtendedNotifications.Checked;
            // Turning off extended notifications also clears the carousel. That in turn fires
            // chkEnableContentCarousel_CheckedChanged and re-enables auto-hide.
            if (!chkEnableContentCarousel.Enabled)
            {
                chkEnableContentCarousel.Checked = false;
            }
        }

        /// <summary>
        /// Resets both the ColorPicker controls on screen and the TweetColumn objects, because each
        /// keeps its own copy of the colours.
        /// </summary>
        private void btnDefault_Click(object sender, EventArgs e)
        {
            //reset each colour picker to its default colour
            foreach (Control control in Theme.GetControlsRecursive(this, true, typeof(ColorPicker)))
            {
                ColorPicker cp = control as ColorPicker;
                if (cp != null)
                {
                    // Only the last character of the Tag is checked. Any value other than 5, not
                    // just 6, is reset to the background colour.
                    string colorType = cp.Tag.ToString().Substring(cp.Tag.ToString().Length - 1);  // 5 == Text Color, 6 == Background Color
                    if (colorType == "5")
                    {
                        cp.Value = Theme.DefaultForegroundColour;
                    }
                    else
                    {
                        cp.Value = Theme.DefaultBackgroundColour;
                    }
                }
            }

            //go through each tweetcolumns and recreate the original color
            foreach (TweetColumn tc in TweetColumns)
            {
                tc.BackgroundColor = Theme.DefaultBackgroundColour;
                tc.TextColor = Theme.DefaultForegroundColour;
            }
            BrowserRefreshRequired = true;
        }

        /// <summary>
        /// This only considers the external-viewing box. The video handler adds the requirement
        /// that video support is on.
        /// </summary>
        private void chkAlwaysViewExternally_CheckedChanged(object sender, EventArgs e)
        {
            chkLoopVideos.Enabled = !chkAlwaysViewExternally.Checked;
        }

        /// <summary>
        /// The text box is read-only, so while this button is hidden the sound path cannot be
        /// changed.
        /// </summary>
        private void chkCustomSound_CheckedChanged(object sender, EventArgs e)
        {
            btnBrowseSound.Visible = chkCustomSound.Checked;
        }

        private void btnBrowseSound_Click(object sender, EventArgs e)
        {
            // The text before the bar is the label shown in the dialog. The part after it lists
            // the accepted extensions, separated by semicolons.
            string audioExtFilter = "Audio Files (MP3, WAV, OGG)|*.wav;*.mp3;*.ogg";

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = audioExtFilter;
            openFileDialog.Title = "Select a custom sound file to use for notifications";
            openFileDialog.Multiselect = false;

            // Cancelling the dialog leaves the earlier choice in both Tag and Text.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                txtCustomSound.Tag = openFileDialog.FileName;
                txtCustomSound.Text = new FileInfo(openFileDialog.FileName).Name;
            }

            // The dialog is disposed after both outcomes.
            openFileDialog.Dispose();
        }
    }
}
