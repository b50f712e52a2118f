using System;

namespace LowLevel
{
    /// <summary>
    /// Base for the CAN channels; Create returns the simulator, or the bus CAN_BUS names, on
    /// anything but Windows CE, so the desktop needs no hardware.
    /// </summary>
    public abstract class Can : IDisposable
    {
        public abstract void Tx(int id, byte[] data);
        public abstract bool Rx(out int id, byte[] data, int timeout);

        /// <summary>
        /// id and idMask choose which received frames are kept; on Windows CE the board is picked
        /// by its OEM info string.
        /// </summary>
        public static Can Create(int bitRate, int id, int idMask)
        {
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                // CAN_BUS names a stand-in bus ("Namespace.Type, Assembly") that every channel
                // joins; without it each channel gets its own simulator.
                string bus = Environment.GetEnvironmentVariable("CAN_BUS");
                if (!string.IsNullOrEmpty(bus))
                    return (Can)Activator.CreateInstance(Type.GetType(bus, true), bitRate, id, idMask);
                return new CanSim(id);
            }
            switch (SystemParameters.OemInfo)
            {
                case "Congatec QMX6":
                    return new CanSdk("CAN1:", bitRate, id, idMask);
                case "emtrion DIMM-MX53":
                    return new CanSdk("MUX0:", bitRate, id, idMask);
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

        public void Close()
        {
            this.Dispose(true);
        }
    }
}
