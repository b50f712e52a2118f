/*
 * Drives a CAN controller through the hicocan driver behind the Can base class, always on channel
 * 0. The constructor opens the driver and channel, sets the acceptance filter and baud rate, and
 * starts the channel, undoing the opens if any step fails. Tx and Rx then move single frames, and
 * Dispose or the finalizer closes channel and driver. Driver results are 32-bit codes where zero
 * is success; other codes become HiCOCANException, whose text comes from the driver.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace LowLevel
{
    class HiCOCANException : CANException
    {
        public readonly uint ErrorCode;
        [DllImport("hicocan.DLL")] 
        static extern uint HiCOCANGetErrorStringW(uint ErrorCode, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder Puffer); 
        public HiCOCANException(uint errorCode)
        {
            ErrorCode = errorCode;
        }
        /// <summary>
        /// Fetched from the driver on every read, into a buffer of capacity 100.
        /// </summary>
        override public string Message
        {
            get
            {
                var sb = new StringBuilder(100);
                HiCOCANGetErrorStringW(ErrorCode, sb);
                return sb.ToString();
            }
        }
    }
    
    class HiCOCAN : Can
    {
        const uint HTX_SUCCESS = 0;
        const uint HTX_ERROR_EMPTY_QUEUE = 0x20000091;
        const byte HiCOCAN_FILTERMODE_SINGLE = 1;
        [DllImport("hicocan.DLL")]
        static extern uint HiCOCANOpenDriver();
        [DllImport("hicocan.DLL")] 
        static extern uint HiCOCANCloseDriver();
        [DllImport("hicocan.DLL")]  
        static extern uint HiCOCANOpen(byte can); 
        [DllImport("hicocan.DLL")]  
        static extern uint HiCOCANClose(byte can);
        [DllImport("hicocan.DLL")] 
        static extern uint HiCOCANStart(byte can);
        [DllImport("hicocan.DLL")]
        static extern uint HiCOCANSetBaud(byte can, byte rate);
        [DllImport("hicocan.DLL")]  
        static extern uint HiCOCANSetAcceptMask(byte can, byte FilterMode, uint Code, uint MaskReg);
        [DllImport("PInvoke.dll")]
        static extern uint HiCOCANWriteBasicNormal(byte can, byte dlc, uint id,
            [In] byte[] data, uint Timeout);
        [DllImport("PInvoke.dll")]
        static extern uint HiCOCANReadWrapped(byte can, ref byte dlc, out uint id,
            [Out] byte[] data, uint Timeout);
        bool disposed;
        /// <summary>
        /// Throwing helper used by Dispose; the constructor tests each code inline instead.
        /// </summary>
        static void Check(uint errorCode)
        {
            if (errorCode != HTX_SUCCESS)
                throw new HiCOCANException(errorCode);
        }
        public HiCOCAN(int bitRate, int id, int idMask)
        {
            uint errorCode = 0;
            if ((errorCode = HiCOCANOpenDriver()) != HTX_SUCCESS)
                throw new HiCOCANException(errorCode);
            try
            {
                if ((errorCode = HiCOCANOpen(0)) != HTX_SUCCESS)
                    throw new HiCOCANException(errorCode);
                // The filter takes id and idMask shifted left by 20 bits. The mask register gets
                // the bitwise complement of the shifted mask, so bits set in idMask are cleared in
                // MaskReg. Example: idMask 0x7FF becomes 0x7FF00000, passed as 0x800FFFFF.
                if ((errorCode = HiCOCANSetAcceptMask(0, HiCOCAN_FILTERMODE_SINGLE, (uint)id << 20, ~((uint)idMask << 20))) != HTX_SUCCESS)
                    throw new HiCOCANException(errorCode);

                // The rate is passed as bitRate / 10000, for example 500000 to 50 and 125000 to
                // 12. Convert.ToByte throws OverflowException above 255, that is from 2,560,000
                // up, and that exception also triggers the cleanup below.
                if ((errorCode = HiCOCANSetBaud(0, Convert.ToByte(bitRate / 10000))) != HTX_SUCCESS)
                    throw new HiCOCANException(errorCode);
                if ((errorCode = HiCOCANStart(0)) != HTX_SUCCESS)
                    throw new HiCOCANException(errorCode);
            }
            catch
            {
                // Cleanup ignores the close results and marks the object disposed. It also
                // suppresses finalization, so neither Dispose nor the finalizer closes the driver
                // a second time, then rethrows the original exception.
                HiCOCANClose(0);
                HiCOCANCloseDriver();
                disposed = true;
                GC.SuppressFinalize(this);
                throw;
            }
        }

        public override bool Rx(out int id, byte[] data, int timeout)
        {
            // Each driver read gets timeout * 10000, so 100 becomes 1,000,000. An empty-queue
            // result retries until Environment.TickCount passes timeout milliseconds after the
            // start, then returns false. Any other error throws; success returns true with data
            // filled in place and id set.
            int deadline = Environment.TickCount + timeout;
            do
            {
                byte dlc = (byte)data.Length;
                uint uid;
                uint errorCode = HiCOCANReadWrapped(0, ref dlc, out uid, data, (uint)timeout * 10000);
                id = (int)uid;
                if (errorCode == HTX_ERROR_EMPTY_QUEUE)
                    continue;
                if (errorCode != HTX_SUCCESS)
                    throw new HiCOCANException(errorCode);
                return true;
            } while (Environment.TickCount < deadline);
            return false;
        }

        public override void Tx(int id, byte[] data)
        {
            // The length sent is data.Length, capped at 8, and the write timeout is
            // fixed.
            uint errorCode = HiCOCANWriteBasicNormal(0, (byte)Math.Min(data.Length, 8), (uint)id, data, 1000000);
            // On writes the empty-queue code is reported as TimeoutException.
            if (errorCode == HTX_ERROR_EMPTY_QUEUE)
                throw new TimeoutException();
            if (errorCode != HTX_SUCCESS)
                throw new HiCOCANException(errorCode);
        }

        protected override void Dispose(bool disposing)
        {
            // Closes channel then driver once; if either returns an error, Check throws before
            // disposed is set.
            if (!disposed)
            {
                Check(HiCOCANClose(0));
                Check(HiCOCANCloseDriver());
                disposed = true;
            }
            if (disposing)
                GC.SuppressFinalize(this);
        }
        ~HiCOCAN()
        {
            Dispose(false);
        }
    }
}
