/*
 * Holds one CAN message's decoded fields as a mutable record. It has six 16-bit header values
 * (function code, peripheral type, instance, SDO service, object index and subindex) and a payload
 * split into two 32-bit halves. Each property is a plain get/set over its own field with no
 * checks, so any value in the type's range is kept as given.
 */
using System;

namespace AutoExec.Logic.CANOpen
{
    public class CANPackage
    {
        ushort funccode;
        ushort peritype;
        ushort instance;
        ushort subidx;
        ushort index;
        ushort sdocode;

        UInt32 dataHigh;
        UInt32 dataLo;

        /// <summary>
        /// Sets every field to 0. dataLo is not listed but already holds the field default of 0.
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
            get { return funccode; }
            set { this.funccode = value; }
        }

        public UInt16 PERITYPE
        {
            get { return peritype; }
            set { this.peritype = value;}
        }

        public UInt16 INSTANCENR
        {
            get { return instance; }
            set { this.instance = value; }
        }

        public UInt16 SERVICE
        {
            get { return sdocode; }
            set { this.sdocode = value; }
        }

        public UInt16 INDEX
        {
            get { return index; }
            set { this.index = value; }
        }
        public UInt16 SUBINDEX
        {
            get { return subidx; }
            set { this.subidx = value; }
        }

        public UInt32 DATA_HIGH
        {
            get { return dataHigh; }
            set { this.dataHigh = value; }
        }
        public UInt32 DATA_LOW
        {
            get { return dataLo; }
            set { this.dataLo = value; }
        }
    }
}
