using SverkerDLL;

namespace SuperSverker.logic
{
    /// <summary>
    /// A binary-input setup being edited by the BI screens, with the registry key it is loaded from
    /// and saved to (under SOFTWARE\Sverker900). BiSetup and GlobalBiSetup are fields, so the
    /// screens change them in place and pass them on by ref.
    /// </summary>
    public class BiSetupWrapper
    {
        private const string REGISTRY_ROOT = "SOFTWARE\\Sverker900\\";

        public BI_SETUP BiSetup;

        /// <summary>
        /// The sequencer's global setup (sensing, voltage level), read from global_reg_key. Only
        /// loaded when global_reg_key is set.
        /// </summary>
        public BI_SETUP GlobalBiSetup;

        public string reg_key;
        public string global_reg_key;

        public BI_SETUP_MODE WorkingMode { get; set; }

        public BiSetupWrapper(string key)
            : this(key, BI_SETUP_MODE.BI_SETUP_TABLE)
        {
        }

        public BiSetupWrapper(string key, BI_SETUP_MODE mode)
        {
            reg_key = key;
            WorkingMode = mode;
            BiSetup = new BI_SETUP();
            BiSetup.Reg2val(REGISTRY_ROOT + key);
        }

        /// <summary>
        /// A copy of one sequencer state's setup; the global part is read from key.
        /// </summary>
        public BiSetupWrapper(string key, ref BI_SETUP setup, BI_SETUP_MODE mode)
        {
            BiSetup = setup;
            WorkingMode = mode;
            global_reg_key = key;
            GlobalBiSetup = new BI_SETUP();
            GlobalBiSetup.Reg2val(REGISTRY_ROOT + key);
        }

        public BiSetupWrapper(ref BI_SETUP setup)
        {
            BiSetup = setup;
            WorkingMode = BI_SETUP_MODE.BI_SETUP_TABLE;
        }

        /// <summary>
        /// Stores the setup with the given timing mode under its own key. A wrapper made from a
        /// copy has no key and is handed back by its caller instead.
        /// </summary>
        public void SaveToRegistry(int timingMode)
        {
            if (reg_key == null)
                return;
            BiSetup.BI_TimingMode = timingMode;
            BiSetup.Save2Reg(REGISTRY_ROOT + reg_key);
        }
    }
}
