/*
 * A DisableConfirmationButton preset with its 94x50 bitmap name and no behaviour of its own.
 */
namespace SuperSverker.hmi.controls.buttons.DisableConfirmation
{
    public class BiConfigButton_94_50 : DisableConfirmationButton
    {
        public BiConfigButton_94_50()
            : base("BI-CONFIG_94x50.bmp")
        {
        }
    }
}
