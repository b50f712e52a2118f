/*
 * Hardware layer that drives measurement boards over CANopen. Most commands pick a board by node
 * id and convert engineering units to scaled integers written by SDO. Reads divide the same scale
 * back out. The constructor subscribes to the CANopen stack's PDO and emergency events and
 * converts PDOs from the IO node into Trip, Transition and Clocked events carrying a time in
 * seconds. Several reads and writes also mirror the new state onto front-panel LEDs driven through
 * I2C. Each SDO goes through DownloadSdo or UploadSdo, which lock the CANopen object so only one
 * transfer runs at a time.
 */
using System;
using SverkerDLL;
using P2pQueue;
using SverkerDLL.CANOpen;
using EvroBex;

namespace SverkerDLL
{
    public class SverkerHalNG : SverkerDLL.CANOpen.DictionaryIndex, ISverkerHal
    {
        public event EventHandler<TransitionEventArgs> Transitioned;
        /// <summary>
        /// The Transition, Trip, Error and Clocked raisers fire only when at least one handler is
        /// attached.
        /// </summary>
        protected virtual void OnTransitioned(TransitionEventArgs e)
        {
            if (Transitioned != null)
            {
                Transitioned(this, e);
            }
        }
        public event EventHandler<TripEventArgs> Tripped;
        protected virtual void OnTrip(TripEventArgs e)
        {
            if (Tripped != null)
            {
                Tripped(this, e);
            }
        }
        public event EventHandler<ErrorEventArgs> Error;
        protected virtual void OnError(ErrorEventArgs e)
        {
            if (Error != null)
            {
                Error(this, e);
            }
        }
        public event EventHandler<TripEventArgs> Clocked;
        protected virtual void OnClocked(TripEventArgs e)
        {
            if (Clocked != null)
            {
                Clocked(this, e);
            }
        }

        /// <summary>
        /// Shuts the CAN stack and then the I2C bus; the LED helper was built on this same I2C
        /// object.
        /// </summary>
        public void Close()
        {
            CANopen.Close();
            i2c.Close();
        }
        
        /// <summary>
        /// Also serves as the lock object that DownloadSdo and UploadSdo use to serialise SDO
        /// transfers.
        /// </summary>
        HiCOCANopen CANopen = new HiCOCANopen();
        I2CSDKI2C i2c = new I2CSDKI2C();
        LED led;
        /// <summary>
        /// Handlers are attached before the SDO below is sent, and the LED helper is created last
        /// from the already-constructed I2C object.
        /// </summary>
        public SverkerHalNG()
        {
            CANopen.Pdo += new EventHandler<CANopenEventArgs>(CANopen_Pdo);
            CANopen.Emergency += new EventHandler<CANopenEventArgs>(CANopen_Emergency);

            // Set global emergency reporting of all CAN nodes.
            byte io = Convert.ToByte(IO);
            // Written straight to the IO node at index 0x1802 sub 1; this constructor call
            // bypasses DownloadSdo and its lock, which no other thread can contend for yet.
            int inhibitTime = 0x3B9;
            CANopen.SdoDownload(io, 0x1802, 1, inhibitTime);

            // Prepare LED:s.
            led = new LED(i2c);
        }

        void CANopen_Emergency(object sender, CANopenEventArgs e)
        {
            // The additional code is taken from MDH only when the top byte of MDL equals 2, and is
            // 0 otherwise.
            int addcode = e.MDL >> 24 == 2 ? (int)e.MDH : 0;
            // Emergencies whose third data byte is zero raise no Error.
            if (e.Data[2] > 0x00)
            {
                // Node id is split into board type and instance as in PdoQmsg.CanPkg, e.g. 0x39
                // gives (0x39/16)&7 = 3 and 0x39&15 = 9.
                OnError(new ErrorEventArgs((int)(e.NodeId / 16) & 7, (int)e.NodeId & 15, e.Data[1], e.Data[2], addcode));
            }
        }

