/*
 * Each Generator is one row of a generator table: a panel with a selector button and a row of
 * editable property fields for one output, tied to an SverkerDLL generator and to the setup stored
 * under its name ID. The constructor works out the amplitude coefficient and the active state and
 * mode, but adds no controls; subclasses build the fields and the button afterwards. Values flow
 * in through updateValues, which fills both the property fields and the harmonics list. The
 * selector button either opens the harmonics setup dialog (expert mode) or asks listeners to
 * toggle the generator. AC/DC switching moves values between the DC and RMS fields and then
 * rebuilds the controls through the virtual ReGenerateTheGraphics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace SuperSverker.hmi.applications
{
    #region class Generator

    public class Generator : System.Windows.Forms.Panel
    {
        /// <summary>
        /// Width is split into this many equal property columns; a voltage row holds four
        /// properties but shows only three of them at once (DC or RMS, phase, frequency).
        /// </summary>
        protected const int NUM_OF_PROPERTIES = 3;
        protected const int LEFT_LOCATION_OFFSET = 3;
        protected const int UPPER_LOCATION_OFFSET = 3;
        protected const int RIGHT_LOCATION_OFFSET = 3;
        protected const int BUTTON_WIDTH = 60;

        /// <summary>
        /// Amplitude coefficient: 1 by default, the connected device count capped at 3, or 0 for a
        /// current generator in a series mode; see the constructor.
        /// </summary>
        public int m_ampCoeff = 1;

        public object owner;
        public string applicationName;
        public uint worksheetNo;
        public SverkerDLL.GeneratorBase generator;

        /// <summary>
        /// True while the row shows RMS and phase, false while it shows DC; SwitchAcDcProperty
        /// flips it and subclasses use it to choose which fields to lay out.
        /// </summary>
        public bool m_isAC = true;

        #region Events

        #region Property in focus
        public event FocusChangeHandler PropertyInFocusEvent;
        #endregion

        #region Generator selected for setup
        public event FocusChangeHandler GeneratorSelectedEvent;
        #endregion

        #region Generator harmonics selected for setup
        /// <summary>
        /// Raised after the expert setup dialog closes, carrying the harmonics list keyed by this
        /// generator's name ID.
        /// </summary>
        public event GeneratorUpdateEventHandler GeneratorUpdateEvent;
        #endregion

        #endregion


        //Begin GUI

        #region Attributes GUI

        protected string m_type;
        protected string m_GenNameID;
        protected string m_DisplayName;
        /// <summary>
        /// Also pushed into every property by the ACTIVE setter; clearing it forces the mode to
        /// Off.
        /// </summary>
        protected bool m_active; //If active, the Buttons can be enabled

        protected bool m_available; //Notifies wether or not the generator is available

        protected SverkerDLL.GeneratorModeEnum m_mode = SverkerDLL.GeneratorModeEnum.Off;
        protected List<BaseProperty> propertylist = new List<BaseProperty>();

        public int panelWidth;
        public int panelHeight;

        public bool m_isOther = false;

        protected int location_offset;
        protected int PROP_WIDTH;
        protected hmi.controls.buttons.DisableConfirmationButton selector_button;

        /// <summary>
        /// Holds entries 4 to 8 of the generator's property list, filled by the HarmonicsStringList
        /// setter; the same list object is passed to the harmonics dialog.
        /// </summary>
        protected List<string> harmonicsValueList = new List<string>();

        public SverkerDLL.GENERATOR_SETUP generatorSetup;
        #endregion

        #region Timer for flashing when the tool window is open
        /// <summary>
        /// Created lazily by FlashEnable; currentBGColor is the colour the flashing returns to.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        private System.Drawing.Color currentBGColor;
        #endregion

        #region Constructors GUI

        /// <summary>
        /// owner is cast to GeneratorTable here, so it must be one. Example: 5 connected devices
        /// give m_ampCoeff = Math.Min(5, 3) = 3, and 0 devices leave it at 1.
        /// </summary>
        public Generator(object owner, string nameid, string displayName, Size panel_size, string applicationName, SverkerDLL.GeneratorBase generator)
        {
            this.owner = owner;
            this.applicationName = applicationName;
            worksheetNo = ((GeneratorTable)owner).worksheet;
            m_ampCoeff = 1;
            if (generator != null)
            {
                AVAILABLE = true;
                this.generator = generator;
                if ((this.generator.CONNECTED_DEVICES != 0))
                {
                    m_ampCoeff = Math.Min(this.generator.CONNECTED_DEVICES, 3);
                }
                // A current generator in Series or SeriesParalell mode overrides the device-count
                // coefficient with 0.
                if (this.generator is SverkerDLL.GeneratorCurrent && (this.generator.MODE == SverkerDLL.GeneratorModeEnum.Series || this.generator.MODE == SverkerDLL.GeneratorModeEnum.SeriesParalell))
                {
                    m_ampCoeff = 0;
                }
            }
            else 
            {
                AVAILABLE = false;
            }
            m_GenNameID = nameid;
            m_DisplayName = displayName;
            // propertylist is still empty while the base constructor runs, so ACTIVE and MODE only
            // store their fields here; subclasses add the properties later and reapply ACTIVE.
            ACTIVE = true;
            // Space left after the margins and button, split into equal columns. Example: width
            // 429 gives (429 - 3 - 60 - 3) / 3 = 121.
            PROP_WIDTH = (panel_size.Width -
                                        LEFT_LOCATION_OFFSET -
                                        BUTTON_WIDTH -
                                        RIGHT_LOCATION_OFFSET)
                                        / NUM_OF_PROPERTIES;
            generatorSetup = new SverkerDLL.GENERATOR_SETUP();
            generatorSetup.Reg2val(m_GenNameID);
            // ACTIVE = false below runs after this and resets m_mode to Off, so a disabled or
            // inactive setup always ends with mode Off.
            MODE = generatorSetup.mode;
            if (!Convert.ToBoolean(generatorSetup.isEnabled) || !generatorSetup.isActive)
            {
                ACTIVE = false;
            }
            this.BackColor = hmi.HMISettings.LIGHT_BLUE;
        }
        #endregion

        #region Events GUI

        #region Background Color
        public Color BACKGROUND_COLOR
        {
            get
            {
                return this.BackColor;
            }
            set
            {
                this.BackColor = value;
            }
        }
        #endregion

        /// <summary>
        /// Both setters take the same list: property fields read it by position from index 0, while
        /// the harmonics setter copies indexes 4 to 8.
        /// </summary>
        public virtual void updateValues(bool getRampProperties)
        {
            List<string> values = generator.getPropertyList(getRampProperties);
            this.PropertyStringList = values;
            this.HarmonicsStringList = values;
        }

        /// <summary>
        /// Returns true only if the row changed between AC and DC. It reads the frequency from
        /// index 3 of PropertyStringList, so it relies on the four-property layout (DC, RMS, phase,
        /// frequency). The RAMP application skips switching on worksheets 2 and 3.
        /// </summary>
        public bool SwitchAcDcProperty()
        {
            bool isSwitched = false;
            

            if (applicationName == "RAMP")
            {
                if (worksheetNo == 2 || worksheetNo == 3)
                {
                    return isSwitched;
                }
            }


            string freq = this.PropertyStringList.ElementAt(3);
            double frequency = Convert.ToDouble(freq);

            // AC with frequency 0 becomes DC. The values are written in two passes, one before and
            // one after the rebuild. Example: RMS "10" becomes DC "10" and RMS "0". The setter
            // writes only active properties; an inactive phase goes into LastValue.
            if(m_isAC && frequency == 0){
                List<string> temp = new List<string>();
                temp.Add(this.PropertyStringList.ElementAt(1));
                temp.Add(this.PropertyStringList.ElementAt(1));
                temp.Add(this.PropertyStringList.ElementAt(2));
                temp.Add(this.PropertyStringList.ElementAt(3));
                m_isAC = false;
                this.PropertyStringList = temp;
                ReGenerateTheGraphics(m_isAC);
                // The second list is built from the values read back after the rebuild, so the RMS
                // value already copied into DC stays there and RMS is zeroed.
                temp.Clear();
                temp.Add(this.PropertyStringList.ElementAt(1));
                temp.Add("0");
                temp.Add(this.PropertyStringList.ElementAt(2));
                temp.Add(this.PropertyStringList.ElementAt(3));
                this.PropertyStringList = temp;

                isSwitched = true;
            }
            else if(!m_isAC && frequency != 0){
                List<string> temp = new List<string>();
                temp.Add(this.PropertyStringList.ElementAt(0));
                temp.Add(this.PropertyStringList.ElementAt(0));
                temp.Add(this.PropertyStringList.ElementAt(2));
                temp.Add(this.PropertyStringList.ElementAt(3));
                m_isAC = true;
                this.PropertyStringList = temp;
                ReGenerateTheGraphics(m_isAC);
                temp.Clear();
                temp.Add("0");
                temp.Add(this.PropertyStringList.ElementAt(0));
                temp.Add(this.PropertyStringList.ElementAt(2));
                temp.Add(this.PropertyStringList.ElementAt(3));
                this.PropertyStringList = temp;

                isSwitched = true;
            }
            return isSwitched;
        }

        /// <summary>
        /// Passes the frequency (index 3) plus "0" for the quantity not in use: RMS when AC, DC and
        /// phase when DC. The other arguments stay empty strings. Returns the current AC flag.
        /// </summary>
        public bool SwitchAcDcAllWS(List<string> properties) 
        {
            string dcProps = "";
            string rmsProps = "";
            string phase = "";
            if (m_isAC)
            {
                rmsProps = "0";
            }
            else 
            {
                dcProps = "0";
                phase = "0";
            }
        
            generator.SwitchAcDcAllWS(properties.ElementAt(3), dcProps, rmsProps, phase);
            return m_isAC;
        }
        /// <summary>
        /// Empty by default; GeneratorVoltage overrides it to rebuild its controls for the new
        /// AC/DC state.
        /// </summary>
        public virtual void ReGenerateTheGraphics(bool IsAc){}

        #region OnPaint
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Every repaint moves keyboard focus back to the selector button.
            this.selector_button.Focus();
        }
        #endregion

        #region Event delegate for propeties in focus
        /// <summary>
        /// Focus changes are ignored while the stored setup is disabled; the setup is reread on
        /// each call so that a change made elsewhere takes effect.
        /// </summary>
        protected void EventHandler_PropertyInFocus(object sender, FocusEventArgs args)
        {
            BaseProperty tmpProperty = (BaseProperty)sender;
            //Check if Generator is enabled
            this.generatorSetup.Reg2val(this.m_GenNameID);
            if (!Convert.ToBoolean(this.generatorSetup.isEnabled))
            {
                return;
            }

            // Order differs by direction: on deselect the button takes focus before listeners are
            // told, and on select listeners are told first and focus moves back to the button
            // afterwards.
            if (!args.Selected)
            {
                if (this.selector_button.Enabled == true)
                {
                    this.selector_button.Focus();
                }
                if (PropertyInFocusEvent != null)
                {
                    PropertyInFocusEvent(sender, args);
                }
            }
            else
            {
                if (PropertyInFocusEvent != null)
                {
                    PropertyInFocusEvent(sender, args);
                }
                if (this.selector_button.Enabled == true)
                {
                    this.selector_button.Focus();
                }
            }
        }

        #endregion

        #region Event delegate for the selector button
        /// <summary>
        /// Runs when the selector button is confirmed. The owner must be a GeneratorTable, or an
        /// exception is thrown. Nothing happens if the table's selector is disabled, in RAMP
        /// worksheet 3, or when the stored setup is disabled.
        /// </summary>
        protected void selector_button_button_event(hmi.controls.buttons.DisableConfirmationButton sender)
        {
            hmi.FocusEventArgs args = null;

            GeneratorTable tmpGenerator = null;
            if (this.owner is GeneratorTable)
            {
                tmpGenerator = (GeneratorTable)this.owner;
            }
            else 
            {
                throw new Exception("Parent NOT GeneratorTable in Generator");
            }

            if (!tmpGenerator.SelectorButtonEnabled()) 
            {
                return;
            }
            
            bool isDeviceInRunningState = tmpGenerator.owner.IsDeviceInRunningState();
            bool isDeviceInArmedRunningState = tmpGenerator.owner.IsDeviceInArmedRunningState();

            if (this.applicationName == "RAMP" && this.generator.currentWSNumber == 3)
            {
                return;
            }
            this.generatorSetup.Reg2val(m_GenNameID);
            if (Convert.ToBoolean(this.generatorSetup.isEnabled))
            {
                SverkerDLL.SYSTEM_SETTINGS systemSettings = new SverkerDLL.SYSTEM_SETTINGS();
                systemSettings.Reg2val("SOFTWARE\\Sverker900");

                // Expert mode opens the setup dialog; otherwise the button asks listeners to
                // toggle the generator.
                if (systemSettings.EXPERT_MODE_ON_OFF == 1)
                {
                    if (isDeviceInRunningState || isDeviceInArmedRunningState) return;

                    Dictionary<string, bool> IsAcGen = new Dictionary<string, bool>();
                    IsAcGen = tmpGenerator.getGenIsAcList(TYPE);

                    Dictionary<string, List<string>> GeneratorData = new Dictionary<string, List<string>>();
                    // The dictionary holds a reference to harmonicsValueList itself, so anything
                    // the dialog writes into that list is visible in this row afterwards.
                    GeneratorData.Add(m_GenNameID, harmonicsValueList);

                    //Show the harmonicFrame
                    if (m_GenNameID == "I1" || m_GenNameID == "I2" || m_GenNameID == "I3")
                    {
                        List<hmi.controls.tab.TabItemToViewLinker> tabitems = new List<hmi.controls.tab.TabItemToViewLinker>();

                        tabitems.Add(new hmi.controls.tab.TabItemToViewLinker(
                                        new hmi.controls.buttons.TabImageButton("Harmonics_110x110.bmp"),
                                        new hmi.tools.GeneratorSetupHarmonicsCurrent(m_GenNameID,GeneratorData,isDeviceInRunningState,IsAcGen)));

                        using (hmi.tools.GenericToolsForm<hmi.controls.tab.TabUserControl> f = new hmi.tools.GenericToolsForm<hmi.controls.tab.TabUserControl>(
                                    new hmi.controls.tab.TabUserControl(tabitems,
                                                            new hmi.tools.GeneratorSetupCommon(m_GenNameID, m_DisplayName, isDeviceInRunningState))))
                        {
                            // ShowDialog blocks until the dialog closes, so the setup reread below
                            // sees whatever the dialog stored.
                            f.ShowDialog();

                        }
                    }
                    else
                    {
                        List<hmi.controls.tab.TabItemToViewLinker> tabitems = new List<hmi.controls.tab.TabItemToViewLinker>();

                        tabitems.Add(new hmi.controls.tab.TabItemToViewLinker(
                                        new hmi.controls.buttons.TabImageButton("Harmonics_110x110.bmp"),
                                        new hmi.tools.GeneratorSetupHarmonicsVoltage(m_GenNameID, GeneratorData, isDeviceInRunningState, IsAcGen)));

                        using (hmi.tools.GenericToolsForm<hmi.controls.tab.TabUserControl> f = new hmi.tools.GenericToolsForm<hmi.controls.tab.TabUserControl>(
                                    new hmi.controls.tab.TabUserControl(tabitems,
                                                            new hmi.tools.GeneratorSetupCommon(m_GenNameID, m_DisplayName, isDeviceInRunningState))))
                        {
                            f.ShowDialog();

                        }
                    }
                    
                    // The dialog may have changed the stored active flag and mode, so they are
                    // reloaded and applied to the row and table before listeners are told.
                    this.generatorSetup.Reg2val(m_GenNameID);
                    if (!isDeviceInRunningState)
                    {
                        this.ACTIVE = this.generatorSetup.isActive;
                        this.MODE = generatorSetup.mode;
                        tmpGenerator.SetTableState();
                        args = new hmi.FocusEventArgs(this.ACTIVE);
                        if (GeneratorSelectedEvent != null)
                        {
                            if (args != null)
                            {
                                GeneratorSelectedEvent(this, args);
                            }
                        }
                    }
                    else 
                    {
                        args = null;
                    }
                    // Skipped when no harmonics were ever loaded, that is, when the property list
                    // given to updateValues had four entries or fewer.
                    if (GeneratorUpdateEvent != null && this.harmonicsValueList.Count() > 0)
                    {
                        hmi.GeneratorUpdateEventArgs updateEventArgs = new hmi.GeneratorUpdateEventArgs();
                        updateEventArgs.GeneratorData = GeneratorData;
                        GeneratorUpdateEvent(this, updateEventArgs);
                    }
                }
                else
                {
                    if (isDeviceInRunningState || isDeviceInArmedRunningState) return;

                     // The event carries the opposite of the current state, so listeners receive a
                     // toggle request.
                     args = new hmi.FocusEventArgs(!this.ACTIVE);
                    if (GeneratorSelectedEvent != null)
                    {
                        if (args != null)
                        {
                            // In MAIN with CC mode on, current generators I1 to I3 pass the
                            // request on only when they are inactive, so they can be switched on
                            // but not off from here; other generators always pass it on.
                            if (applicationName.Equals("MAIN") && systemSettings.CCModeOnOff == 1)
                            {
                                if (m_GenNameID == "I1" || m_GenNameID == "I2" || m_GenNameID == "I3")
                                {
                                    if (!this.ACTIVE && args.Selected)
                                    {
                                        GeneratorSelectedEvent(this, args);
                                    }
                                }
                                else
                                {
                                    GeneratorSelectedEvent(this, args);
                                }

                            }
                            else
                            {
                                GeneratorSelectedEvent(this, args);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Accessors GUI

        public bool AVAILABLE
        {
            get
            {
                return m_available;
            }
            set
            {
                m_available = value;
            }
        }

        public string TYPE
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }

        public string GEN_NAME_ID
        {
            get
            {
                return m_GenNameID;
            }
            set
            {
                m_GenNameID = value;
            }
        }
        public string DISPLAY_NAME
        {
            get
            {
                return m_DisplayName;
            }
            set
            {
                m_DisplayName = value;
            }
        }

        public bool ACTIVATE_SELECTOR_BUTTON
        {
            get
            {
                return selector_button.Enabled;
            }
            set
            {
                selector_button.Enabled = value;
            }
        }

        /// <summary>
        /// Setting false forces the mode to Off on every property before the active flag is pushed
        /// to each of them.
        /// </summary>
        public bool ACTIVE
        {
            get
            {
                return m_active;
            }
            set
            {
                m_active = value;
                if (!m_active)
                {
                    m_mode = SverkerDLL.GeneratorModeEnum.Off;
                    foreach (BaseProperty b in propertylist)
                    {
                        b.Mode = m_mode;
                    }
                }
                foreach (BaseProperty b in propertylist)
                {
                    b.Active = m_active;
                }
            }
        }

        /// <summary>
        /// Is used in Limits window, 
        /// which has different behaviour in how items should be displayed,
        /// we only want limits and not tolerance in limits window.
        /// </summary>
        public bool ACTIVE_LIMITS
        {
            get
            {
                return m_active;
            }
            set
            {
                m_active = value;
                if (!m_active)
                {
                    m_mode = SverkerDLL.GeneratorModeEnum.Off;
                    foreach (BaseProperty b in propertylist)
                    {
                        b.Mode = m_mode;
                    }
                }
                foreach (BaseProperty b in propertylist)
                {
                    if (!value)
                    {
                        b.Active = value;
                    }
                    else 
                    {
                        b.Active = b.Active;
                    }
                }
            }
        }
        
        /// <summary>
        /// Applies the mode to every property that exists at the time; properties added later do
        /// not get it from here.
        /// </summary>
        public SverkerDLL.GeneratorModeEnum MODE
        {
            get
            {
                return m_mode;
            }
            set
            {
                m_mode = value;
                foreach (BaseProperty b in propertylist)
                {
                    b.Mode = m_mode;
                }
            }
        }

        public List<String> HarmonicsStringList
        {
            get
            {
                return harmonicsValueList;
            }
            // Always clears first. With more than four entries it copies indexes 4 to 8, so it
            // then needs at least nine entries, each an integer string. The border is lit unless
            // the first three entries are "100", "0" and "0". Example: "95" as the first entry
            // lights it. With four or fewer entries the list stays empty and the border is
            // unchanged.
            set
            {
                if (harmonicsValueList.Count() > 0)
                {
                    harmonicsValueList.Clear();
                }
                if (value.Count() > 4)
                {
                    harmonicsValueList.Add(value.ElementAt(4));
                    harmonicsValueList.Add(value.ElementAt(5));
                    harmonicsValueList.Add(value.ElementAt(6));
                    harmonicsValueList.Add(value.ElementAt(7));
                    harmonicsValueList.Add(value.ElementAt(8));

                    if (int.Parse(harmonicsValueList[0]) != 100 || int.Parse(harmonicsValueList[1]) != 0 || int.Parse(harmonicsValueList[2]) != 0)
                    {
                        this.selector_button.IsBorderActive = true;
                    }
                    else
                    {
                        this.selector_button.IsBorderActive = false;
                    }
                }
            }
        }

        public List<String> PropertyStringList
        {
            // Returns a new list with one value per property in propertylist order (for voltage:
            // DC, RMS, phase, frequency). Editing it changes nothing until it is assigned back.
            get
            {
                List<String> l = new List<String>();

                foreach (BaseProperty b in propertylist)
                {
                    l.Add(b.PropertyValue);
                }
                return l;
            }
            set
            {
                // Matches entries by position, so value needs at least as many entries as there
                // are properties. Inactive properties are skipped, except a phase, which keeps the
                // value as LastValue.
                int i = 0;
                foreach (BaseProperty b in propertylist)
                {
                    if (b.Active)
                    {
                        b.PropertyValue = value.ElementAt(i);
                    }
                    else if (b is PropertyPhase)
                    {
                        b.LastValue = value.ElementAt(i);
                    }
                    i++;
                }
            }
        }

        public List<BaseProperty> PropertyList
        {
            get
            {
                return propertylist;
            }
        }
       
        public int LocationOffset
        {
            get
            {
                return location_offset;
            }
            set
            {
                location_offset = value;
            }
        }

        #endregion

        public void ClearPropertyList()
        {
            foreach (BaseProperty prop in this.propertylist)
            {
                prop.PropertyValue = "0";
            }
        }

        public void SetPropertyActive(bool active)
        {
            foreach (BaseProperty prop in this.propertylist)
            {
                prop.Active = active;
            }
        }

        #region OnParentResize
        /// <summary>
        /// Subtracts 6 from the width and gives each property a third of what remains after
        /// LocationOffset and the right margin. Properties are placed left to right in Controls
        /// order. Example: 600 with offset 63 gives (594 - 63 - 3) / 3 = 176 each.
        /// </summary>
        public void OnParentResize(int Width_NotificationPanel)
        {
            int panelWidth = Width_NotificationPanel - 6;
           
            int tmp = LocationOffset;
            BaseProperty tmpProperty;
            foreach (Control c in this.Controls)
            {
                if (c is Button)
                {
                    c.Location = new Point(LEFT_LOCATION_OFFSET, UPPER_LOCATION_OFFSET);
                }
                else if (c is BaseProperty)
                {
                    tmpProperty = (BaseProperty)c;
                    tmpProperty.PropertyResize((panelWidth - LocationOffset - RIGHT_LOCATION_OFFSET) / 3);
                    tmpProperty.Location = new Point(tmp, UPPER_LOCATION_OFFSET);

                    tmp += tmpProperty.PropertyWidth;
                }
            }
            selector_button.Focus();
        }
        #endregion


        #region OnGenerationMeasuring
        /// <summary>
        /// Measuring mode disables every property and clears its selection. With setColor, it also
        /// switches both the remembered active colour and the current background to the measuring
        /// or active colour.
        /// </summary>
        public void OnOutputGenerationMeas(bool isMeasMode, bool setColor)
        {
           
            foreach (BaseProperty b in this.propertylist)
            {
                if (setColor)
                {
                    b.CurrentActiveColor = isMeasMode ? hmi.HMISettings.Output_MeasMode_Background : hmi.HMISettings.Output_Active_Background;
                    b.BackColor = b.CurrentActiveColor;
                }
                b.Enabled = !isMeasMode;
                b.Selected = false;
            }
        }
        /// <summary>
        /// Restores the active colour as the one to return to; selected properties keep their
        /// selection colour for now.
        /// </summary>
        public void OnOutputGenerationActive(){
            foreach (BaseProperty b in this.propertylist)
            {
                b.CurrentActiveColor = hmi.HMISettings.Output_Active_Background;
                if (b.Selected)
                {
                    b.BackColor = b.SelectedColor;
                }
                else
                {
                    b.BackColor = hmi.HMISettings.Output_Active_Background;
                }
            }
        }

        #endregion

        /// <summary>
        /// In Series or Paralell mode the label becomes the first character of the display name
        /// plus a suffix. Example: "U1" gives "U-series". The label with "_60x32.bmp" appended
        /// names the button image.
        /// </summary>
        protected hmi.controls.buttons.DisableConfirmationButton CreateGeneratorButton()
        {
            string text = m_DisplayName;

            if (generator.MODE == SverkerDLL.GeneratorModeEnum.Series)
            {
                text = text[0] + "-series";
            }
            else if (generator.MODE == SverkerDLL.GeneratorModeEnum.Paralell)
            {
                text = text[0] + "-paralell";
            }

            hmi.controls.buttons.DisableConfirmationButton button =
                new hmi.controls.buttons.DisableConfirmationButton(text + "_60x32.bmp");

            button.Text = text;
            return button;
        }

        // Create a TImer to flash the Background-color when the tool-window is open
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Alternates each tick between the saved colour and traffic yellow.
            if (this.BackColor == currentBGColor)
            {
                this.BackColor = hmi.HMISettings.TRAFFIC_YELLOW;
            }
            else
            {
                this.BackColor = currentBGColor;
            }
      }


        /// <summary>
        /// The first call saves the current background as the base colour and creates a one-second
        /// timer; later calls only start or stop it. Stopping always restores the base colour saved
        /// on that first call.
        /// </summary>
        public void FlashEnable(bool enable)
        {
            if (this.timer == null)
            {
                this.currentBGColor = this.BackColor;
                this.timer = new System.Windows.Forms.Timer();
                this.timer.Interval = 1000;
                this.timer.Tick += new System.EventHandler(Timer_Tick);
                this.timer.Enabled = true;
            }
            this.timer.Enabled = enable;
            if (!enable)
            {
                this.BackColor = currentBGColor;
            }
        }
    }
    #endregion
}
