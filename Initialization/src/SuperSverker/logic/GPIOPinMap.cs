/* GPIOPinMap.cs - to be checked with Prod_Cfg.xml for updates - since hardcoded WCE3 paths;
 * and also with the PortBaseValues.h (uint numbers MUST match).
 */
using System;

namespace SuperSverker.logic
{
    /// <summary>
    /// The pin numbers fall in non-contiguous ranges (0-14, 22-31, 108-115), so a pin cannot be
    /// derived from a neighbour's value.
    /// </summary>
    public class GPIOPinMap
    {
        // GPIO Port direction types
        public static UInt32 GPIO_OUTPUT = 0x00000000;
        public static UInt32 GPIO_INPUT  = 0x00000001;

        // LEDS on the GenIO, to be used with PortBase on the form (10+)x+y, where x = SW-group and y= 0...9
        // SW group 1 (long side)
        public static UInt32 LED_U3      = 0;
        public static UInt32 LED_U2      = 1;
        public static UInt32 LED_U1      = 2;
        public static UInt32 LED_DC      = 3;
        public static UInt32 LED_I3      = 4;
        public static UInt32 LED_I2      = 5;
        public static UInt32 LED_I1      = 6;
        
        // SW group 2 (short side)        
        public static UInt32 LED_BO_R    = 7;
        public static UInt32 LED_BO_L    = 8;
        public static UInt32 LED_BI4     = 9;   
        public static UInt32 LED_BI3     = 10;  
        public static UInt32 LED_BI2     = 11;  
        public static UInt32 LED_BI1     = 12; 
        public static UInt32 LED_TIMER_STOP  = 13;
        public static UInt32 LED_TIMER_START = 14; 

        // I/O - RED circle led
        public static UInt32 RED_RING    = 23;   

        public static UInt32 FAN3_OUT    = 30;   
        public static UInt32 PFC_RELAY   = 31;

        // Hw switches and disable interface access to controller
        public static UInt32 RESET       = 109; 
        public static UInt32 POWER_OFF   = 108;        // IO 1.0 only
        
        // INP signals used for basic settings - don't NEED to be of numerical order!!!
        public static UInt32 PFC_VOLTAGE = 22;
        /// <summary>
        /// Pins are looked up by name, so inputs and outputs interleave. PFC_VOLTAGE (22) lies
        /// below RED_RING (23), and inputs 27-29 lie between outputs 23 and 30.
        /// </summary>
        public static UInt32 PFC_SENSE   = 27;
        public static UInt32 FAN_IRQ     = 28;
        public static UInt32 USB_nOC     = 29;       
        //- additional inp's exported from platform builder anyway...
        public static UInt32 EC_0        = 115;   
        public static UInt32 EC_1        = 113;   
        public static UInt32 EC_PB       = 114;   
        public static UInt32 I2C_ITR = 111;       
        public static UInt32 SW_POWER    = 112;
        public static UInt32 LCD_PWM     = 110;
    }
}
