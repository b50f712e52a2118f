/*
 * Wraps the SShw hardware calls for fans and LED/GPIO pins behind one lazily created shared
 * instance. The first read of Instance builds the object, and its constructor opens the GPIO
 * interface, so callers reach the hardware only through that property. Fan speed goes to channels
 * 0 and 1, with channel 2 set as an on/off flag. Pin IDs above 30 are ignored, and IDs up to
 * LED_TIMER_START use inverted logic in set, clear and read.
 */
using System;
using SverkerDLL;
using Halloween;

namespace SuperSverker.logic {
    //*****************************************************************************************************
    // Class for access to Halloween Hardware via manufacturer dll
    //*****************************************************************************************************

    public class AccessWrapperGpio {
        IntPtr fanHdl;
        IntPtr gpioHdl = IntPtr.Zero;
        public static AccessWrapperGpio instance = null;
        /// <summary>
        /// Private, so construction happens only inside Instance, which is where Open_GPIO gets
        /// called.
        /// </summary>
        AccessWrapperGpio() {
            SShw.Open_GPIO(100000u);
        }

        public static AccessWrapperGpio Instance {
            get {
                if (instance == null)
                {
                    instance = new AccessWrapperGpio();
                }
                return instance;

            }
        }
        public bool InitiateFanController() {
            return true;
        }


        public void CloseFanController() {

        }
        public bool SetFANSpeed(int percent_speed) {
            SShw.SetFanSpeed(0, percent_speed);
            SShw.SetFanSpeed(1, percent_speed);
            // For example, 40 writes 40 to channels 0 and 1 and 1 to channel 2, while 0 writes 0
            // to all three.
            if (percent_speed == 0)
            {
                SShw.SetFanSpeed(2, 0);
            }
            else 
            {
                SShw.SetFanSpeed(2, 1);
            }
            return true;
        }

        public uint GetFANSpeed() {
            // Reports channel 0 only, which SetFANSpeed always keeps equal to channel 1.
            return SShw.GetFanSpeed(0);
        }

        public int GetFANFault(uint time_out_ms) {
            return SShw.GetFanFault(time_out_ms);
        }

        public bool GpioOpen() {
            return true;
        }

        public void SetOutput(uint gpioID) {
            bool state = true;
            if (gpioID > 30u) {
                return;
            }
            // Pins at or below LED_TIMER_START are inverted: setting them writes false, and
            // ClrOutput writes true.
            if (gpioID <= GPIOPinMap.LED_TIMER_START) {
                state = false;
            }
            SShw.LED_set(gpioID, state);
        }

        public void ClrOutput(uint gpioID) {
            bool state = false;
            if (gpioID > 30u) {
                return;
            }
            if (gpioID <= GPIOPinMap.LED_TIMER_START) {
                state = true;
            }
            SShw.LED_set(gpioID, state);
        }

        public UInt32 GetPinValue(uint gpioID) {
            UInt32 val = SShw.PIN_read(gpioID);

            if (gpioID > 30u) {
                return 0;
            }
            if (gpioID <= GPIOPinMap.LED_TIMER_START) {
                // Flips bit 0 so a read of an inverted pin gives back the logical state used by
                // SetOutput and ClrOutput.
                val ^= 1u;
            }
            return val;
        }

        public void SetMode(uint gpioID, uint mode) {
            return;
        }
        public UInt32 GetMode(uint gpioID) {
            return 0;
        }
    }
    //*********************************************************************
}
