/*
 * Maps a range number from the fifth argument onto a subindex of the offset calibration object. It
 * then builds an upload or download for the named module and loads it into CanSDO for the caller
 * to send.
 */
using System;

namespace SverkerDLL.CANOpen
{
    class Command_Calibrate : Command
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public Command_Calibrate()
        {
            index = DictionaryIndex.OFFSET_CALIBRATE;
        }

        /// <summary>
        /// Syntax: CALIBRATE RD/WR U1 2
        /// </summary>
        /// <param name="strArr"></param>
        public override void execute(string[] strArr)
        {
            string RW = strArr[1].ToUpper();
            string module = strArr[2].ToUpper();
            string para1 = strArr[3].ToUpper();
            // strArr must have five entries; a negative or non-numeric range throws from
            // Convert.ToUInt32 before the module is looked up.
            UInt32 range = Convert.ToUInt32(strArr[4]);

            nodeid = systemDic.GetNodeID(module);
            if (nodeid != null)
            {
                //If the parameter 'range is 2 then choose voltage gain execute 2, if 0 then current gain and if 1 voltage gain execute 1
                if (range == 2)
                {
                    // For example, range 2 gives subindex 1, and any range above 2 falls through
                    // to subindex 0.
                    subindex = 1; //Execute 2, 
                }
                else if (range == 0)
                {
                    subindex = 2; //Execute 3 
                }
                else if (range == 1)
                {
                    subindex = 3; //Execute 4
                }
                else
                    subindex = 0;

                if (para1.Equals(""))
                    data = 0;
                else
                {
                    data = 0;
                }

                canid = new CanID(0x0C, nodeid);

                sdo = null;


                // WR is checked only when the verb is not RD; any other verb leaves sdo null and
                // nothing is translated.
                if (RW.Equals("RD")) { sdo = new SDOUpload(canid, index, subindex, data); }
                else if (RW.Equals("WR")) { sdo = new SDODownload(canid, index, subindex, data); }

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
