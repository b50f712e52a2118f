/*
 * Declares a save button that passes its bitmap name to DisableConfirmationButton.
 */
namespace SuperSverker.hmi.controls.buttons.DisableConfirmation
{
    public class Save_110x50 : DisableConfirmationButton
    {
        public Save_110x50() : base("Save_110x50.bmp") { }
    }
}
