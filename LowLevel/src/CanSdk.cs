/*
 * Wraps a CAN device driver behind the Can base class. The constructor opens a named device
 * handle, sets its bit rate and installs one standard-ID receive filter. Tx and Rx then send and
 * receive standard data frames through that handle, and Dispose or the finalizer closes it once.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace LowLevel
{
    class CanSdk : Can
    {
        /// <summary>
        /// Sentinel held in hCAN before the open and after a close; Dispose tests for it, so a
        /// second Dispose or a later finalizer skips closing.
        /// </summary>
        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        /// <summary>
        /// Driver result codes: 0 means success, and the transfer-timeout code maps to
        /// TimeoutException in Tx and to a false return in Rx.
        /// </summary>
        const int CAN_NO_ERROR = 0;
        const int CAN_ERR_TRANSFER_TIMEOUT = -12;
        [DllImport("cansdk.dll", SetLastError = true)]
        static extern IntPtr CANOpenHandle(string lpDevName);
        [DllImport("cansdk.dll", SetLastError = true)]
        static extern bool CANCloseHandle(IntPtr hCAN);
        [DllImport("cansdk.dll", SetLastError = true)]
        static extern uint CANSetBitRate(IntPtr hCAN, uint Bitrate);
        [DllImport("PInvoke.dll", SetLastError = true)]
        static extern IntPtr CANAddStandardDataFilter(IntPtr hCAN, uint ID, uint IDMask);
        [DllImport("PInvoke.dll", SetLastError = true)]
        static extern bool CANWriteStandardData(IntPtr hCAN, uint ID, byte[] pbyBuf, ushort wLen, out int lpiResult, uint dwTimeout);
        [DllImport("PInvoke.dll", SetLastError = true)]
        static extern bool CANRead(IntPtr hCAN, out uint ID, byte[] pbyBuf, ref ushort wLen, out int lpiResult, uint dwTimeout, out ushort timestamp);
        IntPtr hCAN = INVALID_HANDLE_VALUE;
        public CanSdk(string devName, int bitRate, int id, int idMask)
        {
            hCAN = CANOpenHandle(devName);
            // A failed open or filter install raises Win32Exception built from the last error the
            // native call recorded, which SetLastError = true makes available.
            if (hCAN == INVALID_HANDLE_VALUE)
                throw new Win32Exception();
            CANSetBitRate(hCAN, (uint)bitRate);
            if (CANAddStandardDataFilter(hCAN, (uint)id, (uint)idMask) == INVALID_HANDLE_VALUE)
            {
                throw new Win32Exception();
            }
        }
        public override void Tx(int id, byte[] data)
        {
            int errorCode;
            // Failure is reported in two layers. A false return is a call failure reported through
            // the last Win32 error, while a true return still carries the driver's own result code
            // in errorCode, checked below. The write timeout is fixed at 100.
            if (!CANWriteStandardData(hCAN, (uint)id, data, (ushort)data.Length, out errorCode, 100))
                throw new Win32Exception();
            if (errorCode == CAN_ERR_TRANSFER_TIMEOUT)
                throw new TimeoutException(); 
            if (errorCode != CAN_NO_ERROR)
                throw new CanSdkException(errorCode);
        }
        /// <summary>
        /// Returns false rather than throwing when the driver reports a transfer timeout, so
        /// callers can poll. id is assigned before the result check, so it is set even on timeout.
        /// data is filled in place, and its length is offered to the driver as the maximum frame
        /// length.
        /// </summary>
        public override bool Rx(out int id, byte[] data, int timeout)
        {
            uint tid;
            ushort dlc = (ushort)data.Length;
            int errorCode;
            ushort timestamp;
            if (!CANRead(hCAN, out tid, data, ref dlc, out errorCode, (uint)timeout, out timestamp))
                throw new Win32Exception();
            id = (int)tid;
            if (errorCode == CAN_ERR_TRANSFER_TIMEOUT)
                return false;
            if (errorCode != CAN_NO_ERROR)
                throw new CanSdkException(errorCode);
            return true;
        }
        protected override void Dispose(bool disposing)
        {
            // The handle is reset to INVALID_HANDLE_VALUE only after a successful close; a failing
            // close throws before base.Dispose runs.
            if (hCAN != INVALID_HANDLE_VALUE)
            {
                if (!CANCloseHandle(hCAN))
                    throw new Win32Exception();
                hCAN = INVALID_HANDLE_VALUE;
            }
            if (disposing)
                GC.SuppressFinalize(this);
            base.Dispose(disposing);
        }
        /// <summary>
        /// Finalizer path, which closes a handle that was never disposed explicitly.
        /// </summary>
        ~CanSdk()
        {
            Dispose(false);
        }
    }
}
