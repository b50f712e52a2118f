/*
 * Selects the active worksheet object at subindex 0 and turns an execute call for one module into
 * an upload or download. The SDO stays in CanSDO until the caller sends it.
 */
using System;

namespace SverkerDLL.CANOpen
{
    class Command_Sheet : Command
    {
        public Command_Sheet()
        {
            description = "Active Worksheet Number - Syntax: sheet wr/rd modulenumber(i.e. u1 or i3) value";
            index = DictionaryIndex.ACTIVE_WORKSHEET;
        }

        /// <summary>
        /// input can have the following work-orders:
        /// "SHEET RD/WR U2 value"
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
                subindex = 0;
                if (para1.Equals(""))
                    data = 0;
                else
                {
                    // The value is neither upper-cased nor scaled; it must parse as a 32-bit
                    // integer, or Convert.ToInt32 throws.
                    data = Convert.ToInt32(para1);
                }

                canid = new CanID(0x0C, nodeid);

                sdo = null;

				// RD is tested first and WR only otherwise; any other verb builds nothing.
				if (RW.Equals("RD"))
				{
					sdo = new SDOUpload(canid, index, subindex, data);
				}				
				else if (RW.Equals("WR"))
				{
					sdo = new SDODownload(canid, index, subindex, data);
				}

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
