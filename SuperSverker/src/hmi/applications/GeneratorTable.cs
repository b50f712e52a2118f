/*
 * Builds a WinForms panel with one row control per displayable current and voltage generator, plus
 * an optional residual-voltage row, and keeps those rows in step with the device database for each
 * worksheet. A user edit arrives either through a modal numeric keypad, whose value can fan out to
 * other rows, or through knob turns on "live" properties. Knob changes pass through a
 * mutex-guarded double buffer and a Windows CE event to a background thread, which writes them and
 * raises TableUpdateListener. Chain and parallel masters write through their whole group.
 * Frequency turns are throttled by static flags under m_lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

using System.Runtime.InteropServices;

using SverkerDLL;
using SverkerDLL.Database;

using SuperSverker.hmi.tools.Keypad;
using Enumerations = SuperSverker.hmi.tools.Keypad.Enumerations;
using static SuperSverker.logic.MC;
using SuperSverker.hmi.tools;
using SuperSverker.hmi.applications.GeneratorItems;

namespace SuperSverker.hmi.applications
{
    /// <summary>
    /// Owns the rows in generatorlist and sits between them, the database singleton and the owning
    /// menu view. The owner's running and armed-running queries decide whether a click opens the
    /// keypad, drives the knob, or is reverted.
    /// </summary>
    public class GeneratorTable : UserControl, IGeneratorTableView
    {
        /// <summary>
        /// Native Windows CE kernel calls that build the wake-up signal between the knob handlers
        /// and the background writer. Handles are carried as plain 32-bit values.
        /// </summary>
        [DllImport("coredll.dll")]
        private static extern UInt32 CreateEvent(UInt32 NULL, bool bManualReset,
                                                  bool InitialState, string Name);

        [DllImport("coredll.dll")]
        private static extern bool EventModify (UInt32 hEvent, int set_event);

        /// <summary>
        /// Used by the worker with an infinite timeout. A return of 0 means the event was
        /// signalled, and any other value ends the worker loop.
        /// </summary>
        [DllImport("coredll.dll")]
        private static extern UInt32 WaitForSingleObject (UInt32 hHandle, UInt32 dwMilliseconds);

        [DllImport("coredll.dll")]
        private static extern bool CloseHandle(UInt32 hObject);

        /// <summary>
        /// Handle of one auto-reset event that starts non-signalled and is shared by every
        /// instance. The first constructor creates it, and later tables reuse it.
        /// </summary>
        static uint h_event = 0;
        /// <summary>
        /// The single background writer for all instances. Constructing a table with worker set
        /// aborts and joins the previous thread, then starts one bound to the new instance.
        /// </summary>
        static Thread can_gen_update_worker = null;

        /// <summary>
        /// Set while a throttled frequency write is in flight. FrequencyUpdate sets it, and
        /// SyncPhase clears it 120 ms after the worker finishes. Both flags are static and are only
        /// touched under m_lock.
        /// </summary>
        static bool updatePending = false;
        /// <summary>
        /// Records that knob turns arrived while updatePending was set, so SyncPhase must send one
        /// more write that carries their combined effect.
        /// </summary>
        static bool delayedUpdate = false;
        /// <summary>
        /// Static lock shared by all instances; it protects updatePending and delayedUpdate across
        /// the UI, worker and delay threads.
        /// </summary>
        static Mutex m_lock = new Mutex();

        /// <summary>
        /// Largura em pixeis da moldura da tabela dos geradores da página de execução dos testes.
        /// </summary>
        public const int NOTIFICATION_PANEL_BORDER_SIZE = 3;
        /// <summary>
        /// Marker prefixed to units when TableSetDeltaUnity switches properties to rate-of-change
        /// entry. Its presence in a unit is also the test for that mode.
        /// </summary>
        private const String STR_DELTA_SYMBOL = "∆";
	    /// <summary>
	    /// Used to recognise angle units, whose delta range is made symmetric around zero.
	    /// </summary>
	    private const String STR_DEGREE_SYMBOL = "°";

        #region INITIALIZATION MEMBERS
        // GUI elements 
        private Panel view_panel;
        /// <summary>
        /// Outer panel, NOTIFICATION_PANEL_BORDER_SIZE pixels larger on every side than view_panel,
        /// so its back colour shows as a frame around the rows.
        /// </summary>
        private Panel notification_panel;
        private String applicationName;
        /// <summary>
        /// Keypad target property and its row. EventListener_GeneratorPropertySelected sets both
        /// before ShowNumericalKeypadView runs, and the keypad handlers read them.
        /// </summary>
        private BaseProperty propertyInFocus;
        private Generator generatorInFocus;

        /// <summary>
        /// Queried for running and armed-running state by the selection handlers, which change
        /// behaviour on each answer.
        /// </summary>
        public IMenuView owner; //application owner
        /// <summary>
        /// Holds the open keypad only while ShowNumericalKeypadView blocks in ShowDialog; it is
        /// null at all other times.
        /// </summary>
        private GenericToolsForm<KeypadUi> keypad;
        /// <summary>
        /// Set from DeviceDatabase.Instance in the constructor. Every read and write of worksheet
        /// data goes through it.
        /// </summary>
        private IDatabase dataBase; //reference to database singleton    
    
        /// <summary>
        /// Snapshot of the database's active generators taken at construction.
        /// SetGeneratorBackground consults it for VG4's IS_SUPPLY flag.
        /// </summary>
        public List<GeneratorBase> activeGenerators;
        /// <summary>
        /// Extra worksheet numbers into which writeToMultipleWs mirrors each write. Null, the
        /// default, limits writes to the current worksheet.
        /// </summary>
        private List<uint> liveCopyList = null;

        /// <summary>
        /// Current worksheet number. UpdateTableValues and updateGeneratorTable overwrite it, so
        /// loading another worksheet moves the whole table there.
        /// </summary>
        public uint worksheet;

        /// <summary>
        /// Index, 0 or 1, of the buffer in updates and devicesToUpdate that the next
        /// NotifyListenersForTableUpdate call fills. The worker flips it after claiming a buffer.
        /// </summary>
        private int use_buff;
        /// <summary>
        /// Index of the buffer filled most recently. The worker compares it with the last buffer it
        /// wrote, so a signal without new data is ignored.
        /// </summary>
        private int used_buff;

        /// <summary>
        /// Delegate used to marshal the delayed follow-up write back to the UI thread.
        /// </summary>
        private delegate void DelayedUpdater (object value);
        private delegate void UpdateFrequencyTable();
        /// <summary>
        /// Bound to UpdateFrequency in the constructor and invoked by the worker after each live
        /// write.
        /// </summary>
        private UpdateFrequencyTable frequencyUpdate;
        #endregion

        /// <summary>
        /// Construtor da tabela dos geradores da página de execução dos testes.
        /// </summary>
        /// <param name="owner">O objecto parent.</param>
        /// <param name="panelsize">O tamanho da tabela.</param>
        /// <param name="applicationName">O nome que identifica esta tabela dos geradores</param>
        public GeneratorTable(IMenuView owner, Size panelsize, String applicationName, uint worksheet)
            : this(owner, panelsize, applicationName, worksheet, false, true)
        {
        }

        /// <summary>
        /// Same as the four-argument form but lets the caller request the residual-voltage row; the
        /// background worker is still started.
        /// </summary>
        public GeneratorTable(IMenuView owner, Size panelsize, String applicationName, uint worksheet, bool Show3Uo)
            : this(owner, panelsize, applicationName, worksheet, Show3Uo, true)
        {
        }

        //to save the ui in idle state for the duration of the generator table in running state
        IntPtr old_knob_hwnd = IntPtr.Zero;

        //properties that are in live state
        public List<Generator> generatorlist = new List<Generator>(); //lista de geradores desta GeneratorTable
        private List<BaseProperty> livePropertyList = new List<BaseProperty>(); //lista de objectos que estão a fazer controlo da fonte neste momento (sempre no máximo dois)
        /// <summary>
        /// Snapshot of livePropertyList kept across measurement and armed phases.
        /// CopylivePropertyList refreshes it and RestorelivePropertyList puts it back. Several
        /// paths clear it once the device is idle or armed-running.
        /// </summary>
        private List<BaseProperty> livePropertyListCopy = new List<BaseProperty>();
        /// <summary>
        /// True until the first updateGeneratorTable pass, which is the only pass that pushes chain
        /// and parallel master values out to their groups.
        /// </summary>
        private bool downloadInitialValues = true;
        /// <summary>
        /// Guards use_buff, used_buff and both update buffers between the UI thread that fills them
        /// and the worker that drains them.
        /// </summary>
        private Mutex mutex = new Mutex();
        /// <summary>
        /// Two alternating maps from generator name to property strings, so one can be filled while
        /// the worker writes the other.
        /// </summary>
        private Dictionary<String, List<String>>[] updates = new Dictionary<string, List<string>>[] {
            new Dictionary<string,List<string>>(),
            new Dictionary<string, List<string>>() };
        /// <summary>
        /// Generator names of each buffer in first-seen order; the worker passes them to listeners
        /// as DeviceList.
        /// </summary>
        private List<String>[] devicesToUpdate = new List<String>[] {
            new List<string>(),
            new List<string>() };        

        /// <summary>
        /// Order matters. The panels must exist before rows are added. The row list must be
        /// complete before NotificationPanelBackColorConfiguration looks generators up by name.
        /// InitTableState runs last, so the stored mode and active flag win over anything set
        /// during construction.
        /// </summary>
        public GeneratorTable(IMenuView owner, Size panelsize, String applicationName, uint worksheet, 
            bool Show3Uo, bool worker)
        {
            this.applicationName = applicationName;
            this.worksheet = worksheet;

            // Kept as a field so the worker thread can call it after each live write.
            frequencyUpdate = new UpdateFrequencyTable(UpdateFrequency);

            // The native event is created once per process. Later instances find it non-zero and
            // keep using it.
            if (h_event == 0)
            {
                // Not manual-reset and not initially signalled, so each wait consumes exactly one
                // signal.
                h_event = CreateEvent(0, false, false, null);
            }

            if (worker)
            {
                // A previous worker may be blocked in WaitForSingleObject. It is aborted, the
                // event is signalled so the thread wakes, and it is joined before a new thread
                // replaces it.
                if (can_gen_update_worker != null)
                {
                    can_gen_update_worker.Abort();
                    EventModify(h_event, 3);
                    can_gen_update_worker.Join();
                }

                can_gen_update_worker = new Thread(new ThreadStart(CanGenUpdateWorkerThread));
                // Below-normal priority means the UI thread is scheduled ahead of the writer.
                can_gen_update_worker.Priority = ThreadPriority.BelowNormal;
                can_gen_update_worker.Start();
            }

            InitializePanel(panelsize);

            // The database must be set before the lookups below. activeGenerators is a one-time
            // snapshot that later changes in the database do not refresh.
            dataBase = DeviceDatabase.Instance;
            activeGenerators = dataBase.GetActiveGenerators();
            this.owner = owner;
            int currentTop = 0;

            GeneratorBase genBase;
            Generator generator;
            GeneratorBase generatorData;
            // Generates a list of views for each generator available on the unit 
            // Start with current generators
            if ((genBase = dataBase.GetGeneratorObject(SystemSettings.CG1_NAME)) != null)
            {
                // A row is built and wired for each generator the database returns. Only available
                // rows in NORMAL, CHAIN_MASTER or PARALLEL_MASTER mode enter generatorlist, so
                // slaves and disabled generators get no visible row.
                generator = new GeneratorCurrent(this, SystemSettings.CG1_NAME, SystemSettings.CG1_DISPLAY_NAME,
                    Size, applicationName, genBase);
                generator.PropertyInFocusEvent += new FocusChangeHandler(EventListener_GeneratorPropertySelected);
                // Current rows subscribe the CC-mode listener before the regular selection
                // listener, so in CC mode the exclusive selection runs first within one click.
                generator.GeneratorSelectedEvent += new FocusChangeHandler(EventListenerCCMODESelected);
                generator.GeneratorSelectedEvent += new FocusChangeHandler(EventListener_GeneratorSelected);
                generator.GeneratorUpdateEvent += new GeneratorUpdateEventHandler(EventListener_GeneratorUpdate);

                generatorData = genBase;
                if (generator.AVAILABLE)
                {
                    if (generatorData.MODE == GeneratorModeEnum.NORMAL || generatorData.MODE == GeneratorModeEnum.CHAIN_MASTER
                      || generatorData.MODE == GeneratorModeEnum.PARALLEL_MASTER)
                    {
                        generatorlist.Add(generator);
                    }
                }
            }
            if ((genBase = dataBase.GetGeneratorObject(SystemSettings.CG2_NAME)) != null)
            {
                generator = new GeneratorCurrent(this, SystemSettings.CG2_NAME, SystemSettings.CG2_DISPLAY_NAME,
                    Size, applicationName, genBase);
                generator.PropertyInFocusEvent += new FocusChangeHandler(EventListener_GeneratorPropertySelected);
                generator.GeneratorSelectedEvent += new FocusChangeHandler(EventListenerCCMODESelected);
                generator.GeneratorSelectedEvent += new FocusChangeHandler(EventListener_GeneratorSelected);
                generator.GeneratorUpdateEvent += new GeneratorUpdateEventHandler(EventListener_GeneratorUpdate);

                generatorData = genBase;
                if (generator.AVAILABLE)
                {
                    if (generatorData.MODE == GeneratorModeEnum.NORMAL || generatorData.MODE == GeneratorModeEnum.CHAIN_MASTER
                        || generatorData.MODE == GeneratorModeEnum.PARALLEL_MASTER)
                    {
                        generatorlist.Add(generator);
                    }
                }
            }
            if ((genBase = dataBase.GetGeneratorObject(SystemSettings.CG3_NAME)) != null)
            {
                generator = new GeneratorCurrent(this, SystemSettings.CG3_NAME, SystemSettings.CG3_DISPLAY_NAME,
                    Size, applicationName, genBase);
                generator.PropertyInFocusEvent += new FocusChangeHandler(EventListener_GeneratorPropertySelected);
                generator.GeneratorSelectedEvent += new FocusChangeHandler(EventListenerCCMODESelected);
                generator.GeneratorSelectedEvent += new FocusChangeHandler(EventListener_GeneratorSelected);
                generator.GeneratorUpdateEvent += new GeneratorUpdateEventHandler(EventListener_GeneratorUpdate);

                generatorData = genBase;
                if (generator.AVAILABLE)
                {
                    if (generatorData.MODE == GeneratorModeEnum.NORMAL || generatorData.MODE == GeneratorModeEnum.CHAIN_MASTER
                        || generatorData.MODE == GeneratorModeEnum.PARALLEL_MASTER)
                    {
                        generatorlist.Add(generator);
                    }
                }
            }

            // Then voltage generators
            if ((genBase = dataBase.GetGeneratorObject(SystemSettings.VG1_NAME)) != null)
            {
                // Voltage rows are wired like current rows but without the CC-mode listener.
                generator = new GeneratorVoltage(this, SystemSettings.VG1_NAME, SystemSettings.VG1_DISPLAY_NAME, Size, applicationName, genBase);
                generator.PropertyInFocusEvent += new FocusChangeHandler(EventListener_GeneratorPropertySelected);
                generator.GeneratorSelectedEvent += new FocusChangeHandler(EventListener_GeneratorSelected);
                generator.GeneratorUpdateEvent += new GeneratorUpdateEventHandler(EventListener_GeneratorUpdate);

                generatorData = genBase;
                if (generator.AVAILABLE)
                {
                    if (generatorData.MODE == GeneratorModeEnum.NORMAL || generatorData.MODE == GeneratorModeEnum.CHAIN_MASTER
                        || generatorData.MODE == GeneratorModeEnum.PARALLEL_MASTER)
                    {
                        generatorlist.Add(generator);
                    }
                }
            }
            if ((genBase = dataBase.GetGeneratorObject(SystemSettings.VG2_NAME)) != null)
            {
                generator = new GeneratorVoltage(this, SystemSettings.VG2_NAME, SystemSettings.VG2_DISPLAY_NAME, Size, applicationName, genBase);
                generator.PropertyInFocusEvent += new FocusChangeHandler(EventListener_GeneratorPropertySelected);
                generator.GeneratorSelectedEvent += new FocusChangeHandler(EventListener_GeneratorSelected);
                generator.GeneratorUpdateEvent += new GeneratorUpdateEventHandler(EventListener_GeneratorUpdate);

                generatorData = genBase;
                if (generator.AVAILABLE)
                {
                    if (generatorData.MODE == GeneratorModeEnum.NORMAL || generatorData.MODE == GeneratorModeEnum.CHAIN_MASTER
                        || generatorData.MODE == GeneratorModeEnum.PARALLEL_MASTER)
                    {
                        generatorlist.Add(generator);
                    }
                }
            }
            if ((genBase = dataBase.GetGeneratorObject(SystemSettings.VG3_NAME)) != null)
            {
                generator = new GeneratorVoltage(this, SystemSettings.VG3_NAME, SystemSettings.VG3_DISPLAY_NAME, Size, applicationName, genBase);
                generator.PropertyInFocusEvent += new FocusChangeHandler(EventListener_GeneratorPropertySelected);
                generator.GeneratorSelectedEvent += new FocusChangeHandler(EventListener_GeneratorSelected);
                generator.GeneratorUpdateEvent += new GeneratorUpdateEventHandler(EventListener_GeneratorUpdate);

                generatorData = genBase;
                if (generator.AVAILABLE)
                {
                    if (generatorData.MODE == GeneratorModeEnum.NORMAL || generatorData.MODE == GeneratorModeEnum.CHAIN_MASTER
                        || generatorData.MODE == GeneratorModeEnum.PARALLEL_MASTER)
                    {
                        generatorlist.Add(generator);
                    }
                }
            }
            if ((genBase = dataBase.GetGeneratorObject(SystemSettings.VG4_NAME)) != null)
            {
                generatorData = genBase;
                // VG4 gets a row only when its IS_SUPPLY flag is false.
                if (!generatorData.IS_SUPPLY)
                {
                    generator = new GeneratorVoltage(this, SystemSettings.VG4_NAME, SystemSettings.VG4_DISPLAY_NAME, Size, applicationName, genBase);
                    generator.PropertyInFocusEvent += new FocusChangeHandler(EventListener_GeneratorPropertySelected);
                    generator.GeneratorSelectedEvent += new FocusChangeHandler(EventListener_GeneratorSelected); 
                    generator.GeneratorUpdateEvent += new GeneratorUpdateEventHandler(EventListener_GeneratorUpdate);

                    if (generator.AVAILABLE)
                    {
                        if (generatorData.MODE == GeneratorModeEnum.NORMAL || generatorData.MODE == GeneratorModeEnum.CHAIN_MASTER
                            || generatorData.MODE == GeneratorModeEnum.PARALLEL_MASTER)
                        {
                            generatorlist.Add(generator);
                        }
                    }
                }
            }

            // And finaly, virtual events need to be added
            if (Show3Uo)
            {
                // Reads residual-voltage state for this worksheet. The virtual row is added only
                // in normal mode, and starts active only when AllActive is set.
                ResidualVoltage resVolt = new ResidualVoltage(worksheet, dataBase, applicationName);
                if (resVolt.InNormalMode)
                {
                    generator = new GeneratorVirtual(this, SystemSettings.RESIDUALVOLTAGE_ID,
                       SystemSettings.RESIDUALVOLTAGE_DISPLAY_NAME, Size, applicationName, genBase);
                    if (resVolt.AllActive)
                    {
                        generator.ACTIVE = true;
                    }
                    else
                    {
                        generator.ACTIVE = false;
                    }

                    generatorlist.Add(generator);
                }
            }

            // Rows are stacked in list order. For example, three rows of height 40 end with
            // currentTop at 120.
            foreach (Generator _generator in generatorlist)
            {
                _generator.Location = new Point(0, currentTop);
                view_panel.Controls.Add(_generator);
                currentTop += _generator.Height;
            }

            // Continuing that example with a width of 400: view_panel becomes 394 by 120 at (3,3),
            // and notification_panel becomes 400 by 126, leaving a 3-pixel coloured frame.
            view_panel.Size = new Size((panelsize.Width - 2 * NOTIFICATION_PANEL_BORDER_SIZE), currentTop);
            notification_panel.Size = new Size(panelsize.Width, currentTop + 2 * NOTIFICATION_PANEL_BORDER_SIZE);
            view_panel.Location = new Point(NOTIFICATION_PANEL_BORDER_SIZE, NOTIFICATION_PANEL_BORDER_SIZE);
            // Needs the complete row list, because the CC-mode path looks up current generators by
            // name.
            NotificationPanelBackColorConfiguration(applicationName);

            Dock = DockStyle.Fill;
            // Applies the stored mode and active flag to every non-other row after all
            // construction-time changes.
            InitTableState();
        }

        /// <summary>
        /// Settings are re-read from the registry on every call. Expert mode colours the frame
        /// yellow. CC mode in the main application sets current limits and hands an exclusive
        /// selection to CCMODESelectedEventHandler, which sets the colour. Every other case gives
        /// light blue.
        /// </summary>
        private void NotificationPanelBackColorConfiguration(String applicationName)
        {
            SYSTEM_SETTINGS sysSettings = new SYSTEM_SETTINGS();
            sysSettings.Reg2val("SOFTWARE\\Sverker900");

            if (sysSettings.EXPERT_MODE_ON_OFF == 1)
            {
                notification_panel.BackColor = HMISettings.TRAFFIC_YELLOW;
            }
            else
            {
                if (sysSettings.CCModeOnOff == 1)
                {
                    if (applicationName.Equals(SystemSettings.ID_MAIN))
                    {
                        string intensiveGen = null;

                        // Reloads worksheet 1 and stores limit 15 and value "1.00" on every
                        // current row before a generator is chosen.
                        SetCGLimits(15.0, "1.00");
                        // An index of 0 is treated as first use. It is set to 1 and saved, and the
                        // first existing current row (CG1, then CG2, then CG3) is chosen whether
                        // active or not. Later calls pick the first row that is already active.
                        if (sysSettings.CCModeIndex == (uint)0)
                        {
                            sysSettings.CCModeIndex = (uint)1;
                            sysSettings.Save2Reg("SOFTWARE\\Sverker900");

                            if (GetGenerator(SystemSettings.CG1_NAME) != null)
                            {
                                intensiveGen = SystemSettings.CG1_NAME;
                            }
                            else if (GetGenerator(SystemSettings.CG2_NAME) != null)
                            {
                                intensiveGen = SystemSettings.CG2_NAME;
                            }
                            else if (GetGenerator(SystemSettings.CG3_NAME) != null)
                            {
                                intensiveGen = SystemSettings.CG3_NAME;
                            }
                        }
                        else
                        {
                            if (GetGeneratorActiveState(SystemSettings.CG1_NAME))
                            {
                                intensiveGen = SystemSettings.CG1_NAME;
                            }
                            else if (GetGeneratorActiveState(SystemSettings.CG2_NAME))
                            {
                                intensiveGen = SystemSettings.CG2_NAME;
                            }
                            else if (GetGeneratorActiveState(SystemSettings.CG3_NAME))
                            {
                                intensiveGen = SystemSettings.CG3_NAME;
                            }
                        }
                        // When no current row qualifies, no selection is raised and the frame
                        // colour stays as it was.
                        if (intensiveGen != null)
                        {
                            GeneratorSelectedEventArgs selectedEventArgs =
                                new GeneratorSelectedEventArgs(true, intensiveGen);
                            OnCCMODESelected(selectedEventArgs);
                        }
                    }
                    else
                    {
                        notification_panel.BackColor = HMISettings.LIGHT_BLUE;
                    }
                }
                else
                {
                    notification_panel.BackColor = HMISettings.LIGHT_BLUE;
                }
            }      
        }

        /// <summary>
        /// For each current row, sets the AC or DC value field matching m_isAC to propertyValue
        /// when it is not null. Both the RMS and the DC maxima are raised to maxValueLimit. The row
        /// is then written with its active flag forced on and afterwards restored.
        /// </summary>
        private void SetCGLimits(double maxValueLimit, string propertyValue)
        {
            bool genStatus;
                 
            // Reloads worksheet 1, including stored setup, so the edits below start from that
            // worksheet's values.
            UpdateGeneratorTable(1);

            foreach (Generator generator in generatorlist)
            {
                if (generator.GEN_NAME_ID.Equals(SystemSettings.CG1_NAME) ||
                    generator.GEN_NAME_ID.Equals(SystemSettings.CG2_NAME) ||
                    generator.GEN_NAME_ID.Equals(SystemSettings.CG3_NAME))
                {
                    foreach (BaseProperty property in generator.PropertyList)
                    {
                        if ((property is PropertyCurrentRms && generator.m_isAC)
                                || (property is PropertyCurrentDC && !generator.m_isAC))
                        {
                            if (propertyValue != null)
                            {
                                property.PropertyValue = propertyValue;
                            }
                        }
                        if ((property is PropertyCurrentRms) ||
                                (property is PropertyCurrentDC))
                        {
                            property.MAX_VALUE_LIMIT = maxValueLimit;
                            property.MAX_VALUE_HIGH = maxValueLimit;
                        }

                        // This save, force, write and restore runs once per property, not once per
                        // row. A row with four properties is therefore written four times.
                        genStatus = generator.ACTIVE;
                        if (generator.ACTIVE == false)
                        {
                            generator.ACTIVE = true;
                        }
                        // Writes every active displayable row and reloads the current worksheet,
                        // so the new limits reach the database.
                        GeneratorTableDevicesToUpdate();
                        generator.ACTIVE = genStatus;
                    }
                }
            }
        }

        #region CC MODE
        // Event Listener for generator selected event
        private void EventListenerCCMODESelected(object sender, FocusEventArgs e)
        {
            // Only the main application in CC mode reacts. The clicked current row takes the
            // selection state from the event and is then made the exclusive CC selection.
            SYSTEM_SETTINGS sysSettings = new SYSTEM_SETTINGS();

            sysSettings.Reg2val("SOFTWARE\\Sverker900");
            if (sysSettings.CCModeOnOff == 1 && applicationName.Equals(SystemSettings.ID_MAIN))
            {
                Generator gen = (Generator)sender;
                gen.ACTIVE = e.Selected;

                GeneratorSelectedEventArgs selectedEventArgs =
                    new GeneratorSelectedEventArgs(gen.ACTIVE, gen.GEN_NAME_ID);
                // The row's name decides which current generator ends up selected; its ACTIVE flag
                // set above is overwritten there anyway.
                OnCCMODESelected(selectedEventArgs);
            }
        }

        /// <summary>
        /// GeneratorSelectedEventListener: Listen for Generator selected changes
        /// </summary>
        public event EventHandler<GeneratorSelectedEventArgs> CCMODESelected;
        /// <summary>
        /// Routes straight to CCMODESelectedEventHandler; subscribers of CCMODESelected are not
        /// invoked from here.
        /// </summary>
        private void OnCCMODESelected(GeneratorSelectedEventArgs e)
        {
            CCMODESelectedEventHandler(e);
        }

        /// <summary>
        /// Makes the named row the only active one among CG1 to CG3. Every other active current row
        /// is deselected and stops flashing, and the named row is selected and flashes. The frame
        /// then turns light blue. A name outside CG1 to CG3 only changes the colour.
        /// </summary>
        private void CCMODESelectedEventHandler(GeneratorSelectedEventArgs e)
        {
            if (e.NAME.Equals(SystemSettings.CG1_NAME))
            {
                foreach (Generator generator in generatorlist)
                {
                    if (generator.GEN_NAME_ID.Equals(SystemSettings.CG2_NAME) ||
                        generator.GEN_NAME_ID.Equals(SystemSettings.CG3_NAME))
                    {
                        if (generator.ACTIVE == true)
                        {
                            SetGeneratorSelected(generator, false);
                            generator.FlashEnable(false);
                        }
                    }
                }

                Generator gen1 = GetGenerator(SystemSettings.CG1_NAME);
                // The row is looked up twice; both lookups return the same object from
                // generatorlist.
                SetGeneratorSelected(GetGenerator(SystemSettings.CG1_NAME), true); 
                gen1.FlashEnable(true);
            }
            else if (e.NAME.Equals(SystemSettings.CG2_NAME))
            {
                foreach (Generator generator in generatorlist)
                {
                    if (generator.GEN_NAME_ID.Equals(SystemSettings.CG1_NAME) ||
                        generator.GEN_NAME_ID.Equals(SystemSettings.CG3_NAME))
                    {
                        if (generator.ACTIVE == true)
                        {
                            SetGeneratorSelected(generator, false);
                            generator.FlashEnable(false);
                        }
                    }
                }

                Generator gen2 = GetGenerator(SystemSettings.CG2_NAME);
                SetGeneratorSelected(GetGenerator(SystemSettings.CG2_NAME), true);
                gen2.FlashEnable(true);
            }
            else if (e.NAME.Equals(SystemSettings.CG3_NAME))
            {
                foreach (Generator generator in generatorlist)
                {
                    if (generator.GEN_NAME_ID.Equals(SystemSettings.CG1_NAME) ||
                        generator.GEN_NAME_ID.Equals(SystemSettings.CG2_NAME))
                    {
                        if (generator.ACTIVE == true)
                        {
                            SetGeneratorSelected(generator, false);
                            generator.FlashEnable(false);
                        }
                    }
                }

                Generator gen3 = GetGenerator(SystemSettings.CG3_NAME);
                SetGeneratorSelected(GetGenerator(SystemSettings.CG3_NAME), true); 
                gen3.FlashEnable(true);
            }

            notification_panel.BackColor = HMISettings.LIGHT_BLUE;
        }

        /// <summary>
        /// Get the active state of the generator given as a parameter
        /// </summary>
        /// <param name="deviceName">The name of the generator that it waiths its active state</param>
        /// <returns>Returns the state of the generator: true if it is active, false if not </returns>
        private bool GetGeneratorActiveState(string deviceName)
        {
            // True only when a row with this name exists and is active. An absent generator counts
            // as inactive.
            bool activeState = false;
            foreach (Generator generator in generatorlist)
            {
                if (deviceName.Equals(generator.GEN_NAME_ID) && generator.ACTIVE)
                {
                    activeState = true;
                    break;
                }
            }
            return activeState;
        }

        /// <summary>
        /// Get Generator object given by parameter
        /// </summary>
        /// <param name="genNameID">The name of the generator that it waits its object</param>
        /// <returns>Returns the generator object if exist or null in other case </returns>
        private Generator GetGenerator(string genNameID)
        {
            // Linear search by GEN_NAME_ID that returns the first match, or null when no
            // displayable row has that name.
            Generator generator = null;
            foreach (Generator genType in generatorlist)
            {
                if (genNameID.Equals(genType.GEN_NAME_ID))
                {
                    generator = genType;
                    break;
                }
            }
            return generator;
        }

        /// <summary>
        /// Set the generator given as a parameter as selected or not, depending on the
        /// boolean parameter
        /// </summary>
        /// <param name="generator">The generator that must be selected or unselected</param>
        /// <param name="selected">True if to select or false if to unselect</param>
        private void SetGeneratorSelected(Generator generator, bool selected)
        {
            // While the device is idle, the new state is stored in the database and the table
            // refreshed. While it is running, the flag is inverted back, so a running output keeps
            // its selection.
            generator.ACTIVE = selected;

            if (owner.IsDeviceInRunningState() == false)
            {
                // Persists the choice so later reloads with stored setup keep it.
                dataBase.SetActiveGenerators(generator.ACTIVE, generator.GEN_NAME_ID);
                if (generator.ACTIVE && applicationName.Equals(SystemSettings.ID_SEQUENCER))
                {
                    // In the sequencer, an activated row's AC/DC consistency result is passed to
                    // UpdateGeneratorTable as the worksheet to reload.
                    uint morphState = generator.generator.Check_AC_DC_Consistancy();
                    UpdateGeneratorTable(morphState);
                }
                RefreshTable();
            }
            else
            {
                // Inverting restores the value held before the assignment at the top of the
                // method.
                generator.ACTIVE = !generator.ACTIVE;
                RefreshTable();
            }
        }
        #endregion

        /// <summary>
        /// Sets the backround color for the generator-type whitch parameter deviceName indicates.
        /// </summary>
        public void SetGeneratorBackground(String deviceName, Color color)
        {
            // NORMAL rows match by name, and only the first match is coloured. Other non-disabled
            // rows match by device type: a VG1 to VG3 name colours the first VG-type row, and a
            // CG1 to CG3 name the first CG-type row, because && binds tighter than || in the
            // condition.
            foreach (Generator generator in generatorlist)
            {
                if (generator.MODE == GeneratorModeEnum.NORMAL)
                {
                    if (generator.GEN_NAME_ID.Equals(deviceName))
                    {
                        generator.BACKGROUND_COLOR = color;
                        break;
                    }
                }
                else if (generator.MODE != GeneratorModeEnum.DISABLED)
                {
                    if ((deviceName.Equals(SystemSettings.VG1_NAME) ||
                        deviceName.Equals(SystemSettings.VG2_NAME) ||
                        deviceName.Equals(SystemSettings.VG3_NAME)) &&
                        generator.generatorSetup.deviceType == (long)DeviceTypeEnum.VG ||

                        (deviceName.Equals(SystemSettings.CG1_NAME) ||
                        deviceName.Equals(SystemSettings.CG2_NAME) ||
                        deviceName.Equals(SystemSettings.CG3_NAME)) &&
                        generator.generatorSetup.deviceType == (long)DeviceTypeEnum.CG)
                    {
                        generator.BACKGROUND_COLOR = color;
                        break;
                    }
                    else if (deviceName.Equals(SystemSettings.VG4_NAME) &&
                        generator.generatorSetup.deviceType == (long)DeviceTypeEnum.VG)
                    {
                        bool SettingIsSupply = false;
                        foreach (GeneratorBase generatorBase in activeGenerators)
                        {
                            if (generatorBase.NAME.Equals(deviceName))
                            {
                                if (generatorBase.IS_SUPPLY)
                                {
                                    break;
                                }
                                else
                                {
                                    SettingIsSupply = true;
                                    break;
                                }
                            }
                        }
                        if (SettingIsSupply)
                        {
                            generator.BACKGROUND_COLOR = color;
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Reloads the list of generators.
        /// </summary>
        public void ReloadGenerators()
        {
        }

        public IDatabase GetDatabase()
        {
            return dataBase;
        }

        public void SetLiveMultiCopyList(List<uint> liveCopyList)
        {
            this.liveCopyList = liveCopyList;
        }


        /// <summary>
        /// Determines if the selector button should be enabled on the current worksheet.
        /// </summary>
        /// <returns></returns>
        public bool SelectorButtonEnabled() 
        {         
            // True everywhere except in ramping, where only worksheet 1 enables the button. For
            // example, ramping on worksheet 2 returns false.
            if (applicationName != SystemSettings.ID_RAMPING)
            {
                return true;
            }
            else
            {
                if (worksheet == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reset the properties of the values
        /// </summary>
        public void PropertyReset()
        {
            // Resets every property's display state and empties the live list. The knob is then
            // handed back using the handle saved at its first capture.
            foreach (Generator generator in generatorlist)
            {
                foreach (BaseProperty property in generator.PropertyList)
                {
                    property.PropertyReset();
                }
            }
            livePropertyList.Clear();

            Halloween.SShw.CaptureKnob(old_knob_hwnd);
        }

        public void PropertyReselect()
        {
            // Live properties are redrawn as selected with their active colour; every other
            // property is reset, so only the live set stays highlighted.
            foreach (Generator generator in generatorlist)
            {
                foreach (BaseProperty property in generator.PropertyList)
                {
                    if (livePropertyList.Contains(property))
                    {
                        property.BackColor = property.SelectedColor;
                        property.CurrentActiveColor = property.ActiveColor;
                        property.Selected = true;
                    }
                    else
                    {
                        property.PropertyReset();
                    }
                }
            }
        }

        public void PropertyReselectInRunningState()
        {
            // Unlike PropertyReselect, properties outside the copy are left untouched.
            foreach (Generator generator in generatorlist)
            {
                foreach (BaseProperty property in generator.PropertyList)
                {
                    if (livePropertyListCopy.Contains(property))
                    {
                        property.BackColor = property.SelectedColor;
                        property.Selected = true;
                    }
                }
            }
        }

        private void UpdateLivePropertyListCopy()
        {
            // The copy is dropped when the device is armed-running or the table is disabled, so
            // OnOutputGenerationActive then has nothing to restore.
            if (owner.IsDeviceInArmedRunningState() || !Enabled)
            {
                if (livePropertyListCopy.Count > 0)
                {
                    livePropertyListCopy.Clear();
                }
            }
        }

        /// <summary>
        /// Both lists hold the same property objects, so only membership is saved, not property
        /// state.
        /// </summary>
        private void CopylivePropertyList()
        {
            livePropertyListCopy.Clear();
            if (livePropertyList.Count > 0)
            {
                foreach (BaseProperty basePropertySrc in livePropertyList)
                {
                    livePropertyListCopy.Add(basePropertySrc);
                }
            }
        }

        /// <summary>
        /// Inverse of CopylivePropertyList. An empty copy leaves livePropertyList empty.
        /// </summary>
        private void RestorelivePropertyList()
        {
            livePropertyList.Clear();
            if (livePropertyListCopy.Count > 0)
            {
                foreach (BaseProperty basePropertySrc in livePropertyListCopy)
                {
                    livePropertyList.Add(basePropertySrc);
                }
            }
        }

        #region GUI HANDLING: INVALIDATE OVERRIDES, DISPOSE, PAINT EVENTS
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        
        //apply distributed docking on resize
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Each row recomputes its layout from the table width; controls that are not Generator
            // rows are skipped.
            foreach (Control ctrl in view_panel.Controls)
            {
                if (ctrl is Generator)
                {
                    Generator generator = (Generator)ctrl;
                    generator.OnParentResize(Size.Width);
                }
            }
        }

        // Sets up the notification panel. adds the view panel
        private void InitializePanel(Size size)
        {
            // The view panel sits inside the notification panel. The constructor sets both sizes
            // and the final view location once the rows are known.
            view_panel = new Panel();
            notification_panel = new Panel();
            // Layout is suspended while the controls are configured and resumed without forcing an
            // immediate layout pass.
            SuspendLayout();

            // 
            // view panel 
            // 
            view_panel.Location = new Point(1, 1);    //move the table a bit
            view_panel.BackColor = HMISettings.LIGHT_BLUE;
            view_panel.Name = "view_panel";
            // 
            // notification_panel 
            // 
            notification_panel.Controls.Add(view_panel);
            notification_panel.Location = new Point(0, 0);
            notification_panel.Name = "notification_panel";
            // 
            // GeneratorTable 
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(notification_panel);
            BackColor = HMISettings.LIGHT_BLUE;
            Name = "GeneratorTable";
            Size = size;
            ResumeLayout(false);
        }
        #endregion



        #region EVENT LISTENERS
        /// <summary>
        /// Writes a row's update as harmonics data, then reloads the table: values only while
        /// running, full setup otherwise. A new event with the same data, the worksheet and the
        /// write result goes to TableUpdateListener. Other fields of the incoming args are not
        /// carried over.
        /// </summary>
        private void EventListener_GeneratorUpdate(object sender, GeneratorUpdateEventArgs args)
        {
            Dictionary<String, List<String>> generatorData = args.GeneratorData;
            // Ramping worksheet 2 loads ramp properties instead of plain values.
            bool isRampAndWS4 = (applicationName == SystemSettings.ID_RAMPING && worksheet == 2);

            GeneratorUpdateEventArgs _args = new GeneratorUpdateEventArgs(generatorData);
            bool result;

            // True when at least one generator write reported a change.
            result = WriteGeneratorTableHarmonics(generatorData);

            if (owner.IsDeviceInRunningState())
            {
                UpdateTableValues(worksheet, isRampAndWS4);
            }
            else
            {
                UpdateGeneratorTable(worksheet);
            }

            _args.Worksheet = worksheet;
            _args.IsUpdated = result;
            TableUpdateListener(this, _args);
        }
        
        // Event Listener for generator selected event
        private void EventListener_GeneratorSelected(object sender, FocusEventArgs evt)
        {
            // The clicked row's name and new state go to GeneratorSelectedListener. Afterwards,
            // worksheets whose stored amplitude exceeds a ceiling for this row are clamped and
            // announced.
            Generator gen = (Generator)sender;
            GeneratorSelectedEventArgs args = new GeneratorSelectedEventArgs(evt.Selected, gen.GEN_NAME_ID);

            // A saved live copy has no use once the device is idle, so it is dropped before the
            // click is handled.
            if ((livePropertyListCopy.Count > 0) && (!owner.IsDeviceInRunningState()) && (!owner.IsDeviceInArmedRunningState()))
            {
                livePropertyListCopy.Clear();
            }

            // The selection is applied only when GeneratorSelectedListener has subscribers.
            // Without them the click changes no state, but the clamping below still runs.
            if (GeneratorSelectedListener != null)
            {
                gen.ACTIVE = evt.Selected;
                if (owner.IsDeviceInRunningState() == false)
                {

                    dataBase.SetActiveGenerators(gen.ACTIVE, gen.GEN_NAME_ID);
                    if (gen.ACTIVE && applicationName.Equals(SystemSettings.ID_SEQUENCER))
                    {
                        uint morphState = gen.generator.Check_AC_DC_Consistancy();
                        UpdateGeneratorTable(morphState);
                    }
                    GeneratorSelectedListener(this, args);
                    RefreshTable();
                }
                else
                {
                    gen.ACTIVE = !gen.ACTIVE;
                    RefreshTable();
                }
            }

            // Ceilings indexed by the integer value of the row's MODE and compared with stored
            // values after multiplying by 1000. For example, a current row whose MODE casts to 3
            // is clamped when a stored value exceeds 105000.
            uint[] maxAmpCurrentArray = { 35, 35, 18, 105, 18, 105 };            
            uint[] maxAmpVoltageArray = { 300, 300, 900, 300, 900, 300 };
            int type = (int)gen.generator.MODE ;            
            string acDCSelector = gen.m_isAC ? "RMS" : "DC";

            // Worksheets 3, 2 and 4 are checked, then the current worksheet, which may repeat one
            // of them.
            uint[] worksheets = new uint[] { 3, 2, 4, worksheet };
            List<String> result = new List<String>();
            result.Add(gen.GEN_NAME_ID);
            uint originalWs = worksheet;

            foreach(uint ws in worksheets)
            {
                // When the stored AC amplitude or DC value exceeds the ceiling, that worksheet is
                // loaded and frequency is reset to its last value. The voltage field for the
                // current AC/DC choice is set to the ceiling, and the row is written and announced
                // as a non-live update.
                if ((gen.generator.NAME.StartsWith(SystemSettings.VG_ID)
                    && gen.generator.wsList[ws].WsValues.amp1.value > maxAmpVoltageArray[type] * 1000) ||
                    (gen.generator.NAME.StartsWith(SystemSettings.VG_ID)
                    && gen.generator.wsList[ws].WsValues.dc.value > maxAmpVoltageArray[type] * 1000 ))
                {
                    Dictionary<String, List<String>> arguments = new Dictionary<String, List<String>>();
                    // Loading moves this.worksheet to ws, so the write below lands on that
                    // worksheet.
                    UpdateTableValues(ws, false);

                    // Requires a FREQUENCY property and a voltage property of the matching AC/DC
                    // type; First throws if either is absent.
                    gen.PropertyList.Where(p => p.PropertyType == "FREQUENCY").First().PropertyValue = gen.PropertyList.Where(p => p.PropertyType == "FREQUENCY").First().LastValue;
                    gen.PropertyList.Where(p => p.PropertyUnit == "V" && p.PropertyType == acDCSelector).First().PropertyValue = maxAmpVoltageArray[type].ToString();
                    arguments.Add(gen.GEN_NAME_ID, gen.PropertyStringList);
                    bool isUpdated = WriteGeneratorTable(arguments);
                    GeneratorUpdateEventArgs args2 = new GeneratorUpdateEventArgs(arguments);
                    args2.DeviceList = result;
                    args2.Worksheet = ws;
                    args2.IsUpdated = isUpdated;
                    args2.IsLiveUpdate = false;
                    TableUpdateListener(this, args2);
                }

                // The same clamp for current rows, using the current ceilings and the ampere
                // field.
                if ((gen.generator.NAME.StartsWith(SystemSettings.CG_ID)
                    && gen.generator.wsList[ws].WsValues.amp1.value > maxAmpCurrentArray[type] * 1000) ||
                    (gen.generator.NAME.StartsWith(SystemSettings.CG_ID)
                    && gen.generator.wsList[ws].WsValues.dc.value > maxAmpCurrentArray[type] * 1000))
                {
                    Dictionary<String, List<String>> arguments = new Dictionary<String, List<String>>();
                    UpdateTableValues(ws, false);

                    gen.PropertyList.Where(p => p.PropertyType == "FREQUENCY").First().PropertyValue = gen.PropertyList.Where(p => p.PropertyType == "FREQUENCY").First().LastValue;
                    gen.PropertyList.Where(p => p.PropertyUnit == "A" && p.PropertyType == acDCSelector).First().PropertyValue = maxAmpCurrentArray[type].ToString();
                    arguments.Add(gen.GEN_NAME_ID, gen.PropertyStringList);
                    bool isUpdated = WriteGeneratorTable(arguments);
                    GeneratorUpdateEventArgs args2 = new GeneratorUpdateEventArgs(arguments);
                    args2.DeviceList = result;
                    args2.Worksheet = ws;
                    args2.IsUpdated = isUpdated;
                    args2.IsLiveUpdate = false;
                    TableUpdateListener(this, args2);
                }
            }
            // If a clamp moved the table and the last loop pass did not move it back, the original
            // worksheet is reloaded, with ramp properties for ramping worksheet 2.
            if (worksheet != originalWs)
            {
                UpdateTableValues(originalWs, applicationName == SystemSettings.ID_RAMPING && originalWs == 2);
            }
        }


        // Event Listener for Generator Property Selected. 
        private void EventListener_GeneratorPropertySelected(object sender, FocusEventArgs args)
        {
            // A null sender ends handling at once. Events without an owner only remove a
            // deselected property from the live list, handing the knob back when the list empties.
            BaseProperty propInFocus = (BaseProperty)sender;
            if (propInFocus == null)
            {
                return;
            }

            if (args.Owner == null)
            {
                if (!args.Selected)
                {
                    if (livePropertyList.Contains(propInFocus))
                    {
                        livePropertyList.Remove(propInFocus);
                        CopylivePropertyList();
                    }
                    if (livePropertyList.Count == 0)
                    {
                        Halloween.SShw.CaptureKnob(old_knob_hwnd);
                    }
                }
                return;
            }

            // From here the owning row is the keypad target, even when the knob path below is
            // taken.
            this.propertyInFocus = propInFocus;
            this.generatorInFocus = (Generator)propInFocus.Owner;
            // While running, selecting adds to the live list and deselecting removes from it. The
            // first addition captures the knob for the parent window and saves the previous
            // handle; the removal that empties the list restores it. The copy follows every
            // change.
            if (owner.IsDeviceInRunningState())
            {
                if (!args.Selected)
                {
                    if (livePropertyList.Contains(propInFocus))
                    {
                        livePropertyList.Remove(propInFocus);
                        CopylivePropertyList();
                    }
                    if (livePropertyList.Count == 0)
                    {
                        Halloween.SShw.CaptureKnob(old_knob_hwnd);
                        return;
                    }
                }
                else
                {
                    if (livePropertyList.Count == 0)
                    {
                        // Only the first live property captures; later additions keep the handle
                        // saved then.
                        old_knob_hwnd = Halloween.SShw.CaptureKnob(Parent.Handle);
                    }
                    livePropertyList.Add(propInFocus);
                    CopylivePropertyList();
                    return;
                }
            }
            else if (owner.IsDeviceInArmedRunningState() && applicationName.Equals(SystemSettings.ID_PASS_FAIL))
            {
                // In the pass/fail application while armed-running, the same live-list rules apply
                // but the copy is not updated.
                if (!args.Selected)
                {
                    if (livePropertyList.Contains(propInFocus))
                    {
                        livePropertyList.Remove(propInFocus);
                    }
                    if (livePropertyList.Count == 0)
                    {
                        Halloween.SShw.CaptureKnob(old_knob_hwnd);
                        return;
                    }
                }
                else
                {
                    if (livePropertyList.Count == 0)
                    {
                        old_knob_hwnd = Halloween.SShw.CaptureKnob(Parent.Handle);
                    }
                    livePropertyList.Add(propInFocus);
                    return;
                }
            }
            else
            {
                // When idle, a click opens the keypad with the current value and drops any saved
                // live copy.
                ShowNumericalKeypadView(sender, propInFocus.PropertyValue);
                if (livePropertyListCopy.Count > 0)
                {
                    livePropertyListCopy.Clear();
                }    
            }
        }

        // Notifies listeners that the Generator who invokes this method. 
        private void NotifyListenersForTableUpdate()
        {
            // Used after a keypad confirmation: writes every active displayable row, then raises
            // the combined result.
            GeneratorUpdateEventArgs args = GeneratorTableDevicesToUpdate();
            TableUpdateListener(this, args);

        }

        private GeneratorUpdateEventArgs GeneratorTableDevicesToUpdate()
        {
            Dictionary<String, List<String>> arguments = new Dictionary<String, List<String>>();
            List<String> result = new List<String>();

            foreach (Generator gen in generatorlist)
            {
                // Active rows in a displayable mode contribute their property strings. Every other
                // row maps to null, which makes WriteGeneratorTable deactivate it if it is still
                // active.
                if (gen.ACTIVE == true && (gen.MODE == GeneratorModeEnum.NORMAL || gen.MODE == GeneratorModeEnum.CHAIN_MASTER
                    || gen.MODE == GeneratorModeEnum.PARALLEL_MASTER))
                {
					// When the row's AC/DC choice changed, the row is laid out again and its other
					// worksheets are switched too. Harmonics fall back to defaults if that switch
					// fails, and session worksheets are saved to the registry.
					if(gen.SwitchAcDcProperty()) 
					{
						gen.OnParentResize(Size.Width);
						if(!gen.SwitchAcDcAllWS(gen.PropertyStringList))
						{
							gen.generator.setHarmonicsDefault();
						}
                        Session.SaveWSToRegistry(applicationName);
					}
                    
                    arguments.Add(gen.GEN_NAME_ID, gen.PropertyStringList);
                    result.Add(gen.GEN_NAME_ID);
                }
                else
                {
                    arguments.Add(gen.GEN_NAME_ID, null);
                }
            }

            // The write comes before the reload, so the current worksheet shows what was just
            // stored.
            bool result_ = WriteGeneratorTable(arguments);

            bool isRampEvalWS4 = (applicationName == SystemSettings.ID_RAMPING && worksheet == 2);
            UpdateTableValues(worksheet, isRampEvalWS4);

            return new GeneratorUpdateEventArgs(arguments)
            {
                DeviceList = result,
                Worksheet = worksheet,
                IsUpdated = result_,
                IsLiveUpdate = false
            };
        }


        // Notifies listeners of the specified properties who invoke this method.
        private void NotifyListenersForTableUpdate(List<BaseProperty> livepropertyList)
        {
            // Producer side: fills the buffer at use_buff under the mutex, marks it newest through
            // used_buff, and signals the worker. Several live properties of one row give one
            // entry; live amplitude and phase of CG1 yield a single CG1 key.
            mutex.WaitOne();

            int idx = use_buff;

            updates[idx].Clear();
            devicesToUpdate[idx].Clear();

            foreach (BaseProperty pr in livepropertyList)
            {
                Generator gen = (Generator)pr.Owner;

                bool already = false;
                // The duplicate check keeps Dictionary.Add from throwing on a second property of
                // the same row.
                foreach (string devId in devicesToUpdate[idx])
                {
                    if (devId.Equals(gen.GEN_NAME_ID))
                    {
                        already = true;
                        break;
                    }
                }
                if (!already)
                {
                    updates[idx].Add(gen.GEN_NAME_ID, gen.PropertyStringList);
                    devicesToUpdate[idx].Add(gen.GEN_NAME_ID);
                }
            }            
            used_buff = idx;
            mutex.ReleaseMutex();
            // Signalled after the mutex is released, so the woken worker can take it at once.
            EventModify(h_event, 3);
        }

        /// <summary>
        /// Consumer loop that waits without timeout and leaves when the wait returns anything but
        /// 0. For each new buffer it flips use_buff so later turns fill the other buffer, writes
        /// and announces outside the mutex, then triggers UpdateFrequency.
        /// </summary>
        void CanGenUpdateWorkerThread()
        {
            int last = -1;
            while (WaitForSingleObject(h_event, UInt32.MaxValue) == 0)
            {
                mutex.WaitOne();
                // The auto-reset event can be signalled without a new buffer, for example by a
                // constructor stopping a previous worker. Equal indices mean nothing new arrived.
                if (used_buff == last)
                {
                    mutex.ReleaseMutex();
                    continue; //not a software update
                }
                last = used_buff;
                // For example, after buffer 0 is claimed, use_buff becomes 1, so the UI thread
                // fills buffer 1 while buffer 0 is written.
                use_buff = (used_buff + 1) & 1;
                mutex.ReleaseMutex();

                // The write result is ignored; this event always reports IsUpdated and
                // IsLiveUpdate as true.
                WriteGeneratorTable(updates[last]); 
                GeneratorUpdateEventArgs args = new GeneratorUpdateEventArgs(updates[last]);

                args.DeviceList = devicesToUpdate[last];
                args.IsUpdated = true;
                args.IsLiveUpdate = true;

                TableUpdateListener(this, args);

                // Runs on this worker thread; UpdateFrequency marshals itself to the UI thread.
                frequencyUpdate.Invoke();
            }
        }

        // Show the keypad for the given combo box passed by param
        private void ShowNumericalKeypadView(object sender, String value_text)
        {
            string deviceType;
            // Outside NORMAL mode only the first character of the display name labels the keypad,
            // followed by the unit in parentheses.
            if (generatorInFocus.MODE != GeneratorModeEnum.NORMAL)
            {
                deviceType = generatorInFocus.DISPLAY_NAME.Substring(0, 1);
            } 
            else
            {
                deviceType = generatorInFocus.DISPLAY_NAME;
            }
            string unit = deviceType + " (" + propertyInFocus.PropertyUnit + ")";
            // Lets the property type adjust its keypad settings from the state of all rows before
            // the keypad reads them.
            propertyInFocus.PropType.UpdateBasedOnGeneratorStatus(generatorlist);

            keypad = new GenericToolsForm<KeypadUi>(
                            new KeypadUi(unit, propertyInFocus.PropType, value_text));
            keypad.Child.KeypadConfirmHandler += EventListener_KeypadConfirm;
            // Blocks until the keypad closes; EventListener_KeypadConfirm runs inside this call.
            keypad.ShowDialog();
            // The focus back on the field, as Windows CE gives it when the keypad closes, deselects it.
            propertyInFocus.Focus();
            keypad = null;
        }
        #endregion


        #region GENERATOR SETUP
        /// <summary>
        /// For each active row with an entry in generatorData, chain-master VG rows and
        /// parallel-master CG rows write through their group. Other rows write themselves plus any
        /// live-copy worksheets. The result is true if any write reported a change.
        /// </summary>
        private bool WriteGeneratorTableHarmonics(Dictionary<String, List<String>> generatorData)
        {
            bool worksheetUpdated = false;
            bool moduleUpdated;
            foreach (Generator gen in generatorlist)
            {
                if (gen.ACTIVE)
                {
                    foreach (KeyValuePair<String, List<String>> item in generatorData)
                    {
                        if (item.Key.Equals(gen.GEN_NAME_ID))
                        {
                            if (item.Value != null && item.Value.Count > 0)
                            {
                                if (gen.generator.MODE == GeneratorModeEnum.CHAIN_MASTER && 
                                    gen.generator.DEVICE_TYPE == (long)DeviceTypeEnum.VG)
                                {
                                    moduleUpdated = WriteGeneratorTableSerialVG(true, applicationName, worksheet, item.Value);

                                    // Keeps the first true result; a later false cannot reset it.
                                    if (!worksheetUpdated)
                                    {
                                        worksheetUpdated = moduleUpdated;
                                    }
                                }
                                else if (gen.generator.MODE == GeneratorModeEnum.PARALLEL_MASTER && 
                                    gen.generator.DEVICE_TYPE == (long)DeviceTypeEnum.CG)
                                {
                                    moduleUpdated = WriteGeneratorTableParallelCG(true, applicationName, worksheet, item.Value);

                                    if (!worksheetUpdated)
                                    {
                                        worksheetUpdated = moduleUpdated;
                                    }
                                }
                                else
                                {
                                    writeToMultipleWs(gen.generator, true, applicationName, worksheet, item.Value);
                                    moduleUpdated = gen.generator.writeHarmonicsProperties(applicationName, worksheet, item.Value);
                                    if (!worksheetUpdated)
                                    {
                                        worksheetUpdated = moduleUpdated;
                                    }
                                }
                            }
                            else
                            {
                                // A null or empty entry for an active row switches that row off.
                                gen.ACTIVE = false;
                            }
                        }
                    }
                }
            }
            return worksheetUpdated;
        }

        /// <summary>
        /// The same dispatch for plain properties. It skips rows with m_isOther set and also routes
        /// chain-master CG rows and parallel-master VG rows through their groups.
        /// </summary>
        private bool WriteGeneratorTable(Dictionary<String, List<String>> generatorData)
        {
            bool worksheetUpdated = false;
            bool moduleUpdated;
            foreach (Generator gen in generatorlist)
            {
                if (gen.ACTIVE && gen.m_isOther == false)
                {
                    foreach (KeyValuePair<String, List<String>> item in generatorData)
                    {
                        if (item.Key.Equals(gen.GEN_NAME_ID))
                        {
                            if (item.Value != null && item.Value.Count > 0)
                            {                                
                                    if (gen.generator.MODE == GeneratorModeEnum.CHAIN_MASTER && 
                                        gen.generator.DEVICE_TYPE == (long)DeviceTypeEnum.VG)
                                    {                                        
                                        moduleUpdated = WriteGeneratorTableSerialVG(false, applicationName, worksheet, item.Value);
                                        if (!worksheetUpdated)
                                        {
                                            worksheetUpdated = moduleUpdated;
                                        }
                                    }
                                    else if (gen.generator.MODE == GeneratorModeEnum.CHAIN_MASTER && 
                                        gen.generator.DEVICE_TYPE == (long)DeviceTypeEnum.CG)
                                    {
                                        moduleUpdated = WriteGeneratorTableSerialCG(false, applicationName, worksheet, item.Value);
                                        if (!worksheetUpdated)
                                        {
                                            worksheetUpdated = moduleUpdated;
                                        }
                                    }
                                    else if (gen.generator.MODE == GeneratorModeEnum.PARALLEL_MASTER && 
                                        gen.generator.DEVICE_TYPE == (long)DeviceTypeEnum.CG)
                                    {
                                        moduleUpdated = WriteGeneratorTableParallelCG(false, applicationName, worksheet, item.Value);
                                        if (!worksheetUpdated)
                                        {
                                            worksheetUpdated = moduleUpdated;
                                        }
                                    }
                                    else if (gen.generator.MODE == GeneratorModeEnum.PARALLEL_MASTER && 
                                        gen.generator.DEVICE_TYPE == (long)DeviceTypeEnum.VG)
                                    {
                                        moduleUpdated = WriteGeneratorTableParallelVG(false, applicationName, worksheet, item.Value);
                                        if (!worksheetUpdated)
                                        {
                                            worksheetUpdated = moduleUpdated;
                                        }
                                    }
                                    else
                                    {
                                        writeToMultipleWs(gen.generator, false, applicationName, worksheet, item.Value);
                                        moduleUpdated = gen.generator.writeProperties(applicationName, worksheet, item.Value);
                                        if (!worksheetUpdated)
                                        {
                                            worksheetUpdated = moduleUpdated;
                                        }
                                    }                                
                            }
                            else
                            {
                                // As in the harmonics path, an empty entry deactivates the row;
                                // this is how GeneratorTableDevicesToUpdate's null entries take
                                // effect.
                                gen.ACTIVE = false;
                            }
                        }
                    }
                }
            }
            return worksheetUpdated;
        }

        /// <summary>
        /// Gathers VG1 to VG4 in chain master or slave mode and writes the same data list to each
        /// one, plus its live-copy worksheets, replicating the master's values. Returns true if any
        /// member reported a change.
        /// </summary>
        public bool WriteGeneratorTableSerialVG(
            bool isHarmonicsData,
            String applicationName,
            uint worksheet,
            List<String> data)
        {
            bool worksheetUpdated = false;
            bool moduleUpdated = false;
            List<GeneratorBase> serialList = new List<GeneratorBase>();
            GeneratorBase generator;
            if ((generator = dataBase.GetGeneratorObject(SystemSettings.VG1_NAME)) != null)
            {
                if (generator.MODE == GeneratorModeEnum.CHAIN_SLAVE ||
                    generator.MODE == GeneratorModeEnum.CHAIN_MASTER)
                {
                    serialList.Add(generator);
                }
            }
            if ((generator = dataBase.GetGeneratorObject(SystemSettings.VG2_NAME)) != null)
            {
                if (generator.MODE == GeneratorModeEnum.CHAIN_SLAVE ||
                    generator.MODE == GeneratorModeEnum.CHAIN_MASTER)
                {
                    serialList.Add(generator);
                }
            }
            if ((generator = dataBase.GetGeneratorObject(SystemSettings.VG3_NAME)) != null)
            {
                if (generator.MODE == GeneratorModeEnum.CHAIN_SLAVE ||
                    generator.MODE == GeneratorModeEnum.CHAIN_MASTER)
                {
                    serialList.Add(generator);
                }
            }
            if ((generator = dataBase.GetGeneratorObject(SystemSettings.VG4_NAME)) != null)
            {
                if (generator.MODE == GeneratorModeEnum.CHAIN_SLAVE ||
                    generator.MODE == GeneratorModeEnum.CHAIN_MASTER)
                {
                    serialList.Add(generator);
                }
            }

            foreach (GeneratorBase generatorBase in serialList)
            {
                // Copies go to the other worksheets first, and the device is back on the current
                // worksheet before the write below.
                writeToMultipleWs(generatorBase, isHarmonicsData, applicationName, worksheet, data);
                if (isHarmonicsData)
                {
                    moduleUpdated = generatorBase.writeHarmonicsProperties(applicationName, worksheet, data);
                }
                else
                {
                    moduleUpdated = generatorBase.writeProperties(applicationName, worksheet, data);
                }

                if (!worksheetUpdated)
                {
                    worksheetUpdated = moduleUpdated;
                }
            }
            return worksheetUpdated;
        }

        /// <summary>
        /// Current counterpart over CG1 to CG3 in chain master or slave mode.
        /// </summary>
        public bool WriteGeneratorTableSerialCG(
            bool isHarmonicsData,
            String applicationName,
            uint worksheet,
            List<String> data)
        {
            bool worksheetUpdated = false;
            bool moduleUpdated = false;
            List<GeneratorBase> serialList = new List<GeneratorBase>();
            GeneratorBase generator;
            if ((generator = dataBase.GetGeneratorObject(SystemSettings.CG1_NAME)) != null)
            {
                if (generator.MODE == GeneratorModeEnum.CHAIN_SLAVE ||
                    generator.MODE == GeneratorModeEnum.CHAIN_MASTER)
                {
                    serialList.Add(generator);
                }
            }
            if ((generator = dataBase.GetGeneratorObject(SystemSettings.CG2_NAME)) != null)
            {
                if (generator.MODE == GeneratorModeEnum.CHAIN_SLAVE ||
                    generator.MODE == GeneratorModeEnum.CHAIN_MASTER)
                {
                    serialList.Add(generator);
                }
            }
            if ((generator = dataBase.GetGeneratorObject(SystemSettings.CG3_NAME)) != null)
            {
                if (generator.MODE == GeneratorModeEnum.CHAIN_SLAVE ||
                    generator.MODE == GeneratorModeEnum.CHAIN_MASTER)
                {
                    serialList.Add(generator);
                }
            }

            foreach (GeneratorBase generatorBase in serialList)
            {
                writeToMultipleWs(generatorBase, isHarmonicsData, applicationName, worksheet, data);
                if (isHarmonicsData)
                {
                    moduleUpdated = generatorBase.writeHarmonicsProperties(applicationName, worksheet, data);
                }
                else
                {
                    moduleUpdated = generatorBase.writeProperties(applicationName, worksheet, data);
                }

                if (!worksheetUpdated)
                {
                    worksheetUpdated = moduleUpdated;
                }
            }
            return worksheetUpdated;
        }

        /// <summary>
        /// Parallel voltage group: VG1 to VG3 in a parallel mode, and VG4 when it is in a chain
        /// mode, each receive the same data. VG1 to VG3 must be present in the database, since
        /// their lookups are used directly.
        /// </summary>
        public bool WriteGeneratorTableParallelVG(
            bool isHarmonicsData,
            String applicationName,
            uint worksheet,
            List<String> data)
        {
            bool worksheetUpdated = false;
            bool moduleUpdated = false;
            List<GeneratorBase> parallelList = new List<GeneratorBase>();
            GeneratorBase generator = dataBase.GetGeneratorObject(SystemSettings.VG1_NAME);
            if (generator.MODE == GeneratorModeEnum.PARALLEL_MASTER ||
                generator.MODE == GeneratorModeEnum.PARALLEL_SLAVE)
            {
                parallelList.Add(generator);
            }
            generator = dataBase.GetGeneratorObject(SystemSettings.VG2_NAME);
            if (generator.MODE == GeneratorModeEnum.PARALLEL_MASTER ||
                generator.MODE == GeneratorModeEnum.PARALLEL_SLAVE)
            {
                parallelList.Add(generator);
            }
            generator = dataBase.GetGeneratorObject(SystemSettings.VG3_NAME);
            if (generator.MODE == GeneratorModeEnum.PARALLEL_MASTER ||
                generator.MODE == GeneratorModeEnum.PARALLEL_SLAVE)
            {
                parallelList.Add(generator);
            }
            if ((generator = dataBase.GetGeneratorObject(SystemSettings.VG4_NAME)) != null)
            {
                    if (generator.MODE == GeneratorModeEnum.CHAIN_SLAVE ||
                        generator.MODE == GeneratorModeEnum.CHAIN_MASTER)
                    {
                        parallelList.Add(generator);
                    }
            }

            foreach (GeneratorBase generatorBase in parallelList)
            {
                writeToMultipleWs(generatorBase, isHarmonicsData, applicationName, worksheet, data);
                if (isHarmonicsData)
                {
                    moduleUpdated = generatorBase.writeHarmonicsProperties(applicationName, worksheet, data);
                }
                else
                {
                    moduleUpdated = generatorBase.writeProperties(applicationName, worksheet, data);
                }

                if (!worksheetUpdated)
                {
                    worksheetUpdated = moduleUpdated;
                }
            }
            return worksheetUpdated;
        }

        /// <summary>
        /// Parallel current group over CG1 to CG3, each of which must be present in the database.
        /// </summary>
        public bool WriteGeneratorTableParallelCG(
            bool isHarmonicsData,
            String applicationName,
            uint worksheet,
            List<String> data)
        {
            bool worksheetUpdated = false;
            bool moduleUpdated = false;
            List<GeneratorBase> parallelList = new List<GeneratorBase>();
            GeneratorBase generator = dataBase.GetGeneratorObject(SystemSettings.CG1_NAME);
            if (generator.MODE == GeneratorModeEnum.PARALLEL_MASTER ||
                generator.MODE == GeneratorModeEnum.PARALLEL_SLAVE)
            {
                parallelList.Add(generator);
            }
            generator = dataBase.GetGeneratorObject(SystemSettings.CG2_NAME);
            if (generator.MODE == GeneratorModeEnum.PARALLEL_MASTER ||
                generator.MODE == GeneratorModeEnum.PARALLEL_SLAVE)
            {
                parallelList.Add(generator);
            }
            generator = dataBase.GetGeneratorObject(SystemSettings.CG3_NAME);
            if (generator.MODE == GeneratorModeEnum.PARALLEL_MASTER ||
                generator.MODE == GeneratorModeEnum.PARALLEL_SLAVE)
            {
                parallelList.Add(generator);
            }

            foreach (GeneratorBase generatorBase in parallelList)
            {
                writeToMultipleWs(generatorBase, isHarmonicsData, applicationName, worksheet, data);
                if (isHarmonicsData)
                {
                    moduleUpdated = generatorBase.writeHarmonicsProperties(applicationName, worksheet, data);
                }
                else
                {
                    moduleUpdated = generatorBase.writeProperties(applicationName, worksheet, data);
                }

                if (!worksheetUpdated)
                {
                    worksheetUpdated = moduleUpdated;
                }
            }
            return worksheetUpdated;
        }

        /// <summary>
        /// Writes data into every worksheet of liveCopyList except the current one, then returns
        /// the device to the current worksheet; the caller writes that one itself. For example,
        /// list {1,2,3} with worksheet 2 writes 1 and 3 here. Without a list nothing happens.
        /// </summary>
        private void writeToMultipleWs(GeneratorBase device, bool isHarmonicsData, string applicationName, uint worksheet, List<String> data)
        {
            if (liveCopyList != null)
            {
                foreach (uint ws in liveCopyList)
                {
                    // Skipping the current worksheet avoids writing it twice.
                    if (ws == worksheet) continue;
                    device.setCurrentWorksheet(false, ws, false);
                    if (isHarmonicsData)
                    {
                        device.writeHarmonicsProperties(applicationName, ws, data);
                    }
                    else
                    {
                        device.writeProperties(applicationName, ws, data);
                    }
                }
                // The device is left on the last copied worksheet, so it is switched back before
                // the caller writes.
                if (device.currentWSNumber != worksheet)
                {
                    device.setCurrentWorksheet(false, worksheet, false);
                }
            }
        }

        #endregion

        #region EVENT LISTENER KEYPAD
        // Event Listener for Keypad confirm events 
        private void EventListener_KeypadConfirm(object sender, NumericalKeypadEventArgs args)
        {
            if (args.Function == Enumerations.FunctionEnum.Cancel)
            {
                // We don't do anything as we have a ESC function, so it won't just do anything. 
                return;
            }

            // Regular input method
            propertyInFocus.PropertyValue = args.KeypadValue;

            if (args.Function == Enumerations.FunctionEnum.Equals)
            {
                // Only set the equals when you have set the right button on the keypad (= button)
                SetTextboxesEqual(args.KeypadValue, args.AbsLimitCheck);
            }
            else if (args.Function == Enumerations.FunctionEnum.Balance)
            {
                SetTextboxesBalance(args.KeypadValue);
            }

            // After any accepted value, including the Equals and Balance fan-outs, all active rows
            // are written and listeners notified.
            NotifyListenersForTableUpdate();
        }

        // Sets 
        private void SetTextboxesEqual(String value, bool absLimitCheck)
        {
            // For each active displayable row of the focused row's type, or any type when the
            // focus is frequency, the first property of the focused type takes the value, clamped
            // to that property's limits.
            string genType = generatorInFocus.TYPE;
            
            foreach (Generator gen in generatorlist)
            {
                if (gen.ACTIVE && gen.m_isOther == false)
                {
                    if (gen.MODE == GeneratorModeEnum.NORMAL || 
                        gen.MODE == GeneratorModeEnum.PARALLEL_MASTER || 
                        gen.MODE == GeneratorModeEnum.CHAIN_MASTER)
                    {
                        if (gen.TYPE.Equals(genType) || propertyInFocus.PropertyType == "FREQUENCY") // only change type we are in
                        {
                            foreach (BaseProperty prop in gen.PropertyList)
                            {
                                if (prop.PropertyType.Equals(propertyInFocus.PropertyType))
                                {
                                    // The row is skipped for an inactive property, for an AC/DC
                                    // mismatch between the focused field and the row, and for DC
                                    // rows' frequency or phase on ramping worksheet 2.
                                    if (!prop.Active || 
                                        ((propertyInFocus is PropertyVoltageDC || propertyInFocus is PropertyCurrentDC) && gen.m_isAC == true) ||
                                        ((propertyInFocus is PropertyVoltageRms || propertyInFocus is PropertyCurrentRms) && gen.m_isAC == false) ||
                                        ((propertyInFocus is PropertyFrequency) && gen.m_isAC == false 
                                        && gen.worksheetNo == 2  && gen.applicationName == SystemSettings.ID_RAMPING) ||
                                         ((propertyInFocus is PropertyPhase) && gen.m_isAC == false 
                                        && gen.worksheetNo ==2 && gen.applicationName == SystemSettings.ID_RAMPING))
                                    {
                                        break;                                      
                                    }
                                    // Parsed with the current culture; text that is not a number
                                    // throws here.
                                    double checkValue = Convert.ToDouble(value);
                                    String newValue = value;
                                    // With absLimitCheck only the magnitude is compared, but the
                                    // signed text is stored when in range. With limits 0 to 15,
                                    // "-20" gives 20 > 15 and stores MAX_VALUE_HIGH; without the
                                    // check, -20 < 0 stores MIN_VALUE_LOW.
                                    if (absLimitCheck)
                                        checkValue = Math.Abs(checkValue);

                                    if (checkValue < prop.MIN_VALUE_LIMIT)
                                        newValue = Convert.ToString(prop.MIN_VALUE_LOW);
                                    else if (checkValue > prop.MAX_VALUE_LIMIT)
                                        newValue = Convert.ToString(prop.MAX_VALUE_HIGH);
                                    prop.PropertyValue = newValue;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void SetTextboxesBalance(String value)
        {
            // Builds two parallel lists in table order for rows of the focused type. Each holds
            // the phase property and AC flag of an eligible row, or null and false for an
            // ineligible one, so indexes follow row positions.
            int position = 0;
            List<bool> isPhaseToVerify = new List<bool>();
            string m_type = generatorInFocus.TYPE;
            List<PropertyPhase> PhasePropList = new List<PropertyPhase>();

            // List all the generators that are of same instanceType of the component
            // That is in focus. 
            foreach (Generator gen in generatorlist)
            {
                if (gen.TYPE.Equals(m_type))
                {                    
                    foreach (BaseProperty prop in gen.PropertyList)
                    {
                        if (prop is PropertyPhase)
                        {
                            if (gen.ACTIVE && gen.m_isOther == false)
                            {
                                if (gen.MODE == GeneratorModeEnum.NORMAL || 
                                    gen.MODE == GeneratorModeEnum.PARALLEL_MASTER ||
                                    gen.MODE == GeneratorModeEnum.CHAIN_MASTER)
                                {
                                    isPhaseToVerify.Add(gen.m_isAC);
                                    PhasePropList.Add((PropertyPhase)prop);
                                    if (prop.Equals(propertyInFocus))
                                    {
                                        // Index of the focused phase. It stays 0 when the focus is
                                        // not a listed phase.
                                        position = PhasePropList.IndexOf((PropertyPhase)prop);
                                    }
                                    continue;
                                }
                            }
                            isPhaseToVerify.Add(false);
                            PhasePropList.Add(null);
                        }
                    }
                }
            }

            double checkValue;
            double newValue = 0;
            
            checkValue = Convert.ToDouble(value);
           
            // The other two phases are set 120 degrees apart, wrapping once into range. For
            // example, 30 at position 0 gives 270 to the next row and 150 to the one after.
            if (position == 0)
            {
                newValue = checkValue - 120;
                if (newValue < 0)
                    newValue = newValue + 360;

				// ElementAtOrDefault yields null past the end, and && stops before ElementAt reads
				// the equally long flag list, so missing rows are skipped safely.
				if (PhasePropList.ElementAtOrDefault(position + 1) != null &&
                    isPhaseToVerify.ElementAt(position + 1) == true)
                {
                    PhasePropList.ElementAt(position + 1).PropertyValue = newValue.ToString();
                }

                newValue = checkValue + 120;
                if (newValue > 360)
                    newValue = newValue - 360;

				if (PhasePropList.ElementAtOrDefault(position + 2) != null &&
                    isPhaseToVerify.ElementAt(position + 2) == true)
                {
                    PhasePropList.ElementAt(position + 2).PropertyValue = newValue.ToString();
                }
            }
            else if (position == 1)
            {
                // At position 1 the previous row gets value + 120 and the next row value − 120; 30
                // gives 150 and 270.
                newValue = checkValue + 120;
                if (newValue > 360)
                    newValue = newValue - 360;
				if (PhasePropList.ElementAt(position - 1) != null &&
                    isPhaseToVerify.ElementAt(position - 1) == true)
                {
                    PhasePropList.ElementAt(position - 1).PropertyValue = newValue.ToString();
                }

                newValue = checkValue - 120;
                if (newValue < 0)
                    newValue = newValue + 360;
				if (PhasePropList.ElementAtOrDefault(position + 1) != null &&
                    isPhaseToVerify.ElementAt(position + 1) == true)
                {
                    PhasePropList.ElementAt(position + 1).PropertyValue = newValue.ToString();
                }
            }
            else if (position == 2)
            {
                // At position 2, two back gets value − 120 and the previous row value + 120.
                // Positions beyond 2 change nothing.
                newValue = checkValue - 120;
                if (newValue < 0)
                    newValue = newValue + 360;
				if (PhasePropList.ElementAt(position - 2) != null &&
                    isPhaseToVerify.ElementAt(position - 2) == true)
                {
                    PhasePropList.ElementAt(position - 2).PropertyValue = newValue.ToString();
                }

                newValue = checkValue + 120;
                if (newValue > 360)
                    newValue = newValue - 360;
				if (PhasePropList.ElementAt(position - 1) != null &&
                    isPhaseToVerify.ElementAt(position - 1) == true)
                {
                    PhasePropList.ElementAt(position - 1).PropertyValue = newValue.ToString();
                }
            }
        }
        #endregion


        /// <summary>
        /// GeneratorUpdateEventListener. This event listener is for updates on Generator. 
        /// This event is only needed by application class
        /// </summary>
        public event GeneratorUpdateEventHandler TableUpdateListener;

        /// <summary>
        /// GeneratorSelectedEventListener: Listen for Generator selected changes
        /// </summary>
        public event GeneratorSelectedEventHandler GeneratorSelectedListener;

        /// <summary>
        /// GeneratorPropertySelectedEventListener: Listen for the finishing of the generator property selected.
        /// </summary>
        public event EventHandler GeneratorPropertySelectedListener;

        /// <summary>
        /// Exposes this control to callers that hold only the IGeneratorTableView interface.
        /// </summary>
        public System.Windows.Forms.UserControl MySelf 
        { 
            get 
            {
                return this;
            }
        }

        //
        // Polymorph methods and internal tables reload
        #region Ramping
        public void RefreshTable()
        {
            // Verify all the properties that changed. 
            foreach (BaseProperty property in livePropertyList)
            {
                // Live properties are redrawn in their current active colour and unselected before
                // the list is emptied.
                property.BackColor = property.CurrentActiveColor;
                property.Selected = false;
            }

            // In armed-running the copy is dropped. Otherwise its properties are unselected but
            // kept for a later restore.
            if (livePropertyListCopy.Count > 0)
            {
                if (owner.IsDeviceInArmedRunningState())
                {
                    livePropertyListCopy.Clear();
                }
                else
                {
                    foreach (BaseProperty property in livePropertyListCopy)
                    {
                        property.Selected = false;
                    }
                }
            }
            livePropertyList.Clear();
            Refresh();
        }

        /// <summary>
        /// Computes ramping targets into worksheet 3. For each real row, DC, amplitude, angle and
        /// frequency each take the worksheet 3 value when worksheet 2's ramp flag for that quantity
        /// is non-zero, and the worksheet 1 value otherwise. With updateProperties, the matching
        /// property is marked active or inactive.
        /// </summary>
        public void SetupLimitProperties(bool updateProperties, uint worksheet)
        {
            // And then modify the table properties. 
            // Just to make it better understood, we will divide in several parts. 
            // read the values of the worksheets and diff them.
            Dictionary<String, WorkSheet> wsEDT1Values = new Dictionary<string, WorkSheet>(), 
                wsEDT2Values = new Dictionary<string, WorkSheet>(), 
                wsR2RValues = new Dictionary<string,WorkSheet>();

            // Each read also switches the database's current worksheet.
            ReadGeneratorValues(SystemSettings.ID_RAMPING, 1, "PREFAULT", wsEDT1Values);
            ReadGeneratorValues(SystemSettings.ID_RAMPING, 2, "RAMPING", wsEDT2Values);
            ReadGeneratorValues(SystemSettings.ID_RAMPING, 3, "RAMPING", wsR2RValues);

            dataBase.SetCurrentWorksheet(3);
            // And now according to the type of the generators, we do the rampping. 
            foreach (Generator _generator in generatorlist)
            {
                // The residual-voltage row has no stored values of its own and is skipped.
                if(_generator is GeneratorVirtual)
                    continue;

                List<String> updateValues = new List<String>();

                WorkSheet wsEDT1, wsEDT2, wsR2R;
                try
                {
                    // Any exception in this block is swallowed. updateValues then holds only the
                    // entries added before it and is still written below.
                    wsEDT1Values.TryGetValue(_generator.GEN_NAME_ID, out wsEDT1);
                    wsEDT2Values.TryGetValue(_generator.GEN_NAME_ID, out wsEDT2);
                    wsR2RValues.TryGetValue(_generator.GEN_NAME_ID, out wsR2R);

                    // DC
                    double oldValue = Math.Round(Convert.ToDouble(wsEDT1.WsData.dc) / 1000, 3);
                    double newValue = Math.Round(Convert.ToDouble(wsR2R.WsData.dc) / 1000, 3);
                    if (wsEDT2.WsData.dc_ramp == 0)
                    {
                        // The order DC, amplitude, angle, frequency in updateValues matches
                        // PropertyList indexes 0 to 3 used here.
                        if (updateProperties) _generator.PropertyList.ElementAt(0).Active = false;
                        updateValues.Add(Convert.ToString(oldValue));
                    }
                    else
                    {
                        if (updateProperties) _generator.PropertyList.ElementAt(0).Active = true;
                        updateValues.Add(Convert.ToString(newValue));
                    }

                    // Amplitude
                    newValue = Math.Round(Convert.ToDouble(wsR2R.WsData.amp1)/1000, 3);
                    oldValue = Math.Round(Convert.ToDouble(wsEDT1.WsData.amp1)/1000, 3);
                    if (wsEDT2.WsData.amp1_ramp == 0)
                    {
                        if (updateProperties) _generator.PropertyList.ElementAt(1).Active = false;
                        updateValues.Add(Convert.ToString(oldValue));
                    }
                    else
                    {
                        if (updateProperties) _generator.PropertyList.ElementAt(1).Active = true;
                        updateValues.Add(Convert.ToString(newValue));
                    }
                    // Angle
                    oldValue = Math.Round(Convert.ToDouble(wsEDT1.WsData.angle) / 1000, 3);
                    newValue = Math.Round(Convert.ToDouble(wsR2R.WsData.angle) / 1000, 3);
                    if (wsEDT2.WsData.angle_ramp == 0)
                    {
                        if (updateProperties) _generator.PropertyList.ElementAt(2).Active = false;
                        updateValues.Add(Convert.ToString(oldValue));
                    }
                    else
                    {
                        if (updateProperties) _generator.PropertyList.ElementAt(2).Active = true;
                        updateValues.Add(Convert.ToString(newValue));
                    }

                    // Freqrency
                    oldValue = Math.Round(Convert.ToDouble(wsEDT1.WsData.frequency) / 1000, 3);
                    newValue = Math.Round(Convert.ToDouble(wsR2R.WsData.frequency) / 1000, 3);
                    if (wsEDT2.WsData.frequency_ramp == 0)
                    {
                        if (updateProperties) _generator.PropertyList.ElementAt(3).Active = false;
                        updateValues.Add(Convert.ToString(oldValue));
                    }
                    else
                    {
                        if (updateProperties) _generator.PropertyList.ElementAt(3).Active = true;
                        updateValues.Add(Convert.ToString(newValue));
                    }
                }
                catch
                {
                }                

                // We call the updater method on the generator.
                // The generator will not trigger changes when callding this method
                // And the update of the table is for the last time updated the way we want it to be

                if (_generator.generator.MODE == GeneratorModeEnum.CHAIN_MASTER
                    && _generator.generator.DEVICE_TYPE == (long)DeviceTypeEnum.VG)
                {
                   // Chain-master VG and parallel-master CG rows write to their whole group; other
                   // rows write only themselves. Every path ends with UpdateRampingValues.
                   WriteGeneratorTableSerialVG(false, applicationName, 3, updateValues);
                   _generator.generator.UpdateRampingValues();
                }
                else if (_generator.generator.MODE == GeneratorModeEnum.PARALLEL_MASTER
                        && _generator.generator.DEVICE_TYPE == (long)DeviceTypeEnum.CG)
                {
                    WriteGeneratorTableParallelCG(false, applicationName, 3, updateValues);
                    _generator.generator.UpdateRampingValues();
                }
                else
                {
                    _generator.generator.writeProperties(applicationName, 3, updateValues);
                    _generator.generator.UpdateRampingValues();
                }
            }
            // Restores the database worksheet moved by the reads and writes above.
            dataBase.SetCurrentWorksheet(this.worksheet);
        }

        private void ReadGeneratorValues(string applicationName, 
            UInt32 worksheet, string generatorView, object generatorValues)
        {
            // Leaves the database on worksheet; callers must restore their own worksheet
            // afterwards.
            dataBase.SetCurrentWorksheet(worksheet);
            dataBase.ReadGeneratorValues(generatorView, generatorValues);
        }

        /// <summary>
        /// Switches every property between absolute and rate entry. Delta mode adds the marker and
        /// "/s" and loads the DELTA limits; leaving it restores base limits and strips both. "Hz"
        /// becomes "∆Hz/s" and back. The Contains tests make repeated calls harmless.
        /// </summary>
        public void TableSetDeltaUnity(bool delta, uint worksheet)
        {
            string unit;
            foreach (Generator generator in generatorlist)
            {
                foreach (BaseProperty property in generator.PropertyList)
                {
                    unit = property.PropertyUnit;
                    if (delta && !unit.Contains(STR_DELTA_SYMBOL))
                    {
                        // A frequency field showing the DC marker starts from its default unit
                        // instead of the displayed one.
                        if (property is PropertyFrequency && property.Text.Contains(SverkerDLL.GeneratorBase.ENUM_DC))
                        {
                            unit = property.PropertyUnitDefault;
                        }
                        property.PropertyUnit = STR_DELTA_SYMBOL + unit + "/s";

                        property.MAX_VALUE_LIMIT = property.DELTA_MAX_VALUE;
                        property.MAX_VALUE_HIGH = property.DELTA_MAX_VALUE;
                        property.MIN_VALUE_LIMIT = property.DELTA_MIN_VALUE;
                        property.MIN_VALUE_LOW = property.DELTA_MIN_VALUE;
                        if (unit.Contains(STR_DEGREE_SYMBOL))
                        {
                            // Angle ranges become symmetric; a DELTA maximum of 100 gives a
                            // minimum of −100.
                            property.MIN_VALUE_LIMIT = -1 * property.MAX_VALUE_LIMIT;
                            property.MIN_VALUE_LOW = -1 * property.MAX_VALUE_HIGH;
                        }

                    }
                    else if (!delta && unit.Contains(STR_DELTA_SYMBOL))
                    {
                        property.MAX_VALUE_LIMIT = property.MAX_VALUE_BASE_LIMIT;
                        property.MAX_VALUE_HIGH = property.MAX_VALUE_BASE_HIGH;
                        property.MIN_VALUE_LIMIT = property.MIN_VALUE_BASE_LIMIT;
                        property.MIN_VALUE_LOW = property.MIN_VALUE_BASE_LOW;
                        property.PropertyUnit = unit.Replace(STR_DELTA_SYMBOL, "");
                        unit = property.PropertyUnit;
                        if (unit.Contains("/s"))
                        {
                            property.PropertyUnit = unit.Replace("/s", "");
                        }
                    }

                    // Worksheet 1 always enables frequency and enables phase only on AC rows;
                    // worksheets 2 and 3 enable both only on AC rows.
                    if (worksheet == 1)
                    {
                        if (property is PropertyFrequency)
                        {
                            property.Enabled = true;
                        }
                        if (property is PropertyPhase)
                        {
                            property.Enabled = generator.m_isAC;
                        }
                    }

                    if (worksheet == 2 || worksheet == 3)
                    {
                        if (property is PropertyFrequency)
                        {
                            property.Enabled = generator.m_isAC;
                        }
                        if (property is PropertyPhase)
                        {
                            property.Enabled = generator.m_isAC;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Function called after every live update sent to the generators.
        /// </summary>
        private void UpdateFrequency()
        {
            // Called from the worker thread, so it re-invokes itself synchronously on the UI
            // thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateFrequencyTable(UpdateFrequency));
                return;
            }

            m_lock.WaitOne();
            // When a throttled write is pending, the current worksheet is activated on the device
            // and a thread is started that closes the pending window after a delay.
            if (updatePending)
            {
                // Makes sure in next transaction the right worksheet is shown (Especially if this is the worksheet
                // the encoder is being turned)
                SverkerDLL.CANOpen.CanOpenManager.Instance.ActivateWorksheet(Convert.ToInt32(worksheet));
                // Updater is passed in so the delay thread can marshal the follow-up back to the
                // UI.
                DelayedUpdater updater = Updater;
                Thread async = new Thread(() => SyncPhase(updater));
                async.Priority = ThreadPriority.Normal;
                async.Start();
            }
            m_lock.ReleaseMutex();
        }

        private void Updater(Object value)
        {
            if (this.InvokeRequired)
            {
                // Posts asynchronously to the UI thread and returns at once, so the delay thread
                // does not wait for the UI.
                this.BeginInvoke(new DelayedUpdater(Updater), value);
                return;
            }
            // Movement 0 sends the values already accumulated without changing them further.
            FrequencyUpdate(0);
        }

        private void SyncPhase(DelayedUpdater delayedUpdater)
        {
            // Keeps the pending window open 120 ms after the write; turns in that time only set
            // delayedUpdate.
            Thread.Sleep(120);
            m_lock.WaitOne();

            // Mark that there is no longer a pennding update
            updatePending = false;
            if (delayedUpdate)
            {
                // Reset status
                delayedUpdate = false;
                // Released before the follow-up, because FrequencyUpdate takes m_lock again.
                m_lock.ReleaseMutex();
                delayedUpdater(0);
            }
            else
            {
                m_lock.ReleaseMutex();
            }
        }
               

        /// <summary>
        /// The first turn in a window marks it pending, changes every live value by movement and
        /// sends the values. Turns while pending only change values and set delayedUpdate. For
        /// example, three quick +1 turns send once after the first, then SyncPhase sends the state
        /// after all three.
        /// </summary>
        public void FrequencyUpdate(int movement)
        {
            m_lock.WaitOne();

            bool same = updatePending;
            if (!updatePending)
            {
                updatePending = true;
            }

            foreach (BaseProperty _baseProperty in livePropertyList)
            {
                // Values change on every turn, whether or not they are sent now.
                _baseProperty.ChangeValue(movement);
            }

            if (!same)
            {
                NotifyListenersForTableUpdate(livePropertyList);
            }
            else
            {
                delayedUpdate = true;
            }
            m_lock.ReleaseMutex();
        }

        public void Callback_UserKnobTurned(int movement)
        {
            // With no live properties the knob does nothing.
            if (livePropertyList.Count > 0)
            {
                // If any live property's text ends in "Hz" and the device is not armed-running,
                // the turn is throttled. Otherwise each turn changes the values and is sent at
                // once.
                if(livePropertyList.Any(b => (b.Text != null && b.Text.EndsWith("Hz"))) && !owner.IsDeviceInArmedRunningState()) //frequency
                {
                    FrequencyUpdate(movement);
                    return;
                }
                foreach (BaseProperty _baseProperty in livePropertyList)
                {
                    _baseProperty.ChangeValue(movement);
                }
                NotifyListenersForTableUpdate(livePropertyList);
            }
        }

        /// <summary>
        /// Each non-other row loads its stored setup. The row is first set to NORMAL and active,
        /// then to the stored mode and flag, so its final state is the stored one whatever it held
        /// before.
        /// </summary>
        public void InitTableState()
        {
            GENERATOR_SETUP genSetup;

            foreach (Generator generator in generatorlist)
            {
                if(generator.m_isOther == false)
                {
                    genSetup = new GENERATOR_SETUP();
                    genSetup.Reg2val(generator.GEN_NAME_ID);

                    generator.MODE = GeneratorModeEnum.NORMAL;
                    generator.ACTIVE = true;

                    generator.MODE = genSetup.mode;
                    generator.ACTIVE = genSetup.isActive;
                }
            }
        }

        /// <summary>
        /// Like InitTableState, but it covers m_isOther rows too and skips the intermediate NORMAL
        /// and active step.
        /// </summary>
        public void SetTableState()
        {
            GENERATOR_SETUP genSetup;

            foreach (Generator generator in generatorlist)
            {
                genSetup = new GENERATOR_SETUP();
                genSetup.Reg2val(generator.GEN_NAME_ID);

                generator.MODE = genSetup.mode;
                generator.ACTIVE = genSetup.isActive;
            }
        }

        /// <summary>
        /// Moves the table and the database to worksheet and refreshes only active rows; inactive
        /// rows keep what they show.
        /// </summary>
        public void UpdateTableValues(uint worksheet, bool getRampProperties)
        {
            this.worksheet = worksheet;

            dataBase.SetCurrentWorksheet(this.worksheet);
            bool isActive;
            foreach (Generator gen in generatorlist)
            {
                isActive = gen.ACTIVE;
                if (isActive)
                {
                    gen.updateValues(getRampProperties);
                }
            }
        }
        /// <summary>
        /// When enabling with setColor, the live list is saved to the copy and emptied before the
        /// rows switch. When disabling with setColor, it is restored and highlighted after they
        /// switch back. Only active displayable rows are notified.
        /// </summary>
        public void SetGeneratorPropertiesMeasMode(bool isEnabled, bool setColor)
        {
            if (isEnabled)
            {
                if (setColor)
                {
                    CopylivePropertyList();
                    livePropertyList.Clear();
                }
            }
            foreach (Generator gen in generatorlist)
            {
                if (gen.ACTIVE == true && (gen.MODE == GeneratorModeEnum.NORMAL || gen.MODE == GeneratorModeEnum.PARALLEL_MASTER
                    || gen.MODE == GeneratorModeEnum.CHAIN_MASTER))
                {
                    gen.OnOutputGenerationMeas(isEnabled, setColor);
                }
            }

            if (isEnabled == false)
            {
                if (setColor)
                {
                    RestorelivePropertyList();
                    PropertyReselectInRunningState();
                }
            }
        }

        public void UpdateResidualVoltageView()
        {
            // Residual voltage is not shown on ramping worksheet 2.
            bool isRampEvalWS4 = (applicationName == SystemSettings.ID_RAMPING && worksheet == 2);
            if (!isRampEvalWS4)
            {
                GeneratorsResidualVoltage generatorResidualVoltage = new GeneratorsResidualVoltage(
                    GetCurrentGeneratorList());
                generatorResidualVoltage.Set3UoView(GetGeneratorList(), generatorResidualVoltage.IsAvailable);
            }
        }
        #endregion

        /// <summary>
        /// Update this table widh properties givem form the database and also saves the properties to the database.
        /// </summary>
        /// <param name="worksheet">The worksheet number to update the table from.</param>
        public void UpdateGeneratorTable(uint worksheet)
        {
            // Reloads including the stored mode and active flag from the registry.
            updateGeneratorTable(worksheet, true);
        }

        public void UpdateGeneratorTableLimits(uint worksheet)
        {
            // Reloads values only, keeping the current mode and flags.
            updateGeneratorTable(worksheet, false);
        }

        public void UpdateActiveGeneratorList(List<Generator> GeneratorList)
        {
            // Copies each given row's active flag into ACTIVE_LIMITS of the row here with the same
            // name; names without a match are ignored.
            foreach (Generator gen in GeneratorList)
            {
                foreach (Generator generator in generatorlist)
                {
                    if (gen.GEN_NAME_ID.Equals(generator.GEN_NAME_ID))
                    {
                        generator.ACTIVE_LIMITS = gen.ACTIVE;
                        break;
                    }
                }
            }
        }

        public void EnableDCPhase(String OnOff)
        {            
            // "ON" in any letter case disables the frequency field of current and voltage rows;
            // any other text enables it.
            bool value = OnOff.ToUpper().Equals("ON") ? false : true;
            foreach (Generator gen in generatorlist)
            {
                if (gen is GeneratorCurrent || gen is GeneratorVoltage)
                {
                    foreach (BaseProperty baseProp in gen.PropertyList)
                    {
                        if (baseProp is PropertyFrequency)
                        {
                            baseProp.ENABLE = value;
                        }
                    }
                }
            }
        }
        #region Update Generator Table
        private void updateGeneratorTable(uint worksheet, bool getSetup)
        {
            this.worksheet = worksheet;

            dataBase.SetCurrentWorksheet(this.worksheet);

            bool activeState;
            GeneratorModeEnum generatorState;

            GENERATOR_SETUP generatorSetup;            
            bool isRampEvalWS4;

            List<String> result;
            Dictionary<String, List<String>> arguments;                
            foreach (Generator _generator in generatorlist)
            {
                if ((_generator is GeneratorCurrent) || (_generator is GeneratorVoltage))
                {
                    // With getSetup, the registry's active flag and mode are applied first, and
                    // only where they differ.
                    if (getSetup)
                    {
                        generatorSetup = new GENERATOR_SETUP();
                        generatorSetup.Reg2val(_generator.GEN_NAME_ID);

                        if (_generator.ACTIVE != generatorSetup.isActive)
                        {
                            _generator.ACTIVE = generatorSetup.isActive;
                        }

                        if (_generator.MODE != generatorSetup.mode)
                        {
                            _generator.MODE = generatorSetup.mode;
                        }
                    }

                    activeState = _generator.ACTIVE;
                    generatorState = _generator.MODE;
                    // Each row is temporarily NORMAL and active, or ACTIVE_LIMITS on ramping
                    // worksheet 3, so updateValues loads it whatever its real state. The saved
                    // mode and flag are put back afterwards.
                    _generator.MODE = GeneratorModeEnum.NORMAL;
                    // Rows keep the worksheet number for later checks, such as the ramping
                    // worksheet 2 test in SetTextboxesEqual.
                    _generator.worksheetNo = worksheet;

                    if (applicationName == SystemSettings.ID_RAMPING && this.worksheet == 3)
                    {
                        _generator.ACTIVE_LIMITS = true;
                    }
                    else
                    {
                        _generator.ACTIVE = true;
                    }

                    isRampEvalWS4 = (applicationName == SystemSettings.ID_RAMPING && worksheet == 2);
                    _generator.updateValues(isRampEvalWS4);
                    _generator.MODE = generatorState;
                    // On the first reload only, chain and parallel masters push their values to
                    // the group. This happens while the row is still forced active, which
                    // WriteGeneratorTable requires.
                    if (downloadInitialValues)
                    {
                        if(_generator.MODE == GeneratorModeEnum.CHAIN_MASTER ||
                            _generator.MODE == GeneratorModeEnum.PARALLEL_MASTER)
                        {
                            result = _generator.generator.getPropertyList(isRampEvalWS4);
                            arguments = new Dictionary<String, List<String>>();
                            arguments.Add(_generator.generator.NAME, result);
                            WriteGeneratorTable(arguments);
                        }
                    }

                    if (applicationName == SystemSettings.ID_RAMPING && this.worksheet == 3)
                    {
                        _generator.ACTIVE_LIMITS = activeState;
                    }
                    else
                    {
                        _generator.ACTIVE = activeState;
                    }
                    
                    List<BaseProperty> list = _generator.PropertyList;
                    List<String> stringList = _generator.PropertyStringList;
                }
                else if (_generator is GeneratorVirtual)
                {
                    // The virtual row is active only when residual voltage is available and the
                    // table is not on ramping worksheet 2.
                    ResidualVoltage residualVoltage = new ResidualVoltage(worksheet, dataBase, applicationName);
                    bool isRampEvalWS4_Local = (applicationName == SystemSettings.ID_RAMPING && worksheet == 2);
                    if (residualVoltage.IsAvailable && !isRampEvalWS4_Local)
                    {
                        if (_generator.ACTIVE != true)
                        {
                            _generator.ACTIVE = true;
                        }
                        _generator.updateValues(true);
                    }
                    else
                    {
                        _generator.ACTIVE = false;
                    }
                }
            }
            // Only to be executed in the first update. 
            downloadInitialValues = false;
        }

        public void RampingValueUpdate(object values, bool updateRampValues)
        {
            // Reloads active rows from worksheet 4, with ramp properties when updateRampValues is
            // set.
            UpdateTableValues(4, updateRampValues);
        }
        /// <summary>
        /// Copies each row's AC/DC choice by name from another table; rows that changed rebuild
        /// their graphics and layout. A row missing from the source becomes DC, because
        /// GetGeneratorACProperty then returns false.
        /// </summary>
        public void SetGeneratorACProperty(GeneratorTable sourceGenTable)
        {
            foreach (Generator generator in generatorlist)
            {
                bool newAcProperty = sourceGenTable.GetGeneratorACProperty(generator.GEN_NAME_ID);
                if(generator.m_isAC != newAcProperty )
                {
                    generator.m_isAC = newAcProperty;
                    generator.ReGenerateTheGraphics(newAcProperty);
                    generator.OnParentResize(Size.Width);
                }
            }            
        }

        /// <summary>
        /// Maps row names to AC flags for rows of the given TYPE.
        /// </summary>
        public Dictionary<String, bool> getGenIsAcList(string deviceType)
        {
            Dictionary<string, bool> list = new Dictionary<string, bool>();
            foreach (Generator generator in generatorlist)
            {
                if (generator.TYPE == deviceType)
                {
                    list.Add(generator.GEN_NAME_ID, generator.m_isAC);
                }
            }
            return list;
        }


        /// <summary>
        /// Returns false when no row has that name.
        /// </summary>
        public bool GetGeneratorACProperty(string genId)
        {
            bool resp = false;
            foreach (Generator generator in generatorlist)
            {
                if (generator.GEN_NAME_ID == genId)
                {
                    return generator.m_isAC;
                }
            }
            return resp;
        }

        public List<GeneratorType> GetCurrentGeneratorList()
        {
            List<GeneratorType> currentGeneratorList = new List<GeneratorType>();
            foreach (Generator gen in generatorlist)
            {
                // Wraps each row through GeneratorTypeFactory in table order.
                currentGeneratorList.Add(GeneratorTypeFactory.Create(gen));
            }
            return currentGeneratorList;
        }

        public List<Generator> GetGeneratorList()
        {
            // Returns the field itself, so changes made by callers affect this table.
            return generatorlist;
        }

        #endregion

        #region Generator State - Running, Measuring 
        /// <summary>
        /// On output start, the saved live set is restored and highlighted if it survived; then
        /// active displayable rows switch to their output state.
        /// </summary>
        public void OnOutputGenerationActive()
        {
            UpdateLivePropertyListCopy();
            if (livePropertyListCopy.Count > 0)
            {
                RestorelivePropertyList();
                PropertyReselectInRunningState();
            }
            foreach (Generator generator in generatorlist)
            {
                if (generator.ACTIVE == true)
                {
                    if (generator.MODE == GeneratorModeEnum.NORMAL ||
                        generator.MODE == GeneratorModeEnum.PARALLEL_MASTER ||
                        generator.MODE == GeneratorModeEnum.CHAIN_MASTER)
                    {
                        generator.OnOutputGenerationActive();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the property lists of active displayable rows only.
        /// </summary>
        public void ClearGeneratorTable()
        {
            foreach (Generator generator in generatorlist)
            {
                if (generator.ACTIVE == true)
                {
                    if (generator.MODE == GeneratorModeEnum.NORMAL ||
                        generator.MODE == GeneratorModeEnum.PARALLEL_MASTER ||
                        generator.MODE == GeneratorModeEnum.CHAIN_MASTER)
                    {
                        generator.ClearPropertyList();
                    }
                }
            }
        }

        /// <param name="active">new enabled/disabled state for this generator table</param>
        /// <returns>the previous state of the table view</returns>
        public bool SetTableViewActive(bool active)
        {
            // Returns the previous Enabled value so a caller can restore it later.
            bool oldState = Enabled;
            Enabled = active;
            return oldState;
        }
        #endregion
    }
}
