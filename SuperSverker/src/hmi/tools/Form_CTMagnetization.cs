/*
 * Shows the current-transformer magnetization diagram in a borderless form that the diagram fills.
 * While it is open, the form takes over the rotary knob and passes its key presses to the parent
 * panel as knob callbacks. When the diagram's handle is destroyed, the form hands the knob back to
 * its previous owner and closes; a click on the form also closes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SuperSverker.hmi.tools.Diagram;

namespace SuperSverker.hmi.tools
{
    public class Form_CTMagnetization : Form
    {
        private IContainer components = null;
        private Graphics graphicObj;
        private CTMagnetizationDiagram ctmd;
        private BaseApplicationPanel parent;
        private List<Label> labellist = new List<Label>();
        private IntPtr old_knob_hwnd;

        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "Form_CTMagnetization";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "form_ctmagnetization";
            this.Click += new EventHandler(form_CTMagnetization_Click);

            this.ResumeLayout(false);
        }

        public Form_CTMagnetization(Size size, BaseApplicationPanel Parent, bool showIEC, bool showIEEE)
        {
            InitializeComponent();

            this.parent = Parent;

            // The diagram is created before the knob is captured, and its HandleDestroyed handler
            // is where the saved knob handle is given back.
            ctmd = new CTMagnetizationDiagram(size, true, Parent);
            ctmd.Dock = DockStyle.Fill;
            this.Controls.Add(ctmd);
            ctmd.HandleDestroyed += new EventHandler(ctmd_HandleDestroyed);

            // KeyPreview lets the form see knob keys before the docked diagram does.
            this.KeyPreview = true;
            this.KeyDown += new KeyEventHandler(RotationKnobEventListener);

            // CaptureKnob returns the previous knob owner, which is kept so ctmd_HandleDestroyed
            // can restore it.
            this.old_knob_hwnd = Halloween.SShw.CaptureKnob(this.Handle);

            ctmd.ShowIEC = showIEC;
            ctmd.ShowIEEE = showIEEE;
            this.AdjustDimensions(size);
            Refresh();
        }

        private void AdjustDimensions(Size size)
        {
            Size = size;
            int cTMWidth = size.Width / 2;
        }

        /// <summary>
        /// The parent must implement IMenuView, otherwise the casts throw. Right sends a step of
        /// +1, Left sends -1, Enter confirms with no argument, and any other key is ignored.
        /// </summary>
        private void RotationKnobEventListener(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Right:
                    ((IMenuView)this.parent).Callback_UserKnobTurned(1);
                    break;
                case Keys.Left:
                    ((IMenuView)this.parent).Callback_UserKnobTurned(-1);
                    break;
                case Keys.Enter:
                    ((IMenuView)this.parent).Callback_ConfirmUserKnob(null);
                    break;
                case Keys.Up:
                    break;
                default:
                    break;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            this.graphicObj = e.Graphics;
        }

        private void form_CTMagnetization_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ctmd_HandleDestroyed(object sender, EventArgs e)
        {
            // The knob goes back to its previous owner before the form closes.
            Halloween.SShw.CaptureKnob(this.old_knob_hwnd);
            Close();
        }
    }
}
