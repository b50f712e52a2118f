/*
 * Runs the voltmeter and ammeter measurement loop on its own thread and manages the hold (freeze)
 * feature. The worker subscribes to a CAN PDO queue, scales and range-checks each raw reading, and
 * stores it in the shared VoltAmpereData. It then writes display messages to the measure-view
 * window queue, and derived power and impedance values go out whenever a phase reading arrives.
 * freeze_cntr drives holding: 0 is live, 1 means a hold event was seen and the next 0x6000 package
 * takes a snapshot, and 2 means frozen values replace live ones on display. GetVAMData and
 * UpdateVAM move that frozen state to and from a recording's report object.
 */
using System;
using System.Collections.Generic;
using SverkerDLL;
using P2pQueue;
using SuperSverker.hmi.applications;
using SuperSverker.logic;
using SuperSverker.logic.Report;
using SverkerDLL.CANOpen;
using System.Drawing;

namespace SuperSverker.logic
{
    public class VoltAmpereMeter
    {
        /// <summary>
        /// Sets the LED from the low byte of the data in 0x6000 packages.
        /// </summary>
        private BiLedHandler BiLedH;
        /// <summary>
        /// Lazily created single instance; creating it starts the worker thread.
        /// </summary>
        private static VoltAmpereMeter instance;
        private System.Threading.Thread thread;
        /// <summary>
        /// Window queue handle; it stays zero until the worker thread creates the queue, and every
        /// display message is written through it.
        /// </summary>
        private UInt32 h_AppMeasureView_q = 0;
        private bool running;
        /// <summary>
        /// Created by the worker thread rather than the constructor, so it is null until that
        /// thread has started. The thread, GetVAMData and UpdateVAMData all read and write it.
        /// </summary>
        public VoltAmpereData dataset;

        /// <summary>
        /// 0 is live, 1 means a hold event arrived and the next 0x6000 package will snapshot, and 2
        /// means frozen. Every test treats 2 or more as frozen.
        /// </summary>
        public int freeze_cntr = 0;
        
        /// <summary>
        /// Set by cmd 2 bit messages and by UpdateVAMData from a recording; a meter's frozen values
        /// are shown only while its own flag is set.
        /// </summary>
        public bool volt_hold_active = false;
        public bool amp_hold_active  = false;

        /// <summary>
        /// Snapshot taken at the freeze or restored from a recording; NaN marks a missing reading,
        /// which GetVAMData then leaves out of the report.
        /// </summary>
        public float frozen_volt_ac = (float)0.0;
        public float frozen_volt_dc = (float)0.0;
        public float frozen_volt_hz = (float)0.0;

        public float frozen_amp_ac = (float)0.0;
        public float frozen_amp_dc = (float)0.0;
        public float frozen_amp_hz = (float)0.0;

        /// <summary>
        /// Overrange limits for the selected voltage range, passed to VAM2PanelSend on each data
        /// package.
        /// </summary>
        private double max_voltage_rms;
        private double max_voltage_dc;

        /// <summary>
        /// Last status message built by UpdateVAMData, kept so the loop can resend it while
        /// SendStatus is false.
        /// </summary>
        private P2pQueue.WinFloatQmsg WFmsg;
        /// <summary>
        /// Scaling selector: values 2 and 3 divide voltage readings by a further 1000, 1 and 3
        /// divide current readings, so 3 scales both.
        /// </summary>
        private uint microSetting;
        /// <summary>
        /// Result of the last status write; false makes the loop retry WFmsg before it handles the
        /// next message.
        /// </summary>
        private bool SendStatus = true;

        /// <summary>
        /// Indexed by the range register value. Following GetVAMData's mapping, 0 is auto, 1, 2 and
        /// 4 are the 9 V, 90 V and 1 V ranges, and 3 is the highest range. Index 1 gives limits of
        /// 10.1 RMS and 12.1 DC, so a 10.5 V RMS reading shows as overload. An index outside 0 to 4
        /// throws IndexOutOfRangeException.
        /// </summary>
        private double[] max_voltag_range_rms = { 920.1F, 10.1F, 101.1F, 920.1F, 1.1F };
        private double[] max_voltag_range_dc = { 1200.1F, 12.1F, 120.1F, 1200.1F, 1.2F };

        /// <summary>
        /// Named positions for the individual volt and amp readings and derived values.
        /// </summary>
        public class VAMIndex
        {
            public const int VM_VOLTAGE_MEAN = 0;
            public const int VM_VOLTAGE_RMS = 1;
            public const int AM_CURRENT_MEAN = 3;
            public const int AM_CURRENT_RMS = 4;
            public const int VAM_PHASE_ANGLE = 6;
            public const int VAM_Q_POWER = 8;
            public const int VAM_S_POWER = 9;
            public const int VAM_P_POWER = 10;
            public const int VAM_COS_PHI =  11;
            public const int VAM_IMPEDANS = 12;
            public const int VAM_RESISTANCE = 13;
            public const int VAM_INDUCTANCE = 14;
        }

        /// <summary>
        /// The range is pushed to the device before the worker starts, and the worker then creates
        /// dataset and the window queue itself.
        /// </summary>
        private VoltAmpereMeter()
        {
            BiLedH = new BiLedHandler();
            running = true;
            CanOpenManager.Instance.SetVoltMeterRange();
            thread = new System.Threading.Thread(new System.Threading.ThreadStart(voltamperethread));
            thread.Start();
        }

