/*
 * Stands in for a CANopen node without hardware. Each Tx of an SDO request stores at most one
 * canned reply, and the next Rx hands it over once. Replies pass only when their id masked with
 * 0x780 equals the id given at construction. State follows a block download through NORMAL,
 * SEGMENT and END, but a new state set by Tx takes effect only when Rx consumes the reply. The
 * accepted requests cover every step CANopen.Flash issues, while uploads and writes to other
 * objects are refused with an abort.
 */
using System;

namespace LowLevel
{
    class CanSim : Can
    {
        const int SDOTX = 0x580;
        const int SDORX = 0x600;
        int ID;
        /// <summary>
        /// Block size granted at initiation and after each subblock, and also the sequence number
        /// at which a full subblock is acknowledged.
        /// </summary>
        const int BLKSIZE = 127;

        static ushort MAKEWORD(byte a, byte b)
        {
            return unchecked((ushort)(a | (b << 8)));
        }

        public CanSim(int id)
        {
            ID = id;
        }

        byte[] rxdata = new byte[8];

        public static bool TraceTxRx = false;

        public override void Tx(int canId, byte[] data)
        {
            // With TraceTxRx set, frames are logged as '>' plus the three-digit hex id and
            // dash-separated bytes, e.g. >605 40-0C-10-00-00-00-00-00.
            if (TraceTxRx) System.Diagnostics.Trace.WriteLine(string.Format(">{0:X3} {1}", canId, BitConverter.ToString(data, 0, data.Length)));
            // Only ids whose bits under 0x780 give 0x600 are handled; every other frame is
            // ignored.
            if ((canId & 0x780) == SDORX)
            {
                if (this.state == State.SEGMENT)
                {
                    // Bit 7 marks the last segment, after which only the end frame is accepted.
                    if ((data[0] & 0x80) != 0)
                    {
                        this.statePending = State.END;
                    }
                    // Segments are acknowledged only when the last one arrives or sequence number
                    // 127 fills the block. The others get no reply, so Rx finds nothing pending
                    // for them.
                    if ((data[0] & 0x80) != 0 || (data[0] & 0x7f) == 0x7f)
                    {
                        // Replies go to 0x580 plus the low seven bits of the request id, i.e. the
                        // same node.
                        this.rxcanId = SDOTX | (canId & 0x7f);
                        this.rxdata[0] = 0xa2;
                        // Echoes the received sequence number, which CANopen compares with the
                        // count it sent.
                        this.rxdata[1] = (byte)(data[0] & BLKSIZE);
                        this.rxdata[2] = BLKSIZE;
                    }
                    return;
                }
                if (this.state == State.END)
                {
                    // Accepts an end frame (top three bits 110 and bit 0 set) whatever unused
                    // count or checksum it carries; other frames in this state get no reply.
                    if ((data[0] & 0xe0) == 0xc0 && (data[0] & 0x01) == 0x01)
                    {
                        this.statePending = State.NORMAL;
                        this.rxcanId = SDOTX | (canId & 0x7f);
                        this.rxdata[0] = 0xa1;
                    }
                    return;
                }
                switch (data[0])
                {
                    // An expedited write is confirmed with 0x60 for any subindex of 0x6300 and for
                    // 0x6400 subindexes 1, 2, 4 and 5, and aborted otherwise.
                    case 0x22:
                        this.rxcanId = SDOTX | (canId & 0x7f);
                        switch (MAKEWORD(data[1], data[2]))
                        {
                            case 0x6300:
                                this.rxdata[0] = 0x60;
                                this.rxdata[1] = data[1];
                                this.rxdata[2] = data[2];
                                this.rxdata[3] = data[3];
                                break;
                            case 0x6400:
                                switch (data[3])
                                {
                                    case 0x01:
                                    case 0x02:
                                    case 0x04:
                                    case 0x05:
                                        this.rxdata[0] = 0x60;
                                        this.rxdata[1] = data[1];
                                        this.rxdata[2] = data[2];
                                        this.rxdata[3] = data[3];
                                        break;
                                    // An expedited write to subindex 3 is aborted along with
                                    // unknown subindexes.
                                    case 0x03:
                                    default:
                                        this.rxdata[0] = 0x80;
                                        this.rxdata[1] = data[1];
                                        this.rxdata[2] = data[2];
                                        this.rxdata[3] = data[3];
                                        this.rxdata[4] = (byte)0x0b;
                                        this.rxdata[5] = (byte)0;
                                        this.rxdata[6] = (byte)0x09;
                                        this.rxdata[7] = (byte)0x06;
                                        break;
                                }
                                break;
                            default:
                                this.rxdata[0] = 0x80;
                                this.rxdata[1] = data[1];
                                this.rxdata[2] = data[2];
                                this.rxdata[3] = data[3];
                                // Bytes 00 00 00 08 form abort code 0x08000000, which
                                // CANopenException reports as General error.
                                this.rxdata[4] = (byte)0;
                                this.rxdata[5] = (byte)0;
                                this.rxdata[6] = (byte)0;
                                this.rxdata[7] = (byte)0x08;
                                break;
                        }
                        break;
                    // Every upload is aborted, so against the simulator CANopen.SdoUpload always
                    // throws CANopenException and Ensure returns false.
                    case 0x40:
                        this.rxcanId = SDOTX | (canId & 0x7f);
                        this.rxdata[0] = 0x80;
                        this.rxdata[1] = data[1];
                        this.rxdata[2] = data[2];
                        this.rxdata[3] = data[3];
                        this.rxdata[4] = (byte)0;
                        this.rxdata[5] = (byte)0;
                        this.rxdata[6] = (byte)0;
                        this.rxdata[7] = (byte)0x08;
                        break;
                    case 0xc6:
                        this.rxcanId = SDOTX | (canId & 0x7f);
                        ushort index = MAKEWORD(data[1], data[2]);
                        // Block download is granted only for index 0x6400, with block size
                        // BLKSIZE; the move to SEGMENT waits until the reply is read.
                        if (index == 0x6400)
                        {
                            this.rxdata[0] = 0xa4;
                            this.rxdata[1] = data[1];
                            this.rxdata[2] = data[2];
                            this.rxdata[3] = data[3];
                            this.rxdata[4] = (byte)BLKSIZE;
                            this.statePending = State.SEGMENT;
                        }
                        else
                        {
                            this.rxdata[0] = 0x80;
                            this.rxdata[1] = data[1];
                            this.rxdata[2] = data[2];
                            this.rxdata[3] = data[3];
                            this.rxdata[4] = (byte)0;
                            this.rxdata[5] = (byte)0;
                            this.rxdata[6] = (byte)0;
                            this.rxdata[7] = (byte)0x08;
                        }
                        break;
                    default:
                        // Any other command byte in the normal state makes Tx throw.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private enum State
        {
            NORMAL,
            SEGMENT,
            END,
        }

        /// <summary>
        /// state decides how the next request is read, and Rx copies statePending into it.
        /// </summary>
        State state, statePending;
        /// <summary>
        /// Id of the pending reply. 0 means none, which fails the mask test in Rx for a nonzero ID.
        /// </summary>
        int rxcanId;

        /// <summary>
        /// Returns false at once, without waiting for the timeout, when no response for this id
        /// (any node) is pending.
        /// </summary>
        public override bool Rx(out int canId, byte[] data, int timeout)
        {
            if (((canId = this.rxcanId) & 0x780) != this.ID)
            {
                return false;
            }
            // data may be at most 8 bytes long; a longer buffer makes Array.Copy throw.
            Array.Copy(rxdata, data, data.Length);
            // Clearing the id means each reply is delivered only once.
            this.rxcanId = 0;
            this.state = this.statePending;
            if (TraceTxRx) System.Diagnostics.Trace.WriteLine(string.Format("<{0:X3} {1}", canId, BitConverter.ToString(data, 0, data.Length)));
            return true;
        }
    }
}
