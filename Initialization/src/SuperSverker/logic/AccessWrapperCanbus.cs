using System;
using System.Runtime.InteropServices;
using Halloween;

namespace SuperSverker.logic
{
    /// <summary>
    /// Thin wrapper over the SShw CAN calls. CANOpen is static, so one open bus is shared by every
    /// instance until CANWrapper_StopController clears the flag.
    /// </summary>
    public class AccessWrapperCanbus
    {
        private static bool CANOpen = false;

        private Halloween.CAN.sPCCanMsg can_msg;
        private CanStatus CANstat;
        public AccessWrapperCanbus()
        {
            // Later instances must not reopen the bus. The flag is set only after Open_CAN
            // succeeds, so after a failed open the next instance tries again.
            if (CANOpen)
            {
                return; 
            }
            // Opens channel 0 at 250 kbit/s. A negative result is a driver error code and is
            // carried in the exception text.
            int retVal = SShw.Open_CAN(0, Halloween.CAN.HiCOCAN_baudrates.HiCOCAN_BAUD250K);
            if (retVal < 0)
            {
                throw new Exception("Open CAN-bus error: " + retVal);
            }
            else
            {
                CANOpen = true;   
            }
        }

        /// <summary>
        /// Initialise a can bus interface
        /// taken from CANOpenAccessWrapper
        /// </summary>
        /// <returns></returns>
        public bool CANWrapper_CreateCANAccess()
        {
            return true;
        }

        /// <summary>
        /// Changes the baud rate of the channel and passes CAN_SetBaud's result through.
        /// </summary>
        public int CANWrapper_initInterface(Halloween.CAN.HiCOCAN_baudrates baudrate)
        {
            return SShw.CAN_SetBaud(baudrate);
        }

        // add subscriber
        public static uint CANWrapper_PdoSubscribe(string queue_name, Subscibers subs)
        {
            // Only the first subs.index entries of the 16-slot PdoCmds array are filled, so the
            // count is passed with it.
            return SShw.CAN_PdoSubscribe(queue_name, subs.PdoCmds, subs.index);
        }
        // close subscribers
        public static uint CANWrapper_PdoUnSubscribe(uint h_p2p_q)
        {
            return SShw.CAN_PdoUnSubscribe(h_p2p_q);
        }

        /// <summary>
        /// entry_mode takes one of the SUBSCRIBE_ENTRY_* values below.
        /// </summary>
        public static void CANWrapper_PdoSubscribeEnable(uint h_p2p_q, uint entry_mode)
        {
            SShw.CAN_PdoSubscribeEnable(h_p2p_q, entry_mode);
        }

        /// <summary>
        /// Sends SDOmsg as an 11-bit data frame. With CAN_TX_MODE_WAIT set, the reply is copied
        /// back into the rx fields of SDOmsg. A reply with bit 0x80 set in MDL returns -2 in place
        /// of the driver's value.
        /// </summary>
        public int CanSendSDO(ref CanSendSdoMsg SDOmsg)
        {
            this.can_msg.ff = 0; // set to 11 bit
            this.can_msg.rtr = 0; // set to not a RTR message

            this.can_msg.id = (short)SDOmsg.tx_can_id.VALUE;
            this.can_msg.dlc = (byte)SDOmsg.tx_length;
            // The command goes in bits 0-7, the index in bits 8-23 and the subindex in bits 24-31.
            // For example, cmd 0x40, index 0x1002 and subindex 0 give 0x00100240. A subindex of
            // 0x80 or more makes MDL negative.
            this.can_msg.MDL = ((int)SDOmsg.sdo_subindex << 24) | ((int)SDOmsg.sdo_index << 8) | ((int)SDOmsg.sdo_cmd) | 0;
            this.can_msg.MDH = SDOmsg.sdo_data;

            int retVal = SShw.CAN_Send2(ref this.can_msg, SDOmsg.mode, SDOmsg.rx_time_out_ms);

            // In case that response was checked; let retVal decide returned data
            if ((SDOmsg.mode & CAN_TX_MODE_WAIT) != 0)
            {
                // The driver writes the reply into can_msg, so these copies hold reply data only
                // when the wait bit was set.
                SDOmsg.rx_can_id = new SuperSverker.logic.CANOpen.CanID((uint)this.can_msg.id);
                SDOmsg.rx_length =  this.can_msg.dlc;
                SDOmsg.MDL = this.can_msg.MDL;
                SDOmsg.MDH = this.can_msg.MDH;

                // SDO error transfer (=SDO abort)
                if ((SDOmsg.MDL & 0x80) == 0x80)
                {
                    retVal = -2;
                }
            }
            
            return retVal;   
        }

