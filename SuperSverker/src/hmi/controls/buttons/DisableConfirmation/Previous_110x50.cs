/*
 * Confirmation-disabling button set up only with the bitmap name passed to its base.
 */
namespace SuperSverker.hmi.controls.buttons.DisableConfirmation
{
    public class Previous_110x50: DisableConfirmationButton
    {
        public Previous_110x50():
            base("Previous_110x50.bmp")
        {
        }
    }
}
