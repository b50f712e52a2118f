// Stands in for the instrument's boards on the CAN bus (voltage and current generators, the IO
// board) off Windows CE. LowLevel.Can.Create returns a BoardsCan for every channel when the
// environment variable CAN_BUS is "Boards.BoardsCan, Boards"; all channels of a process then share
// one bus with the boards listed in Boards.txt next to this assembly. With MULTIMETER_PORT set as
// well, the bus starts the multimeter's stand-in (stubs/multimeter) in the same process, on loopback
// at that port, reading the output of the generator that puts one out.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Boards
{
    /// <summary>
    /// One channel on the shared bus. It keeps the frames whose id matches id under idMask, as the
    /// controller's filter does, and drops the oldest when 256 are unread.
    /// </summary>
    public class BoardsCan : LowLevel.Can
    {
        readonly int id;
        readonly int idMask;
        readonly Queue<KeyValuePair<int, byte[]>> frames = new Queue<KeyValuePair<int, byte[]>>();

        public BoardsCan(int bitRate, int id, int idMask)
        {
            this.id = id;
            this.idMask = idMask;
            Bus.Open(this);
        }

        public override void Tx(int canId, byte[] data)
        {
            Bus.Send(this, canId, data);
        }

        /// <summary>
        /// Waits up to timeout ms (negative: without end) for a frame; data gets its bytes, and
        /// zeros past a short frame's end.
        /// </summary>
        public override bool Rx(out int canId, byte[] data, int timeout)
        {
            lock (frames)
            {
                int end = Environment.TickCount + timeout;
                while (frames.Count == 0)
                {
                    int left = end - Environment.TickCount;
                    if (timeout >= 0 && left <= 0)
                    {
                        canId = 0;
                        return false;
                    }
                    Monitor.Wait(frames, timeout < 0 ? Timeout.Infinite : left);
                }
                KeyValuePair<int, byte[]> frame = frames.Dequeue();
                canId = frame.Key;
                Array.Clear(data, 0, data.Length);
                Array.Copy(frame.Value, data, Math.Min(data.Length, frame.Value.Length));
                return true;
            }
        }

        internal void Deliver(int canId, byte[] data)
        {
            if (((canId ^ id) & idMask) != 0)
                return;
            lock (frames)
            {
                if (frames.Count >= 256)
                    frames.Dequeue();
                frames.Enqueue(new KeyValuePair<int, byte[]>(canId, (byte[])data.Clone()));
                Monitor.PulseAll(frames);
            }
        }

        protected override void Dispose(bool disposing)
        {
            Bus.Close(this);
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The bus of this process: the boards hear every frame a channel sends, and every channel
    /// hears what a board sends. A 10 ms tick drives the boards' timed work.
    /// </summary>
    static class Bus
    {
        static readonly object sync = new object();
        static readonly List<BoardsCan> channels = new List<BoardsCan>();
        static List<Board> boards;
        static Thread ticker;
        static Multimeter.Meter meter;
        static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>Milliseconds since the boards were powered; their PDOs stamp it in µs.</summary>
        internal static uint Now
        {
            get { return (uint)clock.ElapsedMilliseconds; }
        }

        internal static void Open(BoardsCan channel)
        {
            lock (sync)
            {
                if (boards == null)
                {
                    string dir = Path.GetDirectoryName(typeof(Bus).Assembly.Location);
                    boards = DataFile.Load(Path.Combine(dir, "Boards.txt"));
                    ticker = new Thread(Tick);
                    ticker.IsBackground = true;
                    ticker.Start();
                }
                channels.Add(channel);
                string port = Environment.GetEnvironmentVariable("MULTIMETER_PORT");
                if (meter == null && port != null)
                {
                    try
                    {
                        meter = new Multimeter.Meter(int.Parse(port), Measured);
                    }
                    catch (SocketException)
                    {
                        // The port is taken by another program of the run (Starter, whose bus opens
                        // at the power button, runs SuperSverker): the meter is that one's.
                    }
                }
            }
        }

        /// <summary>What the multimeter reads, in V or A, across the generator that puts out: its
        /// RMS (0x2201) output for an AC function, else its DC one (0x2200); 0 while none does.</summary>
        static double Measured(string function)
        {
            int index = function.EndsWith("AC") ? 0x2201 : 0x2200;
            lock (sync)
            {
                foreach (Board board in boards)
                {
                    int value;
                    // The IO board (type 3) measures rather than puts out.
                    if (board.Type != 3 && board.Computed(index, 0, out value) && value != 0)
                        return value / 1000.0;
                }
            }
            return 0;
        }

        internal static void Close(BoardsCan channel)
        {
            lock (sync)
            {
                channels.Remove(channel);
            }
        }

        internal static void Send(BoardsCan from, int canId, byte[] data)
        {
            lock (sync)
            {
                foreach (Board board in boards)
                {
                    board.Receive(canId, data);
                }
            }
        }

        /// <summary>The board of that name, or null; called with the bus lock held.</summary>
        internal static Board Find(string name)
        {
            return boards.Find(b => b.Name == name);
        }

        /// <summary>Whether a generator puts out an amplitude; called with the bus lock held.</summary>
        internal static bool Generating()
        {
            return boards.Exists(b => b.Generating);
        }

        /// <summary>A board's frame; called with the bus lock held.</summary>
        internal static void Transmit(int canId, byte[] data)
        {
            foreach (BoardsCan channel in channels)
            {
                channel.Deliver(canId, data);
            }
            foreach (Board board in boards)
            {
                board.Receive(canId, data);
            }
        }

        static void Tick()
        {
            while (true)
            {
                Thread.Sleep(10);
                lock (sync)
                {
                    foreach (Board board in boards)
                    {
                        board.Tick(Now);
                    }
                }
            }
        }
    }
}
