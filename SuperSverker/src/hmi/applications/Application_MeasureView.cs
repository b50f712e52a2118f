/*
 * Hosts four measurement views (A to D) in a centre panel and lets two browse buttons cycle
 * through them. After Instance, Create must be called: it builds the controls and views, opens the
 * window queue and starts a 100 ms UI timer. Each tick drains the queue and routes each float
 * message by command code to the visible view, tracks the external timer's start and stop,
 * switches the time header between "MCB mode" and "Ext. Timer" and stores background colours. Each
 * tick then reads the IO error state and flashes the warning colour. External timer settings live
 * in the registry under EX_TIMER_REG_PATH, are written by UpdateTimerData and
 * ExtTimerBiSettings_MCBMode, and are read back by GetTimerData and the tick.
 */
using System.Windows.Forms;
using SuperSverker.hmi.controls.buttons;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System;
using SuperSverker.logic;
using SuperSverker.logic.Report;
using SverkerDLL;
using SverkerDLL.CANOpen;
using SverkerDLL.Database;
using P2pQueue;
using System.Drawing;
using Languages;
using System.Threading;

namespace SuperSverker.hmi.applications
{
    public class Application_MeasureView : UserControl
    {
        public delegate void UpdateTimerDataCallback(ExtTimer T);
        /// <summary>
        /// Registry key under HKEY_LOCAL_MACHINE holding the SaveToReport flag and the BI_SETUP
        /// values for the external clock inputs.
        /// </summary>
        private const string EX_TIMER_REG_PATH = "SOFTWARE\\Sverker900\\ExtClock";
        System.ComponentModel.IContainer components;
        private Panel panel_left;
        private Panel panel_right;
        private controls.buttons.Confirmation.BrowseRight browse_right;
        private controls.buttons.Confirmation.BrowseLeft browse_left;
        private Panel panel_center;
        /// <summary>
        /// Position in viewlist of the view on screen; 0 (view "A") at Create, and the browse
        /// handlers wrap it around both ends.
        /// </summary>
        private int listIndex = 0;
        /// <summary>
        /// Both stay null until Create runs, and the poll tick dereferences them, so the timer is
        /// started only at the end of Create.
        /// </summary>
        private MeasureViewBase currentView = null;
        private string currentViewName = null;
        /// <summary>
        /// Filled in Create with keys "A" to "D"; ConfigureVoltMeter and ConfigureAmpMeter cast
        /// ElementAt(0) to MeasureView_A, so they rely on "A" being enumerated first.
        /// </summary>
        private Dictionary<string, Panel> viewlist = new Dictionary<string, Panel>();

