/*
 * Confirmation image button that differs from its base only by the Browse-right_50x50.bmp image it
 * passes.
 */
namespace SuperSverker.hmi.controls.buttons.Confirmation {
    public class BrowseRight : ConfirmationImageButton {
        #region Constructors
        public BrowseRight() : base("Browse-right_50x50.bmp") {
        }
        #endregion
    }
}
