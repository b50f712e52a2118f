/*
 * Base for CANopen SDO commands. A subclass's execute parses a command and fills the CanSDO
 * message through TranslateSDO, and the caller then sends it with SendSDO or ReadSDO. All
 * instances share one static AccessWrapperCanbus, created by the first command built. CanSDO is
 * passed by ref, so when a reply is awaited CanSendSDO writes the reply id, length and data back
 * into it.
 */
using System;
using SverkerDLL;

namespace SuperSverker.logic.CANOpen
{
    abstract class Command
    {
        protected CanbusManager busManager = CanbusManager.Instance;
        protected SystemDictionary systemDic = SystemDictionary.Instance;
        protected static AccessWrapperCanbus CanWrapper;

        protected string description;
        protected SDOObject sdo;
        protected NodeID nodeid;
        protected CanID canid;

        protected uint index;
        protected int subindex;
        protected int data;

        public AccessWrapperCanbus.CanSendSdoMsg CanSDO;

        /// <summary>
        /// Starts from the SystemSettings default length, timeout and download service code. Index,
        /// subindex and CAN id are left for SetSubIndex or TranslateSDO.
        /// </summary>
        public Command(uint mode)
        {
            if (CanWrapper == null)
                CanWrapper = new AccessWrapperCanbus();

            // default SDO length
            CanSDO.tx_length = SystemSettings.SDO_TX_LENGTH;

            // default value of the timeout
            CanSDO.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            
            CanSDO.mode = mode;

            CanSDO.sdo_cmd = SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
        }
        
        // Default to error frame checking
        public Command()
            : this(AccessWrapperCanbus.CAN_TX_MODE_CHECK_ABORT)
        {

        }

        public abstract void execute(string[] subCmds);
        public abstract void execute(object param);
        
        public void SetSubIndex(int subindex)
        {
            CanSDO.sdo_subindex = (uint)subindex;
            this.subindex = subindex;
        }

        public void SetTimeOut(uint time_out_ms)
        {
            CanSDO.rx_time_out_ms = time_out_ms;
        }

        public void AddMode(uint mode)
        {
            // Mode bits are only ever ORed in this class. Once WAIT has been set by ReadSDO or
            // TranslateSDO, it stays set for later sends on the same command.
            CanSDO.mode |= mode;
        }

        // Entries for response reply should be set by the assocaiated command
        public int SendSDO()
        {
            return CanWrapper.CanSendSDO(ref CanSDO);
        }

        public int SendSDO(UInt32 sdo_data)
        {
            // The cast keeps the bit pattern, so values above int.MaxValue become negative but
            // reach the high data word unchanged.
            CanSDO.sdo_data = (int)sdo_data;
            return CanWrapper.CanSendSDO(ref CanSDO);
        }

        public int ReadSDO()
        {
            CanSDO.mode |= AccessWrapperCanbus.CAN_TX_MODE_WAIT;
            return CanWrapper.CanSendSDO(ref CanSDO);
        }

        /// <summary>
        /// Allows UInt32 data (where negative signs doesn't exist...)
        /// </summary>
        /// <param name="sdo_data"></param>
        /// <returns></returns>
        public int ReadSDO(UInt32 sdo_data)
        {
            CanSDO.sdo_data = (int)sdo_data;
            CanSDO.mode |= AccessWrapperCanbus.CAN_TX_MODE_WAIT;
            return CanWrapper.CanSendSDO(ref CanSDO);
        }

        public void TranslateSDO(SDOObject sdo)
        {
            CanSDO.tx_can_id = new CanID(sdo.CANID);
            CanSDO.sdo_cmd = sdo.SERVICE;
            CanSDO.sdo_index = sdo.INDEX;
            CanSDO.sdo_subindex = sdo.SUBINDEX;
            CanSDO.sdo_data = sdo.DATA;

            // Upload requests read a value from the node, so the reply must be awaited and copied
            // back into CanSDO.
            if (CanSDO.sdo_cmd == sdo.SDO_UPLOAD_SERVICE_CODE)
                CanSDO.mode |= AccessWrapperCanbus.CAN_TX_MODE_WAIT;
        }
    }
}
