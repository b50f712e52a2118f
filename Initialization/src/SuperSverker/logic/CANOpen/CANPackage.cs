/*
 * Holds the fields of one CANopen message: function code, peripheral type, instance, SDO service,
 * dictionary index, subindex and two 32-bit data words. The properties only get and set the
 * matching fields, with no masking or checks. PeripheralType names the values used for the
 * peripheral-type field.
 */
using System;

namespace SuperSverker.logic.CANOpen
{
    public class CANPackage
    {

        private UInt16 funccode;
        private UInt16 peritype;
        private UInt16 instance;
        private UInt16 subidx;
        private UInt16 index;
        private UInt16 sdocode;
        private UInt32 dataHigh;
        private UInt32 dataLo;

        /// <summary>
        /// dataLo is not assigned here, but as a field it also starts at 0, so a new package is all
        /// zeros.
        /// </summary>
        public CANPackage()
        {
            funccode = 0;
            peritype = 0;
            instance = 0;
            subidx = 0;
            index = 0;
            sdocode = 0;
            dataHigh = 0;
        }

        public UInt16 FUNCCODE
        {
            set
            {
                funccode = value;
            }
            get
            {
                return funccode;
            }
        }

        public UInt16 PERITYPE
        {
            set
            {
                peritype = value;
            }
            get
            {
                return peritype;
            }
        }

        public UInt16 INSTANCENR
        {
            set
            {
                instance = value;
            }
            get
            {
                return instance;
            }
        }
 
        /// <summary>
        /// SERVICE is stored in sdocode.
        /// </summary>
        public UInt16 SERVICE
        {
            set
            {
                sdocode = value;
            }
            get
            {
                return sdocode;
            }
        }

        public UInt16 INDEX
        {
            set
            {
                index = value;
            }
            get
            {
                return index;
            }
        }

        public UInt16 SUBINDEX
        {
            set
            {
                subidx = value;
            }
            get
            {
                return subidx;
            }
        }

        /// <summary>
        /// The payload is split into two 32-bit words, DATA_HIGH and DATA_LOW, stored separately.
        /// </summary>
        public UInt32 DATA_HIGH
        {
            set
            {
                dataHigh = value;
            }
            get
            {
                return dataHigh;
            }
        }

        public UInt32 DATA_LOW
        {
            set
            {
                dataLo = value;
            }
            get
            {
                return dataLo;
            }
        }



    }

    /// <summary>
    /// These values fit in the 3 bits that NodeID keeps for the peripheral type; the
    /// SystemDictionary fallback uses types 1 to 3.
    /// </summary>
    class PeripheralType
    {
        public const UInt16 BL = 0;
        public const UInt16 VG = 1;
        public const UInt16 CG = 2;
        public const UInt16 IO = 3;
    }
}
