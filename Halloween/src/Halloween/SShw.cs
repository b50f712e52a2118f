using System;
using System.Runtime.InteropServices;
using LowLevel;

namespace Halloween
{
    /// <summary>
    /// Managed front of the board-support DLL (SuperSverkerHW.dll): the CAN handle (Halloween.CAN),
    /// the fan controller (Halloween.Fanctrl) and the platform strings run here; what only the
    /// board does (pins, LEDs, knob, EEPROM, boot files) goes through the DLL's SShw_* entries.
    /// </summary>
    public static class SShw
    {
        private const string HwDll = "SuperSverkerHW.dll";
        private const string FanLogFile = @"\SDMemory\Logs\FanCtrlLog.txt";

        /// <summary>Opens the board's GPIO and its I2C bus at i2c_frequency Hz; 0 on success.</summary>
        [DllImport(HwDll)]
        private static extern int SShw_Open_GPIO(uint i2c_frequency);

        [DllImport(HwDll)]
        private static extern int SShw_Close_GPIO();

        /// <summary>Drives output pin to the level on (true is high).</summary>
        [DllImport(HwDll)]
        private static extern int SShw_LED_set(uint pin, bool on);

        /// <summary>Returns the level of pin, 0 or 1.</summary>
        [DllImport(HwDll)]
        private static extern uint SShw_PIN_read(uint pin);

        /// <summary>Sends the knob's key presses to window hWnd from now on; returns the window
        /// that had them before.</summary>
        [DllImport(HwDll)]
        private static extern IntPtr SShw_CaptureKnob(IntPtr hWnd);

        /// <summary>Restores the original boot configuration and shell files.</summary>
        [DllImport(HwDll)]
        private static extern int SShw_Deploy();

        /// <summary>Stores the touch calibration values in the board's EEPROM; negative on
        /// failure.</summary>
        [DllImport(HwDll)]
        private static extern int SShw_SaveReg2Eeprom(string values);

        private static CAN can;
        private static uint totalTx;
        private static uint totalRx;
        private static int i2cFrequency;
        private static Fanctrl fanctrl;

        #region CAN
        /// <summary>
        /// Halloween.CAN always opens the bus at 1 Mbit/s, whatever port and rate are asked for.
        /// </summary>
        public static int Open_CAN(int port, CAN.HiCOCAN_baudrates baudrate)
        {
            if (can == null)
            {
                can = new CAN();
            }
            return 0;
        }

        public static int CAN_SetBaud(CAN.HiCOCAN_baudrates baudrate)
        {
            return (can == null) ? -1 : 0;
        }

        public static uint CAN_PdoSubscribe(string queue_name, uint[] pdo_cmd, int nr_pdo_cmd)
        {
            return can.PdoSubscribe(queue_name, pdo_cmd, nr_pdo_cmd);
        }

        public static uint CAN_PdoUnSubscribe(uint h_p2p_q)
        {
            can.PdoUnSubscribe(h_p2p_q);
            return 0;
        }

        public static void CAN_PdoSubscribeEnable(uint h_p2p_q, uint entry_mode)
        {
            can.PdoSubscribeEnable(h_p2p_q, entry_mode);
        }

        public static int CAN_Send2(ref CAN.sPCCanMsg can_msg, uint mode, uint time_out_ms)
        {
            int rc = can.Send2(ref can_msg, mode, time_out_ms);
            if (rc >= 0) totalTx++;
            if (rc == 8) totalRx++;
            return rc;
        }

        /// <summary>
        /// Fills the driver's status record at pCanStatus: frames sent and answers received by
        /// CAN_Send2, no frames filtered out, bus state active and no error counts. -1 when the
        /// bus is not open.
        /// </summary>
        public static int CAN_Status(IntPtr pCanStatus)
        {
            if (can == null)
            {
                return -1;
            }
            Marshal.WriteInt32(pCanStatus, 0, (int)totalTx);
            Marshal.WriteInt32(pCanStatus, 4, (int)totalRx);
            Marshal.WriteInt32(pCanStatus, 8, 0);
            Marshal.WriteByte(pCanStatus, 12, 0);
            Marshal.WriteByte(pCanStatus, 13, 0);
            Marshal.WriteByte(pCanStatus, 14, 0);
            return 0;
        }

        public static int Close_CAN()
        {
            if (can == null)
            {
                return -1;
            }
            can.Close();
            can = null;
            return 0;
        }
        #endregion

        #region Fans
        /// <summary>
        /// The fan controller sits on the I2C bus opened at the frequency Open_GPIO was given.
        /// </summary>
        public static int StartFanCtrl()
        {
            if (fanctrl == null)
            {
                fanctrl = new Fanctrl(I2c.Create(i2cFrequency), new LedCtrl(), FanLogFile);
            }
            return fanctrl.StartFanController();
        }

        public static int SetFanSpeed(uint fan_nr, int speed)
        {
            return (fanctrl == null) ? -1 : fanctrl.SetFanSpeed(fan_nr, speed);
        }

        public static uint GetFanSpeed(uint fan_nr)
        {
            return (fanctrl == null) ? 0u : (uint)fanctrl.GetFanSpeed(fan_nr);
        }

        public static int GetFanFault(uint time_out_ms)
        {
            return (fanctrl == null) ? 0 : fanctrl.GetFanFault((int)time_out_ms);
        }
        #endregion

        #region Board
        public static int Open_GPIO(uint i2c_frequency)
        {
            i2cFrequency = (int)i2c_frequency;
            return SShw_Open_GPIO(i2c_frequency);
        }

        public static int Close_GPIO()
        {
            return SShw_Close_GPIO();
        }

        public static int LED_set(uint pin, bool on)
        {
            return SShw_LED_set(pin, on);
        }

        public static uint PIN_read(uint pin)
        {
            return SShw_PIN_read(pin);
        }

        public static IntPtr CaptureKnob(IntPtr hWnd)
        {
            return SShw_CaptureKnob(hWnd);
        }

        public static int Deploy()
        {
            return SShw_Deploy();
        }

        public static int SaveReg2Eeprom(string values)
        {
            return SShw_SaveReg2Eeprom(values);
        }

        public static string OemInfo()
        {
            return SystemParameters.OemInfo;
        }

        public static string GetImageTimeStamp()
        {
            return SystemParameters.ImageTimestamp;
        }
        #endregion
    }
}
