/*
 * Disable-confirmation button that differs from its base only by passing the Copy_Right_60x55.bmp
 * image.
 */
namespace SuperSverker.hmi.controls.buttons.DisableConfirmation {
    public class Copy_Right_60x55 : DisableConfirmationButton {
        #region Constructors
        public Copy_Right_60x55() : base("Copy_Right_60x55.bmp") {
        }
        #endregion
    }
}
