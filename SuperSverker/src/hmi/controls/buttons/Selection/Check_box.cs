/*
 * Selection image button that takes its toggle behaviour from its base and is drawn from
 * Check-box.bmp.
 */
using SuperSverker.hmi.controls.buttons;

namespace SuperSverker.hmi.controls.buttons.Selection
{
    // SuperSverker.hmi.controls.buttons.Selection.Check_box
    public class Check_box : SelectionImageButton
    {
        public Check_box() : base("Check-box.bmp") { }

    }
}
