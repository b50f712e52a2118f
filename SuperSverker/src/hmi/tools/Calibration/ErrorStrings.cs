/*
 * Maps numeric error causes to translated names. The constructor fills a fixed table of 18 entries
 * through Translate.T, and GetError looks a number up in it.
 */
using Languages;

namespace SuperSverker.hmi.tools.Calibration
{
    public class ErrorStrings
    {
        /// <summary>
        /// Each name's position is its error number, so the order of the entries below is what
        /// GetError relies on.
        /// </summary>
        private string[] ErrCause = new string[18];

        public ErrorStrings()
        {
            ErrCause[0] = Translate.T("GENERIC");
            ErrCause[1] = Translate.T("CURRENT");
            ErrCause[2] = Translate.T("VOLTAGE");
            ErrCause[3] = Translate.T("TEMPERATURE");
            ErrCause[4] = Translate.T("CAN BUS ERROR");
            ErrCause[5] = Translate.T("DEV_SPECIFIC");
            ErrCause[6] = Translate.T("RESERVED");
            ErrCause[7] = Translate.T("MANUF_SPECIFIC");
            ErrCause[8] = Translate.T("LOAD_LIMIT");
            ErrCause[9] = Translate.T("UNCALIBRATED");
            ErrCause[10] = Translate.T("INPUT_POWER");
            ErrCause[11] = Translate.T("AUTOZERO");
            ErrCause[12] = Translate.T("ILLEGAL_OPERATION");
            ErrCause[13] = Translate.T("DISTORTION");
            ErrCause[14] = Translate.T("OPEN CURRENT CIRCUIT");
            ErrCause[15] = Translate.T("VOLTAGE SHORT CIRCUIT");
            ErrCause[16] = Translate.T("ZC_CALCULATION");
            ErrCause[17] = Translate.T("SHUTDOWN");
        }

        public string GetError(int err_nr)
        {
            // Indices 0 to 17 return the stored name; for example, 17 gives the translated
            // "SHUTDOWN". Negative numbers and numbers of 18 or more give the translated
            // "UnKnown!" instead of throwing.
            if (err_nr < 0 || err_nr >= ErrCause.Length)
            {
                return Translate.T("UnKnown!");
            }
            else
            {
                return ErrCause[err_nr];
            }
        }
    }
}
