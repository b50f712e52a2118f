
/*
 * Does the same kind of flag editing as BiSetupHelper for the external timer's Start and Stop
 * inputs, but each input has two bits: an external one from ByteMask and an internal one from
 * InternalByteMask. The internal TRIP bit decides which of the two bits the NO, NC and CHG setters
 * write, and the NO, NC and CHG reads accept either bit. SetInternal moves TRIP and the first
 * active flag between the two positions.
 */
namespace SuperSverker.logic
{
    public static class ExtTimerBiSetupHelper
    {
        /// <summary>
        /// Start maps to 0x20 and Stop to 0x40. Any other type gives 0, so setting
        /// or clearing with it changes nothing and every check reads false.
        /// </summary>
        public static byte ByteMask(this ExtTimerBinaryInputType type)
        {
            byte mask = 0;
            if (type == ExtTimerBinaryInputType.Start)
                mask = 0x20;
            if (type == ExtTimerBinaryInputType.Stop)
                mask = 0x40;
            return mask;
        }

        /// <summary>
        /// Start maps to 0x01, and every other type, Stop included, maps to 0x80.
        /// </summary>
        public static byte InternalByteMask(this ExtTimerBinaryInputType type)
        {
            byte mask = 0;
            if (type == ExtTimerBinaryInputType.Start)
                mask = 0x01;
            else
                mask = 0x80;
            return mask;
        }

        /// <summary>
        /// VOLTAGE uses only the external bit; the internal bit is never consulted.
        /// </summary>
        public static bool IsVoltageActive(BiSetupWrapper setup, ExtTimerBinaryInputType type)
        {
            byte mask = type.ByteMask(); return ((setup.BiSetup.VOLTAGE_Mask & mask) == 0 ? false : true);
        }
        
        public static void SetVoltage(BiSetupWrapper setup, ExtTimerBinaryInputType type, bool isActive)
        {
            byte mask = type.ByteMask();
            if (isActive)
            {
                setup.BiSetup.VOLTAGE_Mask |= mask;
            }
            else
            {
                setup.BiSetup.VOLTAGE_Mask &= (byte)~mask;
            }
        }



        /// <summary>
        /// Tests the type's internal bit in whatever mask byte is passed in.
        /// </summary>
        private static bool IsInternalMaskActive(byte byteMask, ExtTimerBinaryInputType type)
        {
            byte mask = type.InternalByteMask();
            return ((byteMask & mask) == 0 ? false : true);
        }

        /// <summary>
        /// Internal mode comes from the internal TRIP bit: Start is internal when TRIP_Mask_ has
        /// 0x01, and Stop when it has 0x80.
        /// </summary>
        public static bool IsInternalActive(BiSetupWrapper setup, ExtTimerBinaryInputType type)
        {
            return IsTripActive(setup, type, true);
        }
        
        /// <summary>
        /// Moves the TRIP bit and the first active NO, NC or CHG flag between the external and
        /// internal bit. Example for Start with NO_Mask 0x20 and isActive true: TRIP
        /// gets 0x01 and loses 0x20, and NO_Mask becomes 0x01.
        /// </summary>
        public static void SetInternal(BiSetupWrapper setup, ExtTimerBinaryInputType type,  bool isActive)
        {
            byte mask = type.InternalByteMask();           
            
            // Order matters: the internal TRIP bit is written first, so the SetNo, SetNc and
            // SetChg calls in the clearing branch already see the new mode through
            // IsInternalActive.
            SetTrip(setup, type, isActive, true);   //set TRIP active only in internal BI
            // The external TRIP bit gets the opposite value, so for Start and Stop exactly one of
            // the two TRIP bits is set afterwards.
            SetTrip(setup, type, !isActive, false);
            if (isActive)
            {
                //relocate what is active to the internal flag
                if (IsNoActive(setup, type))
                {
                    // Only the first active flag, checked in the order NO, NC, CHG, is moved; any
                    // others keep their bits where they are.
                    SetNo(setup, type, false); //remove will also remove internal flag 
                    setup.BiSetup.NO_Mask |= mask; //set flag internal
                }
                else //try NC
                if (IsNcActive(setup, type))
                {
                    SetNc(setup, type, false); //remove will also remove internal flag 
                    setup.BiSetup.NC_Mask |= mask; //set flag internal
                }
                else
                    if (IsChgActive(setup, type))
                    {
                        // SetChg with false clears both CHG bits before the internal one is set.
                        SetChg(setup, type, false);
                        setup.BiSetup.CHG_Mask |= mask;
                    }                
                
            }
            else
            {
            // Reverse move: the internal bit is cleared and the Set call writes the external bit,
            // because the internal TRIP bit is already clear. Example for Stop with NO_Mask 0x00
            // and NC_Mask 0x80: NO is inactive, and NC_Mask becomes 0x00 and then 0x40.
            byte inverseMask = (byte)~mask;
            //if NO is active, remove flag and activate NO as nonInternal
            if (IsNoActive(setup, type))
            {
                setup.BiSetup.NO_Mask &= inverseMask;
                SetNo(setup, type, true);
            }
            else //try NC
              if (IsNcActive(setup, type))
              {
              setup.BiSetup.NC_Mask &= inverseMask;
              SetNc(setup, type, true);
              }
              else
                if (IsChgActive(setup, type))
                {
                    setup.BiSetup.CHG_Mask &= inverseMask;
                    SetChg(setup, type, true);
                }
            }
        }



