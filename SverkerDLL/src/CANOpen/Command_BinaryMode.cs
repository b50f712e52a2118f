/*
 * Builds an SDO for a module's binary mode object from an execute call, always at subindex 0, and
 * loads it into CanSDO; sending is left to the caller.
 */
using System;

namespace SverkerDLL.CANOpen
{
    class Command_BinaryMode : Command
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Command_BinaryMode()
        {
            index = DictionaryIndex.READ_MODE_8BIT;
        }


        /// <summary>
        /// Syntax: BMODE RD/WR U1 value
        /// </summary>
        /// <param name="strArr"></param>
        public override void execute(string[] strArr)
        {
            string RW = strArr[1].ToUpper();
            string module = strArr[2].ToUpper();
            string para1 = strArr[3].ToUpper();

            // With no node ID for the module nothing is built, and CanSDO keeps its earlier
            // contents.
            nodeid = systemDic.GetNodeID(module);
            if (nodeid != null)
            {
                subindex = 0;

                // An empty value becomes 0, which is also the data a read carries.
                if (para1.Equals(""))
                    data = 0;
                else
                {
                    data = Convert.ToInt32(para1);
                }

                canid = new CanID(0x0C, nodeid);

                sdo = null;

                if (RW.Equals("RD")) { sdo = new SDOUpload(canid, index, subindex, data); }
                if (RW.Equals("WR")) { sdo = new SDODownload(canid, index, subindex, data); }

                if (sdo != null)
                {
                    TranslateSDO(sdo);
                }
            }
        }

        public override void execute(object param)
        {

        }

    }
}
