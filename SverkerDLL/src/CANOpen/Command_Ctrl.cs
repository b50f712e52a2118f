/*
 * Builds an SDO for one module's control regime object at subindex 0 from an execute call and
 * loads it into CanSDO without sending it.
 */
using System;

namespace SverkerDLL.CANOpen
{
    class Command_Ctrl : Command
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public Command_Ctrl()
        {
            index = DictionaryIndex.CONTROL_REGIME;
        }

        /// <summary>
        /// Syntax: CTRL RD/WR U1 value
        /// </summary>
        /// <param name="strArr"></param>
        public override void execute(string[] strArr)
        {
            string RW = strArr[1].ToUpper();
            string module = strArr[2].ToUpper();
            string para1 = strArr[3].ToUpper();

            nodeid = systemDic.GetNodeID(module);
            // Unknown modules return quietly and leave CanSDO as it was.
            if (nodeid != null)
            {
                subindex = 0;

				// An empty value defaults to 5 rather than 0, so a read or a write without a value
				// carries 5 as its data.
				if (para1.Equals("")) { data = 5; }
				else { data = Convert.ToInt32(para1); }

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
