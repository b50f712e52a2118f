
/*
 * Reads and sets per-input flag bits in the BiSetup masks of a BiSetupWrapper for binary inputs 1
 * to 4. ByteMask gives each input its own bit. Each Is method tests that bit in one mask, and each
 * Set method ORs the bit in or clears it. The NO, NC and CHG reads depend on the same input's
 * TRIP_OnOff_Mask bit, while their setters write regardless of it.
 */
namespace SuperSverker.logic
{
    //helper für UI
    public static class BiSetupHelper
    {
        #region bit mask definitions
        /// <summary>
        /// Inputs 1 to 4 map to 0x02, 0x04, 0x08 and 0x10. Any other type gives 0, so its sets and
        /// clears change nothing, its tests read false, and IsChgActive reads true.
        /// </summary>
        public static ushort ByteMask(this BinaryInputType type)
        {
            ushort mask = 0;
            if (type == BinaryInputType.BinaryInput1)
                mask = 0x02;
            if (type == BinaryInputType.BinaryInput2)
                mask = 0x04;
            if (type == BinaryInputType.BinaryInput3)
                mask = 0x08;
            if (type == BinaryInputType.BinaryInput4)
                mask = 0x10;
            return mask;
        }
        #endregion



        public static bool IsVoltageActive(BiSetupWrapper setup, BinaryInputType type)
        {
            ushort mask = type.ByteMask(); return ((setup.BiSetup.VOLTAGE_Mask & mask) == 0 ? false : true);
        }
        
        public static void SetVoltage(BiSetupWrapper setup, BinaryInputType type, bool isActive)
        {
            ushort mask = type.ByteMask();
            if (isActive)
            {
                // The mask is at most 0x10, so the byte cast keeps every bit.
                setup.BiSetup.VOLTAGE_Mask |= (byte)mask;
            }
            else
            {
                // ~ on a ushort yields an int; the byte cast keeps the low 8 bits. For input 2,
                // 0x04 becomes 0xFB, which clears only that input's bit.
                setup.BiSetup.VOLTAGE_Mask &= (byte)~mask;
            }
        }

        #region NO NC CHG (are flags depending on TRIP_OnOff)

        /// <summary>
        /// Example for input 2 (0x04): TRIP_OnOff_Mask 0x04 and NO_Mask 0x06 give true; the same
        /// NO_Mask with TRIP_OnOff_Mask 0x00 gives false.
        /// </summary>
        public static bool IsNoActive(BiSetupWrapper setup, BinaryInputType type)
        {
            byte mask = (byte)type.ByteMask();
            if ((setup.BiSetup.TRIP_OnOff_Mask & mask) == 0x00)
                return false; //if trip is OFF, activation flag cannot be + do not update
            else
                return	((setup.BiSetup.NO_Mask & mask) == 0 ? false : true);
        }
            

        /// <summary>
        /// The setter ignores TRIP_OnOff_Mask. A bit written while trip is off stays stored and is
        /// reported again once trip is turned on.
        /// </summary>
        public static void SetNo(BiSetupWrapper setup, BinaryInputType type, bool isActive)
        {
            ushort mask = type.ByteMask();
            if (isActive)
            {
                setup.BiSetup.NO_Mask |= (byte)mask;
            }
            else
            {
                setup.BiSetup.NO_Mask &= (byte)~mask;
            }
        }

        public static bool IsNcActive(BiSetupWrapper setup, BinaryInputType type)
        {
            byte mask = (byte)type.ByteMask();
            if ((setup.BiSetup.TRIP_OnOff_Mask & mask) == 0x00)
                return false; //if trip is OFF, activation flag cannot be + do not update
            else
                return	((setup.BiSetup.NC_Mask & mask) == 0 ? false : true);
        }
            

        public static void SetNc(BiSetupWrapper setup, BinaryInputType type, bool isActive)
        {
            ushort mask = type.ByteMask();
            if (isActive)
            {
                setup.BiSetup.NC_Mask |= (byte)mask;
            }
            else
            {
                setup.BiSetup.NC_Mask &= (byte)~mask;
            }
        }

        /// <summary>
        /// Unlike NO and NC, CHG reads true while trip is off for the input, so with trip off the
        /// three flags read as CHG only.
        /// </summary>
        public static bool IsChgActive(BiSetupWrapper setup, BinaryInputType type)
        {
            byte mask = (byte)type.ByteMask();
            if ((setup.BiSetup.TRIP_OnOff_Mask & mask) == 0x00)
                return true;
            else
                return	((setup.BiSetup.CHG_Mask & mask) == 0 ? false : true);
        }
            

        public static void SetChg(BiSetupWrapper setup, BinaryInputType type, bool isActive)
        {
            ushort mask = type.ByteMask();
            if (isActive)
            {
                setup.BiSetup.CHG_Mask |= (byte)mask;
            }
            else
            {
                setup.BiSetup.CHG_Mask &= (byte)~mask;
            }
        }
        #endregion

        #region TRIP
        /// <summary>
        /// IsOn and SetSelected use TRIP_Mask_, while IsTripp and SetTrip use the separate
        /// TRIP_OnOff_Mask that gates NO, NC and CHG.
        /// </summary>
        public static bool IsOn(BiSetupWrapper setup, BinaryInputType type)
        {
            byte mask = (byte)type.ByteMask(); return ((setup.BiSetup.TRIP_Mask_ & mask) == 0 ? false : true);
        }

        public static void SetSelected(BiSetupWrapper setup, BinaryInputType type, bool isActive)
        {
            byte mask = (byte)type.ByteMask();
            if (isActive)
            {
                setup.BiSetup.TRIP_Mask_ |= mask;
            }
            else
            {
                setup.BiSetup.TRIP_Mask_ &= (byte)~mask;
            }
        }

        public static bool IsTripp(BiSetupWrapper setup, BinaryInputType type)
        {
            byte mask = (byte)type.ByteMask(); return ((setup.BiSetup.TRIP_OnOff_Mask & mask) == 0 ? false : true);
        }

        /// <summary>
        /// Turning trip off leaves the NO, NC and CHG bits in place; the Is methods simply stop
        /// reporting NO and NC.
        /// </summary>
        public static void SetTrip(BiSetupWrapper setup, BinaryInputType type, bool isActive)
        {
            byte mask = (byte)type.ByteMask();
            if (isActive)
            {
                setup.BiSetup.TRIP_OnOff_Mask |= mask;
            }
            else
            {
                setup.BiSetup.TRIP_OnOff_Mask &= (byte)~mask;
            }
        }
        #endregion TRIP

        #region AND
        /// <summary>
        /// AND does not depend on either TRIP mask.
        /// </summary>
        public static bool IsAndActive(BiSetupWrapper setup, BinaryInputType type)
        {
            byte mask = (byte)type.ByteMask(); return ((setup.BiSetup.AND_Mask & mask) == 0 ? false : true);
        }

        public static void SetAnd(BiSetupWrapper setup, BinaryInputType type, bool isActive)
        {
            byte mask = (byte)type.ByteMask();
            if (isActive)
            {
                setup.BiSetup.AND_Mask |= mask;
            }
            else
            {
                setup.BiSetup.AND_Mask &= (byte)~mask;
            }
        }
        #endregion

    }

}
