/*
 * Modal yes/no box. ConfirmAction joins the given lines into one label, wraps the control in a
 * GenericToolsForm and shows it as a dialog. Each button's button_event handler sets the hosting
 * form's DialogResult, which ends ShowDialog, and ConfirmAction returns true only for Yes. Past
 * four lines, the constructor grows the box and moves the buttons down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SuperSverker.hmi.controls.buttons.Confirmation;
using SuperSverker.hmi.controls;

namespace SuperSverker.hmi.tools
{
    public class ConfirmationMessageBox : UserControl
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label labelInformation;
        private Confirm_110x50 confirm_110x501;
        private Close_110x50 close_110x501;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelInformation = new System.Windows.Forms.Label();
            this.close_110x501 = new Close_110x50();
            this.confirm_110x501 = new Confirm_110x50();
            this.SuspendLayout();
            // 
            // labelInformation
            // 
            this.labelInformation.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelInformation.Location = new System.Drawing.Point(28, 11);
            this.labelInformation.Name = "labelInformation";
            this.labelInformation.Size = new System.Drawing.Size(340, 92);
            // 
            // close_110x501
            // 
            this.close_110x501.Location = new System.Drawing.Point(28, 118);
            this.close_110x501.Name = "close_110x501";
            this.close_110x501.Size = new System.Drawing.Size(110, 50);
            this.close_110x501.TabIndex = 6;
            this.close_110x501.button_event += new controls.buttons.ConfirmationImageButton.ConfirmationActionEventHandler(this.close_110x501_button_event);
            this.close_110x501.Click += new System.EventHandler(this.close_110x501_Click);
            // 
            // confirm_110x501
            // 
            this.confirm_110x501.Location = new System.Drawing.Point(258, 118);
            this.confirm_110x501.Name = "confirm_110x501";
            this.confirm_110x501.Size = new System.Drawing.Size(110, 50);
            this.confirm_110x501.TabIndex = 4;
            this.confirm_110x501.button_event += new controls.buttons.ConfirmationImageButton.ConfirmationActionEventHandler(this.confirm_110x501_button_event);
            this.confirm_110x501.Click += new System.EventHandler(this.confirm_110x501_Click);
            // 
            // ConfirmationMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.Controls.Add(this.close_110x501);
            this.Controls.Add(this.confirm_110x501);
            this.Controls.Add(this.labelInformation);
            this.Name = "ConfirmationMessageBox";
            this.Size = new System.Drawing.Size(400, 180);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Null entries add no text, and a newline is appended whenever the following entry is
        /// non-null. So ["a", null, "b"] gives "a" and "b" on two rows.
        /// </summary>
        public ConfirmationMessageBox(List<string> messages)
        {
            InitializeComponent();
            string message = string.Empty;
            int rowCount = 0;
            for (int i = 0; i < messages.Count; ++i)
            {
                if (messages[i] != null)
                {
                    ++rowCount;
                    message += messages[i];
                }
                if (i + 1 < messages.Count && messages[i + 1] != null)
                {
                    message += Environment.NewLine;
                }
            }
            // rowCount counts non-null entries, not wrapped lines or embedded line breaks. Each
            // row past four adds a quarter of the label height plus one: with a height of 92 that
            // is 24 px. So six rows add 48 px, shift the box up 24 to keep it centered on its old
            // spot, and move both buttons down 48.
            rowCount -= 4;
            if (rowCount > 0) //If more then 4 rowes
            {
                int diff = (labelInformation.Size.Height / 4)+1;
                labelInformation.Size = new System.Drawing.Size(labelInformation.Width, labelInformation.Height + rowCount * diff);
                this.Size = new System.Drawing.Size(this.Width, this.Height + rowCount * diff);
                this.Location = new System.Drawing.Point(this.Location.X, this.Location.Y - (rowCount * diff / 2));
                close_110x501.Location = new System.Drawing.Point(close_110x501.Location.X, close_110x501.Location.Y + (rowCount * diff));
                confirm_110x501.Location = new System.Drawing.Point(confirm_110x501.Location.X, confirm_110x501.Location.Y + (rowCount * diff));
            }
            labelInformation.Text = message;

        }

        /// <summary>
        /// Setting the parent form's DialogResult closes the modal dialog. The control must sit
        /// directly inside a Form for this to work.
        /// </summary>
        private void confirm_110x501_button_event(controls.buttons.ConfirmationImageButton sender)
        {
            (Parent as Form).DialogResult = DialogResult.Yes;
        }

        private void close_110x501_button_event(controls.buttons.ConfirmationImageButton sender)
        {
            (Parent as Form).DialogResult = DialogResult.No;
        }

        /// <summary>
        /// Any close other than the confirm button, including the close button, returns false. The
        /// using block disposes the form afterward.
        /// </summary>
        public static bool ConfirmAction(params string[] messages)
        {
            // Show message asking if user really wnats to proceed
            using (GenericToolsForm<ConfirmationMessageBox> confirmationBox = new GenericToolsForm<ConfirmationMessageBox>(new ConfirmationMessageBox(messages.ToList<string>())))
            {
                return (confirmationBox.ShowDialog() == DialogResult.Yes);
            }           
        }

        private void confirm_110x501_Click(object sender, EventArgs e)
        {

        }

        private void close_110x501_Click(object sender, EventArgs e)
        {

        }

    }
}
