using System;

namespace Halloween
{
    /// <summary>
    /// Switches one board output; Fanctrl uses it for the logo light (pin 30, GPIOPinMap.FAN3_OUT).
    /// </summary>
    public class LedCtrl
    {
        public void LedOnOff(uint pin, bool on)
        {
            SShw.LED_set(pin, on);
        }
    }
}
