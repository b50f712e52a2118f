/*
 * Menu button that takes its behaviour from DisableConfirmationButton and uses the
 * "Menu_74x54.bmp" image.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;
using SuperSverker.logic;

namespace SuperSverker.hmi.controls.buttons.DisableConfirmation
{
    public class MenuButton : DisableConfirmationButton
    {
        public MenuButton()
            : base("Menu_74x54.bmp")
        {
        }

    }
   
}
