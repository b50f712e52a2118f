/*
 * Fixed UInt16 codes, zero through three, that number the peripheral types.
 */
using System;

namespace SverkerDLL.CANOpen
{
    class PeripheralType
    {
        public const UInt16 BL = 0;
        public const UInt16 VG = 1;
        public const UInt16 CG = 2;
        public const UInt16 IO = 3;
    }
}
