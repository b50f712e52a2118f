// Stands in for the instrument's boards on the CAN bus: what a generator or the IO board does
// beyond its dictionary. A generator measures what its active worksheet sets while its control
// mode is on; the IO board steps through the worksheets (timeouts, binary-input trips), sends
// them and its binary inputs as PDOs, closes the inputs the data file names ("delay IO BIn ms")
// that long after the outputs go on and opens them that long after they go off, as the relay
// under test would, and its meters read the
// generators the data file wires to them ("wire IO VM U1"). A board watching a heartbeat (0x1016)
// that stops sends an emergency frame.
using System;
using System.Collections.Generic;

namespace Boards
{
    partial class Board
    {
        const int EMCY = 0x80;
        const int IO = 3;

        /// <summary>Worksheet the board runs; 0 is outputs off.</summary>
        int worksheet;
        uint worksheetStart;
        /// <summary>When the worksheet times out or a trip moves on, and to which worksheet.</summary>
        long nextAt = -1;
        int nextWorksheet;
        bool tripped;
        /// <summary>IO board: binary inputs 1..4 in bits 1..4, and the inputs still to close (a
        /// positive bit) or open (its negative).</summary>
        int inputs;
        bool outputsOn;
        readonly List<KeyValuePair<uint, int>> inputChanges = new List<KeyValuePair<uint, int>>();
        uint lastMeter;
        uint lastHeard;
        bool heartbeatLost;

        /// <summary>A value the board measures or computes rather than stores.</summary>
        internal bool Computed(int index, int sub, out int value)
        {
            value = 0;
            if (!running)
                return false;
            if (Type == IO && index == 0x6000 && sub == 1)
            {
                // Read input 8-bit, the first (and only) eight inputs.
                value = inputs;
                return true;
            }
            if (sub != 0)
                return false;
            if (Type == IO)
            {
                switch (index)
                {
                    case 0x2200: case 0x2201: case 0x2202:
                        value = Measure("VM", index);
                        return true;
                    case 0x2208: case 0x2209: case 0x220A:
                        // With the micro resolution the host sets (0x2129 subindex 3) the
                        // ammeter reads a thousand times finer.
                        value = Measure("AM", index - 8) * (index != 0x220A && Get(0x2129, 3) != 0 ? 1000 : 1);
                        return true;
                    case 0x2210:
                        // How far the current lags the voltage, in 1/60 degree from 0 to 360
                        // degrees: below 180 the host tags cos φ inductive, above it capacitive.
                        Board vm = Wired("VM"), am = Wired("AM");
                        if (vm != null && am != null && vm.On && am.On)
                            value = ((vm.Get(0x200C, vm.worksheet) - am.Get(0x200C, am.worksheet)) % 21600 + 21600) % 21600;
                        return true;
                }
                return false;
            }
            bool on = On;
            switch (index)
            {
                case 0x2201:
                case 0x2209:
                    // Worksheet amplitudes are peak values; 1000/1414 gives the RMS, as the host reckons.
                    value = on ? (int)Math.Round(Get(0x2008, worksheet) * 1000.0 / 1414) : 0;
                    return true;
                case 0x2200:
                case 0x2208:
                    value = on ? Get(0x2000, worksheet) : 0;
                    return true;
                case 0x2202:
                case 0x220A:
                    value = on ? Get(0x200A, worksheet) : 0;
                    return true;
            }
            return false;
        }

        /// <summary>A generator puts out its active worksheet while its control mode is on.</summary>
        bool On
        {
            get { return running && Get(0x2101, 0) != 0 && worksheet != 0; }
        }

        /// <summary>A generator whose worksheet sets an amplitude.</summary>
        internal bool Generating
        {
            get { return running && Type != IO && worksheet != 0 && Get(0x2008, worksheet) != 0; }
        }

        /// <summary>The generator the IO board's meter (VM or AM) is wired to, or null.</summary>
        Board Wired(string meter)
        {
            string name;
            return Wires.TryGetValue(meter, out name) ? Bus.Find(name) : null;
        }

        /// <summary>What the meter reads: the wired generator's RMS (0x2201), DC (0x2200) or frequency (0x2202), else 0.</summary>
        int Measure(string meter, int index)
        {
            Board generator = Wired(meter);
            int value = 0;
            if (generator != null)
                generator.Computed(index, 0, out value);
            return value;
        }

        /// <summary>After a host write.</summary>
        void Written(int index, int sub, int value)
        {
            if (index == 0x2300 && Type == IO)
                Activate(value & 0xff, Bus.Now);
            else if (index == 0x2100 && Type != IO)
                worksheet = value;
            else if (index == 0x1016 && sub == 1)
            {
                lastHeard = Bus.Now;
                heartbeatLost = false;
            }
        }

        /// <summary>After a reset, the boot loader running: outputs off, no PDOs.</summary>
        void Reset()
        {
            worksheet = 0;
            nextAt = -1;
            inputs = 0;
            inputChanges.Clear();
        }

        /// <summary>After the application started.</summary>
        void Started()
        {
            lastHeard = Bus.Now;
        }

        /// <summary>
        /// A transmit PDO's COB-ID, or -1 while it is off: this firmware takes bit 31 set in
        /// subindex 1 of 0x1800.. as on.
        /// </summary>
        int Pdo(int parameter)
        {
            int cobId = Get(parameter, 1);
            return running && (cobId & unchecked((int)0x80000000)) != 0 ? cobId & 0x7ff : -1;
        }

        void SendPdo(int parameter, int low, uint high)
        {
            int cobId = Pdo(parameter);
            if (cobId < 0)
                return;
            byte[] data = new byte[8];
            Array.Copy(BitConverter.GetBytes(low), data, 4);
            Array.Copy(BitConverter.GetBytes(high), 0, data, 4, 4);
            Send(cobId, data);
        }

