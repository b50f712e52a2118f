/*
 * Button that passes its bitmap file name to the DisableConfirmationButton base.
 */
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.buttons.DisableConfirmation
{
    public class Next_110x50 : DisableConfirmationButton
    {
        public Next_110x50() : base("Next_110x50.bmp") { }
    }
}
