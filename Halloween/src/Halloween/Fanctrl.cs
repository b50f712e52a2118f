/*
 * Drives two I2C-connected fans through a closed-loop duty-cycle controller on its own thread, and
 * treats a third fan as a stored value tied to an LED. StartFanController writes the initial
 * device configuration and launches FanSpeedCtrl. FanSpeedCtrl runs the fans at full duty,
 * measures a reference top speed and flags failed fans. It then loops, taking its target either
 * from SetFanSpeed requests or from the highest temperature GetHighestFinTmp reads over CANopen.
 * SetFanSpeed and StopFanCtrl reach the loop through fan_speed_semaphore and the running flag, and
 * faults found by the loop or by GetFanSpeed are published through fan_fault and
 * fan_fault_semaphore for GetFanFault. StartFanController must run before SetFanSpeed or
 * GetFanFault, since it creates both events.
 */
using System;
using System.Threading;
using Microsoft.Win32;
using System.Linq;
using LowLevel;

namespace Halloween
{
    public class Fanctrl
    {
        /// <summary>
        /// SetFanSpeed accepts fan numbers 0 to 2; 0 and 1 are the I2C fans, and 2 is only a stored
        /// value.
        /// </summary>
        private const int MAX_NR_FANS = 3;
        private const int MAX_NR_FAN_MEMBERS = 2;
        /// <summary>
        /// Bus address passed to every hI2C call; the constants below are register addresses sent
        /// as the first byte of each transfer.
        /// </summary>
        private const int FAN_I2C_ADR = 0x1b;
        private const int FAN_RPM1 = 0x00;
        private const int FAN_RPM2 = 0x01;
        private const int FAN_FAULT1 = 0x02;
        private const int FAN_FAULT2 = 0x03;
        private const int FAN_CONFIG = 0x04;
        private const int FAN_STATUS = 0x05;
        private const int FAN_DUTY_CYCLE = 0x06;
        private const int FAN_MFR_ID = 0x07;
        private const int FAN_VER_ID = 0x08;

        /// <summary>
        /// Last value given for fan number 2; the control loop compares it with zero to decide
        /// whether to switch that fan and its LED.
        /// </summary>
        private uint fan3_speed;
        /// <summary>
        /// Requested speed in percent for fans 0 and 1, written by SetFanSpeed or by the
        /// temperature mode of FanSpeedCtrl; a negative entry makes the loop fall back to
        /// temperature mode.
        /// </summary>
        private int[] fan_speed = new int[MAX_NR_FAN_MEMBERS];
        /// <summary>
        /// While false, the control loop only sleeps and issues no I2C writes.
        /// </summary>
        private bool fanCtrlEnabled = true;

        private Thread fan_ctrl_thread;
        /// <summary>
        /// Cleared by StopFanCtrl to end the control loop; the loop checks it after every wait.
        /// </summary>
        private bool fan_ctrl_thread_running;
        /// <summary>
        /// Signalled whenever fan_fault gets new bits; GetFanFault waits on it and resets it.
        /// </summary>
        private ManualResetEvent fan_fault_semaphore;
        /// <summary>
        /// Signalled by SetFanSpeed and StopFanCtrl to wake the control loop before its 2600 ms
        /// timeout.
        /// </summary>
        private ManualResetEvent fan_speed_semaphore;
        /// <summary>
        /// Fault bitmap: bit 0 is fan 0 and bit 1 is fan 1 as set in FanSpeedCtrl, and GetFanSpeed
        /// copies the status register's low two bits into it.
        /// </summary>
        private uint fan_fault;
        private CANopen m_can;
        private bool initDone = false;
        private I2c hI2C;
        private int I2C_frequency;
        private string LoggFileName;
        LedCtrl ledCtrl;
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        private extern static UInt32 WaitForSingleObject(UInt32 hHandle, UInt32 dwMilliseconds);


        public Fanctrl(I2c HI2C, LedCtrl lCtrl, string loggFileName)
        {
            LoggFileName = loggFileName;
            hI2C = HI2C;
            ledCtrl = lCtrl;

            m_can = new CANopen(1000000);
        }

