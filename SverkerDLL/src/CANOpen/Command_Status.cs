/*
 * Builds a read of one module's status register at subindex 0 into CanSDO; this command only
 * supports reading.
 */
using System;
namespace SverkerDLL.CANOpen
{
    class Command_Status : Command
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public Command_Status()
        {
            description = "Status request - Syntax: status rd modulenumber(i.e. u1 or i3)";
            index = DictionaryIndex.STATUS_REGISTER;
        }

        /// <summary>
        /// input can have the following work-orders:
        /// "STATUS RD U2"
        /// </summary>
        /// <param name="strArr">Array of input parameters fr RDT.</param>
        public override void execute(string[] strArr)
        {
            string RW = strArr[1].ToUpper();
            string module = strArr[2].ToUpper();
            // The value argument is never read, so strArr needs only three entries and data is
            // always 0.
            string para1 = "";

            nodeid = systemDic.GetNodeID(module);
            if (nodeid != null)
            {
                subindex = 0;

				if (para1.Equals("")) { data = 0; }
				else { data = Convert.ToInt32(para1); }

                canid = new CanID(0x0C, nodeid);

                sdo = null;

                // A WR verb builds no SDO, and the method returns quietly with CanSDO unchanged.
                if (RW.Equals("RD"))
                {
                    sdo = new SDOUpload(canid, index, subindex, data);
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
