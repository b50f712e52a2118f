/*
 * Wraps a named event from the Windows CE CreateEvent call in a WaitHandle, created manual-reset
 * and initially unsignalled, and implements waiting with WaitForSingleObject. The handle is closed
 * at most once, by Close, Dispose or the finalizer, after which it holds InvalidHandle.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.ComponentModel;

namespace LowLevel
{
    class SystemEvent : WaitHandle
    {
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bIntialState, string lpName);

        public SystemEvent(string name)
        {
            // A zero handle means creation failed, and the Win32Exception picks up the last error
            // recorded through the SetLastError import.
            if ((this.Handle = SystemEvent.CreateEvent(IntPtr.Zero, true, false, name)) == IntPtr.Zero)
            {
                throw new Win32Exception();
            }
        }

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern uint WaitForSingleObject(IntPtr hHandle, int dwMilliseconds);
        const uint WAIT_OBJECT_0 = 0x00000000;
        const uint WAIT_TIMEOUT = 0x00000102;
        const uint WAIT_FAILED = 0xFFFFFFFF;

        public override bool WaitOne()
        {
            // -1 is passed through as an infinite wait.
            return this.WaitOne(-1, false);
        }

        /// <summary>
        /// exitContext is ignored. Signalled gives true, a timeout gives false, a failure throws
        /// Win32Exception, and any other result throws a plain Exception.
        /// </summary>
        public override bool WaitOne(int millisecondsTimeout, bool exitContext)
        {
            uint dwResult = SystemEvent.WaitForSingleObject(this.Handle, millisecondsTimeout);
            switch (dwResult)
            {
                case WAIT_OBJECT_0:
                    return true;
                case WAIT_TIMEOUT:
                    return false;
                case WAIT_FAILED:
                    throw new Win32Exception();
                default:
                    throw new Exception();
            }
        }

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);

        protected override void Dispose(bool explicitDisposing)
        {
            if (this.Handle != InvalidHandle)
            {
                // Invalid handle can cause exception
                if (!SystemEvent.CloseHandle(this.Handle))
                {
                    throw new Win32Exception();
                }
                this.Handle = InvalidHandle;
            }

            // After an explicit dispose the finalizer no longer runs for this object.
            if (explicitDisposing)
                GC.SuppressFinalize(this);
            base.Dispose(explicitDisposing);

        }

        ~SystemEvent()
        {
            Dispose(false);
        }

        public override void Close()
        {
            this.Dispose(true);
        }
    }
}
