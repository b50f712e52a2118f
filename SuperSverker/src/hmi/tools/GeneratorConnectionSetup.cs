/*
 * Base for generator connection setups. The constructor takes the shared DeviceDatabase and
 * CanOpenManager instances, then calls the virtual initConnection and SetButtonsState in that
 * order. The remaining hooks are empty or return fixed defaults (disabled, VG4 off, supply on and
 * AC) for subclasses to replace.
 */
using System.Windows.Forms;
using SuperSverker.hmi.controls;
using SverkerDLL;
using SverkerDLL.CANOpen;
using SverkerDLL.Database;
using Languages;
using System.Collections.Generic;

namespace SuperSverker.hmi.tools
{
    public class GeneratorConnectionSetup
    {
        protected uint device_type;
        /// <summary>
        /// Stays NORMAL unless a subclass changes it; getMode reports it.
        /// </summary>
        protected GeneratorModeEnum mode = GeneratorModeEnum.NORMAL;
        private SverkerDLL.CANOpen.CanOpenManager canopen;
        protected string masterId;
        protected string slaveId_1;
        protected string slaveId_2;
        protected string slaveId_3;
        protected GeneratorBase slave3SetupBase;

        protected SverkerDLL.Database.DeviceDatabase db;

        /// <summary>
        /// Starts empty; nothing in this class adds to it.
        /// </summary>
        public List<GeneratorBase> setupList = new List<GeneratorBase>();// list of available generator setups

        /// <summary>
        /// Virtual calls here reach the derived overrides before the derived constructor body runs,
        /// so those overrides can use derived field initializers but not state set in that body.
        /// </summary>
        public GeneratorConnectionSetup()
        {
            this.db = DeviceDatabase.Instance;

            this.canopen = CanOpenManager.Instance;

            // db and canopen are assigned first so an overriding initConnection can use them.
            this.initConnection();

            SetButtonsState();
        }

        public virtual GeneratorModeEnum getMode()
        {
            return this.mode;
        }

        public virtual bool enabled()
        {
            return false;
        }

        public virtual void normalClick()
        {
        }

        public virtual void serialClick()
        {
        }

        public virtual void parallelClick()
        {
        }

        public virtual void U4StateChanged(bool state)
        { 
        }

        protected virtual void initConnection()
        {
        }

        public virtual void SetButtonsState()
        {
        }

        public virtual bool getVG4Enabled()
        {
            return false;
        }

        public virtual bool getVG4SupplyState()
        {
            return true;
        }

        /// <summary>
        /// The setter discards its value, so in this class the getter keeps reporting AC.
        /// </summary>
        public virtual bool VG4SupplyTypeAC
        {
            get
            {
                return true;
            }
            set
            {
            }
        }
     }
}
