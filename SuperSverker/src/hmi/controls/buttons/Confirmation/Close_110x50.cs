/*
 * Confirmation image button that passes the Close_110x50.bmp image name to its base constructor.
 */
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.buttons.Confirmation
{
    public class Close_110x50 : ConfirmationImageButton
    {
        public Close_110x50() : base("Close_110x50.bmp") { }
    }
}
