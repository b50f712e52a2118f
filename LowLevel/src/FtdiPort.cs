/*
 * Wraps an FTDI device opened by serial number through the FTD2XX driver, set to 9600 baud, 8N1
 * and 400 ms timeouts. Each driver status other than FT_OK becomes an IOException. A read that
 * returns no bytes, or a short write, becomes a TimeoutException. ReadString repeats Read until
 * the string is complete or a timeout ends it early. The handle is released by Close, Dispose or
 * the finalizer, which is armed only once Open has run.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace LowLevel
{

    public class FtdiPort : IDisposable
    {
        /// <summary>
        /// Marks the closed state; IsOpen and Dispose compare the handle with it.
        /// </summary>
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        IntPtr ftHandle = INVALID_HANDLE_VALUE;
        const UInt32 FT_OPEN_BY_SERIAL_NUMBER = 1;
        const UInt32 FT_OK = 0;

        public string SerialNumber = String.Empty;

        [DllImport("FTD2XX.dll")]
        private static extern UInt32 FT_OpenEx(Byte[] pvArg1, UInt32 dwAttrsAndFlags, [Out] out IntPtr hTemplate);
        [DllImport("FTD2XX.dll")]
        private static extern UInt32 FT_Close(IntPtr ftHandle);
        [DllImport("FTD2XX.dll")]
        private static extern UInt32 FT_Read(IntPtr ftHandle, Byte[] lpBuffer, UInt32 dwBytesToRead, [Out] out UInt32 lpdwBytesReturned);
        [DllImport("FTD2XX.dll")]
        private static extern UInt32 FT_Write(IntPtr ftHandle, Byte[] lpBuffer, UInt32 dwBytesToWrite, [Out] out UInt32 lpdwBytesWritten);
        [DllImport("FTD2XX.dll")]
        private static extern UInt32 FT_SetBaudRate(IntPtr ftHandle, UInt32 dwBaudRate);
        [DllImport("FTD2XX.dll")]
        private static extern UInt32 FT_SetDataCharacteristics(IntPtr ftHandle, byte uWordLength, byte uStopBits, byte uParity);
        [DllImport("FTD2XX.dll")]
        private static extern UInt32 FT_SetFlowControl(IntPtr ftHandle, ushort usFlowControl, byte uXon, byte uXoff);
        [DllImport("FTD2XX.dll")]
        private static extern UInt32 FT_SetTimeouts(IntPtr ftHandle, UInt32 dwReadTimeout, UInt32 dwWriteTimeout);

        /// <summary>
        /// No handle exists yet, so the finalizer stays off until Open re-registers it.
        /// </summary>
        public FtdiPort()
        {
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// For example, a status of 2 from FT_Read throws "FT_Read: 2".
        /// </summary>
        private static void Assert(uint ftStatus, string message)
        {
            if (ftStatus != FT_OK)
            {
                throw new System.IO.IOException(String.Format("{0}: {1}", message, ftStatus));
            }
        }
        /// <summary>
        /// Resetting the handle after FT_Close makes later Close or Dispose calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (ftHandle != INVALID_HANDLE_VALUE)
            {
                FT_Close(ftHandle);
                ftHandle = INVALID_HANDLE_VALUE;
            }
            if (disposing)
            {
                GC.SuppressFinalize(this);
            }
        }
        ~FtdiPort()
        {
            Dispose(false);
        }
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        public virtual void Close()
        {
            Dispose(true);
        }

        public virtual bool IsOpen
        {
            get
            {
                return ftHandle != INVALID_HANDLE_VALUE;
            }
        }

        public virtual void Open()
        {
            // If FT_OpenEx fails, the exception is thrown before the finalizer is re-registered.
            Assert(FT_OpenEx(Encoding.ASCII.GetBytes(SerialNumber), FT_OPEN_BY_SERIAL_NUMBER, out ftHandle), "FT_OpenEx");
            GC.ReRegisterForFinalize(this);
            Assert(FT_SetBaudRate(ftHandle, 9600), "FT_SetBaudRate");
            Assert(FT_SetDataCharacteristics(ftHandle, 8, 0, 0), "FT_SetDataCharacteristics");
            Assert(FT_SetFlowControl(ftHandle, 0, 0, 0), "FT_SetFlowControl");
            // Both timeouts are 400 ms; a read that gets nothing in that time returns 0 bytes.
            Assert(FT_SetTimeouts(ftHandle, 400, 400), "FT_SetTimeout");
        }

        /// <summary>
        /// ASCII gives one char per byte, so the returned count equals the number of bytes read,
        /// which may be less than count.
        /// </summary>
        public virtual int Read(Char[] buffer, int offset, int count)
        {
            Byte[] bytes = new Byte[count];
            UInt32 bytesRead = 0;
            Assert(FT_Read(ftHandle, bytes, (UInt32)count, out bytesRead), "FT_Read");
            if (bytesRead == 0)
            {
                throw new TimeoutException("FT_Read");
            }
            return Encoding.ASCII.GetChars(bytes, 0, (int)bytesRead, buffer, offset);
        }
        /// <summary>
        /// A timeout propagates, and the result is the character's code.
        /// </summary>
        public virtual Int32 ReadChar()
        {
            Char[] buffer = new Char[1];
            Read(buffer, 0, 1);
            return Convert.ToInt32(buffer[0]);
        }
        /// <summary>
        /// For example, with length 10, a first Read of 6 and then a timeout, the result is a
        /// 6-character string; IOExceptions still propagate.
        /// </summary>
        public virtual String ReadString(int length)
        {
            Char[] buffer = new Char[length];
            int charsRead = 0;
            while (charsRead < length)
            {
                try
                {
                    charsRead += Read(buffer, charsRead, length - charsRead);
                }
                catch (TimeoutException)
                {
                    break;
                }
            }
            return new String(buffer, 0, charsRead);
        }

        public virtual void Write(String text)
        {
            Byte[] buffer = Encoding.ASCII.GetBytes(text);
            UInt32 bytesWritten = 0;
            Assert(FT_Write(ftHandle, buffer, (UInt32)buffer.Length, out bytesWritten), "FT_Write");
            // A partial write is reported as a timeout, not as an IOException.
            if (bytesWritten < buffer.Length)
            {
                throw new TimeoutException("FT_Write");
            }
        }
    }
}
