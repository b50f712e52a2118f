/*
 * Wraps Windows CE message queue and window calls from coredll.dll behind static helpers. A queue
 * is created with CreatePdoQ, CreateWinQ or Create, which return a native handle as UInt32; the
 * read and write helpers take that handle and Close releases it. PdoQmsg and WinQmsg objects go
 * straight to the native calls as the message buffer, so a queue made for one type carries
 * messages of exactly that type's marshaled size. FindWinHandler and SendTrigger find a window by
 * title and post it a fixed message, and Wait4MultipleObjects blocks on several handles at once.
 */
using System;
using System.Runtime.InteropServices;

namespace AutoExec.Logic
{
    // simple P2P communication using WinCE message queues
    public class P2PQ
    {
        [DllImport("coredll.dll", EntryPoint = "CreateMsgQueue")]
        private static extern UInt32 CreateMsgQueue(string lpszName, MsgQueueOptions Options);

        [DllImport("coredll.dll", EntryPoint = "CloseMsgQueue")]
        private static extern bool CloseMsgQueue(UInt32 hMsgQ);

        [DllImport("coredll.dll", EntryPoint = "ReadMsgQueue")]
        private static extern bool ReadMsgQueue(UInt32 hMsgQ, byte[] lpBuffer, int cbBufferSize, out Int32 lpNumberOfBytesRead,
                                                Int32 dwTimeout, out Int32 pdwFlags);
        /// <summary>
        /// The same native ReadMsgQueue entry is declared three times with different buffer types,
        /// so a byte array, a PdoQmsg or a WinQmsg object can each serve as the buffer without
        /// manual copying.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ReadMsgQueue")]
        private static extern bool PdoReadMsgQueue(UInt32 hMsgQ, PdoQmsg pPdoMsg, int cbBufferSize, out Int32 lpNumberOfBytesRead,
                                                Int32 dwTimeout, out Int32 pdwFlags);

        [DllImport("coredll.dll", EntryPoint = "ReadMsgQueue")]
        private static extern bool WinReadMsgQueue(UInt32 hMsgQ, WinQmsg pWinMsg, int cbBufferSize, out Int32 lpNumberOfBytesRead,
                                                Int32 dwTimeout, out Int32 pdwFlags);


        [DllImport("coredll.dll", EntryPoint = "WriteMsgQueue")]
        private static extern bool WriteMsgQueue(UInt32 hMsgQ, byte[] lpBuffer, int cbDataSize, Int32 dwTimeout, Int32 dwFlags);

        [DllImport("coredll.dll", EntryPoint = "WriteMsgQueue")]
        private static extern bool PdoWriteMsgQueue(UInt32 hMsgQ, PdoQmsg pPdoMsg, int cbDataSize, Int32 dwTimeout, Int32 dwFlags);

        [DllImport("coredll.dll", EntryPoint = "WriteMsgQueue")]
        private static extern bool WinWriteMsgQueue(UInt32 hMsgQ, WinQmsg pWinMsg, int cbDataSize, Int32 dwTimeout, Int32 dwFlags);

        [DllImport("coredll.dll", EntryPoint = "FindWindow", SetLastError = true)]
        public static extern IntPtr FindWindow(string ClassName, string WindowTitle);

        [DllImport("coredll.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto)]
        private static extern bool PostMessage(UInt32 hWnd, UInt32 msg, UInt32 wp, UInt32 lp);

        [DllImport("coredll.dll", EntryPoint = "WaitForMultipleObjects")]
        private static extern Int32 WaitForMultipleObjects(UInt32 nCount, UInt32[] lpHandles, Boolean bWaitAll, UInt32 dwMilliseconds);
 

        public P2PQ() {}

        #region ________ External interface functions ________
        
        public static UInt32 Create(string q_name, ref MsgQueueOptions pMQOpts)
        {
            return CreateMsgQueue(q_name, pMQOpts);
        }

        /// <summary>
        /// Sets the maximum message size to the marshaled size of PdoQmsg, so each queue message
        /// holds exactly one PdoQmsg.
        /// </summary>
        public static UInt32 CreatePdoQ(string q_name, int Max_msgs, bool read_access)
        {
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
        /// Reads one message into the caller's PdoMsg object, waiting up to timeout_ms, and returns
        /// the native result; false means nothing was read within the wait or the call failed.
        /// </summary>
        public static bool ReadPdoQ(UInt32 hd, PdoQmsg PdoMsg, int timeout_ms)
        {
            int nob, flags;
            var stat = PdoReadMsgQueue(hd, PdoMsg, Marshal.SizeOf(PdoMsg), out nob, timeout_ms, out flags);
            // A successful read whose byte count differs from the struct size raises an exception
            // instead of returning a partly filled object.
            if (stat && (nob != Marshal.SizeOf(PdoMsg)))
                throw new Exception("Error: ReadPdoQ unexpected return size: " + nob);
            return stat;
        }

        public static bool ReadWinQ(UInt32 hd, WinQmsg WinMsg, int timeout_ms)
        {
            int nob, flags;
            var stat = WinReadMsgQueue(hd, WinMsg, Marshal.SizeOf(WinMsg), out nob, timeout_ms, out flags);
            // Applies the same size rule as ReadPdoQ, checked against WinQmsg.
            if (stat && (nob != Marshal.SizeOf(WinMsg)))
                throw new Exception("Error: ReadPdoQ unexpected return size: " + nob);
            return stat;
        }


 
        /// <summary>
        /// Writes with flags 0 and the caller's timeout, returning the native result.
        /// </summary>
        public static bool WritePdoQ(UInt32 hd, PdoQmsg PdoMsg, int timeout_ms)
        {
            return PdoWriteMsgQueue(hd, PdoMsg, Marshal.SizeOf(PdoMsg), timeout_ms, 0);
        }

        public static bool WriteWinQ(UInt32 hd, WinQmsg WinMsg, int timeout_ms)
        {
            return WinWriteMsgQueue(hd, WinMsg, Marshal.SizeOf(WinMsg), timeout_ms, 0);
        }

        public static bool ReadMessageQueue(UInt32 hq, byte[] buffer, int timeout_ms)
        {
            int nob, flags;
            // Offers the whole array as the buffer; the byte count actually read is discarded, so
            // callers cannot tell how much of the buffer was filled.
            return ReadMsgQueue(hq, buffer, buffer.Length, out nob, timeout_ms, out flags);
        }

        public static bool WriteMessageQueue(UInt32 hq, byte[] buffer, int length)
        {
            // Timeout 0, so the write does not wait for space in the queue.
            return WriteMsgQueue(hq, buffer, length, 0, 0);
        }

        public static UInt32 FindWinHandler(string WindowTitle)
        {
            // Passes a null class name so only the title is matched; the IntPtr handle is narrowed
            // to UInt32 for PostMessage.
            return (UInt32)FindWindow(null, WindowTitle).ToInt32();
        }
        public static void SendTrigger(UInt32 h_wnd)
        {
            // Posts a fixed message code and fixed parameters and returns without waiting for the
            // window to handle them; the result is discarded.
            PostMessage(h_wnd, 0x100, 134, 0x40000000);
        }

        public static Int32 Wait4MultipleObjects(UInt32 nCount, UInt32[] lpHandles, Boolean bWaitAll, UInt32 dwMilliseconds)
        {
            // Returns the native wait result unchanged, so the caller must interpret it.
            return WaitForMultipleObjects(nCount, lpHandles, bWaitAll, dwMilliseconds);
        }
        #endregion ________ External interface functions ________
    }
}
