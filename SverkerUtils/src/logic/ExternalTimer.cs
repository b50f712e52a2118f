/*
 * Measures the time between a start and a stop signal from the hardware layer, taken from the
 * clocked start and stop inputs or, when the internal enables are set, from state transitions.
 * While running, Time reports elapsed system ticks. After a stop, it reports the hardware
 * timestamp difference plus whole wraparound periods judged from the wall clock.
 */
using System;
using SverkerDLL;

namespace SverkerUtils.logic
{
    
    class ExternalTimer
    {
        /// <summary>
        /// The input index used to start the timer
        /// </summary>
        const int BI_START_INPUT = 5;

        /// <summary>
        /// The input index used to stop the timer
        /// </summary>
        const int BI_STOP_INPUT = 6;
        
        int systemStartTicks;
        /// <summary>
        /// Hardware time of the start in seconds; zero also marks a reset, which makes Time return
        /// zero.
        /// </summary>
        double startTimeInSec;
        DateTime startTime;
        TimeSpan measuredTime;
        /// <summary>
        /// Ten ticks are one microsecond, so this span is 0xFFFFFFFF microseconds, about 71.6
        /// minutes; StopEvent adds one such span per full period of elapsed wall-clock time.
        /// </summary>
        TimeSpan WRAPAROUND_TIME = new TimeSpan(10L * 0xFFFFFFFF);

        bool internStartEnable;
        bool internStopEnable;

        // Should external timer be started/stopped
        public bool Enable { get; set; }

        // Is the external time running
        public bool Running { get; private set; }

        public bool InternalStartEnable
        {
            get { return this.internStartEnable; }
            set { this.internStartEnable = value; }
        }

        public bool InternalStopEnable
        {
            get { return this.internStopEnable; }
            set { this.internStopEnable = value; }
        }

        public ExternalTimer(ISverkerHal hal)
        {
            // Clocked events carry the start and stop inputs.
            hal.Clocked += new EventHandler<TripEventArgs>(hal_Clocked);
            // Transitions start or stop the timer only when the matching internal enable is set.
            hal.Transitioned += new EventHandler<TransitionEventArgs>(hal_Transitioned);

            Enable = true;
        }

        public TimeSpan Time
        {
            get
            {
                TimeSpan time;

                if (Running)
                {
                    int nowTicks = Environment.TickCount;
                    // Milliseconds times 10000 gives TimeSpan ticks: 1500 ms elapsed gives
                    // 15,000,000 ticks, 1.5 s.
                    time = new TimeSpan(10000L * (nowTicks - systemStartTicks));
                }
                else
                {
                    if (this.startTimeInSec == 0) time = new TimeSpan(0);
                    else time = this.measuredTime;
                }

                return time;
            }
        }

        void StartEvent(double time)
        {
            // A start while running is ignored, so the first start of a run is the one measured
            // from.
            if (Enable && !Running)
            {
                startTimeInSec = time;
                systemStartTicks = Environment.TickCount;
                startTime = DateTime.Now;

                Running = true;
           }
        }

        void StopEvent(double time)
        {
            if (Enable && Running)
            {
                Running = false;

                TimeSpan span = (DateTime.Now - startTime);
                long wraparounds = span.Ticks / WRAPAROUND_TIME.Ticks;
                double timerSpan = time - startTimeInSec;
                Int64 sysTicksWraparounds = wraparounds * WRAPAROUND_TIME.Ticks;

                // For a 2.5 s timestamp difference with under 71.6 minutes of wall-clock time,
                // wraparounds is 0 and the result is 25,000,000 ticks; at 75 minutes one period of
                // 42,949,672,950 ticks is added.
                measuredTime = new TimeSpan((Int64)(timerSpan * 10000000 + sysTicksWraparounds));
            }
        }

        void hal_Clocked(object sender, TripEventArgs e)
        {
            if (e.Source == BI_START_INPUT) StartEvent(e.Time);

            if (e.Source == BI_STOP_INPUT) StopEvent(e.Time);

        }

        void hal_Transitioned(object sender, TransitionEventArgs e)
        {
            if (e.State == 0 && internStopEnable)
            {
                StopEvent(e.Time);
                return;
            }
            else if (e.State != 0 && internStartEnable)
            {
                StartEvent(e.Time);
            }
        }

        public void Reset()
        {
            Running = false;
            startTimeInSec = 0;
        }

        public void Set(TimeSpan val)
        {
            // startTimeInSec is unchanged, so after a Reset with no later start Time still reads
            // zero rather than this value.
            Running = false;
            measuredTime = val;
        }
    }
}
