/*
 * Runs a Windows Forms panel for a prefault test application with four modes: Prefault,
 * Fault+Time, Prefault-Fault sequence and MTT. Each mode is picked by a tab button and held as a
 * PrefaultBaseState object in currentState. Initialize builds the trip-time panel, mode buttons,
 * phasor diagram, timer panels and generator table, then enters Prefault mode; later mode switches
 * go through SetModeSelectButtonStatus, which rebuilds the view and reports the state to
 * MC.Session. The start button toggles the state's action and raises UserActionEvent, and session
 * replies arriving through the GuiMessage overloads refresh the table, trip panel and result log.
 * Timer values persist as three floats in the AppTimers registry value, and calls from other
 * threads are marshalled onto the UI thread with Invoke before any control is touched.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using SuperSverker;
using SuperSverker.Messages;
using SuperSverker.Messages.ToSession;
using SuperSverker.Messages.ToGui;
using SuperSverker.logic;
using SuperSverker.hmi;
using SuperSverker.hmi.tools;
using SuperSverker.hmi.controls;
using SuperSverker.hmi.controls.distance;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.applications.GuiStates;
using SuperSverker.hmi.applications.GuiStates.Action;
using System.Drawing;
using System.Linq;
using SuperLanledex.hmi.tools;

using Halloween;
using Microsoft.Win32;
using Languages;
using System.ComponentModel;
using System.Threading.Tasks;
using SverkerDLL;
using ImageContainer;


namespace SuperSverker.hmi.applications
{
	public class Application_PrefaultMenu : BaseApplicationPanel, IMenuView
    {
        public enum BUTTON_MODE
        {
            MODE_UP = 1,
            MODE_DOWN = 2,
            MODE_DISABLED = 3,
            MODE_DOWN_DISABLED = 4,
        }

        public delegate void ButtonConfirmCallback(bool confirm);
        public delegate void UpdateDCButtonCallback(double value, string state, string text);

        /// <summary>
        /// Registry path, opened under HKEY_LOCAL_MACHINE, that holds this application's AppTimers,
        /// State and GUIValuesChanges values; its BiSettings subkey holds the binary-input timing
        /// mode.
        /// </summary>
        private const string DEVICE = "SOFTWARE\\Sverker900\\APP\\PREFAULT";

        /// <summary>
        /// Delegate Callback_ActionButtonConfirmed uses to re-invoke itself on the UI thread. It is
        /// created in Initialize, so it must be set before any confirmation arrives from another
        /// thread.
        /// </summary>
        private ButtonConfirmCallback bcc;
        /// <summary>
        /// Rebuilt on each cross-thread call of Callback_UpdateDCButtonText and passed to Invoke.
        /// </summary>
        private UpdateDCButtonCallback udc;
        /// <summary>
        /// Points at EventListener_GeneratorTableChanged from Initialize onward and is used to
        /// re-enter that handler on the UI thread.
        /// </summary>
        private GeneratorUpdateEventHandler TableUpdateHandler;

        private string applicationName;

        /// <summary>
        /// Worksheet currently shown in the generator table: GeneratorData.GenValUI1 for prefault
        /// values, GenValUI2 for fault values.
        /// </summary>
        private uint worksheet;
        /// <summary>
        /// False while output runs or a popup locks the screen; tripTimerPanel_Click only opens the
        /// trip log while it is true.
        /// </summary>
        private bool screenEditable;

        private TripTimePanel tripTimerPanel;
        /// <summary>
        /// Whichever of prefaultTimer or faultTimer was last added to the timer field;
        /// SetScreenEditable and UpdateApplicationState act only on this one.
        /// </summary>
        private TimerSettings timerInFocus;
        private TimerSettings prefaultTimer;
        private TimerSettings faultTimer;

        private StartTestButton actionButton;

        private PhasorDiagram phasorview;

        private List<DisableSelectionImageButton> buttonlist;

        public System.Action<MessageToGui> MessageToGuiAction { get; set; }
        public System.Action<MessageToSession> MessageToSessionAction { get; set; }

        public event UserActionEventHandler UserActionEvent;
        public event GeneratorSelectedEventHandler GeneratorSelectedEvent;

        /// <summary>
        /// Checked by SetScreenEditable so that edit requests are ignored while a popup holds the
        /// screen locked.
        /// </summary>
        private bool popup_active = false;//(true=active), (false=inactive)

        /// <summary>
        /// Worksheet numbers passed to the table as its live multi-copy list, but only in MTT mode;
        /// every other mode passes null.
        /// </summary>
        private List<uint> liveCopyListPrefautlMTT;

        private bool old_genview_active;

        /// <summary>
        /// Null until SetStatusOnLoad runs; ApplicationLoaded falls back to the "PREFAULT" string
        /// while it is null.
        /// </summary>
        private PrefaultBaseState currentState = null;

        private Size screenSize;

        private System.Windows.Forms.Timer MeasModeTimer;
        /// <summary>
        /// Set for the duration of a MeasMode_timer_Tick so that code turning measurement mode off
        /// can wait for a running tick to finish.
        /// </summary>
        private bool MeasModeTimerExecuting;

        /// <summary>
        /// Saves the measurement-mode button's CurrentState while a popup is open so
        /// ModelessVDCButtonHelper can put it back afterwards.
        /// </summary>
        private int measModeBtnCSOld = 0;

        private bool Show3Uo = false;
        /// <summary>
        /// Set when an MTT session stops with a result; together with _resultSaved it decides
        /// whether leaving MTT mode asks before discarding results.
        /// </summary>
        private bool _hasResult = false;
        private bool _resultSaved = false;

        /// <summary>
        /// Environment.TickCount of the last accepted start-button press, used to drop presses that
        /// come too soon after it.
        /// </summary>
        private int PrevTickCounter = 0;
        private int timingMode_BI = 0;
        public int TimingMode_BI
        {
            get { return timingMode_BI; }
            set { timingMode_BI = value; }
        }

        public string REG_KEY_APP { get { return DEVICE; } }

        /// <summary>
        /// Constructor
        /// </summary>
        public Application_PrefaultMenu( int viewWidth, int viewHeight, string appID, uint worksheet )
        {
            applicationName = appID;
            this.worksheet = worksheet;

            buttonlist = new List<DisableSelectionImageButton>();

            screenEditable = true;

            // Measurement-mode polling timer: it ticks every 1000 ms on the UI thread and stays
            // disabled until setMeasModeOnOff turns it on.
            this.EnableVamHold(true);

            this.MeasModeTimer = new System.Windows.Forms.Timer();
            this.MeasModeTimer.Tick += new EventHandler(MeasMode_timer_Tick);
            this.MeasModeTimer.Interval = 1000;
            this.MeasModeTimer.Enabled = false;

            Size scrSize = new Size(viewWidth, viewHeight);
            this.Size = this.screenSize = scrSize;

            AdjustPanelDimensions();

            // Seeding the counter with the construction time means a start press within
            // HMISettings.MIN_TICK_ACTION_EVENT ticks of construction is also dropped.
            PrevTickCounter = Environment.TickCount;

            liveCopyListPrefautlMTT = new List<uint>();
            liveCopyListPrefautlMTT.Add(2);
            liveCopyListPrefautlMTT.Add(3);

            // Reads the binary-input timing mode stored under the BiSettings subkey;
            // ApplicationRecalled reads it again after it may have been changed.
            TimingMode_BI = SuperSverker.Utilities.GetTimingMode("SOFTWARE\\Sverker900\\APP\\PREFAULT\\BiSettings");
        }


        /// <summary>
        /// Puts the panel into Prefault mode with the start button focused and every view editable,
        /// then marks as selected the first tab button whose Text equals the new state's STATE
        /// string.
        /// </summary>
        private void SetStatusOnLoad()
        {
            currentState = new PrefaultPrefaultState();

            actionButton.SetEnabled(true);
            actionButton.SetFocus(true);

            phasorview.DisableDiagram(false);
            screenEditable = true;
            
            fa.SetTableViewActive(true);
            phasorview.DisableDiagram(false);
            timerInFocus.SetPanelActive(true);
            foreach (DisableSelectionImageButton b in buttonlist)
            {
                // The loop stops at the first match. If no button text matches,
                // currentActionButton keeps its previous value.
                if (b.Text.Equals(currentState.STATE))
                {
                    currentActionButton = b;
                    b.Selected = true;
                    break;
                }
            }
        }

        private void CreateTripTimePanel()
        {
            Size pSize = GetPanelSize_TripTime();
            tripTimerPanel = new TripTimePanel(pSize);
            AddTripTimePanel(tripTimerPanel);
            tripTimerPanel.Click += new System.EventHandler(tripTimerPanel_Click);
        }

        /// <summary>
        /// Opens the stored trip log only when the screen is editable and the log exists and has at
        /// least one entry; otherwise a click does nothing.
        /// </summary>
        private void tripTimerPanel_Click(object sender, System.EventArgs e)
        {
            if (screenEditable)
            {
                TripLog log = MC.Session.GetTripLog();
                if (log != null)
                {
                    if (log.Count > 0)
                    {
                        DisplayResultLog(log, false);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the generator table only the first time it is called, so CreatePhasorDiagram and
        /// the view builders can all call it; later calls leave the existing table and its
        /// listeners alone.
        /// </summary>
        private void CreateGeneratorTable()
        {
            if (fa == null)
            {
                Size pSize = GetPanelSize_GeneratorTable();

                SYSTEM_SETTINGS sysSettings = new SYSTEM_SETTINGS();
                sysSettings.Reg2val("SOFTWARE\\Sverker900");

                // The residual-voltage column is shown only when the system setting Show3UoOnOff
                // equals 1.
                if (sysSettings.Show3UoOnOff == 1)
                {
                    Show3Uo = true;
                }

                fa = new GeneratorTable(this, pSize, applicationName, worksheet, Show3Uo);
                AddGeneratorTable(fa.MySelf);

                // Both listeners are hooked once, right after creation; ApplicationRecalled hooks
                // them again on the replacement table it builds.
                fa.TableUpdateListener += EventListener_GeneratorTableChanged;
                fa.GeneratorSelectedListener += EventListener_GeneratorSelectedListener;
            }
        }

        /// <summary>
        /// Creates both timer panels and routes their value changes to one handler, which always
        /// saves prefault and fault values together.
        /// </summary>
        private void CreateTimerSettings()
        {
            Size pSize = GetPanelSize_TimerValues();

            prefaultTimer = new TimerSettings_Prefault(pSize);
            prefaultTimer.SetFont(HMISettings.font_text_field);
            prefaultTimer.TimerValueChangedEvent += new EventHandler(this.EventListener_TimerValuesChanged);

            pSize = GetPanelSize_TimerValues();

            faultTimer = new TimerSettings_Fault(pSize);
            faultTimer.SetFont(HMISettings.font_text_field);
            faultTimer.TimerValueChangedEvent += new EventHandler(this.EventListener_TimerValuesChanged);
        }

        /// <summary>
        /// Prefault mode works on worksheet GenValUI1 and shows the prefault timer; the phasor
        /// diagram is redrawn from the table's current generator list.
        /// </summary>
        private void CreatePrefaultView()
        {
            worksheet = GeneratorData.GenValUI1;
            CreateGeneratorTable();
            fa.UpdateGeneratorTable(worksheet);
            phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
            AddTimersField(prefaultTimer);
            timerInFocus = prefaultTimer;
        }

        /// <summary>
        /// Fault mode works on worksheet GenValUI2 and shows the fault timer.
        /// </summary>
        private void CreateFaultView()
        {
            worksheet = GeneratorData.GenValUI2;
            CreateGeneratorTable();
            fa.UpdateGeneratorTable(worksheet);
            phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
            AddTimersField(faultTimer);
            timerInFocus = faultTimer;
        }

        /// <summary>
        /// With no result the prefault timer and worksheet GenValUI1 are shown. With a result the
        /// fault timer is added as well, takes focus, and worksheet GenValUI2 is loaded.
        /// </summary>
        private void CreateSequenceView(bool hasResult)
        {
            AddTimersField(prefaultTimer);
            timerInFocus = prefaultTimer;
            if (hasResult)
            {
                worksheet = GeneratorData.GenValUI2;
                AddTimersField(faultTimer);
                timerInFocus = faultTimer;
            }
            else
            {
                worksheet = GeneratorData.GenValUI1;
            }

            CreateGeneratorTable();
            fa.UpdateGeneratorTable(worksheet);
            phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
        }

        /// <summary>
        /// Builds the MTT view with the same rules as CreateSequenceView: prefault values with no
        /// result, fault timer and worksheet GenValUI2 once a result exists.
        /// </summary>
        private void CreatePrefaultMTTView(bool hasResult)
        {
            AddTimersField(prefaultTimer);
            timerInFocus = prefaultTimer;
            if (hasResult)
            {
                worksheet = GeneratorData.GenValUI2;
                AddTimersField(faultTimer);
                timerInFocus = faultTimer;
            }
            else
            {
                worksheet = GeneratorData.GenValUI1;
            }

            CreateGeneratorTable();
            fa.UpdateGeneratorTable(worksheet);
            phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
        }

        /// <summary>
        /// Locks or unlocks the shared buttons, navigation, mode tabs and the parts of the current
        /// mode that may be edited. measEnable drives the measurement-mode button, and only in
        /// Prefault mode.
        /// </summary>
        private void SetScreenEditable(bool edit, bool measEnable)
        {
            // While a popup is open and the screen is already locked, every request, including an
            // unlock, is ignored. PopupIsActive clears popup_active before it unlocks on close.
            if (popup_active && !screenEditable) return;

            screenEditable = edit;

            SetSharedButtonEditable(edit);
            this.facadeOwner.SetNavigationButtonEnabled(edit);

            foreach (DisableSelectionImageButton b in buttonlist)
            {
                // The MTT tab stays disabled without the PR_F_MTT license option, whatever value
                // edit has.
                if ((b.Text == HMISettings.MODE_PREFAULT_MTT) && (!SverkerDLL.License.CheckOption("PR_F_MTT")))
                {
                    b.Enabled = false;
                }
                else
                {
                    b.Enabled = edit;
                }
            }

            // Prefault and Fault modes leave the table active and make the diagram and focused
            // timer follow edit. Sequence and MTT modes lock all three whatever edit is.
            if (currentState is PrefaultPrefaultState)
            {
                fa.SetTableViewActive(true);
                phasorview.DisableDiagram(!edit);
                timerInFocus.SetPanelActive(edit);

                bool btnEnableVAM = measEnable;

                SYSTEM_SETTINGS ss = new SYSTEM_SETTINGS();
                ss.Reg2val("SOFTWARE\\Sverker900");

                SetMeasModeButtonState(btnEnableVAM, btnEnableVAM, false);
            }
            else if (currentState is PrefaultFaultState)
            {
                fa.SetTableViewActive(true);
                phasorview.DisableDiagram(!edit);
                timerInFocus.SetPanelActive(edit);
            }
            else if (currentState is PrefaultSequenceState)
            {
                fa.SetTableViewActive(false);
                phasorview.DisableDiagram(true);
                timerInFocus.SetPanelActive(false);
            }
            else if (currentState is PrefaultMTTState)
            {
                fa.SetTableViewActive(false);
                phasorview.DisableDiagram(true);
                timerInFocus.SetPanelActive(false);
            }
        }

        /// <summary>
        /// Builds the four mode tabs, with spacers between the first three and the MTT tab docked
        /// right, and the start button. Every tab shares EventListener_StateSelectButton, which
        /// tells them apart by their Text.
        /// </summary>
        private void CreateViewActionButtons()
        {
            Panel pnlButtons = new Panel();
            pnlButtons.BackColor = HMISettings.LIGHT_BLUE;

            DisableSelectionImageButton button;
            ActionButtonDistance distanceButton;

            button = new DisableSelectionImageButton("Prefault-Fault_110x50.bmp", AlignmentMode.AM_CENTER);

            button.Text = HMISettings.MODE_PREF_FAULT;
            button.button_event += new DisableSelectionImageButton.DisableSelectionActionEventHandler(this.EventListener_StateSelectButton);
            button.Dock = DockStyle.Left;
            pnlButtons.Controls.Add(button);
            buttonlist.Add(button);

            distanceButton = new ActionButtonDistance();
            distanceButton.Dock = DockStyle.Left;
            pnlButtons.Controls.Add(distanceButton);

            button = new DisableSelectionImageButton("Fault+Time_110x50.bmp", AlignmentMode.AM_CENTER);
            button.Text = HMISettings.MODE_FAULTTIME;
            button.button_event += new DisableSelectionImageButton.DisableSelectionActionEventHandler(this.EventListener_StateSelectButton);
            button.Dock = DockStyle.Left;
            pnlButtons.Controls.Add(button);
            buttonlist.Add(button);

            distanceButton = new ActionButtonDistance();
            distanceButton.Dock = DockStyle.Left;
            pnlButtons.Controls.Add(distanceButton);

            button = new DisableSelectionImageButton("Prefault_110x50.bmp", AlignmentMode.AM_CENTER);
            button.Text = HMISettings.MODE_PREFAULT;
            button.button_event += new DisableSelectionImageButton.DisableSelectionActionEventHandler(this.EventListener_StateSelectButton);
            button.Dock = DockStyle.Left;
            pnlButtons.Controls.Add(button);
            buttonlist.Add(button);

            button = new DisableSelectionImageButton("IDMT-manual_110x50.bmp", AlignmentMode.AM_CENTER);
            button.Text = HMISettings.MODE_PREFAULT_MTT;
            // Without the PR_F_MTT license option the MTT tab is created in the Disabled button
            // state.
            if (!SverkerDLL.License.CheckOption("PR_F_MTT"))
            {
                button.ButtonState = SuperSverker.hmi.controls.buttons.ButtonState.Disabled;
            }
            button.button_event += new DisableSelectionImageButton.DisableSelectionActionEventHandler(this.EventListener_StateSelectButton);
            button.Dock = DockStyle.Right;
            pnlButtons.Controls.Add(button);
            buttonlist.Add(button);

            AddButtonTabs(pnlButtons);

            actionButton = new StartTestButton();
            actionButton.Font = HMISettings.font_text_table;
            actionButton.button_event += new UserActionEventHandler(this.EventListener_ActionButton);
            AddActionControl(actionButton);
        }

        /// <summary>
        /// Creates the generator table first, because the phasor diagram is built from its current
        /// generator list.
        /// </summary>
        private void CreatePhasorDiagram()
        {
            Size phasorDiagramSize = GetPanelSize_Diagram();

            CreateGeneratorTable();

            this.phasorview = new PhasorDiagram(phasorDiagramSize, fa.GetCurrentGeneratorList());
            AddPhasorDiagram(this.phasorview);
        }
        #region LISTENER_BLOCK
        /// <summary>
        /// Runs on the UI thread: if called from another thread, it re-invokes itself through
        /// TableUpdateHandler and returns. It stamps the event with the application name and
        /// current mode, then redraws the phasors.
        /// </summary>
        private void EventListener_GeneratorTableChanged(object sender, GeneratorUpdateEventArgs args)
        {
            if (this.phasorview.InvokeRequired)
            {
                this.Invoke(TableUpdateHandler, new object[] { sender, args });
                return;
            }

            args.ApplicationName = applicationName;
            args.GeneratorMode = currentState.STATE;

            // Changed values are sent to the session for the event's worksheet. Only non-live
            // edits are also saved to the registry, so live updates reach the session without
            // being saved.
            if (args.IsUpdated)
            {
                MessageToSessionAction(new GeneratorTableUpdateMessage(args.Worksheet));
                
                if (!args.IsLiveUpdate)
                {
                    MC.Session.SaveWSToRegistry(applicationName);
                }
            }

            if (Show3Uo)
            {
                fa.UpdateResidualVoltageView();
            }
            phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
        }


        /// <summary>
        /// Forwards a generator selection to GeneratorSelectedEvent and redraws only when the
        /// subscriber returns true. With no subscriber it returns false; with several, the language
        /// returns the last subscriber's result.
        /// </summary>
        private bool EventListener_GeneratorSelectedListener(object sender, GeneratorSelectedEventArgs args)
        {
            if (GeneratorSelectedEvent != null)
            {
                if (GeneratorSelectedEvent(this, args))
                {
                    if (Show3Uo)
                    {
                        fa.UpdateResidualVoltageView();
                    }
                    phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the prefault timer's properties and then the fault timer's, so list positions
        /// map to AppTimers slots 0, 1 and 2. Each value is normalised, and the registry is written
        /// only if any slot changed.
        /// </summary>
        private void EventListener_TimerValuesChanged(object sender, EventArgs evt)
        {
            TimerSettings ts = (TimerSettings)sender;

            List<string> timerValues = new List<string>();
            List<PropertyTime> propList = new List<PropertyTime>();

            foreach (BaseProperty prop in prefaultTimer.PropertyList)
            {
                propList.Add((PropertyTime)prop);
                // A non-empty value is parsed and reformatted with the property's own decimal
                // format, and the formatted text is written back into the property.
                if (prop.PropertyValue != "")
                {
                    double value = Convert.ToDouble(prop.PropertyValue);
                    prop.PropertyValue = value.ToString(prop.DecimalString(value));
                    timerValues.Add(prop.PropertyValue);
                }
                else
                {
                    timerValues.Add(prop.PropertyValue);
                }
            }


            foreach (BaseProperty prop in faultTimer.PropertyList)
            {
                propList.Add((PropertyTime)prop);
                if (prop.PropertyValue != "")
                {
                    double value = Convert.ToDouble(prop.PropertyValue);
                    prop.PropertyValue = value.ToString(prop.DecimalString(value));
                    timerValues.Add(prop.PropertyValue);
                }
                else
                {
                    timerValues.Add(prop.PropertyValue);
                }
            }
            
            GeneratorUpdateEventArgs args = new GeneratorUpdateEventArgs();

            args.ApplicationName = applicationName;
            args.GeneratorMode = currentState.STATE;
            args.TimerValues = timerValues;

            float[] timerVal = new float[3];


            // Empty entries leave their slot at 0. Each other entry is converted with
            // ConvTimerString_ms_ccs_ToµsFloat, using its property's cycle mode and frequency.
            for (int i = 0; i < timerValues.Count(); i++)
            {
                if (timerValues.ElementAt(i).Length != 0)
                {
                    timerVal[i] = SuperSverker.Utilities.ConvTimerString_ms_ccs_ToµsFloat(timerValues.ElementAt(i), propList.ElementAt(i).timeInCycles, propList.ElementAt(i).Frequency);
                }
            }
            uint hKey = SuperSverker.logic.RegBinaryAccess.RegCreateKey(DEVICE);

            float[] curTimerVal = new float[3];

            hKey = SuperSverker.logic.RegBinaryAccess.RegCreateKey(DEVICE);
            int hTnum = SuperSverker.logic.RegBinaryAccess.RegReadValue(hKey, "AppTimers", curTimerVal);
            bool same = false;
            // Exact float comparison of all three slots: if even one differs, the new array is
            // written and GUIValuesChanges is set to 1.
            if (timerVal[0] == curTimerVal[0] && timerVal[1] == curTimerVal[1] && timerVal[2] == curTimerVal[2])
            {
                same = true;
            }
            
            if (!same)
            {
                SuperSverker.logic.RegBinaryAccess.RegSetValue(hKey, "AppTimers", timerVal);
                RegistryKey rk = Registry.LocalMachine.CreateSubKey(DEVICE);
                rk.SetValue("GUIValuesChanges", 1, RegistryValueKind.DWord);
                rk.Close();
            }
            
            SuperSverker.logic.RegBinaryAccess.RegCloseKey(hKey);

            // Pushes the current mode name to the session after every timer edit, whether or not
            // the registry changed.
            UpdateState();
        }

        /// <summary>
        /// Handles the start button: drops presses that come too soon or that would stop output
        /// while a popup is open; otherwise it toggles the state's action, sets the screen lock to
        /// match, and raises UserActionEvent.
        /// </summary>
        private void EventListener_ActionButton(object sender, UserActionEventArgs args)
        {
            int currentTickCounter = Environment.TickCount;
            // Int subtraction in C# wraps, so the difference stays correct when TickCount passes
            // int.MaxValue.
            int ticks = currentTickCounter - PrevTickCounter; 
            actionButton = (StartTestButton)sender;
            // PrevTickCounter moves only on an accepted press. With a 500-tick minimum, presses at
            // 1000, 1300 and 1600 give: 1300 dropped (300 since 1000), 1600 accepted (600 since
            // 1000).
            if (ticks < HMISettings.MIN_TICK_ACTION_EVENT)
            {
                actionButton.Enabled = true;
                return;
            }
            else
            {
                PrevTickCounter = currentTickCounter; 
            }

            // While any popup window is open, a press that would stop output is ignored and the
            // button is left enabled.
            if (actionButton.TestState == StartTestButtonState.On)
            {
                if (NrPopUpWnds.Instance.GetNrPopUpWnds() != 0) 
                    {
                    actionButton.Enabled = true;
                    return;
                }
            }

            if (UserActionEvent != null)
            {
                // wasOn is read before SetNextAction toggles the action. Stopping output (wasOn
                // true) unlocks the screen with measurement off; starting output locks it and
                // enables the measurement button.
                bool wasOn = currentState.ActiveAction is PrefaultOnAction;
                SetScreenEditable(wasOn, !wasOn);
                currentState.SetNextAction();
                if (currentState.ActiveAction is PrefaultOnAction)
                {
                    actionButton.TestState = StartTestButtonState.On;
                }
                else
                {
                    actionButton.TestState = StartTestButtonState.Off;
                    if (currentState.STATE == HMISettings.MODE_PREFAULT)
                    {
                        // When output stops in Prefault mode, measurement mode ends. The loop
                        // waits at most 1000 one-millisecond sleeps for a running tick to finish,
                        // then the table shows the GenValUI1 values again.
                        MeasModeTimer.Enabled = false;
                        fa.SetGeneratorPropertiesMeasMode(false, false);
                        int count = 0;
                        while (MeasModeTimerExecuting && count++ < 1000)
                        {
                            Thread.Sleep(1);
                        }
                        fa.UpdateTableValues(GeneratorData.GenValUI1, false);
                    }
                    if (currentState.STATE == HMISettings.MODE_PREFAULT_MTT)
                    {
                        fa.SetTableViewActive(true);

                    }
                }

                args.ApplicationName = applicationName;
                args.GeneratorViewer = currentState.STATE;

                // Type carries the new action's ToString() text; the same string goes to
                // EnableDCPhase before the event is raised.
                args.Type = currentState.ActiveAction.ToString();
                args.ActionType = "";
                args.ActionState = currentState.STATE;

                args.ConfirmAction = true;

                fa.EnableDCPhase(args.Type);

                UserActionEvent(this, args);
                
                this.tripTimerPanel.ToggleLabelBackground(false);

                // The blocker opened here is closed by Callback_ActionButtonConfirmed.
                GuiBlocker.ShowBlocker();
            }

        }

        /// <summary>
        /// Mode changes are refused while output is on and the pressed tab is re-enabled. Otherwise
        /// the switch runs and the new STATE string is written to the registry value State.
        /// </summary>
        private void EventListener_StateSelectButton(DisableSelectionImageButton sender)
        {
            if (currentState.ActiveAction is PrefaultOnAction)
            {
                sender.Enabled = true;
                return;
            }
            else
            {
                bool overrideCurrentButton = false;
                bool hasResult = false;
                SetModeSelectButtonStatus(sender, overrideCurrentButton, hasResult);

                RegistryKey rk = Registry.LocalMachine.CreateSubKey(DEVICE);
                rk.SetValue("State", currentState.STATE, RegistryValueKind.String);
                rk.Close();

            }
        }
        #endregion

        /// <summary>
        /// Updates the current state in the MC.
        /// </summary>
        private void UpdateState()
        {
            // Sends the current mode name to MC.Session.
            MC.Session.SetMachineState(currentState.STATE);
        }

        /// <summary>
        /// Leaves MTT mode by clearing both result flags, resetting the session log and resetting
        /// the table's values and properties.
        /// </summary>
        private void MODE_PREFAULT_MTT_Exit()
        {
            _resultSaved = false;
            _hasResult = false;
            MC.Session.ResetLog();
            fa.RefreshTable();
            fa.PropertyReset();
        }


        /// <summary>
        /// Switches to the mode named by messenger's Text. A null messenger does nothing, and
        /// reselecting the current mode does nothing unless overrideCurrentButton is set, as
        /// ApplicationRecalled sets it to force a rebuild.
        /// </summary>
        private void SetModeSelectButtonStatus(DisableSelectionImageButton messenger, bool overrideCurrentButton, bool hasResult)
        {
            if (messenger == null) return;
            // Leaving MTT for another mode: an unsaved result needs a confirmation. A yes clears
            // it; a no swaps messenger back to the current tab, which the same-tab check below
            // then turns into no change.
            if ((this.currentActionButton.Text.Equals(HMISettings.MODE_PREFAULT_MTT)) && 
                            (!messenger.Text.Equals(HMISettings.MODE_PREFAULT_MTT)))
            {
                if ((_hasResult) && (!this._resultSaved))
                {
                    if (ConfirmDataLoss(Translate.T("aLL UNSAVED RESULTS WILL BE LOST BEFORE APPLYING NEW SETTINGS. dO YOU WANT TO CONTINUE?")))
                    {
                        MODE_PREFAULT_MTT_Exit();
                    }
                    else
                    {
                        messenger = currentActionButton;
                    }
                }

                // A saved result is cleared without asking. After a confirmed exit this flag is
                // already false, so the exit does not run twice.
                if (this._resultSaved)
                {
                    MODE_PREFAULT_MTT_Exit();
                }
            }

            if (messenger.Text.Equals(currentActionButton.Text) && !overrideCurrentButton)
            {
                messenger.Enabled = true;
                return;
            }

            currentActionButton.Selected = false;
            messenger.Selected = true;

            // Each branch builds the view before it replaces currentState, then reports a fixed
            // machine-state string and unlocks the screen, which applies the new state's locking
            // rules.
            if (messenger.Text.Equals(HMISettings.MODE_PREFAULT))
            {
                CreatePrefaultView();
                currentActionButton = messenger;
                currentState = new PrefaultPrefaultState();
                actionButton.SetEnabled(true);
                actionButton.SetFocus(true);
                phasorview.DisableDiagram(false);
                fa.SetLiveMultiCopyList(null);
                MC.Session.SetMachineState("PREFAULT");
                SetScreenEditable(true, false);
                // Only Prefault and Fault reload the focused timer's text from the AppTimers
                // registry value.
                UpdateApplicationState();
            }
            else if (messenger.Text.Equals(HMISettings.MODE_FAULTTIME))
            {
                CreateFaultView();
                currentActionButton = messenger;
                currentState = new PrefaultFaultState();
                actionButton.SetEnabled(true);
                actionButton.SetFocus(true);
                phasorview.DisableDiagram(false);
                fa.SetLiveMultiCopyList(null);
                MC.Session.SetMachineState("FAULT");
                SetScreenEditable(true, false);
                UpdateApplicationState();
            }
            else if (messenger.Text.Equals(HMISettings.MODE_PREF_FAULT))
            {
                CreateSequenceView(hasResult);
                currentActionButton = messenger;
                currentState = new PrefaultSequenceState();
                actionButton.SetEnabled(true);
                actionButton.SetFocus(true);
                phasorview.DisableDiagram(true);
                fa.SetLiveMultiCopyList(null);
                MC.Session.SetMachineState("SEQUENCE");
                SetScreenEditable(true, false);
                // The field is set to GenValUI2 after the view is built. With no result the table
                // still shows GenValUI1, but later table loads that use worksheet read GenValUI2.
                worksheet = GeneratorData.GenValUI2;
            }
            else if (messenger.Text.Equals(HMISettings.MODE_PREFAULT_MTT))
            {
                CreatePrefaultMTTView(hasResult);
                currentActionButton = messenger;
                currentState = new PrefaultMTTState();
                actionButton.SetEnabled(true);
                actionButton.SetFocus(true);
                phasorview.DisableDiagram(true);
                // MTT is the only mode that hands the table a live multi-copy list, worksheets 2
                // and 3.
                fa.SetLiveMultiCopyList(this.liveCopyListPrefautlMTT);
                MC.Session.SetMachineState("MTT");
                SetScreenEditable(true, false);
                worksheet = GeneratorData.GenValUI2;
            }
        }


        /// <summary>
        /// Worksheet numbers up to 3 reload the table from that worksheet and restore the timers.
        /// Worksheets 1 and 2 also show their timer panel locked, and 3 leaves the timer panel
        /// unchanged.
        /// </summary>
        public override void GuiMessage(GenTabUpdate message)
        {
            if (message.gen_ws_nr <= 3)
            {
                fa.UpdateTableValues(message.gen_ws_nr, false);

                RestoreTimerValues();

                switch (message.gen_ws_nr)
                {
                    case 1:
                        AddTimersField(prefaultTimer);
                        timerInFocus = prefaultTimer;
                        timerInFocus.SetPanelActive(false);
                        break;
                    case 2:
                        AddTimersField(faultTimer);
                        timerInFocus = faultTimer;
                        timerInFocus.SetPanelActive(false);
                        break;
                }

                phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
            }

            if (message.TPe != null)
            {
                tripTimerPanel.UpdatePanel(message.TPe);
            }

            if (message.genResult != null && message.genResult is TripLog)
            {
                DisplayResultLog((TripLog)message.genResult, false);
            }
            
            // In MTT mode, worksheet number 4 moves the view to fault values and fault timer, then
            // asks the session to go from active to armed and reselects the table property.
            if (currentState is PrefaultMTTState && message.gen_ws_nr == 4)
            {
                worksheet = GeneratorData.GenValUI2;
                fa.UpdateGeneratorTable(worksheet);
                phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
                AddTimersField(faultTimer);
                timerInFocus = faultTimer;
                timerInFocus.SetPanelActive(false);
                fa.SetTableViewActive(true);
                MessageToSessionAction(new SetArmedStateFromActiveStateMessage() { state = (int)BaseState.STATE_MODE.ARMED });
                fa.PropertyReselect();
            }
        }

        /// <summary>
        /// The flag in genResult records whether the result was saved. A false value resets the
        /// trip panel to "------" with its timer stopped at 0, and the label background tracks the
        /// flag.
        /// </summary>
        public override void GuiMessage(ResultSaved message)
        {
            bool saved = (bool)message.genResult;

            if (!(bool)message.genResult)
            {
                var trp = new TripPanelUpdateEventArgs();
                trp.trip_panel_text = "------";
                trp.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;
                trp.timer_value = 0.0f;
                tripTimerPanel.UpdatePanel(trp);
            }

            _resultSaved = (bool)message.genResult;
            tripTimerPanel.ToggleLabelBackground(saved);
        }

        /// <summary>
        /// Colours the named generator's row by warning type; any other error type sets it back to
        /// LIGHT_BLUE.
        /// </summary>
        public override void GuiMessage(CanErrors message)
        {
            String genName = message.CanError.GeneratorName;

            Color backgroundColor = HMISettings.LIGHT_BLUE;

            if (message.CanError.ErrorType == CanErrorEventArgs.ERROR_TYPE.WARNING_DISTORTION)
            {
                backgroundColor = HMISettings.WARNING_DISTORTION_COLOR;
            }
            else if (message.CanError.ErrorType == CanErrorEventArgs.ERROR_TYPE.WARNING_ERROR)
            {
                backgroundColor = HMISettings.WARNING_ERROR_COLOR;
            }

            fa.SetGeneratorBackground(genName, backgroundColor);
        }

        /// <summary>
        /// Only MTT mode acts on a stopped session. A non-null result is shown and sets _hasResult,
        /// which arms the data-loss prompt when the user leaves MTT.
        /// </summary>
        public override void GuiMessage(SessionStopped message)
        {
            if (currentState is PrefaultMTTState)
            {
                if (message.genResult != null)
                {
                    DisplayResultLog((TripLog)message.genResult, false);
                }
                if (message.TPe != null)
                {
                    tripTimerPanel.UpdatePanel(message.TPe);
                }
                if (message.genResult != null)
                {
                    this._hasResult = true;
                }
            }
        }

        /// <summary>
        /// Restores the application after a recall: it rebuilds the table and diagram if the
        /// configuration changed, picks the tab matching the session state, and forces that mode to
        /// be rebuilt.
        /// </summary>
        public override void GuiMessage(ApplicationRecalled message)
        {
            DisableSelectionImageButton button = null;

            if (message.HasResult)
            {
                tripTimerPanel.ToggleLabelBackground(true);
            }
            else
            {
                tripTimerPanel.ToggleLabelBackground(false);
            }

            // The replacement table is created directly rather than through CreateGeneratorTable,
            // which would do nothing because the field is not null, and its listeners are hooked
            // again.
            if (message.ConfigChanged)
            {
                RemoveGeneratorTable(fa.MySelf);
                Size pSize = GetPanelSize_GeneratorTable();

                SYSTEM_SETTINGS sysSettings = new SYSTEM_SETTINGS();
                sysSettings.Reg2val("SOFTWARE\\Sverker900");

                if (sysSettings.Show3UoOnOff == 1)
                {
                    Show3Uo = true;
                }

                fa = new GeneratorTable(this, pSize, applicationName, worksheet, Show3Uo);
                AddGeneratorTable(fa.MySelf);

                fa.TableUpdateListener += EventListener_GeneratorTableChanged;
                fa.GeneratorSelectedListener += EventListener_GeneratorSelectedListener;
                CreatePhasorDiagram();
                if (currentState is PrefaultMTTState)
                {
                    fa.SetLiveMultiCopyList(this.liveCopyListPrefautlMTT);
                }
                else
                {
                    fa.SetLiveMultiCopyList(null);
                }
            }

            RestoreTimerValues();
            // Checked with Contains, most specific first. "PREFAULT" contains "FAULT", so testing
            // FAULT first would send a prefault session to the Fault tab and worksheet GenValUI2.
            if (message.SessionState.Contains("PREFAULT"))
            {
                fa.UpdateGeneratorTable(GeneratorData.GenValUI1);
                button = buttonlist.FirstOrDefault(x => x.Text == HMISettings.MODE_PREFAULT);
            }
            else if (message.SessionState.Contains("FAULT"))
            {
                fa.UpdateGeneratorTable(GeneratorData.GenValUI2);
                button = buttonlist.FirstOrDefault(x => x.Text == HMISettings.MODE_FAULTTIME);
            }
            else if (message.SessionState.Contains("SEQUENCE"))
            {
                fa.UpdateGeneratorTable(worksheet);
                button = buttonlist.FirstOrDefault(x => x.Text == HMISettings.MODE_PREF_FAULT);
            }
            else if (message.SessionState.Contains("MTT"))
            {
                fa.UpdateGeneratorTable(worksheet);
                button = buttonlist.FirstOrDefault(x => x.Text == HMISettings.MODE_PREFAULT_MTT);
            }
            else
            {
                // Any state string that matches none of the four falls back to Prefault and
                // reports that to the session.
                fa.UpdateGeneratorTable(GeneratorData.GenValUI1);
 
                button = buttonlist.FirstOrDefault(x => x.Text == HMISettings.MODE_PREFAULT);
                MC.Session.SetMachineState(HMISettings.MODE_PREFAULT);
            }

            phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
       
            bool overrideCurrentButton = true;
            // A tab that is not found leaves button null, and SetModeSelectButtonStatus then
            // returns without switching.
            SetModeSelectButtonStatus(button, overrideCurrentButton, message.HasResult);
            SYSTEM_SETTINGS ss = new SYSTEM_SETTINGS();
            ss.Reg2val("SOFTWARE\\Sverker900");

            // Timing mode is enabled when the system setting EXPERT_MODE_ON_OFF equals 1, and the
            // stored mode is then read back.
            SuperSverker.Utilities.EnableTimingMode( ss.EXPERT_MODE_ON_OFF == 1, "SOFTWARE\\Sverker900\\APP\\PREFAULT\\BiSettings", false);

            TimingMode_BI = SuperSverker.Utilities.GetTimingMode("SOFTWARE\\Sverker900\\APP\\PREFAULT\\BiSettings");

            facadeOwner.ApplicationReloadedDoRefresh();
        }

        /// <summary>
        /// Loads the three AppTimers floats into the timer fields: slot 0 into the prefault timer's
        /// first property, and slots 1 and 2 into the fault timer's first and second. Each
        /// property's cycle mode is set from the TimeInCycles setting first.
        /// </summary>
        private void RestoreTimerValues()
        {
            SYSTEM_SETTINGS ss = new SYSTEM_SETTINGS();
            ss.Reg2val("SOFTWARE\\Sverker900");
            bool timeInCycles = (ss.TimeInCycles == 0 ? false : true);
            float[] curTimerVal = new float[3];
            uint hKey = SuperSverker.logic.RegBinaryAccess.RegCreateKey(DEVICE);
            int hTnum = SuperSverker.logic.RegBinaryAccess.RegReadValue(hKey, "AppTimers", curTimerVal);

            BaseProperty prop = prefaultTimer.PropertyList.ElementAt(0);
            ((PropertyTime)prop).TIMEINCYCLES = timeInCycles;
            prop.PropertyValue = Utilities.ConvTimer_µsfloatTo_ms_ccs_String(curTimerVal[0], ((PropertyTime)prop).timeInCycles, ((PropertyTime)prop).Frequency, ((PropertyTime)prop).DecimalString(0));
            // Invalidate makes the field repaint with its new text.
            prop.Invalidate();

            prop = faultTimer.PropertyList.ElementAt(0);
            ((PropertyTime)prop).TIMEINCYCLES = timeInCycles;
            prop.PropertyValue = Utilities.ConvTimer_µsfloatTo_ms_ccs_String(curTimerVal[1], ((PropertyTime)prop).timeInCycles, ((PropertyTime)prop).Frequency, ((PropertyTime)prop).DecimalString(0));
            prop.Invalidate();

            prop = faultTimer.PropertyList.ElementAt(1);
            ((PropertyTime)prop).TIMEINCYCLES = timeInCycles;
            prop.PropertyValue = Utilities.ConvTimer_µsfloatTo_ms_ccs_String(curTimerVal[2], ((PropertyTime)prop).timeInCycles, ((PropertyTime)prop).Frequency, ((PropertyTime)prop).DecimalString(0));
            prop.Invalidate();

            SuperSverker.logic.RegBinaryAccess.RegCloseKey(hKey);
        }

        /// <summary>
        /// Reloads only the focused timer's fields from AppTimers: slot 0 in Prefault mode, slots 1
        /// and 2 in Fault mode, and nothing in other modes.
        /// </summary>
        private void UpdateApplicationState()
        {
            float[] curTimerVal = new float[3];
            uint hKey = SuperSverker.logic.RegBinaryAccess.RegCreateKey(DEVICE);
            int hTnum = SuperSverker.logic.RegBinaryAccess.RegReadValue(hKey, "AppTimers", curTimerVal);
            SuperSverker.logic.RegBinaryAccess.RegCloseKey(hKey);

            List<BaseProperty> pcos = timerInFocus.PropertyList;

            if (currentState is PrefaultPrefaultState)
            {
                pcos.ElementAt(0).PropertyValue = Utilities.ConvTimer_µsfloatTo_ms_ccs_String( curTimerVal[0], ((PropertyTime)pcos.ElementAt(0)).timeInCycles, ((PropertyTime)pcos.ElementAt(0)).Frequency, ((PropertyTime)pcos.ElementAt(0)).DecimalString(0));
            }

            else if (currentState is PrefaultFaultState)
            {
                pcos.ElementAt(0).PropertyValue = Utilities.ConvTimer_µsfloatTo_ms_ccs_String( curTimerVal[1], ((PropertyTime)pcos.ElementAt(0)).timeInCycles, ((PropertyTime)pcos.ElementAt(0)).Frequency, ((PropertyTime)pcos.ElementAt(0)).DecimalString(0));
                pcos.ElementAt(1).PropertyValue = Utilities.ConvTimer_µsfloatTo_ms_ccs_String( curTimerVal[2], ((PropertyTime)pcos.ElementAt(1)).timeInCycles, ((PropertyTime)pcos.ElementAt(1)).Frequency, ((PropertyTime)pcos.ElementAt(1)).DecimalString(0));
            }
        }
        /// <summary>
        /// Register listener for system config button events
        /// </summary>
        /// <param name="listener">some
        /// <code>EventHandler</code> method for handling system config button events</param>
        public void RegisterListener_SystemConfigButtons(EventHandler listener)
        {
            // One listener is attached to all four buttons, so it must use sender to tell them
            // apart.
            this.button_dcout.Click += new System.EventHandler(listener);
            this.button_binary.Click += new System.EventHandler(listener);
            this.button_open.Click += new System.EventHandler(listener);
            this.button_save.Click += new System.EventHandler(listener);
        }

        public void ApplicationLoaded()
        {
            // Before Initialize has set a state, the session is told "PREFAULT".
            string state = currentState != null ? currentState.STATE : "PREFAULT";
            MessageToSessionAction(new SuperSverker.Messages.ToSession.ApplicationLoaded(applicationName, state));
        }

        /// <summary>
        /// Order matters here: CreatePhasorDiagram creates the generator table, and
        /// CreatePrefaultView needs that table, the diagram and prefaultTimer, while
        /// SetStatusOnLoad needs the start button and tabs built just before.
        /// </summary>
        public void Initialize()
        {
            CreateTripTimePanel();
            CreateViewActionButtons();
            CreatePhasorDiagram();
            CreateTimerSettings();

            CreatePrefaultView();
            MC.Session.SetMachineState(HMISettings.MODE_PREFAULT);
            phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
            SetStatusOnLoad();
            
            RegistryKey rk = Registry.LocalMachine.CreateSubKey(DEVICE);
            rk.SetValue("State", currentState.STATE, RegistryValueKind.String);
            rk.Close();

            this.bcc = new ButtonConfirmCallback(Callback_ActionButtonConfirmed);

            // The binary-input button stays disabled while the setup reports MCB mode and is
            // re-checked whenever BI_SETUP changes.
            BI_SETUP.PropertyChanged += BI_SETUP_PropertyChanged;
            this.button_binary.Enabled = !Utilities.CheckSetup_MCB_Mode();

            this.TableUpdateHandler = EventListener_GeneratorTableChanged;

            // Fills the timer fields from the registry as the last step, after both timer panels
            // exist.
            RestoreTimerValues();
        }

        private void BI_SETUP_PropertyChanged(object sender, EventArgs e)
        {
            this.button_binary.Enabled = !Utilities.CheckSetup_MCB_Mode();
        }

        /// <summary>
        /// Called when a started or stopped action has been confirmed. It closes the blocker and
        /// re-runs on the UI thread if needed; a false confirmation changes nothing else.
        /// </summary>
        public void Callback_ActionButtonConfirmed(bool confirmed)
        {
            GuiBlocker.CloseBlocker();
            if (actionButton.InvokeRequired)
            {
                this.Invoke(bcc, new object[] { confirmed });
            }
            else
            {
                if (confirmed)
                {
                    // The action has already been toggled, so "Off" here means output was just
                    // stopped, and the table is refreshed with the final values.
                    if (currentState.ActiveAction is PrefaultOffAction)
                    {
                        if (!(currentState is PrefaultMTTState))
                        {
                            fa.RefreshTable();
                        }
                    }
                    else
                    {
                        if (!(currentState is PrefaultMTTState))
                        {
                            fa.OnOutputGenerationActive();
                        }
                        // Starting a new MTT run clears the saved flag, so the new result counts
                        // as unsaved until a ResultSaved message reports otherwise.
                        if ((currentState is PrefaultMTTState) && (_resultSaved))
                        {
                            _resultSaved=false;
                        }
                    }
                }
            }
        }

        public override void GuiMessage(TripPanelUpdate message)
        {
            tripTimerPanel.UpdatePanel(message.EventArgs);
        }


        /// <summary>
        /// Puts the panel back in its idle state after output ends: measurement mode off,
        /// worksheets saved, action reset to start, screen unlocked, and any result log shown.
        /// </summary>
        public override void GuiMessage(GenerationEnd message)
        {
            if (measModeOn)
            {
                //Disable MeasMode in the GeneratorTableView
                this.MeasModeTimer.Enabled = false;
                fa.SetGeneratorPropertiesMeasMode(false, false);
                int count = 0;
                // Waits, at most 1000 one-millisecond sleeps, for a running measurement tick
                // before the table goes back to GenValUI1 values.
                while (MeasModeTimerExecuting && count++ < 1000)
                {
                    Thread.Sleep(1);
                }
                fa.UpdateTableValues(GeneratorData.GenValUI1, false);
            }
            MC.Session.SaveWSToRegistry(applicationName);

            currentState.SetStartAction();
            actionButton.TestState = StartTestButtonState.Off;

            fa.EnableDCPhase("OFF");

            // MTT keeps its values and reselects the property; every other mode resets properties
            // and refreshes the table.
            if (currentState is PrefaultMTTState)
            {
                fa.PropertyReselect();
            }
            else
            {
                fa.PropertyReset();
                fa.RefreshTable();
            }
            SetScreenEditable(true, false);

            if (message.genResult != null && message.genResult is TripLog)
            {
                DisplayResultLog((TripLog)message.genResult, false);
            }
        }


        /// <summary>
        /// Button2, No, is the default, so Enter declines; only an explicit Yes returns true.
        /// </summary>
        private static bool ConfirmDataLoss(string text)
        {
            DialogResult result = Form_Message.Show(text,
                                                        Translate.T("wARNING"),
                                                        MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Warning,
                                                        MessageBoxDefaultButton.Button2);
            return (result == DialogResult.Yes);
        }

        /// <summary>
        /// A null log is ignored; otherwise the log is shown in a Form_TripLogOnTimeHold dialog
        /// bound to it.
        /// </summary>
        private void DisplayResultLog(TripLog DispRes, bool showDiff)
        {
            if (DispRes != null)
            {
                Form_TripLogOnTimeHold trpRes = new Form_TripLogOnTimeHold(true, true);

                trpRes.ConnectDataSource(DispRes);
                trpRes.ShowDialog(false);
            }
        }
        public override void GuiMessage(SystemStateChange message)
        {
            base.GuiMessage(message);
        }

        /// <summary>
        /// Knob turns go to the base panel in Prefault and Fault modes and to the table in MTT mode
        /// only while the device is armed and running. In Sequence mode, or MTT when not armed,
        /// they are ignored.
        /// </summary>
        public override void Callback_UserKnobTurned(int movement)
        {
            if (this.currentState is PrefaultPrefaultState || this.currentState is PrefaultFaultState)
            {
                base.Callback_UserKnobTurned(movement);
            }
            else if (this.currentState is PrefaultMTTState && IsDeviceInArmedRunningState())
            {
                fa.Callback_UserKnobTurned(movement);

            }
        }

        /// <summary>
        /// In MTT mode, while armed and running, a knob confirmation starts output. It first checks
        /// the values of worksheets 1 through MaxUsedWorksheets when CG_IMPROVED is set to
        /// IMPROVED.
        /// </summary>
        public void Callback_ConfirmUserKnob(object value)
        {
            if ((currentState is PrefaultMTTState) )
            {
                if (!IsDeviceInArmedRunningState())
                {
                    return;
                }

                if (SverkerDLL.SYSTEM_SETTINGS.CG_IMPROVED == (uint)CG_IMPROVED.IMPROVED)
                {
                    List<uint> tupleList = new List<uint>();
                   
                    for(uint i =1; i<=SYSTEM_SETTINGS.MaxUsedWorksheets; i++)
                    {
                        tupleList.Add(i);
                    }

                    // The checks run in the order normal, serial, parallel; the first bound that
                    // fails shows its error and stops before output starts.
                    if (Utilities.IsCGValuesOutOfBoundry_Normal(tupleList, 15000, 72000))
                    {
                        Utilities.ShowError(GeneratorModeEnum.Normal);
                        return;
                    }
                    if (Utilities.IsCGValuesOutOfBoundry_Serial(tupleList, 15000, 72000))
                    {
                        Utilities.ShowError(GeneratorModeEnum.Serial);
                        return;
                    }
                    if (Utilities.IsCGValuesOutOfBoundry_Parallel(tupleList, 45000, 72000))
                    {
                        Utilities.ShowError(GeneratorModeEnum.Parallel);
                        return;
                    }
                }
                
                // Output is marked active and the table locked before the session is asked to move
                // from armed to active.
                fa.OnOutputGenerationActive();
                fa.SetTableViewActive(false);
                MessageToSessionAction(new SetActiveStateFromArmedStateMessage() { state = (int)BaseState.STATE_MODE.ACTIVE });
            }
        }
       
        /// <summary>
        /// Writes the DC output button's caption on the UI thread. In the off state the value shows
        /// as "0", so value 1.5 with text X gives "1.5 X" when on and "0 X" when off, and
        /// value.ToString() follows the current culture.
        /// </summary>
        public void Callback_UpdateDCButtonText(double value, string state, string buttonText)
        {
            if (button_dcout.InvokeRequired)
            {
                this.udc = new UpdateDCButtonCallback(Callback_UpdateDCButtonText);
                this.Invoke(this.udc, new object[] { value, state, buttonText });
            }
            else
            {
                if (state.Equals(HMISettings.MODE_OFF))
                {
                    button_dcout.Text = "0" + " " + buttonText;
                }
                else
                {
                    button_dcout.Text = value.ToString() + " " + buttonText;
                }
            }
        }

        /// <summary>
        /// Unhooks the BI_SETUP listener added in Initialize and passes IntPtr.Zero to
        /// SShw.CaptureKnob.
        /// </summary>
        public void Callback_ApplicationShuttDown()
        {
            BI_SETUP.PropertyChanged -= BI_SETUP_PropertyChanged;
            SShw.CaptureKnob(IntPtr.Zero);
        }

        /// <summary>
        /// Returns true only when the screen lock itself was changed. While running or armed, only
        /// the table and measurement button follow the popup and false is returned.
        /// </summary>
        public bool PopupIsActive(bool active)
        {
            popup_active = active;

            // Prevent editing when forms have been opened
            if (this.IsDeviceInRunningState() || IsDeviceInArmedRunningState())
            {
                fa.SetTableViewActive(!active);
                ModelessVDCButtonHelper(active);
                return false;
            }
            else
            {
                SetScreenEditable(!active, false);
                fa.SetTableViewActive(!active);
                return true;
            }
        }

        /// <summary>
        /// Does nothing unless the measurement-mode button exists and is visible. Opening a popup
        /// saves its CurrentState and turns measurement mode off; closing turns it on and puts the
        /// saved state back.
        /// </summary>
        private void ModelessVDCButtonHelper(bool active)
        {
            var btn1 = this.buttonMeasMode;
            if (btn1 != null)
            {
                if (btn1.Visible)
                {
                    if (active == true)
                    {
                        measModeBtnCSOld = btn1.CurrentState;
                        SetMeasModeState(false);
                    }
                    else
                    {
                        SetMeasModeState(true);
                        btn1.CurrentState = measModeBtnCSOld;
                    }
                }
            }
        }

        public override bool IsDeviceInArmedRunningState()
        {
            return this.facadeOwner.IsDeviceInArmedRunningState();
        }

        public void UpdateBISettingsStates(String keyName)
        {
        }

        public void SaveBISettingCurrentState()
        {
        }

        /// <summary>
        /// After the base handler runs, measModeOn is applied to the table and the button image is
        /// set to state 1 for on or 0 for off.
        /// </summary>
        public override void buttonMeasMode_Click(Object sender, EventArgs e)
        {
            base.buttonMeasMode_Click(sender, e);
            setMeasModeOnOff(measModeOn);

            if (measModeOn)
            {
                ((StateImageButton)sender).CurrentState = 1;
            }
            else
            {
                ((StateImageButton)sender).CurrentState = 0;
            }
        }

        /// <summary>
        /// Turning on copies GenValUI1 into the measurement worksheet, fetches measured values,
        /// shows them, and starts the 1000 ms polling timer. Turning off stops the timer, waits for
        /// a running tick, and shows GenValUI1 again.
        /// </summary>
        private void setMeasModeOnOff(Boolean onOff)
        {
            if (onOff == true)
            {
                fa.SetGeneratorPropertiesMeasMode(onOff, true);
                MC.Session.InitMeasModeWs(GeneratorData.GenValUI1, GeneratorData.GenValMeasMode);
                MC.Session.GetMeasModeValues(GeneratorData.GenValMeasMode);
                fa.UpdateTableValues(GeneratorData.GenValMeasMode, false);
                this.MeasModeTimer.Enabled = true;
            }
            else
            {
                this.MeasModeTimer.Enabled = false;
                fa.SetGeneratorPropertiesMeasMode(onOff, true);
                int count = 0;
                while (MeasModeTimerExecuting && count++ < 1000)
                {
                    Thread.Sleep(1);
                }
                fa.UpdateTableValues(GeneratorData.GenValUI1, false);
            }
        }

        /// <summary>
        /// Each tick fetches fresh measured values into the measurement worksheet and redraws the
        /// table, with MeasModeTimerExecuting set while it runs.
        /// </summary>
        private void MeasMode_timer_Tick(Object sender, EventArgs e)
        {
            MeasModeTimerExecuting = true;
            MC.Session.GetMeasModeValues(GeneratorData.GenValMeasMode);
            fa.UpdateTableValues(GeneratorData.GenValMeasMode, false);
            MeasModeTimerExecuting = false;
        }
    }
}