        void CANopen_Pdo(object sender, CANopenEventArgs e)
        {
            int sig;
            // All three handled ids have low seven bits 0x39, the IO node id; PDOs with any other
            // id are ignored.
            switch (e.Id)
            {
                case 0x2B9:
                    // The signal number is the lowest set bit above bit 8 of MDL, e.g. MDL 0x0400
                    // gives Ctz(0x04) = 2; with no bit set Ctz returns 32 and no Trip is raised.
                    sig = Ctz(e.MDL >> 8);
                    // MDH holds a time in microseconds, so 2,500,000 becomes 2.5 seconds.
                    if (sig < 32) OnTrip(new TripEventArgs((double)e.MDH / 1e6D, sig));
                    break;
                case 0x6B9:
                    OnTransitioned(new TransitionEventArgs((double)e.MDH / 1e6D, (int)e.MDL));
                    break;
                case 0x7B9:
                    sig = Ctz(e.MDL >> 8);
                    if (sig < 32) OnClocked(new TripEventArgs((double)e.MDH / 1e6D, sig));
                    break;
            }
        }

        #region Board identification.
        /// <summary>
        /// Board ids are boxed uint values, so methods that unbox with (uint)device need exactly a
        /// boxed uint, and Equals comparisons against them fail for a boxed int of the same value.
        /// </summary>
        public object I1
        {
            get { return (uint)0x21; }
        }
        public object I2
        {
            get { return (uint)0x22; }
        }
        public object I3
        {
            get { return (uint)0x23; }
        }
        public object U1
        {
            get { return (uint)0x14; }
        }
        public object U2
        {
            get { return (uint)0x15; }
        }
        public object U3
        {
            get { return (uint)0x16; }
        }
        public object U4
        {
            get { return (uint)0x17; }
        }
        public object IO
        {
            get { return (uint)0x39; }
        }
        #endregion

        #region Signal identification

        /// <summary>
        /// Each signal id is a single bit, matching the masks tested in ReadBinaryInputStatus; they
        /// are boxed ushort, so (ushort)bi casts require that type.
        /// </summary>
        public object BI1
        {
            get { return (ushort)0x02; }
        }
        public object BI2
        {
            get { return (ushort)0x04; }
        }
        public object BI3
        {
            get { return (ushort)0x08; }
        }
        public object BI4
        {
            get { return (ushort)0x10; }
        }
        public object START
        {
            get { return (ushort)0x20; }
        }
        public object STOP
        {
            get { return (ushort)0x40; }
        }
        #endregion

        /// <summary>
        /// Returns the index of the lowest set bit, e.g. 0x08 gives 3, and 32 when x is zero.
        /// </summary>
        int Ctz(uint x)
        {
            uint y = 1;
            for (int i = 0; i < 32; i++)
            {
                if ((x & y) == y) return i;
                y <<= 1;
            }
            return 32;
        }

        #region Old master (port A and B) commands not available/implemented yet.
        public void SetGeneratorLedBlink_OnOff(object device, bool LedOn)
        {
            // Unboxes as int, so the device must be a boxed int from 1 to 7; any other int value
            // returns without touching an LED.
            int id = (int)device;
            uint led_reg = 0;
            if (id == 0x01) led_reg = GPIOPinMap.LED_I1;
            else if (id == 0x02) led_reg = GPIOPinMap.LED_I2;
            else if (id == 0x03) led_reg = GPIOPinMap.LED_I3;
            else if (id == 0x04) led_reg = GPIOPinMap.LED_U1;
            else if (id == 0x05) led_reg = GPIOPinMap.LED_U2;
            else if (id == 0x06) led_reg = GPIOPinMap.LED_U3;
            else if (id == 0x07) led_reg = GPIOPinMap.LED_DC;
            else return;
            led.Set((int)led_reg, LedOn);
        }
        #endregion
        #region Port A worksheet generator commands.
        public void ActivateGenerator(object device, bool activate)
        {
            // Writes the standalone or inactive generator mode to index 0x2101 of the board, then
            // lights or clears its LED; U4 drives the DC LED.
            int cmd = activate ?
                Convert.ToInt32(GeneratorControlModes.GenMode_Standalone) :
                Convert.ToInt32(GeneratorControlModes.GenMode_Inactive);
            DownloadSdo((uint)device, 0x2101, 0x00, cmd);
            if (device.Equals(U1)) { led.Set((int)GPIOPinMap.LED_U1, activate); }
            if (device.Equals(U2)) { led.Set((int)GPIOPinMap.LED_U2, activate); }
            if (device.Equals(U3)) { led.Set((int)GPIOPinMap.LED_U3, activate); }
            if (device.Equals(U4)) { led.Set((int)GPIOPinMap.LED_DC, activate); }
            if (device.Equals(I1)) { led.Set((int)GPIOPinMap.LED_I1, activate); }
            if (device.Equals(I2)) { led.Set((int)GPIOPinMap.LED_I2, activate); }
            if (device.Equals(I3)) { led.Set((int)GPIOPinMap.LED_I3, activate); }
        }

