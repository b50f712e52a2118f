/*
 * Disable-confirmation button that differs from its base only by loading State-right_50x50.bmp.
 */
using SuperSverker.hmi.controls.buttons;

namespace SuperSverker.hmi.controls.buttons.DisableConfirmation
{
	// SuperSverker.hmi.controls.buttons.DisableConfirmation.State_right_50x50
	public class State_right_50x50 : DisableConfirmationButton
	{
        public State_right_50x50() : base("State-right_50x50.bmp") { }
	}
}
