/*
 * Shows four configuration panels, one per image button in a top strip of four radio-style
 * buttons. Checking a button shows its panel and its highlight label and hides the other three.
 * Ticking a panel's on checkbox sets the matching button's On state. The ok button on any panel
 * closes the form, and on load the borderless window is placed in the middle of a 640x480 area.
 */
#region Using

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace SuperLanledex.hmi.tools
{
    public partial class Form_BiConfig : Form
    {
        public Form_BiConfig()
        {
            InitializeComponent();

            // fill
            biConfigPanel4.Dock = biConfigPanel3.Dock = biConfigPanel2.Dock = biConfigPanel1.Dock = DockStyle.Fill;

            // link change events
            biConfigPanel1.onCheckBox.CheckedChanged += onCheckBox_CheckedChanged;
            biConfigPanel2.onCheckBox.CheckedChanged += onCheckBox_CheckedChanged;
            biConfigPanel3.onCheckBox.CheckedChanged += onCheckBox_CheckedChanged;
            biConfigPanel4.onCheckBox.CheckedChanged += onCheckBox_CheckedChanged;

            // link ok button events
            biConfigPanel1.okButton.Click += okButton_Click;
            biConfigPanel2.okButton.Click += okButton_Click;
            biConfigPanel3.okButton.Click += okButton_Click;
            biConfigPanel4.okButton.Click += okButton_Click;
        }

        /// <summary>
        /// Shared by all four checkboxes: it ignores the sender and copies every panel's checkbox
        /// into its button, so all four buttons stay in step whichever box changed.
        /// </summary>
        private void onCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.imageButton1.On = this.biConfigPanel1.onCheckBox.Checked;
            this.imageButton2.On = this.biConfigPanel2.onCheckBox.Checked;
            this.imageButton3.On = this.biConfigPanel3.onCheckBox.Checked;
            this.imageButton4.On = this.biConfigPanel4.onCheckBox.Checked;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shared by all four buttons: each panel and its label follow their own button's Checked
        /// state. Because the buttons use the radio style, one panel is normally left showing.
        /// </summary>
        private void imageButton_CheckedChanged(object sender, EventArgs e)
        {
            this.biConfigPanel1.Visible = label1.Visible = this.imageButton1.Checked;
            this.biConfigPanel2.Visible = label2.Visible = this.imageButton2.Checked;
            this.biConfigPanel3.Visible = label3.Visible = this.imageButton3.Checked;
            this.biConfigPanel4.Visible = label4.Visible = this.imageButton4.Checked;
        }

        protected override void OnLoad(EventArgs e)
        {
            Size size = new Size(442, 352);
            // Centers the fixed size in 640x480: (640-442)/2 = 99 and (480-352)/2 = 64, giving
            // bounds (99, 64, 442, 352).
            base.Bounds = new Rectangle((640 - size.Width) / 2, (480 - size.Height) / 2, size.Width, size.Height);

            base.OnLoad(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