        public void ResetWorksheet(object device)
        {
            DownloadSdo((uint)device, 0x2102, 0x00, 0);
        }

        public void EnableEmergency(object device, bool enable)
        {
            // Convert.ToByte throws OverflowException for ids above 255.
            byte cob = Convert.ToByte(device);
            // When enabled, the node id is OR-ed into the low byte of the fixed value, e.g. device
            // 0x21 gives 0x800000A1; disabling writes 0.
            DownloadSdo((uint)device, 0x1014, 0x00, enable ? unchecked((int)0x80000080) | cob : 0);
        }
        #endregion
        #region Access to low level functions.
        /// <summary>
        /// The lock covers one SDO transfer only; nodeId and subindex are truncated to their low
        /// byte.
        /// </summary>
        void DownloadSdo(uint nodeId, uint index, uint subindex, int data)
        {
            lock (CANopen)
            {
                CANopen.SdoDownload((byte)nodeId, index, (byte)subindex, data);
            }
        }
        int UploadSdo(uint nodeId, uint index, uint subindex)
        {
            lock (CANopen)
            {
                return CANopen.SdoUpload((byte)nodeId, index, (byte)subindex);
            }
        }
        #endregion
        #region Work sheet handling.
        public void DownloadAmp1(object device, double value, int wsNumber)
        {
            // The value is scaled by 1000·√2, so 1.0 becomes 1414; ReadAmp1 divides by the same
            // factor, and rounding makes the read-back about 0.99985.
            DownloadSdo((uint)device, 0x2008, (uint)wsNumber, Convert.ToInt32((1000.0 * Math.Sqrt(2.0)) * value));
        }

        public void DownloadAngle(object device, double value, int wsNumber)
        {
            // Converts radians to arc minutes, so π/2 becomes 5400; GetAmVm applies the inverse
            // for the phase angle.
            DownloadSdo((uint)device, 0x200c, (uint)wsNumber, Convert.ToInt32((180.0 * 60.0 / Math.PI) * value));
        }

        public void DownloadFrequency(object device, double value, int wsNumber)
        {
            // Stored in thousandths, so 50.0 is sent as 50000.
            DownloadSdo((uint)device, 0x200A, (uint)wsNumber, Convert.ToInt32(1000.0 * value));
        }

        public void ActivateWorksheet(int worksheet_index, int timeStamp)
        {
            // Packs the worksheet into the low byte and the timestamp above it, e.g. ws 3 and
            // timestamp 10 give 0xA03; an index above 255 overlaps the timestamp bits.
            DownloadSdo((uint)IO, 0x2300, 0, (timeStamp << 8) | worksheet_index);
        }
        #endregion
        #region Port B generation relay control commands

        public void SetGlobalBiTrip(bool enable_trip)
        {
            DownloadSdo((uint)IO, 0x6005, 0, enable_trip ? 1 : 0);
        }

        public void EnableSystemStateRelayBroadcasting(bool enable)
        {
            // Writes the same value to the IO node's 0x1800 sub 1 as
            // EnableSystemStateRelayReception writes to a module's 0x1400 sub 1; disabling writes
            // 0.
            DownloadSdo((uint)IO, 0x1800, 1, enable ? unchecked((int)0x80000199) : 0);
        }
        public void EnableSystemStateRelayReception(bool enable, object module)
        {
            DownloadSdo((uint)module, 0x1400, 1, enable ? unchecked((int)0x80000199) : 0);
        }

