/*
 * Presses and releases SuperSverker's image buttons by calling Control's protected OnMouseDown and
 * OnMouseUp through reflection, which runs the buttons' own overrides without a real window. Each
 * test counts the button_event calls and reads the resulting ButtonState as the button is enabled,
 * disabled or set Disabled.
 */
using System.Reflection;
using System.Windows.Forms;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.buttons.Confirmation;
using SuperSverker.hmi.controls.buttons.DisableConfirmation;
using Xunit;
using State = SuperSverker.hmi.controls.buttons.ButtonState;

// The image buttons of SuperSverker's hmi/controls/buttons, pressed and released through their
// own mouse handlers.
public class ButtonsTests
{
    static void Mouse(Control button, string handler)
    {
        // The lookup asks for the overload that takes a MouseEventArgs; each call sends a
        // left-button event at (5, 5), inside the button.
        typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
            .Invoke(button, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
    }

    static void Click(Control button)
    {
        // A press is down followed by up, since the Confirmation button raises its event only on
        // release.
        Mouse(button, "OnMouseDown");
        Mouse(button, "OnMouseUp");
    }

    [Fact]
    public void ConfirmationButtonShowsDownWhilePressedAndConfirmsOnRelease()
    {
        var button = new Confirm_120x55();
        int confirmed = 0;
        // Counts events to show that the press alone raises nothing and the release raises exactly
        // one.
        button.button_event += sender => confirmed++;

        Mouse(button, "OnMouseDown");
        Assert.Equal(State.Down, button.State);
        Assert.Equal(0, confirmed);
        Mouse(button, "OnMouseUp");
        Assert.Equal(State.Up, button.State);
        Assert.Equal(1, confirmed);
    }

    [Fact]
    public void DisableConfirmationButtonShowsItsDisabledFrameWhileDisabled()
    {
        var button = new Delete_110x50();
        DisableConfirmationButton pressed = null;
        button.button_event += sender => pressed = sender;

        Click(button);
        Assert.Same(button, pressed);
        button.Enabled = false;
        Assert.Equal(State.Disabled, button.State);
        button.Enabled = true;
        Assert.Equal(State.Up, button.State);
    }

    [Fact]
    public void DisableSelectionButtonOfFourFramesKeepsItsSelectionWhileDisabled()
    {
        // The four-frame button is expected to take a width of 110.
        var button = new DisableSelectionImageButton("ON+TIME_110x50.bmp", 4);
        int events = 0;
        // The handler toggles Selected, so one click leaves the button selected and drawn Down.
        button.button_event += sender => { events++; sender.Selected = !sender.Selected; };

        Assert.Equal(110, button.Width);
        Click(button);
        Assert.Equal(1, events);
        Assert.True(button.Selected);
        Assert.Equal(State.Down, button.State);

        button.Enabled = false;
        // Disabling a selected button is expected to give DownDisabled rather than Disabled, and
        // enabling it again to return to Down.
        Assert.Equal(State.DownDisabled, button.State);
        button.Enabled = true;
        Assert.Equal(State.Down, button.State);

        // A button set Disabled (an option without licence) ignores the press.
        button.ButtonState = State.Disabled;
        // The event count stays at 1 because the press is ignored.
        Click(button);
        Assert.Equal(1, events);
    }

    [Fact]
    public void UpDownButtonRaisesItsEventUnlessDisabled()
    {
        var button = new UppDownDisableImageButton("NO_120x55.bmp");
        int events = 0;
        // The handler itself sets the state to Down; the button keeps that state after the
        // release.
        button.button_event += sender => { events++; sender.ButtonState = State.Down; };

        Click(button);
        Assert.Equal(1, events);
        Assert.Equal(State.Down, button.ButtonState);

        // Set Disabled, the button ignores the next click and raises no event.
        button.ButtonState = State.Disabled;
        Click(button);
        Assert.Equal(1, events);
    }
}
