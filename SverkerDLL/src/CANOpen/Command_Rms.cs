/*
 * Takes an RMS amplitude in decimal form and scales it to a peak value in thousandths. The value
 * goes into CanSDO as an upload or download of the first peak sine amplitude object.
 */
using System;
namespace SverkerDLL.CANOpen
{
    class Command_Rms : Command
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public Command_Rms()
        {
            description = "RMS Value - Syntax: rms wr/rd modulenumber(i.e. u1 or i3) value";
            index = DictionaryIndex.PEAK_SINE_AMPL_1;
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
                    // Multiplying by 1.414 turns RMS into peak, and multiplying by 1000 turns it
                    // into thousandths; an input of 1 gives about 1414. The int cast truncates
                    // toward zero, dropping any fraction rather than rounding it.
                    double doublepara = Convert.ToDouble(para1) * 1.414 * 1000;
                    data = (Int32)doublepara;
                }

                canid = new CanID(0x0C, nodeid);
                
                sdo = null;

                // subindex stays at its default of 0, since this class never sets it.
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
