/*
 * Speaks CANopen over a two-channel CAN interface through the hicocan driver. Channel 0 carries
 * expedited SDO requests and their replies, and channel 1 is read by a background thread that
 * turns each received frame into an event. The constructor opens and configures both channels and
 * starts that thread. A static field holding the thread allows one live instance at a time, and
 * Close shuts the driver and waits for the thread. SdoUpload and SdoDownload each write one
 * request frame and then poll channel 0 through Read until the matching reply arrives or the
 * deadline passes.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using SverkerDLL;

namespace EvroBex
{
    public class HiCOCANopen
    {
        /// <summary>
        /// Shared by all instances: while it is non-null another constructor call fails its
        /// assertion, and it is cleared on constructor failure and in Close.
        /// </summary>
        private static Thread thread = null;
        private static bool debug = false;
        /// <summary>
        /// Pause between writing an SDO request and starting to poll for its reply.
        /// </summary>
        private static int sdoReplyDelay = 2; // ms.

        // HiCO.CAN library routine result constants
        private const uint HTX_SUCCESS = 0x00000000;
        private const uint HTX_OVERRUN = 0x20000002;
        private const uint HTX_ERROR_EMPTY_QUEUE = 0x20000091;
        private const uint HTX_ERROR_APPLICATION = 0x200000FE;

        // Tell driver to use the basic or extended message format
        private const byte HiCOCAN_FORMAT_BASIC = 0;

        // HiCO.CAN data frame types
        private const byte HiCOCAN_NORMAL_FRAME = 0;

        // Baud rate constants
        private const byte HiCOCAN_BAUD1M = 100;

        // Modes of operation for acceptance filtering
        private const byte HiCOCAN_FILTERMODE_SINGLE = 1;

        // Message IDs for SDO
        private const UInt32 SDORX = 0x600;
        private const UInt32 SDOTX = 0x580;

        /// <summary>
        /// Each import returns a driver result code that the Assert overloads turn into success,
        /// TimeoutException or IOException.
        /// </summary>
        [DllImport("hicocan.DLL")]
        static extern uint HiCOCANOpenDriver();
        [DllImport("hicocan.DLL")]
        static extern uint HiCOCANCloseDriver();
        [DllImport("hicocan.DLL")]
        static extern uint HiCOCANGetErrorStringW(uint ErrorCode, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder Puffer);

        [DllImport("hicocan.DLL")]
        static extern uint HiCOCANOpen(byte can);
        [DllImport("hicocan.DLL")]
        static extern uint HiCOCANStart(byte can);
        [DllImport("hicocan.DLL")]
        static extern uint HiCOCANSetBaud(byte can, byte rate);
        [DllImport("hicocan.DLL")]
        static extern uint HiCOCANClrOverrun(byte can);
        [DllImport("hicocan.DLL")]
        static extern uint HiCOCANRead(byte can, ref PCCanMsg msg, uint Timeout);
        [DllImport("hicocan.DLL")]
        static extern uint HiCOCANWrite(byte can, ref PCCanMsg msg, uint Timeout);
        [DllImport("hicocan.DLL")]
        static extern uint HiCOCANSetAcceptMask(byte can, byte FilterMode,
                                                uint Code, uint MaskReg);

        /// <summary>
        /// Byte-packed timestamp filled in by the driver inside each received PCCanMsg.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct TS
        {
            public UInt16 day;
            public byte hour;
            public byte min;
            public UInt16 sec;
            public UInt16 ms;
            public UInt16 us;

            /// <summary>
            /// The day field is left out of the text, and ms and us are merged into six digits of
            /// microseconds, so ms=12 and us=345 print as 012345.
            /// </summary>
            public override string ToString()
            {
                var s = "{0:D2}:{1:D2}:{2:D2}.{3:D6}";
                return string.Format(s, hour, min, sec, 1000 * ms + us);
            }
        }

        // The CAN message structure
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct PCCanMsg
        {
            public byte ff;                      // Frame format : Standard frame - Extended frame
            public byte rtr;                     // Frame type : Normal frame - Remote frame
            public byte dlc;                     // Data length code 0...8
            public UInt32 id;                    // CAN-ID
            public byte data0;
            public byte data1;
            public byte data2;
            public byte data3;
            public byte data4;
            public byte data5;
            public byte data6;
            public byte data7;
            public TS timestamp;

            /// <summary>
            /// One line per frame: timestamp, three hex digits of id, then all eight data bytes
            /// whatever dlc says.
            /// </summary>
            public override string ToString()
            {
                StringBuilder s = new StringBuilder();
                s.Append(timestamp.ToString());
                s.AppendFormat(" {0:X3}", id);
                s.AppendFormat(" {0:X2}", data0);
                s.AppendFormat(" {0:X2}", data1);
                s.AppendFormat(" {0:X2}", data2);
                s.AppendFormat(" {0:X2}", data3);
                s.AppendFormat(" {0:X2}", data4);
                s.AppendFormat(" {0:X2}", data5);
                s.AppendFormat(" {0:X2}", data6);
                s.AppendFormat(" {0:X2}", data7);
                return s.ToString();
            }
        }

        public event EventHandler<CANopenEventArgs> Pdo;
        public event EventHandler<CANopenEventArgs> Emergency;

        /// <summary>
        /// Opens the driver and both channels, then starts the reader thread; any driver error
        /// aborts construction.
        /// </summary>
        public HiCOCANopen()
        {
            // The new Thread is stored only if the static field is still null; if another instance
            // holds it, the exchange leaves it untouched and Trace.Assert reports the failure.
            System.Diagnostics.Trace.Assert(
                Interlocked.CompareExchange(ref thread,
                                            new Thread(ThreadProc),
                                            null) == null);

            // On any exception the driver is closed and the static field is cleared, so a later
            // instance can be created, and the exception is rethrown.
            try
            {
                Assert(HiCOCANOpenDriver());

                Assert(HiCOCANOpen(0));
                // This overload treats an overrun result as recoverable by clearing the overrun on
                // the channel.
                Assert(HiCOCANSetBaud(0, HiCOCAN_BAUD1M), 0);

                // Channel 0 only has to pass SDO replies, so it gets a single-mode acceptance
                // filter; the mask is passed to the driver inverted.
                UInt32 code = 0x58000000;
                UInt32 MASK = 0x78000000;
                Assert(HiCOCANSetAcceptMask(0, HiCOCAN_FILTERMODE_SINGLE, code, ~MASK));

                Assert(HiCOCANStart(0));

                Assert(HiCOCANOpen(1));
                Assert(HiCOCANSetBaud(1, HiCOCAN_BAUD1M), 1); // no filtering needed
                Assert(HiCOCANStart(1));
            }
            catch
            {
                HiCOCANCloseDriver();
                thread = null;
                throw;
            }

            // Marked as a background thread below, so it does not keep the process alive.
            thread.Name = ToString();
            thread.IsBackground = true;
            thread.Start();
        }

        private void ThreadProc()
        {
            PCCanMsg msg = new PCCanMsg();
            while (true)
            {
                // The message struct is reused for every read and overwritten by the driver.
                var r = HiCOCANRead(1, ref msg, 1000 * 10);
                switch (r)
                {
                    // Timeouts, empty queues and any other error code simply retry.
                    default:
                        continue;
                    // The only way out of the loop; Close waits for it through Join.
                    case HTX_ERROR_APPLICATION:
                        return;
                    case HTX_SUCCESS:
                        break;
                }

                if (debug)
                    System.Diagnostics.Debug.WriteLine(r + " " + msg.id.ToString("X3") + " " + msg.timestamp);

                var id = msg.id;
                // A fresh array per frame, so handlers may keep the bytes after the next read.
                var data = new byte[8];
                data[0] = msg.data0;
                data[1] = msg.data1;
                data[2] = msg.data2;
                data[3] = msg.data3;
                data[4] = msg.data4;
                data[5] = msg.data5;
                data[6] = msg.data6;
                data[7] = msg.data7;
                OnEvent(new CANopenEventArgs(id, data));
            }
        }

        protected void OnEvent(CANopenEventArgs e)
        {
            // FunctionCode and NodeId come from CANopenEventArgs, computed from the frame id.
            switch (e.FunctionCode)
            {
                case 11:
                    break;

                case 1: // EMERGENCY
                    if (e.NodeId == 0) break; // ignore own emergency
                    // The delegate is copied first so an unsubscribe on another thread cannot null
                    // it between the check and the call.
                    var a = Emergency;
                    if (a != null)
                        a(this, e);
                    break;

                case 3: // PDO1
                case 4: // PDO2
                case 5: // PDO3
                case 6: // PDO4
                case 7: // SDO
                case 8: // SDO
                case 9: // PDO5
                case 10: // PDO6
                case 13: // TIME
                case 15: // ERROR
                    var b = Pdo;
                    if (b != null)
                        b(this, e);
                    break;

                case 0:
                case 2: // SYNC
                case 12: // NMT ALIVE
                case 14: // NMT NODE GUARD
                    break;

                default:
                    // Any function code outside 0 to 15 throws on the reader thread, not back to a
                    // caller.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void Close()
        {
            // The driver is closed before Join; the reader loop ends only when a read returns
            // HTX_ERROR_APPLICATION.
            Assert(HiCOCANCloseDriver());
            thread.Join();
            thread = null;
        }

        // check if invalid.
        private void Assert(uint errorCode)
        {
            // An empty queue becomes TimeoutException, and every other non-success code becomes
            // IOException carrying the driver's text, read into a 100-character buffer.
            switch (errorCode)
            {
                case HTX_ERROR_EMPTY_QUEUE:
                    throw new TimeoutException();
                case HTX_SUCCESS:
                    break;
                default:
                    var buffer = new StringBuilder(100);
                    HiCOCANGetErrorStringW(errorCode, buffer);
                    throw new IOException(buffer.ToString());
            }
        }

        // check for overrun error
        private void Assert(uint errorCode, byte can)
        {
            switch (errorCode)
            {
                // An overrun is cleared on that channel and then treated as success, unless the
                // clear itself fails.
                case HTX_OVERRUN:
                    Assert(HiCOCANClrOverrun(can));
                    break;
                case HTX_SUCCESS:
                    break;
                case HTX_ERROR_EMPTY_QUEUE:
                    throw new TimeoutException();
                default:
                    var buffer = new StringBuilder(100);
                    HiCOCANGetErrorStringW(errorCode, buffer);
                    throw new IOException(buffer.ToString());
            }
        }

        // UploadExpedited
        public int SdoUpload(byte node, UInt32 index, byte subindex)
        {
            PCCanMsg msg = new PCCanMsg();

            // Set up the Configuration frame
            msg.ff = 0; // Frame format: 0 = Standard, 1 = eXtended
            msg.rtr = 0; // Frame type: 0 = Normal, 1 = Remote

            // Set up the message frame structure
            msg.dlc = 8;            // Data length 

            // Read SDO (see DS301)
            msg.id = (UInt32)(SDORX + node);
            // The index goes low byte first, so index 0x1018 gives data1 0x18 and data2 0x10.
            msg.data0 = 0x40; // readSDO
            msg.data1 = (byte)(index & 0xFF);
            msg.data2 = (byte)(index >> 8);
            msg.data3 = subindex;

            //Write to CAN
            Assert(HiCOCANWrite(0, ref msg, 10000));

            // Change message for Read
            msg = new PCCanMsg();
            // After the short pause, the request id is 0x600 plus node and the reply is matched on
            // 0x580 OR node; the two agree for nodes up to 0x7F.
            Thread.Sleep(sdoReplyDelay);
            // Waits up to 2000 ms for a reply on channel 0 with command 0x43 or one of its
            // smaller-size forms.
            Read(0, ref msg, 2000, (SDOTX | node), 0x43);

            // Convert to value
            int value = (msg.data7 << 24 | msg.data6 << 16
                                    | msg.data5 << 8 | msg.data4);
            // Bits 2 and 3 of the command byte give the number of bytes that hold no data.
            int unused = (msg.data0 >> 2) & 3;
            // Reply 0x4B gives (0x4B >> 2) & 3 = 2 unused bytes, so the mask is (1 << 16) - 1 =
            // 0xFFFF and only data4 and data5 count; 0x43 returns all four bytes as a signed int.
            return unused == 0 ? value : value & ((1 << (8 * (4 - unused))) - 1);
        }

        // DownloadExpedited
        public void SdoDownload(byte node, UInt32 index, byte subindex, int value)
        {
            PCCanMsg msg = new PCCanMsg();

            // Set up the Configuration frame
            msg.ff = 0; // Frame format: 0 = Standard, 1 = eXtended
            msg.rtr = 0; // Frame type: 0 = Normal, 1 = Remote

            // Set up the message frame structure
            msg.dlc = 8;            // Data length 

            // Write SDO (see DS301)
            msg.id = (UInt32)(SDORX + node);
            // Command 0x22 sends four data bytes without stating their size.
            msg.data0 = 0x22; // writeSDO
            msg.data1 = (byte)(index & 0xFF);
            msg.data2 = (byte)(index >> 8);
            msg.data3 = subindex;

            // Convert value to bytes
            msg.data4 = (byte)(value & 0xff);
            // The value goes out low byte first; -2 is sent as FE FF FF FF.
            msg.data5 = (byte)((value >> 8) & 0xff);
            msg.data6 = (byte)((value >> 16) & 0xff);
            msg.data7 = (byte)((value >> 24) & 0xff);

            //Write to CAN
            Assert(HiCOCANWrite(0, ref msg, 10000));

            // Change message for Read
            msg = new PCCanMsg();
            Thread.Sleep(sdoReplyDelay);
            // The write is complete only when a 0x60 confirmation arrives from the node within
            // 20000 ms; otherwise this throws.
            Read(0, ref msg, 2*10000, SDOTX | node, 0x60);
        }

        /// <summary>
        /// Polls until a frame with the given id arrives; the timeout is in milliseconds and
        /// measured against Environment.TickCount.
        /// </summary>
        private void Read(byte can, ref PCCanMsg msg, int timeout,
                          UInt32 id, byte data0)
        {
            // An absolute deadline, so the time spent on frames that do not match counts against
            // the wait.
            var t = Environment.TickCount + timeout;
            do
            {
                var errorCode = HiCOCANRead(0, ref msg, 10000 * (UInt32)timeout);
                switch (errorCode)
                {
                    case HTX_ERROR_EMPTY_QUEUE:
                        break;
                    case HTX_SUCCESS:
                        // Frames with other ids have already been taken from the queue and are
                        // dropped.
                        if (msg.id != id) break;
                        // A matching identifier with an unexpected command byte, such as an abort
                        // reply, is reported as an argument error rather than retried.
                        // An expedited upload reply that states a smaller size is accepted as well.
                        if (msg.data0 != data0
                            && !(data0 == 0x43 && (msg.data0 & 0xF3) == 0x43))
                            throw new ArgumentException();
                        // On return, msg holds the matching reply for the caller to decode.
                        return;
                    default:
                        // Success and empty queue are handled above, so Assert throws IOException
                        // here.
                        Assert(errorCode);
                        break;
                }
                // The remaining time is recomputed after every read, and the loop stops once it
                // reaches zero or less.
                timeout = t - Environment.TickCount;
            } while (timeout > 0);

            // Reached when the deadline passes without a frame carrying the expected id.
            throw new TimeoutException();
        }
    }
}
