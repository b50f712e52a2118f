// Stands in for one of the instrument's boards on the CAN bus: a CANopen SDO server (expedited,
// segmented and block transfers) over the board's object dictionary, its boot loader and
// application, firmware download to 0x6400, and the heartbeat it produces.
using System;
using System.Collections.Generic;

namespace Boards
{
    partial class Board
    {
        const int SDOTX = 0x580;
        const int SDORX = 0x600;
        const int HEARTBEAT = 0x700;
        const int BLKSIZE = 127;

        internal readonly string Name;
        internal readonly int Type;
        internal readonly int Address;

        /// <summary>Power-on values from the data file: for both modes, the boot loader's, the application's.</summary>
        internal readonly Dictionary<int, byte[]> Common = new Dictionary<int, byte[]>();
        internal readonly Dictionary<int, byte[]> BootLoader = new Dictionary<int, byte[]>();
        internal readonly Dictionary<int, byte[]> Application = new Dictionary<int, byte[]>();
        /// <summary>Named delays in ms from the data file.</summary>
        internal readonly Dictionary<string, int> Delays = new Dictionary<string, int>();
        /// <summary>The IO board's meters (VM, AM) and the generator each one measures.</summary>
        internal readonly Dictionary<string, string> Wires = new Dictionary<string, string>();

        /// <summary>What the host wrote; read back before the power-on values.</summary>
        readonly Dictionary<int, byte[]> written = new Dictionary<int, byte[]>();

        /// <summary>False while the boot loader runs: it starts after power-on and after a reset.</summary>
        bool running;

        internal Board(string name, int type, int address)
        {
            Name = name;
            Type = type;
            Address = address;
        }

        internal static int Key(int index, int subindex)
        {
            return (index << 8) | (subindex & 0xff);
        }

        /// <summary>The boot loader answers as its address, the application as type * 16 + address.</summary>
        int NodeId
        {
            get { return running ? (Type << 4) | Address : Address; }
        }

        bool TryGet(int index, int subindex, out byte[] value)
        {
            int key = Key(index, subindex);
            return written.TryGetValue(key, out value)
                || (running ? Application : BootLoader).TryGetValue(key, out value)
                || Common.TryGetValue(key, out value);
        }

        int Get(int index, int subindex)
        {
            byte[] value;
            if (!TryGet(index, subindex, out value))
                return 0;
            byte[] four = new byte[4];
            Array.Copy(value, four, Math.Min(4, value.Length));
            return BitConverter.ToInt32(four, 0);
        }

        void Set(int index, int subindex, int value)
        {
            written[Key(index, subindex)] = BitConverter.GetBytes(value);
        }

        void Send(int canId, params byte[] data)
        {
            Bus.Transmit(canId, data);
        }

        #region SDO server

        enum Transfer { None, SegmentDownload, SegmentUpload, Block, BlockEnd }
        Transfer transfer;
        int tIndex, tSub, tSize, tToggle, tSeq;
        bool tCrc;
        List<byte> tData = new List<byte>();

        /// <summary>A frame on the bus; only the SDO requests to this node get an answer.</summary>
        internal void Receive(int canId, byte[] data)
        {
            if (canId == SDORX + NodeId)
            {
                byte[] frame = new byte[8];
                Array.Copy(data, frame, Math.Min(8, data.Length));
                Sdo(frame);
            }
            else
            {
                Heard(canId, data);
            }
        }

        void Answer(params byte[] data)
        {
            byte[] frame = new byte[8];
            Array.Copy(data, frame, data.Length);
            Send(SDOTX + NodeId, frame);
        }

        void Abort(int index, int subindex, uint code)
        {
            transfer = Transfer.None;
            Answer(0x80, (byte)index, (byte)(index >> 8), (byte)subindex,
                (byte)code, (byte)(code >> 8), (byte)(code >> 16), (byte)(code >> 24));
        }

