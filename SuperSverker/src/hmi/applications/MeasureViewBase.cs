/*
 * Builds a strip of three equal panels side by side (time on the left, measurement panels A and B
 * after it), each split into a top and a bottom label. It serves as the base for the measurement
 * views that fill those labels with their own prefixes and units. The constructor loads the system
 * and generator setups into static fields shared by every view, so the time unit and the frequency
 * used for cycles are the same in all of them. SettingsChanged reloads those setups. A tap on a
 * panel or on one of its labels opens a configuration dialog, but only while app_running is 0. The
 * panel A and B colours are pushed into those panels each time this control paints its background.
 */
using SverkerDLL;
using SuperSverker.hmi;
using SuperSverker.hmi.tools;
using P2pQueue;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SuperSverker.hmi.applications
{
    /// <summary>
    /// Derived views override the Property*, TimeValue and UpdateValues members to wrap the same
    /// six labels in their own texts.
    /// </summary>
    public class MeasureViewBase : Panel
    {
        private Color Tmp_BgColor_A = Color.White;
        private Color Tmp_BgColor_B = Color.White;

        /// <summary>
        /// Read by OnPaintBackground, so a change shows on the panel only at the next background
        /// paint of this control; nothing here invalidates it.
        /// </summary>
        public Color BgColour_A = Color.White;
        public Color BgColour_B = Color.White;
        public static int app_running = 0;       //=0: TimingApp not run, !=0: TimingApp is running
        /// <summary>
        /// Shared by all views; when false, taps on panels A and B open no meter dialog.
        /// </summary>
        public static bool isEnabledVAMButtons = true;
        //System Settings
        public static SYSTEM_SETTINGS sysSetup;
        //Inbuilt Generator Settings
        public static DEFAULT_GENERATOR_SETUP defSetup;
        public static Boolean timeInCycles = false;//Time is shown in seconds
        /// <summary>
        /// Holds 50.0 only until the first constructor or SettingsChanged replaces it with the
        /// setup value.
        /// </summary>
        public static double frequency = 50.0;		//Hard coded Frequency
        /// <summary>
        /// Last value given to any view's TimeValue setter, shared across instances, so
        /// SettingsChanged can redraw it in the newly chosen unit.
        /// </summary>
        public static float timerValue;

        /// <summary>
        /// Must be set before InitializeComponent runs, because every panel and label is sized from
        /// them.
        /// </summary>
        private int width, height;
        private uint winHndl;

        /// <summary>
        /// The main window the meter setups tell of their changes, looked up again when the view
        /// was built before Mono listed the window (it lists a form only once shown).
        /// </summary>
        private uint MainWindow {
            // A result of 0 is not found, and the next read looks it up again because 0 also means
            // not cached.
            get { return winHndl != 0 ? winHndl : (winHndl = P2PQ.FindWinHandler("MainForm_ApplicationFacade")); }
        }

        protected Panel panel_time;
        protected Panel panel_propA;
        protected Panel panel_propB;

        protected Label label_timeValue;
        protected Label label_time;

        protected Label label_propA_top;
        protected Label label_propB_top;

        protected Label label_propA_bot;
        protected Label label_propB_bot;

        /// <summary>
        /// The static setups are created anew on each construction, so the most recently built view
        /// replaces the shared instances for all views.
        /// </summary>
        public MeasureViewBase(int width, int height)
        {
            this.width = width;
            this.height = height;

            // winHndl has no initializer and is always 0 here, so this lookup always runs; if it
            // fails, MainWindow retries later.
            if (this.winHndl == 0)
            {
                this.winHndl = P2PQ.FindWinHandler("MainForm_ApplicationFacade");
            }
            InitializeComponent();

            sysSetup = new SYSTEM_SETTINGS();
            sysSetup.Reg2val("SOFTWARE\\Sverker900");
            // A TimeInCycles value of 1 selects cycles; any other value selects seconds.
            timeInCycles = (sysSetup.TimeInCycles == 1) ? true : false;
            //Get Default Generator Settings
            defSetup = new DEFAULT_GENERATOR_SETUP();
            defSetup.Reg2val();
            // The stored frequency is divided by 1000 and rounded to three decimals, e.g. 50000
            // gives 50.0 and 59940 gives 59.94.
            frequency = Math.Round((Convert.ToDouble(defSetup.frequency) / 1000.0f), 3);
        }
     
        /// <summary>
        /// Each panel is width/3 wide and starts 3 pixels after the previous one; with width 300
        /// they sit at x = 0, 103 and 206. The ControlText background of this control shows in the
        /// gaps. The top label gets height/2 and the bottom label height/2 plus the remainder, so
        /// height 41 splits 20 and 21. Layout is suspended while the tree is built and resumed
        /// without forcing a layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            int tmp_width = 0;

            panel_time = new Panel();
            panel_propA = new Panel();
            panel_propB = new Panel();

            label_time = new Label();
            label_timeValue = new Label();

            label_propA_bot = new Label();
            label_propA_top = new Label();

            label_propB_bot = new Label();
            label_propB_top = new Label();

            panel_time.SuspendLayout();
            panel_propA.SuspendLayout();
            panel_propB.SuspendLayout();
            this.SuspendLayout();

            // panel_time
            panel_time.BackColor = SystemColors.Window;
            panel_time.Controls.Add(this.label_timeValue);
            panel_time.Controls.Add(this.label_time);

            panel_time.Location = new System.Drawing.Point(tmp_width, 0);
            panel_time.Name = "panel_time";
            panel_time.Size = new System.Drawing.Size(width / 3, height);
            panel_time.Click += new System.EventHandler(this.panel_time_Click);
            // On Windows CE a tap on a label reaches the panel under it; here the two labels that
            // fill each panel (timer, voltmeter, ammeter) pass their clicks on.
            label_time.Click += new System.EventHandler(this.panel_time_Click);
            label_timeValue.Click += new System.EventHandler(this.panel_time_Click);

            // panel_propA
            panel_propA.Controls.Add(label_propA_top);
            panel_propA.Controls.Add(label_propA_bot);
            panel_propA.BackColor = SystemColors.Window;
            panel_propA.Name = "panel_propA_A";
            panel_propA.Size = new System.Drawing.Size(width / 3, height);

            tmp_width += panel_time.Width + 3;
            panel_propA.Location = new System.Drawing.Point(tmp_width, 0);
            panel_propA.Click += new System.EventHandler(this.panel_propA_Click);
            label_propA_top.Click += new System.EventHandler(this.panel_propA_Click);
            label_propA_bot.Click += new System.EventHandler(this.panel_propA_Click);

            // panel_propB
            panel_propB.Controls.Add(label_propB_top);
            panel_propB.Controls.Add(label_propB_bot);
            panel_propB.BackColor = SystemColors.Window;
            panel_propB.Name = "panel_propB_A";
            panel_propB.Size = new System.Drawing.Size(width / 3, height);

            tmp_width += panel_propA.Width + 3;
            panel_propB.Location = new System.Drawing.Point(tmp_width, 0);
            panel_propB.Click += new System.EventHandler(this.panel_propB_Click);
            label_propB_top.Click += new System.EventHandler(this.panel_propB_Click);
            label_propB_bot.Click += new System.EventHandler(this.panel_propB_Click);

            // label_time
            this.label_time.Dock = DockStyle.Top;
            label_time.Location = new System.Drawing.Point(0, 0);
            label_time.Font = HMISettings.font_text_label;
            label_time.Name = "label_time";
            label_time.Size = new Size(panel_time.Width, panel_time.Height / 2);
            label_time.Text = "Time";
            label_time.TextAlign = ContentAlignment.MiddleCenter;

            //label_timeValue
            this.label_timeValue.Dock = DockStyle.Bottom;
            this.label_timeValue.Font = HMISettings.font_text_label;
            this.label_timeValue.Name = "label_timeValue";
            this.label_timeValue.Size = new Size(panel_time.Width, panel_time.Height / 2 + panel_time.Height % 2);
            label_timeValue.Location = new System.Drawing.Point(0, label_time.Height);
            this.label_timeValue.Text = "------";
            this.label_timeValue.TextAlign = ContentAlignment.MiddleCenter;

            // label_propA_top
            this.label_propA_top.Dock = DockStyle.Top;
            label_propA_top.Location = new System.Drawing.Point(0, 0);
            label_propA_top.Font = HMISettings.font_text_label;
            label_propA_top.Size = new Size(panel_propA.Width, panel_propA.Height / 2);
            label_propA_top.TextAlign = ContentAlignment.MiddleCenter;

            // label_propA_bot
            this.label_propA_bot.Dock = DockStyle.Bottom;
            label_propA_bot.Font = HMISettings.font_text_label;
            label_propA_bot.Size = new Size(panel_propA.Width, panel_propA.Height / 2 + panel_propA.Height % 2);
            label_propA_bot.Location = new System.Drawing.Point(0, label_propA_top.Height);
            label_propA_bot.Text = "Another";
            label_propA_bot.TextAlign = ContentAlignment.MiddleCenter;

            // label_propB_top
            this.label_propB_top.Dock = DockStyle.Top;
            label_propB_top.Location = new System.Drawing.Point(0, 0);
            label_propB_top.Font = HMISettings.font_text_label;
            label_propB_top.Size = new Size(panel_propB.Width, panel_propB.Height / 2);
            label_propB_top.TextAlign = ContentAlignment.MiddleCenter;

            // label_propB_bot
            this.label_propB_bot.Dock = DockStyle.Bottom;
            label_propB_bot.Font = HMISettings.font_text_label;
            label_propB_bot.Size = new Size(panel_propB.Width, panel_propB.Height / 2 + panel_propB.Height % 2);
            label_propB_bot.Location = new System.Drawing.Point(0, label_propB_top.Height);
            label_propB_bot.Text = "Another";
            label_propB_bot.TextAlign = ContentAlignment.MiddleCenter;

            // MeasureViewBase
            this.BackColor = SystemColors.ControlText;
            this.Controls.Add(panel_propB);
            this.Controls.Add(panel_propA);
            this.Controls.Add(panel_time);
            this.Dock = DockStyle.Fill;
            this.Size = new System.Drawing.Size(width, height);
            this.Name = "MeasureView Base";

            panel_time.ResumeLayout(false);
            panel_propA.ResumeLayout(false);
            panel_propB.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region Events
        //Measurment Configuration - Voltmeter
        void panel_propA_Click(object sender, EventArgs e)
        {
            // While a timing application runs (app_running non-zero), taps are ignored.
            if (app_running == 0)
            {
                // InitializeComponent names this panel panel_propA_A, so a tap does nothing until
                // a caller sets PanelA_Name to A.
                if (panel_propA.Name.Equals("A"))	//If panel name equals "A", we are dealing with measurement values
                {
                    if (isEnabledVAMButtons == true)
                    {
                        // The dialog gets the main window handle so it can report its setup
                        // changes there; app_running is always 0 at this point.
                        new ModalVoltMeterConfigNew(MainWindow, app_running);
                    }
                }
            }
        }

        //Measurment Configuration - Amperemeter
        void panel_propB_Click(object sender, EventArgs e)
        {
            if (app_running == 0)
            {
                if (panel_propB.Name.Equals("A"))	//If panel name equals "A", we are dealing with measurement values
                {
                    if (isEnabledVAMButtons == true)
                    {
                        // Same three checks as panel A, but this opens the ammeter setup and
                        // depends on PanelB_Name being A.
                        new ModalAmpMeterConfigNew(MainWindow, app_running);
                    }
                }
            }
        }

        //External Clock Configuration
        void panel_time_Click(object sender, EventArgs e)
        {
            if (app_running == 0)
            {
                // Only app_running gates the clock dialog; neither isEnabledVAMButtons nor the
                // panel name is checked.
                new ModalExtClockCfg();
            }
        }

        //Panel background colours
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Base painting runs first, and then the colours are applied to the child panels;
            // setting a changed BackColor makes that panel repaint.
            base.OnPaintBackground(e);
            this.panel_propA.BackColor = BgColour_A;
            this.panel_propB.BackColor = BgColour_B;
        }
        #endregion
        #region Properties

        /// <summary>
        /// The TMP_ colour values are only stored here; Application_MeasureView copies them to
        /// BG_COLOUR_A and BG_COLOUR_B.
        /// </summary>
        public Color TMP_BG_COLOR_A
        {
            get { return Tmp_BgColor_A; }
            set { Tmp_BgColor_A = value; }
        }

        public Color TMP_BG_COLOR_B
        {
            get { return Tmp_BgColor_B; }
            set { Tmp_BgColor_B = value; }
        }

        /// <summary>
        /// Wraps the public field BgColour_A; the panel picks up the value at the next background
        /// paint.
        /// </summary>
        public Color BG_COLOUR_A
        {
            get { return BgColour_A; }
            set { BgColour_A = value; }
        }

        public Color BG_COLOUR_B
        {
            get { return BgColour_B; }
            set { BgColour_B = value; }
        }

        /// <summary>
        /// The time header colours act on label_time directly, with no stored copy.
        /// </summary>
        public Color FG_TimeHeader
        {
            set { this.label_time.ForeColor = value; }
            get { return this.label_time.ForeColor; }
        }

        public Color BG_TimeHeader
        {
            set { this.label_time.BackColor = value; }
            get { return this.label_time.BackColor; }
        }

        /// <summary>
        /// Call with true while a timer is counting, so the stored value does not overwrite the
        /// live one in the label.
        /// </summary>
        public void SettingsChanged(Boolean timerRunning)
        {
            // update system settings
            sysSetup.Reg2val("SOFTWARE\\Sverker900");

            // check if time in seconds or cycles
            timeInCycles = (sysSetup.TimeInCycles == 1) ? true : false;
            //Get Default Generator Settings
            defSetup.Reg2val();
            frequency = Math.Round((Convert.ToDouble(defSetup.frequency)/1000.0f),3);
            // if timer is not running update value
            if (timerRunning == false)
            {
                // Passes the last value back through the virtual TimeValue, so the label is
                // redrawn in the newly chosen unit with the derived view's formatting.
                this.TimeValue = MeasureViewBase.timerValue;
            }
        }
        public virtual String TimeHeader
        {
            set { this.label_time.Text = value; }
            get { return this.label_time.Text; }
        }

        /// <summary>
        /// Set-only: the number itself is kept in the static timerValue, and the label holds only
        /// the formatted text.
        /// </summary>
        public virtual float TimeValue
        {
            set
            {
                timerValue = value;
                if (timeInCycles == true) //time to be shown in cycles
                {
                    // Utilities works out the cycles from the seconds and the shared frequency,
                    // and the result is shown with one decimal.
                    this.label_timeValue.Text = Utilities.ConvTimer_float_s_To_float_ccs(value,frequency).ToString("F01")+ " ccs";
                }
                else //time to be shown in seconds
                {
                    // Seconds are shown with three decimals, e.g. 0.5 shows 0.500 s; the decimal
                    // separator follows the current culture.
                    this.label_timeValue.Text = value.ToString("F03")+ " s";
                }
            }
        }

        /// <summary>
        /// This name and PanelB_Name are what the click handlers test: only the name A enables the
        /// meter dialogs.
        /// </summary>
        public virtual String PanelA_Name
        {
            set { this.panel_propA.Name = value; }
            get { return this.panel_propA.Name; }
        }

        public virtual String PanelB_Name
        {
            set { this.panel_propB.Name = value; }
            get { return this.panel_propB.Name; }
        }

        /// <summary>
        /// Here the setters and getters pass plain text; derived views override them to add
        /// prefixes and units.
        /// </summary>
        public virtual String PropertyATop
        {
            set { this.label_propA_top.Text = value; }
            get { return this.label_propA_top.Text; }
        }

        public virtual String PropertyBTop
        {
            set { this.label_propB_top.Text = value; }
            get { return this.label_propB_top.Text; }
        }

        public virtual String PropertyABottom
        {
            set { this.label_propA_bot.Text = value; }
            get { return this.label_propA_bot.Text; }
        }

        public virtual String PropertyBBottom
        {
            set { this.label_propB_bot.Text = value; }
            get { return this.label_propB_bot.Text; }
        }

        #endregion

        #region Methods

        /*---------------Some methods will be implemented/overwritten in the derived classes--------------- */

        public virtual void UpdateValues(List<String> valuelist)
        {

        }

        #endregion

    }
}
