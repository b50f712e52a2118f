/*
 * Pairs an action name with an image button, and when that button raises its button_event, passes
 * the name to the ClickedAction callback. Two constructors and two handlers cover the confirmation
 * and disable-confirmation button kinds, and both store the button in Image.
 */
using SuperSverker.hmi.controls.buttons;
using System;
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.listView
{
    public class CustomListViewItem
    {
        public BaseImageButton Image { get; private set; }
        public string ActionName { get; private set; }
        public Action<string> ClickedAction { get; set; }

        public CustomListViewItem(string actionName, ConfirmationImageButton imageButton)
        {
            ActionName = actionName;
            Image = imageButton;

            imageButton.button_event += Image_button_event;
        }

        public CustomListViewItem(string actionName, DisableConfirmationButton imageButton)
        {
            ActionName = actionName;
            Image = imageButton;

            imageButton.button_event += Image_button_event;
        }

        private void Image_button_event(ConfirmationImageButton sender)
        {
            // ClickedAction is called without a null check, so it must be assigned before the
            // button can fire.
            ClickedAction(ActionName);
        }

        private void Image_button_event(DisableConfirmationButton sender)
        {
            ClickedAction(ActionName);
        }
    }
}