        /// <summary>
        /// Repeated calls return 0 without touching the hardware until StopFanCtrl clears initDone.
        /// Each I2C failure is logged, flushed to LoggFileName and rethrown as a bare Exception, so
        /// callers get no detail beyond the log.
        /// </summary>
        public int StartFanController()
        {
            if (initDone)
            {
                return 0;
            }
            initDone = true;
            if (m_can == null)
                m_can = new CANopen(1000000);
           
            // Both events start unsignalled and are created only here, so SetFanSpeed and
            // GetFanFault depend on this method having run.
            fan_speed_semaphore = new ManualResetEvent(false);
            fan_fault_semaphore = new ManualResetEvent(false);

            // calibrate behaviour before start up
            byte[] data = new byte[2];
            
            // Set fast start up
            data[0] = (byte)FAN_CONFIG;
            // Same configuration value that set_pwm_value writes when the requested speed is zero
            // or negative.
            data[1] = (byte)0xbf;
            try
            {
                hI2C.Write(FAN_I2C_ADR, data, (short)data.Count());                
            }
            catch (Exception ex)
            {
                Logger.LoggW(string.Format("StartFanController: FAN_CONFIG I2C transfer failed!: {0}", ex.Message));
                Logger.Write2file(LoggFileName);

                throw new System.Exception();
            }
            
            // Check whether all fans are operating normally
            data[0] = (byte)FAN_FAULT1;
            // Both fault registers receive the same value.
            data[1] = (byte)0x02;
            try
            {
                hI2C.Write(FAN_I2C_ADR, data, (short)data.Count());                
            }
            catch (Exception ex)
            {
                Logger.LoggW(string.Format("StartFanController: FAN_FAULT1 I2C transfer failed!: {0}", ex.Message));
                Logger.Write2file(LoggFileName);

                throw new System.Exception();
            }
            data[0] = (byte)FAN_FAULT2;
            data[1] = (byte)0x02;
            try
            {
                hI2C.Write(FAN_I2C_ADR, data, (short)data.Count());                
            }
            catch (Exception ex)
            {
                Logger.LoggW(string.Format("StartFanController: FAN_FAULT2 I2C transfer failed!: {0}", ex.Message));
                Logger.Write2file(LoggFileName);

                throw new System.Exception();
            }

            
            
            // The thread is created once per start; StopFanCtrl sets it back to null. Any
            // exception escaping FanSpeedCtrl ends the thread silently, leaving only what the I2C
            // helpers logged.
            if (fan_ctrl_thread == null)
            {
                this.fanCtrlEnabled = true;
                fan_ctrl_thread = new Thread(() => { try { FanSpeedCtrl(); } catch (Exception) { } });
                fan_ctrl_thread_running = true;
                fan_ctrl_thread.Start();
                Thread.Sleep(50);
            }

            return 0;
        }

        /// <summary>
        /// Returns 0 on timeout, otherwise the current fan_fault bitmap, and resets the event so
        /// the next call waits for a new fault. fan_fault itself is not cleared here, so bits added
        /// with |= in the control loop stay set in later results.
        /// </summary>
        public int GetFanFault(int time_out_ms)
        {
            if (false == fan_fault_semaphore.WaitOne(time_out_ms, false))
            {
                return 0;
            }
            int fltmap = (int)fan_fault;

            fan_fault_semaphore.Reset();

            return fltmap;
        }