        public void ClearBinaryInputAndMask()
        {
            DownloadSdo((uint)IO, 0x6009, 1, 0);
        }

        public void SetBinaryInputTrip(bool enable_trip, int subindex, int next_ws, double next_ws_delay)
        {
            // Two separate SDOs under the same subindex: first the next worksheet, then its delay.
            DownloadSdo((uint)IO, 0x2040, (uint)subindex, next_ws);
            DownloadSdo((uint)IO, 0x2041, (uint)subindex,
                next_ws_delay == -1.0 ? -1 :
                Convert.ToInt32(1E6 * next_ws_delay));
        }

        public void SetWorksheetTimeout(int ws_nr, int next_ws_nr, double time_out_s)
        {
            DownloadSdo((uint)IO, 0x2049, (uint)ws_nr,
                time_out_s == -1 ? -1 : 
                Convert.ToInt32(1e6 * time_out_s));
            DownloadSdo((uint)IO, 0x204A, (uint)ws_nr, next_ws_nr);
        }
        #endregion
        #region Old master (port A and B) commands not available/implemented yet.
        public bool GetZxAtGenerationEnd(object device)
        {
            return (UploadSdo((uint)device, 0x2104, 0x00) != 0);
        }

        public void SetZxAtGenerationEnd(object device, bool enable)
        {
            DownloadSdo((uint)device, 0x2104, 0x00, enable ? 1 : 0);
        }

        public bool GetZxAtStateChange(int ws_nr)
        {
            return (UploadSdo((uint)IO, 0x2048, (uint)ws_nr) != 0);
        }

        public void SetZxAtStateChange(int ws_nr, bool enable)
        {
            DownloadSdo((uint)IO, 0x2048, (uint)ws_nr, enable ? 1 : 0);
        }
        #endregion
        #region Binary output

        public bool ReadBinaryOutputState()
        {
            // Any nonzero value counts as set; exactly one of the two output LEDs is lit for each
            // state.
            bool state = UploadSdo((uint)IO, 0x6200, 0x01) != 0;
            led.Set((int)GPIOPinMap.LED_BO_L, !state);
            led.Set((int)GPIOPinMap.LED_BO_R, state);
            return state;
        }

        public void WriteBinaryOutputState(bool wrvalue)
        {
            DownloadSdo((uint)IO, 0x6200, 0x01, wrvalue ? 1 : 0);
            led.Set((int)GPIOPinMap.LED_BO_L, !wrvalue);
            led.Set((int)GPIOPinMap.LED_BO_R, wrvalue);
        }

        public void SetBoWsProperty(int ws_nr, bool wrvalue)
        {
            DownloadSdo((uint)IO, 0x2042, (uint)ws_nr, wrvalue ? 1 : 0);
        }
        #endregion
        #region Binary input

        public int ReadBinaryInputStatus()
        {
            // Bits 0x02 to 0x40 map to the BI1 to STOP signal ids; only these six bits are
            // mirrored on LEDs, and the full word is returned.
            int status = UploadSdo((uint)IO, 0x6000, 0x01);
            led.Set((int)GPIOPinMap.LED_BI1, !((status & 0x02) == 0x00));
            led.Set((int)GPIOPinMap.LED_BI2, !((status & 0x04) == 0x00));
            led.Set((int)GPIOPinMap.LED_BI3, !((status & 0x08) == 0x00));
            led.Set((int)GPIOPinMap.LED_BI4, !((status & 0x10) == 0x00));
            led.Set((int)GPIOPinMap.LED_TIMER_START, !((status & 0x20) == 0x00));
            led.Set((int)GPIOPinMap.LED_TIMER_STOP, !((status & 0x40) == 0x00));
            return status;
        }

        public void SetBiSense(object bi, Sense sense)
        {
            // The upper byte selects the input and the lower byte carries its new bit, e.g. BI2 as
            // contact gives 0x0404 and as voltage gives 0x0400.
            DownloadSdo((uint)IO, 0x6001, 0x01, ((ushort)bi << 8) | (sense == Sense.Contact ? (ushort)bi : (ushort)0));
        }

