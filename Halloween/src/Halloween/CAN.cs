/*
 * Wraps a CAN bus opened at 1 Mbit/s and fans its traffic out to named P2PQ PDO queues. The
 * constructor starts a monitor that routes frames with IDs 0x81–0xFF into a fatal or a warning
 * emergency queue, chosen by payload byte 2. Callers register a queue with PdoSubscribe, which
 * stores a Subscription under the returned handle. Each Subscription owns CanMonitors whose Frame
 * events pack the 8 data bytes into MDL/MDH and write them to its own queue. Send2 is a blocking
 * request/response exchange that matches replies on payload bytes 1–3. Subscription calls and
 * Close share one static lock, while Send2 uses a counter to reject overlapping calls.
 */
using System;
using System.Collections.Generic;
using LowLevel;
using P2pQueue;
using System.Threading;

namespace Halloween
{
	public class CAN
	{
        /// <summary>
        /// Entry modes for Subscription.Enable; ENABLED throws there and any value not listed is
        /// ignored.
        /// </summary>
        private const UInt32 SUBSCRIBE_ENTRY_DISABLED = 0;
        private const UInt32 SUBSCRIBE_ENTRY_ENABLED = 1;
        private const UInt32 SUBSCRIBE_ENTRY_PROMISCIOUS = 2;

        /// <summary>
        /// Static, so every CAN instance serialises subscription changes and Close on the same
        /// lock.
        /// </summary>
        private static Object lockObjSubscribe = new Object();

        /* Tx Modes */
        private const int CAN_TX_MODE_NORESP = 0x00;
        /// <summary>
        /// Bit flag tested in Send2's mode argument; when set, stale frames are drained before
        /// sending and the call blocks for a matching reply.
        /// </summary>
        private const int CAN_TX_MODE_WAIT = 0x02;
        private const int CAN_TX_MODE_CHECK_ABORT = 0x04;


        /// <summary>
        /// An emergency frame whose payload byte 2 is at or above this value goes to the fatal
        /// queue, below it to the warning queue.
        /// </summary>
        private const Byte CAN_EMCY_FATAL_LEVEL = 0x04;
        private const string CAN_FATAL_EMCY_Q_NAME = "CanFatalEmcyQueue";
        private const string CAN_WARNING_EMCY_Q_NAME = "CanWarningEmcyQueue";

		/// <summary>
		/// Keyed by the handle PdoSubscribe gets from P2PQ.CreatePdoQ; only touched under
		/// lockObjSubscribe.
		/// </summary>
		Dictionary<UInt32, Subscription> subscriptions = new Dictionary<uint,Subscription>();

        /// <summary>
        /// Binds one caller queue to the CAN IDs it wants: frames arrive through CanMonitor events
        /// and leave through the queue handle txq.
        /// </summary>
        class Subscription
        {
            UInt32 [] pdoCmd;
            int nrPdoCmd;
            UInt32 txq;

            List<CanMonitor> list = new List<CanMonitor>();

            /// <summary>
            /// Each pdo_cmd entry carries its CAN ID in the upper 16 bits, so 0x01810000 is stored
            /// as ID 0x181.
            /// </summary>
            public Subscription(string queue_name, UInt32[] pdo_cmd, int nr_pdo_cmd)
            {
                /* Save pdo_cmd in Table */
                nrPdoCmd = nr_pdo_cmd;

                pdoCmd = new UInt32[nr_pdo_cmd];
                for (int i = 0; i < nr_pdo_cmd; i++)
                {
                    pdoCmd[i] = (pdo_cmd[i] >> 16);
                }

                /* Create Txq */
                txq = P2PQ.CreatePdoQ(queue_name, 64, false);

                /* Table for fast pdo_cmd validation */
                if (nr_pdo_cmd > 1)
                {
                    /* Initializations */
                    CanMonitor mon = new CanMonitor();
                    // With several IDs, Id 0 and IdMask 0 constrain no ID bits, so the monitor
                    // passes everything and mon_Frame filters against pdoCmd in software.
                    mon.Id = 0;
                    mon.IdMask = 0;
                    mon.Frame += new EventHandler<CANEventArgs>(mon_Frame);
                    list.Add(mon);
                }
                else
                {
                    // The single-ID case matches all 11 ID bits in the monitor itself. A
                    // nr_pdo_cmd of 0 also lands here and still reads pdo_cmd[0].
                    int i = 0;
                    CanMonitor mon = new CanMonitor();
                    mon.Id = (Int32)(pdo_cmd[i] >> 16);
                    mon.IdMask = 0x7FF;
                    mon.Frame += new EventHandler<CANEventArgs>(mon_Frame);
                    list.Add(mon);
                }

                foreach (CanMonitor i in list)
                {
                    i.Monitor();
                }
            }