        /// <summary>
        /// Runs on fan_ctrl_thread: a start-up sequence, a measurement of the reference top speed,
        /// then the control loop until fan_ctrl_thread_running is cleared.
        /// </summary>
        private void FanSpeedCtrl()
        {
            byte[] data = new byte[2];
            bool use_temp = true;

            // Start up with 100% for 1.5s
            data[0] = (byte)FAN_CONFIG;
            // This value and then 0x3e one second later form the pair that set_pwm_value repeats
            // when a fan reads zero speed.
            data[1] = (byte)0xbe;
            try
            {
                hI2C.Write(FAN_I2C_ADR, data, (short)data.Count());                
            }
            catch (Exception ex)
            {
                {
                    Logger.LoggW(string.Format("FanSpeedCtrl: start up of fans I2C transfer failed!: {0}", ex.Message));
                    Logger.Write2file(LoggFileName);

                    throw new System.Exception();
                }
            }
            Thread.Sleep(1000);

            data[0] = (byte)FAN_CONFIG;
            data[1] = (byte)0x3e;
            try
            {
                hI2C.Write(FAN_I2C_ADR, data, (short)data.Count());                
            }
            catch (Exception ex)
            {
                {
                    Logger.LoggW(string.Format("FanSpeedCtrl: Enable fan low speed detect I2C transfer failed!: {0}", ex.Message));
                    Logger.Write2file(LoggFileName);

                    throw new System.Exception();
                }
            }
            
          

            Thread.Sleep(100);

            data[0] = (byte)FAN_DUTY_CYCLE;
            // 15 is the largest duty-cycle value the loop ever writes, so both fans run at full
            // duty for the speed measurement below.
            data[1] = (byte)15;
            try
            {
                hI2C.Write(FAN_I2C_ADR, data, (short)data.Count());                
            }
            catch (Exception ex)
            {
                {
                    Logger.LoggW(string.Format("FanSpeedCtrl: Set max speed on fans I2C transfer failed!: {0}", ex.Message));
                    Logger.Write2file(LoggFileName);

                    throw new System.Exception();
                }
            }
            

            // Check that two fans are running - and are running at nearly the same speed
            int maxspeed = 0;
            // Samples the faster fan every 2600 ms, up to four times, and stops once a reading no
            // longer rises, leaving maxspeed as the highest value seen. For example, readings
            // 2400, 3100, 3200, 3200 stop at the fourth sample with maxspeed 3200.
            for (int i = 0; i < 4; i++)
            {
                Thread.Sleep(2600);
                int new_maxspeed = Math.Max(GetFanSpeed(0), GetFanSpeed(1));
                if (new_maxspeed <= maxspeed)
                    break;
                maxspeed = new_maxspeed;
            }
            int ref_maxspeed = maxspeed;

            // A fan that is stopped or below a quarter of the reference counts as failed, and each
            // failed fan gets its fault bit.
            if (GetFanSpeed(0) == 0 || GetFanSpeed(1) == 0 ||
                GetFanSpeed(0) < ref_maxspeed / 4 || GetFanSpeed(1) < ref_maxspeed / 4)
            {
                // After publishing the fault bits the thread returns, so no control loop runs
                // after a failed calibration.
                fan_fault = 0;
                if (GetFanSpeed(0) == 0 || GetFanSpeed(0) < ref_maxspeed / 4) fan_fault |= 1;
                if (GetFanSpeed(1) == 0 || GetFanSpeed(1) < ref_maxspeed / 4) fan_fault |= 2;

                fan_fault_semaphore.Set();
                return;
            }

            // With ref_maxspeed 3200 one duty-cycle step is worth 200, so the 0..15 range spans
            // the measured top speed.
            int fan_speed_resolution = ref_maxspeed / 16;

            // Speed worth one percent, rounded up: 3200 gives 32. A 65 percent request then
            // becomes a target of 2080 and a duty cycle of 2080 / 200 = 10.
            int pwm_fan_percentage = (ref_maxspeed + 99) / 100;

            // Set speed to 100%
            int pwm_duty_cycle = 15;

            // Activate fan locked monitoring
            data[0] = (byte)FAN_CONFIG;
            data[1] = (byte)0xbe;
            try
            {
                hI2C.Write(FAN_I2C_ADR, data, (short)data.Count());
            }
            catch (Exception ex)
            {
                {
                    Logger.LoggW(string.Format("FanSpeedCtrl: Activate fan locked monitoring I2C transfer failed!: {0}", ex.Message));
                    Logger.Write2file(LoggFileName);

                    throw new System.Exception();
                }
            }
            
            

            // Each pass waits up to 2600 ms for a request, then either applies a duty cycle
            // directly or falls through to the closed-loop step at the end.
            while (fan_ctrl_thread_running)
            {
                if (!this.fanCtrlEnabled)
                {
                    Thread.Sleep(200);
                    continue;
                }

                int fan_avg_speed = 0;
                int fan1_speed = 0;
                int fan2_speed = 0;
                int pwm_speed = 0;

                // Timeout means no new request, so temperature mode, if active, recomputes the
                // target before the closed-loop step.
                if (false == fan_speed_semaphore.WaitOne(2600, false))
                {
                    if (!this.fanCtrlEnabled)
                        continue;

                    // Reached when StopFanCtrl's signal was missed; leaves the fans at 30 percent
                    // before the while test ends the loop.
                    if (!fan_ctrl_thread_running)
                    {
                        // Stop with 30%
                        pwm_speed = 30 * pwm_fan_percentage;
                        fan_avg_speed = (GetFanSpeed(0) + GetFanSpeed(1)) / 2;
                        pwm_duty_cycle = pwm_speed / fan_speed_resolution;
                        if (pwm_duty_cycle > 15) pwm_duty_cycle = 15;
                        set_pwm_value(ref pwm_speed, ref fan_avg_speed, ref pwm_duty_cycle);
                        continue;
                    }
                    if (use_temp)
                    {
                        if (!this.fanCtrlEnabled)
                            continue;

                        int max_fin_temp = GetHighestFinTmp();
                        // Reduces to 30 + 7 * (max_fin_temp - 30000) / 3000 in integer arithmetic:
                        // 30000 gives 30, 45000 gives 65, and 60000 or more is clamped to 100. A
                        // reading of 0 from GetHighestFinTmp gives -40, clamped to the floor of
                        // 30.
                        int fin_speed = 30 + ((30 + 7 * (max_fin_temp - 30000) / 3000) - 30);
                        if (fin_speed < 30) fin_speed = 30;
                        else if (fin_speed > 100) fin_speed = 100;
                        // Both fans get the same target, which flows into the closed-loop step
                        // below.
                        fan_speed[0] = fan_speed[1] = fin_speed;
                    }
                }
                else
                {
                    if (!this.fanCtrlEnabled)
                        continue;

                    // Reset before reading fan_speed, so a request arriving during this pass
                    // signals the event again for the next one.
                    fan_speed_semaphore.Reset();

                    // StopFanCtrl clears the flag and then signals, so this branch sets the fans
                    // to 30 percent and the while test then exits.
                    if (!fan_ctrl_thread_running)
                    {
                        // Stop with 30%
                        pwm_speed = 30 * pwm_fan_percentage;
                        fan_avg_speed = (GetFanSpeed(0) + GetFanSpeed(1)) / 2;
                        pwm_duty_cycle = pwm_speed / fan_speed_resolution;
                        if (pwm_duty_cycle > 15) pwm_duty_cycle = 15;
                        set_pwm_value(ref pwm_speed, ref fan_avg_speed, ref pwm_duty_cycle);
                        continue;
                    }
                    // With both requests non-negative, the duty cycle is set straight from the
                    // percentage and the closed-loop step is skipped. Temperature mode stays off
                    // until a negative request arrives.
                    if (fan_speed[0] >= 0 && fan_speed[1] >= 0)
                    {
                        // Use the requested speed
                        use_temp = false;
                        pwm_speed = pwm_fan_percentage * (fan_speed[0] + fan_speed[1]) / 2;
                        fan_avg_speed = (GetFanSpeed(0) + GetFanSpeed(1)) / 2;
                        pwm_duty_cycle = pwm_speed / fan_speed_resolution;
                        if (pwm_duty_cycle > 15) pwm_duty_cycle = 15;
                        set_pwm_value(ref pwm_speed, ref fan_avg_speed, ref pwm_duty_cycle);
                        continue;
                    }
                    use_temp = true;
                }

                // Closed-loop step, reached after a temperature update, after a timeout with
                // temperature mode off, or after a negative request.
                fan1_speed = GetFanSpeed(0);
                fan2_speed = GetFanSpeed(1);

                // Check fans has them has same speed ... if not one might be done - trigger fan error 
                if (fan1_speed > fan2_speed)
                {
                    // Fan 2 might be down
                    if (fan2_speed < fan1_speed * 50 / 100)
                    {
                        // The threshold is half the faster fan's speed: 3000 against 1400 sets bit
                        // 2 because 1400 < 1500. New bits are ORed onto earlier ones.
                        fan_fault |= 2;
                        fan_fault_semaphore.Set();
                    }
                }
                else
                {
                    // Fan 1 might be down
                    if (fan1_speed < fan2_speed * 50 / 100)
                    {
                        fan_fault |= 1;
                        fan_fault_semaphore.Set();
                    }
                }

                // Avg speed of two fans + imput
                fan_avg_speed = (fan1_speed + fan2_speed) / 2;

                pwm_speed = (fan_speed[0] + fan_speed[1]) / 2;

                // Mean requested percent scaled to a speed target, the same way as in the direct
                // path.
                pwm_speed = pwm_fan_percentage * pwm_speed;

                // Fan 2 is switched only when its stored zero/non-zero state differs from the
                // target's, so its LED is not set on every pass. The value stored for it is the
                // scaled target, not a percentage.
                if ((fan3_speed == 0 && pwm_speed != 0) || (fan3_speed != 0 && pwm_speed == 0))
                    SetFanSpeed(2, pwm_speed);

                // A deadband of one resolution step: the duty cycle moves by one per pass, clamped
                // to 0..15, only when the measured average misses the target by at least that
                // much. With resolution 200, target 2080 and average 1800, the duty cycle rises by
                // one.
                if (Math.Abs(pwm_speed - fan_avg_speed) >= fan_speed_resolution)
                {
                    if (pwm_speed - fan_avg_speed > 0)
                    {
                        pwm_duty_cycle++;
                        if (pwm_duty_cycle > 15) pwm_duty_cycle = 15;
                    }
                    else
                    {
                        pwm_duty_cycle--;
                        if (pwm_duty_cycle < 0) pwm_duty_cycle = 0;
                    }

                    this.set_pwm_value(ref pwm_speed, ref fan_avg_speed, ref pwm_duty_cycle);

                }
            }
        }

