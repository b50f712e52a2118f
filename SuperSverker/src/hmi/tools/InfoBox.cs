/*
 * Shows a top-most, fixed-size form with a large title line, up to four optional text lines and an
 * optional progress bar. Every shorter constructor forwards to the seven-argument one, filling the
 * missing lines with null and the progress with -1, which keeps those parts hidden. After
 * construction, InfoText and Progress can be called again to change a line or advance the bar
 * while the form is on screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace SuperSverker.hmi.tools
{
    public class InfoBox : Form
    {
        public InfoBox(string label)
            : this(label, null, -1, null, null, null, null)
        {
        }


        public InfoBox(string label, string winTitle)
            : this(label, winTitle, -1, null, null, null, null)
        {
        }


        public InfoBox(string label, string winTitle, int progressValue, string info1)
            : this(label, winTitle, progressValue, info1, null, null, null)
        {
        }


        public InfoBox(string label, string winTitle, int progressValue, string info1, string info2)
            : this(label, winTitle, progressValue, info1, info2, null, null)
        {
        }


        public InfoBox(string label, string winTitle, int progressValue, string info1, string info2, string info3)
            : this(label, winTitle, progressValue, info1, info2, info3, null)
        {
        }


        public InfoBox(string label, string winTitle, int progressValue, string info1, string info2, string info3, string info4)
        {
            // This call must come first, because the labels and the bar used below are only
            // created inside it.
            InitializeComponent();

            //  Default title:
            titleLabel.Text = label;

            // With a null window title, the form caption is left unchanged.
            if (winTitle != null)
            {
                //  Window title override:
                Text = winTitle;
            }

            //  The four info lines:
            InfoText(1, info1);
            InfoText(2, info2);
            InfoText(3, info3);
            InfoText(4, info4);

            //  Progress bar:
            Progress(progressValue);
        }


        public void InfoText(int nr, string info)
        {
            Label infoLabel = null;

            // Only the numbers 1 to 4 select a label. Any other number leaves infoLabel null, and
            // the call then does nothing.
            switch (nr)
            {
                case 1:
                    infoLabel = infoLabel1;
                    break;
                case 2:
                    infoLabel = infoLabel2;
                    break;
                case 3:
                    infoLabel = infoLabel3;
                    break;
                case 4:
                    infoLabel = infoLabel4;
                    break;
            }

            if (infoLabel != null)
            {
                // A null text only hides the line; the label keeps its previous text until a
                // non-null value replaces it.
                if (info != null)
                {
                    infoLabel.Text = info;
                    infoLabel.Visible = true;
                }
                else
                {
                    infoLabel.Visible = false;
                }
            }
        }


        public void Progress(int percent)
        {
            // A negative percent, such as the constructors' default -1, leaves the bar untouched,
            // so once shown the bar is never hidden by this method. The bar keeps its default 0 to
            // 100 range, and setting Value outside that range raises ArgumentOutOfRangeException.
            if (percent > -1)
            {
                progressBar.Visible = true;
                progressBar.Value = percent;
            }
        }

        #region Boilerplate code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the explicit dispose path releases the components container, and only when one
            // exists.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.titleLabel = new System.Windows.Forms.Label();
            this.infoLabel1 = new System.Windows.Forms.Label();
            this.infoLabel2 = new System.Windows.Forms.Label();
            this.infoLabel3 = new System.Windows.Forms.Label();
            this.infoLabel4 = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            //
            //  Title:
            //
            this.titleLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.titleLabel.Location = new System.Drawing.Point(3, 24);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(432, 20);
            this.titleLabel.Text = "titleLabel";
            //
            //  InfoLabel 1:
            //
            this.infoLabel1.Location = new System.Drawing.Point(3, 78);
            this.infoLabel1.Name = "infoLabel1";
            this.infoLabel1.Size = new System.Drawing.Size(432, 20);
            this.infoLabel1.Text = "infoLabel1";
            this.infoLabel1.Visible = false;
            //
            //  InfoLabel 2:
            //
            this.infoLabel2.Location = new System.Drawing.Point(3, 109);
            this.infoLabel2.Name = "infoLabel2";
            this.infoLabel2.Size = new System.Drawing.Size(432, 20);
            this.infoLabel2.Text = "infoLabel2";
            this.infoLabel2.Visible = false;
            //
            //  InfoLabel 3:
            //
            this.infoLabel3.Location = new System.Drawing.Point(3, 140);
            this.infoLabel3.Name = "infoLabel3";
            this.infoLabel3.Size = new System.Drawing.Size(432, 20);
            this.infoLabel3.Text = "infoLabel3";
            this.infoLabel3.Visible = false;
            //
            //  InfoLabel 4:
            //
            this.infoLabel4.Location = new System.Drawing.Point(3, 172);
            this.infoLabel4.Name = "infoLabel4";
            this.infoLabel4.Size = new System.Drawing.Size(432, 20);
            this.infoLabel4.Text = "infoLabel4";
            this.infoLabel4.Visible = false;
            //
            //  Progress Bar:
            //
            this.progressBar.Location = new System.Drawing.Point(57, 216);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(316, 20);
            this.progressBar.Visible = false;
            //
            // InfoBox
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(438, 255);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.infoLabel4);
            this.Controls.Add(this.infoLabel3);
            this.Controls.Add(this.infoLabel2);
            this.Controls.Add(this.infoLabel1);
            this.Controls.Add(this.titleLabel);
            this.MaximizeBox = false;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "InfoBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Label infoLabel1;
        private System.Windows.Forms.Label infoLabel2;
        private System.Windows.Forms.Label infoLabel3;
        private System.Windows.Forms.Label infoLabel4;
        private System.Windows.Forms.ProgressBar progressBar;

        #endregion Boilerplate code
    }
}