        /// <summary>
        /// True if either bit is set. For example, Start with NO_Mask 0x01 reads true even though
        /// 0x20 is clear.
        /// </summary>
        public static bool IsNoActive(BiSetupWrapper setup, ExtTimerBinaryInputType type)
        {
            byte mask;
            mask = type.ByteMask();
            if ((setup.BiSetup.NO_Mask & mask) != 0) return true;

            mask = type.InternalByteMask();
            if ((setup.BiSetup.NO_Mask & mask) != 0) return true;
            return false;
        }

        public static void SetNo(BiSetupWrapper setup, ExtTimerBinaryInputType type, bool isActive)
        {
            if (isActive)
            {
                // Setting writes only one bit, chosen by IsInternalActive; clearing removes both,
                // so neither position keeps the flag.
                setup.BiSetup.NO_Mask |= (IsInternalActive(setup, type) ? type.InternalByteMask() : type.ByteMask());
            }
            else
            {
                // The byte cast keeps the low 8 bits of the inverted int, so 0x01 becomes 0xFE.
                setup.BiSetup.NO_Mask &= (byte)(~(type.InternalByteMask()));
                setup.BiSetup.NO_Mask &= (byte)(~(type.ByteMask()));
            }
        }

        public static bool IsNcActive(BiSetupWrapper setup, ExtTimerBinaryInputType type)
        {
            byte mask;
            mask = type.ByteMask();
            if ((setup.BiSetup.NC_Mask & mask) != 0) return true;

            mask = type.InternalByteMask();
            if ((setup.BiSetup.NC_Mask & mask) != 0) return true;
            return false;
        }

        public static void SetNc(BiSetupWrapper setup, ExtTimerBinaryInputType type, bool isActive)
        {
            if (isActive)
            {
                setup.BiSetup.NC_Mask |= (IsInternalActive(setup, type) ? type.InternalByteMask() : type.ByteMask());
            }
            else
            {
                setup.BiSetup.NC_Mask &= (byte)(~(type.InternalByteMask()));
                setup.BiSetup.NC_Mask &= (byte)(~(type.ByteMask()));
            }
        }

        /// <summary>
        /// Unlike the CHG read in BiSetupHelper, this one does not depend on any TRIP bit.
        /// </summary>
        public static bool IsChgActive(BiSetupWrapper setup, ExtTimerBinaryInputType type)
        {
            byte mask;
            mask = type.ByteMask();
            if ((setup.BiSetup.CHG_Mask & mask) != 0) return true;

            mask = type.InternalByteMask();
            if ((setup.BiSetup.CHG_Mask & mask) != 0) return true;
            return false;
        }

        public static void SetChg(BiSetupWrapper setup, ExtTimerBinaryInputType type, bool isActive)
        {
            if (isActive)
            {
                setup.BiSetup.CHG_Mask |= (IsInternalActive(setup, type) ? type.InternalByteMask() : type.ByteMask());
            }
            else
            {
                setup.BiSetup.CHG_Mask &= (byte)(~(type.InternalByteMask()));
                setup.BiSetup.CHG_Mask &= (byte)(~(type.ByteMask()));
            }
        }

        //isInternal is redundandt parameter since ExTimerBinaryInputType keeps this info but keeps method call more flexible
        public static bool IsTripActive(BiSetupWrapper setup, ExtTimerBinaryInputType type, bool isInternal)
        {
            // isInternal picks the mask. For Start, false tests 0x20 and true tests 0x01 in
            // TRIP_Mask_.
            byte mask;
            if (!isInternal)
            { mask = type.ByteMask(); return ((setup.BiSetup.TRIP_Mask_ & mask) == 0 ? false : true); }
            else
            { mask = type.InternalByteMask(); return ((setup.BiSetup.TRIP_Mask_ & mask) == 0 ? false : true); }
        }

        /// <summary>
        /// Only the chosen bit changes and the input's other TRIP bit is left alone, which is why
        /// SetInternal calls this twice.
        /// </summary>
        public static void SetTrip(BiSetupWrapper setup, ExtTimerBinaryInputType type, bool isActive, bool isInternal)
        {
             byte mask;
            if (!isInternal)
            { mask = type.ByteMask(); 
            if (isActive)
            {
                setup.BiSetup.TRIP_Mask_ |= mask;
            }
            else
            {
                setup.BiSetup.TRIP_Mask_ &= (byte)~mask;
            }

            }
            else
            { mask = type.InternalByteMask();
            if (isActive)
            {
                setup.BiSetup.TRIP_Mask_ |= mask;
            }
            else
            {
                setup.BiSetup.TRIP_Mask_ &= (byte)~mask;
            }
            }
        }
    }
}
