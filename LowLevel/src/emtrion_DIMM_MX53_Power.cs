/*
 * Watches one named event for the power button and switches the device off through a control call
 * to the GPIO driver. Start creates the event and queues a single polling pool thread. When the
 * event is signalled, OnButton runs and calls Off unless a handler cancels. Dispose clears waiting
 * and then waits for the event lock, which the thread holds for its whole loop, so the event is
 * closed only after polling has stopped.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Threading;

namespace LowLevel
{
    class emtrion_DIMM_MX53_Power : Power
    {
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);
        static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode, IntPtr lpInBuffer, int nInBufferSize, IntPtr lpOutBuffer, int nOutBufferSize, IntPtr lpBytesReturned, IntPtr lpOverlapped);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);

        public override void Start()
        {
            buttonEvent = new SystemEvent("PoffHandShakeEvent");
            waiting = true;
            ThreadPool.QueueUserWorkItem(PowerButtonThread);
        }

        public override void Off()
        {
            IntPtr hGPIO = CreateFile("GIO0:", 0, 0, IntPtr.Zero, 0, 0, IntPtr.Zero);
            // Throws a Win32Exception if opening GIO0:, the control call or closing the handle
            // fails, each checked in that order.
            if (hGPIO == INVALID_HANDLE_VALUE || !DeviceIoControl(hGPIO, unchecked((uint)0x04080002), IntPtr.Zero, 0, IntPtr.Zero, 0, IntPtr.Zero, IntPtr.Zero) || !CloseHandle(hGPIO)) throw new Win32Exception();

        }

        SystemEvent buttonEvent;
        bool waiting;

        private void PowerButtonThread(object state)
        {
            lock (this.buttonEvent)
            {
                while (this.waiting)
                {
                    // Polling every 100 ms means waiting turning false is noticed within about
                    // that time.
                    if (this.buttonEvent.WaitOne(100, false))
                    {
                        this.OnButton(new CancelEventArgs(false));
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) // dispose-only, i.e. non-finalizable logic
            {
                waiting = false;

                if (this.buttonEvent != null)
                {
                    lock (this.buttonEvent)
                    {
                        this.buttonEvent.Close();
                    }
                    this.buttonEvent = null;
                }
            }

            // shared cleanup logic
            base.Dispose(disposing);
        }
    }
}
