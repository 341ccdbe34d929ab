/*
 * Builds the main window's controls, menus and timers and wires them to handlers.
 */
namespace MOHAAC
{
	using Support;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;

	public sealed partial class Form1 : Form
	{
		/// <summary>
		/// Layout stays suspended until all properties are set, avoiding repeated relayouts.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			pathTextBox = new System.Windows.Forms.TextBox();
			gameGroupBox = new System.Windows.Forms.GroupBox();
			saveConfigButton = new System.Windows.Forms.Button();
			browseButton = new System.Windows.Forms.Button();
			pathLabel = new System.Windows.Forms.Label();
			matchGroupBox = new System.Windows.Forms.GroupBox();
			MatchIdTextBox = new System.Windows.Forms.TextBox();
			matchIdLabel = new System.Windows.Forms.Label();
			openFileDialog = new System.Windows.Forms.OpenFileDialog();
			LogTextBox = new System.Windows.Forms.RichTextBox();
			ProcessCheckTimer = new System.Windows.Forms.Timer(components);
			ChatPollTimer = new System.Windows.Forms.Timer(components);
			SpeechTimer = new System.Windows.Forms.Timer(components);
			StartButton = new System.Windows.Forms.Button();
			viewMatchButton = new System.Windows.Forms.Button();
			TrayIcon = new System.Windows.Forms.NotifyIcon(components);
			OverlayTimer = new System.Windows.Forms.Timer(components);
			StatusTimer = new System.Windows.Forms.Timer(components);
			MohaaWatcher = new System.IO.FileSystemWatcher();
			RefreshTimer = new System.Windows.Forms.Timer(components);
			TrayIcon2 = new System.Windows.Forms.NotifyIcon(components);
			HotkeyTimer = new System.Windows.Forms.Timer(components);
			joinGameButton = new System.Windows.Forms.Button();
			mainMenuStrip = new System.Windows.Forms.MenuStrip();
			mainMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			optionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			minimizeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			autoMessageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			AutoSendMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			notifyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			SpeechHotkeyMenu = new System.Windows.Forms.ToolStripMenuItem();
			speechKeyAssignMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			OverlayHotkeyMenu = new System.Windows.Forms.ToolStripMenuItem();
			coordsOverlayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			overlayKeyAssignMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			playSoundMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			ModMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			LoggingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			loggingOptionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			gameToolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			infractionFixerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			configureGameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			makeMeStockMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			installFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			demoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			demoProtectionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			unprotectDemoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			resolutionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			resetConfigMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			setupMatchMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			rconBroadcastMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			optimizerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			downloadMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mohaaCidMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			reportProblemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			accountMenu = new System.Windows.Forms.ToolStripMenuItem();
			accountStatusMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			changePasswordMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			extrasMenu = new System.Windows.Forms.ToolStripMenuItem();
			handEyeTrainerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			downloadFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			LogWatchTimer = new System.Windows.Forms.Timer(components);
			sleepWorker = new System.ComponentModel.BackgroundWorker();
			alertSoundTimer = new System.Windows.Forms.Timer(components);
			WatchTimer = new System.Windows.Forms.Timer(components);
			pathConflictTimer = new System.Windows.Forms.Timer(components);
			spareTimer = new System.Windows.Forms.Timer(components);
			hiddenButton = new System.Windows.Forms.Button();
			statsReportTimer = new System.Windows.Forms.Timer(components);
			directoryCheckTimer = new System.Windows.Forms.Timer(components);
			serverAddressTimer = new System.Windows.Forms.Timer(components);
			toolTip = new System.Windows.Forms.ToolTip(components);
			helpPictureBox = new System.Windows.Forms.PictureBox();
			gameGroupBox.SuspendLayout();
			matchGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(MohaaWatcher)).BeginInit();
			mainMenuStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(helpPictureBox)).BeginInit();
			SuspendLayout();
			// 
			// pathTextBox
			// 
			pathTextBox.Location = new System.Drawing.Point(60, 42);
			pathTextBox.Margin = new System.Windows.Forms.Padding(4);
			pathTextBox.Name = ResourceStrings.DecodeString(997);
			pathTextBox.Size = new System.Drawing.Size(140, 25);
			pathTextBox.TabIndex = 2;
			// 
			// gameGroupBox
			// 
			gameGroupBox.Controls.Add(saveConfigButton);
			gameGroupBox.Controls.Add(browseButton);
			gameGroupBox.Controls.Add(pathLabel);
			gameGroupBox.Controls.Add(pathTextBox);
			gameGroupBox.Font = new System.Drawing.Font(ResourceStrings.DecodeString(213), 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			gameGroupBox.Location = new System.Drawing.Point(125, 40);
			gameGroupBox.Margin = new System.Windows.Forms.Padding(4);
			gameGroupBox.Name = ResourceStrings.DecodeString(885);
			gameGroupBox.Padding = new System.Windows.Forms.Padding(4);
			gameGroupBox.Size = new System.Drawing.Size(234, 77);
			gameGroupBox.TabIndex = 3;
			gameGroupBox.TabStop = false;
			gameGroupBox.Text = ResourceStrings.DecodeString(2325);
			// 
			// saveConfigButton
			// 
			saveConfigButton.Font = new System.Drawing.Font(ResourceStrings.DecodeString(213), 6f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			saveConfigButton.Location = new System.Drawing.Point(204, 41);
			saveConfigButton.Margin = new System.Windows.Forms.Padding(4);
			saveConfigButton.Name = ResourceStrings.DecodeString(6601);
			saveConfigButton.Size = new System.Drawing.Size(18, 25);
			saveConfigButton.TabIndex = 14;
			saveConfigButton.Text = ResourceStrings.DecodeString(34335);
			saveConfigButton.UseVisualStyleBackColor = true;
			saveConfigButton.Click += new System.EventHandler(SaveDefaultConfig);
			// 
			// browseButton
			// 
			browseButton.Font = new System.Drawing.Font(ResourceStrings.DecodeString(213), 6f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			browseButton.Location = new System.Drawing.Point(14, 44);
			browseButton.Margin = new System.Windows.Forms.Padding(4);
			browseButton.Name = ResourceStrings.DecodeString(1);
			browseButton.Size = new System.Drawing.Size(42, 20);
			browseButton.TabIndex = 9;
			browseButton.Text = ResourceStrings.DecodeString(1301);
			browseButton.UseVisualStyleBackColor = true;
			browseButton.Click += new System.EventHandler(OnBrowseClick);
			// 
			// pathLabel
			// 
			pathLabel.AutoSize = true;
			pathLabel.Location = new System.Drawing.Point(57, 19);
			pathLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			pathLabel.Name = ResourceStrings.DecodeString(841);
			pathLabel.Size = new System.Drawing.Size(128, 18);
			pathLabel.TabIndex = 4;
			pathLabel.Text = ResourceStrings.DecodeString(34338);
			// 
			// matchGroupBox
			// 
			matchGroupBox.Controls.Add(helpPictureBox);
			matchGroupBox.Controls.Add(MatchIdTextBox);
			matchGroupBox.Controls.Add(matchIdLabel);
			matchGroupBox.Font = new System.Drawing.Font(ResourceStrings.DecodeString(213), 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			matchGroupBox.Location = new System.Drawing.Point(125, 127);
			matchGroupBox.Margin = new System.Windows.Forms.Padding(4);
			matchGroupBox.Name = ResourceStrings.DecodeString(961);
			matchGroupBox.Padding = new System.Windows.Forms.Padding(4);
			matchGroupBox.Size = new System.Drawing.Size(234, 98);
			matchGroupBox.TabIndex = 0;
			matchGroupBox.TabStop = false;
			matchGroupBox.Text = ResourceStrings.DecodeString(904);
			// 
			// MatchIdTextBox
			// 
			MatchIdTextBox.Location = new System.Drawing.Point(57, 44);
			MatchIdTextBox.Margin = new System.Windows.Forms.Padding(4);
			MatchIdTextBox.Name = ResourceStrings.DecodeString(25280);
			MatchIdTextBox.Size = new System.Drawing.Size(116, 25);
			MatchIdTextBox.TabIndex = 5;
			MatchIdTextBox.TextChanged += new System.EventHandler(MatchIdTextChanged);
			// 
			// matchIdLabel
			// 
			matchIdLabel.AutoSize = true;
			matchIdLabel.Location = new System.Drawing.Point(78, 22);
			matchIdLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			matchIdLabel.Name = ResourceStrings.DecodeString(34367);
			matchIdLabel.Size = new System.Drawing.Size(73, 18);
			matchIdLabel.TabIndex = 4;
			matchIdLabel.Text = ResourceStrings.DecodeString(10158);
			// 
			// openFileDialog
			// 
			openFileDialog.FileName = ResourceStrings.DecodeString(12800);
			openFileDialog.Filter = ResourceStrings.DecodeString(34380);
			// 
			// LogTextBox
			// 
			LogTextBox.Font = new System.Drawing.Font(ResourceStrings.DecodeString(213), 7.8f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			LogTextBox.Location = new System.Drawing.Point(36, 270);
			LogTextBox.Margin = new System.Windows.Forms.Padding(4);
			LogTextBox.Name = ResourceStrings.DecodeString(2340);
			LogTextBox.ReadOnly = true;
			LogTextBox.Size = new System.Drawing.Size(402, 154);
			LogTextBox.TabIndex = 9;
			LogTextBox.Text = "";
			// 
			// ProcessCheckTimer
			// 
			ProcessCheckTimer.Interval = 900000;
			ProcessCheckTimer.Tick += new System.EventHandler(OnScanTimerTick);
			// 
			// ChatPollTimer
			// 
			ChatPollTimer.Interval = 50000;
			ChatPollTimer.Tick += new System.EventHandler(OnUploadTimerTick);
			// 
			// SpeechTimer
			// 
			SpeechTimer.Interval = 8000;
			SpeechTimer.Tick += new System.EventHandler(OnTempCopyTimerTick);
			// 
			// StartButton
			// 
			StartButton.Font = new System.Drawing.Font(ResourceStrings.DecodeString(213), 7.8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			StartButton.Location = new System.Drawing.Point(172, 430);
			StartButton.Margin = new System.Windows.Forms.Padding(4);
			StartButton.Name = ResourceStrings.DecodeString(75);
			StartButton.Size = new System.Drawing.Size(130, 44);
			StartButton.TabIndex = 10;
			StartButton.Text = ResourceStrings.DecodeString(34419);
			StartButton.UseVisualStyleBackColor = true;
			StartButton.Click += new System.EventHandler(OnStartClick);
			// 
			// viewMatchButton
			// 
			viewMatchButton.Font = new System.Drawing.Font(ResourceStrings.DecodeString(213), 7.8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			viewMatchButton.Location = new System.Drawing.Point(186, 236);
			viewMatchButton.Margin = new System.Windows.Forms.Padding(4);
			viewMatchButton.Name = ResourceStrings.DecodeString(6864);
			viewMatchButton.Size = new System.Drawing.Size(105, 26);
			viewMatchButton.TabIndex = 12;
			viewMatchButton.Text = ResourceStrings.DecodeString(2588);
			viewMatchButton.UseVisualStyleBackColor = true;
			viewMatchButton.Click += new System.EventHandler(OnViewMatchClick);
			// 
			// TrayIcon
			// 
			TrayIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			TrayIcon.Icon = (System.Drawing.Icon)componentResourceManager.GetObject(ResourceStrings.DecodeString(34430));
			TrayIcon.Text = ResourceStrings.DecodeString(34465);
			TrayIcon.Visible = true;
			TrayIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(OnTrayMouseDoubleClick);
			TrayIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(OnTrayMouseClick);
			// 
			// OverlayTimer
			// 
			OverlayTimer.Enabled = true;
			OverlayTimer.Interval = 1000;
			OverlayTimer.Tick += new System.EventHandler(OnOverlayTimerTick);
			// 
			// StatusTimer
			// 
			StatusTimer.Enabled = true;
			StatusTimer.Interval = 30000;
			StatusTimer.Tick += new System.EventHandler(OnStatusTimerTick);
			// 
			// MohaaWatcher
			// 
			MohaaWatcher.EnableRaisingEvents = true;
			MohaaWatcher.IncludeSubdirectories = true;
			MohaaWatcher.SynchronizingObject = this;
			MohaaWatcher.Changed += new System.IO.FileSystemEventHandler(OnWatcherChanged);
			MohaaWatcher.Created += new System.IO.FileSystemEventHandler(OnWatcherCreated);
			MohaaWatcher.Renamed += new System.IO.RenamedEventHandler(OnWatcherRenamed);
			// 
			// RefreshTimer
			// 
			RefreshTimer.Enabled = true;
			RefreshTimer.Interval = 30000;
			RefreshTimer.Tick += new System.EventHandler(SendPlayerStats);
			// 
			// TrayIcon2
			// 
			TrayIcon2.Icon = (System.Drawing.Icon)componentResourceManager.GetObject(ResourceStrings.DecodeString(34492));
			TrayIcon2.Text = ResourceStrings.DecodeString(34529);
			TrayIcon2.Visible = true;
			// 
			// HotkeyTimer
			// 
			HotkeyTimer.Enabled = true;
			HotkeyTimer.Interval = 600000;
			HotkeyTimer.Tick += new System.EventHandler(SendChatMessage);
			// 
			// joinGameButton
			// 
			joinGameButton.Font = new System.Drawing.Font(ResourceStrings.DecodeString(213), 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			joinGameButton.Location = new System.Drawing.Point(364, 66);
			joinGameButton.Margin = new System.Windows.Forms.Padding(4);
			joinGameButton.Name = ResourceStrings.DecodeString(34556);
			joinGameButton.Size = new System.Drawing.Size(39, 43);
			joinGameButton.TabIndex = 14;
			joinGameButton.Text = ResourceStrings.DecodeString(34577);
			joinGameButton.UseVisualStyleBackColor = true;
			joinGameButton.Click += new System.EventHandler(OpenJoinGame);
			// 
			// mainMenuStrip
			// 
			mainMenuStrip.Dock = System.Windows.Forms.DockStyle.None;
			mainMenuStrip.Font = new System.Drawing.Font(ResourceStrings.DecodeString(213), 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            mainMenuItem,
            accountMenu,
            extrasMenu});
			mainMenuStrip.Location = new System.Drawing.Point(1, 0);
			mainMenuStrip.Name = ResourceStrings.DecodeString(34580);
			mainMenuStrip.Padding = new System.Windows.Forms.Padding(7, 2, 0, 2);
			mainMenuStrip.Size = new System.Drawing.Size(209, 26);
			mainMenuStrip.TabIndex = 16;
			mainMenuStrip.Text = ResourceStrings.DecodeString(34580);
			// 
			// mainMenuItem
			// 
			mainMenuItem.BackColor = System.Drawing.Color.Silver;
			mainMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			mainMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			mainMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            optionsMenuItem,
            gameToolsMenuItem,
            demoMenuItem,
            resolutionMenuItem,
            setupMatchMenuItem,
            rconBroadcastMenuItem,
            optimizerMenuItem,
            downloadMenuItem,
            mohaaCidMenuItem,
            reportProblemMenuItem});
			mainMenuItem.Name = ResourceStrings.DecodeString(34601);
			mainMenuItem.Size = new System.Drawing.Size(62, 22);
			mainMenuItem.Text = ResourceStrings.DecodeString(34662);
			// 
			// optionsMenuItem
			// 
			optionsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            minimizeMenuItem,
            autoMessageMenuItem,
            AutoSendMenuItem,
            notifyMenuItem,
            SpeechHotkeyMenu,
            OverlayHotkeyMenu,
            playSoundMenuItem,
            ModMenuItem,
            LoggingMenuItem});
			optionsMenuItem.Name = ResourceStrings.DecodeString(34677);
			optionsMenuItem.Size = new System.Drawing.Size(229, 22);
			optionsMenuItem.Text = ResourceStrings.DecodeString(2325);
			// 
			// minimizeMenuItem
			// 
			minimizeMenuItem.Name = ResourceStrings.DecodeString(34746);
			minimizeMenuItem.Size = new System.Drawing.Size(336, 22);
			minimizeMenuItem.Text = ResourceStrings.DecodeString(34821);
			minimizeMenuItem.Click += new System.EventHandler(ToggleMinimizeOnStart);
			// 
			// autoMessageMenuItem
			// 
			autoMessageMenuItem.Name = ResourceStrings.DecodeString(34868);
			autoMessageMenuItem.Size = new System.Drawing.Size(336, 22);
			autoMessageMenuItem.Text = ResourceStrings.DecodeString(34957);
			autoMessageMenuItem.Click += new System.EventHandler(ToggleAutoMessage);
			// 
			// AutoSendMenuItem
			// 
			AutoSendMenuItem.Name = ResourceStrings.DecodeString(35022);
			AutoSendMenuItem.Size = new System.Drawing.Size(336, 22);
			AutoSendMenuItem.Text = ResourceStrings.DecodeString(35091);
			AutoSendMenuItem.Click += new System.EventHandler(ToggleXfireMessages);
			// 
			// notifyMenuItem
			// 
			notifyMenuItem.Name = ResourceStrings.DecodeString(35130);
			notifyMenuItem.Size = new System.Drawing.Size(336, 22);
			notifyMenuItem.Text = ResourceStrings.DecodeString(35207);
			notifyMenuItem.Click += new System.EventHandler(ToggleNotify);
			// 
			// SpeechHotkeyMenu
			// 
			SpeechHotkeyMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            speechKeyAssignMenuItem});
			SpeechHotkeyMenu.Name = ResourceStrings.DecodeString(35254);
			SpeechHotkeyMenu.Size = new System.Drawing.Size(336, 22);
			SpeechHotkeyMenu.Text = ResourceStrings.DecodeString(35351);
			SpeechHotkeyMenu.Click += new System.EventHandler(ToggleTextToSpeech);
			// 
			// speechKeyAssignMenuItem
			// 
			speechKeyAssignMenuItem.Name = ResourceStrings.DecodeString(35422);
			speechKeyAssignMenuItem.Size = new System.Drawing.Size(171, 22);
			speechKeyAssignMenuItem.Text = ResourceStrings.DecodeString(35481);
			speechKeyAssignMenuItem.Click += new System.EventHandler(OpenCustomKeyAssignSecondary);
			// 
			// OverlayHotkeyMenu
			// 
			OverlayHotkeyMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            coordsOverlayMenuItem,
            overlayKeyAssignMenuItem});
			OverlayHotkeyMenu.Name = ResourceStrings.DecodeString(35508);
			OverlayHotkeyMenu.Size = new System.Drawing.Size(336, 22);
			OverlayHotkeyMenu.Text = ResourceStrings.DecodeString(35555);
			OverlayHotkeyMenu.Click += new System.EventHandler(ToggleOverlayHotkeyOption);
			// 
			// coordsOverlayMenuItem
			// 
			coordsOverlayMenuItem.Name = ResourceStrings.DecodeString(35612);
			coordsOverlayMenuItem.Size = new System.Drawing.Size(249, 22);
			coordsOverlayMenuItem.Text = ResourceStrings.DecodeString(35687);
			coordsOverlayMenuItem.Click += new System.EventHandler(OpenCoordsOverlay);
			// 
			// overlayKeyAssignMenuItem
			// 
			overlayKeyAssignMenuItem.Name = ResourceStrings.DecodeString(35740);
			overlayKeyAssignMenuItem.Size = new System.Drawing.Size(249, 22);
			overlayKeyAssignMenuItem.Text = ResourceStrings.DecodeString(35481);
			overlayKeyAssignMenuItem.Click += new System.EventHandler(OpenCustomKeyAssignPrimary);
			// 
			// playSoundMenuItem
			// 
			playSoundMenuItem.Name = ResourceStrings.DecodeString(35801);
			playSoundMenuItem.Size = new System.Drawing.Size(336, 22);
			playSoundMenuItem.Text = ResourceStrings.DecodeString(35892);
			playSoundMenuItem.Click += new System.EventHandler(ToggleSoundOption);
			// 
			// ModMenuItem
			// 
			ModMenuItem.Name = ResourceStrings.DecodeString(35955);
			ModMenuItem.Size = new System.Drawing.Size(336, 22);
			ModMenuItem.Text = ResourceStrings.DecodeString(36038);
			ModMenuItem.Click += new System.EventHandler(ToggleModOption);
			// 
			// LoggingMenuItem
			// 
			LoggingMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            loggingOptionMenuItem});
			LoggingMenuItem.Name = ResourceStrings.DecodeString(36093);
			LoggingMenuItem.Size = new System.Drawing.Size(336, 22);
			LoggingMenuItem.Text = ResourceStrings.DecodeString(36176);
			LoggingMenuItem.Click += new System.EventHandler(ToggleUnknownFileScanOption);
			// 
			// loggingOptionMenuItem
			// 
			loggingOptionMenuItem.Name = ResourceStrings.DecodeString(36231);
			loggingOptionMenuItem.Size = new System.Drawing.Size(212, 22);
			loggingOptionMenuItem.Text = ResourceStrings.DecodeString(36298);
			loggingOptionMenuItem.Click += new System.EventHandler(ToggleLoggingOption);
			// 
			// gameToolsMenuItem
			// 
			gameToolsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            infractionFixerMenuItem,
            configureGameMenuItem,
            makeMeStockMenuItem,
            installFileMenuItem});
			gameToolsMenuItem.Name = ResourceStrings.DecodeString(36335);
			gameToolsMenuItem.Size = new System.Drawing.Size(229, 22);
			gameToolsMenuItem.Text = ResourceStrings.DecodeString(36392);
			gameToolsMenuItem.Click += new System.EventHandler(OnNoopClick);
			// 
			// infractionFixerMenuItem
			// 
			infractionFixerMenuItem.Name = ResourceStrings.DecodeString(36419);
			infractionFixerMenuItem.Size = new System.Drawing.Size(227, 22);
			infractionFixerMenuItem.Text = ResourceStrings.DecodeString(12413);
			infractionFixerMenuItem.Click += new System.EventHandler(OpenInfractionFixer);
			// 
			// configureGameMenuItem
			// 
			configureGameMenuItem.Name = ResourceStrings.DecodeString(36484);
			configureGameMenuItem.Size = new System.Drawing.Size(227, 22);
			configureGameMenuItem.Text = ResourceStrings.DecodeString(7081);
			configureGameMenuItem.Click += new System.EventHandler(ConfigureGameClick);
			// 
			// makeMeStockMenuItem
			// 
			makeMeStockMenuItem.Name = ResourceStrings.DecodeString(36541);
			makeMeStockMenuItem.Size = new System.Drawing.Size(227, 22);
			makeMeStockMenuItem.Text = ResourceStrings.DecodeString(36610);
			makeMeStockMenuItem.Click += new System.EventHandler(OpenMakeMeStock);
			// 
			// installFileMenuItem
			// 
			installFileMenuItem.Name = ResourceStrings.DecodeString(36651);
			installFileMenuItem.Size = new System.Drawing.Size(227, 22);
			installFileMenuItem.Text = ResourceStrings.DecodeString(36708);
			installFileMenuItem.Click += new System.EventHandler(InstallMohaaFile);
			// 
			// demoMenuItem
			// 
			demoMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            demoProtectionMenuItem,
            unprotectDemoMenuItem});
			demoMenuItem.Name = ResourceStrings.DecodeString(36733);
			demoMenuItem.Size = new System.Drawing.Size(229, 22);
			demoMenuItem.Text = ResourceStrings.DecodeString(36796);
			// 
			// demoProtectionMenuItem
			// 
			demoProtectionMenuItem.Name = ResourceStrings.DecodeString(36827);
			demoProtectionMenuItem.Size = new System.Drawing.Size(244, 22);
			demoProtectionMenuItem.Text = ResourceStrings.DecodeString(2443);
			demoProtectionMenuItem.Click += new System.EventHandler(OpenDemoProtectionOptions);
			// 
			// unprotectDemoMenuItem
			// 
			unprotectDemoMenuItem.Name = ResourceStrings.DecodeString(36904);
			unprotectDemoMenuItem.Size = new System.Drawing.Size(244, 22);
			unprotectDemoMenuItem.Text = ResourceStrings.DecodeString(1164);
			unprotectDemoMenuItem.Click += new System.EventHandler(OpenUnprotectDemo);
			// 
			// resolutionMenuItem
			// 
			resolutionMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            resetConfigMenuItem});
			resolutionMenuItem.Name = ResourceStrings.DecodeString(36979);
			resolutionMenuItem.Size = new System.Drawing.Size(229, 22);
			resolutionMenuItem.Text = ResourceStrings.DecodeString(37022);
			// 
			// resetConfigMenuItem
			// 
			resetConfigMenuItem.Name = ResourceStrings.DecodeString(37031);
			resetConfigMenuItem.Size = new System.Drawing.Size(338, 22);
			resetConfigMenuItem.Text = ResourceStrings.DecodeString(37134);
			resetConfigMenuItem.Click += new System.EventHandler(ResetConfigForResolution);
			// 
			// setupMatchMenuItem
			// 
			setupMatchMenuItem.Name = ResourceStrings.DecodeString(37215);
			setupMatchMenuItem.ShortcutKeys = System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control;
			setupMatchMenuItem.Size = new System.Drawing.Size(229, 22);
			setupMatchMenuItem.Text = ResourceStrings.DecodeString(25205);
			setupMatchMenuItem.Click += new System.EventHandler(OpenSetupMatch);
			// 
			// rconBroadcastMenuItem
			// 
			rconBroadcastMenuItem.Name = ResourceStrings.DecodeString(37270);
			rconBroadcastMenuItem.ShortcutKeys = System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control;
			rconBroadcastMenuItem.Size = new System.Drawing.Size(229, 22);
			rconBroadcastMenuItem.Text = ResourceStrings.DecodeString(31716);
			rconBroadcastMenuItem.Click += new System.EventHandler(OpenRconBroadcast);
			// 
			// optimizerMenuItem
			// 
			optimizerMenuItem.Name = ResourceStrings.DecodeString(37331);
			optimizerMenuItem.Size = new System.Drawing.Size(229, 22);
			optimizerMenuItem.Text = ResourceStrings.DecodeString(10662);
			optimizerMenuItem.Click += new System.EventHandler(OpenOptimizer);
			// 
			// downloadMenuItem
			// 
			downloadMenuItem.Name = ResourceStrings.DecodeString(37384);
			downloadMenuItem.Size = new System.Drawing.Size(229, 22);
			downloadMenuItem.Text = ResourceStrings.DecodeString(37447);
			downloadMenuItem.Click += new System.EventHandler(OpenDownloadDialog);
			// 
			// mohaaCidMenuItem
			// 
			mohaaCidMenuItem.Name = ResourceStrings.DecodeString(37476);
			mohaaCidMenuItem.Size = new System.Drawing.Size(229, 22);
			mohaaCidMenuItem.Text = ResourceStrings.DecodeString(11387);
			mohaaCidMenuItem.Click += new System.EventHandler(OpenMohaaCid);
			// 
			// reportProblemMenuItem
			// 
			reportProblemMenuItem.Name = ResourceStrings.DecodeString(37527);
			reportProblemMenuItem.Size = new System.Drawing.Size(229, 22);
			reportProblemMenuItem.Text = ResourceStrings.DecodeString(27072);
			reportProblemMenuItem.Click += new System.EventHandler(OpenReportProblem);
			// 
			// accountMenu
			// 
			accountMenu.BackColor = System.Drawing.Color.Silver;
			accountMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            accountStatusMenuItem,
            changePasswordMenuItem});
			accountMenu.Name = ResourceStrings.DecodeString(37588);
			accountMenu.Size = new System.Drawing.Size(75, 22);
			accountMenu.Text = ResourceStrings.DecodeString(37637);
			// 
			// accountStatusMenuItem
			// 
			accountStatusMenuItem.Name = ResourceStrings.DecodeString(37652);
			accountStatusMenuItem.Size = new System.Drawing.Size(268, 22);
			accountStatusMenuItem.Text = ResourceStrings.DecodeString(37735);
			accountStatusMenuItem.Click += new System.EventHandler(PromptViewAccountStatus);
			// 
			// changePasswordMenuItem
			// 
			changePasswordMenuItem.Name = ResourceStrings.DecodeString(37792);
			changePasswordMenuItem.Size = new System.Drawing.Size(268, 22);
			changePasswordMenuItem.Text = ResourceStrings.DecodeString(37855);
			changePasswordMenuItem.Click += new System.EventHandler(OpenChangePassword);
			// 
			// extrasMenu
			// 
			extrasMenu.BackColor = System.Drawing.Color.Silver;
			extrasMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            handEyeTrainerMenuItem,
            downloadFileMenuItem});
			extrasMenu.Name = ResourceStrings.DecodeString(37886);
			extrasMenu.Size = new System.Drawing.Size(63, 22);
			extrasMenu.Text = ResourceStrings.DecodeString(37933);
			// 
			// handEyeTrainerMenuItem
			// 
			handEyeTrainerMenuItem.Name = ResourceStrings.DecodeString(37946);
			handEyeTrainerMenuItem.Size = new System.Drawing.Size(197, 22);
			handEyeTrainerMenuItem.Text = ResourceStrings.DecodeString(38009);
			handEyeTrainerMenuItem.Click += new System.EventHandler(OpenHandEyeTrainer);
			// 
			// downloadFileMenuItem
			// 
			downloadFileMenuItem.Name = ResourceStrings.DecodeString(38042);
			downloadFileMenuItem.Size = new System.Drawing.Size(197, 22);
			downloadFileMenuItem.Text = ResourceStrings.DecodeString(38103);
			downloadFileMenuItem.Click += new System.EventHandler(DownloadFileClick);
			// 
			// LogWatchTimer
			// 
			LogWatchTimer.Enabled = true;
			LogWatchTimer.Interval = 700000;
			LogWatchTimer.Tick += new System.EventHandler(SendNotification);
			// 
			// sleepWorker
			// 
			sleepWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(SleepInBackground);
			// 
			// alertSoundTimer
			// 
			alertSoundTimer.Enabled = true;
			alertSoundTimer.Interval = 30000;
			alertSoundTimer.Tick += new System.EventHandler(PlayAlertSound);
			// 
			// WatchTimer
			// 
			WatchTimer.Interval = 3000;
			WatchTimer.Tick += new System.EventHandler(OnRefreshTimerTick);
			// 
			// pathConflictTimer
			// 
			pathConflictTimer.Enabled = true;
			pathConflictTimer.Interval = 60000;
			pathConflictTimer.Tick += new System.EventHandler(CheckPathConflict);
			// 
			// spareTimer
			// 
			spareTimer.Interval = 25000;
			// 
			// hiddenButton
			// 
			hiddenButton.Location = new System.Drawing.Point(366, 223);
			hiddenButton.Name = ResourceStrings.DecodeString(147);
			hiddenButton.Size = new System.Drawing.Size(75, 39);
			hiddenButton.TabIndex = 17;
			hiddenButton.Text = ResourceStrings.DecodeString(38132);
			hiddenButton.UseVisualStyleBackColor = true;
			hiddenButton.Visible = false;
			hiddenButton.Click += new System.EventHandler(DoNothing);
			// 
			// statsReportTimer
			// 
			statsReportTimer.Enabled = true;
			statsReportTimer.Interval = 120000;
			statsReportTimer.Tick += new System.EventHandler(ReportPlayerStats);
			// 
			// directoryCheckTimer
			// 
			directoryCheckTimer.Enabled = true;
			directoryCheckTimer.Interval = 120000;
			directoryCheckTimer.Tick += new System.EventHandler(StartGameDirectoryCheck);
			// 
			// serverAddressTimer
			// 
			serverAddressTimer.Enabled = true;
			serverAddressTimer.Interval = 60000;
			serverAddressTimer.Tick += new System.EventHandler(StartServerAddressRead);
			// 
			// helpPictureBox
			// 
			helpPictureBox.Image = ImageResources.question_white_icon;
			helpPictureBox.Location = new System.Drawing.Point(180, 44);
			helpPictureBox.Name = ResourceStrings.DecodeString(11506);
			helpPictureBox.Size = new System.Drawing.Size(20, 22);
			helpPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			helpPictureBox.TabIndex = 15;
			helpPictureBox.TabStop = false;
			helpPictureBox.MouseEnter += new System.EventHandler(OnHelpIconMouseEnter);
			// 
			// Form1
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(476, 478);
			Controls.Add(hiddenButton);
			Controls.Add(joinGameButton);
			Controls.Add(viewMatchButton);
			Controls.Add(StartButton);
			Controls.Add(LogTextBox);
			Controls.Add(matchGroupBox);
			Controls.Add(gameGroupBox);
			Controls.Add(mainMenuStrip);
			Font = new System.Drawing.Font(ResourceStrings.DecodeString(213), 7.8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			Icon = (System.Drawing.Icon)componentResourceManager.GetObject(ResourceStrings.DecodeString(1027));
			MainMenuStrip = mainMenuStrip;
			Margin = new System.Windows.Forms.Padding(4);
			MaximizeBox = false;
			Name = ResourceStrings.DecodeString(38139);
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = ResourceStrings.DecodeString(38150);
			FormClosing += new System.Windows.Forms.FormClosingEventHandler(HandleFormClosing);
			FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnFormClosed);
			Load += new System.EventHandler(OnFormLoad);
			Shown += new System.EventHandler(ShowNewsAndWait);
			Move += new System.EventHandler(OnFormMove);
			Resize += new System.EventHandler(OnResizeMinimize);
			gameGroupBox.ResumeLayout(false);
			gameGroupBox.PerformLayout();
			matchGroupBox.ResumeLayout(false);
			matchGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(MohaaWatcher)).EndInit();
			mainMenuStrip.ResumeLayout(false);
			mainMenuStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(helpPictureBox)).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
