/*
 * Holds the options record passed to the Windows CE CreateMsgQueue call, laid out sequentially so
 * its fields match the native order.
 */
using System;
using System.Runtime.InteropServices;

namespace AutoExec.Logic
{
    [StructLayout(LayoutKind.Sequential)]
    public class MsgQueueOptions
    {
        public const int MSGQUEUE_NOPRECOMMIT = 0;
        public const int MSGQUEUE_ALLOW_BROKEN = 2;

        public int dwSize;
        public int dwFlags;
        public int dwMaxMessages;
        public int cbMaxMessage;
        public int bReadAccess;

        public MsgQueueOptions(int MaxMsgs, int MsgSize, bool readAccess)
        {
            // The native side reads dwSize to learn the record length, so it is taken from the
            // marshaled layout.
            dwSize = Marshal.SizeOf(typeof(MsgQueueOptions));
            dwFlags = MSGQUEUE_ALLOW_BROKEN;
            dwMaxMessages = MaxMsgs;
            cbMaxMessage = MsgSize;
            // true becomes 1 and false 0.
            bReadAccess = Convert.ToInt32(readAccess);
        }
    } 
}
