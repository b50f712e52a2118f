using System;

namespace SverkerDLL
{
    /// <summary>
    /// Contains generator setup information.
    /// </summary>
    public class GeneratorSetupCheck
    {
        public String NameId { get; set; }
        public GeneratorModeEnum ModeCurrent { get; set; }
        public GeneratorModeEnum ModeNext { get; set; }
        public bool IsEnabledCurrent { get; set; }
        public bool IsEnabledNext { get; set; }
        public bool IsSupplyCurrent { get; set; }
        public bool IsSupplyNext { get; set; }
        public bool IsACNext { get; set; }
        public bool IsACCurrent { get; set; }

        //True if setup is the same.
        public bool ModeIsEqual { get { return ModeCurrent.Equals(ModeNext); } }
        public bool IsEnabledEqual { get { return (IsEnabledCurrent.Equals(IsEnabledNext)); } }
        public bool IsSupplyEqual
        {
            get
            {
                bool retval=false;

                //Check only supply setup if IsSupply is the same in current and next.
                if (IsSupplyCurrent.Equals(IsSupplyNext))
                {
                    //Not supply
                    if (!IsSupplyCurrent)
                    {
                        retval=true;
                    }
                    //Supply, compare AC/DC.
                    else if (IsSupplyCurrent)
                    {
                        // Both are supplies, so only a change between AC and DC makes them
                        // unequal.
                        retval = (IsACCurrent == IsACNext);
                    }
                }
                return retval;
            }
        }

    }
}
