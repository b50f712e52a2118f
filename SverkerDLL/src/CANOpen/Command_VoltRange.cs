/*
 * Builds an upload or download of the voltage range object at subindex 0 for one module and places
 * it in CanSDO for the caller to send.
 */
using System;

namespace SverkerDLL.CANOpen
{
    class Command_VoltRange : Command
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public Command_VoltRange()
        {
            index = DictionaryIndex.VM_VOLTAGE_RANGE;
        }

        /// <summary>
        /// Syntax: VOLTRANGE RD/WR U1 value    value ==> 0=150 or 1=300
        /// </summary>
        /// <param name="strArr"></param>
        public override void execute(string[] strArr)
        {
            string RW = strArr[1].ToUpper();
            string module = strArr[2].ToUpper();
            string para1 = strArr[3].ToUpper();

            nodeid = systemDic.GetNodeID(module);
            if (nodeid != null)
            {
                subindex = 0;

                if (para1.Equals(""))
                    data = 0;
                else
                {
                    // Any integer is accepted; nothing here limits the value to the two settings
                    // in the syntax note before it is written.
                    data = Convert.ToInt32(para1);
                }

                canid = new CanID(0x0C, nodeid);

                sdo = null;


                // Both verbs are tested independently, but only one can match because RD and WR
                // differ.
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
