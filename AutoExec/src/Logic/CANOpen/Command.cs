using System;
using SystemSettings = SverkerDLL.SystemSettings;

namespace AutoExec.Logic.CANOpen
{
    /// <summary>
    /// Base for the CANopen service commands. execute fills CanSDO from the arguments, and a Send
    /// or Read method then transmits it.
    /// </summary>
    abstract class Command
    {
        #region BUSMANAGER
        /// <summary>
        /// Reference to the buss-manager.
        /// </summary>
        protected CanbusManager busManager;
        /// <summary>
        /// Reference to the system-dictionary.
        /// </summary>
        protected SystemDictionary systemDic;
        #endregion

        /// <summary>
        /// Static, so every command shares one wrapper, created lazily by the first command
        /// constructed.
        /// </summary>
        protected static AccessWrapperCanbus CanWrapper = null;

        /// <summary>
        /// CanID for the command.
        /// </summary>
        protected CanID canid;
        /// <summary>
        /// NodeID for the command.
        /// </summary>
        protected NodeID nodeid;
        /// <summary>
        /// SDO-object for the command.
        /// </summary>
        protected SDOObject sdo;
        /// <summary>
        /// Description of the command.
        /// </summary>
        protected string description;

        /// <summary>
        /// A index of the CANopen OD.
        /// </summary>
        protected UInt32 index;

        /// <summary>
        /// A subindex.
        /// </summary>
        protected Int32 subindex;

        /// <summary>
        /// Data to set or read.
        /// </summary>
        protected Int32 data;

        public AccessWrapperCanbus.CanSendSdoMsg CanSDO;

        /// <summary>
        /// mode is the starting mode word for CanSDO; the subclasses pass CAN_TX_MODE_WAIT (2) or
        /// CAN_TX_MODE_NORESP (0).
        /// </summary>
        public Command(uint mode) 
        {
            busManager = CanbusManager.Instance;
            systemDic = SystemDictionary.Instance;
            // This null check is not locked, so concurrent construction could create more than one
            // wrapper.
            if (CanWrapper == null)
            {
                CanWrapper = new AccessWrapperCanbus();
            }

            // Every command starts as a download with the system timeout and TX length until
            // TranslateSDO or a setter changes it.
            CanSDO.tx_length = SystemSettings.SDO_TX_LENGTH;
            CanSDO.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            CanSDO.mode = mode;
            CanSDO.sdo_cmd = SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
        }

        /// <summary>
        /// Set the subindex
        /// </summary>
        /// <param name="subindex"></param>
        public void SetSubIndex(int subindex)
        {
            CanSDO.sdo_subindex = (uint)subindex;
            this.subindex = subindex;
        }

        public void SetTimeOut(uint time_out_ms)
        {
            CanSDO.rx_time_out_ms = time_out_ms;
        }

        /// <summary>
        /// Bits are only ever ORed in, never cleared, so a reused command keeps earlier mode bits.
        /// </summary>
        public void AddMode(uint mode)
        {
            CanSDO.mode |= mode;
        }

        public int SendSDODataBlockEnd()
        {
            return CanWrapper.CanSendSDODataBlockEnd(ref CanSDO);
        }

        public int SendSDODataBlock()
        {
            return CanWrapper.CanSendSDODataBlock(ref CanSDO);
        }

        public int SendSDO()
        {
            return CanWrapper.CanSendSDO(ref CanSDO);
        }

        public int SendSDOData()
        {
            return CanWrapper.CanSendSDO(ref CanSDO);
        }

        public int SendSDO(UInt32 sdo_data)
        {
            CanSDO.sdo_data = sdo_data;
            return CanWrapper.CanSendSDO(ref CanSDO);
        }

        /// <summary>
        /// ReadSDO ORs CAN_TX_MODE_WAIT into the mode, the same bit TranslateSDO sets for upload
        /// services. It stays set for later sends on this object.
        /// </summary>
        public int ReadSDO()
        {
            CanSDO.mode |= AccessWrapperCanbus.CAN_TX_MODE_WAIT;
            return CanWrapper.CanSendSDO(ref CanSDO);
        }

        public int ReadSDO(UInt32 sdo_data) 
        {
            CanSDO.sdo_data = sdo_data;
            CanSDO.mode |= AccessWrapperCanbus.CAN_TX_MODE_WAIT;
            return CanWrapper.CanSendSDO(ref CanSDO);
        }

        /// <summary>
        /// Copies every field of the SDO object into CanSDO. Fields of the previous command are
        /// overwritten, except the mode bits.
        /// </summary>
        public void TranslateSDO(SDOObject sdo)
        {
            CanSDO.MDL = sdo.MDL;
            CanSDO.MDH = sdo.MDH;
            CanSDO.crc = sdo.CRC;
            CanSDO.bytesLeft = sdo.BYTES_LEFT;
            CanSDO.tx_can_id = new CanID(sdo.CANID);
            CanSDO.sdo_cmd = sdo.SERVICE;
            CanSDO.sdo_index = sdo.INDEX;
            CanSDO.sdo_subindex = sdo.SUBINDEX;
            CanSDO.sdo_data = (UInt32)sdo.DATA;
            // Upload services also get the wait bit, matching ReadSDO.
            if (CanSDO.sdo_cmd == sdo.SDO_UPLOAD_SERVICE_CODE)
            {
                CanSDO.mode |= AccessWrapperCanbus.CAN_TX_MODE_WAIT;
            }
        }

        public abstract void execute(string[] strArr);
        public abstract void execute(object param);
    }
}
