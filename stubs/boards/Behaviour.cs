// Stands in for the instrument's boards on the CAN bus: what a generator or the IO board does
// beyond its dictionary (measurements, worksheets, binary inputs, events).
using System;
using System.Collections.Generic;

namespace Boards
{
    partial class Board
    {
        /// <summary>A value the board measures or computes rather than stores.</summary>
        bool Computed(int index, int sub, out int value)
        {
            value = 0;
            return false;
        }

        /// <summary>After a host write.</summary>
        void Written(int index, int sub, int value)
        {
        }

        /// <summary>After a reset, the boot loader running.</summary>
        void Reset()
        {
        }

        /// <summary>After the application started.</summary>
        void Started()
        {
        }

        /// <summary>A frame not addressed to this board's SDO server.</summary>
        void Heard(int canId, byte[] data)
        {
        }

        void Timed(uint now)
        {
        }
    }
}
