/*
 * Thin layer over the SShw CAN calls: it opens the controller once per process, packs SDO request
 * fields into a CAN frame, sends it and unpacks the reply, forwards PDO subscription calls, and
 * turns the raw controller status into a CanStatusParameters record. Every send method reuses the
 * single can_msg field as both request and reply buffer, so sends on one instance must not
 * overlap. The static CANOpen flag ties the constructor and CANWrapper_StopController together:
 * the first instance opens channel 0 at 100 kbit/s, later instances skip that, and stopping clears
 * the flag so the next constructed instance opens it again.
 */
using System;
using Halloween;
using static Halloween.CAN;
using AutoExec.Logic.CANOpen;
using System.Runtime.InteropServices;

namespace AutoExec.Logic
{
    public class AccessWrapperCanbus
    {
        #region Class variables

        /// <summary>
        /// Collects up to five PDO subscription entries; index is both the next free slot and the
        /// entry count handed to CANWrapper_PdoSubscribe.
        /// </summary>
        public class Subscibers
        {
            public int index;
            public uint[] PdoCmds;

            public Subscibers()
            {
                this.PdoCmds = new uint[5];
            }

            public bool Add(ushort pdo, ushort cmd)
            {
                // Once five entries are stored, further adds are refused and return false.
                if (index >= 5)
                    return false;
                // Packs the PDO number into the upper 16 bits and the command into the lower 16,
                // e.g. pdo 0x0181 with cmd 1 gives 0x01810001.
                PdoCmds[index++] = ((uint)pdo << 16) | (cmd);
                return true;
            }
        }

        // Only ever close CAN once
        static bool CANOpen = false;
        /// <summary>
        /// Shared send and receive frame: CAN_Send2 takes it by reference, and in wait mode the
        /// reply is read back out of it.
        /// </summary>
        private Halloween.CAN.sPCCanMsg can_msg;
        /// <summary>
        /// Last raw status read by CANWrapper_GetStatus; its marshalled size also sets how much
        /// unmanaged memory that method allocates.
        /// </summary>
        private CanStatus CANstat;

        // CAN defines
        public const int CAN_TX_MODE_NORESP = 0; // No response (except actualy HW sending of the message)
        public const int CAN_TX_MODE_WAIT = 2; // Wait for HW to send the message
        public const int CAN_TX_MODE_CHECK_ABORT = 4; // Return whatever return status from slave SDO
        public const uint SUBSCRIBE_ENTRY_DISABLED = 0; // Permanently disabled (active present but no effect)
        public const uint SUBSCRIBE_ENTRY_ENABLED = 1; // Permanently enabled (DMA and queue copies)
        public const uint SUBSCRIBE_ENTRY_PROMISCIOUS = 2; // Special mode - Request either DMA to the payload or copy it to queue (may not exist simultaneously)
        public const int NB_TX_PRIORITIES = 3;
        #endregion
        /// <summary>
        /// CANWrapper_GetStatus sets only ACTIVE, ERROR_PASSIVE and BUS_OFF; ERROR_ACTIVE_WARNED is
        /// not produced there.
        /// </summary>
        public enum WinceBusStateType : uint
        {
            ACTIVE = 0,
            ERROR_ACTIVE_WARNED,
            ERROR_PASSIVE,
            BUS_OFF
        }

        public enum WinceCtrlStateType : uint
        {
            STOPPED = 0,
            STARTED = 1
        }

        public struct CanStatusParameters
        {
            public uint currentRxMsg;
            public uint maxRxMsg;
            /// <summary>
            /// SizeConst fixes the marshalled length of both TX arrays at NB_TX_PRIORITIES (3)
            /// elements.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NB_TX_PRIORITIES)]
            public uint[] currentTxMsg;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NB_TX_PRIORITIES)]
            public uint[] maxTxMsg;
            public WinceBusStateType BusState;
            public WinceCtrlStateType CtrlState;
            public uint RxDiscarded;
            public uint RxLost;
            public uint FilteredOut;
            public uint TotalReceived;
            public uint TotalSent;
            public uint CANTEC;
            public uint CANREC;

