/*
 * Holds static instance numbers grouped under VG, CG, DC and IO. The VG and CG sets reuse the same
 * values 1, 2 and 4.
 */
namespace SverkerDLL.CANOpen
{
    public class InstanceNumber
    {
        public static uint VG1 = 1;
        public static uint VG2 = 2;
        public static uint VG3 = 4;
        public static uint CG1 = 1;
        public static uint CG2 = 2;
        public static uint CG3 = 4;
        public static uint DC = 5;      //Instancenumber for MSGModeDC.
        public static uint IO = 1;
    }
}
