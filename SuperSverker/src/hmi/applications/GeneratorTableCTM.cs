/*
 * Keeps one shared value, generatorValue, and writes it into the RMS entry of every selected
 * generator's property list. The constructor prepares the connection for physical generator 1
 * only, always takes U1, and, when U1 is in voltage mode, also takes non-supply current-mode
 * generators among U2 to U4, raising the RMS ceiling to 900. Keypad callbacks set, raise or lower
 * generatorValue under writeLock and push it through NotifyListenersForTableUpdate, which copies
 * each generator's property list, replaces one entry and hands the result to WriteGeneratorTable.
 * Reset zeroes the RMS and phase entries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using SverkerDLL.Database;
using SverkerDLL;
using SuperSverker.hmi.tools;
using SuperSverker.hmi.tools.Keypad;
using SuperSverker.Messages;



namespace SuperSverker.hmi.applications {
    public class GeneratorTableCTM : UserControl {
        #region Private member variables
        /// <summary>
        /// Positions in each generator's property string list; NotifyListenersForTableUpdate
        /// replaces the entry at one of these positions.
        /// </summary>
        public const int PROPERTY_INDEX_RMS = 1;
        public const int PROPERTY_INDEX_PHASE = 2;
        public const int PROPERTY_INDEX_FREQUENCY = 3;
        /// <summary>
        /// Default RMS ceiling; the constructor raises it to 900 when U1 runs in voltage mode.
        /// </summary>
        public const int PROPERTY_MAX_RMS = 300;
        /// <summary>
        /// Limit clamps each knob step to between GENERATOR_STEP and GENERATOR_STEP_MAX_UP.
        /// </summary>
        public const double GENERATOR_STEP = 0.1;
        public const double GENERATOR_STEP_MAX_UP = 10.0;
        public const double GENERATOR_STEP_MAX_DOWN = 20.0;
        private string applicationName;
        private uint worksheet;
        private Panel view_panel;
        private BaseProperty propertyInFocus;
        private Generator generatorInFocus;
        public IMenuView owner;

        private List<GeneratorCTM> generatorlist;
        /// <summary>
        /// Properties currently highlighted; RefreshTable restores their colours and empties the
        /// list.
        /// </summary>
        private List<BaseProperty> livePropertyList;

        private GenericToolsForm<KeypadUi> keypad;
        private IDatabase dataBase;
        /// <summary>
        /// Keyed by generator NAME; only these generators are written, and WriteGeneratorTable
        /// throws for any other key.
        /// </summary>
        private Dictionary<string, GeneratorBase> generators;
        private double generatorValue;
        private List<string> GeneratorNames;

        public uint propertyMaxRms;
        /// <summary>
        /// Guards generatorValue in the three keypad callbacks so a read, change and write is not
        /// interleaved with another callback.
        /// </summary>
        private object writeLock;

        #endregion

        #region Constructors

        public GeneratorTableCTM(IMenuView owner, String applicationName, uint worksheet) {

            generatorlist = new List<GeneratorCTM>();
            livePropertyList = new List<BaseProperty>();
            generators = new Dictionary<string, GeneratorBase>();
            List<GeneratorBase> genlist;
            // Generators with any other name are ignored by the selection loop below.
            GeneratorNames = new List<string>() { "U1", "U2", "U3", "U4" };
            writeLock = new object();

            this.applicationName = applicationName;
            this.worksheet = worksheet;
            dataBase = DeviceDatabase.Instance;

            this.owner = owner;

            genlist = dataBase.GetActiveGenerators();
            bool Is2500 = false;
            propertyMaxRms = PROPERTY_MAX_RMS;
            /*Temporary code until a supply generator config exists*/
            /*Only create and active U1*/
            List<uint> OnlyU1Physical = new List<uint>();
            // Physical generator 1 is the only entry passed to ConnectionDependentPrep.
            OnlyU1Physical.Add(1);
            dataBase.ConnectionDependentPrep(OnlyU1Physical);
            /*Save handset values to a registry*/
            Utilities.SaveWSToRegistry(applicationName);


            foreach (GeneratorBase gb in genlist) {
            
                if (GeneratorNames.Contains<string>(gb.NAME)) {
                    if (gb.NAME == "U1") {
                        // Each kept generator is switched to this table's worksheet before it is
                        // stored.
                        gb.setCurrentWorksheet(true, worksheet, true);
                        generators.Add(gb.NAME, gb);//Only U1
                        // U1 in voltage mode raises the RMS ceiling to 900 and lets current
                        // generators join in the branch below.
                        if (gb.MODE == GeneratorModeEnum.GEN_VOLTAGE) {
                            Is2500 = true;
                            propertyMaxRms = 900;
                        }
                    }
                    // Is2500 is only true once U1 has been handled, so only current generators
                    // enumerated after U1 in genlist are added.
                    if (gb.NAME != "U1" && gb.MODE == GeneratorModeEnum.GEN_CURRENT && gb.IS_SUPPLY == false){
                        if (Is2500) //Only connected for CTM
                        {
                            gb.setCurrentWorksheet(true, worksheet, true);
                            generators.Add(gb.NAME, gb);
                           
                        }
                    }

                }
            }

            // A non-empty dictionary always contains U1, because other generators are added only
            // after U1 sets Is2500.
            if (generators.Count > 0) {
                List<string> p_list = generators["U1"].getPropertyList(false);
                generatorValue = Convert.ToDouble(p_list.ElementAt<string>(1));
            }
            Reset();

        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Writes 0 to both the RMS and phase entries of every selected generator; with no
        /// generators, nothing is written.
        /// </summary>
        public void Reset() {
            generatorValue  = 0;
            NotifyListenersForTableUpdate(generators, PROPERTY_INDEX_RMS, generatorValue);
            NotifyListenersForTableUpdate(generators, PROPERTY_INDEX_PHASE, 0);

        }
        /// <summary>
        /// The setter ignores its value; generatorValue changes only through Reset and the keypad
        /// callbacks.
        /// </summary>
        public double GeneratorVoltage {
            get { return generatorValue; }
            set { }
        }

        public IDatabase GetDatabase() {
            return dataBase;
        }
        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }

        protected override void OnResize(System.EventArgs e) {
            base.OnResize(e);

        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The sender must be a Generator, or the cast throws; nothing happens unless
        /// GeneratorSelectedListener has a subscriber.
        /// </summary>
        private void EventListener_GeneratorSelected(object sender, FocusEventArgs evt) {
            Generator g = (Generator)sender;

            GeneratorSelectedEventArgs ea = new GeneratorSelectedEventArgs(evt.Selected, g.GEN_NAME_ID);
           

            if (null != GeneratorSelectedListener)
            {
                g.ACTIVE = evt.Selected;//to avoid recursive call when modify ga.ACTIVE

                if (owner.IsDeviceInRunningState() == false)
                {

                    // With the device idle, the new selection is stored in the database before
                    // listeners are told and the table is redrawn.
                    dataBase.SetActiveGenerators(g.ACTIVE, g.GEN_NAME_ID);
                    GeneratorSelectedListener(this, ea);
                    RefreshTable();
                }
                else
                {
                    // While the device is running, the selection just applied is reversed, so the
                    // click has no lasting effect.
                    g.ACTIVE = !g.ACTIVE; 

                    RefreshTable();
                }
            }
        }

        /// <summary>
        /// Example: a list of "0","10","0","50" with propertyIndex 1 and value 25 becomes
        /// "0","25","0","50"; an index past the end leaves an unchanged copy.
        /// </summary>
        private void NotifyListenersForTableUpdate(Dictionary<string, GeneratorBase> generators, int propertyIndex, double value) {
                    Dictionary<string, List<string>> tmpDict = new Dictionary<string, List<string>>();

                    List<string> tmplist;
                    int numberOfElements;
                    foreach (KeyValuePair<string, GeneratorBase> pair in generators) {
                        tmplist = pair.Value.getPropertyList(false);
                        numberOfElements = tmplist.Count();
                        List<string> newTmpList = new List<string>();
                        for (int i = 0; i < numberOfElements; i++)
                        {
                            if (i == propertyIndex) {
                                // Convert.ToString formats the number with the current culture.
                                newTmpList.Add(Convert.ToString(value));
                            }
                            else
                            {
                                newTmpList.Add(tmplist.ElementAt<string>(i));
                            }
                        }
                        tmpDict.Add(pair.Key, newTmpList);
                    }
                    WriteGeneratorTable(tmpDict);
        }

        /// <summary>
        /// Returns true only if every write succeeds; after the first failure, &amp;&amp; skips
        /// writeProperties for the remaining generators.
        /// </summary>
        private bool WriteGeneratorTable(Dictionary<string, List<string>> generatorData) {
            bool ret = true;

            foreach (KeyValuePair<string, List<string>> pair in generatorData) {
                if (generators.Keys.Contains(pair.Key)) {
                    ret = ret && generators[pair.Key].writeProperties(applicationName, worksheet, pair.Value);
                }
                else {
                    // Only keys present in generators may be written.
                    throw new Exception("Error: Illegal generator");
                }
            }
            return ret;
        }

        #endregion

        #region Class events
        public event GeneratorUpdateEventHandler TableUpdateListener;
        /// <summary>
        /// Raised from the selection handler, and that handler does nothing while this event has no
        /// subscriber.
        /// </summary>
        public event GeneratorSelectedEventHandler GeneratorSelectedListener;
        public event EventHandler GeneratorPropertySelectedListener;

        #endregion
        #region UserControl Methods
        public UserControl MySelf {
            get { return this; }
        }

        /// <summary>
        /// Method to redraw the table from waiting on stop event
        /// </summary>
        public void RefreshTable() {
            // Each highlighted property gets its active colour back and is deselected before the
            // list is emptied for the next use.
            foreach (BaseProperty bp in livePropertyList)
            {
                bp.BackColor = bp.CurrentActiveColor;
                bp.Selected = false;
            }
            livePropertyList.Clear();
            Refresh();
        }

        #endregion
        #region Callback implementation

        /// <summary>
        /// Callback from keyPadForm function clsPopupSingleEntry  for edit mode entry from touch screen
        /// </summary>
        /// <param name="voltage">double container of value from keypad</param>
        public void Callback_SetVoltage(double voltage)
        {

            // The new value is stored and written inside the same lock, so a concurrent step
            // cannot write a stale value.
            lock (writeLock)
            {
                generatorValue = voltage;
                NotifyListenersForTableUpdate(generators, PROPERTY_INDEX_RMS, generatorValue);
            }
            
        }

        /// <summary>
        /// Callback when users presses up key on keypad using keyPad => HoopleEDI or refreshtoolText
        /// </summary>
        /// <param name="value">double value current intensity factor</param>
        /// <param name="factor">10% low limit factor for RAMP, 1 else</param>
        /// <param name="userLimit">Voltage user Limit</param>
        public void Callback_IncreaseUserKnob(object value, double factor, double userLimit, double userVoltageLimitForCurrent)
        {
            lock (writeLock)
            {
                // Steps by Limit(factor × value) and caps at propertyMaxRms; for example 50 with
                // factor 0.1 gives a step of 5, so 55, and 0 gives the minimum step of 0.1.
                generatorValue = Math.Min(propertyMaxRms, (generatorValue += Limit(factor * generatorValue)));

                // A userLimit of 0 or below means no user limit is applied.
                if (userLimit > 0)
                {
                    generatorValue = Math.Min(userLimit, generatorValue);
                }
                // Same rule: a value of 0 or below skips this limit.
                if (userVoltageLimitForCurrent > 0) //Limit by user RMS setting
                {
                    generatorValue = Math.Min(userVoltageLimitForCurrent, generatorValue);
                }

                NotifyListenersForTableUpdate(generators, PROPERTY_INDEX_RMS, generatorValue);
            }
            }

        /// <summary>
        /// Callback when users presses down key on keypad using keyPad => HoopleEDI or refreshtoolText
        /// </summary>
        /// <param name="value">double value current intensity factor</param>
        /// <param name="factor">10% low limit factor for RAMP, 1 else</param>
        /// 
        public void Callback_DecreaseUserKnob(object value, double factor) {
            lock (writeLock)
            {
                // The step is at least 0.1 and at most 10, and the result never drops below 0; for
                // example 0.05 becomes 0.
                generatorValue = Math.Max(0, generatorValue -= Limit(factor * generatorValue));

                NotifyListenersForTableUpdate(generators, PROPERTY_INDEX_RMS, generatorValue);
            }
        }
        /// <summary>
        /// Private callback function to modify user input intensity factor values for ramp up and down
        /// for keypad conctrols
        /// </summary>
        /// <param name="value">double cont.</param>
        /// <returns>double cont.</returns>
        public double Limit(double value) {

            const double step = GENERATOR_STEP;
            const double maxUp = GENERATOR_STEP_MAX_UP;

            return ((value > maxUp) ? maxUp : (value < step ? step : value));
        }


        #endregion

        /// <summary>
        /// Forwards the notice to each generator in generatorlist that is active and in voltage
        /// mode.
        /// </summary>
        public void OnOutputGenerationActive()
        {
            foreach (GeneratorCTM gen in generatorlist)
            {
                if (gen.ACTIVE && gen.MODE == GeneratorModeEnum.GEN_VOLTAGE)
                {
                    gen.OnOutputGenerationActive();
                }
            }
        }




    }
}
