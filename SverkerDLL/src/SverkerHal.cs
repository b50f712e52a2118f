/*
 * Sends scaled engineering values to CAN modules as single SDO writes, reads them back with SDO
 * reads, and sets matching LEDs through GPIO. Each module is addressed by the node number boxed in
 * one of the device properties. The constructor pushes a default binary-input setup and enables
 * emergency handling for the active generators. It then starts three background threads: one turns
 * subscribed PDOs into Tripped, Clocked and Transitioned events, and two drain emergency queues
 * into Error. Close clears the shared run flag and joins all three threads, so it is only valid
 * after construction.
 */
using System;
using SverkerDLL;
using SverkerDLL.CANOpen;
using SverkerDLL.Database;
using System.Diagnostics;
using System.Threading;
using LowLevel;

namespace SverkerDLL
{
    /// <summary>
    /// Device arguments are typed object but must be the boxed values returned by the properties
    /// below. Node properties are boxed uint and input properties are boxed UInt16, so an unboxing
    /// cast such as (UInt16)bi throws InvalidCastException for a boxed int. Equals against a boxed
    /// int also returns false.
    /// </summary>
    public class SverkerHal : DictionaryIndex, ISverkerHal
    {
        #region Events

        /// <summary>
        /// Raised on the PDO thread started by the constructor, not on the caller's thread, so
        /// handlers must do their own synchronisation.
        /// </summary>
        public event EventHandler<TransitionEventArgs> Transitioned;
        /// <summary>
        /// Tripped and Clocked share TripEventArgs. Which of the two fires depends only on which
        /// subscribed PDO arrived in Run.
        /// </summary>
        public event EventHandler<TripEventArgs> Tripped;
        /// <summary>
        /// Raised from either of the two emergency-queue threads, so two handler calls may overlap
        /// in time.
        /// </summary>
        public event EventHandler<ErrorEventArgs> Error;
        public event EventHandler<TripEventArgs> Clocked;
        #endregion

        #region Fields

        /// <summary>
        /// These four fields hold process-wide singletons, so every SverkerHal instance shares the
        /// same GPIO, CANopen, database and dictionary objects.
        /// </summary>
        private AccessWrapperGpio gpio = AccessWrapperGpio.Instance;
        private CanOpenManager canOpen = CanOpenManager.Instance;
        private DeviceDatabase dataBase = DeviceDatabase.Instance;
        private SystemDictionary systemDictionary = SystemDictionary.Instance;
        /// <summary>
        /// Per-instance wrapper used by every SDO read and write in this class.
        /// </summary>
        private AccessWrapperCanbus CanWrap = new AccessWrapperCanbus();
#pragma warning disable 0219, 0414
        BI_SETUP BiSetup = new BI_SETUP();
#pragma warning restore 0219, 0414

        /// <summary>
        /// All three threads loop on the run field and exit within one read timeout after Close
        /// clears it.
        /// </summary>
        Thread canopen_event_thread, EmcyWarningProcess, ProcessCallbacks;
        private bool run = true;

        /// <summary>
        /// Overrange limits indexed by the voltmeter range read in GetAmVm. The table has five
        /// entries, so a range outside 0–4 throws IndexOutOfRangeException. For example, range 2
        /// gives an RMS limit of 101.1 and a DC limit of 120.1.
        /// </summary>
        static double[] max_voltage_range_rms = { 920.1, 10.1, 101.1, 920.1, 1.1 };
        static double[] max_voltage_range_dc = { 1200.1, 12.1, 120.1, 1200.1, 1.2 };
        #endregion

