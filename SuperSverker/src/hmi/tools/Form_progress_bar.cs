/*
 * Always-on-top dialog with no control box that holds a single public ProgressBar and opens at a
 * fixed screen position. Callers drive the progress through the exposed progressBar field.
 */
using System.Drawing;
using System.Windows.Forms;
using SuperSverker;
namespace SuperSverker.hmi.tools
{
    public class Form_progress_bar : Form
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        
        private void InitializeComponent()
        {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(31, 25);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(425, 20);
            this.progressBar.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            // 
            // Form_progress_bar
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ControlBox = false;
            this.Controls.Add(this.progressBar);
            this.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Location = new System.Drawing.Point(78, 210);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_progress_bar";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Form_progress_bar";
            // Set after Text, which brings a caption: the client keeps this size.
            this.ClientSize = new System.Drawing.Size(481, 48);
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        #endregion
        public ProgressBar progressBar;
        public Form_progress_bar()
        {
            InitializeComponent();
        }
    }
}
