/*
 * Maps GPIO functions to numbers: two constants, codes 0 and 1 for output and input direction, and
 * static pin numbers for LEDs, the ring, a fan, a relay, reset, LCD PWM and several inputs.
 */
namespace SverkerDLL
{
    public class GPIOPinMap
    {
         /// <summary>
         /// These two are const, so their values are built into calling code. All other members are
         /// static fields that can be reassigned at run time.
         /// </summary>
         public const uint POWER_OFF = 20;
         public const uint EXT_12V = 21;
        public static uint GPIO_OUTPUT = 0;
        public static uint GPIO_INPUT = 1;

        /// <summary>
        /// Within each LED group the numbers run in reverse order of the names: U3=1..U1=3,
        /// I3=4..I1=6, BI4=9..BI1=12.
        /// </summary>
        public static uint LED_U3 = 1;
        public static uint LED_U2 = 2;
        public static uint LED_U1 = 3;
        public static uint LED_DC = 0;
        public static uint LED_I3 = 4;
        public static uint LED_I2 = 5;
        public static uint LED_I1 = 6;
        public static uint LED_BO_R = 7;    //Normally Close (R)
        public static uint LED_BO_L = 8;    //Normally Open (L)
        public static uint LED_BI4 = 9;
        public static uint LED_BI3 = 10;
        public static uint LED_BI2 = 11;
        public static uint LED_BI1 = 12;
        public static uint LED_TIMER_STOP = 13;
        public static uint LED_TIMER_START = 14;
        public static uint RED_RING = 23;
        public static uint FAN3_OUT = 30;
        public static uint PFC_RELAY = 31;
        public static uint RESET = 109;
        public static uint LCD_PWM = 110;

        //Not Used - Only for the sake of the old code passing ...
        public static uint PFC_VOLTAGE = 22;
        public static uint PFC_SENSE = 27;
        public static uint FAN_IRQ = 28;
        public static uint USB_nOC = 29;
        
        /// <summary>
        /// EC_0, EC_1 and EC_PB are not in name order: 115, 113 and 114.
        /// </summary>
        public static uint EC_0 = 115;
        public static uint EC_1 = 113;
        public static uint EC_PB = 114;
        public static uint I2C_ITR = 111;
        public static uint SW_POWER = 112;
    }
}
