/*
 * Base for the board-specific power handlers. Create picks one by the OEM info string and throws
 * NotImplementedException for any other board; Start begins watching and Stop disposes. Derived
 * classes raise OnButton and OnLoss from their own threads, so handlers run off the caller's
 * thread.
 */
using System;
using System.ComponentModel;

namespace LowLevel
{
    public abstract class Power : IDisposable
    {
        public abstract void Start();
        public abstract void Off();

        public static Power Create()
        {
            switch (SystemParameters.OemInfo)
            {
                case "Congatec QMX6":
                    return new Congatec_QMX6_Power();
                case "emtrion DIMM-MX53":
                    return new emtrion_DIMM_MX53_Power();
                default:
                    throw new NotImplementedException();
            }
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        void IDisposable.Dispose()
        {
            this.Dispose(true);
        }

        public void Stop()
        {
            this.Dispose(true);
        }

        public event CancelEventHandler Button;

        protected virtual void OnButton(CancelEventArgs e)
        {
            if (Button != null) Button(this, e);
            // Off runs unless a Button handler set Cancel to true.
            if (!e.Cancel) Off();
        }

        public event EventHandler Loss;

        protected virtual void OnLoss(EventArgs e)
        {
            if (Loss != null) Loss(this, e);
        }
    }
}
