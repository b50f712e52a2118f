/*
 * Wraps the Windows CE point-to-point message queue, window-message and wait calls from
 * coredll.dll, and defines the fixed-layout message records that travel through those queues. A
 * caller creates a queue with CreatePdoQ or CreateWinQ, which size each slot to exactly one
 * PdoQmsg or WinQmsg. It then moves whole records with the matching Read and Write methods and
 * releases the handle with Close. PdoQmsg and WinQmsg share the same three-word layout, so one can
 * be copied into the other. The byte helpers on WinQmsg convert between that layout and a
 * big-endian eight-byte array.
 */
using System;
using System.Runtime.InteropServices;
using SverkerDLL.CANOpen;

namespace P2pQueue
{
    // Msg queue options
    [StructLayout(LayoutKind.Sequential)]
    public class MsgQueueOptions
    {
        public const int MSGQUEUE_NOPRECOMMIT = 0;
        public const int MSGQUEUE_ALLOW_BROKEN = 2;
        /// <summary>
        /// The CE queue API needs the record's own byte size here; the constructor sets it from
        /// Marshal.SizeOf, which counts only the five int fields (20 bytes), not the constants.
        /// </summary>
        public int dwSize;
        public int dwFlags;
        public int dwMaxMessages;
        public int cbMaxMessage;
        public int bReadAccess;
        public MsgQueueOptions(int MaxMsgs, int MsgSize, bool readAccess)
        {
            dwSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(MsgQueueOptions));
            dwFlags = MSGQUEUE_ALLOW_BROKEN;
            dwMaxMessages = MaxMsgs;
            cbMaxMessage = MsgSize;
            // The flag is marshalled as a 0/1 int because the native structure holds a BOOL-sized
            // field rather than a managed bool.
            bReadAccess = Convert.ToInt32(readAccess);
        }
    }

    // PdoQmsg is a copy of CanmsgS but with a cmd field instead of flags. This is done in order to provide the same name on the
    // processor independent queue message element, as we cannot use the flags on the same way as they are used on other CAN
    // interfaces.
    [StructLayout(LayoutKind.Sequential)]
    public class PdoQmsg
    {
        /// <summary>
        /// Holds the CAN identifier in its low bits; GetCanId keeps the low 16 bits and CanPkg
        /// splits bits 0-10 into fields.
        /// </summary>
        public uint cmd;
        public uint MDL;
        public uint MDH;
        public PdoQmsg()
        {
        }
        public PdoQmsg(uint cmd_in)
        {
            cmd = cmd_in;
        }
        public PdoQmsg Clone()
        {
            return (PdoQmsg)this.MemberwiseClone();
        }
        public ushort GetCanId()
        {
            return (ushort)cmd;
        }
        /// <summary>
        /// Splits cmd and MDL into CANPackage fields, e.g. cmd 0x2B9 gives FUNCCODE 5 (bits 7-10),
        /// PERITYPE 3 (bits 4-6) and INSTANCENR 9 (bits 0-3). MDL 0x0110_0040 gives SERVICE 0x40
        /// (low byte), INDEX 0x1100 (bits 8-23) and SUBINDEX 0x01 (top byte).
        /// </summary>
        public CANPackage CanPkg()
        {
            CANPackage pkg = new CANPackage();
            pkg.DATA_HIGH = MDH;
            pkg.DATA_LOW = MDL;
            pkg.FUNCCODE = (ushort)((cmd & 0x780u) >> 7);
            pkg.PERITYPE = (ushort)(((cmd & 0x70u) >> 4));
            pkg.INSTANCENR = (ushort)(cmd & 0x0Fu);
            pkg.SERVICE = (ushort)(MDL & 0xff);
            pkg.INDEX = (ushort)((MDL & 0x00FFFF00) >> 8);
            pkg.SUBINDEX = (ushort)((MDL & 0xFF000000) >> 24);
            return pkg;
        }
    }
    
    // WinQmsg transports 64 bits of data. Order of PC transmitted bytes:
    // - MDL: byte0=MSB, byte3=LSB
    // - MDH: byte4=MSB, byte7=LSB
    [StructLayout(LayoutKind.Sequential)]
    public class WinQmsg
    {
        public uint cmd;
        public uint MDL;
        public uint MDH;
        public WinQmsg()
        {
        }
        public WinQmsg(uint cmd_in)
        {
            cmd = cmd_in;
        }
        public WinQmsg(ushort cmd_h, ushort cmd_l)
        {
            // Packs the two halves with cmd_h in the upper 16 bits, e.g. (0x0001, 0x0002) gives
            // 0x00010002; cmd_h() and cmd_l() undo this.
            cmd = (uint)cmd_h << 16 | cmd_l;
        }
        public ushort cmd_h()
        {
            return (ushort)(cmd >> 16);
        }
        public ushort cmd_l()
        {
            return (ushort)(cmd);
        }
        /// <summary>
        /// Packs bytes 0-3 into MDL and 4-7 into MDH with the first byte as most significant, e.g.
        /// {0x12,0x34,0x56,0x78} gives MDL 0x12345678. Arrays shorter than eight are zero-padded,
        /// longer ones are cut to eight, and a null array throws on bytes.Length.
        /// </summary>
        public void Bytes2WinQmsg(Byte[] bytes)
        {
            int length = bytes.Length;
            MDL = 0;
            MDH = 0;
            
            // Extract 8 first bytes in input-array.
            if (length > 8) length = 8;
            for (int ind = 0; ind < 8; ind++)
            {
                byte temp = ind<length?bytes[ind]:(byte)0;
                // The first three bytes are OR-ed in and shifted up, so the fourth lands in the
                // low byte without a final shift; MDH repeats this for bytes 4-7.
                if (ind < 3)
                {
                    MDL |= (uint)temp;
                    MDL <<= 8;
                }
                else if (ind == 3)
                {
                    MDL |= (uint)temp;
                }
                else if (ind < 7)
                {
                    MDH |= (uint)temp;
                    MDH <<= 8;
                }
                else
                {
                    MDH |= (uint)temp;
                }
            }
        }
        /// <summary>
        /// Inverse of Bytes2WinQmsg: fills each half from its last index backwards, taking the low
        /// byte each time, so MDL 0x12345678 becomes bytes 0x12,0x34,0x56,0x78.
        /// </summary>
        public byte[] WinQmsg2Bytes()
        {
            byte[] buffer = new byte[8];
            uint temp = MDL;
            for (int i = 3; i >= 0; i--)
            {
                buffer[i] = (byte)temp;
                temp >>= 8;
            }
            temp = MDH;
            for (int i = 3; i >= 0; i--)
            {
                buffer[i + 4] = (byte)temp;
                temp >>= 8;
            }
            return buffer;
        }
        /// <summary>
        /// Field-by-field copy; it works because PdoQmsg and WinQmsg carry the same three words in
        /// the same order.
        /// </summary>
        public WinQmsg(PdoQmsg PdoMsg)
        {
            cmd = PdoMsg.cmd;
            MDL = PdoMsg.MDL;
            MDH = PdoMsg.MDH;
        }
    }
    /// <summary>
    /// Has the same 12-byte size as WinQmsg (one uint and two floats), so it fits the slots of a
    /// queue made by CreateWinQ but reinterprets the two data words as floats.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class WinFloatQmsg
    {
        public uint cmd;
        public float MDL;
        public float MDH;
        public WinFloatQmsg()
        {
        }
        public WinFloatQmsg(uint cmd_in)
        {
            cmd = cmd_in;
        }

    }

    public class P2PQ
    {
        // Create
        [DllImport("coredll.dll", EntryPoint = "CreateMsgQueue")]
        private static extern UInt32 CreateMsgQueue(string  lpszName, MsgQueueOptions Options);

        // Close
        [DllImport("coredll.dll", EntryPoint = "CloseMsgQueue")]
        private static extern bool CloseMsgQueue(UInt32 hMsgQ);

        // Read
        [DllImport("coredll.dll", EntryPoint = "ReadMsgQueue")]
        private static extern bool ReadMsgQueue(UInt32 hMsgQ, byte[] lpBuffer, Int32 cbBufferSize, out Int32 lpNumberOfBytesRead, Int32 dwTimeout, out Int32 pdwFlags);

        /// <summary>
        /// These three entries bind the same native ReadMsgQueue to different managed signatures,
        /// so each message class is marshalled straight into the native buffer without a byte-array
        /// copy; the Write entries below do the same.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ReadMsgQueue")]
        private static extern bool PdoReadMsgQueue(uint hMsgQ, PdoQmsg pPdoMsg, int cbBufferSize, out int lpNumberOfBytesRead, int dwTimeout, out int pdwFlags);

        [DllImport("coredll.dll", EntryPoint = "ReadMsgQueue")]
        private static extern bool WinReadMsgQueue(uint hMsgQ, WinQmsg pWinMsg, int cbBufferSize, out int lpNumberOfBytesRead, int dwTimeout, out int pdwFlags);

        [DllImport("coredll.dll", EntryPoint = "ReadMsgQueue")]
        private static extern bool WinReadFloatMsgQueue(uint hMsgQ, WinFloatQmsg pWinMsg, int cbBufferSize, out int lpNumberOfBytesRead, int dwTimeout, out int pdwFlags);

        // Write
        [DllImport("coredll.dll", EntryPoint = "WriteMsgQueue", SetLastError = true)]
        private static extern bool WriteMsgQueue(uint hMsgQ, byte[] lpBuffer, int cbDataSize, int dwTimeout, int dwFlags);

        [DllImport("coredll.dll", EntryPoint = "WriteMsgQueue", SetLastError = true)]
        private static extern bool PdoWriteMsgQueue(uint hMsgQ, PdoQmsg pPdoMsg, int cbDataSize, int dwTimeout, int dwFlags);

        [DllImport("coredll.dll", EntryPoint = "WriteMsgQueue", SetLastError = true)]
        private static extern bool WinWriteMsgQueue(uint hMsgQ, WinQmsg pWinMsg, int cbDataSize, int dwTimeout, int dwFlags);

        [DllImport("coredll.dll", EntryPoint = "WriteMsgQueue", SetLastError = true)]
        private static extern bool WinWriteFloatMsgQueue(uint hMsgQ, WinFloatQmsg pWinMsg, int cbDataSize, int dwTimeout, int dwFlags);

		[DllImport("coredll.dll", EntryPoint = "FindWindow", SetLastError = true)]
		public static extern uint FindWindow(string ClassName, string WindowTitle);

        [DllImport("coredll.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto)]
        private static extern bool PostMessage(uint hWnd, uint msg, uint wp, uint lp);

        [DllImport("coredll.dll", EntryPoint = "WaitForMultipleObjects")]
        private static extern Int32 WaitForMultipleObjects(UInt32 nCount, UInt32[] lpHandles, Boolean bWaitAll, UInt32 dwMilliseconds);

        public P2PQ()
        {
        }
        /// <summary>
        /// The ref gives the caller nothing back; the options object goes to the native call
        /// unchanged and the returned handle is the only result.
        /// </summary>
        public static UInt32 Create(string q_name, ref MsgQueueOptions pMQOpts)
        {
            return CreateMsgQueue(q_name, pMQOpts);
        }
        public static UInt32 CreatePdoQ(string q_name, int Max_msgs, bool read_access)
        {
            // Each slot is sized to one PdoQmsg (12 bytes), which is what ReadPdoQ's size check
            // then expects on every read.
            MsgQueueOptions pMQOpts = new MsgQueueOptions(Max_msgs, Marshal.SizeOf(new PdoQmsg()), read_access);
            return CreateMsgQueue(q_name, pMQOpts);
        }
        public static UInt32 CreateWinQ(string q_name, int Max_msgs, bool read_access)
        {
            MsgQueueOptions pMQOpts = new MsgQueueOptions(Max_msgs, Marshal.SizeOf(new WinQmsg()), read_access);
            return CreateMsgQueue(q_name, pMQOpts);
        }
        public static bool Close(UInt32 hd)
        {
            return CloseMsgQueue(hd);
        }
        /// <summary>
        /// The message is read into the object passed in. A false return (timeout or failure) is
        /// passed straight through, and an exception is thrown only when a read succeeds but
        /// delivers a byte count other than the record size.
        /// </summary>
        public static bool ReadPdoQ(UInt32 hd, PdoQmsg PdoMsg, Int32 timeout_ms)
        {
            int numberOfBytesRead;
            int flags;
            bool retVal = PdoReadMsgQueue(hd, PdoMsg, Marshal.SizeOf(PdoMsg), out numberOfBytesRead, timeout_ms, out flags);
            if (retVal && numberOfBytesRead != Marshal.SizeOf(PdoMsg)) throw new Exception("Error: ReadPdoQ unexpected return size: " + numberOfBytesRead);
            return retVal;
        }
        public static bool ReadWinQ(UInt32 hd, WinQmsg WinMsg, Int32 timeout_ms)
        {
            int numberOfBytesRead;
            int flags;
            bool retVal = WinReadMsgQueue(hd, WinMsg, Marshal.SizeOf(WinMsg), out numberOfBytesRead, timeout_ms, out flags);
            if (retVal && numberOfBytesRead != Marshal.SizeOf(WinMsg)) throw new Exception("Error: ReadWinQ unexpected return size: " + numberOfBytesRead);
            return retVal;
        }
        public static bool ReadWinFloatQ(UInt32 hd, WinFloatQmsg WinMsg, Int32 timeout_ms)
        {
            int numberOfBytesRead;
            int flags;
            bool retVal = WinReadFloatMsgQueue(hd, WinMsg, Marshal.SizeOf(WinMsg), out numberOfBytesRead, timeout_ms, out flags);
            if (retVal && numberOfBytesRead != Marshal.SizeOf(WinMsg)) throw new Exception("Error: WinReadFloatMsgQueue, unexpected return size: " + numberOfBytesRead);
            return retVal;
        }
        public static bool WritePdoQ(UInt32 hd, PdoQmsg PdoMsg, Int32 timeout_ms)
        {
            return PdoWriteMsgQueue(hd, PdoMsg, Marshal.SizeOf(PdoMsg), timeout_ms, 0);
        }
        /// <summary>
        /// Passes flag 1, which the CE queue API defines as an alert message, instead of 0 as in
        /// WritePdoQ.
        /// </summary>
        public static bool WritePdoQAlert(UInt32 hd, PdoQmsg PdoMsg, Int32 timeout_ms)
        {
            return PdoWriteMsgQueue(hd, PdoMsg, Marshal.SizeOf(PdoMsg), timeout_ms, 1);
        }
        public static bool WriteWinQ(UInt32 hd, WinQmsg WinMsg, Int32 timeout_ms)
        {
            return WinWriteMsgQueue(hd, WinMsg, Marshal.SizeOf(WinMsg), timeout_ms, 0);
        }
        public static bool WriteWinFloatQ(UInt32 hd, WinFloatQmsg WinMsg, Int32 timeout_ms)
        {
            return WinWriteFloatMsgQueue(hd, WinMsg, Marshal.SizeOf(WinMsg), timeout_ms, 0);
        }
        public static bool WriteWinFloatQAlert(UInt32 hd, WinFloatQmsg WinMsg, Int32 timeout_ms)
        {
            return WinWriteFloatMsgQueue(hd, WinMsg, Marshal.SizeOf(WinMsg), timeout_ms, 1);
        }
        /// <summary>
        /// Reads up to buffer.Length bytes; the number actually read and the returned flags are
        /// discarded, so the caller cannot tell how much of the buffer was filled.
        /// </summary>
        public static bool ReadMessageQueue(UInt32 hq, byte[] buffer, Int32 timeout_ms)
        {
            int NumOfBytesRead;
            int Flags;
            return ReadMsgQueue(hq, buffer, buffer.Length, out NumOfBytesRead, timeout_ms, out Flags);
        }
        /// <summary>
        /// Uses a zero timeout and no flags, so the call returns at once instead of waiting for
        /// room in a full queue.
        /// </summary>
        public static bool WriteMessageQueue(uint hq, byte[] buffer, int length)
        {
            return WriteMsgQueue(hq, buffer, length, 0, 0);
        }
        public static UInt32 FindWinHandler(string WindowTitle)
        {
            // A null class name makes FindWindow match only on the title; the Win32 call returns 0
            // when no window matches.
            return FindWindow(null, WindowTitle);
        }
        public static void SendWinMsg(uint h_wnd, uint msg, uint wp, uint lp)
        {
            // Posts without waiting for the target window, and the PostMessage result is ignored.
            PostMessage(h_wnd, msg, wp, lp);
        }
        public static void SendTrigger(uint h_wnd)
        {
            // Posts one fixed message with fixed parameters through PostMessage; like SendWinMsg,
            // it does not wait and ignores the result.
            PostMessage(h_wnd, 0x0100, 134, 0x40000000);
        }
        public static Int32 Wait4MultipleObjects(UInt32 nCount, UInt32[] lpHandles, Boolean bWaitAll, UInt32 dwMilliseconds)
        {
            // Returns the raw native result, so the caller must interpret the signalled index,
            // timeout or failure value itself.
            return WaitForMultipleObjects(nCount, lpHandles, bWaitAll, dwMilliseconds);
        }
    }
}