        /// <summary>A frame not addressed to this board's SDO server.</summary>
        void Heard(int canId, byte[] data)
        {
            if (!running)
                return;
            // A generator follows the IO board's worksheet on its receive PDO 1 (system state).
            if (Type != IO && data.Length > 0 && canId == Pdo(0x1400))
            {
                worksheet = data[0];
                Set(0x2100, 0, worksheet);
            }
            int watched = Get(0x1016, 1);
            if (watched != 0 && canId == HEARTBEAT + ((watched >> 16) & 0x7f))
            {
                lastHeard = Bus.Now;
                heartbeatLost = false;
            }
        }

        /// <summary>
        /// IO board: a worksheet starts; its timeout (0x2049, µs, negative: none) leads to 0x204A.
        /// Leaving worksheet 0 sets the relay's inputs going, worksheet 0 opens them.
        /// </summary>
        void Activate(int ws, uint now)
        {
            worksheet = ws;
            worksheetStart = now;
            tripped = false;
            nextAt = -1;
            byte[] timeout;
            if (ws != 0 && TryGet(0x2049, ws, out timeout) && BitConverter.ToInt32(Pad(timeout), 0) >= 0)
            {
                nextAt = now + BitConverter.ToInt32(Pad(timeout), 0) / 1000;
                nextWorksheet = Get(0x204A, ws);
            }
            SendPdo(0x1800, ws, now * 1000);
            SendPdo(0x1804, ws, now * 1000);
            if (ws == 0)
            {
                outputsOn = false;
                inputChanges.Clear();
                if (inputs != 0)
                    Inputs(0, now);
            }
            else
                Follow(now);
        }

        /// <summary>
        /// IO board: the relay under test closes the inputs the data file names that long after a
        /// generator's worksheet puts out an amplitude, and opens them that long after none does.
        /// </summary>
        void Follow(uint now)
        {
            if (Bus.Generating() == outputsOn)
                return;
            outputsOn = !outputsOn;
            foreach (KeyValuePair<string, int> delay in Delays)
            {
                if (delay.Key.StartsWith("BI"))
                    inputChanges.Add(new KeyValuePair<uint, int>(now + (uint)delay.Value, (outputsOn ? 1 : -1) << int.Parse(delay.Key.Substring(2))));
            }
        }

        /// <summary>
        /// IO board: the inputs change. TPDO6 tells the change; with trips on (0x6005) a change the
        /// worksheet's masks name (0x2044 any, 0x2045 closing, 0x2046 opening, 0x2047 all closed)
        /// is a trip: TPDO2, then worksheet 0x2040 after 0x2041 µs.
        /// </summary>
        void Inputs(int value, uint now)
        {
            int changed = inputs ^ value;
            inputs = value;
            SendPdo(0x1805, value | (changed << 8), now * 1000);
            if (worksheet == 0 || tripped || Get(0x6005, 0) == 0)
                return;
            int trip = changed & (Get(0x2044, worksheet) | (value & Get(0x2045, worksheet)) | (~value & Get(0x2046, worksheet)));
            int all = Get(0x2047, worksheet);
            if (all != 0 && (value & all) == all)
                trip |= all;
            trip &= 0x1e;
            if (trip == 0)
                return;
            tripped = true;
            SendPdo(0x1801, value | (trip << 8), now * 1000);
            byte[] next;
            if (TryGet(0x2040, worksheet, out next))
            {
                nextWorksheet = BitConverter.ToInt32(Pad(next), 0);
                nextAt = now + Math.Max(0, Get(0x2041, worksheet)) / 1000;
            }
        }

        void Timed(uint now)
        {
            if (!running)
                return;
            if (Type == IO)
            {
                for (int i = 0; i < inputChanges.Count; i++)
                {
                    if (inputChanges[i].Key <= now)
                    {
                        // Time stamps are the moments the changes were due, not the tick's.
                        KeyValuePair<uint, int> change = inputChanges[i];
                        inputChanges.RemoveAt(i--);
                        Inputs(change.Value > 0 ? inputs | change.Value : inputs & ~-change.Value, change.Key);
                    }
                }
                if (nextAt >= 0 && now >= nextAt)
                    Activate(nextWorksheet, (uint)nextAt);
                if (worksheet != 0)
                    Follow(now);
                // The meter (TPDO3) every 500 ms: voltage and current DC, RMS and frequency, the
                // phase (after the RMS values, which the host reckons S, P, Q ... from), and the inputs.
                if (now - lastMeter >= 500)
                {
                    lastMeter = now;
                    foreach (int key in new[] { Key(0x2200, 0), Key(0x2201, 0), Key(0x2202, 0), Key(0x2208, 0), Key(0x2209, 0), Key(0x220A, 0), Key(0x2210, 0), Key(0x6000, 1) })
                    {
                        int value;
                        Computed(key >> 8, key & 0xff, out value);
                        // As an SDO upload answer: the index in bytes 1 and 2, the subindex in byte 3.
                        SendPdo(0x1802, 0x43 | (key >> 8) << 8 | (key & 0xff) << 24, (uint)value);
                    }
                }
            }
            int watched = Get(0x1016, 1);
            if (watched != 0 && !heartbeatLost && now - lastHeard > (uint)(watched & 0xffff))
            {
                // Heartbeat of the watched node lost: worksheet, cause 4 (communication),
                // severity 2, and the CANopen error code 0x8130.
                heartbeatLost = true;
                Send(EMCY + NodeId, 0, (byte)worksheet, 4, 2, 0x30, 0x81, 0, 0);
            }
        }
    }
}
