/*
 * Passes one bitmap file name to the DisableConfirmationButton base and adds no behaviour of its
 * own.
 */
namespace SuperSverker.hmi.controls.buttons.DisableConfirmation
{
    public class BiConfigButton : DisableConfirmationButton
    {
        public BiConfigButton()
            : base("BI-CONFIG_94x38.bmp")
        {

        }
    }
}