        public void SetBiChange(object bi, Change change)
        {
            // After the three steps at most one of 0x6006, 0x6007 and 0x6008 holds the input's
            // bit, and Change.None clears it from all three.
            if (change == Change.Both)
            {
                SetBi((ushort)bi, 0x6006, 0x01);
            }
            else
            {
                ClrBi((ushort)bi, 0x6006, 0x01);
            }
            if (change == Change.Close)
            {
                SetBi((ushort)bi, 0x6007, 0x01);
            }
            else
            {
                ClrBi((ushort)bi, 0x6007, 0x01);
            }
            if (change == Change.Open)
            {
                SetBi((ushort)bi, 0x6008, 0x01);
            }
            else
            {
                ClrBi((ushort)bi, 0x6008, 0x01);
            }
        }

        /// <summary>
        /// Read-modify-write that skips the download when the bit is already set; ClrBi is the
        /// mirror for clearing.
        /// </summary>
        void SetBi(ushort bi, uint index, uint subindex)
        {
            int data = UploadSdo((uint)IO, index, subindex);
            if ((data & bi) == 0)
            {
                DownloadSdo((uint)IO, index, subindex, data | bi);
            }
        }

        void ClrBi(ushort bi, uint index, uint subindex)
        {
            int data = UploadSdo((uint)IO, index, subindex);
            if ((data & bi) != 0)
            {
                DownloadSdo((uint)IO, index, subindex, data & ~bi);
            }
        }

        public void SetBiVoltageLevels(object bi, double lo, double hi)
        {
            // Only BI1 is expected to have settable voltage levels; volts are sent as thousandths,
            // high to 0x2124 and low to 0x2125.
            System.Diagnostics.Trace.Assert((ushort)bi == (ushort)BI1);
            DownloadSdo((uint)IO, 0x2124, 0x01, Convert.ToInt32(1000.0 * hi));
            DownloadSdo((uint)IO, 0x2125, 0x01, Convert.ToInt32(1000.0 * lo));
        }

        public void SetBiFilterTime(object bi, double time)
        {
            // The input's bit mask is used as the subindex, e.g. BI3 uses subindex 8; seconds are
            // sent as microseconds.
            DownloadSdo((uint)IO, 0x2127, (ushort)bi, Convert.ToInt32(1000000.0 * time));
        }
        #endregion
        #region Port A player generator commands.
        public bool ReadActiveStatus(object device)
        {
            // Reads the same mode register ActivateGenerator writes; any nonzero mode counts as
            // active and is mirrored onto the board's LED.
            bool active = UploadSdo((uint)device, 0x2101, 0x00) != 0;
            if (device.Equals(U1)) { led.Set((int)GPIOPinMap.LED_U1, active); }
            if (device.Equals(U2)) { led.Set((int)GPIOPinMap.LED_U2, active); }
            if (device.Equals(U3)) { led.Set((int)GPIOPinMap.LED_U3, active); }
            if (device.Equals(U4)) { led.Set((int)GPIOPinMap.LED_DC, active); }
            if (device.Equals(I1)) { led.Set((int)GPIOPinMap.LED_I1, active); }
            if (device.Equals(I2)) { led.Set((int)GPIOPinMap.LED_I2, active); }
            if (device.Equals(I3)) { led.Set((int)GPIOPinMap.LED_I3, active); }
            return active;
        }

        public int ReadActiveWorksheet(object device)
        {
            return UploadSdo((uint)device, 0x2100, 0x00);
        }

        public double ReadDCOffset(object device, int wsNumber)
        {
            return (double)(UploadSdo((uint)device, 0x2000, (uint)wsNumber)) / 1000.0;
        }

        public double ReadAmp1(object device, int wsNumber)
        {
            return (double)(UploadSdo((uint)device, 0x2008, (uint)wsNumber)) / (Math.Sqrt(2.0) * 1000.0);
        }

        public void ActivateWorksheet(object device, int wsNumber)
        {
            DownloadSdo((uint)device, 0x2100, 0, wsNumber);
        }

