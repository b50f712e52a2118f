/*
 * Disable-confirmation button drawn from the bitmap Delete_110x50.bmp.
 */
namespace SuperSverker.hmi.controls.buttons.DisableConfirmation
{
    public class Delete_110x50 : DisableConfirmationButton
    {
        public Delete_110x50() : base("Delete_110x50.bmp")
        {
        }
    }
}
