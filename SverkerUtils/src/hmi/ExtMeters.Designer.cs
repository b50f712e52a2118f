namespace SverkerUtils.hmi
{
    public class ExtMeters : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (DispTimer != null)
                DispTimer.Tick -= new System.EventHandler(this.DispTimer_Tick);
            
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.outerDispPanel = new System.Windows.Forms.Panel();
            this.MeterB4 = new GardeRix.hmi.TwoRowDisp();
            this.MeterC4 = new GardeRix.hmi.TwoRowDisp();
            this.MeterC3 = new GardeRix.hmi.TwoRowDisp();
            this.MeterC2 = new GardeRix.hmi.TwoRowDisp();
            this.MeterB3 = new GardeRix.hmi.TwoRowDisp();
            this.MeterB2 = new GardeRix.hmi.TwoRowDisp();
            this.CurrentDisp = new GardeRix.hmi.TwoRowDisp();
            this.VoltageDisp = new GardeRix.hmi.TwoRowDisp();
            this.TimerDisp = new GardeRix.hmi.TwoRowDisp();
            this.panelNav = new System.Windows.Forms.Panel();
            this.panelNavRight = new System.Windows.Forms.Panel();
            this.imageButton4 = new ImageButton();
            this.panelNavLeft = new System.Windows.Forms.Panel();
            this.imageButton3 = new ImageButton();
            this.outerDispPanel.SuspendLayout();
            this.panelNav.SuspendLayout();
            this.panelNavRight.SuspendLayout();
            this.panelNavLeft.SuspendLayout();
            this.SuspendLayout();
            // 
            // outerDispPanel
            // 
            this.outerDispPanel.Controls.Add(this.MeterB4);
            this.outerDispPanel.Controls.Add(this.MeterC4);
            this.outerDispPanel.Controls.Add(this.MeterC3);
            this.outerDispPanel.Controls.Add(this.MeterC2);
            this.outerDispPanel.Controls.Add(this.MeterB3);
            this.outerDispPanel.Controls.Add(this.MeterB2);
            this.outerDispPanel.Controls.Add(this.CurrentDisp);
            this.outerDispPanel.Controls.Add(this.VoltageDisp);
            this.outerDispPanel.Controls.Add(this.TimerDisp);
            this.outerDispPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.outerDispPanel.Location = new System.Drawing.Point(0, 0);
            this.outerDispPanel.Name = "outerDispPanel";
            this.outerDispPanel.Size = new System.Drawing.Size(458, 54);
            // 
            // MeterB4
            // 
            this.MeterB4.BackColor = System.Drawing.Color.White;
            this.MeterB4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MeterB4.Ix = 0;
            this.MeterB4.Location = new System.Drawing.Point(180, 28);
            this.MeterB4.Name = "MeterB4";
            this.MeterB4.RowLower = "???";
            this.MeterB4.RowUpper = "(U Freq)";
            this.MeterB4.Size = new System.Drawing.Size(152, 54);
            this.MeterB4.TabIndex = 10;
            // 
            // MeterC4
            // 
            this.MeterC4.BackColor = System.Drawing.Color.White;
            this.MeterC4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MeterC4.Ix = 0;
            this.MeterC4.Location = new System.Drawing.Point(338, 37);
            this.MeterC4.Name = "MeterC4";
            this.MeterC4.RowLower = "???";
            this.MeterC4.RowUpper = "(I Freq)";
            this.MeterC4.Size = new System.Drawing.Size(152, 54);
            this.MeterC4.TabIndex = 9;

            // 
            // MeterC3
            // 
            this.MeterC3.BackColor = System.Drawing.Color.White;
            this.MeterC3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MeterC3.Ix = 0;
            this.MeterC3.Location = new System.Drawing.Point(319, 28);
            this.MeterC3.Name = "MeterC3";
            this.MeterC3.RowLower = "???";
            this.MeterC3.RowUpper = "(I Freq)";
            this.MeterC3.Size = new System.Drawing.Size(152, 54);
            this.MeterC3.TabIndex = 8;

            // 
            // MeterC2
            // 
            this.MeterC2.BackColor = System.Drawing.Color.White;
            this.MeterC2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MeterC2.Ix = 0;
            this.MeterC2.Location = new System.Drawing.Point(310, 13);
            this.MeterC2.Name = "MeterC2";
            this.MeterC2.RowLower = "???";
            this.MeterC2.RowUpper = "(Z)";
            this.MeterC2.Size = new System.Drawing.Size(152, 54);
            this.MeterC2.TabIndex = 7;
            // 
            // MeterB3
            // 
            this.MeterB3.BackColor = System.Drawing.Color.White;
            this.MeterB3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MeterB3.Ix = 0;
            this.MeterB3.Location = new System.Drawing.Point(170, 28);
            this.MeterB3.Name = "MeterB3";
            this.MeterB3.RowLower = "???";
            this.MeterB3.RowUpper = "(U Freq)";
            this.MeterB3.Size = new System.Drawing.Size(152, 54);
            this.MeterB3.TabIndex = 6;
            // 
            // MeterB2
            // 
            this.MeterB2.BackColor = System.Drawing.Color.White;
            this.MeterB2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MeterB2.Ix = 0;
            this.MeterB2.Location = new System.Drawing.Point(161, 13);
            this.MeterB2.Name = "MeterB2";
            this.MeterB2.RowLower = "???";
            this.MeterB2.RowUpper = "(R)";
            this.MeterB2.Size = new System.Drawing.Size(152, 54);
            this.MeterB2.TabIndex = 5;
            // 
            // CurrentDisp
            // 
            this.CurrentDisp.BackColor = System.Drawing.Color.White;
            this.CurrentDisp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.CurrentDisp.Ix = 0;
            this.CurrentDisp.Location = new System.Drawing.Point(304, 0);
            this.CurrentDisp.Name = "CurrentDisp";
            this.CurrentDisp.RowLower = "???";
            this.CurrentDisp.RowUpper = "(P)";
            this.CurrentDisp.Size = new System.Drawing.Size(152, 54);
            this.CurrentDisp.TabIndex = 4;
            this.CurrentDisp.Click += new System.EventHandler(this.CurrentDisp_Click);
            // 
            // VoltageDisp
            // 
            this.VoltageDisp.BackColor = System.Drawing.Color.White;
            this.VoltageDisp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.VoltageDisp.Ix = 0;
            this.VoltageDisp.Location = new System.Drawing.Point(152, 0);
            this.VoltageDisp.Name = "VoltageDisp";
            this.VoltageDisp.RowLower = "???";
            this.VoltageDisp.RowUpper = "(S)";
            this.VoltageDisp.Size = new System.Drawing.Size(152, 54);
            this.VoltageDisp.TabIndex = 3;
            this.VoltageDisp.Click += new System.EventHandler(this.VoltageDisp_Click);
            // 
            // TimerDisp
            // 
            this.TimerDisp.BackColor = System.Drawing.Color.White;
            this.TimerDisp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TimerDisp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TimerDisp.Ix = 0;
            this.TimerDisp.Location = new System.Drawing.Point(0, 0);
            this.TimerDisp.Name = "TimerDisp";
            this.TimerDisp.RowLower = "????";
            this.TimerDisp.RowUpper = "(Timer)";
            this.TimerDisp.Size = new System.Drawing.Size(152, 54);
            this.TimerDisp.TabIndex = 2;
            this.TimerDisp.Click += new System.EventHandler(this.TimerDisp_Click);
            // 
            // panelNav
            // 
            this.panelNav.Controls.Add(this.panelNavRight);
            this.panelNav.Controls.Add(this.panelNavLeft);
            this.panelNav.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelNav.Location = new System.Drawing.Point(456, 0);
            this.panelNav.Name = "panelNav";
            this.panelNav.Size = new System.Drawing.Size(100, 54);
            // 
            // panelNavRight
            // 
            this.panelNavRight.Controls.Add(this.imageButton4);
            this.panelNavRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelNavRight.Location = new System.Drawing.Point(50, 0);
            this.panelNavRight.Name = "panelNavRight";
            this.panelNavRight.Size = new System.Drawing.Size(50, 54);
            // 
            // imageButton4
            // 
            this.imageButton4.BackColor = System.Drawing.SystemColors.Control;
            this.imageButton4.Checked = false;
            this.imageButton4.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.imageButton4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.imageButton4.ImageName = "Browse_right_50x50";
            this.imageButton4.Location = new System.Drawing.Point(0, 2);
            this.imageButton4.Name = "imageButton4";
            this.imageButton4.Size = new System.Drawing.Size(50, 50);
            this.imageButton4.Style = GardeRix.hmi.ImageButtonStyle.Normal;
            this.imageButton4.TabIndex = 1;
            this.imageButton4.Click += new System.EventHandler(this.buttonRight_Click);
            // 
            // panelNavLeft
            // 
            this.panelNavLeft.Controls.Add(this.imageButton3);
            this.panelNavLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelNavLeft.Location = new System.Drawing.Point(0, 0);
            this.panelNavLeft.Name = "panelNavLeft";
            this.panelNavLeft.Size = new System.Drawing.Size(50, 54);
            // 
            // imageButton3
            // 
            this.imageButton3.BackColor = System.Drawing.SystemColors.Control;
            this.imageButton3.Checked = false;
            this.imageButton3.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.imageButton3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.imageButton3.ImageName = "Browse_left_50x50";
            this.imageButton3.Location = new System.Drawing.Point(0, 2);
            this.imageButton3.Name = "imageButton3";
            this.imageButton3.Size = new System.Drawing.Size(50, 50);
            this.imageButton3.Style = GardeRix.hmi.ImageButtonStyle.Normal;
            this.imageButton3.TabIndex = 0;
            this.imageButton3.Click += new System.EventHandler(this.buttonLeft_Click);
            // 
            // ExtMeters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.panelNav);
            this.Controls.Add(this.outerDispPanel);
            this.Name = "ExtMeters";
            this.Size = new System.Drawing.Size(556, 54);
            this.outerDispPanel.ResumeLayout(false);
            this.panelNav.ResumeLayout(false);
            this.panelNavRight.ResumeLayout(false);
            this.panelNavLeft.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        public uint VAMMicroResolution { get; set; }

        // Merry Go Round index; // 0, 1, 2 or 3
        private int MerryGoRoundIx = 0;
        private System.Windows.Forms.Timer DispTimer;
        private System.Windows.Forms.Panel outerDispPanel;
        private System.Windows.Forms.Panel panelNav;
        private System.Windows.Forms.Panel panelNavRight;
        private System.Windows.Forms.Panel panelNavLeft;
        private GardeRix.hmi.TwoRowDisp CurrentDisp;
        private GardeRix.hmi.TwoRowDisp VoltageDisp;
        private GardeRix.hmi.TwoRowDisp TimerDisp;
        private int MaxIX = 3;

        private bool _configEnabled = true;

        private GardeRix.hmi.TwoRowDisp MeterC3;
        private GardeRix.hmi.TwoRowDisp MeterC2;
        private GardeRix.hmi.TwoRowDisp MeterB3;
        private GardeRix.hmi.TwoRowDisp MeterB2;
        private GardeRix.hmi.TwoRowDisp MeterB4;
        private GardeRix.hmi.TwoRowDisp MeterC4;
        private ImageButton imageButton3;
        private ImageButton imageButton4;

        private System.Collections.Generic.List<System.Collections.Generic.List<GardeRix.hmi.TwoRowDisp>> ScrollDisp;

        private ExtMeterViewModel ViewModel;

        private System.Collections.Generic.List<BiBaseChannelSettings> TimerSettings;
        private VAMSettings VoltMeterSettings;
        private VAMSettings AmpMeterSettings;
        private SverkerDLL.ISverkerHal hal;

        public ExtMeters()           // Constructor
        {
            this.InitializeComponent();

            ScrollDisp = new System.Collections.Generic.List<System.Collections.Generic.List<GardeRix.hmi.TwoRowDisp>>{
                    new System.Collections.Generic.List<GardeRix.hmi.TwoRowDisp> {VoltageDisp, MeterB2, MeterB3, MeterB4 },
                    new System.Collections.Generic.List<GardeRix.hmi.TwoRowDisp> {CurrentDisp, MeterC2, MeterC3, MeterC4 }
                };

            foreach (System.Collections.Generic.List<GardeRix.hmi.TwoRowDisp> switching in ScrollDisp)
            {
                for (int i = 0; (i < switching.Count); i++)
                {
                    switching[i].Location = switching[0].Location;
                    switching[i].Visible = (i == 0);
                }
            }
        }

        public void Activate(SverkerDLL.ISverkerHal hal, SverkerDLL.IMachineConfig mc, uint vamMicro)
        {
            VAMMicroResolution = vamMicro;
            this.MachineConfig = mc;
            this.HAL = hal;
        }

        private SverkerDLL.IMachineConfig MachineConfig { get; set; }

        public SverkerDLL.ISverkerHal HAL
        {
            get
            {
                return hal;
            }

            set
            {
                hal = value;
                if (hal != null)
                {
                    InitViewModel();
                }
            }
        }

        private void InitViewModel()
        {
            this.VoltMeterSettings = new VAMSettings(VAMSettings.Meter.Voltmeter, hal, MachineConfig);
            this.AmpMeterSettings = new VAMSettings(VAMSettings.Meter.Ampmeter, hal, MachineConfig);

            ViewModel = new ExtMeterViewModel(hal, MachineConfig, VAMMicroResolution);
            this.Bind(ViewModel);

            this.TimerSettings = new System.Collections.Generic.List<BiBaseChannelSettings>();
            TimerChannelSettings start = new TimerChannelSettings(hal, hal.START);
            TimerChannelSettings stop = new TimerChannelSettings(hal, hal.STOP);
            this.TimerSettings.Add(start);
            this.TimerSettings.Add(stop);

            DispTimer = new System.Windows.Forms.Timer();
            DispTimer.Tick += new System.EventHandler(this.DispTimer_Tick);
            DispTimer.Interval = 200;
            DispTimer.Enabled = true;
        }

        private void DispTimer_Tick(object sender, System.EventArgs e)
        {
            ViewModel.Update();
        }

        public ExtMeterViewModel VM
        {
            get { return ViewModel; }
        }

        public void Bind(ExtMeterViewModel vm)
        {
            vm.colorEvent += new EventHandlerExtMeter(MeterBackground_Disp);

            System.Collections.Generic.List<System.Collections.Generic.List<string>> vmVariables = new System.Collections.Generic.List<System.Collections.Generic.List<string>> {
                    new System.Collections.Generic.List<string> { "VoltageHeader", "VoltageValue", "S", "CosPhi", "R", "X", "UFreqHeader", "VoltageFreq" },
                    new System.Collections.Generic.List<string> { "CurrentHeader", "CurrentValue", "P", "Q", "Z", "Phi", "IFreqHeader", "CurrentFreq" }
            };

            TimerDisp.DataBindings.Add("RowUpper", vm, "TimeHeader", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            TimerDisp.DataBindings.Add("RowLower", vm, "TimeValue", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);

            for (int listIx = 0; (listIx < ScrollDisp.Count); listIx++)
            {
                System.Collections.Generic.List<GardeRix.hmi.TwoRowDisp> switching = ScrollDisp[listIx];
                int ix = 0;
                for (int i = 0; (i < switching.Count); i++)
                {
                    switching[i].DataBindings.Add("RowUpper", vm, vmVariables[listIx][ix++], false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                    switching[i].DataBindings.Add("RowLower", vm, vmVariables[listIx][ix++], false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                }
            }
        }

        private void MeterBackground_Disp(object sender, ColorEventArgs arg)
        {
            foreach (System.Collections.Generic.List<GardeRix.hmi.TwoRowDisp> switching in ScrollDisp)
            {
                for (int i = 0; (i < switching.Count); i++)
                {
                    switching[i].BackColor = arg.bgColor;
                }
            }
        }

        public System.Drawing.Color MeterBackground
        {
            get
            {
                return MeterB2.BackColor;
            }
            set
            {
                foreach (System.Collections.Generic.List<GardeRix.hmi.TwoRowDisp> switching in ScrollDisp)
                {
                    for (int i = 0; (i < switching.Count); i++)
                    {
                        switching[i].BackColor = value;
                    }
                }
                TimerDisp.BackColor = value;
            }
        }

        public System.Drawing.Color MeterForeColor
        {
            get
            {
                return MeterB2.ForeColor;
            }
            set
            {
                foreach (System.Collections.Generic.List<GardeRix.hmi.TwoRowDisp> switching in ScrollDisp)
                {
                    for (int i = 0; (i < switching.Count); i++)
                    {
                        switching[i].ForeColor = value;
                    }
                }
                TimerDisp.ForeColor = value;
            }
        }

        public bool ConfigEnabled
        {
            get
            {
                return _configEnabled;
            }
            set
            {
                _configEnabled = value;
            }
        }

        private void buttonLeft_Click(object sender, System.EventArgs e)
        {
            MerryGoRoundIx--;
            if (MerryGoRoundIx < 0)
                MerryGoRoundIx = MaxIX;
            UpdateContent();
        }

        private void buttonRight_Click(object sender, System.EventArgs e)
        {
            MerryGoRoundIx++;
            if (MerryGoRoundIx > MaxIX)
                MerryGoRoundIx = 0;
            UpdateContent();
        }

        private void UpdateContent()
        {
            foreach (System.Collections.Generic.List<GardeRix.hmi.TwoRowDisp> switching in ScrollDisp)
            {
                for (int i = 0; i < switching.Count; i++)
                {
                    switching[i].Visible = (i == MerryGoRoundIx);
                }
            }
        }

        private void TimerDisp_Click(object sender, System.EventArgs e)
        {
            if (VM.ConfigEnable)
            {
                if (ViewModel.Timer.Running)
                {
                    System.Windows.Forms.DialogResult dr = GardeRix.hmi.MessageBox.Show(Languages.Translate.T("Stop and reset timer?"));
                    if (dr != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                    else
                    {
                        ViewModel.Timer.Reset();
                    }
                }
                GardeRix.hmi.UCForm.ModalDialog(new SverkerUtils.hmi.BiGroupConfig(TimerSettings));
                ViewModel.Timer.InternalStartEnable = (TimerSettings[0].Direction == SverkerDLL.Change.NOCHANGE);
                ViewModel.Timer.InternalStopEnable = (TimerSettings[1].Direction == SverkerDLL.Change.NOCHANGE);
            }
        }

        private void VoltageDisp_Click(object sender, System.EventArgs e)
        {
            if (VM.ConfigEnable)
            {
                VAMConfigViewModel vam = new VAMConfigViewModel(VoltMeterSettings);
                GardeRix.hmi.UCForm.ModalDialog(new BaseVAMConfig(vam));
            }
        }

        private void CurrentDisp_Click(object sender, System.EventArgs e)
        {
            if (VM.ConfigEnable)
            {
                VAMConfigViewModel vam = new VAMConfigViewModel(AmpMeterSettings);
                GardeRix.hmi.UCForm.ModalDialog(new BaseVAMConfig(vam));
            }
        }
    }

    public class TimerChannelSettings : BiBaseChannelSettings
    {
        private SverkerDLL.ISverkerHal HAL;
        private object Channel;

        public TimerChannelSettings(SverkerDLL.ISverkerHal hal, object inpch)
        {
            HAL = hal;
            Channel = inpch;
        }

        public SverkerDLL.Sense SenseMode
        {
            get
            {
                return HAL.GetBiSense(Channel);
            }
            set
            {
                HAL.SetBiSense(Channel, value);
            }
        }

        public SverkerDLL.Change Direction
        {
            get
            {
                return HAL.GetBiChange(Channel);
            }
            set
            {
                HAL.SetBiChange(Channel, value);
            }
        }

        public int Filter
        {
            get
            {
                return (int)(1000.0 * HAL.GetBiFilterTime(Channel));
            }
            set
            {
                HAL.SetBiFilterTime(Channel, value / 1000.0);
            }
        }
    }

    //
    // Class to control IO error colour
    // 
    public class IOError  // We try to make the bg colour of our VAMs red when an IO error is detected 
                          // Every five calls to GetIVamBGColor, the color returned modifies according to the IO error state:
                          // if the error never have occurred white is returned, if the error is present red is returned, 
                          // if the error was present and is gone, white is returned.

    {
        bool ioErrorOnOff;
        int counter;
        bool ErrorColor;
        private SverkerDLL.ISverkerHal HAL;

        public IOError(SverkerDLL.ISverkerHal hal)         // Constructor
        {
            this.HAL = hal;
            ioErrorOnOff = false;
            counter = 0;
            ErrorColor = false;
        }

        public bool GetIVamBGColor(ref System.Drawing.Color color)
        {
            bool nColDiff = false;
            int IoErrorNow = 0;

            if (counter++ >= 5)
            {
                HAL.GetIOError(ref IoErrorNow);
                if ((IoErrorNow & 0x200) == 0)     // Check Proper bit
                {
                    if (ioErrorOnOff)
                    {
                        ioErrorOnOff = false;
                        counter = 0;
                        color = System.Drawing.Color.White;
                        nColDiff = true;
                        ErrorColor = false;
                    }
                }
                else if (!ioErrorOnOff)
                {
                    ioErrorOnOff = true;
                    counter = 0;
                    color = System.Drawing.Color.Red;
                    ErrorColor = true;
                    nColDiff = true;
                }
                else               // Blink colours for every 5 th call to getVAmBGColor if IO error vas not fixed
                {
                    counter = 0;
                    if (ErrorColor)
                        color = System.Drawing.Color.White;
                    else
                        color = System.Drawing.Color.Red;
                    ErrorColor = !ErrorColor;
                    nColDiff = true;
                }
            }
            return nColDiff;
        }
    }

}