        /// <summary>
        /// Set by the timer-started message and cleared by the timer-stopped message; while true,
        /// each tick adds elapsed time locally and GetTimerData leaves Time unset.
        /// </summary>
        bool TimerRunning = false;
        /// <summary>
        /// Copied from VOLTMETER_SETUP.VOLTAGE_Range; 0 makes the tick derive the digit count from
        /// the reading itself, any other value is used as that count directly.
        /// </summary>
        private byte voltage_range = 0;
        /// <summary>
        /// Displayed timer value in seconds; the stop message replaces it with the device's value
        /// in milliseconds divided by 1000.
        /// </summary>
        float external_timer_value;
        /// <summary>
        /// Handle of the window queue "AppMeasureViewQ" opened in Create and drained on every tick.
        /// </summary>
        uint h_AppMeasureView_q;
        /// <summary>
        /// Last angle from a 0x30006 message, kept between messages so a later 0x3000A message in
        /// view B can add " i" or " c".
        /// </summary>
        private float phase_angle;

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) ) components.Dispose();
            base.Dispose( disposing );
        }

        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread and can set view properties
        /// directly.
        /// </summary>
        private System.Windows.Forms.Timer VAM_poll_timer;
        private static Application_MeasureView instance = null;
        /// <summary>
        /// PDO queue handle opened in the constructor; UpdateTimerData sends the external timer
        /// time through it.
        /// </summary>
        private uint h_ext_timer_q;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel_left = new System.Windows.Forms.Panel();
            this.browse_right = new SuperSverker.hmi.controls.buttons.Confirmation.BrowseRight();
            this.panel_right = new System.Windows.Forms.Panel();
            this.browse_left = new SuperSverker.hmi.controls.buttons.Confirmation.BrowseLeft();
            this.panel_center = new System.Windows.Forms.Panel();
            this.panel_left.SuspendLayout();
            this.panel_right.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_left
            // 
            this.panel_left.Controls.Add(this.browse_right);
            this.panel_left.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel_left.Location = new System.Drawing.Point(428, 0);
            this.panel_left.Name = "panel_left";
            this.panel_left.Size = new System.Drawing.Size(50, 54);
            // 
            // button_right
            // 
            this.browse_right.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browse_right.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.browse_right.Location = new System.Drawing.Point(0, 0);
            this.browse_right.Name = "button_right";
            this.browse_right.Size = new System.Drawing.Size(50, 54);
            this.browse_right.TabIndex = 0;
            this.browse_right.Text = "->";
            this.browse_right.button_event += new SuperSverker.hmi.controls.buttons.ConfirmationImageButton.ConfirmationActionEventHandler(browse_right_button_event);
            // 
            // panel_right
            // 
            this.panel_right.Controls.Add(this.browse_left);
            this.panel_right.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel_right.Location = new System.Drawing.Point(378, 0);
            this.panel_right.Name = "panel_right";
            this.panel_right.Size = new System.Drawing.Size(50, 54);
            // 
            // button_left
            // 
            this.browse_left.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browse_left.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.browse_left.Location = new System.Drawing.Point(0, 0);
            this.browse_left.Name = "button_left";
            this.browse_left.Size = new System.Drawing.Size(50, 54);
            this.browse_left.TabIndex = 0;
            this.browse_left.Text = "<-";
            this.browse_left.button_event += new SuperSverker.hmi.controls.buttons.ConfirmationImageButton.ConfirmationActionEventHandler(browse_left_button_event);
            // 
            // panel_center
            // 
            this.panel_center.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_center.Location = new System.Drawing.Point(0, 0);
            this.panel_center.Name = "panel_center";
            this.panel_center.Size = new System.Drawing.Size(378, 54);
            // 
            // Application_MeasureView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.panel_center);
            this.Controls.Add(this.panel_right);
            this.Controls.Add(this.panel_left);
            this.Name = "Application_MeasureView";
            this.Size = new System.Drawing.Size(478, 54);
            this.panel_left.ResumeLayout(false);
            this.panel_right.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary> 
        /// The only instance of this class (Singleton) 
        /// </summary>
        public static Application_MeasureView Instance
        {
            get
            {
                // Built on first access; the constructor only opens the PDO queue, so the controls
                // and views still need Create.
                if (instance == null)
                {
                    instance = new Application_MeasureView();
                }
                return instance;
            }
        }

        private Application_MeasureView()
        {
            // Opens the PDO queue named CanbusManagerCanRxQ that UpdateTimerData writes external
            // timer messages into.
            h_ext_timer_q = P2PQ.CreatePdoQ("CanbusManagerCanRxQ", 64, false);
        }
        /// <summary>
        /// TickCount at the last timer update; reset when the timer starts and on each running
        /// tick, so the difference taken in the tick is the time since the previous update.
        /// </summary>
        int msSinceBoot = Environment.TickCount;
        /// <summary>
        /// Last IO error state seen by ReadIOError.
        /// </summary>
        private bool HasIOError = false;
        /// <summary>
        /// Ticks since the last IO read while an error is on; ReadIOError reads once it passes 10.
        /// </summary>
        private int ErrorViewCounter = 0;
        /// <summary>
        /// Flash phase: true shows the warning colour on the next read, false shows the stored
        /// colours; it toggles on each read while the error lasts.
        /// </summary>
        private bool ViewErrorColor = false;
        /// <summary>
        /// Marks that a view background changed so ReadIOError repaints the current view once and
        /// clears it.
        /// </summary>
        private bool colorChanged = false;
        /// <summary>
        /// Acts only on a change of state: when an error clears, every view gets its stored colours
        /// back; when an error appears, the counter restarts at 0 and the first flash phase is set
        /// to the warning colour; a repeated state only records itself.
        /// </summary>
        void SetErrorOnOff(bool errorOn)
        {
            if(!errorOn && this.HasIOError)
            {
                foreach(KeyValuePair<string, Panel> pair in viewlist)
                {
                    MeasureViewBase Bpanel = (MeasureViewBase)pair.Value;
                    Bpanel.BG_COLOUR_A = Bpanel.TMP_BG_COLOR_A;
                    Bpanel.BG_COLOUR_B = Bpanel.TMP_BG_COLOR_B;
                }
                colorChanged = true;
            }
            if (errorOn && !this.HasIOError)
            {
                ErrorViewCounter = 0;
                ViewErrorColor = true;
            }

            this.HasIOError = errorOn;
        }

        /// <summary> 
        /// Localize all views 
        /// </summary>
        public void translateTexts()
        {
            // Casts each view to its concrete type by key; keys other than "A" to "D" are skipped.
            foreach (KeyValuePair<string, Panel> pair in viewlist)
            {
                if (pair.Key.Equals("A"))
                {
                    ((MeasureView_A)pair.Value).translateTexts();
                }
                if(pair.Key.Equals("B"))
                {
                    ((MeasureView_B)pair.Value).translateTexts();
                }
                if (pair.Key.Equals("C"))
                {
                    ((MeasureView_C)pair.Value).translateTexts();
                }
                if (pair.Key.Equals("D"))
                {
                    ((MeasureView_D)pair.Value).translateTexts();
                }
            }
        }

        /// <summary> 
        /// Create the user control ant localize it 
        /// </summary>
        public void Create(int width, int height)
        {
            // The designer controls are built here and not in the constructor, so none exist until
            // Create has run.
            InitializeComponent();
            // Sizes the control and sets each side panel to a tenth of the width (480 gives 48
            // each); the centre panel fills the rest, so its width is read only after this call.
            AdjustDimensions(width, height);

            int w = this.panel_center.Width;
            int h = height;

            viewlist.Add("A", new MeasureView_A(w, h));
            viewlist.Add("B", new MeasureView_B(w, h));
            viewlist.Add("C", new MeasureView_C(w, h));
            viewlist.Add("D", new MeasureView_D(w, h));

            // listIndex is still 0 here, so view "A" is shown first.
            Panel P2 = viewlist.ElementAt(listIndex).Value;
            this.CenterPanelView = P2;
            currentView = (MeasureViewBase)P2;
            currentViewName = viewlist.ElementAt(listIndex).Key;
            currentView.PanelA_Name = currentViewName;
            currentView.PanelB_Name = currentViewName;

            // Both read their setup from the registry and configure view A's units, so they must
            // follow filling viewlist.
            ConfigureVoltMeter();
            ConfigureAmpMeter();
            
            // Opened before the timer starts, because the first tick already reads from it.
            h_AppMeasureView_q = P2PQ.CreateWinQ("AppMeasureViewQ", 256, true); // app_handles with 256 element

            // polling timer
            VAM_poll_timer = new System.Windows.Forms.Timer();
            VAM_poll_timer.Tick += new EventHandler(this.VAM_poll_timer_Tick);
            // The IO read timing in ReadIOError counts these 100 ms ticks.
            VAM_poll_timer.Interval = 100;
            VAM_poll_timer.Enabled = true;
        }
        /// <summary>
        /// Loads both setups, sets the voltage and current type to 0 (which the tick's own comments
        /// call AC), saves them back with the other fields unchanged and reapplies them.
        /// </summary>
        public void SetAC()
        {
            VOLTMETER_SETUP Vm = new VOLTMETER_SETUP();
            Vm.Reg2val();
            Vm.VOLTAGE_Type = 0;
            Vm.Save2Reg();
            ConfigureVoltMeter();
            AMPMETER_SETUP AM = new AMPMETER_SETUP();
            AM.Reg2val();
            AM.CURRENT_Type = 0;
            AM.Save2Reg();
            ConfigureAmpMeter();

        }
        /// <summary>
        /// Reads the voltmeter setup, sets view A's unit and the meter's voltage type, and caches
        /// the range used for decimal places in the tick.
        /// </summary>
        public void ConfigureVoltMeter()
        {
            VOLTMETER_SETUP Vm = new VOLTMETER_SETUP();
            Vm.Reg2val();
            MeasureView_A panelA = (MeasureView_A)viewlist.ElementAt(0).Value;
            panelA.ConfigUnitA(Vm.VOLTAGE_Type);
            voltage_range = Vm.VOLTAGE_Range;
            VoltAmpereMeter.Instance.AcDcTypeVoltage(Vm.VOLTAGE_Type);
        }
        /// <summary>
        /// Current counterpart of ConfigureVoltMeter; it caches no range.
        /// </summary>
        public void ConfigureAmpMeter()
        {
            AMPMETER_SETUP AM = new AMPMETER_SETUP();
            AM.Reg2val();
            MeasureView_A panelA = (MeasureView_A)viewlist.ElementAt(0).Value;
            panelA.ConfigUnitB(AM.CURRENT_Type);
            VoltAmpereMeter.Instance.AcDcTypeCurrent(AM.CURRENT_Type);
        }


        /// <summary>
        /// Builds an ExtTimer for a report from the registry, or returns null when SaveToReport is
        /// 0, which is also the default when the value is missing.
        /// </summary>
        public ExtTimer GetTimerData()
        {
            byte port = 0;
            RegistryKey extTimerKey = Registry.LocalMachine.CreateSubKey(EX_TIMER_REG_PATH);
            int SaveToReport = (int)extTimerKey.GetValue("SaveToReport", 0);
            extTimerKey.Close();
            if (SaveToReport == 0) 
                return null;    // dont add external timer to report

            ExtTimer T = new ExtTimer();
            T.IncludeInReport = true;

            // Create a port from var BI_SETUP:
            BI_SETUP P = new BI_SETUP();
            P.Reg2val(EX_TIMER_REG_PATH);

            // While the timer runs, Time is left unset because the value is still being counted
            // locally.
            if (!TimerRunning)
                T.Time = Convert.ToInt32(external_timer_value * 1000);

            // The start input comes from bit 0x01 (internal, port 1) or bit 0x20 (external, port
            // 32); 0x01 wins when both are set, and with neither, port stays 0 and Internal is
            // left unchanged.
            if ((P.TRIP_Mask_ & 0x01) != 0)
            {
                T.Start.Internal = true;
                port = 1;
            }
            else if ((P.TRIP_Mask_ & 0x20) != 0)
            {
                T.Start.Internal = false;
                port = 32;
            }
            // Fills T.Start from P for the chosen port.
            Utilities.Val2BiBits(ref P, T.Start, port);

            T.Start.Filter = P.F_Time_Start;
            // The stop input follows the same pattern with bit 0x80 (internal, port 128) before
            // bit 0x40 (external, port 64); with neither bit, port keeps the value picked for the
            // start input.
            if ((P.TRIP_Mask_ & 0x80) != 0)
            {
                T.Stop.Internal = true;
                port = 128;
            }
            else if ((P.TRIP_Mask_ & 0x40) != 0)
            {
                T.Stop.Internal = false;
                port = 64;

            }
            Utilities.Val2BiBits(ref P, T.Stop, port);

            T.Stop.Filter = P.F_Time_Stop;
            return T;
        }

        #region Old recording

        /// <summary>
        /// A recording that has a version is treated as the new format; one without a timer clears
        /// the external timer settings.
        /// </summary>
        public void UpdateTimer(Recording rec)
        {
            if (rec.HasTimer) 
                UpdateTimerData(rec.Timer, rec.Version.HasValue);
            else
                UpdateTimerData(null, rec.Version.HasValue);
        }

        /// <summary>
        /// Stores whether a timer goes into the report, sends the timer time over the PDO queue,
        /// then rebuilds the input settings from T and saves them.
        /// </summary>
        private void UpdateTimerData(ExtTimer T, bool NewRecordingFormat)
        {
            byte port;
            bool SaveToReport = !(T == null);
            RegistryKey extTimerKey = Registry.LocalMachine.CreateSubKey(EX_TIMER_REG_PATH);
            extTimerKey.SetValue("SaveToReport", SaveToReport ? 1 : 0);
            extTimerKey.Close();

            // Update Variable for external timer on the HMI platform
            if (!SaveToReport)
            {
                // Without a timer, a message with MDL 0 is sent and the input settings are left as
                // they are.
                PdoQmsg msg= new PdoQmsg(3);
                msg.MDL = 0;
                P2PQ.WritePdoQ(h_ext_timer_q, msg, 200);
                return;
            }

            PdoQmsg msg1 = new PdoQmsg(3);
            // A missing time is sent as 0.
            msg1.MDL = (uint)(T.Time.HasValue ? T.Time.Value : 0);
            P2PQ.WritePdoQ(h_ext_timer_q, msg1, 200);

            // Create a port from var BI_SETUP:
            BI_SETUP P = new BI_SETUP();

            // An internal start is forced to status On, contact sense and close-or-open direction
            // on port 1, and Trip is set only for the new format; an external start uses port 32
            // and also carries its filter time.
            if (T.Start.Internal)
            {
                if (NewRecordingFormat)
                    T.Start.Trip = BI.TRIP.Yes;
                T.Start.Status = BI.STATUS.On;
                T.Start.Sense = BI.SENSE.Contact;
                T.Start.Direction = BI.DIRECTION.CloseOrOpen;

                port = 1;
                Utilities.BiBits2Val(NewRecordingFormat, ref P, T.Start, port);
            }
            else
            {
                port = 32;
                Utilities.BiBits2Val(NewRecordingFormat, ref P, T.Start, port);
                P.F_Time_Start = T.Start.Filter.Value;
            }
            // The stop input mirrors the start with port 128 for internal and port 64 for
            // external.
            if (T.Stop.Internal)
            {
                if (NewRecordingFormat)
                    T.Stop.Trip = BI.TRIP.Yes;
                T.Stop.Status = BI.STATUS.On;
                T.Stop.Sense = BI.SENSE.Contact;
                T.Stop.Direction = BI.DIRECTION.CloseOrOpen;

                port = 128;
                Utilities.BiBits2Val(NewRecordingFormat, ref P, T.Stop, port);
            }
            else
            {
                port = 64;
                Utilities.BiBits2Val(NewRecordingFormat, ref P, T.Stop, port);
                P.F_Time_Stop = T.Stop.Filter.Value;
            }

            // The settings are saved before the external clock input trip is enabled.
            P.Save2Reg(EX_TIMER_REG_PATH);
            CanOpenManager.Instance.EnabelExtClockInputTrip(true);
        }
        #endregion


        /// <summary>
        /// Switches the external clock inputs to MCB mode only when Utilities.OCerrorMessageOn
        /// returns false for the stored setup.
        /// </summary>
        public void ExtTimerBiSettings_MCBMode()
        {
            // Create a port from var BI_SETUP:
            BI_SETUP P = new BI_SETUP();
            P.Reg2val(EX_TIMER_REG_PATH);
            if (!Utilities.OCerrorMessageOn(P))
            {
                // 96 = 32 + 64, the two external input ports.
                P.TRIP_Mask_ = 96; // port = debouncing(32) + debouncing(64) 
                P.VOLTAGE_Mask = 0; // task = none
                P.CHG_Mask = 96; // trigger = debounced  +  debounced
                P.NC_Mask = 0; // toggle contact inverted when tripping = none
                P.NO_Mask = 0; // toggle contact not inverted when tripping = none
                P.Save2Reg(EX_TIMER_REG_PATH);
                List<GeneratorBase> gens = DeviceDatabase.Instance.GetActiveGenerators();
                // Trip settings go to the active generators only after the new masks are saved.
                CanOpenManager.Instance.SetOCTrip(gens, false);
                CanOpenManager.Instance.EnabelExtClockInputTrip(true);
            }
        }

        /// <summary> 
        /// Adjust the size of the control and its side panels 
        /// </summary>
        private void AdjustDimensions(int w, int h)
        {
            // Only the width of the side panels matters; their height comes from docking to the
            // right.
            Size S = new System.Drawing.Size(w, h);
            this.Size = S;
            this.panel_left.Size = new System.Drawing.Size(S.Width / 10, 0);
            this.panel_right.Size = new System.Drawing.Size(S.Width / 10, 0);

            this.Refresh();
        }

        /// <summary>
        /// Update center view
        /// </summary>
        Panel CenterPanelView
        {
            // Removes only the control at index 0 before adding, so the centre panel holds at most
            // one view at a time.
            set
            {
                if (panel_center.Controls.Count > 0)
                {
                    panel_center.Controls.RemoveAt(0);
                }

                panel_center.Controls.Add(value);

                this.Invalidate();
            }
            // Returns the centre panel itself, not the view it holds.
            get
            {
                return panel_center;
            }
        }

        public void SettingsChanged()
        {
            // Passes the timer state so the current view can react to it.
            currentView.SettingsChanged(TimerRunning);
        }

        /// <summary>
        /// Backed by a static field on MeasureViewBase, so the setting applies to all views at
        /// once.
        /// </summary>
        public bool VAMButtonEnable
        {
            get { return MeasureViewBase.isEnabledVAMButtons; }
            set { MeasureViewBase.isEnabledVAMButtons = value; }
        }

        /// <summary>
        /// Also static on MeasureViewBase and shared by every view.
        /// </summary>
        public int app_running
        {
            get { return MeasureViewBase.app_running;}
            set { MeasureViewBase.app_running = value;}
        }

        /// <summary>
        /// Moves to the next view and wraps from the last to the first (index 3 goes to 0), then
        /// gives it the current timer value so the time shown stays the same.
        /// </summary>
        private void browse_right_button_event(controls.buttons.ConfirmationImageButton sender)
        {
            int current = listIndex+1;
            if (current < viewlist.Count)
                listIndex = current;
            else
                listIndex = 0;

            Panel P2 = viewlist.ElementAt(listIndex).Value;
            this.CenterPanelView = P2;
            currentView = (MeasureViewBase)P2;
            currentViewName = viewlist.ElementAt(listIndex).Key;

            currentView.PanelA_Name = currentViewName;
            currentView.PanelB_Name = currentViewName;
            currentView.TimeValue = this.external_timer_value;
            }

        /// <summary>
        /// Moves to the previous view and wraps from the first to the last (index 0 goes to Count -
        /// 1, i.e. 3).
        /// </summary>
        private void browse_left_button_event(controls.buttons.ConfirmationImageButton sender)
        {
            int current = listIndex - 1;
            if (current >= 0)
                listIndex = current;
            else
                listIndex = viewlist.Count-1;

            Panel P2 = viewlist.ElementAt(listIndex).Value;
            this.CenterPanelView = P2;
            currentView = (MeasureViewBase)P2;
            currentViewName = viewlist.ElementAt(listIndex).Key;

            currentView.PanelA_Name = currentViewName;
            currentView.PanelB_Name = currentViewName;
            currentView.TimeValue = this.external_timer_value;
        }

        /// <summary>
        /// Reads the three setups from the registry once, so every message handled in this tick
        /// uses the same settings. It then drains all waiting messages. Value messages only update
        /// the visible view, so a value meant for another view is dropped. Timer, header and colour
        /// messages are handled whatever view is shown.
        /// </summary>
        private void VAM_poll_timer_Tick(object sender, EventArgs e)
        {
            // test app_handles
            WinFloatQmsg vam_msg = new WinFloatQmsg();
            VOLTMETER_SETUP Vm = new VOLTMETER_SETUP();
            Vm.Reg2val();

            AMPMETER_SETUP AM = new AMPMETER_SETUP();
            AM.Reg2val();

            BI_SETUP BI = new BI_SETUP();
            BI.Reg2val(EX_TIMER_REG_PATH); // same as in UpdateTimerData
            while (P2PQ.ReadWinFloatQ(h_AppMeasureView_q, vam_msg, 0)) // (1) non -blocking true (2) non-blocking false: blocking version
            {
                if (currentViewName.Equals("A"))
                {
                    // The range is refreshed from the setup for each view A message, so view C
                    // then uses this value too.
                    voltage_range = Vm.VOLTAGE_Range;
                    MeasureView_A P = (MeasureView_A)currentView;
                    if ((vam_msg.cmd == 0x30001 || vam_msg.cmd == 0x30000))
                    {
                        // calculate fixed decimal
                        int n;
                        // With range 0, n is the count of integer digits: 12.34 gives floor 12,
                        // "12", n = 2, so Float2String gets 4 - 2 = 2 decimals.
                        if (voltage_range == 0)
                        {
                            double nD = Math.Floor(vam_msg.MDL);
                            n = nD.ToString("F0").Length;
                        }
                        else
                        {
                            n = voltage_range;
                        }
                        
                        // Voltage type 0 shows only command 0x30001 and type 1 only 0x30000; the
                        // other reading is ignored.
                        if (P.VoltageType == 0 && vam_msg.cmd == 0x30001) // AC
                        {
                            string strA = VoltAmpereMeter.Float2String(vam_msg.MDL, 4 - n);
                            currentView.PropertyABottom = strA;
                        }
                        else if (P.VoltageType == 1 && vam_msg.cmd == 0x30000) // DC
                        {
                            string strA = VoltAmpereMeter.Float2String(vam_msg.MDL, 4 - n);
                            currentView.PropertyABottom = strA;
                        }
                    }
                    else if ((P.CurrentType == 0 && vam_msg.cmd == 0x30004) || (P.CurrentType == 1 && vam_msg.cmd == 0x30003))
                    {
                        // adjust fixed decimal range, must be set to 3 when not A0.1 range
                        float value = vam_msg.MDL;
                        // This digit count is replaced in both branches below.
                        int n = value.ToString("F0").Length;
                        if (AM.AMLowCurrent)
                        {
                            // Decimals shrink as the value grows: under 1 gives 4 with low
                            // current, 3 otherwise; under 10 gives 3; under 100 gives 2; else 1.
                            // For example, 0.5 shows 4 decimals in low current mode and 3
                            // otherwise; negative values count as under 1.
                            n = value < 1 ? 4 : value < 10 ? 3 : value < 100 ? 2 : 1;
                        }
                        else
                        {
                            n = value < 1 ? 3 : value < 10 ? 3 : value < 100 ? 2 : 1;
                        }
                        string strA = VoltAmpereMeter.Float2String(value, n);
                        currentView.PropertyBBottom = strA;
                    }
                }
                else if (currentViewName.Equals("B"))
                {
                    
                    // In view B the angle is only stored here; a 0x3000A message uses it.
                    if (vam_msg.cmd == 0x30006)
                    {
                        this.phase_angle = vam_msg.MDL; //update phase_angle
                    }
                    if (vam_msg.cmd == 0x30008)
                    {
                        // Both values show one decimal when the voltage type is 0 and "---"
                        // otherwise.
                        currentView.PropertyBBottom = Vm.VOLTAGE_Type == 0 ? VoltAmpereMeter.Float2String(vam_msg.MDL, 1) : "---"; // "0.00" == IPST
                        currentView.PropertyATop = Vm.VOLTAGE_Type == 0 ? VoltAmpereMeter.Float2String(vam_msg.MDH, 1) : "---"; // "0.00" == IPST should always be 0 but polled but not shown
                    }
                    if (vam_msg.cmd == 0x3000A)
                    {
                        string vm1 = "";
                        // The rounded angle picks the suffix: 45.04 rounds to 45.0 and gives " i",
                        // 200 gives " c"; exactly 0 or 180, or any value outside 0 to 360, gives
                        // none.
                        double d = Math.Round(this.phase_angle, 1);
                        if (d > 0 && d < 180)
                            vm1 = " i"; // ind
                        else if(d < 360 && d > 180)
                            vm1 = " c"; // cap
                        // This value is shown with one decimal whatever the voltage type.
                        currentView.PropertyBTop = VoltAmpereMeter.Float2String(vam_msg.MDL, 1); // phase impedance @ 50Hz
                        currentView.PropertyABottom = Vm.VOLTAGE_Type == 0 ? VoltAmpereMeter.Float2String(vam_msg.MDH, 2)+vm1 : "---"; // same as "0.00" == IPST +"i" or "c" depending on angle
                    }
                }
                else if (currentViewName.Equals("C"))
                {
                    
                    // View C uses the voltage and current readings only to decide whether power
                    // and impedance can be shown; only the reading that matches the configured
                    // type counts.
                    if (vam_msg.cmd == 0x30000 && Vm.VOLTAGE_Type == 1) 
                    {
                        int n;
                        if (voltage_range == 0)
                        {
                            double nD = Math.Floor(vam_msg.MDL);
                            n = nD.ToString("F0").Length;
                        }
                        else
                        {
                            n = voltage_range;
                        }
                        // The threshold is 10^-n: with range 0 a reading of 0.05 gives "0", n = 1
                        // and threshold 0.1, so it counts as out of range; with range 3 the
                        // threshold is 0.001.
                        if (vam_msg.MDL < 1 / Math.Pow(10, n))
                            UinRange = false;
                        else
                            UinRange = true;
                    }
                    if (vam_msg.cmd == 0x30001 && Vm.VOLTAGE_Type == 0)
                    {
                        int n;
                        if (voltage_range == 0)
                        {
                            double nD = Math.Floor(vam_msg.MDL);
                            n = nD.ToString("F0").Length;
                        }
                        else
                        {
                            n = voltage_range;
                        }
                        if (vam_msg.MDL < 1 / Math.Pow(10, n))
                            UinRange = false;
                        else
                            UinRange = true;
                    }
                    // Current is compared by absolute value against 0.0001 in low current mode and
                    // 0.001 otherwise; -0.0005 is out of range in normal mode.
                    if (vam_msg.cmd == 0x30003 && AM.CURRENT_Type == 1) // DC
                    {
                        double min_value = 1 / Math.Pow(10, AM.AMLowCurrent ? 4 : 3);
                        if (vam_msg.MDL < 0 ? vam_msg.MDL * -1 < min_value : vam_msg.MDL < min_value)
                            IinRange = false;
                        else
                            IinRange = true;
                    }
                    if (vam_msg.cmd == 0x30004 && AM.CURRENT_Type == 0) // AC
                    {
                        double min_valueA = 1 / Math.Pow(10, AM.AMLowCurrent ? 4 : 3);
                        if (vam_msg.MDL < 0 ? vam_msg.MDL * -1 < min_valueA : vam_msg.MDL < min_valueA)
                            IinRange = false;
                        else
                            IinRange = true;
                        
                    }
                    // Both flags keep their value between ticks and start false, so power shows
                    // "---" until a valid voltage and a valid current have each arrived.
                    if (vam_msg.cmd == 0x3000E)
                    {

                        if (UinRange && IinRange)
                        {
                            currentView.PropertyABottom = VoltAmpereMeter.Float2String(vam_msg.MDL, 1); // power
                        }
                        else
                        {
                            currentView.PropertyABottom = "---";
                        }
                            
                    }
                    // In view C the angle is both stored and shown, and hidden as "---" when the
                    // voltage type is not 0.
                    if (vam_msg.cmd == 0x30006)
                    {
                        this.phase_angle = vam_msg.MDL;
                        currentView.PropertyBBottom = Vm.VOLTAGE_Type ==0 ? VoltAmpereMeter.Float2String(vam_msg.MDL, 1) : "---"; // angle hidden when Dc // "0.0" == IPST
                    }
                    // Both decimal counts come from MDL's rounded integer part, so MDH uses MDL's
                    // count: 3.7 gives "4", one character, so 2 decimals; 9.6 gives "10", so 1
                    // decimal; -3 gives "-3", so 1 decimal.
                    if (vam_msg.cmd == 0x3000C)
                    {
                        if (UinRange && IinRange)
                        {
                            int value = vam_msg.MDL.ToString("F0").Length;
                            currentView.PropertyATop = VoltAmpereMeter.Float2String(vam_msg.MDH, value <= 1 ? 2 : 1); // Esr Zhf Real
                            value = vam_msg.MDL.ToString("F0").Length;
                            currentView.PropertyBTop = VoltAmpereMeter.Float2String(vam_msg.MDL, value <= 1 ? 2 : 1);// Esl Xhf Imag
                        }
                        else
                        {
                            currentView.PropertyATop = "---"; // Esr Zhf Real
                            currentView.PropertyBTop = "---"; // Esl Xhf Imag
                        }

                    }
                }
                else if (currentViewName.Equals("D"))
                {
                    // View D shows each value with two decimals only when its type is 0, and "---"
                    // otherwise.
                    if (vam_msg.cmd == 0x30002)
                    {
                        currentView.PropertyABottom = Vm.VOLTAGE_Type == 0 ? VoltAmpereMeter.Float2String(vam_msg.MDL, 2) : "---"; // Ucompl AC only 
                    }
                    if (vam_msg.cmd == 0x30005)
                    {
                        currentView.PropertyBBottom = AM.CURRENT_Type == 0 ? VoltAmpereMeter.Float2String(vam_msg.MDL, 2) : "---"; // Icompl AC only
                    }
                }

                // Local counting restarts at 0.1 s from the current TickCount; the device's final
                // value arrives with the stop message.
                if (vam_msg.cmd == 0x30064) // external timer started
                {
                    this.TimerRunning = true;
                    this.msSinceBoot = Environment.TickCount;
                    this.external_timer_value = 0.1f;
                    currentView.TimeValue = 0.1f;
                }
                // The stop message carries milliseconds: 1234 becomes 1.234 s and replaces the
                // locally counted value.
                if (vam_msg.cmd == 0x30065) // external timer stopped
                {
                    this.TimerRunning = false;
                    float new_time_value = vam_msg.MDL / 1000f;
                    currentView.TimeValue = new_time_value;
                    this.external_timer_value = new_time_value;
                }

                // Runs once per message but changes anything only when the current view's header
                // colour differs from the target, so the translated header is set on every view
                // just once per mode change; with an empty queue no check is made that tick.
                if (!Utilities.OCerrorMessageOn(BI)) // if dont send commands should be added here as well
                {
                    if (currentView.FG_TimeHeader != Color.Red)
                    {
                        currentView.TimeHeader = Translate.T("MCB mode");
                        currentView.FG_TimeHeader = Color.Red;
                        foreach (KeyValuePair<string, Panel> pair in viewlist)
                        {
                            MeasureViewBase p = (MeasureViewBase)pair.Value;
                            p.TimeHeader = Translate.T("MCB mode");
                            p.FG_TimeHeader = Color.Red;
                        }
                    }
                }
                else
                {
                    if (currentView.FG_TimeHeader != Color.Black)
                    {
                        currentView.TimeHeader = Translate.T("Ext. Timer");
                        currentView.FG_TimeHeader = Color.Black;
                        foreach (KeyValuePair<string, Panel> pair in viewlist)
                        {
                            MeasureViewBase p = (MeasureViewBase)pair.Value;
                            p.TimeHeader = Translate.T("Ext. Timer");
                            p.FG_TimeHeader = Color.Black;
                        }
                    }
                }
                // Commands 0x300C8 to 0x300CB set only the stored colours. Views A and D take MDL
                // as ARGB for both areas on 0x300CB, for area A only on 0x300C9 and for area B
                // only on 0x300CA, with the other area white. Views B and C take MDL only on
                // 0x300CB and are white otherwise. ReadIOError copies the stored colours to the
                // visible background.
                if (vam_msg.cmd >= 0x300C8 && vam_msg.cmd <= 0x300CB)
                {
                    colorChanged = true;
                    foreach (KeyValuePair<string, Panel> pair in viewlist)
                    {
                        MeasureViewBase BPanel = (MeasureViewBase)pair.Value;
                        string current_key = pair.Key;
                        switch (current_key)
                        {
                            case "A":
                            case "D":
                                if (vam_msg.cmd == 0x300CB)
                                {
                                    BPanel.TMP_BG_COLOR_A = Color.FromArgb((int)vam_msg.MDL);
                                    BPanel.TMP_BG_COLOR_B = Color.FromArgb((int)vam_msg.MDL);
                                }
                                else
                                {
                                    BPanel.TMP_BG_COLOR_A = vam_msg.cmd == 0x300C9 ? Color.FromArgb((int)vam_msg.MDL): Color.White;
                                    BPanel.TMP_BG_COLOR_B = vam_msg.cmd == 0x300CA ? Color.FromArgb((int)vam_msg.MDL) : Color.White;
                                }
                                break;
                            case "B":
                            case "C":
                                if (vam_msg.cmd == 0x300CB)
                                {
                                    BPanel.TMP_BG_COLOR_A = Color.FromArgb((int)vam_msg.MDL);
                                    BPanel.TMP_BG_COLOR_B = Color.FromArgb((int)vam_msg.MDL);
                                }
                                else
                                {
                                    BPanel.TMP_BG_COLOR_A = Color.White;
                                    BPanel.TMP_BG_COLOR_B = Color.White;
                                }
                                break;
                            default:
                                // Only keys "A" to "D" are handled, so adding any other view key
                                // to viewlist makes every colour message throw here.
                                throw new Exception("No such panel!");
                        }
                    }
                }
            }
            // Adds the time since the last update, e.g. a TickCount difference of 100 adds 0.1 s,
            // then moves the reference forward so no time is counted twice.
            if (this.TimerRunning)
            {
                int curTick = Environment.TickCount;
                this.external_timer_value += (curTick - msSinceBoot) / 1000f;
                this.msSinceBoot = curTick;
                currentView.TimeValue = this.external_timer_value;
            }

            this.Invalidate();
            {
                // The flag is set before the thread starts, so the setup check runs only once, on
                // a background thread, on the first tick.
                if (!this.OC_SetupChecked)
                {
                    this.OC_SetupChecked = true;
                    Thread ocCheck = new Thread(Utilities.CheckSetup_OC);
                    ocCheck.Start();
                }
                // Called on every tick; ReadIOError decides itself when to query the device.
                this.ReadIOError();
                currentView.Invalidate();
            }
        }
        private bool OC_SetupChecked = false;
        /// <summary>
        /// Validity of the last voltage and current readings in view C; they stay false until view
        /// C has seen a reading in range.
        /// </summary>
        private bool UinRange;
        private bool IinRange;

        private void ReadIOError()
        {
            int data = 0;
            this.ErrorViewCounter++;
            // The I/O error state is read once the counter passes 10. The counter is reset only
            // while an error is on, so the read and the colour flash then come every 11 ticks
            // (roughly 1.1 s at a 100 ms interval); with no error it is read on every tick.
            if (this.ErrorViewCounter > 10)
            {
                // The error state is bit 0x200 of the value uploaded from the "IO" node at index
                // 0x1001, subindex 0.
                CanOpenManager.Instance.UploadSdo(ref data, "IO", 0x1001, 0);
                bool errorOn = !((data & 0x200) == 0);
                SetErrorOnOff(errorOn);
                
                // While an error lasts, the views alternate between the warning colour and their
                // stored colours on each read. Without an error, the stored colours are applied,
                // which is also how colours from the colour messages become visible.
                foreach (KeyValuePair<string, Panel> pair in viewlist)
                {
                    MeasureViewBase Bpanel = (MeasureViewBase)pair.Value;
                    if (this.HasIOError)
                    {
                        if (this.ViewErrorColor)
                        {
                            colorChanged = true;
                            Bpanel.BG_COLOUR_A = HMISettings.WARNING_ERROR_COLOR;
                            Bpanel.BG_COLOUR_B = HMISettings.WARNING_ERROR_COLOR;
                        }
                        else
                        {
                            colorChanged = true;
                            Bpanel.BG_COLOUR_A = Bpanel.TMP_BG_COLOR_A;
                            Bpanel.BG_COLOUR_B = Bpanel.TMP_BG_COLOR_B;
                        }
                    }
                    else
                    {
                        Bpanel.BG_COLOUR_A = Bpanel.TMP_BG_COLOR_A;
                        Bpanel.BG_COLOUR_B = Bpanel.TMP_BG_COLOR_B;
                    }
                }
                // Only the current view is repainted; the others are painted when they are next
                // shown.
                if(colorChanged)
                {
                    currentView.Invalidate();
                    colorChanged = false;
                }
                // Resetting the counter only during an error gives the roughly 1.1 s flash rhythm,
                // and toggling here makes the next read show the other phase.
                if (this.HasIOError)
                {
                    this.ErrorViewCounter = 0;
                    this.ViewErrorColor = !ViewErrorColor;
                }
            }
        }
    }
}
