/*
 * Picks a binary-input object index and subindex when the command is constructed. An execute call
 * then becomes an SDO upload or download for the named module, loaded into the inherited CanSDO
 * buffer through TranslateSDO. Nothing is sent here; a caller sends it afterwards with SendSDO or
 * ReadSDO.
 */
using System;

namespace SverkerDLL.CANOpen
{
    class Command_BinaryInput : Command
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Command_BinaryInput()
        {
            // The parameterless form uses subindex 0, while the READ_INPUT case of the method
            // constructor uses subindex 1 for the same index.
            index = DictionaryIndex.READ_INPUT_8BIT;
            subindex = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Command_BinaryInput(string method)
        {
            // The method name is matched exactly and case-sensitively. GLOB_INTR_EN, BI_LOW_TH and
            // BI_HIGH_TH use subindex 0 and the other cases use subindex 1. Any other name throws,
            // so no half-set command is ever created.
            switch (method)
            {
                case "READ_INPUT":
                    index = DictionaryIndex.READ_INPUT_8BIT;
                    subindex = 1;
                    break;
                case "READ_MODE":
                    index = DictionaryIndex.READ_MODE_8BIT;
                    subindex = 1;
                    break;
                case "POLARITY_IN":
                    index = DictionaryIndex.POLARITY_IN_8BIT;
                    subindex = 1;
                    break;
                case "FILTER_CONST":
                    index = DictionaryIndex.FILTER_CONST_8BIT;
                    subindex = 1;
                    break;
                case "GLOB_INTR_EN":
                    index = DictionaryIndex.GLOB_INTR_EN_8BIT;
                    subindex = 0;
                    break;
                case "INTR_MASK_ANY":
                    index = DictionaryIndex.INTR_MASK_ANY_8BIT;
                    subindex = 1;
                    break;
                case "INTR_MASK_LH":
                    index = DictionaryIndex.INTR_MASK_LH_8BIT;
                    subindex = 1;
                    break;
                case "INTR_MASK_HL":
                    index = DictionaryIndex.INTR_MASK_HL_8BIT;
                    subindex = 1;
                    break;
                case "BI_LOW_TH":
                    index = DictionaryIndex.BI_LOW_TH;
                    subindex = 0;
		            break;
                case "BI_HIGH_TH":
                    index = DictionaryIndex.BI_HIGH_TH;
                    subindex = 0;
                    break;
                default:
                    throw new Exception("No such I/O command!");
            }
        }


        /// <summary>
        /// Syntax: B RD/WR U1 value
        /// </summary>
        /// <param name="strArr"></param>
        public override void execute(string[] strArr)
        {
            // strArr needs at least four entries; index 0 is not read here, and execute keeps
            // whatever subindex the constructor chose.
            string RW = strArr[1].ToUpper();
            string module = strArr[2].ToUpper();
            string para1 = strArr[3].ToUpper();

            // An unknown module gives a null node ID and the method returns without touching
            // CanSDO, which then still holds the previous command's values.
            nodeid = systemDic.GetNodeID(module);
            if (nodeid != null)
            {

                if (para1.Equals(""))
                    data = 0;
                else
                {
                    // Convert.ToInt32 throws FormatException on non-numeric text, so the value
                    // must be a plain integer.
                    data = Convert.ToInt32(para1);
                }

                canid = new CanID(0x0C, nodeid);

                sdo = null;

                // Any verb other than RD or WR leaves sdo null and skips the translation.
                if (RW.Equals("RD")) { sdo = new SDOUpload(canid, index, subindex, data); }
                if (RW.Equals("WR")) { sdo = new SDODownload(canid, index, subindex, data); }

                if (sdo != null) TranslateSDO(sdo);
            }
        }

        public override void execute(object param)
        {

        }
    }
}