        /// <summary>
        /// Chooses the write from the target r_speed and the measured speed. With both positive,
        /// pwm goes to the duty register. With a non-positive target, the StartFanController
        /// configuration value is written and the caller's duty cycle is zeroed through the ref.
        /// With a positive target but zero measured speed, the start-up configuration pair is
        /// repeated with a 3 s pause that blocks the control thread. Convert.ToByte throws if pwm
        /// is outside 0..255; callers clamp it to 0..15.
        /// </summary>
        private void set_pwm_value(ref int r_speed, ref int speed, ref int pwm)
        {
            byte[] data;

            if (r_speed > 0 && speed > 0)
            {
                data = new byte[] { (byte)FAN_DUTY_CYCLE, Convert.ToByte(pwm) };
            }
            else if (r_speed <= 0)
            {
                data = new byte[] { (byte)FAN_CONFIG, Convert.ToByte(0xbf) };
                // Passed back through the ref so the control loop resumes stepping from 0.
                pwm = 0;
            }
            else
            {
                data = new byte[] { (byte)FAN_CONFIG, Convert.ToByte(0xbe) };


                try
                {
                    hI2C.Write(FAN_I2C_ADR, data, (short)data.Count());
                }
                catch (Exception ex)
                {
                    Logger.LoggW(string.Format("set_pwm_value: Restart fans I2C transfer failed!: {0}", ex.Message));
                    Logger.Write2file(LoggFileName);

                    throw new System.Exception();
                }
                Thread.Sleep(3000);

                data = new byte[] { (byte)FAN_CONFIG, Convert.ToByte(0x3e) };
            }

            try
            {
                hI2C.Write(FAN_I2C_ADR, data, (short)data.Count());
            }
            catch (Exception ex)
            {
                {
                    Logger.LoggW(string.Format("set_pwm_value: Config fans I2C transfer failed!: {0}", ex.Message));
                    Logger.Write2file(LoggFileName);

                    throw new System.Exception();
                }
            }


        }

