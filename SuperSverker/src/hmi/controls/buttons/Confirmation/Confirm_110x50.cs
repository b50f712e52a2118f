/*
 * Confirmation button that passes its bitmap file name to the base class.
 */
namespace SuperSverker.hmi.controls.buttons.Confirmation
{
    public class Confirm_110x50 : ConfirmationImageButton
    {
        public Confirm_110x50() : base("Confirm_110x50.bmp") { }
    }
}
