using System;


namespace SverkerDLL.CANOpen
{
    /// <summary>
    /// Positions in the string array that execute takes: [0] is not read, then "RD" or "WR", the
    /// module name, the data and an extra value.
    /// </summary>
    enum parameters { COMMAND_NAME = 0, COMMAND_TYPE, MODNAME, DATA, EXTRA }

    /// <summary>
    /// Base for bus parameter commands: subclasses set index/subindex, execute builds an SDO, and
    /// TranslateSDO copies it into CanSDO.
    /// </summary>
    abstract class Command
    {
        #region Common

        protected CanbusManager busManager;
        protected SystemDictionary systemDic;
        /// <summary>
        /// Static, so all commands share one bus wrapper created by the first constructor.
        /// </summary>
        protected static AccessWrapperCanbus CanWrapper;
        protected string description;
        protected SDOObject sdo;
        protected NodeID nodeid;
        protected CanID canid;
        protected UInt32 index = 0;
        protected uint subindex = 0;
        public AccessWrapperCanbus.CanSendSdoMsg CanSDO;
        protected int data = 0;

        public Command()
        {
            busManager = CanbusManager.Instance;
            systemDic = SystemDictionary.Instance;
            if (CanWrapper == null)
            {
                CanWrapper = new AccessWrapperCanbus();
            }
            CanSDO.tx_length = SystemSettings.SDO_TX_LENGTH;
            CanSDO.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            // Check-abort is the base mode; reads OR in the wait flag, which stays set for later
            // sends on the same instance.
            CanSDO.mode = AccessWrapperCanbus.CAN_TX_MODE_CHECK_ABORT;
            CanSDO.sdo_cmd = SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
        }

        public void SetSubIndex(int subindex)
        {
            CanSDO.sdo_subindex = (uint)subindex;
            this.subindex = (uint)subindex;
        }

        public void SetTimeOut(uint time_out_ms)
        {
           CanSDO.rx_time_out_ms = time_out_ms;
        }

        public int SendSDO()
        {
            // Sends whatever CanSDO currently holds, so execute or TranslateSDO must run first.
            return CanWrapper.CanSendSDO(ref CanSDO);
        }

        public int SendSDO(int sdo_data)
        {
            CanSDO.sdo_data = sdo_data;
            return CanWrapper.CanSendSDO(ref CanSDO);
        }

        public int ReadSDO()
        {
            // A read waits for the reply; the wait flag is never cleared afterwards.
            CanSDO.mode |= AccessWrapperCanbus.CAN_TX_MODE_WAIT;
            return CanWrapper.CanSendSDO(ref CanSDO);
        }

        public int ReadSDO(int sdo_data)
        {
            CanSDO.sdo_data = sdo_data;
            CanSDO.mode |= AccessWrapperCanbus.CAN_TX_MODE_WAIT;
            return CanWrapper.CanSendSDO(ref CanSDO);
        }



        /// <summary>
        /// Translate SDO (Generic) SDO-> CANBUS
        /// The CANBUS object contains addressing and a 'value' (data)
        /// </summary>
        /// <param name="Data"></param>
        public void TranslateSDO(int Data)
        {
            CanSDO.tx_can_id = canid;
            CanSDO.sdo_index = index;
            CanSDO.sdo_subindex = subindex;
            CanSDO.sdo_data = Data;

			// Uploads also need the wait flag in mode.
			if (CanSDO.sdo_cmd == SystemSettings.SDO_UPLOAD_SERVICE_CODE)
			{
                CanSDO.mode |= AccessWrapperCanbus.CAN_TX_MODE_WAIT;
			}
        }

        /// <summary>
        /// Translates a SDO object to CANBUS
        /// </summary>
        /// <param name="sdo">SDOObject</param>
        public void TranslateSDO(SDOObject sdo)
        {
            // Overwrites the service code set in the constructor with the SDO's own.
            CanSDO.tx_can_id = new CanID(sdo.CANID);
            CanSDO.sdo_cmd = sdo.SERVICE;
            CanSDO.sdo_index = sdo.INDEX;
            CanSDO.sdo_subindex = sdo.SUBINDEX;
            CanSDO.sdo_data = sdo.DATA;

            if (CanSDO.sdo_cmd == sdo.SDO_UPLOAD_SERVICE_CODE)
            {
                CanSDO.mode |= AccessWrapperCanbus.CAN_TX_MODE_WAIT;
            }
        }

        #endregion

        #region Abstract methods

        public abstract void execute(string[] strArr);

        public abstract void execute(object param);

        #endregion
    }
}
