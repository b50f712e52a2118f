/*
 * Watches two named system events, whose names come from the registry, and turns their signals
 * into the base class's Button and Loss notifications; Off switches the device off through the
 * power manager. Each pool thread holds the lock on its event for its whole polling loop. Dispose
 * therefore clears waiting first and then takes each lock, so an event is closed only after its
 * thread has seen the flag and left. That takes up to about 100 ms plus any handler still running.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Threading;
using System.ComponentModel;

namespace LowLevel
{
    class Congatec_QMX6_Power : Power
    {
        const int POWER_STATE_OFF = 0x00020000;

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int SetSystemPowerState(string psState, int StateFlags, int Options);

        public override void Start()
        {
            buttonEvent = new SystemEvent(Registry.GetValue(@"HKEY_LOCAL_MACHINE\Drivers\BuiltIn\PowerButton", "NamedEvent", null) as string);
            lossEvent = new SystemEvent(Registry.GetValue(@"HKEY_LOCAL_MACHINE\Drivers\BuiltIn\PowerLoss", "NamedEvent", null) as string);
            waiting = true;
            ThreadPool.QueueUserWorkItem(PowerButtonThread);
            ThreadPool.QueueUserWorkItem(LossThread);
        }

        public override void Off()
        {
            // A nonzero return from SetSystemPowerState counts as failure and becomes a
            // Win32Exception carrying the last error.
            if (Congatec_QMX6_Power.SetSystemPowerState(null, Congatec_QMX6_Power.POWER_STATE_OFF, 0) != 0) throw new Win32Exception();
        }

        SystemEvent buttonEvent;
        SystemEvent lossEvent;
        bool waiting;

        private void PowerButtonThread(object state)
        {
            lock (this.buttonEvent)
            {
                while (this.waiting)
                {
                    // The 100 ms wait bounds how long the loop takes to notice waiting turning
                    // false, and so how long Dispose blocks.
                    if (this.buttonEvent.WaitOne(100, false))
                    {
                        this.OnButton(new CancelEventArgs(false));
                    }
                }
            }
        }

        private void LossThread(object state)
        {
            lock (this.lossEvent)
            {
                while (this.waiting)
                {
                    if (this.lossEvent.WaitOne(100, false))
                    {
                        this.OnLoss(EventArgs.Empty);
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

                if (this.lossEvent != null)
                {
                    lock (this.lossEvent)
                    {
                        this.lossEvent.Close();
                    }
                    this.lossEvent = null;
                }
            }

            // shared cleanup logic
            base.Dispose(disposing);
        }
    }
}