        public struct CanSendSdoMsg             // the SDO CAN messages
        {
            /*
             * mode son from 0x04 can be selected by adding the following bits:
             * - CAN_TX_MODE_NORESP no response (buffered message)
             * - CAN_TX_MODE_WAIT   messsage response to be awaited
             * - CAN_TX_MODE_CHECK_ABORT error check
             */
            public uint mode;                        // Transmit/response request mode
            public uint rx_time_out_ms;
            public SuperSverker.logic.CANOpen.CanID tx_can_id;        // CAN id of message to transmit
            public uint tx_length;                   // length of the tx CAN data (1-8 bytes)
            public uint sdo_cmd;                     // sdo_cmd for the SDO message
            public int sdo_data;                     // sdo_data high part (four upper bytes)
            public uint sdo_index;                   // sdo_index for SDO message
            public uint sdo_subindex;                // sdo_subindex for SDO message
            public SuperSverker.logic.CANOpen.CanID rx_can_id;           // CAN id of message received
            public uint rx_length;                   // length of the rx CAN data (1-8 bytes)
            public int MDL;                          // sdo_data low part (four lower bytes)
            public int MDH;                          // sdo_data high part (four upper bytes)
        }

        /// <summary>
        /// Full status filled by CANWrapper_GetStatus from the reduced CanStatus. The two
        /// ByValArray fields marshal as NB_TX_PRIORITIES (3) entries.
        /// </summary>
        public struct CanStatusParameters
        {
            public uint currentRxMsg;
            public uint maxRxMsg;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NB_TX_PRIORITIES)] 
            public uint[] currentTxMsg;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NB_TX_PRIORITIES)] 
            public uint[] maxTxMsg;
            public WinceBusStateType BusState;
            public WinceCtrlStateType CtrlState;
            public uint RxDiscarded;    // counter for discarded (received messages) due to no space in buffer
            public uint RxLost;         // counter for lost (received messages) due to over-running
            public uint FilteredOut;    // counter for filtered out (down) messages
            public uint TotalReceived;  // counter total received messages
            public uint TotalSent;      // counter total sent out messages
            public uint CANTEC;         // Transmit Error Counter
            public uint CANREC;         // Receive Error Counter

            /// <summary>
            /// buffer_size sets the length of both tx arrays. Marshalling expects NB_TX_PRIORITIES
            /// entries.
            /// </summary>
            public CanStatusParameters(uint buffer_size)
            {
                this.currentRxMsg = this.maxRxMsg = 0;
                this.BusState = WinceBusStateType.ACTIVE;
                this.CtrlState = WinceCtrlStateType.STOPPED;
                this.RxDiscarded = this.RxLost = this.FilteredOut = this.TotalReceived = this.TotalSent = this.CANTEC = this.CANREC = 0;
                this.currentTxMsg = new uint[buffer_size];
                this.maxTxMsg = new uint[buffer_size];
            }
        }

        // WinCE "reduced" status struct
        public struct CanStatus
        {
            /// <summary>
            /// Field order and sizes must match the buffer written by CAN_Status, because it is
            /// read back with Marshal.PtrToStructure.
            /// </summary>
            public uint total_tx;
            public uint total_rx;
            public uint filtered_out_rx;
            public byte bus_state;
            public byte nr_tx_errors;
            public byte nr_rx_errors;            
        }
        // BUS state read "copy"
        public enum WinceBusStateType : uint
        {
            ACTIVE = 0x00,
            ERROR_ACTIVE_WARNED = 0x01,
            ERROR_PASSIVE = 0x02,
            BUS_OFF = 0x03
        }

        // CTRL state read "copy"
        public enum WinceCtrlStateType : uint
        {
            STOPPED = 0x00,
            STARTED = 0x01
        }

        // Reception subscriber types
        public class Subscibers
        {
            /// <summary>
            /// Number of filled entries, which is also the next free slot.
            /// </summary>
            public int index = 0; // tell how many cmds collected
            public uint[] PdoCmds;

            public Subscibers()
            {
                // 16 should cover most cases, but more can increase the buffers in Halloween
                PdoCmds = new uint[16];
            }

            /// <summary>
            /// Puts pdo in the upper 16 bits and cmd in the lower 16, so pdo 0x0180 with cmd 0x0002
            /// gives 0x01800002. Returns false once 16 entries are held. The 16 here must equal the
            /// array size set in the constructor.
            /// </summary>
            public bool Add(ushort pdo, ushort cmd)
            {
                int maxEntries = 16;

                if (this.index >= maxEntries)
                    return false;

                PdoCmds[index++] = (((uint)pdo << 16) | cmd);

                return true;
            }
        }

        /// <summary>
        /// Returns 1 on success. Otherwise it returns the negative driver code and leaves canStatus
        /// unchanged.
        /// </summary>
        public int CANWrapper_GetStatus(ref CanStatusParameters canStatus)
        {
            int retVal;
            // The buffer is sized from the CanStatus layout and is freed on both paths below.
            IntPtr CanStatIntPtr = Marshal.AllocHGlobal(Marshal.SizeOf(CANstat));
            if ((retVal = SShw.CAN_Status(CanStatIntPtr)) >= 0)
            {
                CANstat = (CanStatus)Marshal.PtrToStructure(CanStatIntPtr, typeof(CanStatus));

                // Only the top two bits of bus_state are used: 0 is active, 1 is error passive,
                // and 2 or 3 is bus off. ERROR_ACTIVE_WARNED is never produced here.
                switch (CANstat.bus_state >> 6)
                {
                    case 0x00: 
                        canStatus.BusState = WinceBusStateType.ACTIVE; 
                        break;
                    case 0x01: 
                        canStatus.BusState = WinceBusStateType.ERROR_PASSIVE; 
                        break;
                    case 0x02: 
                    case 0x03: 
                        canStatus.BusState = WinceBusStateType.BUS_OFF; 
                        break; 
                } 

                canStatus.FilteredOut = CANstat.filtered_out_rx; 
                canStatus.TotalReceived = CANstat.total_rx; 
                canStatus.TotalSent = CANstat.total_tx; 
                canStatus.CANTEC = CANstat.nr_tx_errors; 
                canStatus.CANREC = CANstat.nr_rx_errors; 
 
                // Not in the Halloween SDK 
               canStatus.currentRxMsg = 0; 
               canStatus.maxRxMsg = 0; 
               canStatus.CtrlState = AccessWrapperCanbus.WinceCtrlStateType.STARTED; 
               canStatus.RxDiscarded = 0; 
               canStatus.RxLost = 0; 
               // These arrays are empty, not NB_TX_PRIORITIES long, so callers must check their
               // length before indexing.
               canStatus.currentTxMsg = new uint[0];       
               canStatus.maxTxMsg = new uint[0];           

                // Any non-negative driver result is reported as 1.
                retVal = 1;
            } 
            Marshal.FreeHGlobal(CanStatIntPtr);
			CanStatIntPtr = IntPtr.Zero; 
            return retVal;
        }

        /// <summary>
        /// Returns -1 if the bus is not open. The flag is cleared before Close_CAN, so the next
        /// constructor reopens the bus even if the close fails.
        /// </summary>
        public int CANWrapper_StopController()
        {
            if (!CANOpen)
            {
                return -1;
            }
            else
            {
                CANOpen = false;
                return SShw.Close_CAN();
            }
        }

        /// <summary>
        /// Bit flags that are OR-ed into CanSendSdoMsg.mode. CanSendSDO itself tests only the WAIT
        /// bit.
        /// </summary>
        public const int CAN_TX_MODE_NORESP = 0x00;			// Response = buffered message
        public const int CAN_TX_MODE_WAIT = 0x02;			// Tell that a response msg is to be received
        public const int CAN_TX_MODE_CHECK_ABORT = 0x04;	// Enable error frame check

        /* For the PDO subscription once the subs are created; still disabled */
        public const uint SUBSCRIBE_ENTRY_DISABLED		= 0U;
        public const uint SUBSCRIBE_ENTRY_ENABLED		= 1U;
        public const uint SUBSCRIBE_ENTRY_PROMISCIOUS	= 2U;
        /** end subscribe mode definitions */

        public struct CanFilterConfig
        {
            public uint cfgType;
            public uint id_extended;
            public uint id;
            public uint mask_extended;
            public uint mask;
            public uint rxPriority;
            public uint fEnabled;
        }

        /* Priority (queue selection) on transmission */
        public const int NB_TX_PRIORITIES = 3;
    }
}
