/*
 * Speaks the CANopen SDO protocol over one Can channel. Each request goes to 0x600 ORed with the
 * node id, and Rx is polled until a frame from 0x580 ORed with that node id answers it; other
 * frames are dropped. Expedited SdoDownload and SdoUpload move single 32-bit values, and
 * SdoBlockDownload sends a word array by initiate, subblocks and end, in that order. Ensure and
 * Flash chain these calls. A reply byte of 0x80 becomes a CANopenException with the abort code
 * from bytes 4 to 7, an Rx timeout becomes a TimeoutException, and any other unexpected reply
 * becomes a plain Exception.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Threading;

namespace LowLevel
{
    public class CANopen : IDisposable
    {
        // Tx: SDO(rx) request message consists of 
        //  CAN-ID = Base + Node-ID + Function Code
        // = 0x600 + 0x00 + 0x00
        public const int SDORX = 0x600; // 11-bit CAN id
        // Rx: SDO(tx) response message consists of 
        //  CAN-ID = Base + Node-ID + Function Code
        // = 0x580 + 0x00 + 0x00
        public const int SDOTX = 0x580; // 11-bit CAN id
        public static Action<string> Trace = null;

        Can can;

        public static void TraceLine(string format, params object[] args)
        {
            if (Trace != null) Trace(string.Format(format, args));
            if (Trace != null) Trace(Environment.NewLine);
        }

        /// <summary>
        /// Held by SdoDownload and SdoUpload across a whole request and its reply, so two threads
        /// cannot take each other's reply from the shared channel.
        /// </summary>
        object obj = new object(); // Used for locking.

        public CANopen(int bitRate)
        {
            can = Can.Create(bitRate, SDOTX, 0x780);
        }

        public void Tx(int canId, byte[] data)
        {
            can.Tx(canId, data);
        }

        #region SDO public interface

        /// <summary>
        /// Milliseconds per Can.Rx call, shared by all instances. Each dropped frame starts a new
        /// Rx with the full timeout, so the total wait for a reply can be longer.
        /// </summary>
        public static int Timeout = 100;

        public void SdoDownload(int nodeId, int index, int subindex, int value)
        {
            SdoDownload(nodeId, index, subindex, value, Timeout);
        }

        /// <summary>
        /// Expedited write of all four value bytes, lowest first: index 0x6400, subindex 2 and
        /// value 0x1234 give 22 00 64 02 34 12 00 00, sent on 0x605 for node 5.
        /// </summary>
        public void SdoDownload(int nodeId, int index, int subindex, int value, int timeout)
        {
            lock (this.obj)
            {
                byte[] txdata = new byte[8];
                txdata[0] = 0x22;
                txdata[1] = LOBYTE(LOWORD(index));
                txdata[2] = HIBYTE(LOWORD(index));
                txdata[3] = LOBYTE(LOWORD(subindex));
                txdata[4] = LOBYTE(LOWORD(value));
                txdata[5] = HIBYTE(LOWORD(value));
                txdata[6] = LOBYTE(HIWORD(value));
                txdata[7] = HIBYTE(HIWORD(value));
                can.Tx(CANopen.SDORX | nodeId, txdata);
                int rxcanId;
                byte[] rxdata = new byte[8];
                do
                {
                    // Replies are matched on id and index only, not on subindex.
                    if (!can.Rx(out rxcanId, rxdata, timeout)) throw new TimeoutException();
                }
                while (rxcanId != (CANopen.SDOTX | nodeId) || rxdata[1] != LOBYTE(LOWORD(index)) || rxdata[2] != HIBYTE(LOWORD(index)));
                // The abort code bytes are little-endian, so 00 00 00 08 gives 0x08000000.
                if (rxdata[0] == 0x80) throw new CANopenException(MAKELONG(MAKEWORD(rxdata[4], rxdata[5]), MAKEWORD(rxdata[6], rxdata[7])));
                if (rxdata[0] != 0x60) throw new Exception();
            }
        }

        /// <summary>
        /// Expedited read; a response that states its size (0x43, or 0x47 to 0x4F for fewer bytes)
        /// is accepted, and any other fails with a plain Exception.
        /// </summary>
        public int SdoUpload(int nodeId, int index, int subindex)
        {
            lock (this.obj)
            {
                try
                {
                    byte[] txdata = new byte[8];
                    txdata[0] = 0x40;
                    txdata[1] = LOBYTE(LOWORD(index));
                    txdata[2] = HIBYTE(LOWORD(index));
                    txdata[3] = LOBYTE(LOWORD(subindex));
                    can.Tx(CANopen.SDORX | nodeId, txdata);
                    int rxcanId;
                    byte[] rxdata = new byte[8];
                    do
                    {
                        if (!can.Rx(out rxcanId, rxdata, Timeout)) throw new TimeoutException();
                    }
                    while (rxcanId != (CANopen.SDOTX | nodeId) || rxdata[1] != LOBYTE(LOWORD(index)) || rxdata[2] != HIBYTE(LOWORD(index)));
                    if (rxdata[0] == 0x80) throw new CANopenException(MAKELONG(MAKEWORD(rxdata[4], rxdata[5]), MAKEWORD(rxdata[6], rxdata[7])));
                    if ((rxdata[0] & 0xF3) != 0x43) throw new Exception();
                    int value = MAKELONG(MAKEWORD(rxdata[4], rxdata[5]), MAKEWORD(rxdata[6], rxdata[7]));
                    // Bits 2 and 3 of the command byte give the number of bytes that hold no data.
                    int unused = (rxdata[0] >> 2) & 3;
                    // Zero unused bytes is handled separately because 1 << 32 on an int shifts by
                    // 0 in C#, which would make the mask 0. For command 0x4B, unused is 2 and the
                    // mask 0xFFFF keeps the low two bytes.
                    return unused == 0 ? value : value & ((1 << (8 * (4 - unused))) - 1);
                }
                catch (TargetInvocationException e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Reads object 0x100C subindex 0 from the primary node and returns true if it already
        /// equals type. Otherwise it writes 0 to 0x6300 (type 0) or 0x6301 (any other type) on the
        /// secondary node, blocks for 2 s and reads again. With type 0 the read goes to nodeId
        /// &amp; 0x0F and the write to nodeId; other types swap the two. Example: nodeId 0x12 with
        /// type 0 reads from node 0x02 and writes to node 0x12. Timeouts and aborts at either stage
        /// give false, and other exceptions propagate.
        /// </summary>
        public bool Ensure(int nodeId, int type)
        {
            int otherNodeId = nodeId & 0x0f;
            int primaryNodeId = type == 0 ? otherNodeId : nodeId;
            int secondaryNodeId = type == 0 ? nodeId : otherNodeId;
            int index = type == 0 ? 0x6300 : 0x6301;

            try
            {
                if (SdoUpload(
                    primaryNodeId, 0x100C, 0) == type) return true;
            }
            catch (TimeoutException)
            {
            }
            catch (CANopenException)
            {
            }

            try
            {
                SdoDownload(
                    secondaryNodeId, index, 0, 0);
                Thread.Sleep(2000);
                return SdoUpload(
                    primaryNodeId, 0x100C, 0) == type;
            }
            catch (TimeoutException)
            {
            }
            catch (CANopenException)
            {
            }
            return false;
        }

        /// <summary>
        /// Treats the int as four ASCII characters, most significant byte first. 0x41424300 has
        /// little-endian bytes 00 43 42 41, which reverse to ABC plus a NUL, and trimming NUL and
        /// '?' at both ends leaves ABC.
        /// </summary>
        public static string FromGQB(int value)
        {
            byte[] data = BitConverter.GetBytes(value);
            Array.Reverse(data);
            return Encoding.ASCII.GetString(data, 0, data.Length).Trim('\0', '?');
        }

        /// <summary>
        /// Subindex 0 gives the number of parts, and subindexes 1 to that count each give four
        /// characters in FromGQB order. A count of 3 therefore costs four uploads and yields up to
        /// 12 characters. NUL and '?' are trimmed only at the ends of the joined text, and a count
        /// of zero or less returns an empty string.
        /// </summary>
        public string SdoGQBAUpload(int nodeId, int index)
        {
            StringBuilder builder = new StringBuilder();
            int count = this.SdoUpload(nodeId, index, 0);
            for (int i = 0; i < count; i++)
            {
                byte[] data = BitConverter.GetBytes(this.SdoUpload(nodeId, index, i+1));
                Array.Reverse(data);
                builder.Append(Encoding.ASCII.GetChars(data));
            }
            return builder.ToString().Trim('\0', '?');
        }

        /// <summary>
        /// The node is told wordCount * 2 bytes. Each subblock reports three words per segment
        /// sent, so n can overshoot wordCount, and the surplus times two goes to the end frame. For
        /// 4 words, one subblock of two segments returns 6, and the end frame states 4 unused
        /// bytes.
        /// </summary>
        public void SdoBlockDownload(int nodeId, int index, int subindex, ushort[] words, int wordIndex, int wordCount)
        {
            int blksize = SdoBlockDownloadInitiate(nodeId, index, subindex, wordCount * 2);

            int n;
            for (n = 0; n < wordCount; )
            {
                n += SdoBlockDownloadSubblock(nodeId, words, n + wordIndex, wordCount - n, ref blksize);
            }

            SdoBlockDownloadEnd(nodeId, (n - wordCount) * 2, Checksum(words, wordIndex, wordCount));
        }

        /// <summary>
        /// Sums the words and returns the 16-bit two's complement, so words plus result add to 0
        /// modulo 0x10000; words 1 and 2 give 0xFFFD.
        /// </summary>
        private int Checksum(ushort[] words, int wordIndex, int wordCount)
        {
            int value = 0;
            while (wordCount-- > 0)
            {
                value += words[wordIndex++];
            }
            return -value & 0xffff;
        }

        /// <summary>
        /// Command 0xC6 carries the byte count in bytes 4 to 7. The reply must echo index and
        /// subindex and carry 0xA4, and its byte 4 is returned as the number of segments per
        /// subblock.
        /// </summary>
        private int SdoBlockDownloadInitiate(int nodeId, int index, int subindex, int size)
        {
            byte[] txdata = new byte[8];
            txdata[0] = 0xC6;
            txdata[1] = LOBYTE(LOWORD(index));
            txdata[2] = HIBYTE(LOWORD(index));
            txdata[3] = LOBYTE(LOWORD(subindex));
            txdata[4] = LOBYTE(LOWORD(size));
            txdata[5] = HIBYTE(LOWORD(size));
            txdata[6] = LOBYTE(HIWORD(size));
            txdata[7] = HIBYTE(HIWORD(size));
            can.Tx(SDORX | nodeId, txdata);
            int rxcanId;
            byte[] rxdata = new byte[8];
            do
            {
                if (!can.Rx(out rxcanId, rxdata, Timeout)) throw new TimeoutException();
            }
            while (rxcanId != (CANopen.SDOTX | nodeId) || rxdata[1] != LOBYTE(LOWORD(index)) || rxdata[2] != HIBYTE(LOWORD(index)) || rxdata[3] != LOBYTE(LOWORD(subindex)));
            if (rxdata[0] == 0x80) throw new CANopenException(MAKELONG(MAKEWORD(rxdata[4], rxdata[5]), MAKEWORD(rxdata[6], rxdata[7])));
            if (rxdata[0] != 0xa4) throw new Exception();
            return rxdata[4];
        }

        /// <summary>
        /// Sends up to blksize segments, each holding three words lowest byte first in bytes 2 to
        /// 7, while byte 0 holds the sequence number counted from 1. One reply is then awaited:
        /// 0xA2 with byte 1 equal to the last sequence number sent. Its byte 2 becomes the next
        /// block size through the ref parameter, and any other acknowledgement count throws
        /// NotImplementedException.
        /// </summary>
        private int SdoBlockDownloadSubblock(int nodeId, ushort[] words, int wordIndex, int wordCount, ref int blksize)
        {
            byte[] txdata = new byte[8];
            int n;
            for (n = 0; n < blksize && wordCount > 0; )
            {
                if (wordCount-- > 0)
                {
                    txdata[2] = LOBYTE(words[wordIndex]);
                    txdata[3] = HIBYTE(words[wordIndex]);
                    wordIndex++;
                }
                if (wordCount-- > 0)
                {
                    txdata[4] = LOBYTE(words[wordIndex]);
                    txdata[5] = HIBYTE(words[wordIndex]);
                    wordIndex++;
                }
                if (wordCount-- > 0)
                {
                    txdata[6] = LOBYTE(words[wordIndex]);
                    txdata[7] = HIBYTE(words[wordIndex]);
                    wordIndex++;
                }
                // Failed tests above still decrement wordCount, so it ends at 0 or below once the
                // words are used. With 4 words left, the first segment leaves 1 (c = 0) and the
                // second ends at -2 (c = 1), which sets bit 7 and gives byte 0x82.
                int c = wordCount > 0 ? 0 : 1;
                txdata[0] = (byte)((c << 7) | ++n);
                can.Tx(SDORX | nodeId, txdata);
            }
            byte[] rxdata = new byte[8];
            Array.Copy(txdata, rxdata, 8);
            int rxcanId;
            do
            {
                if (!can.Rx(out rxcanId, rxdata, Timeout)) throw new TimeoutException();
            }
            while (rxcanId != (CANopen.SDOTX | nodeId));
            if (rxdata[0] == 0x80) throw new CANopenException(MAKELONG(MAKEWORD(rxdata[4], rxdata[5]), MAKEWORD(rxdata[6], rxdata[7])));
            if (rxdata[0] != 0xa2) throw new Exception();
            if (rxdata[1] != (byte)n) throw new NotImplementedException();
            blksize = rxdata[2];
            return n * 3;
        }

        /// <summary>
        /// n, the unused byte count, goes into bits 2 to 4, and bit 0 is set, so n = 4 gives
        /// command 0xD1. The checksum travels in bytes 1 and 2, and 0xA1 confirms.
        /// </summary>
        private void SdoBlockDownloadEnd(int nodeId, int n, int crc)
        {
            byte[] txdata = new byte[8];
            txdata[0] = (byte)(0xc0 | (n << 2) | 0x01);
            txdata[1] = LOBYTE(LOWORD(crc));
            txdata[2] = HIBYTE(LOWORD(crc));
            can.Tx(SDORX | nodeId, txdata);
            int rxcanId;
            byte[] rxdata = new byte[8];
            do
            {
                if (!can.Rx(out rxcanId, rxdata, Timeout)) throw new TimeoutException();
            }
            while (rxcanId != (CANopen.SDOTX | nodeId));
            if (rxdata[0] == 0x80) throw new CANopenException(MAKELONG(MAKEWORD(rxdata[4], rxdata[5]), MAKEWORD(rxdata[6], rxdata[7])));
            if (rxdata[0] != 0xa1) throw new Exception();
        }
        #endregion

        /// <summary>
        /// Little-endian helpers: MAKEWORD(0x34, 0x12) is 0x1234, MAKELONG(0x0000, 0x0800) is
        /// 0x08000000, and the LO/HI functions split values the same way.
        /// </summary>
        public static ushort MAKEWORD(byte a, byte b)
        {
            return unchecked((ushort)(a | (b << 8)));
        }

        public static int MAKELONG(ushort a, ushort b)
        {
            return unchecked((int)(a | (b << 16)));
        }
        public static ushort LOWORD(int l)
        {
            return unchecked((ushort)(l));
        }

        public static ushort HIWORD(int l)
        {
            return unchecked((ushort)(0xffff & (l >> 16)));
        }

        public static byte LOBYTE(ushort w)
        {
            return unchecked((byte)(w));
        }

        public static byte HIBYTE(ushort w)
        {
            return unchecked((byte)(0xff & (w >> 8)));
        }

        /// <summary>
        /// Closes the channel once and drops it, so repeat calls do nothing and any later Tx or SDO
        /// call meets a null channel.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing) // dispose-only, i.e. non-finalizable logic
            {
                if (this.can != null)
                {
                    if (disposing)
                    {
                        this.can.Close();
                    }
                }
                this.can = null;
            }
        }

        void IDisposable.Dispose()
        {
            this.Dispose(true);
        }

        public void Close()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Writes 0 to 0x6400 subindex 1. For each range it then sends the start address to
        /// subindex 2, block-downloads the cells to subindex 3 and writes subindex 4 with a 5 s
        /// reply timeout. Afterwards it writes subindex 5, then 0x6300 subindex 0. Before each
        /// range, progress gets the words done and image.Count; returning true stops at once,
        /// skipping the closing writes and the final progress call.
        /// </summary>
        public void Flash(int nodeId, F28069Memory image, Func<int, int, bool> progress)
        {
            int done = 0;
            SdoDownload(nodeId, 0x6400, 1, 0);
            foreach (Range<ushort> range in image.Ranges.Values)
            {
                if (progress != null && progress(done, image.Count)) return;
                SdoDownload(nodeId, 0x6400, 2, range.Start);
                SdoBlockDownload(nodeId, 0x6400, 3, range.Cells.ToArray(), 0, range.Cells.Count);
                SdoDownload(nodeId, 0x6400, 4, 0, 5000);
                done += range.Cells.Count;
            }
            SdoDownload(nodeId, 0x6400, 5, 0);
            SdoDownload(nodeId, 0x6300, 0, 0);
            if (progress != null) progress(image.Count, image.Count);
        }
    }
}
