namespace SverkerDLL
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SverkerDLL;
    using SverkerDLL.CANOpen;

    /// <summary>
    /// Singleton holding the last values sent to the I/O module, so each setter can skip the bus
    /// write when nothing differs from what was already sent.
    /// </summary>
    public class IOModule
    {
        /// <summary>
        /// The lazy creation in Instance has no lock, so two threads reaching it first could each
        /// construct an instance.
        /// </summary>
        private static IOModule instance = null;
        public string curr_gen_ref = "";

        public static IOModule Instance
        {
            get
            {
                if (IOModule.instance == null)
                    IOModule.instance = new IOModule();
                return instance;
            }
        }

        /// <summary>
        /// Private so that Instance is the only way in. Slots 1..16 are filled; slot 0 of each
        /// array stays null and is never touched by the loops here.
        /// </summary>
        private IOModule()
        {
            CanOpen = CanOpenManager.Instance;
            for (uint i = 1; i <= 16; i++)
            {
                IoWS[i] = new IoWS_Data();
                IoWsTout[i] = new IoWsTout_Data();
                IoWsBiTrip[i] = new IoWsBiTrip_Data();
            }
        }

        /// <summary>
        /// Arrays are sized 17 so worksheet numbers 1..16 index them directly. Index 0 is left
        /// unused.
        /// </summary>
        readonly CANOpen.CanOpenManager CanOpen;
        public IoWS_Data[] IoWS = new IoWS_Data[17];
        /// <summary>
        /// One bit mask per worksheet: 0x01 frequency, 0x02 frequency ramp, 0x04 angle, 0x08 angle
        /// ramp. For example, a new frequency and a new angle give 0x05.
        /// </summary>
        public byte[] Changed = new byte[17];
        public IoWsTout_Data[] IoWsTout = new IoWsTout_Data[17];
        public IoWsBiTrip_Data[] IoWsBiTrip = new IoWsBiTrip_Data[17];
        public IoWsBo IoWsBo = new IoWsBo(16);
        public uint ZXOnOff;
        /// <summary>
        /// Stays false until WrWs2Io has run, and ChkCngWs ignores every call until then.
        /// </summary>
        public bool active = false;

        #region WorkSheet API Functions

        //*********** Write to CanOpen worksheet IO service ***********
        public void WrWs2Io(GeneratorBase ref_gen)
        {
            uint number_of_sheets = 0;
            bool haschanged = false;
            // Remembers which generator was pushed, so ChkCngWs only reacts to changes from that
            // same device.
            curr_gen_ref = ref_gen.NAME;
            active = true;
            foreach (KeyValuePair<uint, WorkSheet> item in ref_gen.wsList)
            {
                // Uses |= rather than stopping at the first change, so every sheet's cache and
                // Changed bits are updated before the single send.
                haschanged |= ChkUpdateIoWs(item.Key, item.Value.WsData);
            }
            // The sheet count is passed as it is, so with keys 1..n the module reads
            // Changed[1..n]. An empty list sends nothing because haschanged stays false.
            number_of_sheets = (uint)ref_gen.wsList.Count();

            if (haschanged == true)
            {
                CanOpen.SetIoWs((int)number_of_sheets, ref Changed, ref IoWS);
            }
        }

        public void ChkCngWs(string deviceName, ref WorkSheet_Values wsData, uint wsNumber, int connectedDevices)
        {
            if (active != true)
                return;
            if (string.Equals(curr_gen_ref,deviceName)==false)
                return;

            // Clears every mask up to wsNumber, so the send reports only the sheet being checked
            // as changed, even though the count covers all sheets up to it.
            for (uint i = 1; i <= wsNumber; i++)
                Changed[i] = 0;

            // Only sheet wsNumber is compared, and that same number is passed as the sheet count
            // to SetIoWs.
            if (ChkUpdateIoWsFromWsValues(wsNumber, wsData) == true)
                CanOpen.SetIoWs((int)wsNumber, ref Changed, ref IoWS);
        }

        //*********** Compare WorkSheet data and update IoWS if changed ***********
        public bool ChkUpdateIoWs(uint ws_nr, WorkSheet_Data ws_data)
        {
            // Resetting first means the mask reflects only this comparison and nothing left over
            // from an earlier call.
            Changed[ws_nr] = 0;

            if (IoWS[ws_nr].values[0] != ws_data.frequency)
            {
                IoWS[ws_nr].values[0] = ws_data.frequency;
                Changed[ws_nr] |= 0x01;
            }

            if (IoWS[ws_nr].values[1] != ws_data.frequency_ramp)
            {
                IoWS[ws_nr].values[1] = ws_data.frequency_ramp;
                Changed[ws_nr] |= 0x02;
            }

            if (IoWS[ws_nr].values[2] != ws_data.angle)
            {
                IoWS[ws_nr].values[2] = ws_data.angle;
                Changed[ws_nr] |= 0x04;
            }

            if (IoWS[ws_nr].values[3] != ws_data.angle_ramp)
            {
                IoWS[ws_nr].values[3] = ws_data.angle_ramp;
                Changed[ws_nr] |= 0x08;
            }
            // True if any of the four tracked values differed. The cache already holds the new
            // values whether or not a send follows.
            return Changed[ws_nr] != 0;
        }

        //new function WsValues
        public bool ChkUpdateIoWsFromWsValues(uint ws_nr, WorkSheet_Values ws_val)
        {
            // Same comparison as ChkUpdateIoWs, but it reads .value from each ValuePair and
            // ignores the dirty flag.
            Changed[ws_nr] = 0;

            if (IoWS[ws_nr].values[0] != ws_val.frequency.value)
            {
                IoWS[ws_nr].values[0] = ws_val.frequency.value;
                Changed[ws_nr] |= 0x01;
            }

            if (IoWS[ws_nr].values[1] != ws_val.frequency_ramp.value)
            {
                IoWS[ws_nr].values[1] = ws_val.frequency_ramp.value;
                Changed[ws_nr] |= 0x02;
            }

            if (IoWS[ws_nr].values[2] != ws_val.angle.value)
            {
                IoWS[ws_nr].values[2] = ws_val.angle.value;
                Changed[ws_nr] |= 0x04;
            }

            if (IoWS[ws_nr].values[3] != ws_val.angle_ramp.value)
            {
                IoWS[ws_nr].values[3] = ws_val.angle_ramp.value;
                Changed[ws_nr] |= 0x08;
            }

           return Changed[ws_nr] != 0;
        }

        //*********** Set worksheet timout trip function ***********
        public void SetWorksheetTimeout(uint ws_nr, uint next_ws_nr, int time_out_us)
        {
            bool haschanged = false;

            // ReinitIOModule sets next_ws_nr to UInt32.MaxValue and time_out_us to -1, so the
            // first call after it always counts as a change.
            if (IoWsTout[ws_nr].next_ws_nr != next_ws_nr)
            {
                IoWsTout[ws_nr].next_ws_nr = next_ws_nr;
                haschanged = true;
            }

            if (IoWsTout[ws_nr].time_out_us != time_out_us)
            {
                IoWsTout[ws_nr].time_out_us = time_out_us;
                haschanged = true;
            }

            if (haschanged == true)
            {
                // The cache is updated before the send, so if the bus call throws, a later
                // identical call will not send again.
                CanOpen.SetWorksheetTimeout(ws_nr, next_ws_nr, time_out_us);
            }
        }

        //*********** Set binary input trip function ***********
        public void SetBinaryInputTrip(bool enable_trip,
                                      BI_SETUP BiSetup,
                                      uint subindex,
                                      int next_ws, 
                                      int next_ws_delay)
        {
            bool haschanged = false;
            
            if (IoWsBiTrip[subindex].enable_trip != enable_trip)
            {
                IoWsBiTrip[subindex].enable_trip = enable_trip;
                haschanged = true;
            }

            // BiEq and BiCopy belong to IoWsBiTrip_Data. The stored setup is replaced only when
            // BiEq reports a difference.
            if (IoWsBiTrip[subindex].BiEq(BiSetup) != true)
            {
                IoWsBiTrip[subindex].BiCopy(BiSetup);
                haschanged = true;
            }

            if (IoWsBiTrip[subindex].next_ws != next_ws)
            {
                IoWsBiTrip[subindex].next_ws = next_ws;
                haschanged = true;
            }

            if (IoWsBiTrip[subindex].next_ws_delay != next_ws_delay)
            {
                IoWsBiTrip[subindex].next_ws_delay = next_ws_delay;
                haschanged = true;
            }

            if (haschanged == true)
            {
                // Sends the caller's arguments rather than the cached copy; after the updates
                // above the two hold the same values.
                CanOpen.SetBinaryInputTrip(enable_trip,
                                           BiSetup,
                                           subindex,
                                           next_ws,
                                           next_ws_delay);
            }
        }

        //*********** Set Binary outputs ***********
        public void SetBoWsProperty(uint cmd, ref uint[] SetUpTab)
        {
            bool haschanged = false;

            if (IoWsBo.cmd != cmd)
            {
                IoWsBo.cmd = cmd;
                haschanged = true;
            }

            // Starts at 1 because BoMode is indexed by output number and slot 0 is skipped. A
            // SetUpTab longer than BoMode would throw here.
            for (uint i = 1; i < SetUpTab.Length; i++)
            {
                if (IoWsBo.BoMode[i] != SetUpTab[i])
                {
                    IoWsBo.BoMode[i] = SetUpTab[i];
                    haschanged = true;
                }
            }

            if (haschanged == true)
            {
                // The whole table goes out whenever any entry or cmd changed, not just the entries
                // that differ.
                CanOpen.SetBiWsProperty(cmd, ref SetUpTab);
            }
        }

        //*********** Set Zero Crossing trigger at state change
        /// <summary>
        /// function is to set system setup ZX trigger to each ws.
        /// </summary>
        public void SetZXatStateChange()
        {
            // Reads the persisted ZX setting fresh from the registry each time, so changes saved
            // elsewhere are picked up.
            SYSTEM_SETTINGS SystemSetting = new SYSTEM_SETTINGS();
            SystemSetting.Reg2val(@"SOFTWARE\Sverker900");
            if (this.ZXOnOff != SystemSetting.ZXOnOff)
            {             
                // The module is told only when the registry value differs from the last one
                // applied. The local copy is updated after the call.
                CanOpen.SetZXatStateChange();
                this.ZXOnOff = SystemSetting.ZXOnOff;             
            }
        }

        #endregion

        #region WorkSheet functions

        public void ReinitIOModule()
        {
            // UInt32.MaxValue and -1 act as never-sent markers, so the next SetBoWsProperty and
            // SetWorksheetTimeout calls always differ and resend.
            IoWsBo.cmd = UInt32.MaxValue;

            for (uint i = 1; i <= 16; i++)
            {
                Changed[i] = 0;
                // Zeroing the cache means a worksheet whose real values are 0 will not be resent
                // after a reinit; any nonzero value will be.
                IoWS[i].values[0] = 0;
                IoWS[i].values[1] = 0;
                IoWS[i].values[2] = 0;
                IoWS[i].values[3] = 0;
                IoWsBo.BoMode[i] = UInt32.MaxValue;

                IoWsTout[i].next_ws_nr = UInt32.MaxValue;
                IoWsTout[i].time_out_us = -1;

                IoWsBiTrip[i].AND_Mask = 0;
                IoWsBiTrip[i].CHG_Mask = 0;
                IoWsBiTrip[i].enable_trip = false;
                IoWsBiTrip[i].NC_Mask = 0;
                IoWsBiTrip[i].next_ws = 0;
                IoWsBiTrip[i].next_ws_delay = 0;
                IoWsBiTrip[i].NO_Mask = 0;
                IoWsBiTrip[i].subindex = 0;
                IoWsBiTrip[i].TRIP_Mask = 0;
            }
            // Runs before ResetWorksheet, so the ZX setting is compared and pushed before the
            // module's worksheets are reset.
            SetZXatStateChange();
            CanOpen.ResetWorksheet("IO");
        }
        #endregion
    }
}