            /// <summary>
            /// buffer_size sets the length of both TX arrays; all counters start at zero, the bus
            /// as ACTIVE and the controller as STOPPED.
            /// </summary>
            public CanStatusParameters(uint buffer_size)
            {
                this.currentRxMsg = 0;
                this.maxRxMsg = 0;
                this.BusState = WinceBusStateType.ACTIVE;
                this.CtrlState = WinceCtrlStateType.STOPPED;
                this.RxDiscarded = 0;
                this.RxLost = 0;
                this.FilteredOut = 0; /* Discarded by filters  */
                this.TotalReceived = 0;
                this.TotalSent = 0;
                this.CANTEC = 0; /* Transmit  error counter */
                this.CANREC = 0; /* Receive  error counter */
                this.currentTxMsg = new uint[buffer_size];
                this.maxTxMsg = new uint[buffer_size];
            }
        }

        // CAN setup struct
        public struct CanFilterConfig
        {
            public uint cfgType;	// TX/RX & fifo config
	        public uint id_extended;
	        public uint id;
	        public uint mask_extended;
	        public uint mask;
	        public uint rxPriority;	// AMBA sel HPRIO[1:0] = RXPRI
	        public uint fEnabled;	// enable/disable flag
        }

        public struct CanSendSdoMsg
        {
            public UInt32 mode;
            public UInt32 rx_time_out_ms;
            public CanID tx_can_id;
            public UInt32 tx_length;
            public UInt32 sdo_cmd;
            public UInt32 sdo_data;
            public UInt32 sdo_index;
            public UInt32 sdo_subindex;
            public UInt16 crc;
            public UInt16 bytesLeft;

            // out stuff
            public CanID rx_can_id;
            public UInt32 rx_length;
            public UInt32 MDL;
            public UInt32 MDH;
        }

        /// <summary>
        /// Read back with Marshal.PtrToStructure, so field order and types decide how the returned
        /// bytes are interpreted.
        /// </summary>
        public struct CanStatus
        {
            public uint total_tx;
            public uint total_rx;
            public uint filtered_out_rx;
            public byte bus_state;
            public byte nr_tx_errors;
            public byte nr_rx_errors;
        }

        // Structure definition for two global mailboxes - a TX and an RX
        public struct sPCCanMsg 
        {
            public byte ff;
            public byte rtr;
            public byte dlc;
            public Int16 id;
            public UInt32 MDL;
            public UInt32 MDH;
            sTS timestamp;
        }

        public struct sTS
        {
            public Int16 day;
            public byte hour;
            public byte min;
            public Int16 sec;
            public Int16 ms;
            public Int16 us;
        };

        public AccessWrapperCanbus()
        {
            if (CANOpen)
                return;
            SShw.Open_CAN(0, HiCOCAN_baudrates.HiCOCAN_BAUD100K);
            CANOpen = true;
        }

        public int CANWrapper_initInterface(HiCOCAN_baudrates baudrate) {
            // For WINCE we need the baudrate
            return SShw.CAN_SetBaud(baudrate);
        }

        public static UInt32 CANWrapper_PdoSubscribe(string queue_name, Subscibers subs)
        {
            // Passes the packed entries with the count held in index, so only the first index
            // slots of PdoCmds are meaningful.
            return SShw.CAN_PdoSubscribe(queue_name, subs.PdoCmds, subs.index);
        }

        public static UInt32 CANWrapper_PdoUnSubscribe(UInt32 h_p2p_q)
        {
            return SShw.CAN_PdoUnSubscribe(h_p2p_q);
        }

        public static void CANWrapper_PdoSubscribeEnable(UInt32 h_p2p_q, UInt32 entry_mode)
        {
            SShw.CAN_PdoSubscribeEnable(h_p2p_q, entry_mode);
        }

        /// <summary>
        /// Create CAN message and send
        /// </summary>
        public int CanSendSDO(ref CanSendSdoMsg SDOmsg)
        {
            can_msg.ff = 0;
            can_msg.rtr = 0;
            can_msg.id = (short)SDOmsg.tx_can_id.VALUE;
            can_msg.dlc = (byte)SDOmsg.tx_length;
            // join...
            can_msg.MDL = ((int)SDOmsg.sdo_subindex<<24) | ((int)SDOmsg.sdo_index<<8) | ((int)SDOmsg.sdo_cmd);
            can_msg.MDH = (int)SDOmsg.sdo_data;

            // Now send
            int rc = SShw.CAN_Send2(ref can_msg, SDOmsg.mode, SDOmsg.rx_time_out_ms);

            // Wait mode is bit 1 of mode, so modes 2 and 6 read a reply, while 0 and 4 return
            // straight after sending.
            if ((SDOmsg.mode & CAN_TX_MODE_WAIT) != 0)
            {
                // Get response data
                SDOmsg.rx_can_id = new CanID((uint)can_msg.id);
                SDOmsg.rx_length = can_msg.dlc;
                SDOmsg.MDL = (uint)can_msg.MDL;
                SDOmsg.MDH = (uint)can_msg.MDH;
                // An abort reply (command 0x80) gives -2 whatever CAN_Send2 returned; block
                // replies (0xA0) also have bit 7 set and are not errors.
                if ((SDOmsg.MDL & 0xE0) == 0x80) { // got an error response message
                    rc = -2;
                }
            }
            return rc;
        }


        /// <summary>
        /// Create CAN block transfer and send
        /// </summary>
        public int CanSendSDODataBlockEnd(ref CanSendSdoMsg SDOmsg)
        {
            can_msg.ff = 0;
            can_msg.rtr = 0;
            can_msg.id = (short)SDOmsg.tx_can_id.VALUE;
            can_msg.dlc = (byte)SDOmsg.tx_length;
            // The CRC is 16 bits, so after the shift below it fills bytes 1-2 only.
            UInt32 crc16 = (UInt32)SDOmsg.crc;
            UInt32 bytesLeft = (UInt32)SDOmsg.bytesLeft;
            // join...
            can_msg.MDL = ((int)crc16 << 8) | ((int)bytesLeft<<2) | ((int)SDOmsg.sdo_cmd&0xc0) |
                            (0x1);
            // The end frame carries nothing in the high data word.
            can_msg.MDH = 0;

            // Now send
            int rc = SShw.CAN_Send2(ref can_msg, SDOmsg.mode, SDOmsg.rx_time_out_ms);

            if ((SDOmsg.mode & CAN_TX_MODE_WAIT) != 0)
            {
                // Get response data
                SDOmsg.rx_can_id = new CanID((uint)can_msg.id);
                SDOmsg.rx_length = can_msg.dlc;
                SDOmsg.MDL = (uint)can_msg.MDL;
                SDOmsg.MDH = (uint)can_msg.MDH;
                if ((SDOmsg.MDL & 0xE0) == 0x80) { // got an error response message
                    rc = -2;
                }
            }
            return rc;
        }

        /// <summary>
        /// Create CAN block transfer and send
        /// </summary>
        public int CanSendSDODataBlock(ref CanSendSdoMsg SDOmsg)
        {
            can_msg.ff = 0;
            can_msg.rtr = 0;
            can_msg.id = (short)SDOmsg.tx_can_id.VALUE;
            can_msg.dlc = (byte)SDOmsg.tx_length;
            // The segment payload is sent exactly as the caller packed MDL and MDH; no command
            // byte is set here.
            can_msg.MDL = (int)SDOmsg.MDL;
            can_msg.MDH = (int)SDOmsg.MDH;

            // Now send
            int rc = SShw.CAN_Send2(ref can_msg, SDOmsg.mode, SDOmsg.rx_time_out_ms);

            if ((SDOmsg.mode & CAN_TX_MODE_WAIT) != 0)
            {
                // Get response data
                SDOmsg.rx_can_id = new CanID((uint)can_msg.id);
                SDOmsg.rx_length = can_msg.dlc;
                SDOmsg.MDL = (uint)can_msg.MDL;
                SDOmsg.MDH = (uint)can_msg.MDH;
                if ((SDOmsg.MDL & 0xE0) == 0x80)
                { // got an error response message
                    rc = -2;
                }
            }
            return rc;
        }

        public bool CANWrapper_CreateCANAccess()
        {
            // The channel is already opened by the constructor, so this only reports success.
            return true; // Nothing to do actually...
        }

        public int CANWrapper_GetStatus(ref CanStatusParameters canStatus)
        {
            int rc;
            // The buffer is sized from the CanStatus layout and is freed below on both the success
            // and failure paths.
            IntPtr pCanStatus = Marshal.AllocHGlobal(Marshal.SizeOf((object)CANstat));
            // A negative code from CAN_Status is returned unchanged and canStatus is left
            // untouched; success is reported as 1 whatever non-negative value came back.
            if ((rc = SShw.CAN_Status(pCanStatus)) >= 0)
            {
                CANstat = (CanStatus)Marshal.PtrToStructure(pCanStatus, typeof(CanStatus));
                // Only the top two bits of bus_state pick the state: 0x40 gives 1 (ERROR_PASSIVE),
                // 0x80 or 0xC0 give BUS_OFF, and anything below 0x40 gives ACTIVE.
                switch (CANstat.bus_state >> (8 - 2))
                {
                    case 0:
                        canStatus.BusState = WinceBusStateType.ACTIVE;
                        break;
                    case 1:
                        canStatus.BusState = WinceBusStateType.ERROR_PASSIVE;
                        break;
                    case 2:
                    case 3:
                        canStatus.BusState = WinceBusStateType.BUS_OFF;
                        break;
                }

                canStatus.FilteredOut = CANstat.filtered_out_rx;
                canStatus.TotalReceived = CANstat.total_rx;
                canStatus.TotalSent = CANstat.total_tx;
                // The error counters are single bytes, so CANTEC and CANREC range from 0 to 255.
                canStatus.CANTEC = CANstat.nr_tx_errors;
                canStatus.CANREC = CANstat.nr_rx_errors;
                
                // Values the raw status does not carry are reset to fixed defaults, and the TX
                // arrays become empty.
                canStatus.currentRxMsg = 0;
                canStatus.maxRxMsg = 0;
                canStatus.CtrlState = WinceCtrlStateType.STARTED;
                canStatus.RxDiscarded = 0;
                canStatus.RxLost = 0;
                canStatus.currentTxMsg = new uint[0];
                canStatus.maxTxMsg = new uint[0];
                rc = 1;

            }
            Marshal.FreeHGlobal(pCanStatus);
            pCanStatus = IntPtr.Zero;
            return rc;
        }

        public int CANWrapper_StopController()
        {
            // Returns -1 without touching the hardware if no instance opened the channel or it was
            // already stopped.
            if (!CANOpen)
                return -1;
            CANOpen = false;
            return SShw.Close_CAN();
        }
    }
}
