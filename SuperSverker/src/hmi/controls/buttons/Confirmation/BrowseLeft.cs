/*
 * Push button whose Up and Down frames come from Browse-left_50x50.bmp.
 */
namespace SuperSverker.hmi.controls.buttons.Confirmation {
    public class BrowseLeft : ConfirmationImageButton {
        #region Constructors
        public BrowseLeft() : base("Browse-left_50x50.bmp") {
        }
        #endregion
    }
}