        /// <summary>
        /// Returns -1 for fan numbers 3 and above. Fan 2 only stores the value and switches LED 30,
        /// without waking the control loop. Fans 0 and 1 store the request and signal
        /// fan_speed_semaphore so the loop acts on it at once, and a negative value returns the
        /// loop to temperature mode.
        /// </summary>
        public int SetFanSpeed(uint fan_nr, int speed)
        {
            if (fan_nr >= MAX_NR_FANS)
            {
                return -1;
            }
            if (fan_nr == 2)
            {
                fan3_speed = (uint)speed;
                // Turn logo lights on back/off led
                this.ledCtrl.LedOnOff(30u, (speed != 0));
                return 0;
            }
            fan_speed[fan_nr] = speed;
            fan_speed_semaphore.Set();
            return 0;
        }

        /// <summary>
        /// For fan 0 or 1, reads the speed register and returns the byte times 50; for example, 64
        /// becomes 3200. Fan 2 returns the stored fan3_speed without any bus access. Each bus read
        /// also reads the status register, so any speed reading can raise a fault.
        /// </summary>
        internal int GetFanSpeed(uint fan_nr)
        {
            byte fan_rpm;
            byte reg = (byte)FAN_STATUS;
            if (fan_nr > MAX_NR_FANS)
            {
                return -1;
            }
            if (fan_nr == 2)
            {
                return (int)fan3_speed;
            }

            if (fan_nr == 0)
                fan_rpm = FAN_RPM1;
            else
                fan_rpm = FAN_RPM2;

            byte[] t = new byte[] { fan_rpm };
            byte[] r = new byte[1];
            try
            {
                hI2C.WriteAndRead(FAN_I2C_ADR, t, (short)t.Count(), r, (short)r.Count());
            }
            catch (Exception ex)
            {
                Logger.LoggW(string.Format("GetFanSpeed: Failed to read speed from fan #{0}: {1}", fan_nr, ex.Message));
                Logger.Write2file(LoggFileName);

                throw new System.Exception();
            }

            
            reg = (byte)FAN_STATUS;
            t = new byte[] { reg };
            byte[] rr = new byte[1];
            try
            {
                hI2C.WriteAndRead(FAN_I2C_ADR, t, (short)t.Count(), rr, (short)rr.Count());
            }
            catch (Exception ex)
            {
                Logger.LoggW(string.Format("GetFanSpeed: Failed to read status from fan #{0}: {1}", fan_nr, ex.Message));
                Logger.Write2file(LoggFileName);

                throw new System.Exception();
            }

            // The low two status bits are fault flags; they overwrite fan_fault rather than adding
            // to it.
            if ((rr[0] & 3) != 0)
            {
                fan_fault = (uint)(rr[0] & 3);
                fan_fault_semaphore.Set();
                
                // Clear fan fault bits
                try
                {
                    // Writes the status register address back to the device to clear the fault
                    // bits.
                    hI2C.Write(FAN_I2C_ADR, t, (short)t.Count());
                }
                catch (Exception ex)
                {
                    {
                        Logger.LoggW(string.Format("GetFanSpeed: Failed to Clear Fan fault bits: {0}", ex.Message));
                        Logger.Write2file(LoggFileName);

                        throw new System.Exception();
                    }
                }
            }

            return r[0] * 50;
        }

