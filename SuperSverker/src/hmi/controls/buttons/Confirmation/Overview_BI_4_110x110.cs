/*
 * Passes the bitmap file name Overview_BI-4_110x110.bmp to ConfirmationImageButton and adds
 * nothing else.
 */
namespace SuperSverker.hmi.controls.buttons.Confirmation {
    public class Overview_BI_4_110x110 : ConfirmationImageButton {
        public Overview_BI_4_110x110()
            : base("Overview_BI-4_110x110.bmp") {
        }
    }
}