            /// <summary>
            /// Runs for each frame a monitor delivers. Single-ID subscriptions rely on the
            /// monitor's mask, so only the multi-ID case scans the pdoCmd table.
            /// </summary>
            void mon_Frame(object sender, CANEventArgs e)
            {
                if (nrPdoCmd > 1)
                {
                    /* ID matching on Can ID */
                    bool ok = false;

                    for (int i = 0; i < nrPdoCmd; i++)
                    {
                        if (e.ID == pdoCmd[i])
                        {
                            ok = true;
                            break;
                        }
                    }
                    if (!ok)
                    {
                        return;
                    }
                }

                // Bytes are packed little-endian whatever the host order: data 11 22 33 44 gives
                // MDL 0x44332211. Eight bytes of e.Data are read.
                UInt32 mdl = ((UInt32)e.Data[0]) | (((UInt32)e.Data[1]) << 8) | (((UInt32)e.Data[2]) << 16) | (((UInt32)e.Data[3]) << 24);
                UInt32 mdh = ((UInt32)e.Data[4]) | (((UInt32)e.Data[5]) << 8) | (((UInt32)e.Data[6]) << 16) | (((UInt32)e.Data[7]) << 24);

                // cmd carries the plain CAN ID, not the shifted form the caller passed in pdo_cmd.
                P2PQ.WritePdoQ(txq, new PdoQmsg() { cmd = (UInt32)e.ID, MDL = mdl, MDH = mdh }, 0);
            }

            /// <summary>
            /// DISABLED closes the monitors but keeps them in the list, so a later Close closes
            /// them again. PROMISCIOUS swaps them for one new monitor with no Id or IdMask set. For
            /// a multi-ID subscription, mon_Frame still filters by the ID table.
            /// </summary>
            public void Enable(UInt32 entry_mode)
            {
                switch (entry_mode)
                {
                    case SUBSCRIBE_ENTRY_DISABLED:
                        foreach (CanMonitor mon in list)
                        {
                            mon.Close();
                        }

                        break;

                    case SUBSCRIBE_ENTRY_ENABLED:
                        throw new NotSupportedException();

                    case SUBSCRIBE_ENTRY_PROMISCIOUS:
                        foreach (CanMonitor mon in list)
                        {
                            mon.Close();
                        }
                        list.Clear();
                        CanMonitor m = new CanMonitor();
                        m.Frame += mon_Frame;
                        list.Add(m);
                        m.Monitor();
                        break;

                    default:

                        break;
                }
            }

            /// <summary>
            /// Releases the monitors and this entry's own txq handle, not the handle the CAN class
            /// uses as the dictionary key.
            /// </summary>
            public void Close()
            {
                /* If we manage our own table we should release the resource here */
                if (list != null)
                {
                    foreach (CanMonitor i in list)
                    {
                        i.Close();
                    }

                    /* Free the TxQ for this entry */
                    P2PQ.Close(txq);
                }
                else
                {
                    throw new Exception("List is NULL");
                }
            }
        }
        
        /// <summary>
        /// Bus handle used by Send2; Close sets it to null.
        /// </summary>
        Can can;
        /// <summary>
        /// Emergency queues of depth 128, created in the constructor and filled by
        /// emcyMonitor_Frame.
        /// </summary>
        private UInt32 h_can_fatal_emcy_q;
        private UInt32 h_can_warning_emcy_q;
        private CanMonitor emcyMonitor;

		#region Internal

        /// <summary>
        /// Each value is the bit rate in units of 10 kbit/s, with 125K rounded down to 12.
        /// </summary>
        public enum HiCOCAN_baudrates : uint
        {
            HiCOCAN_BAUD10K =   1,
            HiCOCAN_BAUD20K =  2,
            HiCOCAN_BAUD50K = 5,
            HiCOCAN_BAUD100K =   10,
            HiCOCAN_BAUD125K =  12,
            HiCOCAN_BAUD250K =  25,
            HiCOCAN_BAUD500K =   50,
            HiCOCAN_BAUD1M =  100
        }

