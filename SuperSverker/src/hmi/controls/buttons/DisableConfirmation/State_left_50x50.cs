/*
 * Disable-confirmation button that differs from its base only by loading State-left_50x50.bmp.
 */
using SuperSverker.hmi.controls.buttons;

namespace SuperSverker.hmi.controls.buttons.DisableConfirmation
{
    // SuperSverker.hmi.controls.buttons.DisableConfirmation.State_left_50x50
	public class State_left_50x50 : DisableConfirmationButton
	{
        public State_left_50x50() : base("State-left_50x50.bmp") { }
	}
}
