/*
 * Shows a small fixed-size window with one text box and an Add button, and closes it when the
 * button is clicked or Return is pressed in the box. The caller reads the typed value through
 * GetItem once the window has closed.
 */
namespace MOHAAC {
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// AddItemDialog is a form with one textbox and one button.
    /// </summary>
    public sealed class AddItemDialog: Form {
        /// <summary>
        /// Container for components.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The only input field; its KeyDown event is wired to AddItemDialogKeyDown, so pressing
        /// Return here closes the form.
        /// </summary>
        private TextBox InputtedValue;

        /// <summary>
        /// Its Click closes the form without setting DialogResult, so the button, Return and the
        /// window's close box all end the dialog the same way.
        /// </summary>
        private Button AcceptInput;

        /// <summary>
        /// Constructor for the AddItemDialog class.
        /// </summary>
        public AddItemDialog() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Return the data that is encapsaluted by the TextBox.
        /// </summary>
        /// <value>AddItemDialog text box value.</value>
        public string GetItem {
            get {
                // Returns the box's text exactly as typed, which is an empty string if nothing was
                // entered; nothing is trimmed or checked here.
                return this.InputtedValue.Text;
            }
        }

        /// <summary>
        /// Close the dialog call this when required.
        /// </summary>
        /// <param name="sender">Sender is objectified.</param>
        /// <param name="e">All event arguments (unused).</param>
        private void AcceptInputClick(object sender, EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Determines if the key return was pressed.
        /// </summary>
        /// <param name="sender">Sender is objectified.</param>
        /// <param name="e">All event arguments.</param>
        private void AddItemDialogKeyDown(object sender, KeyEventArgs e) {
            // Only Return closes the dialog; every other key reaches the text box as usual.
            if(e.KeyCode == Keys.Return) {
                this.Close();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            // components is never assigned in InitializeComponent, so this branch is skipped; the
            // controls are disposed by base.Dispose through the form's Controls collection.
            if(disposing && (this.components != null)) {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the components.
        /// </summary>
        private void InitializeComponent() {
            this.InputtedValue = new TextBox();
            this.AcceptInput = new Button();
            this.SuspendLayout();

            // InputtedValue
            this.InputtedValue.Font = new System.Drawing.Font("Tahoma", 7.8F,
                                                              System.Drawing.FontStyle.Regular,
                                                              System.Drawing.GraphicsUnit.Point, (byte) (0));
            this.InputtedValue.Location = new System.Drawing.Point(61, 17);
            this.InputtedValue.Margin = new Padding(4, 4, 4, 4);
            this.InputtedValue.Name = "InputtedValue";
            this.InputtedValue.Size = new System.Drawing.Size(120, 22);
            this.InputtedValue.TabIndex = 0;
            this.InputtedValue.KeyDown += new KeyEventHandler(this.AddItemDialogKeyDown);

            // AcceptInput
            this.AcceptInput.Font = new System.Drawing.Font("Tahoma", 7.8F,
                                                            System.Drawing.FontStyle.Regular,
                                                            System.Drawing.GraphicsUnit.Point, (byte) (0));
            this.AcceptInput.Location = new System.Drawing.Point(80, 48);
            this.AcceptInput.Margin = new Padding(4, 4, 4, 4);
            this.AcceptInput.Name = "AcceptInput";
            this.AcceptInput.Size = new System.Drawing.Size(83, 25);
            this.AcceptInput.TabIndex = 1;
            this.AcceptInput.Text = "Add";
            this.AcceptInput.UseVisualStyleBackColor = true;
            this.AcceptInput.Click += new EventHandler(this.AcceptInputClick);

            // AddItemDialog
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(247, 82);
            this.Controls.Add(this.AcceptInput);
            this.Controls.Add(this.InputtedValue);
            this.Font = new System.Drawing.Font("Tahoma", 7.8F,
                                                System.Drawing.FontStyle.Regular,
                                                System.Drawing.GraphicsUnit.Point, (byte) (0));
            this.Margin = new Padding(4, 4, 4, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddItemDialog";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Add";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
