/*
 * Confirmation button that passes its bitmap file name to the base class.
 */
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.buttons.Confirmation
{
    public class Confirm_120x55 : ConfirmationImageButton
    {
        public Confirm_120x55() : base("Confirm_120x55.bmp") { }
    }
}
