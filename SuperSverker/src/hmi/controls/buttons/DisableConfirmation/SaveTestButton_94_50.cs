/*
 * A save-test button whose bitmap can switch between a normal and a quick-save image at run time.
 */
using SuperSverker.hmi.controls.buttons;

namespace SuperSverker.hmi.controls.buttons.DisableConfirmation
{
    public class SaveTestButton_94_50 : DisableConfirmationButton
    {
        public SaveTestButton_94_50()
            : base("SAVE-TEST_94x50.bmp")
        {
        }

        public void SetQuickSaveMode(bool isQuickSave)
        {
            if (isQuickSave)
            {
                // Re-initialising passes fresh default button information along with the image,
                // and Refresh then repaints at once.
                Initialize(DefaultButtonInformation(), "Quick-save_94x50.bmp");
            }
            else
            {
                Initialize(DefaultButtonInformation(), "SAVE-TEST_94x50.bmp");
            }
            Refresh();
        }
        
    }
}
