/*
 * A fixed layout for one binary input: a push button on top and two orange panels of image radio
 * buttons, one for contact or voltage and one for open, close or any change. The constructor
 * stacks the hidden alternatives on the visible button's spot in each panel. Threshold, Hysteresis
 * and Time are plain public fields holding defaults, and nothing in this class reads them.
 */
using System.Drawing;
using System.Windows.Forms;
using SuperSverker.hmi;
using SuperSverker.logic;
using SuperSverker.hmi.tools;

namespace SuperSverker.hmi.tools
{
    public class BiOverviewPanel : UserControl
    {
        private System.ComponentModel.IContainer components;
		private SuperLanledex.hmi.GroupBox groupBox1;
		public BiButton biButton;
		public System.Windows.Forms.Panel panel2;
		public System.Windows.Forms.Panel panel1;
		public ImageButton contactRadioButton;
        public ImageButton openRadioButton;
        public ImageButton closeRadioButton;
        public ImageButton anyRadioButton;
        public ImageButton voltageRadioButton;
        /// <summary>
        /// Forwards to the button, so the image can be set without reaching into biButton.
        /// </summary>
        public string BiButtonImageName
        {
            get
            {
                return this.biButton.ImageName;
            }
            set
            {
                this.biButton.ImageName = value;
            }
        }

        public double Threshold = 10;
        public double Hysteresis = 5;
        public double Time = 10;

        public BiOverviewPanel()
        {
            // This call is required by the Designer.
            InitializeComponent();

            // This runs after InitializeComponent to override the designer positions. The voltage
            // button moves from (8,8) to (0,0), and the chained assignment moves both the open and
            // close buttons onto the any button at (0,0).
            this.voltageRadioButton.Location = this.contactRadioButton.Location;
            this.openRadioButton.Location = this.closeRadioButton.Location 
                = this.anyRadioButton.Location;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Component Generated Code + Resources

        private void InitializeComponent()
        {
			this.groupBox1 = new SuperLanledex.hmi.GroupBox();
			this.panel2 = new System.Windows.Forms.Panel();
            this.openRadioButton = new SuperSverker.hmi.ImageButton();
            this.closeRadioButton = new SuperSverker.hmi.ImageButton();
            this.anyRadioButton = new SuperSverker.hmi.ImageButton();
			this.panel1 = new System.Windows.Forms.Panel();
            this.voltageRadioButton = new SuperSverker.hmi.ImageButton();
            this.contactRadioButton = new SuperSverker.hmi.ImageButton();
            this.biButton = new SuperSverker.hmi.tools.BiButton();
			this.groupBox1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            //
            // groupBox1
            //
			this.groupBox1.Controls.Add(this.panel2);
			this.groupBox1.Controls.Add(this.panel1);
			this.groupBox1.Controls.Add(this.biButton);
            this.groupBox1.Location = new System.Drawing.Point(1, 1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(140, 242);
            //
            // panel2
            //
            this.panel2.BackColor = System.Drawing.Color.Orange;
            this.panel2.Controls.Add(this.openRadioButton);
            this.panel2.Controls.Add(this.closeRadioButton);
            this.panel2.Controls.Add(this.anyRadioButton);
            this.panel2.Location = new System.Drawing.Point(10, 177);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(120, 55);
            //
            // openRadioButton
            //
            this.openRadioButton.Checked = false;
            this.openRadioButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.openRadioButton.ImageName = "NC_120x55";
            this.openRadioButton.Location = new System.Drawing.Point(16, 16);
            this.openRadioButton.Name = "openRadioButton";
            this.openRadioButton.Size = new System.Drawing.Size(120, 55);
            this.openRadioButton.Style = SuperSverker.hmi.ImageButtonStyle.RadioButton;
            this.openRadioButton.TabIndex = 4;
            this.openRadioButton.Visible = false;
            //
            // closeRadioButton
            //
            this.closeRadioButton.Checked = false;
            this.closeRadioButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.closeRadioButton.ImageName = "NO_120x55";
            this.closeRadioButton.Location = new System.Drawing.Point(8, 8);
            this.closeRadioButton.Name = "closeRadioButton";
            this.closeRadioButton.Size = new System.Drawing.Size(120, 55);
            this.closeRadioButton.Style = SuperSverker.hmi.ImageButtonStyle.RadioButton;
            this.closeRadioButton.TabIndex = 3;
            this.closeRadioButton.Visible = false;
            //
            // anyRadioButton
            //
            this.anyRadioButton.Checked = true;
            this.anyRadioButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.anyRadioButton.ImageName = "Change_120x55";
            this.anyRadioButton.Location = new System.Drawing.Point(0, 0);
            this.anyRadioButton.Name = "anyRadioButton";
            this.anyRadioButton.Size = new System.Drawing.Size(120, 55);
            this.anyRadioButton.Style = SuperSverker.hmi.ImageButtonStyle.RadioButton;
            this.anyRadioButton.TabIndex = 2;
            //
            // panel1
            //
            this.panel1.BackColor = System.Drawing.Color.Orange;
            this.panel1.Controls.Add(this.voltageRadioButton);
            this.panel1.Controls.Add(this.contactRadioButton);
            this.panel1.Location = new System.Drawing.Point(10, 110);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(120, 55);
            //
            // voltageRadioButton
            //
            this.voltageRadioButton.Checked = false;
            this.voltageRadioButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.voltageRadioButton.ImageName = "Voltage_120x55";
            this.voltageRadioButton.Location = new System.Drawing.Point(8, 8);
            this.voltageRadioButton.Name = "voltageRadioButton";
            this.voltageRadioButton.Size = new System.Drawing.Size(120, 55);
            this.voltageRadioButton.Style = SuperSverker.hmi.ImageButtonStyle.RadioButton;
            this.voltageRadioButton.TabIndex = 1;
            this.voltageRadioButton.Visible = false;
            //
            // contactRadioButton
            //
            this.contactRadioButton.Checked = true;
            this.contactRadioButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.contactRadioButton.ImageName = "Contact_120x55";
            this.contactRadioButton.Location = new System.Drawing.Point(0, 0);
            this.contactRadioButton.Name = "contactRadioButton";
            this.contactRadioButton.Size = new System.Drawing.Size(120, 55);
            this.contactRadioButton.Style = SuperSverker.hmi.ImageButtonStyle.RadioButton;
            this.contactRadioButton.TabIndex = 0;
            //
            // biButton
            //
            this.biButton.BackColor = System.Drawing.Color.DodgerBlue;
            this.biButton.Checked = false;
            this.biButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.biButton.ImageName = "Config_BI_1_84x86";
            this.biButton.Location = new System.Drawing.Point(29, 12);
            this.biButton.Name = "biButton";
            this.biButton.Size = new System.Drawing.Size(84, 86);
            this.biButton.Style = SuperSverker.hmi.ImageButtonStyle.PushButton;
            this.biButton.TabIndex = 0;
            //
            // BiOverviewPanel
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.groupBox1);
            this.Name = "BiOverviewPanel";
            this.Size = new System.Drawing.Size(142, 244);
			this.groupBox1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion
	}
}