        /// <summary>
        /// First access builds the meter and starts its thread; later accesses return the same
        /// object.
        /// </summary>
        public static VoltAmpereMeter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new VoltAmpereMeter();
                }
				return instance;
			}
        }

        /// <summary>
        /// Writes into dataset, so it must run after the worker thread has created it.
        /// </summary>
        public void AcDcTypeCurrent(byte value)
        {
            dataset.AcDcTypeCurrent = value;
        }

        public void AcDcTypeVoltage(byte value)
        {
            dataset.AcDcTypeVoltage = value;
        }

        public uint VAMMicroResolution
        {
            get
            {
                return this.microSetting;
            }
            set
            {
                this.microSetting = value;
            }
        }

        /// <summary>
        /// Picks the status message id from the two hold flags (both, volt only, amp only or
        /// neither); callers put a colour in MDL before sending.
        /// </summary>
        private P2pQueue.WinFloatQmsg ActiveVAM2WinMsg()
        {
            if (this.volt_hold_active && this.amp_hold_active)
            {
                return new P2pQueue.WinFloatQmsg(0x000300CB);
            }
            else if (this.volt_hold_active)
            {
                return new P2pQueue.WinFloatQmsg(0x000300C9);
            }
            else if (this.amp_hold_active)
            {
                return new P2pQueue.WinFloatQmsg(0x000300CA);
            }
            
            return new P2pQueue.WinFloatQmsg(0x000300C8);
        }

        /// <summary>
        /// range indexes both limit arrays, so it must be 0 to 4. The worker overwrites these
        /// limits whenever a cmd 1 or cmd 2 message carries a range.
        /// </summary>
        public void SetRange(int range)
        {
            this.max_voltage_rms = max_voltag_range_rms[range];
            this.max_voltage_dc = max_voltag_range_dc[range];
        }

        /// <summary>
        /// Builds a recording's report section from the registers and the frozen state. Returns
        /// null when neither meter has hold enabled, or when neither meter has a stop or trip hold
        /// set. Each meter's block is filled only if that meter has a stop or trip hold. Its frozen
        /// readings go in only when frozen with that meter's hold flag set, and derived values only
        /// when both are held.
        /// </summary>
        public SuperSverker.logic.Report.VAM GetVAMData()
        {
            SverkerDLL.VOLTMETER_SETUP voltSetup = new SverkerDLL.VOLTMETER_SETUP();
            SverkerDLL.AMPMETER_SETUP ampSetup = new SverkerDLL.AMPMETER_SETUP();

            // Loads the current register contents; every check below depends on them.
            voltSetup.Reg2val();
            ampSetup.Reg2val();

            if (!voltSetup.hold_enabled && !ampSetup.hold_enabled)
            {
                return null;
            }

            if (!voltSetup.stop_hold_active && !voltSetup.trip_hold_active && 
                !ampSetup.stop_hold_active && !ampSetup.trip_hold_active)
            {
                return null;
            }

            VAM vam = new VAM();

            if(voltSetup.stop_hold_active || voltSetup.trip_hold_active)
            {
                if (this.freeze_cntr >= 2 && this.volt_hold_active)
                {
                    // float.Equals treats NaN as equal to NaN, so this comparison does skip
                    // missing readings, which the == operator would not.
                    if (!this.frozen_volt_ac.Equals(float.NaN))
                    {
                        vam.VoltMeter.AC = Utilities.VAM_Round_Current_Volt(this.frozen_volt_ac);
                        // RMS is reported equal to AC, and UpdateVAMData restores the dataset's
                        // RMS from this field, so the two round-trip together.
                        vam.VoltMeter.RMS = vam.VoltMeter.AC;
                    }

                    if (!this.frozen_volt_dc.Equals(float.NaN))
                    {
                        vam.VoltMeter.DC = Utilities.VAM_Round_Current_Volt(this.frozen_volt_dc);
                    }

                    if (!this.frozen_volt_hz.Equals(float.NaN))
                    {
                        vam.VoltMeter.Frequency = Math.Round(this.frozen_volt_hz, 2);
                    }
                }
                
                // Register to enum: 0 is auto, 4 is 1 V, 1 is 9 V, 2 is 90 V, and any other value
                // is 900 V; UpdateVAMData uses the inverse mapping.
                if (voltSetup.VOLTAGE_Range == 0)
                {
                    vam.VoltMeter.Range = VoltMeter.RANGE.AUTO;
                }
                else if (voltSetup.VOLTAGE_Range == 4)
                {
                    vam.VoltMeter.Range = VoltMeter.RANGE.MAX_1V;
                }
                else if (voltSetup.VOLTAGE_Range == 1)
                {
                    vam.VoltMeter.Range = VoltMeter.RANGE.MAX_9V;
                }
                else if (voltSetup.VOLTAGE_Range == 2)
                {
                    vam.VoltMeter.Range = VoltMeter.RANGE.MAX_90V;
                }
                else
                {
                    vam.VoltMeter.Range = VoltMeter.RANGE.MAX_900V;
                }
                
                vam.VoltMeter.AutoCalibration = voltSetup.CALIBRATION_Auto_OnOff != 0;
                vam.VoltMeter.HoldOnStop = voltSetup.stop_hold_active;
                vam.VoltMeter.HoldOnTrip = voltSetup.trip_hold_active;
                vam.VoltMeter.Type = voltSetup.VOLTAGE_Type == 0 ? VoltMeter.TYPE.AC : VoltMeter.TYPE.DC;
            }

            if(ampSetup.stop_hold_active || ampSetup.trip_hold_active)
            {
                if (this.freeze_cntr >= 2 && this.amp_hold_active)
                {
                    if (!this.frozen_amp_ac.Equals(float.NaN))
                    {
                        vam.AmpMeter.AC = Utilities.VAM_Round_Current_Volt(this.frozen_amp_ac);
                        vam.AmpMeter.RMS = vam.AmpMeter.AC;
                    }

                    if (!this.frozen_amp_dc.Equals(float.NaN))
                    {
                        vam.AmpMeter.DC = Utilities.VAM_Round_Current_Volt(this.frozen_amp_dc);
                    }

                    if (!this.frozen_amp_hz.Equals(float.NaN))
                    {
                        vam.AmpMeter.Frequency = Math.Round(this.frozen_amp_hz, 2);
                    }
                }

                vam.AmpMeter.AutoCalibration = ampSetup.CALIBRATION_Auto_OnOff != 0;
                vam.AmpMeter.HoldOnStop = ampSetup.stop_hold_active;
                vam.AmpMeter.HoldOnTrip = ampSetup.trip_hold_active;
                // Register value 0 is AC and any other value is DC; the ammeter reuses the
                // VoltMeter.TYPE enum.
                vam.AmpMeter.Type = ampSetup.CURRENT_Type == 0 ? VoltMeter.TYPE.AC : VoltMeter.TYPE.DC;
            }

            //Frozen values
            if (this.freeze_cntr >= 2 && this.amp_hold_active && this.volt_hold_active)
            {
                // While both holds are frozen, the worker passes no live packages to
                // VAM2PanelSend, so these values come from the held dataset.
                double CosPhi = this.dataset.CosPhi;
                if (!CosPhi.Equals(double.NaN))
                {
                    vam.CosPhi = this.dataset.CosPhi;
                }

                double PhaseAngle = this.dataset.PhaseAngle;
                if (!PhaseAngle.Equals(double.NaN))
                {
                    vam.Phi = this.dataset.PhaseAngle;
                }

                double PPower = this.dataset.PPower;
                if (!PPower.Equals(double.NaN))
                {
                    vam.P = this.dataset.PPower;
                }

                double QPower = this.dataset.QPower;
                if (!QPower.Equals(double.NaN))
                {
                    vam.Q = this.dataset.QPower;
                }

                double SPower = this.dataset.SPower;
                if (!SPower.Equals(double.NaN))
                {
                    vam.S = this.dataset.SPower;
                }

                // NaN results, from a current below 0.1 or a missing phase, are left out of the
                // report.
                double Resistance = this.dataset.Resistance;
                if (!Resistance.Equals(double.NaN))
                {
                    vam.R = this.dataset.Resistance;
                }

                double Impedance = this.dataset.Impedans;
                if (!Impedance.Equals(double.NaN))
                {
                    vam.Z = this.dataset.Impedans;
                }

                double Inductance = this.dataset.Inductance;
                if (!Inductance.Equals(double.NaN))
                {
                    vam.X = this.dataset.Inductance;
                }
            }

            return vam;
        }

        /// <summary>
        /// Clears the hold flags of any meter the recording lacks, so UpdateVAMData cannot enable a
        /// hold for it, then applies the recording.
        /// </summary>
        public void UpdateVAM(Recording rec)
        {
            //Reset data
            if (!rec.HasVAM)
            {
                //Disable all
                rec.VAM.AmpMeter.HoldOnStop = false;
                rec.VAM.AmpMeter.HoldOnTrip = false;
                
                rec.VAM.VoltMeter.HoldOnStop = false;
                rec.VAM.VoltMeter.HoldOnTrip = false;
            }
            else
            {
                if (!rec.VAM.HasAmpMeter)
                {
                    rec.VAM.AmpMeter.HoldOnStop = false;
                    rec.VAM.AmpMeter.HoldOnTrip = false;
                }

                if (!rec.VAM.HasVoltMeter)
                {
                    rec.VAM.VoltMeter.HoldOnStop = false;
                    rec.VAM.VoltMeter.HoldOnTrip = false;
                }
            }

            this.UpdateVAMData(rec.VAM);
        }

        /// <summary>
        /// Applies a recording's meter settings to the registers and device and restores its frozen
        /// readings. Each meter is handled only if its hold is enabled in the register. freeze_cntr
        /// is reset, then set to 2 when a held meter carries an AC value, which restores that
        /// meter's snapshot straight into frozen_* and dataset. The registers are then saved, the
        /// view and auto calibration reconfigured, and a status message sent.
        /// </summary>
        private void UpdateVAMData(VAM Vam)
        {
            SverkerDLL.VOLTMETER_SETUP voltSetup = new SverkerDLL.VOLTMETER_SETUP();
            voltSetup.Reg2val();

            SverkerDLL.AMPMETER_SETUP ampSetup = new SverkerDLL.AMPMETER_SETUP();
            ampSetup.Reg2val();

            //General, affects voltmetry and amperemetry
            if (!voltSetup.hold_enabled && !ampSetup.hold_enabled)
            {
                return;
            }

            // Starts from live; only a restored AC value marks a meter frozen again.
            this.freeze_cntr = 0;

            if (voltSetup.hold_enabled)
            {
                voltSetup.stop_hold_active = Vam.VoltMeter.HoldOnStop;
                voltSetup.trip_hold_active = Vam.VoltMeter.HoldOnTrip;

                this.volt_hold_active = voltSetup.stop_hold_active || voltSetup.trip_hold_active;

                if (this.volt_hold_active)
                {
                    // AC only decides whether a snapshot exists; the stored values come from RMS,
                    // DC and Frequency. Any missing one becomes NaN, which GetVAMData omits and
                    // Float2String shows as '---'.
                    if (this.volt_hold_active && Vam.VoltMeter.AC != null)
                    {
                        this.freeze_cntr = 2;

                        if (Vam.VoltMeter.RMS != null)
                        {
                            this.dataset.VoltageRMS = (double)Vam.VoltMeter.RMS;
                        }
                        else
                        {
                            this.dataset.VoltageRMS = float.NaN;
                        }

                        // Read back through dataset so that the frozen value is the float form of
                        // what the RMS field now holds.
                        this.frozen_volt_ac = this.dataset.VoltageAC;

                        if (Vam.VoltMeter.DC != null)
                        {
                            this.dataset.voltageDC = (float)Vam.VoltMeter.DC;
                        }
                        else
                        {
                            this.dataset.voltageDC = float.NaN;
                        }
                        
                        this.frozen_volt_dc = this.dataset.voltageDC;

                        if (Vam.VoltMeter.Frequency != null)
                        {
                            this.dataset.voltageFRQ = (float)Vam.VoltMeter.Frequency;
                        }
                        else
                        {
                            this.dataset.voltageFRQ = float.NaN;
                        }

                        this.frozen_volt_hz = this.dataset.voltageFRQ;
                    }

                    // Enum to register, the inverse of GetVAMData: AUTO is 0, 1 V is 4, 9 V is 1,
                    // 90 V is 2, and anything else is 3.
                    if(Vam.VoltMeter.Range == VoltMeter.RANGE.AUTO)
                    {
                        voltSetup.VOLTAGE_Range = 0;
                    }
                    else if(Vam.VoltMeter.Range == VoltMeter.RANGE.MAX_1V)
                    {
                        voltSetup.VOLTAGE_Range = 4;
                    }
                    else if(Vam.VoltMeter.Range == VoltMeter.RANGE.MAX_9V)
                    {
                        voltSetup.VOLTAGE_Range = 1;
                    }
                    else if(Vam.VoltMeter.Range == VoltMeter.RANGE.MAX_90V)
                    {
                        voltSetup.VOLTAGE_Range = 2;
                    }
                    else
                    {
                        voltSetup.VOLTAGE_Range = 3;
                    }
                	
                    voltSetup.CALIBRATION_Auto_OnOff = (byte)(Vam.VoltMeter.AutoCalibration ? 1 : 0);
                    voltSetup.VOLTAGE_Type = Vam.VoltMeter.Type == VoltMeter.TYPE.AC ? (byte)0 : (byte)1;
                }
            	
                // Saved even when neither hold flag is set, so the cleared flags also reach the
                // register. The device range, the view and channel 1 auto calibration are then
                // refreshed from it.
                voltSetup.Save2Reg();
                CanOpenManager.Instance.SetVoltMeterRange();
                Application_MeasureView.Instance.ConfigureVoltMeter();
                CanbusManager.Instance.StartStopVAMAutoCallibrate(1, voltSetup.CALIBRATION_Auto_OnOff != 0);                
            }

            if (ampSetup.hold_enabled)
            {
                ampSetup.stop_hold_active = Vam.AmpMeter.HoldOnStop;
                ampSetup.trip_hold_active = Vam.AmpMeter.HoldOnTrip;

                this.amp_hold_active = ampSetup.stop_hold_active || ampSetup.trip_hold_active;

                if (this.amp_hold_active)
                {
                    if (this.amp_hold_active && Vam.AmpMeter.AC != null)
                    {
                        this.freeze_cntr = 2;

                        if (Vam.AmpMeter.RMS != null)
                        {
                            this.dataset.CurrentRMS = (double)Vam.AmpMeter.RMS;
                        }
                        else
                        {
                            this.dataset.CurrentRMS = float.NaN;
                        }

                        this.frozen_amp_ac = this.dataset.CurrentAC;

                        if (Vam.AmpMeter.DC != null)
                        {
                            this.dataset.currentDC = (float)Vam.AmpMeter.DC;
                        }
                        else
                        {
                            this.dataset.currentDC = float.NaN;
                        }
                        
                        this.frozen_amp_dc = this.dataset.currentDC;

                        if (Vam.AmpMeter.Frequency != null)
                        {
                            this.dataset.currentFRQ = (float)Vam.AmpMeter.Frequency;
                        }
                        else
                        {
                            this.dataset.currentFRQ = float.NaN;
                        }

                        this.frozen_amp_hz = this.dataset.currentFRQ;
                    }                	
                    
                    ampSetup.CALIBRATION_Auto_OnOff = (byte)(Vam.AmpMeter.AutoCalibration ? 1 : 0);
                    ampSetup.CURRENT_Type = Vam.AmpMeter.Type == VoltMeter.TYPE.AC ? (byte)0 : (byte)1;
                }
            	
                ampSetup.Save2Reg();
                Application_MeasureView.Instance.ConfigureAmpMeter();
                // Channel 2 here is the ammeter, matching channel 1 for the voltmeter above.
                CanbusManager.Instance.StartStopVAMAutoCallibrate(2, ampSetup.CALIBRATION_Auto_OnOff != 0);

                // Phase is restored only inside the ammeter block, so it also needs the ammeter
                // hold enabled in the register. A missing Phi becomes NaN, which turns S, P, Q and
                // cos φ into NaN too.
                if(this.volt_hold_active && this.amp_hold_active)
                {
                    if(Vam.Phi != null)
                    {
                        this.dataset.PhaseAngle = (double)Vam.Phi;
                    }
                    else
                    {
                        this.dataset.PhaseAngle = float.NaN;
                    }
                }
            }

            // Yellow marks a frozen display and light sky blue any other state. A failed write
            // leaves SendStatus false, so the worker loop resends this message.
            this.WFmsg = ActiveVAM2WinMsg();
            this.WFmsg.MDL = this.freeze_cntr >= 2 ? Color.Yellow.ToArgb() : Color.LightSkyBlue.ToArgb();
            this.SendStatus = P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q, this.WFmsg, 25 );
        }

        /// <summary>
        /// Worker loop: creates dataset and the window queue, sets the voltage limits from the
        /// stored range, and subscribes to CAN PDO 953. It then handles one queued message per pass
        /// until running is cleared.
        /// </summary>
        private void voltamperethread()
        {
            this.dataset = new VoltAmpereData();

            List<CANPackage> queue = new List<CANPackage>();

            // Must exist before any display write; until this line runs the handle is zero.
            this.h_AppMeasureView_q = P2PQ.CreateWinQ("AppMeasureViewQ", 64, false);

            SverkerDLL.VOLTMETER_SETUP voltSetup = new SverkerDLL.VOLTMETER_SETUP();
            voltSetup.Reg2val();
            // The stored range register indexes the limit arrays directly, so any value outside 0
            // to 4 throws here.
            this.max_voltage_rms = this.max_voltag_range_rms[voltSetup.VOLTAGE_Range];
            this.max_voltage_dc = this.max_voltag_range_dc[voltSetup.VOLTAGE_Range];

            AccessWrapperCanbus.Subscibers p2q =
                        new AccessWrapperCanbus.Subscibers();

            // Subscribes to PDO 953 only; its data packages arrive with cmd 953 and go to
            // VAM2PanelSend in the last branch.
            p2q.Add(953, 1);

            uint VamCanRxQ = AccessWrapperCanbus.
                        CANWrapper_PdoSubscribe("VamCanRxQ",
                        p2q);

            P2pQueue.PdoQmsg pdoq_msg = new P2pQueue.PdoQmsg();

            //Infinite task
            while (this.running)
            {
                // Each pass handles one message read with a timeout of -1; a false return skips
                // the pass.
                if (P2PQ.ReadPdoQ(VamCanRxQ, pdoq_msg, -1))
                {
                    //There is noone listening
                    if(!SendStatus)
                    {
                        // Retries the undelivered status message from UpdateVAMData on each later
                        // message until a write succeeds.
                        SendStatus = P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q, this.WFmsg, 25 );
                    }

                    // MDL bit 16 lets bit 0 set the volt hold, and bit 17 lets bit 1 set the amp
                    // hold. Example: 0x00010001 turns the volt hold on and leaves the amp hold
                    // alone, while 0x00030002 clears volt and sets amp. MDH, unless all ones, is a
                    // new range index, and any such message unfreezes.
                    if (pdoq_msg.cmd == 2)
                    {
                        //Voltmeter hold
                        if ((pdoq_msg.MDL & (uint)0x00010000) != 0)
                        {
                            this.volt_hold_active = (pdoq_msg.MDL & (uint)0x00000001) == 0 ? false : true;
                        }
                    
                        //Ampmeter hold
                        if ((pdoq_msg.MDL & (uint)0x00020000) != 0)
                        {
                            this.amp_hold_active = (pdoq_msg.MDL & (uint)0x00000002) == 0 ? false : true;
                        }

                        if (pdoq_msg.MDH != 0xFFFFFFFF)
                        {
                            this.max_voltage_rms = max_voltag_range_rms[pdoq_msg.MDH];
                            this.max_voltage_dc = max_voltag_range_dc[pdoq_msg.MDH];
                        }

                        // This local shadows the field, so the loop's retry still resends
                        // UpdateVAMData's message.
                        P2pQueue.WinFloatQmsg WFmsg = ActiveVAM2WinMsg();
                        // Light sky blue when any MDL bit is set, white when MDL is zero.
                        WFmsg.MDL = pdoq_msg.MDL != 0 ? Color.LightSkyBlue.ToArgb() : Color.White.ToArgb();

                        P2PQ.WriteWinFloatQAlert(this.h_AppMeasureView_q, WFmsg, 100);
                        this.freeze_cntr = 0;
                    }
                    else if (pdoq_msg.cmd == 1)
                    {
                        //HOLD FREEZE/TRIP EVENT
                        if (pdoq_msg.MDL == 0 || pdoq_msg.MDL == 1)
                        {
                            // MDL 0 or 1 cancels any freeze and updates the range and colour. Any
                            // other MDL sets freeze_cntr to 1, and the next 0x6000 package in
                            // VAM2PanelSend takes the snapshot.
                            this.freeze_cntr = 0;

                            if (pdoq_msg.MDH != 0xFFFFFFFF)
                            {
                                this.max_voltage_rms = max_voltag_range_rms[pdoq_msg.MDH];
                                this.max_voltage_dc = max_voltag_range_dc[pdoq_msg.MDH];
                            }

                            P2pQueue.WinFloatQmsg WFmsg = ActiveVAM2WinMsg();
                            WFmsg.MDL = pdoq_msg.MDL == 1 ? Color.LightSkyBlue.ToArgb() : Color.White.ToArgb();

                            P2PQ.WriteWinFloatQAlert(this.h_AppMeasureView_q, WFmsg, 100);
                        }
                        else
                        {
                            this.freeze_cntr = 1;
                        }
                    }
                    else if (this.freeze_cntr >= 2 && volt_hold_active && amp_hold_active)
                    {
                        // Reached only when frozen with both holds; live packages are dropped so
                        // dataset keeps its snapshot. The index sits in MDL bits 8 to 23: MDL
                        // 0x00600000 gives (0x00600000 & 0x00FFFF00) >> 8 = 0x6000. Only that
                        // index updates the LED and resends all frozen values.
                        ushort indx = (ushort)((pdoq_msg.MDL & (uint)0x00FFFF00) >> 8);
                        if (indx == 0x6000)
                        {
                            BiLedH.BiLed((byte)pdoq_msg.MDH);
                            VAM2PanelFrozenData();
                        }
                    }
                    else if (pdoq_msg != null && pdoq_msg.cmd == 953)
                    {
                        CANPackage package = pdoq_msg.CanPkg();
                        if (package != null)
                        {
                            VAM2PanelSend(package, this.max_voltage_rms, this.max_voltage_dc);
                        }
                    }
                }
            }

            // Reached only after running is cleared and the pending read returns.
            P2PQ.Close(this.h_AppMeasureView_q);
        }
        
        /// <summary>
        /// Display text for a reading: NaN shows as '---', and the infinities set by the overrange
        /// checks show as '+OL' or '-OL'. Zero or negative decimals fall back to 3. The format is
        /// 'F0' followed by the count, so 2 gives 'F02', which .NET reads as two decimals, e.g. 1.5
        /// → '1.50'.
        /// </summary>
        public static string Float2String(float value,int nr_decimals)
        {
            if (value.Equals(float.NaN)) 
            {
                return "---";
            }
            if (value.Equals(float.PositiveInfinity)) 
            { 
                return "+OL"; 
            }
            if (value.Equals(float.NegativeInfinity))
            { 
                return "-OL";
            }
            if (nr_decimals <= 0) 
            {
                nr_decimals = 3;
            }
            return value.ToString("F0" + nr_decimals);
        }
        
        /// <summary>
        /// Narrows to float first, so doubles beyond float range become infinity and print as
        /// overload.
        /// </summary>
        public static string Float2String(double value, int nr_decimals)
        {
            return Float2String((float)value, nr_decimals);
        }

        /// <summary>
        /// Turns one CAN package into a display message and the matching dataset field, chosen by
        /// package.INDEX. DATA_HIGH is cast to int and divided by 1000, e.g. 230500 → 230.5, and
        /// readings past the limits become ±infinity. Live values still update dataset while a
        /// meter is held, but that meter's message carries its frozen value. Unknown indices are
        /// ignored.
        /// </summary>
        private void VAM2PanelSend(CANPackage package, double max_voltage_rms, double max_voltage_dc)
        {
            P2pQueue.WinFloatQmsg WFmsg;

            double ColValue = (int)package.DATA_HIGH / 1000.0;
            switch(package.INDEX)
            {
                case (0x2201) : //Voltage RMS
                    if (this.microSetting == 2 ||
                        this.microSetting == 3)
                    {
                        ColValue /= 1000;
                    }

                    // RMS is bounded only from above; with range 1 (limit 10.1) a 10.5 V reading
                    // becomes +infinity and shows '+OL'.
                    if (ColValue > max_voltage_rms)
                    {
                        ColValue = double.PositiveInfinity;
                    }
                        
                    WFmsg = new P2pQueue.WinFloatQmsg(0x00030001);
                        
                    this.dataset.VoltageRMS = ColValue;
                    // Goes through VoltageAC so the display gets the float form of the stored RMS.
                    WFmsg.MDL = this.dataset.VoltageAC;
                        
                        if(this.volt_hold_active && this.freeze_cntr >= 2)
                        {
                            WFmsg.MDL = this.frozen_volt_ac;
                        }
                        P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q, 
                                            WFmsg, 20);
                    break;

                case (0x2200) : //Voltage MEAN
                    if (this.microSetting == 2 ||
                        this.microSetting == 3)
                    {
                        ColValue /= 1000;
                    }

                    // DC can be negative, so both signs are bounded by the same range limit.
                    if (ColValue > max_voltage_dc)
                    {
                        ColValue = double.PositiveInfinity;
                    }
                    else if (ColValue < -max_voltage_dc)
                    {
                        ColValue = double.NegativeInfinity;
                    }

                    WFmsg = new P2pQueue.WinFloatQmsg(0x00030000);
                        
                    this.dataset.voltageDC = (float)ColValue;
                    WFmsg.MDL = (float)ColValue;
                    
                        if(this.volt_hold_active && this.freeze_cntr >= 2)
                        {
                            WFmsg.MDL = this.frozen_volt_dc;
                        }
                        P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q, 
                                            WFmsg, 20);
                    break;
                

                case (0x2209) : //Current RMS
                    if (this.microSetting == 1 ||
                        this.microSetting == 3)
                    {
                        ColValue /= 1000;
                    }
                    // Current limits are fixed rather than range dependent: 10.2 for RMS here and
                    // ±15 for DC below.
                    if (ColValue > 10.2)
                    {
                        ColValue = double.PositiveInfinity;
                    }
                    
                    WFmsg = new P2pQueue.WinFloatQmsg(0x00030004);
                        
                    this.dataset.CurrentRMS = ColValue;
                    WFmsg.MDL = this.dataset.CurrentAC;
                    if(this.amp_hold_active && this.freeze_cntr >= 2)
                    {
                        WFmsg.MDL = this.frozen_amp_ac;
                    }
                    
                    P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q, 
                                        WFmsg, 20);
                        
                    break;
                        
                case (0x2208) : //Current DC
                    if (this.microSetting == 1 ||
                        this.microSetting == 3)
                    {
                        ColValue /= 1000;
                    }
                    if (ColValue > 15)
                    {
                        ColValue = double.PositiveInfinity;
                    }
                    else if (ColValue < -15)
                    {
                        ColValue = double.NegativeInfinity;
                    }

                    WFmsg = new P2pQueue.WinFloatQmsg(0x00030003);
                    
                    this.dataset.currentDC = (float)ColValue;
                    WFmsg.MDL = (float)ColValue;
                    if(this.amp_hold_active && this.freeze_cntr >= 2)
                    {
                        WFmsg.MDL = this.frozen_amp_dc;
                    }
                    
                    P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q, 
                                        WFmsg, 20);
                        
                    break;

                // Phase has its own scale: DATA_HIGH / 60 in degrees, e.g. 3600 → 60°, and beyond
                // ±360 it becomes NaN. Setting it updates the radians, then every derived value is
                // recomputed from dataset's latest voltage and current. Derived values therefore
                // refresh only when a phase package arrives.
                case (0x2210) : //Phase
                        
                    ColValue = (int)package.DATA_HIGH / 60.0;
                    if (ColValue < -360 || ColValue > 360)
                    {
                        ColValue = double.NaN;
                    }
                    
                    WFmsg = new P2pQueue.WinFloatQmsg(0x00030006);
                        
                    WFmsg.MDL = (float)ColValue;
                    this.dataset.PhaseAngle = (float)ColValue;
                    P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q, 
                                        WFmsg, 20);

                    // Pairs sent in order: Q with S, P with cos φ, Z with R, then the sine
                    // component alone.
                    WFmsg = new P2pQueue.WinFloatQmsg(0x00030008);
                    WFmsg.MDL = (float)this.dataset.QPower;
                    WFmsg.MDH = (float)this.dataset.SPower;
                    P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q, 
                                        WFmsg, 20);

                    WFmsg = new P2pQueue.WinFloatQmsg(0x0003000A);
                    WFmsg.MDH = (float)this.dataset.CosPhi;
                    WFmsg.MDL = (float)this.dataset.PPower;
                    P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q, 
                                        WFmsg, 20);

                    WFmsg = new P2pQueue.WinFloatQmsg(0x0003000C);
                    WFmsg.MDL = (float)this.dataset.Impedans;
                    WFmsg.MDH = (float)this.dataset.Resistance;
                    P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q, 
                                        WFmsg, 20);

                    WFmsg = new P2pQueue.WinFloatQmsg(0x0003000E);
                    WFmsg.MDL = (float)this.dataset.Inductance;
                    P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q, 
                                        WFmsg, 20);
                    break;

                case (0x2202) : //Frequency 
                    
                    // Frequency keeps the /1000 scale and ignores microSetting, e.g. 50000 → 50.0
                    // Hz. Above 10000 is overload, and below 5 it shows as '---'.
                    if (ColValue > 10000)
                    {
                        ColValue = double.PositiveInfinity;
                    }
                    else if (ColValue < 5) //5 MIN FREQUENCY
                    {
                        ColValue = double.NaN;
                    }

                    WFmsg = new P2pQueue.WinFloatQmsg(0x00030002);
                        
                    WFmsg.MDL = (float)ColValue;
                    this.dataset.voltageFRQ = (float)ColValue;
                    if(this.volt_hold_active && this.freeze_cntr >= 2)
                    {
                        WFmsg.MDL = this.frozen_volt_hz;
                    }

                    P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q, 
                                        WFmsg, 20);
                    break;

                case (0x220A) : //Current Frequency
                    
                    // Same limits as the voltage frequency; held ammeters show frozen_amp_hz
                    // instead.
                    if (ColValue > 10000)
                    {
                        ColValue = double.PositiveInfinity;
                    }
                    else if (ColValue < 5) //5 MIN FREQUENCY
                    {
                        ColValue = double.NaN;
                    }

                    this.dataset.currentFRQ = (float)ColValue;
                    WFmsg = new P2pQueue.WinFloatQmsg(0x00030005);
                    WFmsg.MDL = this.dataset.currentFRQ;
                    if(this.amp_hold_active && this.freeze_cntr >= 2)
                    {
                        WFmsg.MDL = this.frozen_amp_hz;
                    }
                    
                    P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q, 
                                        WFmsg, 20);
                    break;
                
                // Completes a pending freeze: with freeze_cntr at 1 the current dataset values
                // become the snapshot, the status turns yellow and the count moves to 2. With any
                // other count only the LED changes.
                case (0x6000):      //<--- frozed
                    
                    if(this.freeze_cntr == 1)
                    {
                        this.frozen_volt_ac = this.dataset.VoltageAC;
                        this.frozen_volt_dc = this.dataset.voltageDC;
                        this.frozen_volt_hz = this.dataset.voltageFRQ;

                        this.frozen_amp_ac = this.dataset.CurrentAC;
                        this.frozen_amp_dc = this.dataset.currentDC;
                        this.frozen_amp_hz = this.dataset.currentFRQ;

                        WFmsg = ActiveVAM2WinMsg();
                        WFmsg.MDL = Color.Yellow.ToArgb();
                        P2PQ.WriteWinFloatQ( 
                                 this.h_AppMeasureView_q, 
                                 WFmsg, 25 );

                        this.freeze_cntr = 2;
                    }

                    // The LED takes the low byte of DATA_HIGH.
                    BiLedH.BiLed((byte)package.DATA_HIGH);
                    break;
            }
        }

        /// <summary>
        /// Resends every frozen reading and the derived values from the held dataset, using the
        /// message ids of VAM2PanelSend. It returns after the first failing write among those it
        /// checks, and the next 0x6000 package repeats the whole set.
        /// </summary>
        private void VAM2PanelFrozenData()
        {
            P2pQueue.WinFloatQmsg WFmsg = new WinFloatQmsg(0x00030001);
            WFmsg.MDL = this.frozen_volt_ac;

            // A local that shadows the field, so these failures do not trigger the loop's status
            // retry.
            bool SendStatus = P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q,
                                 WFmsg, 20);

            if(!SendStatus){
                return;
            }
        
            WFmsg = new WinFloatQmsg(0x00030000);
            WFmsg.MDL = this.frozen_volt_dc;
            SendStatus = P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q,
                                 WFmsg, 20);

            if(!SendStatus){
                return;
            }

            WFmsg = new WinFloatQmsg(0x00030004);
            WFmsg.MDL = this.frozen_amp_ac;
            SendStatus = P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q,
                                 WFmsg, 20);

            if(!SendStatus){
                return;
            }

            WFmsg = new WinFloatQmsg(0x00030003); 
            WFmsg.MDL = this.frozen_amp_dc;
            SendStatus = P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q,
                                 WFmsg, 20);
        
            WFmsg = new WinFloatQmsg(0x00030006); 
            // Phase has no separate snapshot; dataset's angle is sent, and it stays unchanged
            // while both holds are frozen.
            WFmsg.MDL = (float)this.dataset.PhaseAngle;
            SendStatus = P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q,
                                 WFmsg, 20);

            if(!SendStatus){
                return;
            }
        
            WFmsg = new WinFloatQmsg(0x00030002); 
            WFmsg.MDL = this.frozen_volt_hz;
            SendStatus = P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q,
                                 WFmsg, 20);

            WFmsg = new WinFloatQmsg(0x00030005); 
            WFmsg.MDL = this.frozen_amp_hz;
            SendStatus = P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q,
                                 WFmsg, 20);

            if(!SendStatus){
                return;
            }
        
            WFmsg = new WinFloatQmsg(0x00030008); 
            WFmsg.MDL = (float)this.dataset.QPower;
            WFmsg.MDH = (float)this.dataset.SPower;
            SendStatus = P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q,
                                 WFmsg, 20);

            if(!SendStatus){
                return;
            }
        
            WFmsg = new WinFloatQmsg(0x0003000A); 
            WFmsg.MDH = (float)this.dataset.CosPhi;
            WFmsg.MDL = (float)this.dataset.PPower;
            SendStatus = P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q,
                                 WFmsg, 20);

            if(!SendStatus){
                return;
            }
            
            WFmsg = new WinFloatQmsg(0x0003000C); 
            WFmsg.MDL = (float)this.dataset.Impedans;
            WFmsg.MDH = (float)this.dataset.Resistance;
            SendStatus = P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q,
                                 WFmsg, 20);

            if(!SendStatus){
                return;
            }

            WFmsg = new WinFloatQmsg(0x0003000E); 
            WFmsg.MDL = (float)this.dataset.Inductance;
            P2PQ.WriteWinFloatQ(this.h_AppMeasureView_q,
                                 WFmsg, 20);
        }

        /// <summary>
        /// Clears running and aborts the worker rather than waiting for it to come back from its
        /// queue read.
        /// </summary>
        public void CloseMeter()
        {
            this.running = false;
            this.thread.Abort();
        }

        /// <summary>
        /// Clearing this alone ends the loop only once the pending read returns, whereas CloseMeter
        /// also aborts the thread.
        /// </summary>
        public bool Running
        {
            get
            {
                return this.running;
            }
            set
            {
                this.running = value;
            }
        }
    }
}
