/*
 * Converts between the start-test button's three-value state and the generic image-button state,
 * in both directions. Off maps to Up, On to Down and OffPlusTime to OffPlusTime, so for these
 * three values the two methods undo each other.
 */
using SuperSverker.hmi.controls.buttons;

namespace SuperSverker.hmi.applications
{
    public static class ExtentionMethods
    {
        public static ButtonState   ConvertToButtonState(this StartTestButtonState state)
        {
            ButtonState resultVal = ButtonState.Up;

            switch (state)
            {
                case StartTestButtonState.Off:
                // Any value not listed shares this branch, so it is treated like Off and the
                // button is shown Up.
                default:
                    resultVal = ButtonState.Up;
                    break;
                case StartTestButtonState.On:
                    resultVal = ButtonState.Down;
                    break;
                case StartTestButtonState.OffPlusTime:
                    resultVal = ButtonState.OffPlusTime;
                    break;
            }
            return resultVal;
        }

        public static StartTestButtonState ConvertToStartTestButtonState(this ButtonState state)
        {
            StartTestButtonState resultVal = StartTestButtonState.Off;

            switch (state)
            {
                case ButtonState.Up:
                // Any other ButtonState also falls here and reads back as Off, so a round trip
                // turns it into Up.
                default:
                    resultVal = StartTestButtonState.Off;
                    break;
                case ButtonState.Down:
                    resultVal = StartTestButtonState.On;
                    break;
                case ButtonState.OffPlusTime:
                    resultVal = StartTestButtonState.OffPlusTime;
                    break;
            }
            return resultVal;
        }
    }
}
