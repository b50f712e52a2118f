/*
 * Wraps a native CAN driver on one port. The constructor opens the port at 1 Mbit/s. CanSendSDO
 * packs an SDO request into a driver message and, in wait mode, copies the reply back and flags
 * aborts. CANWrapper_StopController closes the port. A static flag shared by all instances means
 * only the first construction opens the port, and a stop lets the next construction open it again.
 * PDO subscription calls pass a Subscibers list of packed words to the driver.
 */
using System;
using Halloween;

using LowLevel;
using SverkerDLL.CANOpen;
using System.Runtime.InteropServices;


namespace SverkerDLL
{
	public class AccessWrapperCanbus
	{

		//////////////////// Level 3 - SVS - Start /////////////////////

		#region Constants

		public const int CAN_TX_MODE_NORESP = 0;
		/// <summary>
		/// These are mode bits for CanSendSdoMsg.mode and can be ORed together. With WAIT (2) set,
		/// CanSendSDO copies the reply back. CHECK_ABORT (4) only goes to the driver with the rest
		/// of the mode.
		/// </summary>
		public const int CAN_TX_MODE_WAIT = (1 << 1);
		public const int CAN_TX_MODE_CHECK_ABORT = (1 << 2);
		public const uint SUBSCRIBE_ENTRY_DISABLED = (0);
		public const uint SUBSCRIBE_ENTRY_ENABLED = (1);
		public const uint SUBSCRIBE_ENTRY_PROMISCIOUS = (2);
		public const int NB_TX_PRIORITIES = 3;

		#endregion Constants

		#region Fields

		/// <summary>
		/// This flag is shared by every instance and is true while the port opened by the
		/// constructor is open.
		/// </summary>
		private static bool CANOpen = false;
		/// <summary>
		/// The lock is static, so SDO send-and-reply sequences from all instances run one at a
		/// time.
		/// </summary>
		private static Object ACWobj = new Object();

		#endregion Fields

		#region Methods
		public AccessWrapperCanbus() {
			if (CANOpen)
				return;

			int result = SShw.Open_CAN(0 /* port index */, Halloween.CAN.HiCOCAN_baudrates.HiCOCAN_BAUD1M);

			if (result < 0)
				throw new Exception("Open CAN-bus error: " + result);

			// The flag is set only after a successful open. A failed constructor throws and leaves
			// it false, so the next construction tries again.
			CANOpen = true;
		}

		public bool CANWrapper_CreateCANAccess()
		{

			return true;
		}

		public int CANWrapper_initInterface(Halloween.CAN.HiCOCAN_baudrates baudrate) {
			return SShw.CAN_SetBaud(baudrate);
		}

		public static uint CANWrapper_PdoSubscribe(string queue_name, Subscibers subs)
		{
			// The driver gets the packed words, with subs.index as the count of entries filled by
			// Add.
			return SShw.CAN_PdoSubscribe(queue_name, subs.PdoCmds, subs.index);
		}
		/** 
	     * @brief Unsubscribe previously subscribed PDO, queues
	     *
	     * @param h_p2p_q message queue handle
	     */
		public static uint CANWrapper_PdoUnSubscribe(uint h_p2p_q)
		{
			return SShw.CAN_PdoUnSubscribe(h_p2p_q);
		}
		/** 
	     * @brief Enable subscribed PDOs
	     *
	     * @param h_p2p_q message queue handle
		 */
		public static void CANWrapper_PdoSubscribeEnable(uint h_p2p_q, uint entry_mode)
		{
			SShw.CAN_PdoSubscribeEnable(h_p2p_q, entry_mode);
		}
		public int CanSendSDO(ref CanSendSdoMsg SDOmsg)
		{
			int status;

			lock (ACWobj)
			{
				Halloween.CAN.sPCCanMsg msg = new Halloween.CAN.sPCCanMsg();

				msg.ff = 0;
				msg.rtr = 0;
				msg.id = (short)SDOmsg.tx_can_id.VALUE;
				msg.dlc = (byte)SDOmsg.tx_length;
				// The command goes in byte 0, the index in bytes 1-2 and the subindex in byte 3.
				// For example, cmd 0x40, index 0x1018 and subindex 1 give 0x01101840. The index
				// must fit in 16 bits and the subindex in 8 bits, or their bits overlap.
				msg.MDL = ((int)(SDOmsg.sdo_subindex << 24) | (int)(SDOmsg.sdo_index << 8) | (int)SDOmsg.sdo_cmd);
				msg.MDH = SDOmsg.sdo_data;

				status = SShw.CAN_Send2(ref msg, SDOmsg.mode, SDOmsg.rx_time_out_ms);

				if ((SDOmsg.mode & (uint)CAN_TX_MODE_WAIT) != 0)
				{
					SDOmsg.rx_can_id = new CanID((uint)msg.id);
					SDOmsg.rx_length = (uint)msg.dlc;
					SDOmsg.MDL = msg.MDL;
					SDOmsg.MDH = msg.MDH;
					// If the reply's command byte has bit 7 set, as in 0x80, the result becomes -2
					// whatever the driver returned. This check runs on every waited send, not only
					// when CHECK_ABORT is set.
					if ((SDOmsg.MDL & 0x80) == 0x80)
						status = -2;
				}
			}
			return status;
		}