        void Sdo(byte[] d)
        {
            int cmd = d[0];
            int index = d[1] | (d[2] << 8);
            int sub = d[3];
            if (cmd == 0x80)
            {
                transfer = Transfer.None;
                return;
            }
            if (transfer == Transfer.Block)
            {
                BlockSegment(d);
                return;
            }
            if (transfer == Transfer.BlockEnd)
            {
                BlockEnd(d);
                return;
            }
            switch (cmd >> 5)
            {
                case 0: // download segment
                    if (transfer != Transfer.SegmentDownload || ((cmd >> 4) & 1) != tToggle)
                    {
                        Abort(tIndex, tSub, 0x05030000);
                        return;
                    }
                    int n = 7 - ((cmd >> 1) & 7);
                    for (int i = 0; i < n; i++) tData.Add(d[1 + i]);
                    Answer((byte)(0x20 | (tToggle << 4)));
                    tToggle ^= 1;
                    if ((cmd & 1) != 0)
                    {
                        transfer = Transfer.None;
                        Store(tIndex, tSub, tData.ToArray());
                    }
                    return;
                case 1: // initiate download
                    if ((cmd & 2) != 0)
                    {
                        int size = (cmd & 1) != 0 ? 4 - ((cmd >> 2) & 3) : 4;
                        byte[] value = new byte[size];
                        Array.Copy(d, 4, value, 0, size);
                        Write(index, sub, value);
                    }
                    else if (Refuse(index, sub, new byte[0]) != 0)
                    {
                        Abort(index, sub, Refuse(index, sub, new byte[0]));
                    }
                    else
                    {
                        transfer = Transfer.SegmentDownload;
                        tIndex = index; tSub = sub; tToggle = 0; tData.Clear();
                        Answer(0x60, d[1], d[2], d[3]);
                    }
                    return;
                case 2: // initiate upload
                    Upload(index, sub);
                    return;
                case 3: // upload segment
                    if (transfer != Transfer.SegmentUpload || ((cmd >> 4) & 1) != tToggle)
                    {
                        Abort(tIndex, tSub, 0x05030000);
                        return;
                    }
                    int count = Math.Min(7, tData.Count);
                    byte[] seg = new byte[8];
                    tData.CopyTo(0, seg, 1, count);
                    tData.RemoveRange(0, count);
                    bool last = tData.Count == 0;
                    seg[0] = (byte)((tToggle << 4) | ((7 - count) << 1) | (last ? 1 : 0));
                    tToggle ^= 1;
                    if (last) transfer = Transfer.None;
                    Answer(seg);
                    return;
                case 6: // block download initiate
                    if ((cmd & 1) != 0)
                    {
                        Abort(index, sub, 0x05040001);
                        return;
                    }
                    if (index == 0x6400 && (running || image == null))
                    {
                        Abort(index, sub, 0x08000022);
                        return;
                    }
                    transfer = Transfer.Block;
                    tIndex = index; tSub = sub; tSeq = 1; tData.Clear();
                    tCrc = (cmd & 4) != 0;
                    tSize = (cmd & 2) != 0 ? BitConverter.ToInt32(d, 4) : -1;
                    Answer(0xa4, d[1], d[2], d[3], BLKSIZE);
                    return;
                default:
                    Abort(index, sub, 0x05040001);
                    return;
            }
        }

        void Upload(int index, int sub)
        {
            byte[] value;
            int computed;
            if (Computed(index, sub, out computed))
            {
                value = BitConverter.GetBytes(computed);
            }
            else if (!TryGet(index, sub, out value))
            {
                Abort(index, sub, 0x06020000);
                return;
            }
            if (value.Length <= 4)
            {
                // Always four bytes (0x43): the host's clients take no shorter answer.
                byte[] four = new byte[4];
                Array.Copy(value, four, value.Length);
                Answer(0x43, (byte)index, (byte)(index >> 8), (byte)sub, four[0], four[1], four[2], four[3]);
                return;
            }
            transfer = Transfer.SegmentUpload;
            tIndex = index; tSub = sub; tToggle = 0;
            tData.Clear();
            tData.AddRange(value);
            byte[] size = BitConverter.GetBytes(value.Length);
            Answer(0x41, (byte)index, (byte)(index >> 8), (byte)sub, size[0], size[1], size[2], size[3]);
        }

        /// <summary>
        /// A segment carries six data bytes, in bytes 2 to 7, as the host's block clients send
        /// them; byte 0 holds the sequence number and bit 7 for the last one.
        /// </summary>
        void BlockSegment(byte[] d)
        {
            int seq = d[0] & 0x7f;
            bool last = (d[0] & 0x80) != 0;
            if (seq == tSeq)
            {
                for (int i = 2; i < 8; i++) tData.Add(d[i]);
                tSeq++;
            }
            else
            {
                last = false;
            }
            if (last || seq == BLKSIZE)
            {
                Answer(0xa2, (byte)(tSeq - 1), BLKSIZE);
                tSeq = 1;
                if (last) transfer = Transfer.BlockEnd;
            }
        }

        void BlockEnd(byte[] d)
        {
            if ((d[0] & 0xe3) != 0xc1)
            {
                Abort(tIndex, tSub, 0x05040001);
                return;
            }
            int unused = (d[0] >> 2) & 7;
            tData.RemoveRange(tData.Count - unused, unused);
            if (tSize >= 0 && tSize != tData.Count)
            {
                Abort(tIndex, tSub, 0x06070010);
                return;
            }
            // The check word makes the 16-bit sum of all data words zero.
            int sum = d[1] | (d[2] << 8);
            for (int i = 0; i + 1 < tData.Count; i += 2) sum += tData[i] | (tData[i + 1] << 8);
            if (tCrc && (sum & 0xffff) != 0)
            {
                Abort(tIndex, tSub, 0x05040004);
                return;
            }
            transfer = Transfer.None;
            Answer(0xa1);
            Store(tIndex, tSub, tData.ToArray());
        }