        /// <summary>
        /// Send2 reads id, MDL and MDH and writes them back on a reply; ff, rtr and dlc are not
        /// read there.
        /// </summary>
        public struct sPCCanMsg
        {
            public Byte ff;
            public Byte rtr;
            public Byte dlc;
            public Int16 id;
            public Int32 MDL;
            public Int32 MDH;
            private sTS timestamp;
        }

        public struct sTS
        {
            public Int16 day;
            public Byte hour;
            public Byte min;
            public Int16 sec;
            public Int16 ms;
            public Int16 us;
        }

		/// <summary>
		/// Opens the bus, creates both emergency queues, then starts a monitor with IdMask 0x780
		/// and Id 0x80, which selects IDs 0x80–0xFF.
		/// </summary>
		internal CAN()
		{
			/* Open Can bus at 1000 kbit/s */
            can = Can.Create(1000000, CANopen.SDOTX, 0x780);
            /* CAN FATAL EMCY subscription */
            h_can_fatal_emcy_q = P2PQ.CreatePdoQ(CAN_FATAL_EMCY_Q_NAME, 128, false);
            h_can_warning_emcy_q = P2PQ.CreatePdoQ(CAN_WARNING_EMCY_Q_NAME, 128, false);
            emcyMonitor = new CanMonitor();
            emcyMonitor.IdMask = 0x780;
            emcyMonitor.Id = 0x80;

            emcyMonitor.Frame += new EventHandler<CANEventArgs>(emcyMonitor_Frame);
            emcyMonitor.Monitor();
		}

        /// <summary>
        /// ID 0x80 itself also passes the monitor's mask, so the range test below keeps only
        /// 129–255.
        /// </summary>
        void emcyMonitor_Frame(object sender, CANEventArgs e)
        {
            /* Not an EMCCY frame, just return */
            if ((e.ID <= 128) || (e.ID > 255))
            {
                return;
            }

            UInt32[] data = new UInt32[2];
            // Buffer.BlockCopy copies raw memory, so MDL holds bytes 0–3 in host byte order,
            // unlike the explicit little-endian packing in Subscription.mon_Frame.
            Buffer.BlockCopy(e.Data, 0, data, 0, 8);

            PdoQmsg qmsg = new PdoQmsg();
            qmsg.cmd = (UInt32)e.ID;
            qmsg.MDL = data[0];
            qmsg.MDH = data[1];

            if (e.Data[2] >= CAN_EMCY_FATAL_LEVEL)
            {
                P2PQ.WritePdoQ(h_can_fatal_emcy_q, qmsg, 0);
            }
            else
            {
                P2PQ.WritePdoQ(h_can_warning_emcy_q, qmsg, 0);
            }
        }

        /// <summary>
        /// Non-zero while a Send2 call is running; each return in Send2 decrements it.
        /// </summary>
        int accessCounter = 0;