		/// <summary>
		/// Returns -1 if the port is not open. Otherwise it clears the shared flag before closing,
		/// so a later constructor reopens the port.
		/// </summary>
		public int CANWrapper_StopController()
		{
			if (!CANOpen)
				return -1;

			CANOpen = false;

			return SShw.Close_CAN();
		}

		#endregion Methods

		#region Nested Types

		public class Subscibers
		{
			public int index;
			public uint[] PdoCmds;
			#region Constructors

			public Subscibers()
			{ 
				PdoCmds = new uint[16];
			}

			#endregion Constructors

			#region Methods
			
			public bool Add(ushort pdo, ushort cmd)
			{
				if(index >= 16)
					return false;

				// The PDO goes in the upper 16 bits and the command in the lower 16. For example,
				// pdo 0x181 and cmd 3 give 0x01810003. Once 16 words are stored, Add returns false
				// and stores nothing more.
				PdoCmds[index++] = ((uint)pdo << 16) | cmd;
				return true;
			}

			#endregion Methods
		}

		/// <summary>
		/// The tx and sdo fields are inputs to CanSendSDO. The rx fields, MDL and MDH are outputs,
		/// filled only when WAIT is set.
		/// </summary>
		public struct CanSendSdoMsg
		{
			#region Fields

			public uint mode;
			public uint rx_time_out_ms;

			public CanID tx_can_id;	// CAN Open ID Class but only CAN ID used
			public uint tx_length;

			public uint sdo_cmd;
			public int sdo_data;
			public uint sdo_index;
			public uint sdo_subindex;

			public CanID rx_can_id;
			public uint rx_length;
			public int MDL;
			public int MDH;

			#endregion Fields

			/// <summary>
			/// This sets up a download without WAIT, so no reply is copied back. sdo_index and
			/// sdo_data are not set here, so the caller must fill them.
			/// </summary>
			public void SetTxChkAbortMode(CanID can_id, uint subindex)
			{
				mode = AccessWrapperCanbus.CAN_TX_MODE_CHECK_ABORT;
				rx_time_out_ms = SverkerDLL.SystemSettings.SDO_RX_TIMEOUT;
				tx_length = SverkerDLL.SystemSettings.SDO_TX_LENGTH;
				sdo_cmd = SverkerDLL.SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
				tx_can_id = can_id;
				sdo_subindex = subindex;
			}
			/// <summary>
			/// This sets up an upload with WAIT, so CanSendSDO fills the rx fields, MDL and MDH.
			/// The caller still has to set sdo_index.
			/// </summary>
			public void SetRxChkAbortMode(CanID can_id, uint subindex)
			{
				mode = AccessWrapperCanbus.CAN_TX_MODE_WAIT | AccessWrapperCanbus.CAN_TX_MODE_CHECK_ABORT;
				rx_time_out_ms = SverkerDLL.SystemSettings.SDO_RX_TIMEOUT;
				tx_length = SverkerDLL.SystemSettings.SDO_TX_LENGTH;
				sdo_cmd = SverkerDLL.SystemSettings.SDO_UPLOAD_SERVICE_CODE;
				tx_can_id = can_id;
				sdo_subindex = subindex;
			}
		}
		#endregion
		public enum COBs : uint { InmList = SverkerDLL.CANOpen.NodeInm.CmdById.ExtTimerState }
		#region Reserved #region -
		public enum WinceBusStateType:uint
		{
			ACTIVE = 0,
			ERROR_ACTIVE_WARNED,
			ERROR_PASSIVE,
			BUS_OFF
		}

		public enum WinceCtrlStateType : uint
		{
			STOPPED = 0,
			STARTED
		}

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

            public uint RxDiscarded;
            public uint RxLost;
            public uint FilteredOut;
            public uint TotalReceived;
            public uint TotalSent;
            public uint CANTEC;
            public uint CANREC;
            /// <summary>
            /// buffer_size sizes both transmit arrays. It must equal NB_TX_PRIORITIES to match
            /// their fixed-size marshaling.
            /// </summary>
            public CanStatusParameters(uint buffer_size)
            {
                this.currentRxMsg = 0;
                this.maxRxMsg = 0;
                this.BusState = WinceBusStateType.ACTIVE;
                this.CtrlState = WinceCtrlStateType.STOPPED;
                this.RxDiscarded = 0;
                this.RxLost = 0;
                this.FilteredOut = 0;
                this.TotalReceived = 0;
                this.TotalSent = 0;
                this.CANTEC = 0;
                this.CANREC = 0;
                this.currentTxMsg = new uint[buffer_size];
                this.maxTxMsg = new uint[buffer_size];
            }
        };

        public struct CanFilterConfig
        {
            public uint cfgType;				
            public uint id_extended;			// 0: No, 1: Yes
            public uint id;
            public uint mask_extended;			// 0: No, 1: Yes
            public uint mask;
            public uint rxPriority;				// 0: low, 1: high, 2: Very High
            public uint fEnabled;				// any value but 0 to enable
        };
        
		public struct CanStatus
        {
			public uint total_tx;
			public uint total_rx;                 
			public uint filtered_out_rx;
			public byte bus_state;     
			public byte nr_tx_errors; 
			public byte nr_rx_errors; 
        };
		#endregion
	}
}
