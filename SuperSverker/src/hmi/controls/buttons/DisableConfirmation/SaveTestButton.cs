/*
 * Disable-confirmation button that shows SAVE-TEST_94x38.bmp, which SetQuickSaveMode can swap for
 * Quick-save_94x38.bmp.
 */
using SuperSverker.hmi.controls.buttons;

namespace SuperSverker.hmi.controls.buttons.DisableConfirmation
{
    // SuperSverker.hmi.controls.buttons.DisableConfirmation.SaveTestButton
    public class SaveTestButton : DisableConfirmationButton
    {
        public SaveTestButton() : base("SAVE-TEST_94x38.bmp") { }

        public void SetQuickSaveMode(bool isQuickSave)
        {
            // Reinitializing resets the button information to its default along with the image.
            if(isQuickSave)
                Initialize(DefaultButtonInformation(), "Quick-save_94x38.bmp");
            else
                Initialize(DefaultButtonInformation(), "SAVE-TEST_94x38.bmp");

            // Repaints so the swapped image shows at once.
            Refresh();
        }
    }
}