        #region Events

        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler removed on another
        /// thread between the check and the call cannot cause a NullReferenceException.
        /// </summary>
        protected virtual void OnTransitioned(TransitionEventArgs e)
        {
            EventHandler<TransitionEventArgs> handler = Transitioned;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnTrip(TripEventArgs e)
        {
            EventHandler<TripEventArgs> handler = Tripped;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnClocked(TripEventArgs e)
        {
            EventHandler<TripEventArgs> handler = Clocked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Clearing run first lets each loop see the flag after its current ReadPdoQ times out (500
        /// for Run, 100 for the others). Only then do the joins return.
        /// </summary>
        public void Close()
        {
            run = false;
            canopen_event_thread.Join();
            EmcyWarningProcess.Join();
            ProcessCallbacks.Join();
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Order matters: the default binary-input setup is pushed before emergencies are enabled
        /// and before any thread starts reading queues. The threads are background threads, so they
        /// do not keep the process alive if Close is never called.
        /// </summary>
        public SverkerHal()
        {
            BiSetup.SetDefault();
            canOpen.SetBiVoltFilterMode(BiSetup);
            canOpen.EnableEmergency(true, dataBase.GetActiveGenerators());

            canopen_event_thread = new Thread(this.Run);
            canopen_event_thread.IsBackground = true;
            canopen_event_thread.Name = this.ToString();
            canopen_event_thread.Start();


            EmcyWarningProcess = new Thread(this.ThreadEmcyWarningProcess);
            EmcyWarningProcess.IsBackground = true;
            EmcyWarningProcess.Name = "ThreadEmcyWarningProcess";
            EmcyWarningProcess.Start();

            ProcessCallbacks = new Thread(this.ThreadProcessCallbacks);
            ProcessCallbacks.IsBackground = true;
            ProcessCallbacks.Name = "ThreadProcessCallbacks";
            ProcessCallbacks.Start();
        }
        #endregion

        #region Properties

        /// <summary>
        /// The I, U and IO properties return boxed uint node numbers. Convert.ToUInt32 turns them
        /// into the SDO target node, and ActivateGenerator compares them with Equals.
        /// </summary>
        public object I1
        {
            get { return 33u; }
        }

        public object I2
        {
            get { return 34u; }
        }

        public object I3
        {
            get { return 35u; }
        }

        public object U1
        {
            get { return 20u; }
        }

        public object U2
        {
            get { return 21u; }
        }

        public object U3
        {
            get { return 22u; }
        }

        public object U4
        {
            get { return 23u; }
        }

        public object IO
        {
            get { return 57u; }
        }

        /// <summary>
        /// The BI, START and STOP properties are single-bit UInt16 masks. Ctz turns a mask into a
        /// subindex: BI1 (2) gives 1, BI4 (16) gives 4 and STOP (64) gives 6.
        /// </summary>
        public object BI1
        {
            get { return (UInt16)2; }
        }

        public object BI2
        {
            get { return (UInt16)4; }
        }

        public object BI3
        {
            get { return (UInt16)8; }
        }

        public object BI4
        {
            get { return (UInt16)16; }
        }

        public object START
        {
            get { return (UInt16)32; }
        }

        public object STOP
        {
            get { return (UInt16)64; }
        }



        #endregion

        #region Static Utilities

        /// <summary>
        /// Counts trailing zero bits by testing one bit per pass from bit 0 upward, and returns 32
        /// when x is 0. For example, x = 0x0C fails at bit 0, fails at bit 1, then matches at bit 2
        /// and returns 2.
        /// </summary>
        private int Ctz(UInt32 x)
        {
            UInt32 mask = 0x00000001;
            for (int i = 0; i < 32; i++)
            {
                if ((x & mask) == mask)
                    return i;
                mask <<= 1;
            }
            return 32;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs on its own thread until Close clears run. It subscribes to three PDO identifiers,
        /// decodes each message that arrives and raises the matching event. On exit it unsubscribes
        /// before closing the queue.
        /// </summary>
        private void Run()
        {
            AccessWrapperCanbus.Subscibers subscribedIDs = new AccessWrapperCanbus.Subscibers();
            subscribedIDs.Add(0x02B1, 0);		
            subscribedIDs.Add(0x06B9, 0);   
            subscribedIDs.Add(0x07B9, 0);  

            UInt32 pdoQueue = AccessWrapperCanbus.CANWrapper_PdoSubscribe("SmPdoQ", subscribedIDs);

            while (run)
            {
                int index, i;
                P2pQueue.PdoQmsg msg = new P2pQueue.PdoQmsg();
                // The timeout bounds each wait, so the loop re-checks run even when no PDO
                // arrives.
                if (P2pQueue.P2PQ.ReadPdoQ(pdoQueue, msg, 500))
                {
                    // Masking with 0x7FF keeps only the 11-bit CAN identifier from cmd before
                    // matching the subscribed IDs.
                    switch (msg.cmd & 0x7FF)
                    {
                        case 0x2B1: // PDO_SCRAM in Generator
                            // Only the lowest set bit of the device mask is reported. For example,
                            // a mask of 0x0A reports device 1. A zero mask gives 32, and the
                            // message is then dropped without an event.
                            i = Ctz(msg.MDL >> 8); // byte 1 has trip mask for devices
                            if (i >= 32)
                                continue;
                            index = 0;
                            break;
                        case 0x6B9:
                            // MDH is divided by 1,000,000, the same 1e6 scale used when delays are
                            // written, so 2,500,000 becomes 2.5. OnEndTransition runs after the
                            // event, so handlers see the transition before any end marker is
                            // posted.
                            OnTransitioned(new TransitionEventArgs((double)msg.MDH / 1000000, (int)msg.MDL)); // byte 0-1 has state variable for transition
                            OnEndTransition((int)msg.MDL);
                            continue;
                        case 0x7B9:
                            i = Ctz(msg.MDL >> 8); // byte 1 has trip mask for devices
                            if (i >= 32)
                                continue;
                            index = 1;
                            break;
                        default:
                            continue;
                    }
                    // Reached only from the two trip-mask cases. The first switch chose index, and
                    // the default case continues before index would be read.
                    switch (index)
                    {
                        case 0:
                            OnTrip(new TripEventArgs((double)msg.MDH / 1000000, i)); // trip value
                            break;

                        case 1:
                            OnClocked(new TripEventArgs((double)msg.MDH / 1000000, i)); // clocked value
                            break;
                    }
                }
            }

            AccessWrapperCanbus.CANWrapper_PdoUnSubscribe(pdoQueue);

            // after unsubscribed, close queue!!!
            P2pQueue.P2PQ.Close(pdoQueue);

        }

        /// <summary>
        /// For state 0 only, posts one message with cmd 0 to the queue named "CanWarningEmcyQueue".
        /// That is the name ThreadEmcyWarningProcess creates and reads. The queue handle is closed
        /// straight after the write.
        /// </summary>
        private void OnEndTransition(int state)
        {
            if (state == 0)
            {
                UInt32 waitForEndTran = P2pQueue.P2PQ.CreatePdoQ("CanWarningEmcyQueue", 64, false);
                P2pQueue.PdoQmsg msg = new P2pQueue.PdoQmsg();
                msg.cmd = 0;
                P2pQueue.P2PQ.WritePdoQ(waitForEndTran, msg, 100);
                P2pQueue.P2PQ.Close(waitForEndTran);
            }
        }

        /// <summary>
        /// Creates its queue before looping and closes it only after run is cleared. Each message
        /// is decoded into Error arguments: bits 4–6 of cmd, the low nibble of cmd, MDL byte 1, and
        /// MDL byte 2 as the error number.
        /// </summary>
        private void ThreadEmcyWarningProcess()
        {
            UInt32 warningEmcyQueue = P2pQueue.P2PQ.CreatePdoQ("CanWarningEmcyQueue", 64, true);
            while (run)
            {
                P2pQueue.PdoQmsg msg = new P2pQueue.PdoQmsg();
                if (P2pQueue.P2PQ.ReadPdoQ(warningEmcyQueue, msg, 100))
                {
                    int errorNumber = (int)((msg.MDL >> 16) & 0xFF);
                    // MDH is passed on only when MDL byte 3 equals 2, and is 0 otherwise. For
                    // example, MDL 0x02051100 gives error number 5, byte 1 value 0x11, and MDH as
                    // data.
                    int data = (msg.MDL >> 24 == 2) ? (int)msg.MDH : 0;

                    if (Error != null)
                        Error(this, new ErrorEventArgs((int)(msg.cmd >> 4) & 0x007, (int)(msg.cmd & 0x00F), (int)(msg.MDL >> 8) & 0xFF, errorNumber, data));
                }
            }
            P2pQueue.P2PQ.Close(warningEmcyQueue);
        }

        /// <summary>
        /// Decodes exactly like ThreadEmcyWarningProcess but reads the separate fatal queue. Both
        /// paths end in the same Error event.
        /// </summary>
        private void ThreadProcessCallbacks()
        {
            UInt32 fatalEmcyQueue = P2pQueue.P2PQ.CreatePdoQ("CanFatalEmcyQueue", 64, true);
            while (run)
            {
                P2pQueue.PdoQmsg msg = new P2pQueue.PdoQmsg();
                if (P2pQueue.P2PQ.ReadPdoQ(fatalEmcyQueue, msg, 100))
                {
                    int errorNumber = (int)((msg.MDL >> 16) & 0xFF);
                    int data = (msg.MDL >> 24 == 2) ? (int)msg.MDH : 0;
                    if (Error != null)
                        Error(this, new ErrorEventArgs((int)(msg.cmd >> 4) & 0x007, (int)(msg.cmd & 0x00F), (int)(msg.MDL >> 8) & 0xFF, errorNumber, data));

                }
            }
            P2pQueue.P2PQ.Close(fatalEmcyQueue);
        }

        /// <summary>
        /// This function sets blink mode for the span leds.
        /// </summary>
        /// <param name="device">GPIOPinMap value for the generator/detector</param>
        /// <param name="LedOn">Bool value for on , true will blink , false will turn of</param>
        public void SetGeneratorLedBlink_OnOff(object device, Boolean LedOn)
        {
            gpio.SetBlinkOnOff((int)device, LedOn);
        }


        /// <summary>
        /// When activating, the device's LED output is cleared before the mode is sent. When
        /// deactivating, it is set after the mode is sent. U4 drives LED_DC. Only activating I1
        /// uses the waiting SDO write, and every other combination uses DownloadSdo.
        /// </summary>
        public void ActivateGenerator(object device, bool activate)
        {

            if (activate && device.Equals(U1))
            {
                gpio.ClrOutput(GPIOPinMap.LED_U1);
            }
            if (activate && device.Equals(U2))
            {
                gpio.ClrOutput(GPIOPinMap.LED_U2);
            }
            if (activate && device.Equals(U3))
            {
                gpio.ClrOutput(GPIOPinMap.LED_U3);
            }
            if (activate && device.Equals(U4))
            {
                gpio.ClrOutput(GPIOPinMap.LED_DC);
            }
            if (activate && device.Equals(I1))
            {
                gpio.ClrOutput(GPIOPinMap.LED_I1);
            }
            if (activate && device.Equals(I2))
            {
                gpio.ClrOutput(GPIOPinMap.LED_I2);
            }
            if (activate && device.Equals(I3))
            {
                gpio.ClrOutput(GPIOPinMap.LED_I3);
            }

            int mode = (activate == true) ? Convert.ToInt32(GeneratorControlModes.GenMode_Standalone) : Convert.ToInt32(GeneratorControlModes.GenMode_Inactive);

            if(activate && device.Equals(I1))
                DownloadSdo_WithWait(Convert.ToUInt32(device), 0x2101, 0x00, mode);
            else
            {
                mode = (activate == true) ? Convert.ToInt32(GeneratorControlModes.GenMode_Standalone) : Convert.ToInt32(GeneratorControlModes.GenMode_Inactive);
                DownloadSdo(Convert.ToUInt32(device), 0x2101, 0x00, mode);
            }
            if (!activate && device.Equals(U1))
            {
                gpio.SetOutput(GPIOPinMap.LED_U1);
            }
            if (!activate && device.Equals(U2))
            {
                gpio.SetOutput(GPIOPinMap.LED_U2);
            }
            if (!activate && device.Equals(U3))
            {
                gpio.SetOutput(GPIOPinMap.LED_U3);
            }
            if (!activate && device.Equals(U4))
            {
                gpio.SetOutput(GPIOPinMap.LED_DC);
            }
            if (!activate && device.Equals(I1))
            {
                gpio.SetOutput(GPIOPinMap.LED_I1);
            }
            if (!activate && device.Equals(I2))
            {
                gpio.SetOutput(GPIOPinMap.LED_I2);
            }
            if (!activate && device.Equals(I3))
            {
                gpio.SetOutput(GPIOPinMap.LED_I3);
            }
        }

        public void EnableHeartbeat()
        {
            canOpen.EnableHeartbeat();
        }
        public void DisableHeartbeat()
        {
            canOpen.DisableHeartbeat();
        }

        public void SendHeartbeat(int nodeId, byte data)
        {
            canOpen.SendHeartbeat(nodeId, data);
        }

        public void ResetWorksheet(object device)
        {
            // Writes 0 to the device's worksheet-reset object, subindex 0.
            DownloadSdo(Convert.ToUInt32(device), 0x2102, 0x00, 0);
        }

        /// <summary>
        /// When disabled, writes 0. When enabled, ORs bit 31, 0x80 and the node number. For
        /// example, node 20 gives 0x80000094.
        /// </summary>
        public void EnableEmergency(object device, Boolean enable)
        {
            UInt32 nodeId = Convert.ToUInt32(device);
            UInt32 index = 0x1014;
            UInt32 subindex = 0x00;
            int data = 0;
            if (enable)
                data = (int)(0x80000000 | 0x80 | Convert.ToInt32(device));
            DownloadSdo(nodeId, index, subindex, data);
        }

        /// <summary>
        /// Identical to DownloadSdo apart from CAN_TX_MODE_WAIT added to the mode.
        /// </summary>
        private void DownloadSdo_WithWait(UInt32 nodeId, UInt32 index, UInt32 subindex, int data)
        {
            AccessWrapperCanbus.CanSendSdoMsg msgsdo = new AccessWrapperCanbus.CanSendSdoMsg();
            // do initial write
            msgsdo.SetTxChkAbortMode(new CanID(0x600 | (nodeId & 0x7FF)), 0);
            // The wait flag is what separates this from DownloadSdo; everything else in the
            // message is identical.
            msgsdo.mode |= AccessWrapperCanbus.CAN_TX_MODE_WAIT;
            msgsdo.sdo_index = index;
            msgsdo.sdo_subindex = subindex;
            msgsdo.sdo_data = data;

            CanWrap.CanSendSDO(ref msgsdo);
        }
        /// <summary>
        /// Addresses the SDO to 0x600 plus the node number, the standard CANopen SDO request
        /// identifier base. Masking with 0x7FF keeps the identifier within 11 bits. For example,
        /// node 57 gives 0x639.
        /// </summary>
        private void DownloadSdo(UInt32 nodeId, UInt32 index, UInt32 subindex, Int32 data)
        {
            AccessWrapperCanbus.CanSendSdoMsg msgsdo = new AccessWrapperCanbus.CanSendSdoMsg();
            // do initial write
            msgsdo.SetTxChkAbortMode(new CanID(0x600 | (nodeId & 0x7FF)), 0);
            msgsdo.sdo_index = index;
            msgsdo.sdo_subindex = subindex;
            msgsdo.sdo_data = data;

            CanWrap.CanSendSDO(ref msgsdo);
        }

        /// <summary>
        /// Sends a read request and returns MDH from the same message after CanSendSDO has filled
        /// it through ref. Callers treat this int as the object's value and scale it themselves.
        /// </summary>
        private int UploadSdo(UInt32 nodeId, UInt32 index, UInt32 subindex)
        {
            AccessWrapperCanbus.CanSendSdoMsg msgsdo = new AccessWrapperCanbus.CanSendSdoMsg();
            msgsdo.SetRxChkAbortMode(new CanID(0x600 | (nodeId & 0x7FF)), 0);
            msgsdo.sdo_index = index;
            msgsdo.sdo_subindex = subindex;

            CanWrap.CanSendSDO(ref msgsdo);

            return msgsdo.MDH;
        }

        public void DownloadAmp1(object device, double value, int wsNumber)
        {
            // Converts an RMS value to peak times 1000 before sending. For example, 230 becomes
            // round(230 × 1.41421 × 1000) = 325269. Convert.ToInt32 throws OverflowException above
            // about 1518.4.
            DownloadSdo(Convert.ToUInt32(device), 0x2008, (UInt32)wsNumber, Convert.ToInt32(1000 * Math.Sqrt(2) * value));
        }

        public double ReadAmp1(object device, int wsNumber)
        {
            // Inverse of DownloadAmp1: 325269 / 1.41421 / 1000 gives back about 230.
            double rms = (UploadSdo(Convert.ToUInt32(device), 0x2008, (UInt32)wsNumber) / Math.Sqrt(2)) / 1000.0;
            return rms;
        }

        public void DownloadAngle(object device, double value, int wsNumber)
        {
            // Converts radians to arcminutes, so π/2 is sent as 5400. GetAmVm applies the opposite
            // conversion.
            DownloadSdo(Convert.ToUInt32(device), 0x200C, (UInt32)wsNumber, Convert.ToInt32(180.0 * 60.0 / Math.PI * value));
        }

        public void DownloadFrequency(object device, double value, int wsNumber)
        {
            // Sends the frequency in thousandths, so 50 Hz is sent as 50000.
            DownloadSdo(Convert.ToUInt32(device), 0x200A, (UInt32)wsNumber, Convert.ToInt32(1000 * value));
        }

        public void ActivateWorksheet(Int32 worksheet_index, int timeStamp)
        {
            // Packs the worksheet index into the low byte and the timestamp above it. For example,
            // timestamp 3 and worksheet 5 give 0x305 = 773. A worksheet index above 255 overlaps
            // the timestamp bits, and timestamp bits above bit 23 are shifted out.
            DownloadSdo(Convert.ToUInt32(IO), 0x2300, 0x00, timeStamp << 8 | worksheet_index);
        }

        public void SetGlobalBiTrip(bool enable_trip)
        {
            // The same on/off value is written to two objects. SetBiChange keeps the same 0x60xx /
            // 0x601x pairing.
            DownloadSdo(Convert.ToUInt32(IO), 0x6005, 0x00, enable_trip ? 1 : 0x00);
            DownloadSdo(Convert.ToUInt32(IO), 0x6015, 0x00, enable_trip ? 1 : 0x00);
        }

        public void EnableSystemStateRelayBroadcasting(bool enable)
        {
            DownloadSdo(Convert.ToUInt32(IO), 0x1800, 1, enable ? unchecked((int)0x80000000) | 0x199 : 0);
        }
        public void EnableSystemStateRelayReception(bool enable, object module)
        {
            DownloadSdo(Convert.ToUInt32(module), 0x1400, 1, enable ? unchecked((int)0x80000000) | 0x199 : 0); // PDO_SYSTEM_STATE
        }

        public void ClearBinaryInputAndMask()
        {
            DownloadSdo(Convert.ToUInt32(IO), 0x6009, 0x01, 0);    
        }

        /// <summary>
        /// A delay of exactly -1 passes through unchanged as -1. Any other delay is converted from
        /// seconds to millionths, so 0.25 becomes 250000. Delays above about 2147.48 s make
        /// Convert.ToInt32 throw OverflowException.
        /// </summary>
        public void SetBinaryInputTrip(bool enable_trip, int subindex, int next_ws, Double next_ws_delay)
        {
            DownloadSdo(Convert.ToUInt32(IO), 0x2040, (UInt32)subindex, next_ws);
            DownloadSdo(Convert.ToUInt32(IO), 0x2041, (UInt32)subindex, next_ws_delay == -1 ? -1 : Convert.ToInt32(1e6 * next_ws_delay));
        }

        public void SetWorksheetTimeout(int ws_nr, int next_ws_nr, double time_out_s)
        {
            // Uses the same -1 passthrough and ×1e6 scaling as SetBinaryInputTrip. The timeout is
            // written before the next worksheet number for the same ws_nr subindex.
            DownloadSdo(Convert.ToUInt32(IO), 0x2049, (UInt32)ws_nr, time_out_s == -1 ? -1 : Convert.ToInt32(1e6 * time_out_s));
            DownloadSdo(Convert.ToUInt32(IO), 0x204A, (UInt32)ws_nr, next_ws_nr);
        }

        public bool GetZxAtGenerationEnd(object device)
        {
            return UploadSdo(Convert.ToUInt32(device), 0x2104, 0x00) != 0;
        }

        public void SetZxAtGenerationEnd(object device, bool enable)
        {
            DownloadSdo(Convert.ToUInt32(device), 0x2104, 0x00, enable ? 1 : 0);
        }

        public bool GetZxAtStateChange(int ws_nr)
        {
            return UploadSdo(Convert.ToUInt32(IO), 0x2048, (Convert.ToUInt32(ws_nr))) != 0;
        }

        public void SetZxAtStateChange(int ws_nr, bool enable)
        {
            DownloadSdo(Convert.ToUInt32(IO), 0x2048, Convert.ToUInt32(ws_nr), enable ? 1 : 0);
        }

        /// <summary>
        /// Reads subindex 1 and mirrors the result on the two output LEDs: false clears LED_BO_L
        /// and sets LED_BO_R, and true does the reverse. WriteBinaryOutputState uses the same
        /// mapping.
        /// </summary>
        public Boolean ReadBinaryOutputState()
        {
            bool boState = UploadSdo(Convert.ToUInt32(IO), 0x6200, (Convert.ToUInt32(1))) != 0;

            //led handled here.....
            if (!boState)
            {
                gpio.ClrOutput(GPIOPinMap.LED_BO_L);
                gpio.SetOutput(GPIOPinMap.LED_BO_R);
            }
            else
            {
                gpio.ClrOutput(GPIOPinMap.LED_BO_R);
                gpio.SetOutput(GPIOPinMap.LED_BO_L);
            }
            return boState;
        }

        /// <summary>
        /// Sends the SDO first and updates the LEDs afterwards. This happens regardless of the SDO
        /// outcome, because DownloadSdo returns nothing.
        /// </summary>
        public void WriteBinaryOutputState(Boolean wrvalue)
        {
            DownloadSdo(Convert.ToUInt32(IO), 0x6200, Convert.ToUInt32(1), wrvalue ? 1 : 0);

            //led handled here.....
            if (!wrvalue)
            {
                gpio.ClrOutput(GPIOPinMap.LED_BO_L);
                gpio.SetOutput(GPIOPinMap.LED_BO_R);
            }
            else
            {
                gpio.ClrOutput(GPIOPinMap.LED_BO_R);
                gpio.SetOutput(GPIOPinMap.LED_BO_L);
            }
        }

        public void SetBoWsProperty(int ws_nr, Boolean wrvalue)
        {
            DownloadSdo(Convert.ToUInt32(IO), 0x2042, Convert.ToUInt32(ws_nr), wrvalue ? 1 : 0);
        }

        public int ReadBinaryInputStatus()
        {
            return UploadSdo(Convert.ToUInt32(IO), 0x6000, 1);
        }
           

        public void SetBiSense(object bi, Sense sense)
        {
            UInt32 index = 0x6001;
            int subindex = 1;

            // Puts the input's bit in the high byte, and also in the low byte only for Contact.
            // For example, BI2 (4) with Contact gives 0x0404 = 1028, and with Voltage gives
            // 0x0400. GetBiSense tests the low-byte bit.
            DownloadSdo(Convert.ToUInt32(IO), index, (uint)subindex, ((UInt16)bi << 8) | ((sense == Sense.Contact) ? (UInt16)bi : (UInt16)0));
        }

        /// <summary>
        /// Each change object gets the input bit set only when it matches the requested change and
        /// cleared otherwise, so at most one of Any, Close and Open stays set. Change.None clears
        /// all six objects.
        /// </summary>
        public void SetBiChange(object bi, Change change)
        {
            if (change == Change.Any)
                SetBi((UInt16)bi, 0x6006, 1);
            else
                ClrBi((UInt16)bi, 0x6006, 1);

            if (change == Change.Close)
                SetBi((UInt16)bi, 0x6007, 1);
            else
                ClrBi((UInt16)bi, 0x6007, 1);
            if (change == Change.Open)
                SetBi((UInt16)bi, 0x6008, 1);
            else
                ClrBi((UInt16)bi, 0x6008, 1);




            if (change == Change.Any)
                SetBi((UInt16)bi, 0x6016, 1);
            else
                ClrBi((UInt16)bi, 0x6016, 1);
            if (change == Change.Close)
                SetBi((UInt16)bi, 0x6017, 1);
            else
                ClrBi((UInt16)bi, 0x6017, 1);
            if (change == Change.Open)
                SetBi((UInt16)bi, 0x6018, 1);
            else
                ClrBi((UInt16)bi, 0x6018, 1);
        }

        /// <summary>
        /// Read-modify-write that costs one SDO read and, only if the bit is still clear, one SDO
        /// write. For example, value 0x02 with bi 4 writes 0x06.
        /// </summary>
        private void SetBi(UInt16 bi, uint index, uint subindex)
        {
            int value = UploadSdo(Convert.ToUInt32(IO), index, subindex);
            if ((value & bi) == 0)
                DownloadSdo(Convert.ToUInt32(IO), index, subindex, value | bi);
        }
        /// <summary>
        /// Counterpart of SetBi that writes only when the bit is set. For example, value 0x06 with
        /// bi 4 writes 0x02.
        /// </summary>
        private void ClrBi(UInt16 bi, uint index, uint subindex)
        {
            int value = UploadSdo(Convert.ToUInt32(IO), index, subindex);
            if ((value & bi) != 0)
                DownloadSdo(Convert.ToUInt32(IO), index, subindex, value & ~bi);
        }

        /// <summary>
        /// Only BI1 is accepted, through Trace.Assert. Levels are sent in thousandths, so hi 24.5
        /// is sent as 24500, and hi and lo go to separate objects that GetBiVoltageLevels reads
        /// back.
        /// </summary>
        public void SetBiVoltageLevels(object bi, double lo, double hi)
        {
            Trace.Assert((UInt16)bi == (UInt16)BI1);

            DownloadSdo(Convert.ToUInt32(IO), 0x2124, 1, Convert.ToInt32(1000 * hi));
            DownloadSdo(Convert.ToUInt32(IO), 0x2125, 1, Convert.ToInt32(1000 * lo));
        }

        public void SetBiFilterTime(object bi, double time)
        {
            UInt32 index = 0x2127;
            // The subindex comes from the input's bit position, so BI3 (8) gives subindex 3.
            int subindex = Ctz((UInt16)bi);

            // Seconds become millionths, so 0.01 s is sent as 10000.
            DownloadSdo(Convert.ToUInt32(IO), index, (uint)subindex, Convert.ToInt32(1e6 * time));
        }

        public Boolean ReadActiveStatus(object device)
        {
            return UploadSdo(Convert.ToUInt32(device), 0x2101, 0x00) != 0;
        }

        public int ReadActiveWorksheet(object device)
        {
            return UploadSdo(Convert.ToUInt32(device), 0x2100, 0x00);
        }

        public Double ReadDCOffset(object device, int wsNumber)
        {
            return UploadSdo(Convert.ToUInt32(device), 0x2000, (UInt32)wsNumber) / 1e3;
        }

        public void ActivateWorksheet(object device, int wsNumber)
        {
            DownloadSdo(Convert.ToUInt32(device), 0x2100, 0x00, wsNumber);
        }

        public void WriteDCOffset(object device, int wsNumber, Double value)
        {
            DownloadSdo(Convert.ToUInt32(device), 0x2000, (UInt32)wsNumber, Convert.ToInt32(1000 * value));
        }

    #endregion

        public void GetIOError(ref int error)
        {
            error = UploadSdo(Convert.ToUInt32(IO), 0x1001, 0x00);
        }

        public void GetAmVm(ref double am_rms, ref double am_mean, ref double am_freq, ref double vm_rms, ref double vm_mean, ref double vm_freq, ref double vam_phi)
        {
            // The voltmeter range is read first because it selects the overrange limits used for
            // vm_rms and vm_mean below.
            int vm_range = UploadSdo(Convert.ToUInt32(IO), 0x2203, 0x00);

            // The ammeter RMS is scaled by 1e6, while the voltmeter values and both frequencies
            // use 1e3. A reading above its limit becomes infinity, keeping its sign for the mean
            // values.
            am_rms = UploadSdo(Convert.ToUInt32(IO), 0x2209, 0x00) / 1e6;
            if (am_rms > 10200)
                am_rms = Double.PositiveInfinity;

            am_mean = UploadSdo(Convert.ToUInt32(IO), 0x2208, 0x00) / 1e6;
            if (am_mean > 15)
                am_mean = Double.PositiveInfinity;
            else if (am_mean < -15)
                am_mean = Double.NegativeInfinity;

            // Frequencies above 10000 become +∞, and those below 5 become NaN. A raw 3000 gives
            // 3.0 and therefore NaN.
            am_freq = UploadSdo(Convert.ToUInt32(IO), 0x220A, 0x00) / 1e3;
            if (am_freq > 10000)
                am_freq = Double.PositiveInfinity;
            else if (am_freq < 5)
                am_freq = Double.NaN;

            vm_rms = UploadSdo(Convert.ToUInt32(IO), 0x2201, 0x00) / 1e3;
            if (vm_rms > max_voltage_range_rms[vm_range])
                vm_rms = Double.PositiveInfinity;

            vm_mean = UploadSdo(Convert.ToUInt32(IO), 0x2200, 0x00) / 1e3;
            if (vm_mean > max_voltage_range_dc[vm_range])
                vm_mean = Double.PositiveInfinity;
            else if (vm_mean < -max_voltage_range_dc[vm_range])
                vm_mean = Double.NegativeInfinity;

            vm_freq = UploadSdo(Convert.ToUInt32(IO), 0x2202, 0x00) / 1e3;
            if (vm_freq > 10000)
                vm_freq = Double.PositiveInfinity;
            else if (vm_freq < 5)
                vm_freq = Double.NaN;

            // Converts arcminutes to radians, so 5400 gives π/2. Anything beyond ±21600 arcminutes
            // (±2π) becomes NaN.
            vam_phi = UploadSdo(Convert.ToUInt32(IO), 0x2210, 0x00) * Math.PI / 180.0 / 60.0;
            if (Math.Abs(vam_phi) > 2.0 * Math.PI)
                vam_phi = Double.NaN;
        }

        public double GetBoardTemp(object device)
        {
            return UploadSdo(Convert.ToUInt32(device), 0x2220, 0x00) / 1e3;
        }

        /// <summary>
        /// Writes 0 to subindex 1 of the calibration object on the given device.
        /// </summary>
        public void CalibrateBoard(object device)
        {
            UInt32 index = 0x6125;
            int subindex = 0x01;
            DownloadSdo(Convert.ToUInt32(device), index, (uint)subindex, 0x00);
        }

        public VamRange GetVoltMeterRange()
        {
            // The raw value is cast to VamRange without validation. GetAmVm indexes its limit
            // tables with this same value.
            return (VamRange)UploadSdo(Convert.ToUInt32(IO), 0x2203, 0x00);
        }

        public void SetVoltMeterRange(VamRange range)
        {
            DownloadSdo(Convert.ToUInt32(IO), 0x2203, 0x00, (int)range);
        }

        public Sense GetBiSense(object bi)
        {
            return GetBi(bi, 0x6001, 1) ? Sense.Contact : Sense.Voltage;
        }

        /// <summary>
        /// Checks only the 0x601x objects, in the order Any, Close, Open, and returns the first one
        /// whose bit is set. If none is set, it returns None.
        /// </summary>
        public Change GetBiChange(object bi)
        {
            if (GetBi(bi, 0x6016, 1))
                return Change.Any;
            if (GetBi(bi, 0x6017, 1))
                return Change.Close;
            if (GetBi(bi, 0x6018, 1))
                return Change.Open;
            return Change.None;
        }

        /// <summary>
        /// Tests the input's bit in the value read back, for example 0x0404 &amp; 4 for BI2.
        /// </summary>
        private bool GetBi(object bi, uint index, uint subindex)
        {
            return (UploadSdo(Convert.ToUInt32(IO), index, subindex) & (UInt16)bi) != 0;
        }

        public void GetBiVoltageLevels(object bi, ref double lo, ref double hi)
        {
            Trace.Assert((UInt16)bi == (UInt16)BI1);

            hi = UploadSdo(Convert.ToUInt32(IO), 0x2124, 1) / 1e3;
            lo = UploadSdo(Convert.ToUInt32(IO), 0x2125, 1) / 1e3;
        }

        public double GetBiFilterTime(object bi)
        {
            UInt32 index = 0x2127;
            int subindex = Ctz((UInt16)bi);

            // Inverse of SetBiFilterTime: 10000 read back gives 0.01 s.
            return UploadSdo(Convert.ToUInt32(IO), index, (uint)subindex) / 1e6;
        }

        
    }

    #region Helper Classes

    public class IoWS_Data
    {
        /// <summary>
        /// Fixed-size holder of four ints.
        /// </summary>
        public int[] values = new int[4];
    }

    public class IoWsTout_Data
    {
        /// <summary>
        /// Defaults to -1 and 0xffffffff, the same -1 "no timeout" value SetWorksheetTimeout passes
        /// through.
        /// </summary>
        public int time_out_us = -1;
        public UInt32 next_ws_nr = 0xffffffff;
    };

    public class IoWsBo
    {
        public UInt32[] BoMode;
        public UInt32 cmd = 0xffffffff;

        /// <summary>
        /// Allocates MaxStates + 1 slots so states can be indexed from 1. Slot 0 stays 0, and slots
        /// 1..MaxStates start at 0xffffffff.
        /// </summary>
        public IoWsBo(int MaxStates)
        {
            BoMode = new UInt32[MaxStates + 1];
            for (UInt32 i = 1; i < MaxStates + 1; i++)
            {
                BoMode[i] = 0xffffffff;
            }
        }
    }

    public class IoWsBiTrip_Data
    {
        public byte CHG_Mask = 0;
        public byte NO_Mask = 0xff;
        public byte NC_Mask = 0xff;
        public byte AND_Mask = 0;
        public byte TRIP_Mask;
        public byte BI_OnOff_Mask;
        public bool enable_trip;
        public UInt32 subindex;
        public int next_ws;
        public int next_ws_delay;

        /// <summary>
        /// Compares six masks. TRIP_Mask is checked against Bi.TRIP_OnOff_Mask and BI_OnOff_Mask
        /// against Bi.TRIP_Mask_, the same crossed pairing BiCopy uses, so BiEq is true right after
        /// BiCopy.
        /// </summary>
        public bool BiEq(BI_SETUP Bi)
        {
            if (CHG_Mask != Bi.CHG_Mask || NO_Mask != Bi.NO_Mask || NC_Mask != Bi.NC_Mask || AND_Mask != Bi.AND_Mask || TRIP_Mask != Bi.TRIP_OnOff_Mask || BI_OnOff_Mask != Bi.TRIP_Mask_)
                return false;

            return true;
        }
        /// <summary>
        /// Copies the masks with BiEq's pairing. TRIP_OnOff_Mask is cast to byte, so any bits above
        /// the low 8 are dropped.
        /// </summary>
        public void BiCopy(BI_SETUP Bi)
        {

            CHG_Mask = Bi.CHG_Mask;
            NO_Mask = Bi.NO_Mask;
            NC_Mask = Bi.NC_Mask;
            AND_Mask = Bi.AND_Mask;
            TRIP_Mask = (byte)Bi.TRIP_OnOff_Mask;
            BI_OnOff_Mask = Bi.TRIP_Mask_;
        }
    };
    #endregion
}
