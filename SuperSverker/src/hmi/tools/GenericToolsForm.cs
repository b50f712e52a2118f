/*
 * Hosts one user control in a borderless form, places the form by a ScreenPositions choice and can
 * run a deferred action once the form is up. The constructor sets Child and its parent before
 * InitializeComponent, which sizes the form from Child, then computes the location. OnLoad starts
 * a 10 ms timer when FormAction is set, and the first tick stops the timer before running the
 * action, so the action runs once after loading.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using SuperSverker.logic;
using System.ComponentModel;

namespace SuperSverker.hmi.tools
{
    /// <summary>
    /// Borderless black form hosting one user control at (1, 1). The client is the child's width plus
    /// 2, a 1-pixel margin each side, and its height plus 23.
    /// </summary>
    public class GenericToolsForm<T> : Form where T : UserControl
    {
        public T Child { get; private set; }
        private System.Windows.Forms.Timer actionTimer;
        private IContainer components;
        public Action FormAction { get; set; }

        public GenericToolsForm(T userControl)
            : this(userControl, ScreenPositions.CenterOfApplication)
        {
        }

        public GenericToolsForm(T userControl, ScreenPositions position)
        {
            // Child must be assigned before InitializeComponent, which reads its Width and Height.
            this.Child = userControl;
            userControl.Parent = this;
            this.InitializeComponent();
            int x_pos = 0, y_pos = 0;
            switch (position)
            {
                // Centred horizontally on the effective screen width and vertically within the
                // menu field height. Example: screen width 800 and form width 402 give x 199; menu
                // field 300 and form height 123 give y 88 after integer division.
                case ScreenPositions.CenterOfApplication:
                    x_pos = (HMISettings.effective_screenwidth - this.Width) / 2;
                    y_pos = (HMISettings.menuField_height - this.Height) / 2;
                    this.Location = new Point(x_pos, y_pos);
                    break;
                case ScreenPositions.CenterOfScreen:
                    x_pos = (HMISettings.effective_screenwidth - this.Width) / 2;
                    y_pos = (HMISettings.effective_screenheight - this.Height) / 2;
                    this.Location = new Point(x_pos, y_pos);
                    break;
                case ScreenPositions.CenterTop:
                    x_pos = (HMISettings.effective_screenwidth - this.Width) / 2;
                    y_pos = 0;
                    this.Location = new Point(x_pos, y_pos);
                    break;
                // Any other position keeps the default Location.
                default: break;
            }
        }

        /// <summary>
        /// FormAction is read only here, so it must be set before the form is shown.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (FormAction != null)
            {
                actionTimer = new System.Windows.Forms.Timer();
                actionTimer.Interval = 10;
                actionTimer.Tick += new EventHandler(actionTimer_Tick);
                actionTimer.Enabled = true;
            }
        }

        void actionTimer_Tick(object sender, EventArgs e)
        {
            // Stopping the timer before the call makes the action run only once.
            actionTimer.Enabled = false;
            FormAction();
        }

        bool isDisposed = false;
        /// <summary>
        /// The isDisposed flag makes repeat calls skip disposing components and Child. The hosted
        /// control is disposed together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (this.components != null)
                        this.components.Dispose();
                    if (this.Child != null)
                        this.Child.Dispose();

                }
                this.components = null;
                this.Child = null;
                isDisposed = true;
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ChildControl
            // 
            this.Child.Location = new Point(1, 1);
            this.Child.Name = "ChildControl";
            this.Child.TabIndex = 0;
            // 
            // GenericToolsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(this.Child.Width + 2, this.Child.Height + 23);
            this.ControlBox = false;
            this.Controls.Add(this.Child);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.BackColor = Color.Black;
            this.Name = "GenericToolsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "GenericToolsForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
