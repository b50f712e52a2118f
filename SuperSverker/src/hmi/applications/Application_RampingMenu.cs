/*
 * Drives the ramping test screen. It builds a trip timer panel, four mode buttons, a start/stop
 * action button, a phasor diagram and a generator table. As the user moves between prefault,
 * ramping, limits and sequence modes, it swaps which table and timer field are shown. Each mode
 * sets the worksheet field and reloads fa with a table number from 1 to 4, and currentState
 * decides what stays editable and what the action button does. Timer values pass between handlers
 * through the two-float AppTimers registry value, and Session requests leave through
 * MessageToSessionAction and UserActionEvent. Initialize must run before any event or message
 * arrives, because it creates every control the handlers touch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Win32;

using ImageContainer;
using GardeRix;

using SuperSverker.hmi;
using SuperSverker.hmi.controls;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.distance;

using SuperSverker.hmi.tools;
using SuperSverker.hmi.applications.GuiStates;
using SuperSverker.hmi.applications.GuiStates.Action;
using SuperSverker.logic;
using static SuperSverker.logic.MC;

using SuperSverker.Messages;
using SuperSverker.Messages.ToGui;
using SuperSverker.Messages.ToSession;

using SverkerDLL;
using SverkerDLL.Database;

namespace SuperSverker.hmi.applications
{
    public class Application_RampingMenu : BaseApplicationPanel, IMenuView
    {
        /// <summary>
        /// Registry path used through RegBinaryAccess and, written out literally, through
        /// Registry.LocalMachine. Its AppTimers value is read into a two-float array: slot 0 is the
        /// prefault timer and slot 1 the ramping delta time.
        /// </summary>
        private const string DEVICE = @"SOFTWARE\Sverker900\APP\RAMPING";

        public delegate void ButtonConfirmCallback(bool confirm);

        /// <summary>
        /// Created in Initialize; Callback_ActionButtonConfirmed uses it to re-enter itself on the
        /// UI thread.
        /// </summary>
        private ButtonConfirmCallback bcc;

        public delegate void UpdateDCButtonCallback(double value, string state, string text);

        /// <summary>
        /// Rebuilt on each off-thread call of Callback_UpdateDCButtonText, just before the Invoke
        /// that needs it.
        /// </summary>
        private UpdateDCButtonCallback udc;

        /// <summary>
        /// Set in Initialize. EventListener_GeneratorTableChanged invokes it to reach the UI
        /// thread, so table updates from other threads must not arrive before Initialize.
        /// </summary>
        private GeneratorUpdateEventHandler TableUpdateHandler;
        private String applicationName;

        /// <summary>
        /// Current worksheet number. It is set to 1, 2 or 3 on mode switches and passed to the
        /// database and table setup calls.
        /// </summary>
        private uint worksheet;

        private TripTimePanel tripTimerPanel;

        /// <summary>
        /// Holds the normal table while the limits table is shown, so CreateGeneratorTable can put
        /// it back. It is null whenever no swap is pending.
        /// </summary>
        private IGeneratorTableView tmpGeneratorTable;

        /// <summary>
        /// Created on the first limits view and reused afterwards. It is reset to null when a
        /// recalled application changes configuration, so the next limits view builds a fresh one.
        /// </summary>
        private IGeneratorTableView generatorTableLimits;

        /// <summary>
        /// Only ever assigned prefaultTimer in this class. UpdateApplicationState and
        /// SetScreenEditable write through it.
        /// </summary>
        private TimerSettings timerInFocus;

        /// <summary>
        /// Set by PopupIsActive. While it is true and the screen is already locked,
        /// SetScreenEditable leaves everything as it is.
        /// </summary>
        private bool popup_active;

        private bool old_genview_active;

        private TimerSettings prefaultTimer;

        private StartTestButton actionButton;

        private SuperSverker.hmi.tools.PhasorDiagram phasorview;

        private List<DisableSelectionImageButton> buttonlist;

        /// <summary>
        /// Mode object that decides table editing, knob handling and which action (on or off) the
        /// start button triggers next.
        /// </summary>
        private RampingBaseState currentState;

        private Size screenSize;

        private bool screenEditable;

        private bool runningState;

        private Timer MeasModeTimer;

        /// <summary>
        /// True only while MeasMode_timer_Tick is running. Stop paths poll it so they do not
        /// overwrite the table while a tick is still filling it.
        /// </summary>
        private bool MeasModeTimerExecuting;

        /// <summary>
        /// Meas-mode button state saved when a popup opens during a run, and restored when the
        /// popup closes.
        /// </summary>
        private int measModeBtnCSOld;

        /// <summary>
        /// Only ever set to true in this class, from the Show3UoOnOff system setting. Once set, it
        /// stays true for the life of the instance.
        /// </summary>
        private bool Show3Uo;

        public string REG_KEY_APP { get { return DEVICE; } }

        /// <summary>
        /// Tick count of the last accepted action-button press, used to drop presses that come too
        /// soon after it.
        /// </summary>
        private int PrevTickCounter;

        private Dictionary<string, List<string>> prefaultTable;
        /// <summary>
        /// Ramp values per generator key, filled by GetRampingProperties and applied on each RAMP
        /// system event in sequence mode.
        /// </summary>
        private Dictionary<string, List<string>> rampingTable;

        private int timingMode_BI;
        public int TimingMode_BI { get { return timingMode_BI; } set { timingMode_BI = value; } }

        /*******************************************************************/

        /// <summary>
        /// Constructor
        /// </summary>
        public Application_RampingMenu(int viewWidth, int viewHeight, string appID, uint worksheet)
        {
            // The constructor only prepares state and sizing. The controls are created later in
            // Initialize.
            buttonlist = new List<DisableSelectionImageButton>();
            screenEditable = true;
            // Because the press timer starts now, a press of the action button within the minimum
            // interval after construction is ignored.
            PrevTickCounter = Environment.TickCount;

            prefaultTable = new Dictionary<string, List<string>>();
            rampingTable = new Dictionary<string, List<string>>();

            applicationName = appID;
            this.worksheet = worksheet;

            //Setting to enable vam_hold for GeneratorTable
            EnableVamHold(true);

            // A Windows Forms timer, so its ticks run on the UI thread. It stays disabled until
            // measuring mode is switched on.
            MeasModeTimer = new Timer();
            MeasModeTimer.Tick += new EventHandler(MeasMode_timer_Tick);
            MeasModeTimer.Interval = 1000;
            MeasModeTimer.Enabled = false;

            Size panelSize = new Size(viewWidth, viewHeight);

            // Both the control size and the saved screenSize take the requested view size before
            // AdjustPanelDimensions lays out the panel.
            Size = screenSize = panelSize;

            AdjustPanelDimensions();
        }

        /*******************************************************************/

        /// <summary>
        /// Set initial state for the application when done loading
        /// </summary>
        private void SetStatusOnLoad()
        {
            // Starts in prefault mode and selects the mode button whose text matches this state's
            // STATE.
            currentState = new RampingPrefaultState();
            screenEditable = true;
            fa.SetTableViewActive(true);
            timerInFocus.SetPanelActive(true);
            actionButton.SetEnabled(true);
            actionButton.SetFocus(true);
            phasorview.DisableDiagram(false);

            foreach (DisableSelectionImageButton button in buttonlist)
            {
                if (button.Text.Equals(currentState.STATE))
                {
                    // currentActionButton must be set here, because SetModeSelectButtonStatus
                    // reads its Text on every later mode switch.
                    currentActionButton = button;
                    button.Selected = true;
                    break;
                }
            }

        }

        /*******************************************************************/

        /// <summary>
        /// Create generator table
        /// </summary>
        private void CreateGeneratorTableLimits()
        {
            // Saves the normal table in tmpGeneratorTable before swapping, unless the limits table
            // is already shown. This keeps a repeated call from overwriting the saved table with
            // the limits table.
            if (fa != generatorTableLimits)
            {
                tmpGeneratorTable = fa;
            }

            // The limits table is built only once and then reused. It is created with an extra
            // false argument that the normal table does not get.
            if (generatorTableLimits == null)
            {
                Size generatorTablePanelSize = GetPanelSize_GeneratorTable();

                SYSTEM_SETTINGS sysSettings = new SYSTEM_SETTINGS();
                sysSettings.Reg2val("SOFTWARE\\Sverker900");
                if (sysSettings.Show3UoOnOff == 1)
                {
                    Show3Uo = true;
                }

                generatorTableLimits = new GeneratorTable(this, generatorTablePanelSize, applicationName, worksheet, Show3Uo, false);
                generatorTableLimits.TableUpdateListener += new GeneratorUpdateEventHandler(this.EventListener_GeneratorTableChanged);
                generatorTableLimits.GeneratorSelectedListener += new GeneratorSelectedEventHandler(this.EventListener_GeneratorSelectedListener);
            }
            // Copies the active generator list from the table shown now into the limits table
            // before the swap.
            generatorTableLimits.UpdateActiveGeneratorList(fa.GetGeneratorList());

            RemoveGeneratorTable(fa.MySelf);
            AddGeneratorTable(generatorTableLimits.MySelf);

            // Must run before fa is reassigned: SetGeneratorACProperty passes the current fa, cast
            // to GeneratorTable, as the source of the AC property.
            SetGeneratorACProperty();

            fa = generatorTableLimits;
        }

        /// <summary>
        /// Copies an AC property from fa into the limits table. The cast assumes fa holds a
        /// GeneratorTable.
        /// </summary>
        private void SetGeneratorACProperty()
        {
            generatorTableLimits.SetGeneratorACProperty((GeneratorTable)fa);
        }

        /*******************************************************************/

        private void CreateGeneratorTable()
        {
            // On first use, it builds the normal table and subscribes this class to its update and
            // selection events.
            if (fa == null)
            {
                Size generatorTablePanelSize = GetPanelSize_GeneratorTable();

                SYSTEM_SETTINGS sysSettings = new SYSTEM_SETTINGS();
                sysSettings.Reg2val("SOFTWARE\\Sverker900");
                if (sysSettings.Show3UoOnOff == 1)
                {
                    Show3Uo = true;
                }

                fa = new GeneratorTable(this, generatorTablePanelSize, applicationName, worksheet, Show3Uo);
                AddGeneratorTable(fa.MySelf);
                fa.TableUpdateListener += new GeneratorUpdateEventHandler(this.EventListener_GeneratorTableChanged);
                fa.GeneratorSelectedListener += new GeneratorSelectedEventHandler(this.EventListener_GeneratorSelectedListener);

                tmpGeneratorTable = null;
            }
            else
            {
                // When a limits swap is pending, it removes the limits table from the panel and
                // restores the saved table. With no pending swap, the current fa is kept
                // unchanged.
                if (tmpGeneratorTable != null)
                {
                    RemoveGeneratorTable(fa.MySelf);
                    fa = tmpGeneratorTable;
                    tmpGeneratorTable = null;

                    AddGeneratorTable(fa.MySelf);
                }
            }

        }

        /*******************************************************************/

        private void CreateTripTimePanel()
        {
            Size triptimerPanelSize = GetPanelSize_TripTime();

            tripTimerPanel = new TripTimePanel(triptimerPanelSize);

            AddTripTimePanel(tripTimerPanel);
        }

        /*******************************************************************/

        /// <summary>
        /// Create timesetting views
        /// </summary>
        private void CreateTimerSettings()
        {
            Size tripTimePanelSize = GetPanelSize_TimerValues();

            // Only the prefault view gets a timer field. Any edit raises TimerValueChangedEvent,
            // which writes AppTimers slot 0.
            prefaultTimer = new TimerSettings_Ramping(tripTimePanelSize);
            prefaultTimer.SetFont(HMISettings.font_text_field);
            prefaultTimer.TimerValueChangedEvent += new EventHandler(this.EventListener_TimerValuesChanged);
        }

        /*******************************************************************/

        private void CreateRampingLimitsView()
        {
            // Swaps in the limits table. The table calls below therefore act on the limits table,
            // using table number 3 and the worksheet set by the caller.
            CreateGeneratorTableLimits();

            fa.TableSetDeltaUnity(false, 3u);
            fa.SetupLimitProperties(true, worksheet);
            fa.UpdateGeneratorTableLimits(3u);

            // Passing null shows no timer field in this view.
            AddTimersField(null);
        }

        private void CreateRampingPrefaultView()
        {
            // Restores the normal table if the limits table was shown, then loads table 1 and
            // shows the prefault timer field.
            CreateGeneratorTable();

            fa.TableSetDeltaUnity(false, worksheet);
            fa.UpdateGeneratorTable(1u);

            AddTimersField(prefaultTimer);

            timerInFocus = prefaultTimer;
        }

        /// <summary>
        /// The ramping view loads table 2 and is the only view that calls TableSetDeltaUnity with
        /// true.
        /// </summary>
        private void CreateRampingSetView()
        {
            CreateGeneratorTable();

            fa.TableSetDeltaUnity(true, 2u);
            fa.UpdateGeneratorTable(2u);

            AddTimersField(null);
        }

        /// <summary>
        /// The sequence view loads table 4 with limit properties enabled and shows no timer field.
        /// </summary>
        private void CreateSequenceView()
        {
            CreateGeneratorTable();

            fa.TableSetDeltaUnity(false, 4u);
            fa.SetupLimitProperties(true, worksheet);
            fa.UpdateGeneratorTable(4u);
            
            AddTimersField(null);
        }

        private void SetScreenEditable(bool edit, bool measEnable)
        {
            // While a popup is active and the screen is already locked, requests to unlock are
            // ignored. PopupIsActive clears popup_active before asking to unlock when the popup
            // closes.
            if (popup_active && !screenEditable)
            {
                return;
            }

            screenEditable = edit;

            SetSharedButtonEditable(edit);
            facadeOwner.SetNavigationButtonEnabled(edit);

            foreach (DisableSelectionImageButton button in buttonlist)
            {
                button.Enabled = edit;
            }

            // Each mode handles editing differently. Prefault keeps the table active even when
            // locked and only switches the diagram, timer field and meas-mode button. Ramping and
            // limits tie table and diagram to edit. Sequence always locks both.
            if (currentState is RampingPrefaultState)
            {
                fa.SetTableViewActive(true);

                phasorview.DisableDiagram(!edit);
                timerInFocus.SetPanelActive(edit);

                bool measOn = measEnable;
                SYSTEM_SETTINGS sys_setup = new SYSTEM_SETTINGS();
                sys_setup.Reg2val("SOFTWARE\\Sverker900");
                // The meas-mode button follows measEnable, which EventListener_ActionButton passes
                // as true when a run starts and false when it stops.
                SetMeasModeButtonState(measOn, measOn, false);

            }
            else if (currentState is RampingRampingState)
            {
                fa.SetTableViewActive(edit);
                phasorview.DisableDiagram(!edit);
            }
            else if (currentState is RampingLimitState)
            {
                fa.SetTableViewActive(edit);
                phasorview.DisableDiagram(!edit);
            }
            else if (currentState is RampingSequenceState)
            {
                fa.SetTableViewActive(false);
                phasorview.DisableDiagram(true);
            }
        }

        /*******************************************************************/

        private void CreateViewActionButtons()
        {
            /* The panel the buttons are added to - set size and background color */
            Panel buttonpanel = new Panel();
            // Builds one tab panel with four mode buttons separated by spacer controls. All four
            // buttons share EventListener_StateSelectButton, which tells them apart only by Text.
            buttonpanel.BackColor = HMISettings.LIGHT_BLUE;


            DisableSelectionImageButton prefaultButton = new DisableSelectionImageButton(".Ramping_110x50.bmp");
            // This button carries MODE_PREF_RAMP, which SetModeSelectButtonStatus maps to the
            // sequence view.
            prefaultButton.Text = HMISettings.MODE_PREF_RAMP;
            prefaultButton.button_event += new DisableSelectionImageButton.DisableSelectionActionEventHandler(this.EventListener_StateSelectButton);
            prefaultButton.Dock = DockStyle.Left;
            buttonpanel.Controls.Add(prefaultButton);
            buttonlist.Add(prefaultButton);

            ActionButtonDistance distance_button1 = new ActionButtonDistance();
            distance_button1.Dock = DockStyle.Left;
            buttonpanel.Controls.Add(distance_button1);

            DisableSelectionImageButton tripButton = new DisableSelectionImageButton("Stop-Ramping_110x50.bmp");
            tripButton.Text = HMISettings.MODE_LIMITS;
            tripButton.button_event += new DisableSelectionImageButton.DisableSelectionActionEventHandler(this.EventListener_StateSelectButton);
            tripButton.Dock = DockStyle.Left;
            buttonpanel.Controls.Add(tripButton);
            buttonlist.Add(tripButton);

            ActionButtonDistance distance_button2 = new ActionButtonDistance();
            distance_button2.Dock = DockStyle.Left;
            buttonpanel.Controls.Add(distance_button2);

            DisableSelectionImageButton rampingButton = new DisableSelectionImageButton("Speed-Ramping_110x50.bmp");
            rampingButton.Text = HMISettings.MODE_RAMPING;
            rampingButton.button_event += new DisableSelectionImageButton.DisableSelectionActionEventHandler(this.EventListener_StateSelectButton);
            rampingButton.Dock = DockStyle.Left;
            buttonpanel.Controls.Add(rampingButton);
            buttonlist.Add(rampingButton);

            ActionButtonDistance distance_button3 = new ActionButtonDistance();
            distance_button3.Dock = DockStyle.Left;
            buttonpanel.Controls.Add(distance_button3);

            DisableSelectionImageButton resultButton = new DisableSelectionImageButton("Start_Ramping_110x50.bmp");
            // This button carries MODE_PREFAULT, which maps to the prefault view.
            resultButton.Text = HMISettings.MODE_PREFAULT;
            resultButton.button_event += new DisableSelectionImageButton.DisableSelectionActionEventHandler(this.EventListener_StateSelectButton);
            resultButton.Dock = DockStyle.Left;
            buttonpanel.Controls.Add(resultButton);
            buttonlist.Add(resultButton);

            AddButtonTabs(buttonpanel);

            // The single start/stop button. EventListener_ActionButton toggles it between On and
            // Off.
            actionButton = new StartTestButton();
            actionButton.Font = HMISettings.font_text_table;
            actionButton.button_event += new UserActionEventHandler(this.EventListener_ActionButton);
            AddActionControl(actionButton);
        }

        /*******************************************************************/

        /// <summary>
        /// Creates the phasordiagram
        /// </summary>
        private void CreatePhasorDiagram()
        {
            Size diagramPanelSize = GetPanelSize_Diagram();

            /* View must have an object to observe for the diagram to function */
            CreateGeneratorTable();

            // The diagram is built from fa's current generator list, so CreateGeneratorTable must
            // run first.
            phasorview = new PhasorDiagram(diagramPanelSize, fa.GetCurrentGeneratorList());
            phasorview.DisableDiagram(false);

            AddPhasorDiagram(phasorview);
        }

        /// <summary>
        /// Triggers when the generator table changes values
        /// </summary>
        private void EventListener_GeneratorTableChanged(object sender, GeneratorUpdateEventArgs args)
        {
            // Calls from a non-UI thread are re-posted on the UI thread through
            // TableUpdateHandler, and this call returns at once.
            if (phasorview.InvokeRequired)
            {
                this.Invoke(this.TableUpdateHandler, new object[] { sender, args });
                return;
            }
            args.ApplicationName = applicationName;
            args.GeneratorMode = currentState.STATE;
            // Residual voltage and phasor refreshes run only on worksheet 1. Updates raised while
            // worksheet 2 or 3 is active leave the diagram as it is.
            if (Show3Uo == true && worksheet == 1)
            {
                fa.UpdateResidualVoltageView();
            }

            // skip if there is an update comming from Plus or Trip point updates
            if (worksheet == 1)
            {
                phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
            }

            // Only real value changes are forwarded to the session. Live updates skip the registry
            // save, and ramping mode also refreshes limit properties afterwards.
            if (args.IsUpdated)
            {
                MessageToSessionAction(new GeneratorTableUpdateMessage(args.Worksheet));
                if (!args.IsLiveUpdate)
                {
                    Session.SaveWSToRegistry(applicationName);
                }
                if (currentState is RampingRampingState)
                {
                    fa.SetupLimitProperties(false, worksheet);
                }
            }
        }

        /// <summary>
        /// Triggers when a generator is selected
        /// </summary>
        private bool EventListener_GeneratorSelectedListener(object sender, GeneratorSelectedEventArgs args)
        {
            // The selection is accepted only when a GeneratorSelectedEvent subscriber exists and
            // returns true. With several subscribers, only the last one's return value counts.
            // With none, the method returns false and nothing is refreshed.
            if (GeneratorSelectedEvent != null && GeneratorSelectedEvent( this, args ) )
            {
                if (args.ACTIVE)
                {
                    // Selecting an active generator refreshes the timer field from AppTimers.
                    UpdateApplicationState();
                }

                if (Show3Uo == true)
                {
                    fa.UpdateResidualVoltageView();
                }
                phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
            
                return true;
            }
            return false;
        }

        /// <summary>
        /// Triggers when the timer values changes
        /// </summary>
        private void EventListener_TimerValuesChanged(object sender, System.EventArgs evt)
        {
            // Reads every prefault timer property. Non-empty values are reformatted to the
            // property's decimal pattern and written back, and empty values pass through
            // unchanged.
            TimerSettings timerSettings = (TimerSettings)sender;
            List<string> timerList = new List<string>();
            List<PropertyTime> timePropertyList = new List<PropertyTime>();

            foreach (BaseProperty prop in prefaultTimer.PropertyList)
            {
                timePropertyList.Add((PropertyTime)prop);
                if (prop.PropertyValue == "")
                {
                    timerList.Add(prop.PropertyValue);
                }
                else
                {
                    double tempValue = Convert.ToDouble(prop.PropertyValue);
                    prop.PropertyValue = tempValue.ToString(prop.DecimalString(tempValue));
                    timerList.Add(prop.PropertyValue);
                }
            }
            GeneratorUpdateEventArgs guiMessage = new GeneratorUpdateEventArgs();

            guiMessage.ApplicationName = applicationName;
            guiMessage.GeneratorMode = currentState.STATE;
            guiMessage.TimerValues = timerList;

            // Reads the stored pair first, so the old slot 0 can be compared afterwards and slot 1
            // can be kept.
            float[] tmp = new float[2];
            uint hReg = RegBinaryAccess.RegCreateKey(DEVICE);
            RegBinaryAccess.RegReadValue(hReg, "AppTimers", tmp);
            float plusDeltaTripTime = tmp[0];
            float rampingDeltaTime = tmp[1];

            // Empty entries are skipped, so their slot keeps the stored registry value.
            for (int count = 0; count < timerList.Count(); count++)
            {
                if (timerList.ElementAt(count).Length > 0)
                {
                    tmp[count] = Utilities.ConvTimerString_ms_ccs_ToµsFloat( timerList.ElementAt(count), timePropertyList.ElementAt(count).timeInCycles, timePropertyList.ElementAt(count).Frequency);
                }
            }

            // Slot 1 is always restored to the stored ramping delta, so this handler changes only
            // slot 0. For example, a stored pair {1000, 50} becomes {X, 50}, where X is the
            // converted first timer value.
            tmp[1] = rampingDeltaTime;

            RegBinaryAccess.RegSetValue(hReg, "AppTimers", tmp);
            RegBinaryAccess.RegCloseKey(hReg);

            // GUIValuesChanges is raised to 1 only when slot 0 actually changed. With the pair
            // above, that happens whenever X differs from 1000.
            if (plusDeltaTripTime != tmp[0])
            {
                RegistryKey gviSetting = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Sverker900\APP\RAMPING");
                gviSetting.SetValue("GUIValuesChanges", 1, RegistryValueKind.DWord);
                gviSetting.Close();
            }
        }

        /// <summary>
        /// Triggers when the action button is pressed
        /// </summary>
        private void EventListener_ActionButton(object sender, UserActionEventArgs args)
        {
            // Int tick subtraction stays correct across the TickCount wrap in C#'s default
            // unchecked arithmetic. A rejected press leaves PrevTickCounter unchanged, so the
            // interval is measured from the last accepted press.
            int tickCounter = Environment.TickCount;
            int tickDiff = tickCounter - PrevTickCounter;

            actionButton = (StartTestButton)sender;

            if (tickDiff < HMISettings.MIN_TICK_ACTION_EVENT_RAMP)
            {
                actionButton.Enabled = true;
                return;
            }
            PrevTickCounter = tickCounter;

            // Starting a run is refused while any popup window is counted open. Stopping is still
            // allowed.
            if (actionButton.TestState == StartTestButtonState.Off && NrPopUpWnds.Instance.GetNrPopUpWnds() != 0)
            {
                actionButton.Enabled = true;
                return;
            }

            if (UserActionEvent != null)
            {
                // The action before advancing decides the lock. Leaving On unlocks the screen with
                // meas off, and leaving Off locks it with meas on.
                bool actionState = currentState.ActiveAction is RampingOnAction ? true : false;
                SetScreenEditable(actionState, !actionState);
                currentState.SetNextAction();

                if (currentState.ActiveAction is RampingOnAction)
                {
                    float[] tmp = new float[2];
                    uint hReg = RegBinaryAccess.RegCreateKey(DEVICE);
                    RegBinaryAccess.RegReadValue(hReg, "AppTimers", tmp);
                    RegBinaryAccess.RegCloseKey(hReg);
                    float rampingDeltaTime = tmp[1];
                    // A sequence run needs a positive ramping delta in AppTimers slot 1. Zero,
                    // negative or NaN values show an error and cancel the start.
                    if ((currentState.STATE.Equals("SEQUENCE")) && !(rampingDeltaTime > 0))
                    {
                        string noValueErrorMessage;
                        // A true result from GetRampSetupErrorInfo selects the missing-delta
                        // message; otherwise the limit-equals-start message is shown.
                        if (Session.GetRampSetupErrorInfo(true))
                        {
                            noValueErrorMessage = Languages.Translate.T("At least one delta value must be defined.");
                        }
                        else
                        {
                            noValueErrorMessage = Languages.Translate.T("At least one limit value is equal to the start value.");
                        }
                        using (GenericToolsForm<InformationMessageBox> infoPopup = new GenericToolsForm<InformationMessageBox>
                    (new InformationMessageBox(Languages.Translate.T("Ramping will not be performed.") + "\n" + noValueErrorMessage)))
                        {
                            infoPopup.ShowDialog();
                        }

                        // Repeats the unlock-and-advance step on the now-On action and shows the
                        // button as Off, so the screen returns to editable without sending any
                        // user action.
                        actionState = currentState.ActiveAction is RampingOnAction ? true : false;
                        SetScreenEditable(actionState, !actionState);
                        currentState.SetNextAction();
                        actionButton.TestState = StartTestButtonState.Off;
                        return;
                    }
                    // Before the run starts, table 1 is reloaded and the diagram redrawn from it.
                    fa.UpdateGeneratorTable(1u);
                    phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
                    actionButton.TestState = StartTestButtonState.On;
                }
                else
                {
                    actionButton.TestState = StartTestButtonState.Off;
                    if( currentState.STATE == HMISettings.MODE_PREFAULT )
                    {
                        // When a prefault run stops, measuring mode is stopped first. The loop
                        // waits at most 1000 one-millisecond sleeps for a running tick to finish
                        // before table 1 is shown again.
                        MeasModeTimer.Enabled = false;
                        fa.SetGeneratorPropertiesMeasMode(false, false);
                        int i = 0;
                        while (MeasModeTimerExecuting && i++ < 1000) System.Threading.Thread.Sleep(1);
                        fa.UpdateTableValues(1, false);
                    }
                }
                // The event carries the action object's ToString as Type, and fa.EnableDCPhase
                // gets the same string before UserActionEvent fires.
                args.ApplicationName = applicationName;
                args.GeneratorViewer = currentState.STATE;
                args.Type = currentState.ActiveAction.ToString();
                args.ActionType = "";
                args.ActionState = currentState.STATE;
                args.ConfirmAction = true;

                fa.EnableDCPhase(args.Type);
                UserActionEvent(this, args);
                tripTimerPanel.ToggleLabelBackground(false);

                // The blocker stays up until Callback_ActionButtonConfirmed closes it.
                GuiBlocker.ShowBlocker();
            }
        }

        /// <summary>
        /// Triggers when a statebutton is pressed
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        private void EventListener_StateSelectButton(DisableSelectionImageButton sender)
        {
            // Mode changes are refused while a run is on. The sender is re-enabled so it stays
            // clickable.
            if (currentState.ActiveAction is RampingOnAction)
            {
                sender.Enabled = true;
                return;
            }

            if (runningState)
            {
                return;
            }

            // Without an override, pressing the button of the current mode does nothing beyond
            // re-enabling it.
            bool overrideCurrentButton = false;

            SetModeSelectButtonStatus(sender, overrideCurrentButton);

            phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
            // After a switch, GUIValuesChanges is set to 1 and the new state's STATE string is
            // stored under the ramping key.
            RegistryKey regKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Sverker900\APP\RAMPING");
            regKey.SetValue("GUIValuesChanges", 1, RegistryValueKind.DWord);
            regKey.SetValue("State", currentState.STATE, RegistryValueKind.String);
            regKey.Close();
        }


        private void SetModeSelectButtonStatus(DisableSelectionImageButton messenger, bool overrideCurrentButton)
        {
            // A null button (for example, a recalled state with no matching button) changes
            // nothing, and the ramp-time request is not sent either.
            if (messenger == null)
            {
                return;
            }

            // A ramp-time recalculation is requested on every switch attempt, including presses of
            // the current mode's button.
            MessageToSessionAction(new SuperSverker.Messages.ToSession.CalcRampTime());
            float[] tmp = new float[2];
            uint hReg = RegBinaryAccess.RegCreateKey(DEVICE);
            RegBinaryAccess.RegReadValue(hReg, "AppTimers", tmp);
            RegBinaryAccess.RegCloseKey(hReg);

            // With overrideCurrentButton true (the recall path), the current mode's view is
            // rebuilt even if it is unchanged.
            if (messenger.Text.Equals(currentActionButton.Text) && !overrideCurrentButton)
            {
                messenger.Enabled = true;
                return;
            }
            currentActionButton.Selected = false;
            messenger.Selected = true;

            if (messenger.Text.Equals(HMISettings.MODE_PREFAULT))
            {
                // worksheet is set before the view is built, because the Create*View methods pass
                // it to the table setup.
                worksheet = 1u;

                CreateRampingPrefaultView(); //creat generator table - prefault view
                currentActionButton = messenger;
                currentState = new RampingPrefaultState();
                actionButton.Show();
                actionButton.SetEnabled(true);

                SetScreenEditable(true, false);
                phasorview.DisableDiagram(false);

                UpdateApplicationState();
                Session.SetMachineState(currentState.STATE);
            }
            else if (messenger.Text.Equals(HMISettings.MODE_RAMPING))
            {
                worksheet = 2u;
                CreateRampingSetView();
                currentActionButton = messenger;
                currentState = new RampingRampingState();
                // Ramping and limits modes hide the action button, so no run can start from them.
                actionButton.Hide();
                SetScreenEditable(true, false);
                phasorview.DisableDiagram(true);

                UpdateApplicationState();
            }
            else if (messenger.Text.Equals(HMISettings.MODE_LIMITS))
            {
                worksheet = 3u;
                CreateRampingLimitsView(); //creat generator table
                currentActionButton = messenger;
                currentState = new RampingLimitState();
                actionButton.Hide();
                SetScreenEditable(true, false);
                phasorview.DisableDiagram(true);

                UpdateApplicationState();
            }
            else if (messenger.Text.Equals(HMISettings.MODE_PREF_RAMP))
            {
                // Sequence mode uses worksheet 2 but loads table 4. It then refreshes rampingTable
                // for the RAMP events that drive a sequence run.
                worksheet = 2u;

                CreateSequenceView(); //create generator table - ramping actual view
                currentActionButton = messenger;
                currentState = new RampingSequenceState();
                actionButton.Show();
                bool measModeEnabled = true;
                actionButton.SetEnabled(measModeEnabled);
                actionButton.SetEnabled(measModeEnabled);

                SetScreenEditable(true, false);
                phasorview.DisableDiagram(false);
                Session.SetMachineState(currentState.STATE);

                GetRampingProperties(rampingTable);

                

            }
        }

        private void GetRampingProperties(Dictionary<String, List<String>> rampingList)
        {
            Dictionary<string, List<string>> table = rampingList;

            // The caller's dictionary is cleared and filled in place, so rampingTable itself is
            // updated.
            if (table.Count() > 0)
            {
                table.Clear();
            }

            Dictionary<string, WorkSheet> wsArray = new Dictionary<string, WorkSheet>(); //Stores the database values

            IDatabase database = fa.GetDatabase();

            // The database is pointed at worksheet 2 only for this read and then set back, so
            // later database calls use the current worksheet.
            database.SetCurrentWorksheet(2u);//Ramping rampingList
            database.ReadGeneratorValues("RAMPING", wsArray);


            database.SetCurrentWorksheet(worksheet);

            if (wsArray.Count > 0)
            {
                List<string> propValueStr;
                foreach (KeyValuePair<String, WorkSheet> pair in wsArray)
                {
                    propValueStr = new List<string>();
                    // Each entry holds four strings in fixed order: dc, amp1, angle and frequency
                    // ramp, each divided by 1000 and rounded to three decimals. For example, 12345
                    // becomes "12.345" in an invariant-style culture; the separator follows the
                    // current culture.
                    propValueStr.Add(Convert.ToString(Math.Round(Convert.ToDouble(pair.Value.WsData.dc_ramp) / 1000, 3)));
                    propValueStr.Add(Convert.ToString(Math.Round(Convert.ToDouble(pair.Value.WsData.amp1_ramp) / 1000, 3)));
                    propValueStr.Add(Convert.ToString(Math.Round(Convert.ToDouble(pair.Value.WsData.angle_ramp) / 1000, 3)));
                    propValueStr.Add(Convert.ToString(Math.Round(Convert.ToDouble(pair.Value.WsData.frequency_ramp) / 1000, 3)));
                    table.Add(pair.Key, propValueStr);
                }
            }
        }

        /*******************************************************************/

        public override void GuiMessage(ResultSaved message)
        {
            // A false result resets the trip panel to "------" with a stopped timer at 0, and the
            // label background follows the result either way.
            bool saveResult = (bool)message.genResult;
            if (!(bool)message.genResult)
            {
                TripPanelUpdateEventArgs panelUpdate = new TripPanelUpdateEventArgs();
                panelUpdate.trip_panel_text = "------";
                panelUpdate.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;
                panelUpdate.timer_value = 0.0f;
                tripTimerPanel.UpdatePanel(panelUpdate);
            }

            tripTimerPanel.ToggleLabelBackground(saveResult);
        }

        /*******************************************************************/

        public override void GuiMessage(CanErrors message)
        {
            String context = message.CanError.GeneratorName;
            Color panelColor = HMISettings.LIGHT_BLUE;

            // Only the two warning types get their own colour. Any other error type resets the
            // generator's background to LIGHT_BLUE.
            if (message.CanError.ErrorType == CanErrorEventArgs.ERROR_TYPE.WARNING_DISTORTION)
            {
                panelColor = HMISettings.WARNING_DISTORTION_COLOR;
            }
            else if (message.CanError.ErrorType == CanErrorEventArgs.ERROR_TYPE.WARNING_ERROR)
            {
                panelColor = HMISettings.WARNING_ERROR_COLOR;
            }

            fa.SetGeneratorBackground(context, panelColor);
        }

        /*******************************************************************/

        public override void GuiMessage(ApplicationRecalled message)
        {
            // Order matters: the table is rebuilt if needed, timers are restored, the table number
            // and button are chosen from the recalled state, and then the view is switched with an
            // override.
            DisableSelectionImageButton loadButton = null;

            /* Panel update */
            if (message.HasResult)
            {
                tripTimerPanel.ToggleLabelBackground(true);
            }
            else
            {
                tripTimerPanel.ToggleLabelBackground(false);
            }

            /* config changed, replace genTable */
            if (message.ConfigChanged)
            {
                // On a config change, a new normal table replaces fa and the diagram is rebuilt
                // from it. Nulling generatorTableLimits forces a fresh limits table on the next
                // limits view.
                RemoveGeneratorTable(fa.MySelf);
                Size generatorTablePanelSize = GetPanelSize_GeneratorTable();

                SYSTEM_SETTINGS sysSettings = new SYSTEM_SETTINGS();
                sysSettings.Reg2val("SOFTWARE\\Sverker900");
                if (sysSettings.Show3UoOnOff == 1)
                {
                    Show3Uo = true;
                }

                fa = new GeneratorTable(this, generatorTablePanelSize, applicationName, worksheet, Show3Uo);
                AddGeneratorTable(fa.MySelf);
                fa.TableUpdateListener += new GeneratorUpdateEventHandler(this.EventListener_GeneratorTableChanged);
                fa.GeneratorSelectedListener += new GeneratorSelectedEventHandler(this.EventListener_GeneratorSelectedListener);

                tmpGeneratorTable = null;

                CreatePhasorDiagram();

                generatorTableLimits = null;
            }

            RestoreTimerValues();

            /* Load state */
            if (message.SessionState.Contains("PREFAULT"))
            {
                fa.UpdateGeneratorTable(1u);
                loadButton = buttonlist.FirstOrDefault(x => x.Text == HMISettings.MODE_PREFAULT);
            }
            else if (message.SessionState.Contains("RAMPING"))
            {
                fa.UpdateGeneratorTable(2u);
                loadButton = buttonlist.FirstOrDefault(x => x.Text == HMISettings.MODE_RAMPING);
            }
            else if (message.SessionState.Contains("LIMITS"))
            {
                CreateRampingLimitsView(); //creat generator table
                fa.UpdateGeneratorTable(3u);
                loadButton = buttonlist.FirstOrDefault(x => x.Text == HMISettings.MODE_LIMITS);
            }
            else if (message.SessionState.Contains("SEQUENCE"))
            {
                fa.UpdateGeneratorTable(4u);
                loadButton = buttonlist.FirstOrDefault(x => x.Text == HMISettings.MODE_PREF_RAMP);
            }
            else
            {
                fa.UpdateGeneratorTable(1u);
                loadButton = buttonlist.FirstOrDefault(x => x.Text == HMISettings.MODE_PREFAULT);
                // The fallback reports the state that was current before the recall, since
                // currentState has not been replaced yet.
                Session.SetMachineState(currentState.STATE);
            }

            /* Calculate ramptime */
            MessageToSessionAction(new SuperSverker.Messages.ToSession.CalcRampTime());


            phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());

            // The override lets SetModeSelectButtonStatus rebuild the view even when the recalled
            // mode's button is already selected.
            bool overrideCurrentButton = true;
            SetModeSelectButtonStatus(loadButton, overrideCurrentButton);

            facadeOwner.ApplicationReloadedDoRefresh();
        }

        private void RestoreTimerValues()
        {
            SYSTEM_SETTINGS sys_settins = new SYSTEM_SETTINGS();
            sys_settins.Reg2val("SOFTWARE\\Sverker900");

            float[] tmp = new float[2];
            uint hReg = RegBinaryAccess.RegCreateKey(DEVICE);
            RegBinaryAccess.RegReadValue(hReg, "AppTimers", tmp);
            RegBinaryAccess.RegCloseKey(hReg);

            // Any non-zero TimeInCycles setting switches the prefault timer to cycles.
            bool timeInCycles = (sys_settins.TimeInCycles == 0 ? false : true);

            BaseProperty prop = prefaultTimer.PropertyList.ElementAt(0);
            ((PropertyTime)prop).TIMEINCYCLES = timeInCycles;
            // Slot 0 is rounded with Math.Round's default to-even rule, so 1234.6 shows as "1235"
            // and 2.5 as "2".
            prop.PropertyValue = Convert.ToString(Math.Round(Convert.ToDouble(tmp[0]), 0));
            prop.Invalidate();
        }

        private void CreateSequenceState()
        {
            // Stores an ON machine state as entry 2 under DEVICE\Ramping. It starts the trip timer
            // counting up, is marked as the last state, and formats trips with three decimals: for
            // example, 0.1254 shows as "Trip 0.125".
            MachineState state_on = new MachineState(MachineState.STATE_TYPE.ON);
            state_on.ON_TRIP = MachineState.TRIP_TYPE.TRIP_STOP_EXE;
            state_on.Property.start_trip_timer = true;
            state_on.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_UP_COUNT;
            state_on.TripFormat = "Trip {0:F03}";
            state_on.BO = true;
            state_on.M_TIME = 0.0f;
            state_on.Property.last_state = true;

            state_on.Save2Reg(DEVICE + @"\Ramping", 2);
        }

        private void CreateLimitState()
        {
            // Stores an OFF state marked as the last state as entry 3.
            MachineState state_limits = new MachineState(MachineState.STATE_TYPE.OFF);
            state_limits.Property.last_state = true;
            state_limits.Save2Reg(DEVICE + @"\Ramping", 3);
        }

        private void CreateResultState()
        {
            // Stores an OFF state marked as the last state as entry 4.
            MachineState state_result = new MachineState(MachineState.STATE_TYPE.OFF);
            state_result.Property.last_state = true;
            state_result.Save2Reg(DEVICE + @"\Ramping", 4);
        }

        private void UpdateApplicationState()
        {
            float[] tmp = new float[2];
            uint hReg = RegBinaryAccess.RegCreateKey(DEVICE);
            RegBinaryAccess.RegReadValue(hReg, "AppTimers", tmp);
            RegBinaryAccess.RegCloseKey(hReg);

            List<BaseProperty> timerIfcusList = timerInFocus.PropertyList;
            // Prefault shows slot 0 after conversion with the property's cycle flag and frequency.
            // Ramping writes slot 1 with no decimals into the same first property: for example,
            // 12.6 becomes "13". Other states leave the field alone.
            if (currentState is RampingPrefaultState)
            {
                timerIfcusList.ElementAt(0).PropertyValue = Utilities.ConvTimer_µsfloatTo_ms_ccs_String(tmp[0], ((PropertyTime)timerIfcusList.ElementAt(0)).timeInCycles, ((PropertyTime)timerIfcusList.ElementAt(0)).Frequency, ((PropertyTime)timerIfcusList.ElementAt(0)).DecimalString(0));
            }
            else if (currentState is RampingRampingState)
            {
                timerIfcusList.ElementAt(0).PropertyValue = tmp[1].ToString("F0");
            }
        }

        /*******************************************************************/

        public Action<MessageToGui> MessageToGuiAction
        {
            get;
            set;
        }

        public Action<MessageToSession> MessageToSessionAction
        {
            get;
            set;
        }

        public event UserActionEventHandler UserActionEvent;
        public event GeneratorSelectedEventHandler GeneratorSelectedEvent;
        #region IMenuView Members

        public void ApplicationLoaded()
        {
            // Reports "PREFAULT" if called before Initialize has set a state.
            string state = currentState != null ? currentState.STATE : "PREFAULT";
            MessageToSessionAction(new ApplicationLoaded(applicationName, state));
        }

        public void RegisterListener_SystemConfigButtons(EventHandler listener)
        {
            // Each button gets a new EventHandler around listener.Invoke. Every call adds one more
            // subscription, so calling twice would make a click run the listener twice.
            button_dcout.Click += new EventHandler( listener.Invoke );
            button_binary.Click += new EventHandler(listener.Invoke);
            button_open.Click += new EventHandler(listener.Invoke);
            button_save.Click += new EventHandler(listener.Invoke);
        }

        public void Initialize()
        {
            // Order is required. Buttons must exist before SetStatusOnLoad selects one, the
            // diagram creates fa, and the timer settings must exist before the prefault view puts
            // them in focus.
            CreateTripTimePanel();
            CreateViewActionButtons();
            CreatePhasorDiagram();
            CreateTimerSettings();
            CreateRampingPrefaultView(); //creat generator table
            phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
            SetStatusOnLoad();
            bcc = new ButtonConfirmCallback(Callback_ActionButtonConfirmed);

            // Keeps the binary button disabled whenever the MCB setup mode check is true.
            // Callback_ApplicationShuttDown removes this subscription.
            SverkerDLL.BI_SETUP.PropertyChanged += new EventHandler(BI_SETUP_PropertyChanged);

            button_binary.Enabled = !Utilities.CheckSetup_MCB_Mode();

            TableUpdateHandler = new GeneratorUpdateEventHandler(this.EventListener_GeneratorTableChanged);
            UpdateApplicationState();



        }

        void BI_SETUP_PropertyChanged(object sender, EventArgs e)
        {
            button_binary.Enabled = !Utilities.CheckSetup_MCB_Mode();
        }

        
        

        public void Callback_ActionButtonConfirmed(bool confirmed)
        {
            // CloseBlocker runs before the thread check, so a marshalled call runs it on the
            // calling thread and again on the UI thread.
            GuiBlocker.CloseBlocker();

            if (actionButton.InvokeRequired)
            {
                this.Invoke(bcc, new object[] { confirmed });
                return;
            }

            if (confirmed)
            {
                // On confirmation, a finished stop refreshes the table, while a start tells fa
                // that output generation is active. Declined confirmations change nothing.
                if (currentState.ActiveAction is RampingOffAction)
                {
                    fa.RefreshTable();
                }
                else
                {
                    fa.OnOutputGenerationActive();  // This method is to check the state
                }
            }
        }

        public override void GuiMessage(TripPanelUpdate message)
        {
            tripTimerPanel.UpdatePanel(message.EventArgs);
        }

        public override void GuiMessage(GenerationEnd message)
        {
            // If measuring mode is on, it is stopped with the same bounded wait for a running tick
            // before table 1 is shown.
            if (measModeOn)
            {
                MeasModeTimer.Enabled = false;
                fa.SetGeneratorPropertiesMeasMode(false, false);
                int i = 0;
                while (MeasModeTimerExecuting && i++ < 1000) System.Threading.Thread.Sleep(1);
                fa.UpdateTableValues(1, false);
            }

            Session.SaveWSToRegistry(applicationName);
            fa.PropertyReset();

            // The end of a run resets the state to its start action, the button to Off and the DC
            // phase to "OFF", then unlocks the screen. The sequence table is reloaded so its final
            // values show.
            currentState.SetStartAction();
            actionButton.TestState = StartTestButtonState.Off;
            fa.EnableDCPhase("OFF");
            fa.RefreshTable();
            SetScreenEditable(true, false);
            if (currentState is RampingSequenceState)
            {
                fa.UpdateTableValues(4u, false); // Need to update values once the sequence state is done.
                phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
            }
            phasorview.DisableDiagram(false);

            
        }

        public override void GuiMessage(SystemStateChange message)
        {
            // Only "RAMP" events are handled, and only in sequence mode, where each event applies
            // rampingTable to the table and redraws the diagram.
            switch (message.EventArgs.EVENT_TYPE)
            {
                case "RAMP":
                    if (currentState is RampingSequenceState)
                    {
                        fa.RampingValueUpdate(rampingTable, false);
                        phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
                    }
                    break;
            }
        }

        public override void Callback_UserKnobTurned(int movement)
        {
            // The knob only edits values in prefault mode. In other modes, turns are dropped.
            if (currentState is RampingPrefaultState)
            {
                base.Callback_UserKnobTurned(movement);
            }
        }

        public void Callback_ConfirmUserKnob(object value)
        {
        }

        public void Callback_UpdateDCButtonText(double value, string state, string buttonText)
        {
            // Off-thread calls are re-posted to the UI thread with the same arguments.
            if (button_dcout.InvokeRequired)
            {
                udc = new UpdateDCButtonCallback(Callback_UpdateDCButtonText);
                this.Invoke(udc, new object[] { value, state, buttonText });
                return;
            }

            // In MODE_OFF the button shows "0" before buttonText, whatever the value. Otherwise
            // the value is shown, for example 1.5 with "X" gives "1.5 X", using the current
            // culture.
            if (state.Equals(HMISettings.MODE_OFF))
            {
                button_dcout.Text = "0" + " " + buttonText;
            }
            else
            {
                button_dcout.Text = value + " " + buttonText;
            }
        }

        public void Callback_ApplicationShuttDown()
        {
            // Removal works with a new delegate because delegates with the same target and method
            // compare equal.
            SverkerDLL.BI_SETUP.PropertyChanged -= new EventHandler(BI_SETUP_PropertyChanged);
        }

        #endregion


        public bool PopupIsActive(bool active)
        {
            // The flag is stored first so SetScreenEditable sees the new popup state.
            popup_active = active;
            // During a run, only the table and the meas-mode button are toggled and false is
            // returned. Otherwise the whole screen locks or unlocks and true is returned.
            if (IsDeviceInRunningState())
            {
                fa.SetTableViewActive(!active);

                ModelessVDCButtonHelper(active);

                return false;
            }
            SetScreenEditable(!active, false);
            fa.SetTableViewActive(!active);
            return true;
        }

        private void ModelessVDCButtonHelper(bool active)
        {
            // Acts only when the meas-mode button exists and is visible. Closing a popup that was
            // never opened restores the default saved state of 0.
            StateImageButton btn_vdc = buttonMeasMode;
            if (btn_vdc != null && btn_vdc.Visible)
            {
                if (active)
                {
                    measModeBtnCSOld = btn_vdc.CurrentState;
                    SetMeasModeState(false);
                }
                else
                {
                    SetMeasModeState(true);
                    btn_vdc.CurrentState = measModeBtnCSOld;
                }
            }
        }

        /// <summary>
        /// Updates button images and labels if the device settings has changed
        /// </summary>
        public void UpdateBISettingsStates(string keyName)
        {

        }

        public override void buttonMeasMode_Click(object sender, EventArgs e)
        {
            // The base click updates measModeOn first, then this applies it and shows 1 for on and
            // 0 for off.
            base.buttonMeasMode_Click(sender, e);

            setMeasModeOnOff(measModeOn);
            ((StateImageButton)sender).CurrentState = measModeOn ? 1 : 0;
        }

        private void setMeasModeOnOff(bool onOff)
        {
            if (onOff)
            {
                // Switching on prepares worksheet 5 from worksheet 1, shows its values, and starts
                // the 1000 ms refresh timer.
                fa.SetGeneratorPropertiesMeasMode(onOff, true);

                Session.InitMeasModeWs(1u, 5u);
                Session.GetMeasModeValues(5u);

                fa.UpdateTableValues(5u, false);

                MeasModeTimer.Enabled = true;
            }
            else
            {
                // The timer is stopped before the wait, so no new tick starts. Table 1 is shown
                // once any running tick finishes or 1000 sleeps pass.
                MeasModeTimer.Enabled = false;
                fa.SetGeneratorPropertiesMeasMode(onOff, true);
                int i = 0;
                while (MeasModeTimerExecuting && i++ < 1000) System.Threading.Thread.Sleep(1);

                fa.UpdateTableValues(1, false);
            }
        }


        private void MeasMode_timer_Tick(object sender, EventArgs e)
        {
            // The flag brackets the whole refresh so stop paths can wait for it. An exception
            // inside the refresh would leave it set, so the stop paths would wait out all 1000
            // sleeps.
            MeasModeTimerExecuting = true;
            Session.GetMeasModeValues(5u);

            fa.UpdateTableValues(5u, false);
            MeasModeTimerExecuting = false;
        }

        public void SaveBISettingCurrentState()
        {
        }
    }
}
