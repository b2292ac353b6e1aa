namespace TwitterInAnApp
{
    partial class Options
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Options));
            this.chkEnableCache = new System.Windows.Forms.CheckBox();
            this.lblRestartRequired = new System.Windows.Forms.Label();
            this.chkDarkTheme = new System.Windows.Forms.CheckBox();
            this.chkCloseToTray = new System.Windows.Forms.CheckBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.chkStartMinimized = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cboDestination = new System.Windows.Forms.ComboBox();
            this.chkAutoSizeOnStartup = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.chkAutoHideToolbar = new System.Windows.Forms.CheckBox();
            this.chkEnableObserverMode = new System.Windows.Forms.CheckBox();
            this.chkStartMaximized = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.chkAutoPurgeOnStartup = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.numAutoPurge = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.chkExtendedNotifications = new System.Windows.Forms.CheckBox();
            this.chkEnableDevTools = new System.Windows.Forms.CheckBox();
            this.chkEnableFacebook = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.chkConversationButtonFix = new System.Windows.Forms.CheckBox();
            this.chkRemoveConversationLink = new System.Windows.Forms.CheckBox();
            this.chkHideConversationButtons = new System.Windows.Forms.CheckBox();
            this.chkIncludeHashtagsInReply = new System.Windows.Forms.CheckBox();
            this.chkEnableVideo = new System.Windows.Forms.CheckBox();
            this.chkPreparseURLs = new System.Windows.Forms.CheckBox();
            this.lblVersion = new System.Windows.Forms.Label();
            this.chkShowMenuConfirmations = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.numAutoHideSeconds = new System.Windows.Forms.NumericUpDown();
            this.chkAutohideNotifications = new System.Windows.Forms.CheckBox();
            this.chkEnableContentCarousel = new System.Windows.Forms.CheckBox();
            this.chkSendOnEnter = new System.Windows.Forms.CheckBox();
            this.cboNotificationLocation = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.chkRemoveReplyContext = new System.Windows.Forms.CheckBox();
            this.chkLoopVideos = new System.Windows.Forms.CheckBox();
            this.btnDefault = new System.Windows.Forms.Button();
            this.chkFullComposer = new System.Windows.Forms.CheckBox();
            this.chkOpenTwitterLinksExternally = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.chkAlwaysViewExternally = new System.Windows.Forms.CheckBox();
            this.label12 = new System.Windows.Forms.Label();
            this.chkCustomSound = new System.Windows.Forms.CheckBox();
            this.txtCustomSound = new System.Windows.Forms.TextBox();
            this.btnBrowseSound = new System.Windows.Forms.Button();
            this.chkTableColumnConfiguration = new Controls.CheckableTableControl();
            ((System.ComponentModel.ISupportInitialize)(this.numAutoPurge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAutoHideSeconds)).BeginInit();
            this.SuspendLayout();
            // 
            // chkEnableCache
            // 
            this.chkEnableCache.AutoSize = true;
            this.chkEnableCache.Location = new System.Drawing.Point(17, 121);
            this.chkEnableCache.Name = "chkEnableCache";
            this.chkEnableCache.Size = new System.Drawing.Size(297, 17);
            this.chkEnableCache.TabIndex = 0;
            this.chkEnableCache.Text = "Enable Browser Cache (Remember Me Login) *";
            this.chkEnableCache.UseVisualStyleBackColor = true;
            // 
            // lblRestartRequired
            // 
            this.lblRestartRequired.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRestartRequired.Font = new System.Drawing.Font("Verdana", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRestartRequired.Location = new System.Drawing.Point(204, 515);
            this.lblRestartRequired.Name = "lblRestartRequired";
            this.lblRestartRequired.Size = new System.Drawing.Size(224, 13);
            this.lblRestartRequired.TabIndex = 1;
            this.lblRestartRequired.Text = "* Restart Required for option to take effect";
            // 
            // chkDarkTheme
            // 
            this.chkDarkTheme.AutoSize = true;
            this.chkDarkTheme.Location = new System.Drawing.Point(17, 142);
            this.chkDarkTheme.Name = "chkDarkTheme";
            this.chkDarkTheme.Size = new System.Drawing.Size(139, 17);
            this.chkDarkTheme.TabIndex = 2;
            this.chkDarkTheme.Text = "Enable Dark Theme";
            this.chkDarkTheme.UseVisualStyleBackColor = true;
            // 
            // chkCloseToTray
            // 
            this.chkCloseToTray.AutoSize = true;
            this.chkCloseToTray.Location = new System.Drawing.Point(17, 75);
            this.chkCloseToTray.Name = "chkCloseToTray";
            this.chkCloseToTray.Size = new System.Drawing.Size(104, 17);
            this.chkCloseToTray.TabIndex = 3;
            this.chkCloseToTray.Text = "Close To Tray";
            this.chkCloseToTray.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(840, 515);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(89, 27);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "&Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // chkStartMinimized
            // 
            this.chkStartMinimized.AutoSize = true;
            this.chkStartMinimized.Location = new System.Drawing.Point(397, 42);
            this.chkStartMinimized.Name = "chkStartMinimized";
            this.chkStartMinimized.Size = new System.Drawing.Size(114, 17);
            this.chkStartMinimized.TabIndex = 7;
            this.chkStartMinimized.Text = "Start Minimized";
            this.chkStartMinimized.UseVisualStyleBackColor = true;
            this.chkStartMinimized.CheckedChanged += new System.EventHandler(this.chkStartMinimized_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Twitter Version:";
            // 
            // cboDestination
            // 
            this.cboDestination.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDestination.FormattingEnabled = true;
            this.cboDestination.Items.AddRange(new object[] {
            "TweetDeck",
            "Twitter",
            "Mobile"});
            this.cboDestination.Location = new System.Drawing.Point(114, 40);
            this.cboDestination.Name = "cboDestination";
            this.cboDestination.Size = new System.Drawing.Size(192, 21);
            this.cboDestination.TabIndex = 9;
            // 
            // chkAutoSizeOnStartup
            // 
            this.chkAutoSizeOnStartup.AutoSize = true;
            this.chkAutoSizeOnStartup.Location = new System.Drawing.Point(396, 65);
            this.chkAutoSizeOnStartup.Name = "chkAutoSizeOnStartup";
            this.chkAutoSizeOnStartup.Size = new System.Drawing.Size(143, 17);
            this.chkAutoSizeOnStartup.TabIndex = 10;
            this.chkAutoSizeOnStartup.Text = "Auto-size on Startup";
            this.chkAutoSizeOnStartup.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Verdana", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(14, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(111, 13);
            this.label2.TabIndex = 12;
            this.label2.Text = "General Options";
            // 
            // chkAutoHideToolbar
            // 
            this.chkAutoHideToolbar.AutoSize = true;
            this.chkAutoHideToolbar.Location = new System.Drawing.Point(17, 165);
            this.chkAutoHideToolbar.Name = "chkAutoHideToolbar";
            this.chkAutoHideToolbar.Size = new System.Drawing.Size(127, 17);
            this.chkAutoHideToolbar.TabIndex = 14;
            this.chkAutoHideToolbar.Text = "Auto-hide Toolbar";
            this.chkAutoHideToolbar.UseVisualStyleBackColor = true;
            // 
            // chkEnableObserverMode
            // 
            this.chkEnableObserverMode.AutoSize = true;
            this.chkEnableObserverMode.Location = new System.Drawing.Point(576, 67);
            this.chkEnableObserverMode.Name = "chkEnableObserverMode";
            this.chkEnableObserverMode.Size = new System.Drawing.Size(155, 17);
            this.chkEnableObserverMode.TabIndex = 15;
            this.chkEnableObserverMode.Text = "Enable Observer Mode";
            this.chkEnableObserverMode.UseVisualStyleBackColor = true;
            this.chkEnableObserverMode.CheckedChanged += new System.EventHandler(this.chkEnableObserverMode_CheckedChanged);
            // 
            // chkStartMaximized
            // 
            this.chkStartMaximized.AutoSize = true;
            this.chkStartMaximized.Location = new System.Drawing.Point(576, 42);
            this.chkStartMaximized.Name = "chkStartMaximized";
            this.chkStartMaximized.Size = new System.Drawing.Size(118, 17);
            this.chkStartMaximized.TabIndex = 17;
            this.chkStartMaximized.Text = "Start Maximized";
            this.chkStartMaximized.UseVisualStyleBackColor = true;
            this.chkStartMaximized.CheckedChanged += new System.EventHandler(this.chkStartMaximized_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Verdana", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(394, 12);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(108, 13);
            this.label4.TabIndex = 19;
            this.label4.Text = "Startup Options";
            // 
            // chkAutoPurgeOnStartup
            // 
            this.chkAutoPurgeOnStartup.AutoSize = true;
            this.chkAutoPurgeOnStartup.Location = new System.Drawing.Point(396, 88);
            this.chkAutoPurgeOnStartup.Name = "chkAutoPurgeOnStartup";
            this.chkAutoPurgeOnStartup.Size = new System.Drawing.Size(172, 17);
            this.chkAutoPurgeOnStartup.TabIndex = 20;
            this.chkAutoPurgeOnStartup.Text = "Auto-purge on Startup **";
            this.chkAutoPurgeOnStartup.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label5.Font = new System.Drawing.Font("Verdana", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(204, 534);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(224, 13);
            this.label5.TabIndex = 21;
            this.label5.Text = "** Not recommended";
            // 
            // numAutoPurge
            // 
            this.numAutoPurge.Location = new System.Drawing.Point(711, 87);
            this.numAutoPurge.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numAutoPurge.Name = "numAutoPurge";
            this.numAutoPurge.Size = new System.Drawing.Size(50, 21);
            this.numAutoPurge.TabIndex = 22;
            this.numAutoPurge.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(578, 91);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(127, 13);
            this.label6.TabIndex = 23;
            this.label6.Text = "Auto-purge tweets to";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(767, 91);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(71, 13);
            this.label7.TabIndex = 24;
            this.label7.Text = "per column";
            // 
            // chkExtendedNotifications
            // 
            this.chkExtendedNotifications.AutoSize = true;
            this.chkExtendedNotifications.Location = new System.Drawing.Point(17, 294);
            this.chkExtendedNotifications.Name = "chkExtendedNotifications";
            this.chkExtendedNotifications.Size = new System.Drawing.Size(173, 17);
            this.chkExtendedNotifications.TabIndex = 25;
            this.chkExtendedNotifications.Text = "Show Notification Content";
            this.chkExtendedNotifications.UseVisualStyleBackColor = true;
            this.chkExtendedNotifications.CheckedChanged += new System.EventHandler(this.chkExtendedNotifications_CheckedChanged);
            // 
            // chkEnableDevTools
            // 
            this.chkEnableDevTools.AutoSize = true;
            this.chkEnableDevTools.Location = new System.Drawing.Point(205, 165);
            this.chkEnableDevTools.Name = "chkEnableDevTools";
            this.chkEnableDevTools.Size = new System.Drawing.Size(124, 17);
            this.chkEnableDevTools.TabIndex = 26;
            this.chkEnableDevTools.Text = "Enable Dev Tools";
            this.chkEnableDevTools.UseVisualStyleBackColor = true;
            // 
            // chkEnableFacebook
            // 
            this.chkEnableFacebook.AutoSize = true;
            this.chkEnableFacebook.Enabled = false;
            this.chkEnableFacebook.Location = new System.Drawing.Point(17, 98);
            this.chkEnableFacebook.Name = "chkEnableFacebook";
            this.chkEnableFacebook.Size = new System.Drawing.Size(228, 17);
            this.chkEnableFacebook.TabIndex = 27;
            this.chkEnableFacebook.Text = "Enable Facebook (Experimental) **";
            this.chkEnableFacebook.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Verdana", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(394, 123);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(131, 13);
            this.label8.TabIndex = 28;
            this.label8.Text = "TweetDeck Tweaks";
            // 
            // chkConversationButtonFix
            // 
            this.chkConversationButtonFix.AutoSize = true;
            this.chkConversationButtonFix.Location = new System.Drawing.Point(395, 146);
            this.chkConversationButtonFix.Name = "chkConversationButtonFix";
            this.chkConversationButtonFix.Size = new System.Drawing.Size(163, 17);
            this.chkConversationButtonFix.TabIndex = 29;
            this.chkConversationButtonFix.Text = "Conversation Button Fix";
            this.chkConversationButtonFix.UseVisualStyleBackColor = true;
            // 
            // chkRemoveConversationLink
            // 
            this.chkRemoveConversationLink.AutoSize = true;
            this.chkRemoveConversationLink.Location = new System.Drawing.Point(395, 190);
            this.chkRemoveConversationLink.Name = "chkRemoveConversationLink";
            this.chkRemoveConversationLink.Size = new System.Drawing.Size(180, 17);
            this.chkRemoveConversationLink.TabIndex = 30;
            this.chkRemoveConversationLink.Text = "Remove Conversation Link";
            this.chkRemoveConversationLink.UseVisualStyleBackColor = true;
            // 
            // chkHideConversationButtons
            // 
            this.chkHideConversationButtons.AutoSize = true;
            this.chkHideConversationButtons.Location = new System.Drawing.Point(395, 167);
            this.chkHideConversationButtons.Name = "chkHideConversationButtons";
            this.chkHideConversationButtons.Size = new System.Drawing.Size(208, 17);
            this.chkHideConversationButtons.TabIndex = 31;
            this.chkHideConversationButtons.Text = "Auto-hide Conversation Buttons";
            this.chkHideConversationButtons.UseVisualStyleBackColor = true;
            // 
            // chkIncludeHashtagsInReply
            // 
            this.chkIncludeHashtagsInReply.AutoSize = true;
            this.chkIncludeHashtagsInReply.Location = new System.Drawing.Point(395, 213);
            this.chkIncludeHashtagsInReply.Name = "chkIncludeHashtagsInReply";
            this.chkIncludeHashtagsInReply.Size = new System.Drawing.Size(183, 17);
            this.chkIncludeHashtagsInReply.TabIndex = 32;
            this.chkIncludeHashtagsInReply.Text = "Include Hashtags in Replies";
            this.chkIncludeHashtagsInReply.UseVisualStyleBackColor = true;
            // 
            // chkEnableVideo
            // 
            this.chkEnableVideo.AutoSize = true;
            this.chkEnableVideo.Location = new System.Drawing.Point(397, 271);
            this.chkEnableVideo.Name = "chkEnableVideo";
            this.chkEnableVideo.Size = new System.Drawing.Size(149, 17);
            this.chkEnableVideo.TabIndex = 33;
            this.chkEnableVideo.Text = "Enable Video Support";
            this.chkEnableVideo.UseVisualStyleBackColor = true;
            this.chkEnableVideo.CheckedChanged += new System.EventHandler(this.chkEnableVideo_CheckedChanged);
            // 
            // chkPreparseURLs
            // 
            this.chkPreparseURLs.AutoSize = true;
            this.chkPreparseURLs.Enabled = false;
            this.chkPreparseURLs.Location = new System.Drawing.Point(586, 271);
            this.chkPreparseURLs.Name = "chkPreparseURLs";
            this.chkPreparseURLs.Size = new System.Drawing.Size(150, 17);
            this.chkPreparseURLs.TabIndex = 34;
            this.chkPreparseURLs.Text = "Pre-parse Video URLs";
            this.chkPreparseURLs.UseVisualStyleBackColor = true;
            // 
            // lblVersion
            // 
            this.lblVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblVersion.Font = new System.Drawing.Font("Verdana", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVersion.Location = new System.Drawing.Point(20, 523);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(101, 19);
            this.lblVersion.TabIndex = 35;
            this.lblVersion.Text = "label1";
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkShowMenuConfirmations
            // 
            this.chkShowMenuConfirmations.AutoSize = true;
            this.chkShowMenuConfirmations.Location = new System.Drawing.Point(205, 142);
            this.chkShowMenuConfirmations.Name = "chkShowMenuConfirmations";
            this.chkShowMenuConfirmations.Size = new System.Drawing.Size(175, 17);
            this.chkShowMenuConfirmations.TabIndex = 36;
            this.chkShowMenuConfirmations.Text = "Show Menu Confirmations";
            this.chkShowMenuConfirmations.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Verdana", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(16, 356);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(183, 13);
            this.label9.TabIndex = 38;
            this.label9.Text = "TweetDeck Column Options";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(261, 272);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(53, 13);
            this.label10.TabIndex = 41;
            this.label10.Text = "seconds";
            // 
            // numAutoHideSeconds
            // 
            this.numAutoHideSeconds.Enabled = false;
            this.numAutoHideSeconds.Location = new System.Drawing.Point(205, 268);
            this.numAutoHideSeconds.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.numAutoHideSeconds.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numAutoHideSeconds.Name = "numAutoHideSeconds";
            this.numAutoHideSeconds.Size = new System.Drawing.Size(50, 21);
            this.numAutoHideSeconds.TabIndex = 39;
            this.numAutoHideSeconds.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // chkAutohideNotifications
            // 
            this.chkAutohideNotifications.AutoSize = true;
            this.chkAutohideNotifications.Location = new System.Drawing.Point(17, 271);
            this.chkAutohideNotifications.Name = "chkAutohideNotifications";
            this.chkAutohideNotifications.Size = new System.Drawing.Size(184, 17);
            this.chkAutohideNotifications.TabIndex = 42;
            this.chkAutohideNotifications.Text = "Auto-hide notifications after";
            this.chkAutohideNotifications.UseVisualStyleBackColor = true;
            this.chkAutohideNotifications.CheckedChanged += new System.EventHandler(this.chkAutohideNotifications_CheckedChanged);
            // 
            // chkEnableContentCarousel
            // 
            this.chkEnableContentCarousel.AutoSize = true;
            this.chkEnableContentCarousel.Enabled = false;
            this.chkEnableContentCarousel.Location = new System.Drawing.Point(205, 295);
            this.chkEnableContentCarousel.Name = "chkEnableContentCarousel";
            this.chkEnableContentCarousel.Size = new System.Drawing.Size(168, 17);
            this.chkEnableContentCarousel.TabIndex = 43;
            this.chkEnableContentCarousel.Text = "Enable Content Carousel";
            this.chkEnableContentCarousel.UseVisualStyleBackColor = true;
            this.chkEnableContentCarousel.CheckedChanged += new System.EventHandler(this.chkEnableContentCarousel_CheckedChanged);
            // 
            // chkSendOnEnter
            // 
            this.chkSendOnEnter.AutoSize = true;
            this.chkSendOnEnter.Location = new System.Drawing.Point(620, 188);
            this.chkSendOnEnter.Name = "chkSendOnEnter";
            this.chkSendOnEnter.Size = new System.Drawing.Size(141, 17);
            this.chkSendOnEnter.TabIndex = 44;
            this.chkSendOnEnter.Text = "Send On \'Enter\' Key";
            this.chkSendOnEnter.UseVisualStyleBackColor = true;
            // 
            // cboNotificationLocation
            // 
            this.cboNotificationLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboNotificationLocation.FormattingEnabled = true;
            this.cboNotificationLocation.Items.AddRange(new object[] {
            "Top Left",
            "Top Right",
            "Bottom Left",
            "Bottom Right"});
            this.cboNotificationLocation.Location = new System.Drawing.Point(146, 237);
            this.cboNotificationLocation.Name = "cboNotificationLocation";
            this.cboNotificationLocation.Size = new System.Drawing.Size(168, 21);
            this.cboNotificationLocation.TabIndex = 46;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 241);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(126, 13);
            this.label3.TabIndex = 45;
            this.label3.Text = "Notification Location:";
            // 
            // chkRemoveReplyContext
            // 
            this.chkRemoveReplyContext.AutoSize = true;
            this.chkRemoveReplyContext.Location = new System.Drawing.Point(620, 167);
            this.chkRemoveReplyContext.Name = "chkRemoveReplyContext";
            this.chkRemoveReplyContext.Size = new System.Drawing.Size(158, 17);
            this.chkRemoveReplyContext.TabIndex = 47;
            this.chkRemoveReplyContext.Text = "Remove Reply Context";
            this.chkRemoveReplyContext.UseVisualStyleBackColor = true;
            // 
            // chkLoopVideos
            // 
            this.chkLoopVideos.AutoSize = true;
            this.chkLoopVideos.Enabled = false;
            this.chkLoopVideos.Location = new System.Drawing.Point(585, 294);
            this.chkLoopVideos.Name = "chkLoopVideos";
            this.chkLoopVideos.Size = new System.Drawing.Size(134, 17);
            this.chkLoopVideos.TabIndex = 48;
            this.chkLoopVideos.Text = "Loop player videos";
            this.chkLoopVideos.UseVisualStyleBackColor = true;
            // 
            // btnDefault
            // 
            this.btnDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDefault.Enabled = false;
            this.btnDefault.Location = new System.Drawing.Point(779, 355);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new System.Drawing.Size(149, 20);
            this.btnDefault.TabIndex = 49;
            this.btnDefault.Text = "&Default Colors";
            this.btnDefault.UseVisualStyleBackColor = true;
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // chkFullComposer
            // 
            this.chkFullComposer.AutoSize = true;
            this.chkFullComposer.Location = new System.Drawing.Point(620, 145);
            this.chkFullComposer.Name = "chkFullComposer";
            this.chkFullComposer.Size = new System.Drawing.Size(179, 17);
            this.chkFullComposer.TabIndex = 50;
            this.chkFullComposer.Text = "Reply Using Full Composer";
            this.chkFullComposer.UseVisualStyleBackColor = true;
            // 
            // chkOpenTwitterLinksExternally
            // 
            this.chkOpenTwitterLinksExternally.AutoSize = true;
            this.chkOpenTwitterLinksExternally.Location = new System.Drawing.Point(17, 187);
            this.chkOpenTwitterLinksExternally.Name = "chkOpenTwitterLinksExternally";
            this.chkOpenTwitterLinksExternally.Size = new System.Drawing.Size(249, 17);
            this.chkOpenTwitterLinksExternally.TabIndex = 51;
            this.chkOpenTwitterLinksExternally.Text = "Open Twitter Links In External Browser";
            this.chkOpenTwitterLinksExternally.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Verdana", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new System.Drawing.Point(14, 217);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(89, 13);
            this.label11.TabIndex = 52;
            this.label11.Text = "Notifications";
            // 
            // chkAlwaysViewExternally
            // 
            this.chkAlwaysViewExternally.AutoSize = true;
            this.chkAlwaysViewExternally.Location = new System.Drawing.Point(397, 295);
            this.chkAlwaysViewExternally.Name = "chkAlwaysViewExternally";
            this.chkAlwaysViewExternally.Size = new System.Drawing.Size(114, 17);
            this.chkAlwaysViewExternally.TabIndex = 53;
            this.chkAlwaysViewExternally.Text = "View Externally";
            this.chkAlwaysViewExternally.UseVisualStyleBackColor = true;
            this.chkAlwaysViewExternally.CheckedChanged += new System.EventHandler(this.chkAlwaysViewExternally_CheckedChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Verdana", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new System.Drawing.Point(394, 245);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(96, 13);
            this.label12.TabIndex = 54;
            this.label12.Text = "Video Options";
            // 
            // chkCustomSound
            // 
            this.chkCustomSound.AutoSize = true;
            this.chkCustomSound.Location = new System.Drawing.Point(17, 317);
            this.chkCustomSound.Name = "chkCustomSound";
            this.chkCustomSound.Size = new System.Drawing.Size(115, 17);
            this.chkCustomSound.TabIndex = 55;
            this.chkCustomSound.Text = "Custom Sound:";
            this.chkCustomSound.UseVisualStyleBackColor = true;
            this.chkCustomSound.CheckedChanged += new System.EventHandler(this.chkCustomSound_CheckedChanged);
            // 
            // txtCustomSound
            // 
            this.txtCustomSound.Location = new System.Drawing.Point(146, 315);
            this.txtCustomSound.Name = "txtCustomSound";
            this.txtCustomSound.ReadOnly = true;
            this.txtCustomSound.Size = new System.Drawing.Size(168, 21);
            this.txtCustomSound.TabIndex = 56;
            // 
            // btnBrowseSound
            // 
            this.btnBrowseSound.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseSound.Location = new System.Drawing.Point(320, 315);
            this.btnBrowseSound.Name = "btnBrowseSound";
            this.btnBrowseSound.Size = new System.Drawing.Size(71, 21);
            this.btnBrowseSound.TabIndex = 57;
            this.btnBrowseSound.Text = "Browse...";
            this.btnBrowseSound.UseVisualStyleBackColor = true;
            this.btnBrowseSound.Visible = false;
            this.btnBrowseSound.Click += new System.EventHandler(this.btnBrowseSound_Click);
            // 
            // chkTableColumnConfiguration
            // 
            this.chkTableColumnConfiguration.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkTableColumnConfiguration.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.chkTableColumnConfiguration.Columns = null;
            this.chkTableColumnConfiguration.Location = new System.Drawing.Point(17, 381);
            this.chkTableColumnConfiguration.Name = "chkTableColumnConfiguration";
            this.chkTableColumnConfiguration.OnCheckChanged = null;
            this.chkTableColumnConfiguration.OnColorSelectionChanged = null;
            this.chkTableColumnConfiguration.OnSelectedIndexChanged = null;
            this.chkTableColumnConfiguration.Rows = null;
            this.chkTableColumnConfiguration.Size = new System.Drawing.Size(911, 129);
            this.chkTableColumnConfiguration.TabIndex = 37;
            // 
            // Options
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(943, 550);
            this.Controls.Add(this.btnBrowseSound);
            this.Controls.Add(this.txtCustomSound);
            this.Controls.Add(this.chkCustomSound);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.chkAlwaysViewExternally);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.chkOpenTwitterLinksExternally);
            this.Controls.Add(this.chkFullComposer);
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.chkLoopVideos);
            this.Controls.Add(this.chkRemoveReplyContext);
            this.Controls.Add(this.cboNotificationLocation);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.chkSendOnEnter);
            this.Controls.Add(this.chkEnableContentCarousel);
            this.Controls.Add(this.chkAutohideNotifications);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.numAutoHideSeconds);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.chkTableColumnConfiguration);
            this.Controls.Add(this.chkShowMenuConfirmations);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.chkPreparseURLs);
            this.Controls.Add(this.chkEnableVideo);
            this.Controls.Add(this.chkIncludeHashtagsInReply);
            this.Controls.Add(this.chkHideConversationButtons);
            this.Controls.Add(this.chkRemoveConversationLink);
            this.Controls.Add(this.chkConversationButtonFix);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.chkEnableFacebook);
            this.Controls.Add(this.chkEnableDevTools);
            this.Controls.Add(this.chkExtendedNotifications);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.numAutoPurge);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.chkAutoPurgeOnStartup);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.chkStartMaximized);
            this.Controls.Add(this.chkEnableObserverMode);
            this.Controls.Add(this.chkAutoHideToolbar);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.chkAutoSizeOnStartup);
            this.Controls.Add(this.cboDestination);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkStartMinimized);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.chkCloseToTray);
            this.Controls.Add(this.chkDarkTheme);
            this.Controls.Add(this.lblRestartRequired);
            this.Controls.Add(this.chkEnableCache);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Options";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Options";
            ((System.ComponentModel.ISupportInitialize)(this.numAutoPurge)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAutoHideSeconds)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox chkEnableCache;
        private System.Windows.Forms.Label lblRestartRequired;
        private System.Windows.Forms.CheckBox chkDarkTheme;
        private System.Windows.Forms.CheckBox chkCloseToTray;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.CheckBox chkStartMinimized;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cboDestination;
        private System.Windows.Forms.CheckBox chkAutoSizeOnStartup;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chkAutoHideToolbar;
        private System.Windows.Forms.CheckBox chkEnableObserverMode;
        private System.Windows.Forms.CheckBox chkStartMaximized;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chkAutoPurgeOnStartup;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown numAutoPurge;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox chkExtendedNotifications;
        private System.Windows.Forms.CheckBox chkEnableDevTools;
        private System.Windows.Forms.CheckBox chkEnableFacebook;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox chkConversationButtonFix;
        private System.Windows.Forms.CheckBox chkRemoveConversationLink;
        private System.Windows.Forms.CheckBox chkHideConversationButtons;
        private System.Windows.Forms.CheckBox chkIncludeHashtagsInReply;
        private System.Windows.Forms.CheckBox chkEnableVideo;
        private System.Windows.Forms.CheckBox chkPreparseURLs;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.CheckBox chkShowMenuConfirmations;
        private Controls.CheckableTableControl chkTableColumnConfiguration;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown numAutoHideSeconds;
        private System.Windows.Forms.CheckBox chkAutohideNotifications;
        private System.Windows.Forms.CheckBox chkEnableContentCarousel;
        private System.Windows.Forms.CheckBox chkSendOnEnter;
        private System.Windows.Forms.ComboBox cboNotificationLocation;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkRemoveReplyContext;
        private System.Windows.Forms.CheckBox chkLoopVideos;
        private System.Windows.Forms.Button btnDefault;
        private System.Windows.Forms.CheckBox chkFullComposer;
        private System.Windows.Forms.CheckBox chkOpenTwitterLinksExternally;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.CheckBox chkAlwaysViewExternally;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.CheckBox chkCustomSound;
        private System.Windows.Forms.TextBox txtCustomSound;
        private System.Windows.Forms.Button btnBrowseSound;
    }
}
