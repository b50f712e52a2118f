namespace SuperSverker.logic
{
    /// <summary>
    /// Carries the severity of a CAN error and the name of the node that reported it. It is a plain
    /// class, not derived from EventArgs.
    /// </summary>
    public class CanErrorEventArgs
    {
        #region CAN error codes
        /// <summary>
        /// Members have implicit values 0 to 3, and NONE is the default. Inserting a member shifts
        /// every later value.
        /// </summary>
        public enum ERROR_TYPE
        {
            NONE,
            WARNING_DISTORTION,
            WARNING_ERROR,
            ERROR
        }

        /// <summary>
        /// Every cause has an explicit number, so reordering the members does not change what each
        /// value means.
        /// </summary>
        public enum ERROR_CAUSE
        {
            ERROR_CAUSE_GENERIC = 0,                    //!< Generic
            ERROR_CAUSE_CURRENT = 1,                    //!< Current
            ERROR_CAUSE_VOLTAGE = 2,                    //!< Voltage
            ERROR_CAUSE_TEMPERATURE = 3,                //!< Temperature
            ERROR_CAUSE_COMM = 4,                       //!< Communication
            ERROR_CAUSE_DEV_SPECIFIC = 5,               //!< Device-specific
            ERROR_CAUSE_RESERVED = 6,                   //!< Reserved
            ERROR_CAUSE_MANUF_SPECIFIC = 7,             //!< Manufacturer-specific
            ERROR_CAUSE_LOAD_LIMIT = 8,                 //!< Load limit
            ERROR_CAUSE_UNCALIBRATED = 9,               //!< Uncalibrated
            ERROR_CAUSE_INPUT_POWER = 10,               //!< Input power
            ERROR_CAUSE_AUTOZERO = 11,                  //!< Autozero
            ERROR_CAUSE_ILLEGAL_OPERATION = 12,         //!< Illegal operation
            ERROR_CAUSE_DISTORTION = 13,                //!< Output distortion
            ERROR_CAUSE_OPEN_CIRCUIT = 14,              //!< Open circuit
            ERROR_CAUSE_SHORT_CIRCUIT = 15,             //!< Short circuit
            ERROR_CAUSE_ZC_CALCULATION = 16,            //!< Zero crossing calculation error
            ERROR_CAUSE_SHUTDOWN = 17,                  //!< System shutdown
            ERROR_CAUSE_UNSTABLE = 18,                  //!< Unstable error
            ERROR_CAUSE_POWER_LIMIT = 19,               //!< Power limit
            ERROR_CAUSE_HARDWARE_FAILURE = 20,          //!< Unspecified hardware failure
            ERROR_CAUSE_UNSUPPORTED_MODE = 21           //!< Phase type output mode not supported
        }

        #endregion
        public ERROR_TYPE ErrorType;
        public string GeneratorName;
        /// <summary>
        /// NodeName is stored as GeneratorName without a null check.
        /// </summary>
        public CanErrorEventArgs(ERROR_TYPE eType, string NodeName)
        {
            ErrorType = eType;
            GeneratorName = NodeName;

        }
    }

}
