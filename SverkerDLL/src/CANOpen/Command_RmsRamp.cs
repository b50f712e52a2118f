/*
 * Applies the same RMS-to-peak scaling as the plain RMS command but targets the ramp peak sine
 * amplitude object, leaving the built upload or download in CanSDO.
 */
using System;

namespace SverkerDLL.CANOpen
{
    class Command_RmsRamp : Command
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public Command_RmsRamp()
        {
            description = "RMS Value - Syntax: rms wr/rd modulenumber(i.e. u1 or i3) value";
            index = DictionaryIndex.PEAK_SINE_RAMP_AMPL_1;
        }

        /// <summary>
        /// input can have the following work-orders:
        /// "RMS RD/WR U2 value"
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
                    double convert = Convert.ToDouble(para1);
                    // An input of 2 gives about 2828 before the int cast truncates toward zero.
                    convert = convert * 1000 * 1.414;
                    data = (Int32)convert;
                }

                canid = new CanID(0x0C, nodeid);
                
                sdo = null;

                if (RW.Equals("WR"))
                {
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
        }

        public override void execute(object param)
        {

        }

    }
}
