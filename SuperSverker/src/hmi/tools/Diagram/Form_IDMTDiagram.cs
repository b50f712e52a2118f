/*
 * Full-screen form that shows an IDMT diagram of the given measurements and reference data, with
 * an exit button and a reference-graph button. The reference button gets press and release
 * handlers only when the license option is present; otherwise it is set to Disabled. Clicking it
 * opens a Form_RefGraph built from the diagram's current reference data. When that form reports
 * done, its data is copied back into the diagram if its result is OK. Exiting raises ExitForm,
 * closes the form and then calls Exit on the diagram.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.buttons.Confirmation;
using ButtonState = SuperSverker.hmi.controls.buttons.ButtonState;
namespace SuperSverker.hmi.tools.Diagram
{
    public class Form_IDMTDiagram : Form
    {
        private Close_110x50 btn_Exit;
        private DisableSelectionImageButton btn_refGraph;
        public IDMTDiagram diagram;
        public Form_RefGraph FormRefGraph = null;
        private IDMTMeasurements _measurments;
        public bool saveSettingsFlag = false;
        public EventHandler ExitForm;
        private System.ComponentModel.IContainer components;

        public Form_IDMTDiagram(IDMTMeasurements measurements, ReferenceGraphData data)
        {
            _measurments = measurements;
            this.InitializeComponent();
            btn_Exit.ImageName = "Close_110x50.bmp";
            this.FormBorderStyle = FormBorderStyle.None;
            this.Dock = DockStyle.Fill;

            // The diagram is 12 pixels narrower and 85 shorter than the form, leaving space below
            // it for the buttons along the bottom edge.
            this.diagram = new IDMTDiagram(new Size(this.Size.Width - 12, this.Size.Height - 85),
                measurements, data);

            if (SverkerDLL.License.CheckOption("PR_F_MTT_REFERENCE"))
            {
                btn_refGraph.MouseDown += new MouseEventHandler(btn_refGraph_MouseDown);
                btn_refGraph.MouseUp += new MouseEventHandler(btn_refGraph_MouseUp);
            }
            else
            {
                btn_refGraph.ButtonState = ButtonState.Disabled;
            }

            this.Controls.Add(this.diagram);
            this.diagram.Dock = DockStyle.Top;
            // The size is set again after docking to the top, since top docking keeps the
            // control's height.
            this.diagram.Size = new Size(this.Size.Width - 12, this.Size.Height - 85);
            this.diagram.Clear();
            this.diagram.Init();
        }

        private void btn_refGraph_MouseUp(object sender, MouseEventArgs e)
        {
            btn_refGraph.ButtonState = ButtonState.Up;
        }

        private void btn_refGraph_MouseDown(object sender, MouseEventArgs e)
        {
            btn_refGraph.ButtonState = ButtonState.Down;
        }

        private void btn_Exit_Click(object sender, EventArgs e)
        {
            // The result is set before ExitForm runs, so handlers already see OK.
            DialogResult = DialogResult.OK;

            if (this.ExitForm != null)
            {
                this.ExitForm(this, e);
            }
            this.Close();
            // The diagram is shut down only after the form has closed.
            this.diagram.Exit();
        }

        private void btn_refGraph_Click(object sender, EventArgs e)
        {
            FormRefGraph = new Form_RefGraph(_measurments, new ReferenceGraphData(diagram.referenceGraphData, _measurments), false);

            // The done handler is added only when the new form's ExitForm is still null.
            if (FormRefGraph.ExitForm == null)
            {
                FormRefGraph.ExitForm += new EventHandler(ReferenceGraphDialogDone);
            }
            FormRefGraph.Show();
        }

        private void ReferenceGraphDialogDone(object sender, EventArgs e)
        {
            // On any other result the old reference data stays, but the diagram is still redrawn.
            if (FormRefGraph.DialogResult == DialogResult.OK)
            {
                diagram.referenceGraphData = FormRefGraph.referenceGraphData;
            }
            diagram.Refresh();
        }

        public void RefreshDiagram()
        {
            // FormRefGraph starts null and is set only by a reference-graph click, so this needs
            // that click first; with no curves the diagram is left as it is.
            if (FormRefGraph.referenceGraphData.Curves.Count > 0)
            {
                diagram.referenceGraphData = FormRefGraph.referenceGraphData;
                diagram.Refresh();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates both buttons at the bottom of a 640 by 480 layout and makes the form borderless,
        /// topmost and maximized.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn_refGraph = new SuperSverker.hmi.controls.buttons.DisableSelectionImageButton("Multi-ON+TIME-curve_110x50.bmp", 4);
            this.btn_Exit = new SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50();
            this.SuspendLayout();
            // 
            // btn_refGraph
            // 
            this.btn_refGraph.Location = new System.Drawing.Point(275, 425);
            this.btn_refGraph.Name = "btn_refGraph";
            this.btn_refGraph.Size = new System.Drawing.Size(110, 50);
            this.btn_refGraph.TabIndex = 2;
            this.btn_refGraph.Click += new System.EventHandler(this.btn_refGraph_Click);
            // 
            // btn_Exit
            // 
            this.btn_Exit.IsBorderActive = false;
            this.btn_Exit.Location = new System.Drawing.Point(5, 425);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new System.Drawing.Size(110, 50);
            this.btn_Exit.TabIndex = 1;
            this.btn_Exit.Click += new System.EventHandler(this.btn_Exit_Click);
            // 
            // Form_IDMTDiagram
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.btn_refGraph);
            this.Controls.Add(this.btn_Exit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form_IDMTDiagram";
            this.Text = "Form_IDMTDiagram";
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);

        }
    }
}
