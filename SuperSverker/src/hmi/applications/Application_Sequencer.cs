/*
 * Edits a sequence of up to 16 numbered states, each kept in the registry under DEVICE plus
 * "\Sequencer" and read or written through MachineState.Reg2val and UpdateLocal2Reg, with the
 * matching worksheets kept in the device database. Initialize must run after construction: it
 * builds the trip timer panel, the generator table, the setup panel, the action button and the
 * phasor diagram, and most methods use these objects. Navigation, copy, paste, add and delete
 * first write the setup panel into the slot being left, then shift registry slots and worksheets
 * and reload the panel for current_state. Live table updates arrive through
 * GuiMessage(GenTabUpdate), wait in a queue and are drained by a 100 ms UI timer that applies only
 * the newest one. The action button switches currentState between its actions, locks or unlocks
 * the screen and raises UserActionEvent; GenerationEnd puts it back to the start action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Drawing;
using System.Windows.Forms;
using Languages;
using SverkerDLL;
using Microsoft.Win32;

using SuperSverker.hmi;
using SuperSverker.hmi.controls.buttons;
using DisableConfirmation = SuperSverker.hmi.controls.buttons.DisableConfirmation;
using SuperSverker.Messages;
using SuperSverker.Messages.ToGui;
using SuperSverker.hmi.tools.Bi;

namespace SuperSverker.hmi.applications
{
    using SuperSverker.hmi.applications.GuiStates;
    /// <summary>
    /// Sequencer application panel.
    /// </summary>
    public class Application_Sequencer : BaseApplicationPanel, IMenuView
    {
        /// <summary>
        /// Used with Invoke so that Callback_ActionButtonConfirmed runs again on the UI thread; the
        /// instance is created in Initialize.
        /// </summary>
        public delegate void ButtonConfirmCallback(bool confirm);
        /// <summary>
        /// Used with Invoke so that Callback_UpdateDCButtonText runs again on the UI thread when
        /// the caller is on another thread.
        /// </summary>
        public delegate void UpdateDCButtonCallback(double value, string state, string text);

        /// <summary>
        /// Raised by the action button handler; with no subscriber a press only passes the debounce
        /// check and changes nothing else.
        /// </summary>
        public event UserActionEventHandler UserActionEvent;
        /// <summary>
        /// Its boolean result decides whether a table selection also refreshes the phasor diagram.
        /// </summary>
        public event GeneratorSelectedEventHandler GeneratorSelectedEvent;

        /// <summary>
        /// Timing mode read from the key of state 1; passed to the BI overview and configuration
        /// dialogs.
        /// </summary>
        public int TimingMode_BI { get; set; }
        
        /// <summary>
        /// Root registry path of this application; the state records sit below DEVICE +
        /// "\Sequencer" and are addressed by state number.
        /// </summary>
        private const string DEVICE = "SOFTWARE\\Sverker900\\APP\\SEQUENCER";
        /// <summary>
        /// Sentinel worksheet number in GenTabUpdate: the tick handler replaces it with
        /// current_state and reloads the setup panel from the registry.
        /// </summary>
        private const uint GEN_WS_CURRENT = 0x80000000u;
        /// <summary>
        /// Sentinel worksheet number: such updates are not queued, although their trip panel data
        /// is still applied.
        /// </summary>
        private const uint GEN_WS_UNDEFINED = 0x80000001u;

        public string REG_KEY_APP 
        {
            get { return DEVICE; }
        }

        /// <summary>
        /// Must be assigned before the owner delivers messages that use it.
        /// </summary>
        public Action<SuperSverker.Messages.MessageToGui> MessageToGuiAction { get; set; }
        /// <summary>
        /// Called without a null check by tripTimerPanel_Click and ApplicationLoaded, so it must be
        /// set before either can run.
        /// </summary>
        public Action<MessageToSession> MessageToSessionAction { get; set;  }

        private ButtonConfirmCallback bcc;
        private UpdateDCButtonCallback udc;

        /// <summary>
        /// Assigned at the end of Initialize and used to marshal table change events onto the UI
        /// thread.
        /// </summary>
        GeneratorUpdateEventHandler TableUpdateHandler;

        private string applicationName;
        /// <summary>
        /// Whether the user may edit; it gates trip panel clicks and is updated only through
        /// SetScreenEditable and SetStatusOnLoad.
        /// </summary>
        private bool screenEditable;

        private TripTimePanel tripTimerPanel;
        private StartTestButton actionButton;
        private SuperSverker.hmi.tools.PhasorDiagram phasorview;
        private SuperSverker.hmi.tools.SM_SetupState SetupState;

        /// <summary>
        /// Null until SetStatusOnLoad runs; its ActiveAction tells whether the next press starts or
        /// stops output.
        /// </summary>
        private SequenceBaseState currentState = null;
        private System.Drawing.Size screenSize;
        /// <summary>
        /// Set by PopupIsActive; while true and the screen is locked, SetScreenEditable ignores
        /// requests.
        /// </summary>
        private bool popup_active = false;

        /// <summary>
        /// Number of the state currently shown, kept between 1 and 16 by the navigation code.
        /// </summary>
        uint current_state = 1;
        /// <summary>
        /// Filled by GuiMessage(GenTabUpdate) and drained by the timer, which discards every item
        /// except the newest.
        /// </summary>
        Queue<SuperSverker.Messages.ToGui.GenTabUpdate> GuiUpdatesQ = new Queue<GenTabUpdate>(16);
        System.Windows.Forms.Timer GuiUpdatesTimer;

        /// <summary>
        /// Number of the final state as found by GetCurrentLastStateNumber or set by
        /// UpdateStateText.
        /// </summary>
        int current_last_state = 1;
        /// <summary>
        /// Ensures the panel is saved to the registry only on the first shutdown call.
        /// </summary>
        bool applicationExtit = false;

        /// <summary>
        /// Number of the state copied by CopyState; 0 when there is nothing to paste.
        /// </summary>
        public uint StateCopied = 0;
        /// <summary>
        /// Clipboard holding the copied state's setup; filled by CopyState and set back to null
        /// after one paste.
        /// </summary>
        SuperSverker.logic.MachineState MS2Copy = null;
        /// <summary>
        /// Worksheet snapshot taken with the copied state; restored by PasteState and then cleared.
        /// </summary>
        System.Collections.Generic.Dictionary<string, SverkerDLL.WorkSheet> Ws2Copy = null;

        /// <summary>   Gets the current state. </summary>
        ///
        /// <returns>   The current state. </returns>
        ///
        public uint GetCurrentState()
        {
            return current_state;
        }

        /// <summary>   Gets the current last state. </summary>
        ///
        /// <returns>   The current last state. </returns>
        ///
        public int GetCurrentLastState()
        {
            return current_last_state;
        }

        /// <summary>   Default constructor. </summary>
        ///
        /// <param name="viewWidth">    Width of the view. </param>
        /// <param name="viewHeight">   Height of the view. </param>
        ///
        public Application_Sequencer(int viewWidth, int viewHeight, string appID)
        {
            // The screen starts editable; SetStatusOnLoad sets it again after the controls exist.
            screenEditable = true;
            applicationName = appID;

            EnableVamHold(false);

            System.Drawing.Size size = new Size(viewWidth, viewHeight);
            // The requested size is both the panel's Size and the stored screenSize.
            Size = this.screenSize = size;

            AdjustPanelDimensions();

            // BI configuration button
            button_binary.Contents.Add("GEARBOX", new SuperSverker.hmi.controls.buttons.ImageContent("Gearbox.bmp", new Point(64, 10)));

            // A Windows Forms timer is disabled when created and ticks on the UI thread;
            // GuiMessage enables it only when an update is queued.
            GuiUpdatesTimer = new System.Windows.Forms.Timer();
            GuiUpdatesTimer.Tick += new EventHandler(GuiUpdatesTimerTickHandler);
            GuiUpdatesTimer.Interval = 100;
            // Starting the debounce clock here means a press within MIN_TICK_ACTION_EVENT ms of
            // construction is ignored.
            PrevTickCounter = Environment.TickCount;
        }
        /// <summary>
        /// Environment.TickCount of the last accepted action button press, in milliseconds.
        /// </summary>
        private int PrevTickCounter = 0;
        /// <summary>   Sets the status on load. </summary>
        private void SetStatusOnLoad()
        {
            // Needs actionButton and phasorview, so it must run after CreateView and
            // CreatePhasorDiagram, as Initialize does.
            currentState = new SequencePrefaultState();
            actionButton.SetEnabled(true);
            actionButton.SetFocus(true);
            phasorview.DisableDiagram(false);

            screenEditable = true;
            fa.SetTableViewActive(true);
            phasorview.DisableDiagram(false);
            setGuiVarChg(true);

            // Timing mode is read from the key of state 1, whichever state is shown.
            TimingMode_BI = SuperSverker.Utilities.GetTimingMode(DEVICE + "\\Sequencer\\1");
        }

        /// <summary>   Creates the trip time panel. </summary>
        private void CreateTripTimePanel()
        {
            Size size = GetPanelSize_TripTime();
            tripTimerPanel = new TripTimePanel(size);
            AddTripTimePanel(tripTimerPanel);
            // A click asks the session to switch view, but only while the screen is editable.
            tripTimerPanel.Click += new EventHandler(tripTimerPanel_Click);
        }

        /// <summary>   Creates the generator table. </summary>
        private void CreateGeneratorTable()
        {
            // Only the first call builds the table; ApplicationRecalled replaces the table itself
            // when the configuration changes.
            if (fa == null)
            {
                Size size = GetPanelSize_GeneratorTable();
                fa = new GeneratorTable(this, size, applicationName, current_state);
                AddGeneratorTable(fa.MySelf);
                // Table edits refresh the phasor diagram and may save worksheets; selections are
                // passed on through GeneratorSelectedEvent.
                fa.TableUpdateListener += new GeneratorUpdateEventHandler(EventListener_GeneratorTableChanged);
                fa.GeneratorSelectedListener += new GeneratorSelectedEventHandler(EventListener_GeneratorSelectedListener);
            }
        }

        #region BI Configuration Window
        /// <summary>
        /// BI configuration button.
        /// </summary>
        /// <param name="sender"></param>
        void m_BiConfigButton_button_event(SuperSverker.hmi.controls.buttons.DisableConfirmationButton sender)
        {
            // Only the two BI configuration button types are handled; any other sender is ignored.
            if (sender is DisableConfirmation.BiConfigButton
                || sender is DisableConfirmation.BiConfigButton_94_50)
            {
                // Relative key "APP\SEQUENCER\Sequencer\1": BI settings are edited for state 1
                // whatever current_state is.
                string REG_KEY = "APP";
                REG_KEY += @"\SEQUENCER";
                REG_KEY += @"\Sequencer" + @"\" + "1";

                     // Copy current settings.
                    SuperSverker.logic.BiSetupWrapper biSetupWrapper = new logic.BiSetupWrapper(
                        REG_KEY,
                        ref SetupState.m_BiSetup, //  settings 
                        SverkerDLL.BI_SETUP_MODE.SEQUENCER); //  mode 

                    // System settings are reread on each press, so a change to expert mode takes
                    // effect at the next press.
                    SverkerDLL.SYSTEM_SETTINGS sys = new SverkerDLL.SYSTEM_SETTINGS();
                    sys.Reg2val("SOFTWARE\\Sverker900");
                    // Expert mode counts as on only when EXPERT_MODE_ON_OFF equals exactly 1.
                    bool ExpertmodeEnabled = (sys.EXPERT_MODE_ON_OFF == 1) ? true : false;

                    // ShowOverview may call OpenBiConfig for the detailed editor; only on a true
                    // result is the edited setup stored in the panel and sent to the CAN manager.
                    try
                    {
                        //show bi summary panel dialog
                        if (BiOverviewHandler.ShowOverview(biSetupWrapper, ExpertmodeEnabled, this.TimingMode_BI, this.OpenBiConfig))
                        {
                            SetupState.m_BiSetup = biSetupWrapper.BiSetup;
                            SverkerDLL.CANOpen.CanOpenManager.Instance.SetBiVoltFilterMode(biSetupWrapper.BiSetup);
                        }
                    }
                    catch
                    {
                        // Any exception from the dialogs or the CAN call surfaces as one generic
                        // Exception carrying this message.
                        throw new Exception("Application_Sequencer: BI-configuration");
                    }
            }
        }

        /// <summary>
        /// Open BiConfig panel dialog.
        /// </summary>
        /// <param name="biSetupWrapper"></param>
        /// <param name="type"></param>
        /// <param name="ExpertmodeEnabled"></param>
        /// <param name="TimingMode_BI"></param> 
        private void OpenBiConfig(SuperSverker.logic.BiSetupWrapper biSetupWrapper, BinaryInputType type, bool ExpertmodeEnabled, int TimingMode_BI)
        {
            // Runs as a callback of ShowOverview; both the logic object and the form are disposed
            // once the modal dialog returns.
            using (SuperSverker.hmi.tools.BiConfigLogic logic = new SuperSverker.hmi.tools.BiConfigLogic(biSetupWrapper,
                type,
                false,
                ExpertmodeEnabled, 
                TimingMode_BI))
            {
                using(var widget = new SuperSverker.hmi.tools.GenericToolsForm<SuperSverker.hmi.tools.BiConfigNew>(new SuperSverker.hmi.tools.BiConfigNew(logic)))
                {
                    widget.ShowDialog();
                }
            }
        }
        #endregion BI Configuration Window

        /// <summary>   Creates a view. </summary>
        private void CreateView()
        {
            // The table has to exist first, because loading the state below calls
            // UpdateGeneratorTable on it.
            CreateGeneratorTable();
            SetupState = new SuperSverker.hmi.tools.SM_SetupState(this);
            SetupState.Dock = System.Windows.Forms.DockStyle.Bottom;
            // The setup panel is docked at the bottom of the area that holds the generator table.
            AddGeneratorTable(SetupState);
            SetupState.m_BiConfigButton.button_event += m_BiConfigButton_button_event;

            // The final state is worked out from the registry before the first state is loaded.
            current_last_state = GetCurrentLastStateNumber();

            // Set state view values
            SuperSverker.logic.MachineState MS = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
            // At startup current_state is 1, so the panel opens on state 1.
            MS.Reg2val(DEVICE + "\\" + "Sequencer", current_state);

            SetupState.FromState2Panel(ref MS);
            fa.UpdateGeneratorTable(current_state);

            // state action test button
            actionButton = new StartTestButton();
            actionButton.Font = HMISettings.font_text_table;
            actionButton.button_event += new UserActionEventHandler(EventListener_ActionButton);
            AddActionControl(actionButton);
        }

        /// <summary>   Sets the screen editable. </summary>
        ///
        /// <param name="edit"> If true, edit. </param>
        ///
        private void SetScreenEditable(bool edit)
        {
            // While a popup is active and the screen is already locked, both lock and unlock
            // requests are ignored; PopupIsActive clears the flag before it unlocks.
            if (popup_active && !screenEditable)
                return;

            screenEditable = edit;
            fa.SetTableViewActive(edit);
            phasorview.DisableDiagram(!edit);
            button_save.Enabled = edit;
            button_open.Enabled = edit;
            SetupState.Enabled = edit;
            // In MCB mode the binary input button stays disabled even when the screen is editable.
            button_binary.Enabled = (SuperSverker.Utilities.CheckSetup_MCB_Mode()) ? false : edit;
            facadeOwner.SetNavigationButtonEnabled(edit);
        }

        /// <summary>   Creates a phasor diagram. </summary>
        private void CreatePhasorDiagram()
        {
            Size size = GetPanelSize_Diagram();
            // Built from the table's generator list, so the table must already exist.
            phasorview = new SuperSverker.hmi.tools.PhasorDiagram(size, fa.GetCurrentGeneratorList());
            AddPhasorDiagram(phasorview);
        }

        /// <summary>   Event listener generator table changed. </summary>
        ///
        /// <param name="sender">   Source of the event. </param>
        /// <param name="args">     The args. </param>
        ///
        private void EventListener_GeneratorTableChanged(object sender, GeneratorUpdateEventArgs args)
        {
            // Off the UI thread the call is sent again through Invoke with TableUpdateHandler,
            // which is valid only after Initialize.
            if (phasorview.InvokeRequired)
            {
                Invoke(TableUpdateHandler, new Object[] { sender, args });
            }
            else
            {
                setGuiVarChg(true);

                // Worksheets are saved only for user edits that changed a value, not for live
                // updates.
                if (!args.IsLiveUpdate && args.IsUpdated)
                    SuperSverker.logic.MC.Session.SaveWSToRegistry(applicationName);

                // The args object receives the application name and the mode of the current state.
                args.ApplicationName = applicationName;
                args.GeneratorMode = currentState.STATE;
                phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
            }
        }

        /// <summary>   Event listener generator selected listener. </summary>
        ///
        /// <param name="sender">   Source of the event. </param>
        /// <param name="args">     The args. </param>
        ///
        /// <returns>   True if it succeeds, false if it fails. </returns>
        ///
        private bool EventListener_GeneratorSelectedListener(object sender, GeneratorSelectedEventArgs args)
        {
            // Returns false when nobody subscribes or the subscriber refuses; the diagram is
            // refreshed only on acceptance.
            if (GeneratorSelectedEvent != null)
            {
                if (GeneratorSelectedEvent(this, args))
                {
                    phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
                    return true;
                }
            }
            return false;
        }

        /// <summary>   Event listener action button. </summary>
        ///
        /// <param name="sender">   Source of the event. </param>
        /// <param name="args">     The args. </param>
        ///
        private void EventListener_ActionButton(object sender, UserActionEventArgs args)
        {
            // Debounce: with PrevTickCounter 10000, a press at 10150 and MIN_TICK_ACTION_EVENT 300
            // gives Diff 150 and is ignored without moving PrevTickCounter, so repeated fast
            // presses stay ignored until the gap reaches 300 ms. Integer subtraction still gives
            // the right gap when TickCount wraps.
            int CurTimeCounter = System.Environment.TickCount;
            int Diff = CurTimeCounter - PrevTickCounter;
            // The button that raised the event replaces the stored one, and later handlers use it.
            this.actionButton = (StartTestButton)sender;
            if (Diff < HMISettings.MIN_TICK_ACTION_EVENT)
            {
                this.actionButton.Enabled = true;
                return;
            }
            else
                PrevTickCounter = CurTimeCounter;
            /* Don't allow multiple GenerationApplication to start */
            if (this.actionButton.TestState == StartTestButtonState.Off && SuperSverker.hmi.NrPopUpWnds.Instance.GetNrPopUpWnds() != 0)
            {
                this.actionButton.Enabled = true;
                return;
            }
            if (UserActionEvent != null)
            {
                // Editability follows the action active before the switch: if it was
                // SequenceOnAction the screen becomes editable, otherwise it is locked;
                // SetNextAction then moves the state to its next action.
                SetScreenEditable(currentState.ActiveAction is GuiStates.Action.SequenceOnAction);
                currentState.SetNextAction();
                // When the new action is the On action, the panel is written to the current
                // state's registry slot before UserActionEvent is raised, and the button shows On.
                if (currentState.ActiveAction is GuiStates.Action.SequenceOnAction)
                {
                    SuperSverker.logic.MachineState MS = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
                    SetupState.FromPanel2State(ref MS);
                    MS.UpdateLocal2Reg(DEVICE + "\\" + "Sequencer", current_state);

                    actionButton.TestState = StartTestButtonState.On;
                }
                else
                    actionButton.TestState = StartTestButtonState.Off;

                args.ApplicationName = applicationName;
                args.GeneratorViewer = currentState.STATE;
                args.Type = currentState.ActiveAction.ToString();
                args.ActionType = "";
                args.ActionState = currentState.STATE;
                args.ConfirmAction = true;
                // The GUIVariablesChanged flag is cleared just before the session is notified.
                setGuiVarChg(false);
                UserActionEvent(this, args);
                tripTimerPanel.ToggleLabelBackground(false);

                // The blocker stays up until Callback_ActionButtonConfirmed closes it.
                SuperSverker.hmi.tools.GuiBlocker.ShowBlocker();
            }
        }

        /// <summary>   Copy state. </summary>
        public void CopyState()
        {
            // The source state number is recorded so callers can show what is on the clipboard.
            StateCopied = current_state;

            MS2Copy = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);

            // Writing the panel and then reading it back gives MS the registry's Property for this
            // state, which the copy takes over below.
            SuperSverker.logic.MachineState MS = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
            SetupState.FromPanel2State(ref MS);
            MS.UpdateLocal2Reg(DEVICE + "\\" + "Sequencer", current_state);
            MS.Reg2val(DEVICE + "\\" + "Sequencer", current_state);

            // The copy takes the panel values but the Property read back from the registry.
            SetupState.FromPanel2State(ref MS2Copy);
            MS2Copy.Property = MS.Property;

            SverkerDLL.Database.IDatabase db = SverkerDLL.Database.DeviceDatabase.Instance;
            // The worksheet set is taken as it is at the moment of copying.
            Ws2Copy = db.GetCurrentWS();
        }

        /// <summary>   Paste state. </summary>
        ///
        /// <param name="Insert">   true to insert. </param>
        ///
        /// <returns>   . </returns>
        public string PasteState(bool Insert)
        {
            // Paste is refused, with a message and a null result, when nothing was copied or the
            // state number is above 16.
            if (current_state > 16 || MS2Copy == null || Ws2Copy == null)
            {
                using (var widget = new SuperSverker.hmi.tools.GenericToolsForm<SuperSverker.hmi.tools.InformationMessageBox>(new SuperSverker.hmi.tools.InformationMessageBox(Translate.T("No state will be inserted"))))
                {
                    widget.ShowDialog();
                }
                return null;
            }

            SuperSverker.logic.MachineState MS = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
            SverkerDLL.Database.IDatabase db = SverkerDLL.Database.DeviceDatabase.Instance;

            // The panel is flushed into the current slot first, so an insert shifts the latest
            // edits and an overwrite can keep its last_state flag.
            SetupState.FromPanel2State(ref MS);
            MS.UpdateLocal2Reg(DEVICE + "\\" + "Sequencer", current_state);
            // When overwriting, the target slot keeps its own last_state flag; an insert clears it
            // below.
            bool last_state = MS.Property.last_state;

            // Insert: the first slot flagged last_state (1 to 16) marks the end, or 15 when none
            // is flagged; 16 becomes 15 because slot 16 has no slot above it. Slots from that end
            // down to current_state each move up by one.
            if (Insert)
            {
                last_state = false;

                long lastState = 15;
                SuperSverker.logic.MachineState lastStateMS;
                lastStateMS = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
                for (uint ii = (uint)1; ii <= 16; ii++)
                {
                    lastStateMS.Reg2val(DEVICE + "\\" + "Sequencer", ii);
                    if (lastStateMS.Property.last_state == true)
                    {
                        lastState = ii;
                        if (lastState == 16)
                        {
                            lastState--;
                        }
                        break;
                    }
                }

                // With slot 5 last and current_state 3 the loop copies 5 to 6, 4 to 5 and 3 to 4,
                // so slot 6 inherits the last flag. If the end lies below current_state nothing is
                // shifted.
                for (uint ii = (uint)lastState; ii >= current_state; ii--)
                {
                    // Copy slot ii to ii + 1, then reread ii and mark it ON and not last so that
                    // only the shifted copy keeps the last flag.
                    MS.Reg2val(DEVICE + "\\" + "Sequencer", ii);
                    MS.UpdateLocal2Reg(DEVICE + "\\" + "Sequencer", ii + 1);
                    MS.Reg2val(DEVICE + "\\" + "Sequencer", ii);
                    MS.Property.state_type = SuperSverker.logic.MachineState.STATE_TYPE.ON;
                    MS.Property.last_state = false;
                    MS.UpdateLocal2Reg(DEVICE + "\\" + "Sequencer", ii);
                    // Copy Worksheet
                    db.CopyWorksheet(ii, (ii + 1), true, 7u);
                }
            }

            // The clipboard state is written into the current slot as an ON state, and its
            // worksheets are restored.
            MS2Copy.Property.state_type = SuperSverker.logic.MachineState.STATE_TYPE.ON;
            MS2Copy.Property.last_state = last_state;
            MS2Copy.UpdateLocal2Reg(DEVICE + "\\" + "Sequencer", current_state);
            db.UpdateCurrentWS(Ws2Copy);
            // The final state is recomputed because an insert moves it one slot up.
            current_last_state = GetCurrentLastStateNumber();
            SetupState.FromState2Panel(ref MS2Copy);

            string name = MS2Copy.STATE_NAME;

            fa.UpdateGeneratorTable(current_state);
            phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());

            // Clear buffer
            MS2Copy = null;
            Ws2Copy = null;
            StateCopied = 0;

            return name;
        }

        /// <summary>   Adds a state. </summary>
        public void AddState()
        {
            SuperSverker.logic.MachineState MS = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
            SverkerDLL.Database.IDatabase db = SverkerDLL.Database.DeviceDatabase.Instance;
            // Adding is refused at slot 16, since nothing can be shifted above it.
            if (current_state != 16)
            {
                SetupState.FromPanel2State(ref MS);
                MS.UpdateLocal2Reg(DEVICE + "\\" + "Sequencer", current_state);

                // Slots 15 down to current_state each move up one; slot 16's old content is
                // overwritten. A signed loop variable lets the loop end at 0 when current_state is
                // 1.
                long ii, nStates = 15;
                for (ii = nStates; ii >= current_state; ii--)
                {
                    MS.Reg2val(DEVICE + "\\" + "Sequencer", (uint)ii);
                    MS.UpdateLocal2Reg(DEVICE + "\\" + "Sequencer", (uint)ii + 1);
                    MS.Reg2val(DEVICE + "\\" + "Sequencer", (uint)ii);
                    MS.Property.state_type = SuperSverker.logic.MachineState.STATE_TYPE.ON;
                    MS.Property.last_state = false;
                    // Each source slot is left as ON and not last; after the loop MS holds the
                    // current slot in that form, so the panel shows the duplicate with its last
                    // flag cleared.
                    MS.UpdateLocal2Reg(DEVICE + "\\" + "Sequencer", (uint)ii);
                    // Copy Worksheet
                    db.CopyWorksheet((uint)ii, (uint)(ii + 1), true, 7u);
                }
                current_last_state = GetCurrentLastStateNumber();
                SetupState.FromState2Panel(ref MS);
                fa.UpdateGeneratorTable(current_state);
                phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
            }
            else
            {
                using (var widget = new SuperSverker.hmi.tools.GenericToolsForm<SuperSverker.hmi.tools.InformationMessageBox>(new SuperSverker.hmi.tools.InformationMessageBox(Translate.T("No state will be inserted"))))
                {
                    widget.ShowDialog();
                }
            }
        }

        /// <summary>   Delete state. </summary>
        public void DeleteState()
        {
            // A final state of 1 is treated as 16, so deleting with only one state shifts all of
            // slots 2 to 16 down.
            long last_state = current_last_state;
            if (last_state == 1)
                last_state = 16;
            SuperSverker.logic.MachineState MS = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
            SverkerDLL.Database.IDatabase db = SverkerDLL.Database.DeviceDatabase.Instance;
            // Deleting is refused only when the current state is slot 16 and is also the final
            // state.
            if (!((current_last_state == current_state) && (current_state == 16)))
            {
                // True when the state being deleted is the final state and is not state 1; the
                // previous slot then becomes the final state.
                bool differ_current_and_last =
                    (current_last_state == current_state) && (current_state != 1);

                // With current_state 2 and last 5, slots 3, 4 and 5 move to 2, 3 and 4; slot 5
                // keeps its old copy, but the scan stops at the first last flag, so the final
                // state becomes 4.
                for (uint ii = current_state; ii < last_state; ii++)
                {
                    MS.Reg2val(DEVICE + "\\" + "Sequencer", ii + 1);
                    MS.UpdateLocal2Reg(DEVICE + "\\" + "Sequencer", ii);
                    // Copy Worksheet
                    db.CopyWorksheet(ii + 1, ii, true, 7u);
                }
                if (differ_current_and_last)
                {
                    // For current_state 5 equal to last 5 no slot moves; current_state becomes 4
                    // and slot 4 is flagged last.
                    --current_state;
                    MS.Reg2val(DEVICE + "\\" + "Sequencer", current_state);
                    MS.Property.last_state = true;
                    MS.UpdateLocal2Reg(DEVICE + "\\" + "Sequencer", current_state);
                }
                current_last_state = GetCurrentLastStateNumber();
                MS.Reg2val(DEVICE + "\\" + "Sequencer", current_state);
                SetupState.FromState2Panel(ref MS);
                fa.UpdateGeneratorTable(current_state);
                phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
            }
            else
            {
                using (var widget = new SuperSverker.hmi.tools.GenericToolsForm<SuperSverker.hmi.tools.InformationMessageBox>(new SuperSverker.hmi.tools.InformationMessageBox(Translate.T("No state will be deleted"))))
                {
                    widget.ShowDialog();
                }
            }
        }

        /// <summary>   Event listener state select button. </summary>
        ///
        /// <param name="sender">   Source sender that raised the event. </param>
        ///
        public void EventListener_StateSelectButton(DisableConfirmationButton sender)
        {
            // Navigation works only while the active action is SequenceOffAction, so states can't
            // be changed while output runs.
            if (currentState.ActiveAction is GuiStates.Action.SequenceOffAction)
            {
                uint prevState = current_state;

                // The pressed button is identified by its exact text; any other text returns
                // without changes.
                if (sender.Text == " <- ")
                {
                    // Decrementing 1 wraps the unsigned value to 0, which fails the check and is
                    // clamped back to 1.
                    if (--current_state < 1)
                        current_state = 1;
                }
                else if (sender.Text == " << ")
                {
                    current_state = 1;
                }
                else if (sender.Text == " -> ")
                {
                    // Forward moves are blocked when the shown state is marked as end state.
                    if (SetupState.m_EndState_cb.Selected)
                        return;
                    if (++current_state > 16)
                        current_state = 16;
                }
                else if (sender.Text == " >> ")
                {
                    if (SetupState.m_EndState_cb.Selected)
                        return;
                    SuperSverker.logic.MachineState TMP = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
                    // Scans upward from the current slot for the first slot flagged last_state,
                    // stopping at 16 at most; with current_state 2 and slot 5 flagged, it stops at
                    // 5. The starting slot itself is skipped.
                    for (; current_state < 16; current_state++)
                    {
                        TMP.Reg2val(DEVICE + "\\" + "Sequencer", current_state);

                        if (current_state == prevState)
                        {
                            if (SetupState.m_EndState_cb.Selected)
                                break;
                            else
                                continue;
                        }

                        if (TMP.Property.last_state)
                            break;
                    }
                }
                else
                    return;

                // No move means nothing is saved or reloaded.
                if (prevState == current_state)
                    return;
                SuperSverker.logic.MachineState MS = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
                // The panel is saved into the slot being left before the new slot is loaded; the
                // reverse order would lose the edits.
                SetupState.FromPanel2State(ref MS);
                MS.UpdateLocal2Reg(DEVICE + "\\" + "Sequencer", prevState);
                MS.Reg2val(DEVICE + "\\" + "Sequencer", current_state);
                SetupState.FromState2Panel(ref MS);
                // The sender is re-enabled after the move.
                sender.Enabled = true;
                fa.UpdateGeneratorTable(current_state);
                phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
                SetupState.RefreshStateBtText((int)current_state);
            }
        }

        /// <summary>   Trip timer panel click handler. </summary>
        ///
        /// <param name="sender">   Source sender that raised the event. </param>
        /// <param name="e">        Event information to send to registered event handlers. </param>
        ///
        private void tripTimerPanel_Click(object sender, EventArgs e)
        {
            if (screenEditable)
            {
                SuperSverker.Messages.ToSession.ObjectMessage msg = new SuperSverker.Messages.ToSession.ObjectMessage();
                msg.Data = SuperSverker.Messages.ToSession.ObjectMessage.DATAID.SWITCH_VIEW;
                MessageToSessionAction(msg);
            }
        }

        public override void GuiMessage(GenTabUpdate message)
        {
            // Updates with the undefined worksheet number are not queued; the timer is enabled
            // only when something was queued.
            if (message.gen_ws_nr != GEN_WS_UNDEFINED)
            {
                GuiUpdatesQ.Enqueue(message);

                GuiUpdatesTimer.Enabled = true;
            }

            // Trip panel data is applied at once, without waiting for the timer.
            if (message.TPe != null)
                tripTimerPanel.UpdatePanel(message.TPe);
        }

        /// <summary>   Gui updates timer tick handler. </summary>
        ///
        /// <param name="myObject">     The object. </param>
        /// <param name="myEventArgs">  Event information to send to registered event handlers. </param>
        ///
        private void GuiUpdatesTimerTickHandler(Object myObject,
    EventArgs myEventArgs)
        {
            bool state_refresh = false;

            // An empty queue stops the timer until the next update arrives.
            if (GuiUpdatesQ.Count() == 0)
            {
                GuiUpdatesTimer.Enabled = false;
                return;
            }

            // Older queued updates are dropped, so a burst between ticks costs a single table
            // refresh.
            while (GuiUpdatesQ.Count() > 1)
            {
                GuiUpdatesQ.Dequeue();
            }

            GenTabUpdate guiitem = GuiUpdatesQ.Dequeue();

            // The sentinel worksheet number becomes the shown state, and the setup panel is then
            // reloaded from that state's registry slot.
            if (guiitem.gen_ws_nr == GEN_WS_CURRENT)
            {
                guiitem.gen_ws_nr = current_state;
                state_refresh = true;
            }

            fa.UpdateTableValues(guiitem.gen_ws_nr, false);
            phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());

            if (state_refresh)
            {
                SuperSverker.logic.MachineState MS = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
                MS.Reg2val(DEVICE + "\\" + "Sequencer", current_state);
                SetupState.FromState2Panel(ref MS);
            }
            else if (guiitem.State != null)
            {
                SetupState.FromState2Panel(ref guiitem.State);
                SetupState.RefreshStateBtText((int)guiitem.gen_ws_nr);
            }
        }


        public override void GuiMessage(ResultSaved message)
        {
            // genResult decides the trip panel text: "SEQ END" when true, dashes when false; the
            // timer is stopped at 0 and the background follows the result.
            bool result = (bool)message.genResult;
            SuperSverker.logic.TripPanelUpdateEventArgs Args = new SuperSverker.logic.TripPanelUpdateEventArgs();
            
            if (!(bool)message.genResult)
            {
                Args.trip_panel_text = "------";
            }
            else
            {
                Args.trip_panel_text = "SEQ END";
            }
            
            Args.run_timer_mode = SuperSverker.logic.TripPanelUpdateEventArgs.TIMER_MODE.STOP;
            Args.timer_value = 0;
            tripTimerPanel.UpdatePanel(Args);
            
            tripTimerPanel.ToggleLabelBackground(result);
        }

        /// <summary>   Event handler. Called by AppSysMessageManager for can errors. </summary>
        ///
        /// <param name="message">  The message. </param>
        ///
        public override void GuiMessage(CanErrors message)
        {
            string gen_name = message.CanError.GeneratorName;
            // Error types other than the two warnings show the generator label in light blue.
            Color label_color = HMISettings.LIGHT_BLUE;

            switch (message.CanError.ErrorType)
            {
                case SuperSverker.logic.CanErrorEventArgs.ERROR_TYPE.WARNING_DISTORTION:
                    label_color = HMISettings.WARNING_DISTORTION_COLOR;
                    break;
                case SuperSverker.logic.CanErrorEventArgs.ERROR_TYPE.WARNING_ERROR:
                    label_color = HMISettings.WARNING_ERROR_COLOR;
                    break;
            }
            fa.SetGeneratorBackground(gen_name, label_color);
        }

        public override void GuiMessage(ApplicationRecalled message)
        {
            SuperSverker.logic.TripPanelUpdateEventArgs tmpArgs = new SuperSverker.logic.TripPanelUpdateEventArgs();
            SverkerDLL.SYSTEM_SETTINGS sysconfig = new SverkerDLL.SYSTEM_SETTINGS();
            sysconfig.Reg2val("SOFTWARE\\Sverker900");
            // Any non-zero TimeInCycles setting makes the time box use cycles.
            bool useCycle = sysconfig.TimeInCycles == 0 ? false : true;
            SetupState.m_Time_tb.TIMEINCYCLES = useCycle;
            tmpArgs.timer_value = -1;
            tmpArgs.run_timer_mode = SuperSverker.logic.TripPanelUpdateEventArgs.TIMER_MODE.STOP;
            if (message.HasResult)
            {
                tmpArgs.trip_panel_text = "SEQ END";
                tripTimerPanel.ToggleLabelBackground(true);
            }
            else
            {
                tmpArgs.trip_panel_text = "------";
                tripTimerPanel.ToggleLabelBackground(false);
            }          
            
            tripTimerPanel.UpdatePanel(tmpArgs);

            // After a configuration change the table is rebuilt for state 1, its listeners are
            // attached again and a new phasor diagram is built from the new generator list.
            if (message.ConfigChanged)
            {
                RemoveGeneratorTable(fa.MySelf);
                Size size = GetPanelSize_GeneratorTable();
                fa = new GeneratorTable(this, size, applicationName, 1);
                AddGeneratorTable(fa.MySelf);
                fa.TableUpdateListener += this.EventListener_GeneratorTableChanged;
                fa.GeneratorSelectedListener += this.EventListener_GeneratorSelectedListener;
                CreatePhasorDiagram();
            }

            // The table is loaded for state 1 and current_state is set back to 1 to match.
            fa.UpdateGeneratorTable(1);
            phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());

            current_state = 1;
            current_last_state = GetCurrentLastStateNumber();

            // Timing mode is enabled on the state 1 key only in expert mode and is then read back
            // into TimingMode_BI.
            if (sysconfig.EXPERT_MODE_ON_OFF == 1)
            {
                SuperSverker.Utilities.EnableTimingMode(true, DEVICE + "\\Sequencer\\1" , true);
            }
            else
            {
                SuperSverker.Utilities.EnableTimingMode(false, DEVICE + "\\Sequencer\\1" , true);
            }
            TimingMode_BI = SuperSverker.Utilities.GetTimingMode(DEVICE + "\\Sequencer\\1");

            // Set state view values
            SuperSverker.logic.MachineState MS = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
            MS.Reg2val(DEVICE + "\\" + "Sequencer", current_state);
            SetupState.FromState2Panel(ref MS);

            facadeOwner.ApplicationReloadedDoRefresh();
        }

        /// <summary>
        /// Update DEVICE REGISTERY SETTINGS
        /// </summary>
        /// <param name="var">
        /// Refresh when true
        /// Don't refresh if False
        /// </param>
        private void setGuiVarChg(bool var)
        {
            // Just set screen variables "changed" when some value changed
            RegistryKey regkey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(DEVICE);
            // The flag is stored as a DWORD under HKEY_LOCAL_MACHINE; CreateSubKey creates the key
            // when it is missing.
            regkey.SetValue("GUIVariablesChanged", var, RegistryValueKind.DWord);
            regkey.Close();
        }

        public void SatePanelValuesChg(bool var)
        {
                // Public entry point for setting the same registry flag.
                setGuiVarChg(var);
        }
        /// <summary>   Updates the state text. </summary>
        ///
        /// <param name="thisIsCurrentEndState">    true if this object is current end state. </param>
        ///
        public void UpdateStateText(bool thisIsCurrentEndState)
        {
            // When the current state is marked as end, it becomes the final state; otherwise the
            // scan skips the current slot so its stored flag does not end the scan.
            if (thisIsCurrentEndState)
            {
                current_last_state = (int)current_state;
                SetupState.RefreshStateBtText(current_last_state);
            }
            else
            {
                current_last_state = GetCurrentLastStateNumber(new int[]{(int)current_state});
                SetupState.RefreshStateBtText(-1);
            }
            // The CAN manager is told how many worksheets are in use, namely the number of the
            // final state.
            int maxWorksheetNr = current_last_state;
            SverkerDLL.CANOpen.CanOpenManager.Instance.SetMaxUsedWorksheets(
                SverkerDLL.Database.DeviceDatabase.Instance.GetActiveGenerators(),
                maxWorksheetNr);
        }

        /// <summary>   Method used instead of LastStateID() support of popup states. </summary>
        ///
        /// <returns>   The current last state number. </returns>
        ///
        public int GetCurrentLastStateNumber(params int[] ignoreStates)
        {
            // The literal path equals DEVICE followed by "\Sequencer".
            string REG_KEY = "SOFTWARE\\Sverker900\\APP\\SEQUENCER" + "\\" + "Sequencer";
            // Only indices 1 to 16 are used.
            SuperSverker.logic.MachineState[] MState = new SuperSverker.logic.MachineState[18];

            // The scan stops at the first slot that fails to read, is an END_STATE or is flagged
            // last_state; ignored slots are skipped. With slot 5 flagged the result is 5, and with
            // no stop the loop ends at 17, which is reduced to 16.
            int i = 1;
            for (; i <= 16; i++)
            {
                if (!ignoreStates.Contains(i))
                {
                    MState[i] = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.OFF);
                    if (MState[i].Reg2val(REG_KEY, (uint)i) < 0)
                        break;
                    if (MState[i].Property.state_type == SuperSverker.logic.MachineState.STATE_TYPE.END_STATE)
                        break;
                    if (MState[i].Property.last_state)
                        break;
                }
            }
            return (16 < i) ? --i : i;
        }

        /// <summary>   Initialises this object. </summary>
        public void Initialize()
        {
            // The order matters: the view needs the table, the diagram needs the table, and
            // SetStatusOnLoad needs the button and the diagram.
            SetTimerPanelVisibility(false);
            SetButtonsPanelVisibility(false);

            CreateTripTimePanel();
            CreateView();
            CreatePhasorDiagram();
            phasorview.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
            SetStatusOnLoad();
            bcc = new ButtonConfirmCallback(Callback_ActionButtonConfirmed);

            // Subscribes to a static event; Callback_ApplicationShuttDown removes the
            // subscription.
            SverkerDLL.BI_SETUP.PropertyChanged += new EventHandler(BI_SETUP_PropertyChanged);
            button_binary.Enabled = (SuperSverker.Utilities.CheckSetup_MCB_Mode()) ? false : true;

            // Set last; until then, table events raised off the UI thread cannot be marshaled.
            TableUpdateHandler = new GeneratorUpdateEventHandler(EventListener_GeneratorTableChanged);
        }

        void BI_SETUP_PropertyChanged(object sender, EventArgs e)
        {
            // Both BI buttons are disabled in MCB mode and enabled otherwise.
            button_binary.Enabled = (SuperSverker.Utilities.CheckSetup_MCB_Mode()) ? false : true;
            SetupState.m_BiConfigButton.Enabled = (SuperSverker.Utilities.CheckSetup_MCB_Mode()) ? false : true;
        }

        /// <summary>
        /// Register SystemConfigButton click events.
        /// </summary>
        /// <param name="listener">
        /// The System.EventHandler delegate that will be executed when the user click a system button.
        /// </param>
        public void RegisterListener_SystemConfigButtons(System.EventHandler listener)           
        {
            // The same listener handles all four buttons, and the clicked button is passed as
            // sender.
            button_dcout.Click += new System.EventHandler(listener.Invoke);
            button_open.Click += new System.EventHandler(listener.Invoke);
            button_save.Click += new System.EventHandler(listener.Invoke);
            button_binary.Click += new System.EventHandler(listener.Invoke);
        }

        /// <summary>   Action button confirmed callback. </summary>
        ///
        /// <param name="confirmed">    true to confirmed. </param>
        ///
        public void Callback_ActionButtonConfirmed(bool confirmed)
        {
            // The blocker is closed first on the calling thread, and again when the call is
            // repeated on the UI thread.
            SuperSverker.hmi.tools.GuiBlocker.CloseBlocker();
            if (this.actionButton.InvokeRequired)
            {
                Invoke(bcc, new Object[] { confirmed });
            }
            else
            {
                // Nothing is done on refusal; on confirmation an Off action refreshes the table
                // and any other marks output generation as active.
                if (confirmed)
                {
                    if (currentState.ActiveAction is GuiStates.Action.SequenceOffAction)
                    {
                        fa.RefreshTable();
                    }
                    else
                    {
                        fa.OnOutputGenerationActive();
                    }
                }
            }
        }

        /// <summary>   Event handler. Called by AppSysMessageManager for misc messages (trip panel, system state change). </summary>
        ///
        /// <param name="message">  The message. </param>
        ///
        public override void GuiMessage(TripPanelUpdate message)
        {
            tripTimerPanel.UpdatePanel(message.EventArgs);
        }

        /// <summary>   Event handler. Called by AppSysMessageManager really. </summary>
        ///
        /// <param name="message">  The message. </param>
        ///
        public override void GuiMessage(GenerationEnd message)
        {
            // Worksheets are saved before the table properties are reset.
            SuperSverker.logic.MC.Session.SaveWSToRegistry(applicationName);

            fa.PropertyReset();
            // Puts the state back to its start action, sets the button to Off and unlocks the
            // screen for the next run.
            currentState.SetStartAction();
            actionButton.TestState = StartTestButtonState.Off;
            fa.RefreshTable();
            SetScreenEditable(true);
        }

        /// <summary>   Event handler. Called by AppSysMessageManager for system state change messages. </summary>
        ///
        /// <param name="message">  The message. </param>
        ///
        public override void GuiMessage(SystemStateChange message)
        {
            base.GuiMessage(message);
        }

        /// <summary>   Callback, called when the confirm user knob. </summary>
        ///
        /// <param name="value">    The value. </param>
        ///
        public void Callback_ConfirmUserKnob(object value)
        {
        }

        /// <summary>   Callback, called when the update dc button text. </summary>
        ///
        /// <param name="value">    The value. </param>
        /// <param name="state">    The state. </param>
        /// <param name="buttonText">   The button text. </param>
        ///
        public void Callback_UpdateDCButtonText(double value, string state, string buttonText)
        {
            // Off the UI thread the method runs itself again through Invoke with the same
            // arguments.
            if (button_dcout.InvokeRequired)
            {
                udc = new UpdateDCButtonCallback(Callback_UpdateDCButtonText);
                Invoke(udc, new object[] { value, state, buttonText });

            }
            else
            {
                // In MODE_OFF the button shows 0 whatever the value is.
                if (state.Equals(SuperSverker.hmi.HMISettings.MODE_OFF))
                {
                    button_dcout.Text = "0 " + buttonText;
                }
                else
                {
                    button_dcout.Text = value.ToString() + " " + buttonText;
                }
            }
        }

        /// <summary>   Callback, called when the application shutt down. </summary>
        public void Callback_ApplicationShuttDown()
        {
            // Only the first call saves the panel into the current slot; later calls only
            // unsubscribe.
            if (!applicationExtit)
            {
                applicationExtit = true;
                SuperSverker.logic.MachineState MS = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
                SetupState.FromPanel2State(ref MS);
                MS.UpdateLocal2Reg(DEVICE + "\\" + "Sequencer", current_state);
            }

            // A new delegate with the same target and method compares equal, so this removes the
            // subscription made in Initialize.
            SverkerDLL.BI_SETUP.PropertyChanged -= new EventHandler(BI_SETUP_PropertyChanged);
        }

        /// <summary>   Is any GUI popup active. </summary>
        ///
        /// <param name="active">   true to active. </param>
        ///
        /// <returns>   true if popup active, false if not. </returns>
        ///
        public bool PopupIsActive(bool active)
        {
            // The flag is recorded first; while the device is running, editability is left as it
            // is and false is returned.
            popup_active = active;
            if (IsDeviceInRunningState())
                return false;
            SetScreenEditable(!active);
            return true;
        }

        public void SaveBISettingCurrentState()
        {
            // Writes the panel, including its BI settings, into the current state's slot.
            SuperSverker.logic.MachineState MS = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
            SetupState.FromPanel2State(ref MS);
            MS.UpdateLocal2Reg(DEVICE + "\\" + "Sequencer", current_state);
        }

        public void UpdateBISettingsStates(string keyName)
        {
            // Reloads the panel from the registry for the current state before the session updates
            // its BI settings.
            SuperSverker.logic.MachineState MS = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
            MS.Reg2val(DEVICE + "\\" + "Sequencer", current_state);
            SetupState.FromState2Panel(ref MS);

            SuperSverker.logic.MC.Session.UpdateBISettingsStates(keyName);
        }

        /// <summary>   Application loaded. </summary>
        public void ApplicationLoaded()
        {
            // Before Initialize sets currentState, the session is told "PREFAULT".
            string state = (currentState != null) ? currentState.STATE : "PREFAULT";
            MessageToSessionAction(new Messages.ToSession.ApplicationLoaded(applicationName, state));
        }
    }
}
