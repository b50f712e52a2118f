/*
 * Switches LEDs over I2C. I2CSDKI2C opens the "I2C3:" bus in its constructor, sets master mode and
 * bus frequency, sends a setup write, and routes every later transfer through the native
 * I2CWriteAndRead. LED keeps a 16-bit image with one bit per LED, where a cleared bit means on,
 * and rewrites both bytes of that image to address 0x20 after each change. The I2CSDKI2C instance
 * has to exist before any LED and be closed only after its last write, because Close replaces the
 * handle with INVALID_HANDLE_VALUE.
 */
using System;
using System.Diagnostics;

namespace SverkerDLL {
    class I2CSDKI2C {
        /// <summary>
        /// Compared against the result of I2COpenHandle, and stored in hI2C by Close.
        /// </summary>
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        private IntPtr hI2C = IntPtr.Zero;

        //-------------------------------------------------
        //DLL function
        //-------------------------------------------------
        [System.Runtime.InteropServices.DllImport("I2CSDK.DLL")]
        static extern IntPtr I2COpenHandle([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string lpDevName);
        [System.Runtime.InteropServices.DllImport("I2CSDK.DLL")]
        static extern bool I2CSetMasterMode(IntPtr hI2C);
        [System.Runtime.InteropServices.DllImport("I2CSDK.DLL")]
        static extern bool I2CSetFrequency(IntPtr hI2C, UInt32 dwFreq);
        [System.Runtime.InteropServices.DllImport("I2CSDK.DLL")]
        static extern bool I2CCloseHandle(IntPtr hI2C);
        /// <summary>
        /// Imported from DIMM-MX53.DLL, unlike the other three calls; Write passes a null outBuf
        /// and outLen 0 to send without reading back.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DIMM-MX53.DLL")]
        static extern bool I2CWriteAndRead(
        IntPtr hI2C,
        byte byAddr,
        byte[] inBuf,
        short inLen,
        [System.Runtime.InteropServices.Out]byte[] outBuf,
        short outLen
        );
        //-------------------------------------------------
        //FUnction
        //-------------------------------------------------
        public I2CSDKI2C() {
            // Every setup step is checked with Trace.Assert, so a failure is reported through the
            // trace listeners rather than returned to the caller.
            Trace.Assert((hI2C = I2COpenHandle("I2C3:")) != INVALID_HANDLE_VALUE);
            Trace.Assert(I2CSetMasterMode(hI2C));
            Trace.Assert(I2CSetFrequency(hI2C, 100000));
            int read_addr = 0x20;
            byte[] a = { 0x06, 0x00, 0x00 }; // set input/output polarity of port
            Trace.Assert(I2CWriteAndRead(hI2C, (byte)read_addr, a, 3, null, 0));
        }
        public void Close() {
            Trace.Assert(I2CCloseHandle(hI2C));
            hI2C = INVALID_HANDLE_VALUE;
        }
        public void WriteAndRead(byte byAddr, byte[] inBuf, short inLen, byte[] outBuf, short outLen) {
            Trace.Assert(I2CWriteAndRead(hI2C, byAddr, inBuf, inLen, outBuf, outLen));
        }
        public void Write(byte byAddr, byte[] inBuf, short inLen) {
            WriteAndRead(byAddr, inBuf, inLen, null, 0);
        }
    }

    class LED {
        I2CSDKI2C i2c;
        UInt16 led_on_off = 0xFFFF;

        public LED(I2CSDKI2C i2c) {
            this.i2c = i2c;

            // The image starts with all bits set, so every LED is off until Set switches it on;
            // the leading 2 goes out before the low and high byte.
            i2c.Write(0x20, new byte[] { 2, LOBYTE(led_on_off), HIBYTE(led_on_off) }, 3);
        }

        public void Set(int led_nr, bool on) {
            UInt16 new_led_on_off = led_on_off;
            if(on) {
                // Example: led_nr 3 with on true clears bit 3 and turns 0xFFFF into 0xFFF7; on
                // false sets it again.
                new_led_on_off &= (UInt16)~(1 << led_nr);
            }
            else {
                new_led_on_off |= (UInt16)(1 << led_nr);
            }
            // No bus write happens when the bit already had the requested state.
            if(new_led_on_off == led_on_off) {
                return;
            }
            led_on_off = new_led_on_off;

            i2c.Write(0x20, new byte[] { 2, LOBYTE(led_on_off), HIBYTE(led_on_off) }, 3);
        }

        /// <summary>
        /// The low byte is sent first: 0xFFF7 gives 0xF7 here and 0xFF from HIBYTE.
        /// </summary>
        public static byte LOBYTE(UInt16 w) {
            return (byte)(w & 0xff);
        }

        public static byte HIBYTE(UInt16 w) {
            return (byte)((w >> 8) & 0xff);
        }
    }
}
