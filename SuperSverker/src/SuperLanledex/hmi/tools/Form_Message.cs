/*
 * Provides a borderless, topmost replacement for the standard message box. The constructor sets
 * the caption and text, shows buttons for the chosen button set, and picks an icon image and form
 * background color for the icon type. Each visible button carries its DialogResult in Tag, and the
 * shared OK handler reads that Tag, sets the result and closes the form. Show builds the form,
 * runs it modally and disposes it.
 */
#pragma warning disable 1591
using System;
using System.Windows.Forms;
using System.Drawing;
using SuperSverker.hmi;

namespace SuperLanledex.hmi.tools
{
    public partial class Form_Message : System.Windows.Forms.Form
    {
        public Form_Message()
        {
            InitializeComponent();
        }
        public Form_Message(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton):
            this()
        {
            textLabel.Text = text;
            captionLabel.Text = caption;
            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    // With one button, Error or Question shows the Close image and other icons
                    // show Confirm, but the result is OK either way.
                    rightButton.ImageName = (icon == MessageBoxIcon.Error || icon == MessageBoxIcon.Question) ? "Close_110x50" : "Confirm_110x50";
                    rightButton.Tag = DialogResult.OK;
                    rightButton.Visible = true;
                    break;
                case MessageBoxButtons.YesNo:
                    leftButton.ImageName = "Close_110x50";
                    leftButton.Tag = DialogResult.No;
                    leftButton.Visible = true;
                    rightButton.ImageName = "Confirm_110x50";
                    rightButton.Tag = DialogResult.Yes;
                    rightButton.Visible = true;
                    break;
                default:
                    // Any other set, such as OKCancel, throws before the form is shown, so the
                    // middle button is never made visible here.
                    throw new NotImplementedException(buttons.ToString());
            }
            // The white inner panel is inset 4 pixels, so this color shows as a frame; for a value
            // outside these cases the designer's red background and empty picture stay.
            switch (icon)
            {
                case MessageBoxIcon.Question:
                    pictureBox1.Image = Images.Fatal_48x48;
                    BackColor = Color.Black;
                    break;
                case MessageBoxIcon.Error:
                    pictureBox1.Image = Images.Error_48x48;
                    BackColor = Color.Red;
                    break;
                case MessageBoxIcon.Exclamation:
                    pictureBox1.Image = Images.Warning_48x48;
                    BackColor = Color.Yellow;
                    break;
                case MessageBoxIcon.Information:
                    pictureBox1.Image = Images.Info_48x48;
                    BackColor = Color.Blue;
                    break;
                case MessageBoxIcon.None:
                    pictureBox1.Image = null;
                    BackColor = Color.Green;
                    break;
            }
        }
        protected override void OnLoad(EventArgs e)
        {
            // Start position is Manual, so this fixed rectangle is where the dialog appears, at
            // the same 400 by 320 size as the client area.
            Bounds = new Rectangle(120, 80, 400, 320);
            base.OnLoad(e);
        }

        private void OK(object sender, EventArgs e)
        {
            Control ctrl = sender as Control;
            // A button with no Tag yields None.
            DialogResult = ctrl.Tag != null ? (DialogResult)ctrl.Tag : DialogResult.None;
            Close();
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            // ShowDialog does not dispose the form on close, so the using block releases it after
            // the result is read.
            using (Form_Message form = new Form_Message(text, caption, buttons, icon, defaultButton))
            {
                return form.ShowDialog();
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless the designer adds components to it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
#pragma warning restore 1591
