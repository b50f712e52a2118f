/*
 * Mirrors binary input status bits 1 to 6 onto GPIO LED pins, acting only on masked bits that
 * changed since the previous call. A set bit calls ClrOutput on the mapped pin; a cleared bit
 * calls SetOutput.
 */
namespace SuperSverker.logic
{    
    class BiLedHandler
    {
        byte bi_mask;
        byte bi_status_old;
        byte[] inx2led;
        SverkerDLL.CANOpen.CanOpenManager CanOpen;
        SverkerDLL.AccessWrapperGpio Gpio;

        public BiLedHandler()
        {
            inx2led = new byte[] { 0, 12, 11, 10, 9, 14, 13 };
            CanOpen = SverkerDLL.CANOpen.CanOpenManager.Instance;
            Gpio = SverkerDLL.AccessWrapperGpio.Instance;

            bi_mask = 0x1E;
            bi_mask |= 0x20; //if 2 or 1 are in group 3
            bi_mask |= 0x40; //if 6 or 5 are in group 4
        }

        public void CloseTriggerHandler()
        {
        }

        public void BiLed(byte bi_status)
        {
           // XOR with the previous status, masked to 0x7E (bits 1 to 6), leaves only the inputs
           // that changed. bi_status_old starts at zero, so the first call touches only LEDs whose
           // bit is set.
           byte bi_dif = (byte)((bi_status ^ bi_status_old) & bi_mask);
           if (bi_dif != 0)
           {
              for (int inx = 1; inx < 7; inx++)
              {
                 if (((1 << inx) & bi_dif) != 0)
                 {
                    if (((1 << inx) & bi_status) != 0)
                       Gpio.ClrOutput(inx2led[inx]);
                    else
                       Gpio.SetOutput(inx2led[inx]);
                 }
              }
              bi_status_old = bi_status;
           }
        }
    }
}