        public void WriteDCOffset(object device, int wsNumber, double value)
        {
            DownloadSdo((uint)device, 0x2000, (uint)wsNumber, Convert.ToInt32(1000.0 * value));
        }
        #endregion
        #region Miscellaneous commands.
        public void GetAmVm(ref double am_rms, ref double am_mean, ref double am_freq, ref double vm_rms, ref double vm_mean, ref double vm_freq, ref double vam_phi)
        {
            // Seven separate uploads, so the values can come from different moments rather than
            // one snapshot; the 1000.0 divisor forces floating-point division.
            am_rms = UploadSdo((uint)IO, 0x2209, 0) / 1000.0;
            am_mean = UploadSdo((uint)IO, 0x2208, 0) / 1000.0;
            am_freq = UploadSdo((uint)IO, 0x220A, 0) / 1000.0;
            vm_rms = UploadSdo((uint)IO, 0x2201, 0) / 1000.0;
            vm_mean = UploadSdo((uint)IO, 0x2200, 0) / 1000.0;
            vm_freq = UploadSdo((uint)IO, 0x2202, 0) / 1000.0;
            // Converts arc minutes back to radians, the inverse of DownloadAngle.
            vam_phi = (double)UploadSdo((uint)IO, 0x2210, 0) * Math.PI / 180.0 / 60.0;
        }

        public void GetIOError(ref int response)
        {
            // Always reports 0 without contacting any board.
            response = 0;
        }

        public void EnableHeartbeat()
        {
            // Goes through the shared CanOpenManager instance rather than this class's CANopen
            // field, and takes no lock.
            CanOpenManager.Instance.EnableHeartbeat();
        }

        public void DisableHeartbeat()
        {
            CanOpenManager.Instance.DisableHeartbeat();
        }

        public void SendHeartbeat(int nodeId, byte data)
        {
            CanOpenManager.Instance.SendHeartbeat(nodeId, data);
        }

        public double GetBoardTemp(object device)
        {
            return UploadSdo((uint)device, 0x2220, 0x00) / 1000.0;
        }

        public void CalibrateBoard(object device)
        {
            DownloadSdo((uint)device, 0x6125, 0x01, 0);
        }

        public VamRange GetVoltMeterRange()
        {
            // The raw integer is cast directly, so an unexpected value gives an unnamed VamRange
            // value instead of an error.
            return (VamRange)UploadSdo((uint)IO, 0x2203, 0x00);
        }

        public void SetVoltMeterRange(VamRange range)
        {
            DownloadSdo((uint)IO, 0x2203, 0x00, (int)range);
        }
        #endregion
        #region Binary input read back.
        public Sense GetBiSense(object bi)
        {
            // Tests the input's own bit in the low byte that SetBiSense writes; a set bit means
            // contact sensing.
            return (UploadSdo((uint)IO, 0x6001, 0x01) & (ushort)bi) != 0 ? Sense.Contact : Sense.Voltage;
        }

        public Change GetBiChange(object bi)
        {
            // Reads back the three edge registers that SetBiChange keeps mutually exclusive.
            if ((UploadSdo((uint)IO, 0x6006, 0x01) & (ushort)bi) != 0) return Change.Both;
            if ((UploadSdo((uint)IO, 0x6007, 0x01) & (ushort)bi) != 0) return Change.Close;
            if ((UploadSdo((uint)IO, 0x6008, 0x01) & (ushort)bi) != 0) return Change.Open;
            // Both is checked first, and None is returned when no register holds the input's bit.
            return Change.None;
        }

        public void GetBiVoltageLevels(object bi, ref double lo, ref double hi)
        {
            System.Diagnostics.Trace.Assert((ushort)bi == (ushort)BI1);
            // Inverse of SetBiVoltageLevels: thousandths back to volts from the same two indices.
            hi = UploadSdo((uint)IO, 0x2124, 0x01) / 1000.0;
            lo = UploadSdo((uint)IO, 0x2125, 0x01) / 1000.0;
        }

        public double GetBiFilterTime(object bi)
        {
            // Inverse of SetBiFilterTime, reading the same mask-as-subindex and converting
            // microseconds to seconds.
            return UploadSdo((uint)IO, 0x2127, (ushort)bi) / 1000000.0;
        }
        #endregion
    }
}
