using System;
using System.Xml.Serialization;

using SverkerDLL.CANOpen;


namespace SverkerDLL.CANOpen
{
    /// <summary>
    /// Represents a CAN package.
    /// </summary>
    [XmlRoot("CAN_PACKAGE")]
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
        /// Constructor.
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

        /// <summary>
        /// Function code
        /// </summary>
        public UInt16 FUNCCODE { get { return funccode; } set { funccode = value; } }
        /// <summary>
        /// Peripheral type
        /// </summary>
        public UInt16 PERITYPE { get { return peritype; } set { peritype = value; } }
        /// <summary>
        /// Instance nr
        /// </summary>
        public UInt16 INSTANCENR { get { return instance; } set { instance = value; } }
        /// <summary>
        /// Service code
        /// </summary>
        public UInt16 SERVICE { get { return sdocode; } set { sdocode = value; } }
        /// <summary>
        /// Index
        /// </summary>
        public UInt16 INDEX { get { return index; } set { index = value; } }

        /// <summary>
        /// Sub index
        /// </summary>
        public UInt16 SUBINDEX { get { return subidx; } set { subidx = value; } }

        /// <summary>
        /// Data word high
        /// </summary>
        public UInt32 DATA_HIGH { get { return dataHigh; } set { dataHigh = value; } }

        /// <summary>
        /// Data word low
        /// </summary>
        public UInt32 DATA_LOW { get { return dataLo; } set { dataLo = value; } }
    }
}