        /// <summary>
        /// Clears the running flag and signals the event, so the loop wakes without waiting out its
        /// 2600 ms timeout, applies the 30 percent stop path and exits. A thread still running
        /// after 3 s is aborted. The CANopen instance is closed and dropped even when no thread was
        /// started.
        /// </summary>
        public int StopFanCtrl()
        {
            if (fan_ctrl_thread != null && fan_ctrl_thread_running)
            {
                fan_ctrl_thread_running = false;
                fan_speed_semaphore.Set();

                if (!fan_ctrl_thread.Join(3000))
                {
                    fan_ctrl_thread.Abort();
                    fan_ctrl_thread.Join();
                }
            }
            fan_ctrl_thread = null;
            fan_ctrl_thread_running = false;
            if (m_can != null)
            {
                m_can.Close();
                m_can = null;
            }
            // Resetting initDone allows StartFanController to run calibration again and to create a
            // new CANopen instance.
            initDone = false;
            return 0;
        }

        /// <summary>
        /// Polls the same object on seven CANopen nodes and returns the largest reading; a node
        /// whose upload throws is skipped. The maximum starts at 0, so no answers at all, or only
        /// negative readings, give 0.
        /// </summary>
        private int GetHighestFinTmp()
        {
            int[] nodes = { 0x14, 0x15, 0x16, 0x17, 0x21, 0x22, 0x23 };
            int idx = 0;
            int tmp = 0;
            int maxTmp = 0;
            const int SDO_INDEX_ETC = 0x221d;
            const int SDO_SUBINDEX_FIN_T = 0;

            for (idx = 0; idx < 7; idx++)
            {
                try
                {
                    tmp = m_can.SdoUpload(nodes[idx], SDO_INDEX_ETC, SDO_SUBINDEX_FIN_T);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (CANopenException)
                {
                    continue;
                }
                catch (Exception)
                {
                    continue;
                }

                if (tmp > maxTmp)
                {
                    maxTmp = tmp;
                }
            }
            return maxTmp;
        }
    }
}
