namespace SverkerDLL.CANOpen
{
    using System.Xml.Serialization;

    /// <summary>
    /// Function-code constants. SYNC and EMERGENCY share the value 0x1, so a switch over these
    /// codes cannot separate them.
    /// </summary>
    class FunctionCode
    {
        public const ushort SYNC = 0x1;
        public const ushort EMERGENCY = 0x1;
        public const ushort TIME = 0x2;
        public const ushort TPDO1 = 0x3;
        public const ushort RPDO1 = 0x4;
        public const ushort TPDO2 = 0x5;
        public const ushort RPDO2 = 0x6;
        public const ushort TPDO3 = 0x7;
        public const ushort RPDO3 = 0x8;
        public const ushort TPDO4 = 0x9;
        public const ushort RPDO4 = 0xA;
        public const ushort SDOTX = 0xB;
        public const ushort SDORX = 0xC;
        public const ushort TPDO5 = 0xD;
        public const ushort TPDO6 = 0xF;
    }

    /// <summary>
    /// TPDO1 and RPDO1 share the address 409.
    /// </summary>
    class PDOAdress
    {
        public const ushort TPDO1 = 409;
        public const ushort RPDO1 = 409;
    }
}
