/*
 * Test form that shows an ExtMeters control and four sample binary input settings built in the
 * constructor. Its button opens a BiGroupConfig dialog over those settings. A 500 ms timer runs
 * with an empty tick handler. BiSettings, at the end, is a plain holder whose constructor copies
 * its arguments into auto-properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GardeRix.hmi;

namespace SverkerUtils.hmi
{
    public class TestFormExtMeter : Form
    {
        /// <summary>
        /// The timer is static, so each new form instance replaces the timer held by the previous
        /// one.
        /// </summary>
        static Timer aTimer;
        ExtMeterViewModel vm;
        private List<BiBaseChannelSettings> BiSet;
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;
        private ExtMeters extMeters2;
        private Button button1;
        Random r = new Random();
        public TestFormExtMeter()
        {
            InitializeComponent();
            // Read after InitializeComponent, because extMeters2 exists only once that method has
            // run.
            vm = extMeters2.VM;
            aTimer = new Timer();
            aTimer.Tick += new EventHandler(aTimer_Tick);
            aTimer.Interval = 500;
            aTimer.Enabled = true;

            BiSet = new List<BiBaseChannelSettings>();
            List<SverkerDLL.Sense> sense = new List<SverkerDLL.Sense>() 
                {SverkerDLL.Sense.Contact, SverkerDLL.Sense.Voltage,SverkerDLL.Sense.Voltage, SverkerDLL.Sense.Contact };

            // Builds four channels, all set to Toggle with filter 14. Sense runs Contact, Voltage,
            // Voltage, Contact. The test i / 2 == 0 marks channels 0 and 1 as in use. Only channel
            // 0 has a threshold available, and thresholds run 11, 12, 13, 14.
            for (int i = 0; i < 4; i++)
            {
                BiBaseChannelSettings bi = new BiSettings(sense[i],
                                                            SverkerDLL.Change.Toggle,
                                                            14,
                                                            i / 2 == 0,
                                                            i == 0,
                                                            11 + i);
                BiSet.Add(bi);

            }
        }
        private void aTimer_Tick(object sender, EventArgs e)
        {
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.extMeters2 = new SverkerUtils.hmi.ExtMeters();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // extMeters2
            // 
            this.extMeters2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.extMeters2.ConfigEnabled = true;
            this.extMeters2.Location = new System.Drawing.Point(28, 127);
            this.extMeters2.MeterBackground = System.Drawing.Color.White;
            this.extMeters2.MeterForeColor = System.Drawing.SystemColors.ControlText;
            this.extMeters2.Name = "extMeters2";
            this.extMeters2.Size = new System.Drawing.Size(556, 54);
            this.extMeters2.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.button1.Location = new System.Drawing.Point(477, 18);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(107, 67);
            this.button1.TabIndex = 2;
            this.button1.Text = "BI Config";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // TestFormExtMeter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.extMeters2);
            this.Menu = this.mainMenu1;
            this.Name = "TestFormExtMeter";
            this.Text = "TestFormExtMeter";
            this.ResumeLayout(false);

        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Each click hands the dialog the same BiSet list instance built in the constructor.
            UCForm.ModalDialog(new BiGroupConfig(BiSet));
        }
        #endregion
    }

    /// <summary>
    /// Every property is a plain auto-property with no checks. The constructor sets each one, and
    /// all of them stay writable afterwards.
    /// </summary>
    public class BiSettings : BiStdChannelSettings, BiBaseChannelSettings
    {
        public BiSettings(SverkerDLL.Sense sense,
                                        SverkerDLL.Change direction,
                                        int filter,
                                        bool inUse,
                                        bool thresholdAvail,
                                        double threshold) 
        {
            
            this.SenseMode = sense;
            this.Direction = direction;
            this.Filter = filter;
            this.InUse = inUse;
            this.ThresholdAvailable = thresholdAvail;
            this.Threshold = threshold;
        }

        public bool InUse { get; set; }
        public bool ThresholdAvailable { get; set; }

        public double Threshold { get; set; }
        

        public SverkerDLL.Sense SenseMode { get; set; }
        
        public SverkerDLL.Change Direction { get; set; }
        
        public int Filter { get; set; }
       
    }

}
