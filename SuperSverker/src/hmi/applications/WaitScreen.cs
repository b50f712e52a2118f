/*
 * Shows a title and "Please wait!" while the handlers attached through CalibrateEventHandler run
 * on a worker thread, which the form's Load event starts. When the handlers return, the worker
 * uses Invoke to run EnableCloseButton on the UI thread. That method recolors the close button and
 * then calls CloseForm, so the form closes itself without waiting for a click. SetTitle may be
 * called from any thread, because it marshals to the UI thread through the upbt delegate when
 * needed.
 */
using SuperSverker.hmi.controls.buttons;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SuperSverker.hmi.applications
{
    public class WaitScreen : Form
    {
        private System.ComponentModel.IContainer components;
        private Label label_screenTitle;
        private Label label_wait;
        private Button button_close;

        /// <summary>
        /// Backing field for CalibrateEventHandler; it is raised once on the worker thread, so its
        /// handlers must not touch controls directly.
        /// </summary>
        private event EventHandler CalibrateEvent = null;
        private delegate void UpdateProgressBarTitle(String title);
        /// <summary>
        /// Bound to SetTitle in the constructor, so a call from another thread re-enters SetTitle
        /// on the UI thread.
        /// </summary>
        private UpdateProgressBarTitle upbt;

        private Thread thread;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label_screenTitle = new System.Windows.Forms.Label();
            this.label_wait = new System.Windows.Forms.Label();
            this.button_close = new System.Windows.Forms.Button();
            this.SuspendLayout();

            // label_screenTitle
            this.label_screenTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(240)))));
            this.label_screenTitle.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Bold);
            this.label_screenTitle.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label_screenTitle.Location = new System.Drawing.Point(3, 23);
            this.label_screenTitle.Name = "label_screenTitle";
            this.label_screenTitle.Size = new System.Drawing.Size(442, 42);
            this.label_screenTitle.Text = "INITIATING TEST...";
            this.label_screenTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;

            // label_wait
            this.label_wait.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Italic);
            this.label_wait.ForeColor = System.Drawing.Color.Red;
            this.label_wait.Location = new System.Drawing.Point(3, 74);
            this.label_wait.Name = "label_wait";
            this.label_wait.Size = new System.Drawing.Size(442, 26);
            this.label_wait.Text = "Please wait!";
            this.label_wait.TextAlign = System.Drawing.ContentAlignment.TopCenter;

            // button_close
            this.button_close.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.button_close.Location = new System.Drawing.Point(6, 103);
            this.button_close.Name = "button_close";
            this.button_close.Size = new System.Drawing.Size(442, 64);
            this.button_close.TabIndex = 3;
            this.button_close.Text = "CLOSE";
            this.button_close.Visible = false;
            this.button_close.Click += new System.EventHandler(this.button_close_Click);

            // WaitScreen
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(448, 172);
            this.ControlBox = false;
            this.Controls.Add(this.button_close);
            this.Controls.Add(this.label_wait);
            this.Controls.Add(this.label_screenTitle);
            this.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular);
            this.Name = "WaitScreen";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Sverker 900 - Relay Tester";

            this.ResumeLayout(false);
        }

        public event EventHandler CalibrateEventHandler
        {
            add { CalibrateEvent += value; }
            remove { CalibrateEvent -= value; }
        }

        public WaitScreen(String title)
        {
            InitializeComponent();
            label_screenTitle.Text = title;
            upbt = new UpdateProgressBarTitle(SetTitle);
            // The close button starts hidden and disabled, and EnableCloseButton changes only its
            // colors.
            button_close.Enabled = false;
            thread = new Thread(new ThreadStart(UpdateScreen));
            // Started once the form shows, so the caller's CalibrateEventHandler is attached and the
            // handle that Invoke needs exists.
            this.Load += (sender, e) => thread.Start();
        }

        private void UpdateScreen() 
        {
            // Without any handler attached, the form still goes on to close.
            if (CalibrateEvent != null)
                this.CalibrateEvent(this, null);
            Invoke(new Action(EnableCloseButton));
            Invoke(new Action(UpdateWaitLabel));
        }

        private void UpdateWaitLabel()
        {
            this.label_wait.Text = "DONE!";
        }

        private void EnableCloseButton()
        {
            this.button_close.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(240)))));
            this.button_close.ForeColor = Color.White;
            CloseForm();
        }

        public void SetTitle(string title) 
        {
            if (label_screenTitle.InvokeRequired)
            {
                Invoke(upbt, new Object[] { title });
            }
            else             
            {
                label_screenTitle.Text = title;
            }
        }

        public void CloseForm()
        {
            if (this.thread != null)
            {
                this.thread.Abort();
            }
            this.Close();
        }
        
        private void button_close_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
