namespace MOHAAC
{
	using System.Windows.Forms;

	public sealed partial class Form1 : Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox pathTextBox;
		private System.Windows.Forms.GroupBox gameGroupBox;
		private System.Windows.Forms.Button saveConfigButton;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.Label pathLabel;
		private System.Windows.Forms.GroupBox matchGroupBox;
		private System.Windows.Forms.TextBox MatchIdTextBox;
		private System.Windows.Forms.Label matchIdLabel;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.RichTextBox LogTextBox;
		private System.Windows.Forms.Timer ProcessCheckTimer;
		private System.Windows.Forms.Timer ChatPollTimer;
		private System.Windows.Forms.Timer SpeechTimer;
		private System.Windows.Forms.Button StartButton;
		private System.Windows.Forms.Button viewMatchButton;
		private System.Windows.Forms.NotifyIcon TrayIcon;
		private System.Windows.Forms.Timer OverlayTimer;
		private System.Windows.Forms.Timer StatusTimer;
		private System.IO.FileSystemWatcher MohaaWatcher;
		private System.Windows.Forms.Timer RefreshTimer;
		private System.Windows.Forms.NotifyIcon TrayIcon2;
		private System.Windows.Forms.Timer HotkeyTimer;
		private System.Windows.Forms.Button joinGameButton;
		private System.Windows.Forms.MenuStrip mainMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem mainMenuItem;
		private System.Windows.Forms.ToolStripMenuItem optionsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem minimizeMenuItem;
		private System.Windows.Forms.ToolStripMenuItem autoMessageMenuItem;
		private System.Windows.Forms.ToolStripMenuItem AutoSendMenuItem;
		private System.Windows.Forms.ToolStripMenuItem notifyMenuItem;
		private System.Windows.Forms.ToolStripMenuItem SpeechHotkeyMenu;
		private System.Windows.Forms.ToolStripMenuItem speechKeyAssignMenuItem;
		private System.Windows.Forms.ToolStripMenuItem OverlayHotkeyMenu;
		private System.Windows.Forms.ToolStripMenuItem coordsOverlayMenuItem;
		private System.Windows.Forms.ToolStripMenuItem overlayKeyAssignMenuItem;
		private System.Windows.Forms.ToolStripMenuItem playSoundMenuItem;
		private System.Windows.Forms.ToolStripMenuItem ModMenuItem;
		private System.Windows.Forms.ToolStripMenuItem LoggingMenuItem;
		private System.Windows.Forms.ToolStripMenuItem loggingOptionMenuItem;
		private System.Windows.Forms.ToolStripMenuItem gameToolsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem infractionFixerMenuItem;
		private System.Windows.Forms.ToolStripMenuItem configureGameMenuItem;
		private System.Windows.Forms.ToolStripMenuItem makeMeStockMenuItem;
		private System.Windows.Forms.ToolStripMenuItem installFileMenuItem;
		private System.Windows.Forms.ToolStripMenuItem demoMenuItem;
		private System.Windows.Forms.ToolStripMenuItem demoProtectionMenuItem;
		private System.Windows.Forms.ToolStripMenuItem unprotectDemoMenuItem;
		private System.Windows.Forms.ToolStripMenuItem resolutionMenuItem;
		private System.Windows.Forms.ToolStripMenuItem resetConfigMenuItem;
		private System.Windows.Forms.ToolStripMenuItem setupMatchMenuItem;
		private System.Windows.Forms.ToolStripMenuItem rconBroadcastMenuItem;
		private System.Windows.Forms.ToolStripMenuItem optimizerMenuItem;
		private System.Windows.Forms.ToolStripMenuItem downloadMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mohaaCidMenuItem;
		private System.Windows.Forms.ToolStripMenuItem reportProblemMenuItem;
		private System.Windows.Forms.ToolStripMenuItem accountMenu;
		private System.Windows.Forms.ToolStripMenuItem accountStatusMenuItem;
		private System.Windows.Forms.ToolStripMenuItem changePasswordMenuItem;
		private System.Windows.Forms.ToolStripMenuItem extrasMenu;
		private System.Windows.Forms.ToolStripMenuItem handEyeTrainerMenuItem;
		private System.Windows.Forms.ToolStripMenuItem downloadFileMenuItem;
		private System.Windows.Forms.Timer LogWatchTimer;
		private System.ComponentModel.BackgroundWorker sleepWorker;
		private System.Windows.Forms.Timer alertSoundTimer;
		private System.Windows.Forms.Timer WatchTimer;
		private System.Windows.Forms.Timer pathConflictTimer;
		private System.Windows.Forms.Timer spareTimer;
		private System.Windows.Forms.Button hiddenButton;
		private System.Windows.Forms.Timer statsReportTimer;
		private System.Windows.Forms.Timer directoryCheckTimer;
		private System.Windows.Forms.Timer serverAddressTimer;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.PictureBox helpPictureBox;

		public Form1()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
