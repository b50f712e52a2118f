/*
 * Defines two message records with the same three UInt32 fields in sequential layout, so both
 * marshal to 12 bytes and one can be copied into the other field by field.
 */
using System;
using System.Runtime.InteropServices;

namespace AutoExec.Logic
{
    [StructLayout(LayoutKind.Sequential)]
    public class PdoQmsg
    {
        public UInt32 cmd;
        public UInt32 MDL;
        public UInt32 MDH;

        public PdoQmsg() { }
        public PdoQmsg (uint cmd_in)
        {
            this.cmd = cmd_in;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public class WinQmsg
    {
        public UInt32 cmd;
        public UInt32 MDL;
        public UInt32 MDH;

        public WinQmsg() { }
        public WinQmsg(uint cmd_in)
        {
            this.cmd = cmd_in;
        }
        public WinQmsg(ushort cmd_h, ushort cmd_l)
        {
            // cmd_h fills the upper 16 bits and cmd_l the lower 16; for example cmd_h 0x0002 and
            // cmd_l 0x0005 give cmd 0x00020005.
            this.cmd = ((UInt32)cmd_h << 16) | cmd_l;
        }
        /// <summary>
        /// Copies all three fields from the given PdoQmsg.
        /// </summary>
        public WinQmsg(PdoQmsg PdoMsg)
        {
            this.cmd = PdoMsg.cmd;
            this.MDH = PdoMsg.MDH;
            this.MDL = PdoMsg.MDL;
        }
    }
}
