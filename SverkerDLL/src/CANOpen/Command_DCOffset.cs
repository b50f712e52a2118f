/*
 * Converts a DC offset given as a decimal number into an integer scaled by 1000. The result goes
 * into CanSDO as an upload or download of the offset amplitude object. Unlike most commands here,
 * an unknown module throws.
 */
using System;

namespace SverkerDLL.CANOpen
{
    class Command_DCOffset : Command
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public Command_DCOffset()
        {
            description = "Command_DCOffset Value - Syntax: dc wr/rd modulenumber(i.e. u1 or i3) value";
            index = DictionaryIndex.OFFSET_AMPLITUDE;
        }

        /// <summary>
        /// input can have the following work-orders:
        /// "DC RD/WR U2 value"
        /// </summary>
        /// <param name="strArr">Array of input parameters fr RDT.</param>
        public override void execute(string[] strArr)
        {
            string RW = strArr[1].ToUpper();
            string module = strArr[2].ToUpper();
            string para1 = strArr[3];

            nodeid = systemDic.GetNodeID(module);
            if (nodeid != null)
            {
                if (para1.Equals(""))
                    data = 0;
                else
                {
                    // The value is rounded to three decimals away from zero and then scaled. So
                    // "1.2345" becomes 1.235 and then 1235, and "-0.0005" becomes -0.001 and then
                    // -1. Parsing uses the current culture's decimal separator.
                    data = (Int32)(Math.Round(Convert.ToDecimal(Convert.ToDouble(para1)), 3, MidpointRounding.AwayFromZero) * 1000);
                }

                canid = new CanID(0x0C, nodeid);
                
                sdo = null;

                if (RW.Equals("WR"))
                {
                    // subindex is never set in this class, so it stays at the base default of 0.
                    sdo = new SDODownload(canid, index, subindex, data);
                }
                else if (RW.Equals("RD"))
                {
                    sdo = new SDOUpload(canid, index, subindex, data);
                }

                if (sdo != null)
                {
                    TranslateSDO(sdo);
                }
            }
            else
            {
                throw new Exception("Error: No DC-Generator found!");
            }
        }

        public override void execute(object param)
        {

        }

    }
}
