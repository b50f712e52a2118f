/*
 * Confirmation image button that differs from its base only by loading Recall_setting_110x50.bmp.
 */
namespace SuperSverker.hmi.controls.buttons.Confirmation
{
    // SuperSverker.hmi.controls.buttons.Confirmation.Recall_setting_110x50
    public class Recall_setting_110x50 : ConfirmationImageButton
    {
        public Recall_setting_110x50() : base("Recall_setting_110x50.bmp") { }
    }
}
