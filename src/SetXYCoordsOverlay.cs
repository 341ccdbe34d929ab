/*
 * Shows a small fixed-size dialog where the user types X and Y coordinates, sees each field turn
 * green or salmon as it is validated, and saves both to a config file. On load the saved values
 * are written into the text boxes, which fires the same validation as typing. A timer keeps
 * refreshing a read-only box with the current mouse position so the user can read coordinates off
 * the screen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Support;

namespace MOHAAC
{
	public sealed class SetXYCoordsOverlay : Form
	{
		/// <summary>
		/// Owns the timer, so disposing the form also stops and releases it.
		/// </summary>
		private IContainer components;
		private GroupBox coordinatesGroup;
		private Button saveBtn;
		private Label yLabel;
		private Label xLabel;
		private TextBox y;
		private TextBox x;
		private GroupBox infoGroup;
		private RichTextBox infoText;
		private GroupBox previewGroup;
		private PictureBox previewPicture;
		private TextBox curcor;
		private Label curcorLabel;
		private Timer timer1;

		/// <summary>
		/// Both load and save go through this one instance, so they use the same file.
		/// </summary>
		private readonly Config Config = new Config { cfgFile = "Overlays/SetXYCoordsOverlay.cfg" };

		public SetXYCoordsOverlay()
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

		private void InitializeComponent()
		{
			components = new Container();
			coordinatesGroup = new GroupBox();
			saveBtn = new Button();
			yLabel = new Label();
			xLabel = new Label();
			y = new TextBox();
			x = new TextBox();
			infoGroup = new GroupBox();
			curcor = new TextBox();
			curcorLabel = new Label();
			infoText = new RichTextBox();
			previewGroup = new GroupBox();
			timer1 = new Timer(components);
			previewPicture = new PictureBox();
			coordinatesGroup.SuspendLayout();
			infoGroup.SuspendLayout();
			previewGroup.SuspendLayout();
			((ISupportInitialize)previewPicture).BeginInit();
			SuspendLayout();

			coordinatesGroup.Controls.Add(saveBtn);
			coordinatesGroup.Controls.Add(yLabel);
			coordinatesGroup.Controls.Add(xLabel);
			coordinatesGroup.Controls.Add(y);
			coordinatesGroup.Controls.Add(x);
			coordinatesGroup.Location = new Point(55, 12);
			coordinatesGroup.Name = ResourceStrings.DecodeString(885);
			coordinatesGroup.Size = new Size(259, 130);
			coordinatesGroup.TabIndex = 0;
			coordinatesGroup.TabStop = false;
			coordinatesGroup.Text = ResourceStrings.DecodeString(81353);

			saveBtn.Location = new Point(93, 102);
			saveBtn.Name = ResourceStrings.DecodeString(1);
			saveBtn.Size = new Size(75, 23);
			saveBtn.TabIndex = 4;
			saveBtn.Text = ResourceStrings.DecodeString(5207);
			saveBtn.UseVisualStyleBackColor = true;
			saveBtn.Click += SaveBtn_Click;

			yLabel.AutoSize = true;
			yLabel.Location = new Point(95, 74);
			yLabel.Name = ResourceStrings.DecodeString(805);
			yLabel.Size = new Size(18, 17);
			yLabel.TabIndex = 3;
			yLabel.Text = ResourceStrings.DecodeString(81384);

			xLabel.AutoSize = true;
			xLabel.Location = new Point(95, 30);
			xLabel.Name = ResourceStrings.DecodeString(771);
			xLabel.Size = new Size(18, 17);
			xLabel.TabIndex = 2;
			xLabel.Text = ResourceStrings.DecodeString(34335);

			y.Location = new Point(118, 71);
			y.Name = ResourceStrings.DecodeString(927);
			y.Size = new Size(39, 22);
			y.TabIndex = 1;
			y.TextChanged += Y_TextChanged;

			x.Location = new Point(118, 30);
			x.Name = ResourceStrings.DecodeString(944);
			x.Size = new Size(39, 22);
			x.TabIndex = 0;
			x.TextChanged += X_TextChanged;

			infoGroup.Controls.Add(curcor);
			infoGroup.Controls.Add(curcorLabel);
			infoGroup.Controls.Add(infoText);
			infoGroup.Location = new Point(55, 148);
			infoGroup.Name = ResourceStrings.DecodeString(961);
			infoGroup.Size = new Size(259, 167);
			infoGroup.TabIndex = 1;
			infoGroup.TabStop = false;
			infoGroup.Text = ResourceStrings.DecodeString(904);

			curcor.Location = new Point(118, 125);
			curcor.Name = ResourceStrings.DecodeString(997);
			curcor.ReadOnly = true;
			curcor.Size = new Size(100, 22);
			curcor.TabIndex = 4;

			curcorLabel.AutoSize = true;
			curcorLabel.Location = new Point(11, 125);
			curcorLabel.Name = ResourceStrings.DecodeString(841);
			curcorLabel.Size = new Size(109, 17);
			curcorLabel.TabIndex = 3;
			curcorLabel.Text = ResourceStrings.DecodeString(81387);

			infoText.Location = new Point(14, 25);
			infoText.Name = ResourceStrings.DecodeString(2340);
			infoText.ReadOnly = true;
			infoText.Size = new Size(231, 81);
			infoText.TabIndex = 0;
			infoText.Text = ResourceStrings.DecodeString(81418);

			previewGroup.Controls.Add(previewPicture);
			previewGroup.Location = new Point(55, 321);
			previewGroup.Name = ResourceStrings.DecodeString(12592);
			previewGroup.Size = new Size(284, 291);
			previewGroup.TabIndex = 1;
			previewGroup.TabStop = false;
			previewGroup.Text = ResourceStrings.DecodeString(81804);

			timer1.Enabled = true;
			timer1.Interval = 10;
			timer1.Tick += Timer1_Tick;

			previewPicture.BorderStyle = BorderStyle.Fixed3D;
			previewPicture.Cursor = Cursors.Cross;
			previewPicture.Image = ImageResources.XYCoords;
			previewPicture.Location = new Point(3, 18);
			previewPicture.Name = ResourceStrings.DecodeString(25887);
			previewPicture.Size = new Size(275, 267);
			previewPicture.TabIndex = 0;
			previewPicture.TabStop = false;

			AutoScaleDimensions = new SizeF(8f, 16f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(362, 622);
			Controls.Add(previewGroup);
			Controls.Add(infoGroup);
			Controls.Add(coordinatesGroup);
			Font = new Font(ResourceStrings.DecodeString(213), 7.8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = ResourceStrings.DecodeString(81827);
			ShowIcon = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = ResourceStrings.DecodeString(81864);
			Load += SetXYCoordsOverlay_Load;

			coordinatesGroup.ResumeLayout(false);
			coordinatesGroup.PerformLayout();
			infoGroup.ResumeLayout(false);
			infoGroup.PerformLayout();
			previewGroup.ResumeLayout(false);
			((ISupportInitialize)previewPicture).EndInit();
			ResumeLayout(false);
		}

		// BUTTON CLICK (SAVE)
		private void SaveBtn_Click(object sender, EventArgs e)
		{
			// Save is gated on the background colour set by the TextChanged handlers, which accept
			// only whole numbers in the ranges of the message below.
			if (x.BackColor == Color.LightGreen && y.BackColor == Color.LightGreen && !String.IsNullOrEmpty(x.Text) && !String.IsNullOrEmpty(y.Text))
			{
				Config.SetValue("XCOORD", !String.IsNullOrEmpty(x.Text) ? x.Text : "0");
				Config.SetValue("YCOORD", !String.IsNullOrEmpty(y.Text) ? y.Text : "0");
				Dispose();
				Close();
			}
			else MessageBox.Show("Your input is invalid.\nPlease ensure that both values\nare numeric and between\n0 - 10999 (X) and\n0 - 8999 (Y).", @"Input Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		// TEXT CHANGED (Y)
		private void Y_TextChanged(object sender, EventArgs e) => y.BackColor = Int32.TryParse(y.Text, out int value) && value >= 0 && value <= 8999 ? Color.LightGreen : Color.LightSalmon;

		// TEXT CHANGED (X)
		private void X_TextChanged(object sender, EventArgs e) => x.BackColor = Int32.TryParse(x.Text, out int value) && value >= 0 && value <= 10999 ? Color.LightGreen : Color.LightSalmon;

		// TIMER TICK
		private void Timer1_Tick(object sender, EventArgs e)
		{
			// Runs every 10 ms while the form is open because the timer starts enabled.
			Point cursor = MouseHelper.GetCurrentCursorPosition();
			curcor.Text = $@"{cursor.X},{cursor.Y}";
		}

		// FORM LOAD
		private void SetXYCoordsOverlay_Load(object sender, EventArgs e)
		{
			// Setting Text raises TextChanged, so loaded values are coloured at once; an empty or
			// non-numeric value turns the box salmon and blocks saving until it is corrected.
			x.Text = Config.GetValue("XCOORD");
			y.Text = Config.GetValue("YCOORD");
		}
	}
}