        /// <summary>An expedited write; answers it, unless it is refused, then acts on it.</summary>
        void Write(int index, int sub, byte[] value)
        {
            uint refused = Refuse(index, sub, value);
            if (refused != 0)
            {
                Abort(index, sub, refused);
                return;
            }
            Answer(0x60, (byte)index, (byte)(index >> 8), (byte)sub);
            Store(index, sub, value);
        }

        #endregion

        #region Boot loader and application

        /// <summary>The flash image being downloaded: address of each word.</summary>
        SortedDictionary<int, ushort> image;
        int flashAddress;
        ushort[] flashBlock;

        /// <summary>Status bit 0 set: no valid application in flash.</summary>
        bool HasApplication
        {
            get
            {
                byte[] status;
                return !BootLoader.TryGetValue(Key(0x1002, 0), out status) || (status[0] & 1) == 0;
            }
        }

        /// <summary>An abort code for a write this board refuses, else 0.</summary>
        uint Refuse(int index, int sub, byte[] value)
        {
            if (index == 0x6400 && running)
                return 0x08000022;  // data cannot be stored in the present state
            if (index == 0x6400 && sub == 3)
                return 0x06010000;  // only by block download
            if (index == 0x6400 && (sub == 2 || sub == 4 || sub == 5) && image == null)
                return 0x08000022;
            if (index == 0x6301 && !running && !HasApplication)
                return 0x08000022;
            if (index == 0x100E && (BitConverter.ToInt32(Pad(value), 0) & ~0xff) != 0x56415200)
                return 0x06090030;  // the variant is written with its key only
            return 0;
        }

        static byte[] Pad(byte[] value)
        {
            byte[] four = new byte[4];
            Array.Copy(value, four, Math.Min(4, value.Length));
            return four;
        }

        void Store(int index, int sub, byte[] value)
        {
            int v = BitConverter.ToInt32(Pad(value), 0);
            switch (index)
            {
                case 0x6300: // reset: the boot loader starts
                    running = false;
                    transfer = Transfer.None;
                    Reset();
                    return;
                case 0x6301: // start the application
                    if (!running)
                    {
                        running = true;
                        Started();
                    }
                    return;
                case 0x100E: // variant, written with its key
                    Common[Key(0x100E, 0)] = BitConverter.GetBytes(v & 0xff);
                    return;
                case 0x6400:
                    Flash(sub, v, value);
                    break;
            }
            written[Key(index, sub)] = value;
            Written(index, sub, v);
        }

        /// <summary>
        /// 0x6400: 1 opens the download, 2 sets the address, 3 takes a block of words, 4 writes
        /// them at the address, 5 closes. The CRC read back then is the word that makes the 16-bit
        /// sum of the image zero: the boot loader's after 0x63FF was written, else the application's.
        /// </summary>
        void Flash(int sub, int v, byte[] value)
        {
            switch (sub)
            {
                case 1:
                    image = new SortedDictionary<int, ushort>();
                    break;
                case 2:
                    flashAddress = v;
                    break;
                case 3:
                    flashBlock = new ushort[value.Length / 2];
                    for (int i = 0; i < flashBlock.Length; i++)
                        flashBlock[i] = (ushort)(value[2 * i] | (value[2 * i + 1] << 8));
                    break;
                case 4:
                    if (flashBlock != null)
                        for (int i = 0; i < flashBlock.Length; i++)
                            image[flashAddress + i] = flashBlock[i];
                    flashBlock = null;
                    break;
                case 5:
                    int sum = 0;
                    foreach (ushort word in image.Values) sum += word;
                    int crc = -sum & 0xffff;
                    bool bootLoader = written.ContainsKey(Key(0x63FF, 0));
                    Common[Key(bootLoader ? 0x6302 : 0x6303, 0)] = BitConverter.GetBytes(crc);
                    if (!bootLoader)
                    {
                        byte[] status;
                        if (BootLoader.TryGetValue(Key(0x1002, 0), out status))
                            BootLoader[Key(0x1002, 0)] = BitConverter.GetBytes(BitConverter.ToInt32(status, 0) & ~1);
                    }
                    written.Remove(Key(0x63FF, 0));
                    image = null;
                    break;
            }
        }

        #endregion

        #region Heartbeat

        uint lastHeartbeat;

        /// <summary>Timed work: the heartbeat every 0x1017 ms while the application runs.</summary>
        internal void Tick(uint now)
        {
            int period = Get(0x1017, 0);
            if (running && period > 0 && now - lastHeartbeat >= (uint)period)
            {
                lastHeartbeat = now;
                Send(HEARTBEAT + NodeId, 0x05);
            }
            Timed(now);
        }

        #endregion
    }
}
