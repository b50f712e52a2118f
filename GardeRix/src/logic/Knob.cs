/*
 * Converts arrow and knob key presses into signed step counts that grow when presses in one
 * direction come quickly. Knob wraps one shared KnobConv, so every caller shares its timing state.
 * A change of direction or a gap of 200 ms or more drops back to single steps.
 */
using System;
using System.Windows.Forms;

namespace GardeRix.logic
{
    public static class Knob
    {
        public static int Value(Keys key)
        {
            return knobExp.Value(key);
        }

        static KnobConv knobExp = new KnobConv();
    }

    public class KnobConv
    {
        const int MIN_DELAY_FOR_SINGLE_STEP_ms = 200;
        const int MIN_FAST_CLICKS = 5;
        const Keys KNOB_FORWARD = (Keys)146;
        const Keys KNOB_BACKWARD = (Keys)147;

        CircularBuffer<int> circBuf = new CircularBuffer<int>(MIN_FAST_CLICKS, 0);
        int clickBufSum = 0, speedClicks = 0,
            lastClockTick = 0, currentDirection;

        public int Value(Keys key)
        {
            return Value(key, Environment.TickCount);
        }

        /// <summary>
        /// Unknown keys return 0 and leave the state untouched.
        /// </summary>
        public int Value(Keys key, int tickCount)
        {
            int direction = 0, multiple = 1;

            switch (key)
            {
                case Keys.Down: case Keys.Right: case KNOB_FORWARD:
                    direction = 1;
                    break;
                case Keys.Up: case Keys.Left: case KNOB_BACKWARD:
                    direction = -1;
                    break;
                default:
                    return 0;
            }

            // The first press after start, and every change of direction, resets the state and
            // returns a single step.
            if(currentDirection == direction)
            {
                int tick_diff = tickCount - lastClockTick;
                lastClockTick = tickCount;

                if (tick_diff < MIN_DELAY_FOR_SINGLE_STEP_ms)
                {
                    // clickBufSum holds the total of the last five fast gaps: each new gap is
                    // added and the gap pushed out of the buffer is subtracted.
                    int disc = circBuf.Insert(tick_diff);
                    clickBufSum += tick_diff - disc;

                    // Acceleration starts on the fifth fast press in a row; with gaps of 150 ms
                    // the sum is 750, giving 1 + 1 = 2 steps.
                    if(++speedClicks >= MIN_FAST_CLICKS)
                    {
                        // Equivalent to 1000 / max(sum, 5 × latest gap, 1) + 1. With gaps of 30 ms
                        // the sum is 150, giving 6.67, so the multiple is 7.
                        double speed = Math.Max(1, Math.Max(clickBufSum, tick_diff * MIN_FAST_CLICKS)) / 5000.0;
                        multiple = (int)((1.0 / speed) * 0.20) + 1;
                    }
                }
                else
                    Reset();
            }
            else
                Reset();

            currentDirection = direction;
            return multiple * direction;
        }

        void Reset()
        {
            circBuf.Reset();
            clickBufSum = speedClicks = 0;
        }
    }
}