        #region CAN.Send2
        /// <summary>
        /// Returns 8 when a matching reply was copied back into can_msg, 0 when no wait was
        /// requested, and -1 on send failure, receive timeout, deadline or abort reply.
        /// </summary>
        public int Send2(ref sPCCanMsg can_msg, uint mode, uint time_out_ms)
        {
            if (accessCounter > 0)
            {
                throw new Exception("Send2 got one request when already accessed");
            }

            accessCounter++;

            int rxId;
            // Bytes 1–3 of the request identify the reply. For MDL 0x00201040, cmd1 is 0x10, cmd2
            // is 0x20 and cmd3 is 0x00, and a response must carry these in frame[1..3].
            int request = can_msg.MDL;
            byte cmd1 = (byte)((request >> 8) & 0xFF);
            byte cmd2 = (byte)((request >> 16) & 0xFF);
            byte cmd3 = (byte)((request >> 24) & 0xFF);
            byte[] frame = new byte[8];

            /* Drop pending frames before waiting for a response */
            if ((mode & CAN_TX_MODE_WAIT) != 0)
            {
                // Rx with a 1 ms timeout keeps returning true while frames are queued, so this
                // empties the receive buffer before the request goes out.
                while (can.Rx(out rxId, frame, 1))
                {
                }
            }

            /* Copy data into can data */
            int[] data = new int[] { can_msg.MDL, can_msg.MDH };
            // MDL lands in bytes 0–3 and MDH in bytes 4–7, in host byte order.
            Buffer.BlockCopy(data, 0, frame, 0, 8);

            /* Transmit frame */
            try
            {
                // Only timeout and CAN errors become -1; other exceptions propagate.
                can.Tx((int)can_msg.id, frame);
            }
            catch (TimeoutException)
            {
                accessCounter--;
                return (-1);
            }
            catch (CANException)
            {
                accessCounter--;
                return (-1);
            }

            /* Calculate timeout for response */
            int endTime = Environment.TickCount + (int)time_out_ms;

            /* Wait for Response */
            while ((mode & CAN_TX_MODE_WAIT) != 0)
            {
                /* Get the response */
                if (!can.Rx(out rxId, frame, (int)time_out_ms))
                {
                    accessCounter--;
                    return (-1);
                }

                /* Save the COB ID */
                can_msg.id = (Int16)rxId;

                // A non-matching frame is skipped until endTime passes. Each Rx can itself wait
                // the full time_out_ms, so the whole call can take longer than time_out_ms.
                if ((cmd1 != frame[1]) ||
                    (cmd2 != frame[2]) ||
                    (cmd3 != frame[3]))
                {
                    /* Check timeout */
                    if (Environment.TickCount > endTime)
                    {
                        accessCounter--;
                        return (-1);
                    }
                }
                else
                {
                    /* Check for client abort */
                    if (frame[0] == 0x80)
                    {
                        // On a matching frame, a first byte of 0x80 is treated as an abort reply.
                        accessCounter--;
                        return (-1);
                    }

                    /* Copy the response into can_msg */
                    Buffer.BlockCopy(frame, 0, data, 0, 8);
                    can_msg.MDL = data[0];
                    can_msg.MDH = data[1];

                    accessCounter--;
                    return 8;
                }
            }

            accessCounter--;
            return 0;
        }
        #endregion
        #endregion
        #region External
        #region PdoSubscribe
        /// <summary>
        /// Creates the caller's queue and keys the entry by the returned handle; a duplicate handle
        /// throws after the queue is already created. Subscription then opens the same queue name
        /// again for its own write handle.
        /// </summary>
        public UInt32 PdoSubscribe(string queue_name, UInt32[] pdo_cmd, int nr_pdo_cmd)
        {
            UInt32 h_p2p_q;
            lock (lockObjSubscribe)
            {
                h_p2p_q = P2PQ.CreatePdoQ(queue_name, 64, true);

                if (subscriptions.ContainsKey(h_p2p_q) == true)
                {
                    throw new Exception("PdoSubscribe: subscriptions already contains key");
                }

                subscriptions[h_p2p_q] = new Subscription(queue_name, pdo_cmd, nr_pdo_cmd);
            }
            return h_p2p_q;
        }
        #endregion

        #region PdoUnSubscribe
        /// <summary>
        /// Unknown handles are ignored.
        /// </summary>
        public void PdoUnSubscribe(UInt32 h_p2p_q)
        {
            /* Disable the queue when service unsubscribe */
            lock (lockObjSubscribe)
            {
                if (subscriptions.ContainsKey(h_p2p_q) == true)
                {
                    subscriptions[h_p2p_q].Close();
                    subscriptions.Remove(h_p2p_q);
                }
            }
        }
        #endregion

        #region PdoSubscribeEnable
        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a handle that was never
        /// subscribed or was already removed.
        /// </summary>
        public void PdoSubscribeEnable(UInt32 h_p2p_q, UInt32 entry_mode)
        {
                        lock (lockObjSubscribe)
                        {
                            subscriptions[h_p2p_q].Enable(entry_mode);
                        }
        }
        #endregion

        #region Close
        /// <summary>
        /// Stops emergency monitoring and closes the bus; subscriptions and their monitors are left
        /// as they are.
        /// </summary>
        public void Close()
        {
            lock (lockObjSubscribe)
            {

                emcyMonitor.Close();
                can.Close();

                can = null; /* Remove the dispose method, til GC garbage it */
            }
        }
        #endregion
        #endregion

    }

}
