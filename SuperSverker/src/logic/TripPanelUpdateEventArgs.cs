/*
 * Event data for the trip panel carrying display text, a timer mode and a timer value, defaulting
 * to placeholder text with the timer off.
 */
using System;

namespace SuperSverker.logic
{
    public class TripPanelUpdateEventArgs : EventArgs
    {
        public enum TIMER_MODE
        {
            OFF,
            START_UP_COUNT,
            START_DOWN_COUNT,
            CONTINUE,
            TRIP,
            TRIP_NO_BLINK,
            STOP
        }

        public string trip_panel_text;
        public TIMER_MODE run_timer_mode;
        public float timer_value;

        /// <summary>
        /// timer_value is not set here and stays at zero.
        /// </summary>
        public TripPanelUpdateEventArgs()
        {
            trip_panel_text = "---";
            run_timer_mode = TIMER_MODE.OFF;
        }

    }
}
