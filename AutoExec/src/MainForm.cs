/*
 * Shows a fixed-size, always-on-top window that switches between a scrolling status log and a
 * message with up to two answer buttons, plus a separate OK button and a progress bar. Events from
 * an HMIMsg reach DeviceToHmiCallbackListener once AddListener subscribes, and each is sent by its
 * Type code to one handler. Every handler checks InvokeRequired and, off the UI thread, runs
 * itself again on that thread through Invoke, so only the UI thread touches controls. Button
 * clicks send the clicked button's text back through messenger.HMIResponse and return the form to
 * the status view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AutoExec.Logic;
using LowLevel;
using System.Diagnostics;
using AutoExec;

namespace AutoExec
{
    public class MainForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private Button button_Yes;
        private Label label_text;
        private Button button_NO;
        private TextBox text_status;
        private Button button_OK;
        private ProgressBar downloadProgress;
        /// <summary>
        /// Set by AddListener and used by the click handlers, so AddListener must run before any
        /// button can be clicked.
        /// </summary>
        public HMIMsg messenger;
        /// <summary>
        /// Every handler reuses this field for the thread switch and overwrites it on each call.
        /// </summary>
        private HandleContextSwitch hcs;
        private delegate void HandleContextSwitch(UserActionEventArgs args);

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
            this.panel1 = new System.Windows.Forms.Panel();
            this.text_status = new System.Windows.Forms.TextBox();
            this.button_NO = new System.Windows.Forms.Button();
            this.button_Yes = new System.Windows.Forms.Button();
            this.label_text = new System.Windows.Forms.Label();
            this.button_OK = new System.Windows.Forms.Button();
            this.downloadProgress = new System.Windows.Forms.ProgressBar();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.text_status);
            this.panel1.Controls.Add(this.button_NO);
            this.panel1.Controls.Add(this.button_Yes);
            this.panel1.Controls.Add(this.label_text);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(640, 420);
            // 
            // text_status
            // 
            this.text_status.BackColor = System.Drawing.Color.White;
            this.text_status.Dock = System.Windows.Forms.DockStyle.Fill;
            this.text_status.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.text_status.Location = new System.Drawing.Point(0, 0);
            this.text_status.Multiline = true;
            this.text_status.Name = "text_status";
            this.text_status.ReadOnly = true;
            this.text_status.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.text_status.Size = new System.Drawing.Size(640, 420);
            this.text_status.TabIndex = 6;
            // 
            // button_NO
            // 
            this.button_NO.BackColor = System.Drawing.Color.Red;
            this.button_NO.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Regular);
            this.button_NO.Location = new System.Drawing.Point(419, 298);
            this.button_NO.Name = "button_NO";
            this.button_NO.Size = new System.Drawing.Size(121, 46);
            this.button_NO.TabIndex = 3;
            this.button_NO.Text = "B2";
            this.button_NO.Click += new System.EventHandler(this.button_NO_Click);
            // 
            // button_Yes
            // 
            this.button_Yes.BackColor = System.Drawing.Color.FromArgb(0, 192, 0);
            this.button_Yes.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Regular);
            this.button_Yes.Location = new System.Drawing.Point(100, 298);
            this.button_Yes.Name = "button_Yes";
            this.button_Yes.Size = new System.Drawing.Size(121, 46);
            this.button_Yes.TabIndex = 2;
            this.button_Yes.Text = "B1";
            this.button_Yes.Click += new System.EventHandler(this.button_Yes_Click);
            // 
            // label_text
            // 
            this.label_text.BackColor = System.Drawing.Color.White;
            this.label_text.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label_text.Location = new System.Drawing.Point(40, 47);
            this.label_text.Name = "label_text";
            this.label_text.Size = new System.Drawing.Size(560, 238);
            this.label_text.Text = "TEXT";
            this.label_text.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // button_OK
            // 
            this.button_OK.BackColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.button_OK.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Regular);
            this.button_OK.ForeColor = System.Drawing.Color.White;
            this.button_OK.Location = new System.Drawing.Point(254, 426);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(121, 46);
            this.button_OK.TabIndex = 3;
            this.button_OK.Text = "OK";
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // downloadProgress
            // 
            this.downloadProgress.Location = new System.Drawing.Point(126, 426);
            this.downloadProgress.Name = "downloadProgress";
            this.downloadProgress.Size = new System.Drawing.Size(403, 36);
            this.downloadProgress.Visible = false;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.downloadProgress);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.TopMost = true;
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region ------------------------------ Initiation of HMI ------------------------------

        public MainForm()
        {
            InitializeComponent();

            // Starts in the status view with the dialog controls and OK button hidden and
            // disabled, then clears the log text.
            initForm();
            this.text_status.Text = "";
        }

        /// <summary>
        /// Returns to the status view and zeroes the progress bar; the label color, font and
        /// background set by exitDialogForm are not restored here.
        /// </summary>
        private void initForm() // For status field
        {
            text_status.Visible = true;
            text_status.Enabled = true;

            label_text.Visible = false;
            button_NO.Visible = false;
            button_Yes.Visible = false;
            label_text.Enabled = false;
            button_NO.Enabled = false;
            button_Yes.Enabled = false;

            button_OK.Enabled = false;
            button_OK.Visible = false;

            downloadProgress.Value = 0;
            downloadProgress.Visible = false;
        }

        /// <summary>
        /// noButton chooses the layout: 1 centers Yes at x 254, 2 puts Yes at x 100 and shows No
        /// with texts[1], and any value above 0 shows Yes with texts[0]. texts must hold at least
        /// noButton entries or ElementAt throws; 0 or below shows only the message.
        /// </summary>
        private void initDialogForm(UserActionEventArgs evt)
        {
            this.text_status.Visible = false;
            this.text_status.Enabled = false;

            this.label_text.Visible = true;
            this.label_text.Text = evt.dialogData.dialogMsg;

            if (evt.dialogData.noButton == 1)
            {
                this.button_Yes.Location = new Point(254, 298); // Center
                this.button_Yes.Visible = true;
                this.button_Yes.Enabled = true;
                this.button_Yes.Text = evt.dialogData.texts.ElementAt(0);
            }

            if (evt.dialogData.noButton == 2)
            {
                // Moves Yes back to the left, since an earlier one-button dialog may have left it
                // centered.
                this.button_Yes.Location = new Point(100, 298);
                this.button_NO.Visible = true;
                this.button_NO.Enabled = true;
                this.button_NO.Text = evt.dialogData.texts.ElementAt(1);
            }

            if (evt.dialogData.noButton > 0)
            {
                this.button_Yes.Visible = true;
                this.button_Yes.Enabled = true;
                this.button_Yes.Text = evt.dialogData.texts.ElementAt(0);
            }


            this.label_text.Enabled = true;
            // Update repaints the label at once instead of waiting for the next paint cycle.
            this.label_text.Update();
        }

        /// <summary>
        /// Shows a large blue message without buttons; three leading blank lines push the text
        /// lower in the label. These style changes stay on the label for any later dialog.
        /// </summary>
        private void exitDialogForm(UserActionEventArgs evt)
        {
            this.text_status.Visible = false;
            this.text_status.Enabled = false;
            this.label_text.Visible = true;
            this.label_text.ForeColor = Color.Blue;
            this.label_text.Font = new Font("Tahoma", 22, FontStyle.Bold);
            this.label_text.Text = Environment.NewLine + Environment.NewLine + Environment.NewLine + evt.dialogData.dialogMsg;
            this.label_text.BackColor = System.Drawing.SystemColors.Control;
            this.label_text.Enabled = true;
            this.label_text.Update();
        }

        #endregion ------------------------------ Initiation of HMI ------------------------------

        #region ------------------------- Message handling to HMI ------------------------------

        public void AddListener(HMIMsg messenger)
        {
            this.messenger = messenger;
            // Each call adds another subscription, so calling it twice with the same messenger
            // delivers every event twice.
            this.messenger.TriggerCallbackHandler += new UserActionEventHandler(DeviceToHmiCallbackListener);
        }

        private void DeviceToHmiCallbackListener(object sender, UserActionEventArgs evt)
        {
            // Type codes other than the seven listed are ignored.
            switch (evt.Type)
            {
                case TYPES.TYPE_MSG:
                    UpdateStatusField(evt);
                    break;
                case TYPES.TYPE_OK:
                    DisplayOK(evt);
                    break;
                case TYPES.TYPE_EXIT:
                    ExitApplication(evt);
                    break;
                case TYPES.TYPE_DIALOG:
                    DisplayDialog(evt);
                    break;
                case TYPES.TYPE_ENABLE_PROGRESS_BAR:
                    EnableProgressBar(evt);
                    break;
                case TYPES.TYPE_TRX_INFO:
                    UpdateProgressBar(evt);
                    break;
                case TYPES.TYPE_EXIT_DLG:
                    ExitDlg(evt);
                    break;
            }
        }

        #endregion ------------------------- Message handling to HMI ------------------------------

        #region ------------------------------- HMI callback functions -------------------------

        private void UpdateStatusField(UserActionEventArgs evt)
        {

            if (this.text_status.InvokeRequired)
            {
                // Invoke blocks until the UI thread has run this same method with the same event;
                // the off-thread call then returns without touching any control.
                hcs = new HandleContextSwitch(UpdateStatusField);
                this.Invoke(hcs, new object[] { evt });
                return;   
            }
            // Appends one line per event and moves the caret to the end, so the newest line
            // scrolls into view.
            String status = evt.Msg+"\r\n";
            this.text_status.Text += status;
            this.text_status.Select(this.text_status.TextLength, 0);
            this.text_status.ScrollToCaret();
        }

        private void ExitDlg(UserActionEventArgs evt)
        {
            
            if (this.panel1.InvokeRequired)
            {
                hcs = new HandleContextSwitch(ExitDlg);
                this.Invoke(hcs, new object[] { evt });
                return;  
            }
            exitDialogForm(evt);
        }
        
        private void DisplayOK(UserActionEventArgs evt)
        {
            
            if (this.panel1.InvokeRequired)
            {
                hcs = new HandleContextSwitch(DisplayOK);
                this.Invoke(hcs, new object[] { evt });
                return;   
            }
            // Takes the first text of the event's dialog data, so a TYPE_OK event must carry a
            // DialogData with at least one text.
            button_OK.Text = evt.dialogData.texts.ElementAt(0);

            button_OK.Enabled = true;
            button_OK.Visible = true;
        }

        private void DisplayDialog(UserActionEventArgs evt)
        {

            if (this.panel1.InvokeRequired)
            {
                hcs = new HandleContextSwitch(DisplayDialog);
                this.Invoke(hcs, new object[] { evt });
                return;  
            }
            initDialogForm(evt);
        }
        

        private void ExitApplication(UserActionEventArgs evt)
        {
            
            if (this.panel1.InvokeRequired)
            {
                hcs = new HandleContextSwitch(ExitApplication);
                this.Invoke(hcs, new object[] { evt });
                return; 
            }
            // Only a Msg of exactly "start" on a board whose OEM info equals the given string
            // launches the starter program; in every case the form then closes.
            if (evt.Msg == "start")
            {
                if (SystemParameters.OemInfo == "Congatec QMX6")
                {
                    Process process = new Process();
                    process.StartInfo.FileName = @"/SDMemory/SuperSverker/Starter.exe";
                    process.StartInfo.Arguments = "";
                    process.StartInfo.UseShellExecute = false;
                    try
                    {
                        process.Start();

                    }catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                   
            }
            this.Close();
        }

        private void EnableProgressBar(UserActionEventArgs evt)
        {
            
            if (this.downloadProgress.InvokeRequired)
            {
                hcs = new HandleContextSwitch(EnableProgressBar);
                this.Invoke(hcs, new object[] { evt });
                return;    
            }
            downloadProgress.Enabled = true;
            downloadProgress.Value = 0;
            // The value is always reset to 0 while visibility follows the event, so the same event
            // type can both show and hide the bar.
            downloadProgress.Visible = evt.displayProgressBar;

        }

        private void UpdateProgressBar(UserActionEventArgs evt)
        {

            if (downloadProgress.InvokeRequired)
            {
                hcs = new HandleContextSwitch(UpdateProgressBar);
                this.Invoke(hcs, new object[] { evt });
                return;      
            }
            // dataList must hold total bytes, transmitted bytes and send-queue fill at indexes 0,
            // 1 and 2.
            List<uint> receivedList = evt.dataList;
            uint totalBytes = receivedList.ElementAt(0);
            uint transmittedBytes = receivedList.ElementAt(1);
            uint sendQueue = receivedList.ElementAt(2);
            // Widening with 100UL keeps 100 * transmittedBytes from overflowing 32 bits on large
            // transfers.
            int percentComplete = (int)((100UL * transmittedBytes) / totalBytes);
            // Scales the share down by the queue fill: total 2000 and transmitted 500 give 25, and
            // sendQueue 20 turns that into (80 * 25) / 100 = 20.
            if (percentComplete > 0) percentComplete = ((int)(100 - sendQueue) * percentComplete) / 100;
            downloadProgress.Value = percentComplete;
        }

        #endregion ------------------------------- HMI callback functions -------------------------

        #region Click-Events

        private void button_Yes_Click(object sender, EventArgs e)
        {
            // The button text itself is the answer sent back, so the texts given in DialogData
            // also serve as response values.
            messenger.HMIResponse(button_Yes.Text);
            initForm();
        }

        private void button_NO_Click(object sender, EventArgs e)
        {
            messenger.HMIResponse(button_NO.Text);
            initForm();
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            messenger.HMIResponse(button_OK.Text);
            initForm();
        }

        #endregion Click-Events
    }
}
