/*
 * Packs and unpacks 11-bit CAN identifiers. Bits 10 to 7 hold the function code, and bits 6 to 0
 * hold the node ID, which NodeID splits into a 3-bit peripheral type (bits 6 to 4) and a 4-bit
 * instance (bits 3 to 0). For example, function code 12 with NodeID(1, 2) gives node 0x12 and
 * identifier 0x612, and decoding 0x612 returns 12, 1 and 2.
 */
using System;

namespace SuperSverker.logic.CANOpen
{
    public class CanID
    {
        private UInt32 canID;
        private UInt32 functionCode;
        private NodeID nodeid;

        public CanID(UInt32 value)
        {
            // Bits above the 11-bit range are dropped; FUNCCODE and NODEID are taken from the rest.
            canID = value & 0x7ff;
            functionCode = (canID >> 7) & 0x0f;
            nodeid = new NodeID((canID >> 4) & 0x07, canID & 0x0f);
        }

        /// <summary>
        /// The function code is shifted into bits 10 to 7; any part above 4 bits is lost to the
        /// 0x7ff mask.
        /// </summary>
        public CanID(UInt32 functioncode, NodeID nodeid)
        {
            functionCode = functioncode;
            this.nodeid = nodeid;
            canID = ((functionCode << 7 | nodeid.Value) & 0x7ff);
        }

        /// <summary>
        /// Each setter changes only its own field; the other two keep their earlier values and are
        /// not recomputed.
        /// </summary>
        public UInt32 VALUE
        {
            get
            {
                return canID;
            }
            set
            {
                canID = value;
            }
        }

        public UInt32 FUNCCODE
        {
            get
            {
                return functionCode;
            }
            set
            {
                functionCode = value;
            }
        }

        public NodeID NODEID
        {
            get
            {
                return nodeid;
            }
            set
            {
                nodeid = value;
            }
        }

        public UInt32 CAN_ID
        {
            get
            {
                return canID;
            }
        }
    }

    public class NodeID
    {
        private UInt32 nodeid;
        private UInt32 periphType;
        private UInt32 instance;

        public NodeID(UInt32 periphtype, UInt32 instanceNumber)
        {
            periphType = periphtype;
            instance = instanceNumber;
            // Example: NodeID(2, 4) gives (2 << 4) | 4 = 0x24. Inputs wider than 3 or 4 bits are
            // masked, not rejected.
            nodeid = ((periphType & 0x07) << 4 | instance & 0x0f) & 0x7f;
        }

        public UInt32 Value
        {
             get 
            {
                return nodeid;
            }
            set
            {
                nodeid = value;
            }
        }

        /// <summary>
        /// INSTANCE and PERIPHTYPE are derived from nodeid, so they follow the Value setter even
        /// though the stored constructor arguments do not.
        /// </summary>
        public UInt32 INSTANCE
        {
            get
            {
                return (nodeid) & 0x0f;
            }
        }

        public UInt32 PERIPHTYPE
        {
            get
            {
                return (nodeid >> 4) & 0x07;
            }
        }
    }

    class FunctionCode
    {
        public const UInt16 SYNC = 1;
        public const UInt16 TIME = 2;
        public const UInt16 TPDO1 = 3;
        public const UInt16 RPDO1 = 4;
        public const UInt16 TPDO2 = 5;
        public const UInt16 RPDO2 = 6;
        public const UInt16 TPDO3 = 7;
        public const UInt16 RPDO3 = 8;
        public const UInt16 TPDO4 = 9;
        public const UInt16 RPDO4 = 10;
        public const UInt16 SDOTX = 11;
        public const UInt16 SDORX = 12;
    }

    class PDOAdress
    {
        public const UInt16 TPDO1 = 0x199;
        public const UInt16 RPDO1 = 0x199;
    }
}
