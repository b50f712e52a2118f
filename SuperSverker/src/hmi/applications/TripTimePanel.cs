/*
 * Shows a trip or timer reading on a yellow panel with one centered label, and can count that
 * reading up or down on a background thread. UpdatePanel reloads the time-unit settings, then
 * switches on the requested mode. The start modes set the shared timer value and step and call
 * StartTripTimer. The stop and trip modes raise the stop flag and format a final text. The
 * counting thread repaints the label through UpdateText. The mutex pairs StartTripTimer with the
 * thread's exit, so a start either keeps the live thread or creates a new one. Readings are shown
 * in seconds or, when the setting is on, converted to cycles of the configured frequency.
 */
using System;
using System.Windows.Forms;
using SverkerDLL;
using SuperSverker.logic;
using System.Threading;
using System.Drawing;

namespace SuperSverker.hmi.applications
{
    public class TripTimePanel : Panel
    {
        public Label trip_value;
        public uint value;

        /// <summary>
        /// Raised by StopTripTimer. It is cleared either by the counting thread as it exits or by
        /// StartTripTimer, which cancels a pending stop.
        /// </summary>
        public Boolean stop_running_timer; // Running timer is to stop counting
        

        /// <summary>
        /// Static, so every TripTimePanel instance reads and writes this same value. The counting
        /// thread adds elapsed seconds to it.
        /// </summary>
        public static float timer_value; // Value of running timer.

        /// <summary>
        /// The sign sets the direction: the start modes use 1.0 to count up and -1.0 to count down,
        /// scaling the elapsed seconds.
        /// </summary>
        public float timer_inc = 0.1f; // Increment or decrement the timer value. 

        public int binary_number; // Binary Input number displayed
        public String prefix = "TRIP "; // Prefix
        public String unity = " s"; // Unity
        public String text = "---";
        public String text_format = "---";


        public Thread ongoing_thread;  // The thread on going
        /// <summary>
        /// True from a successful start until the counting thread exits. It is read and written
        /// under the mutex.
        /// </summary>
        public Boolean running_timer_on; // Is running timer on

        public uint running_timer_count;

        /// <summary>
        /// Guards running_timer_on and stop_running_timer so that a start cannot interleave with
        /// the thread's exit.
        /// </summary>
        private Mutex mutex;

        
        private SYSTEM_SETTINGS sysSettings = new SYSTEM_SETTINGS();
        private DEFAULT_GENERATOR_SETUP deviceSetup = new DEFAULT_GENERATOR_SETUP();
        private String valFormat = "F3";
        private double frequency;
        private Boolean timeInCycles;
        

        public TripTimePanel(Size panelSize)
        {
            // Init Mutex
            mutex = new Mutex();

            this.Size = panelSize;

            this.BackColor = Color.Yellow;

            trip_value = new Label();
            trip_value.BackColor = Color.Yellow;
            trip_value.ForeColor = Color.Red;
            trip_value.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            trip_value.TextAlign = ContentAlignment.MiddleCenter;
            trip_value.Size = new Size(panelSize.Width, panelSize.Height + 10);
            trip_value.Location = new Point(0, 4);
            this.Controls.Add(trip_value);
            // On Windows CE a tap on the label reaches the panel under it; here the label passes
            // it on.
            trip_value.Click += (s, e) => OnClick(e);

            // Setting these through their properties also resets the prefix to "TRIP " and the
            // label to dashes.
            BINARY_INPUT = 0;
            TRIP_TIME = 0;

            deviceSetup.Reg2val();

            // The stored frequency divided by 1000 and rounded to three decimals, e.g. a stored
            // 50000 gives 50.0. It is used only to convert to cycles.
            frequency = Math.Round(Convert.ToDouble(deviceSetup.frequency) / 1000, 3);

            sysSettings.Reg2val("SOFTWARE\\Sverker900");

            // Any nonzero setting selects cycles, and valFormat then keeps one decimal instead of
            // three.
            timeInCycles = (sysSettings.TimeInCycles == 0) ? false : true;
            if (timeInCycles)
                valFormat = "F1";
            else
                valFormat = "F3";
            

        }

        /// <summary>
        /// Update from main screen use SuperSVerkerState TRIP; STOP etc
        /// </summary>
        /// <param name="TPe"></param>
        public void UpdatePanel(TripPanelUpdateEventArgs TPe)
        {
            // The settings are read again on every update, so a change of time unit or frequency
            // applies from this mode switch on. A running thread keeps the sleep period it chose
            // at start but checks timeInCycles on each tick.
            deviceSetup.Reg2val();
            sysSettings.Reg2val("SOFTWARE\\Sverker900");
            timeInCycles = (sysSettings.TimeInCycles == 0) ? false : true;
            frequency = Math.Round(Convert.ToDouble(deviceSetup.frequency) / 1000, 3);
            if (timeInCycles)
            {
                valFormat = "F1";
            }
            else
            {
                valFormat = "F3";
            }

            UpdatePanel_worker(TPe);
        }

        private void UpdatePanel_worker(TripPanelUpdateEventArgs TPe)
        {
            // Every stop-type mode raises the stop flag first, so the counting thread ends on its
            // next wake-up rather than at once.
            switch (TPe.run_timer_mode)
            {
                case TripPanelUpdateEventArgs.TIMER_MODE.OFF:
                    StopTripTimer();
                    this.text = TPe.trip_panel_text;
                    UpdateText();
                    break;

                // Counts up from zero in the format the caller passed, converted to the cycles
                // form when that unit is on.
                case TripPanelUpdateEventArgs.TIMER_MODE.START_UP_COUNT:
                    this.timer_inc = 1.0f;
                    timer_value = 0.0f;

                    if (timeInCycles)
                    {
                        text_format = Utilities.SetCCSTextFormat(TPe.trip_panel_text);
                    }
                    else
                    {
                        text_format = TPe.trip_panel_text;
                    }
                   
                    StartTripTimer();
                   
                    break;

                // Counts down from the caller's value. No lower bound is applied, so the reading
                // can pass below zero.
                case TripPanelUpdateEventArgs.TIMER_MODE.START_DOWN_COUNT:
                    this.timer_inc = -1.0f;
                    timer_value = TPe.timer_value;

                    if (timeInCycles)
                    {
                        text_format = Utilities.SetCCSTextFormat(TPe.trip_panel_text);
                    }
                    else
                    {
                        text_format = TPe.trip_panel_text;
                    }

                    StartTripTimer();
                    break;

                // Changes only the format. A running thread picks it up on its next tick, and the
                // timer value is left as it is.
                case TripPanelUpdateEventArgs.TIMER_MODE.CONTINUE:
                    text_format = timeInCycles ? Utilities.SetCCSTextFormat(TPe.trip_panel_text) : TPe.trip_panel_text;
                    break;

                // Shows the caller's time as the final reading, then blinks on the calling thread.
                // This holds the caller for six steps of 300 ms, about 1.8 s.
                case TripPanelUpdateEventArgs.TIMER_MODE.TRIP:
                    StopTripTimer();

                    if (timeInCycles)
                    {
                        TPe.trip_panel_text = Utilities.SetCCSTextFormat(TPe.trip_panel_text);
                        timer_value = Utilities.ConvTimer_float_s_To_float_ccs(TPe.timer_value, frequency);
                    }
                    else
                    {
                        timer_value = TPe.timer_value;
                    }

                    text = String.Format(TPe.trip_panel_text, timer_value);
                    UpdateText();
                    thread_blinkingTrip();
                    break;

                // Shows the same final text as TRIP but without the blink, so the caller returns
                // at once.
                case TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK:
                    StopTripTimer();

                    if (timeInCycles)
                    {
                        TPe.trip_panel_text = Utilities.SetCCSTextFormat(TPe.trip_panel_text);
                        timer_value = Utilities.ConvTimer_float_s_To_float_ccs(TPe.timer_value, frequency);
                    }
                    else
                    {
                        timer_value = TPe.timer_value;
                    }

                    text = String.Format(TPe.trip_panel_text, timer_value);
                    UpdateText();
                    break;

                // Shows the panel's own counted value rather than a value from the caller.
                case TripPanelUpdateEventArgs.TIMER_MODE.STOP:
                    StopTripTimer();

                    if (timeInCycles)
                    {
                        TPe.trip_panel_text = Utilities.SetCCSTextFormat(TPe.trip_panel_text);
                        timer_value = Utilities.ConvTimer_float_s_To_float_ccs(timer_value, frequency);
                    }

                    text = String.Format(TPe.trip_panel_text, timer_value);
                    UpdateText();
                    break;

                default:
                    throw (new Exception("Error: UpdatePanel no such timer mode!"));
               

            }

        }


        /// <summary>
        /// Callable from any thread. Off the UI thread it re-enters itself through Invoke, and if
        /// Invoke throws, it stops counting and writes the exception to the console.
        /// </summary>
        public void UpdateText()
        {
            if (trip_value.InvokeRequired)
            {
                try
                {
                    this.Invoke(new MethodInvoker(UpdateText));

                }
                catch (Exception e)
                {
                    StopTripTimer();
                    Console.WriteLine(e.ToString());


                }

            }
            else
            {
                trip_value.Text = this.text;
            }


        }

        /// <summary>
        /// Body of the counting thread. Each pass sleeps 100 ms in cycles mode or 333 ms otherwise,
        /// then adds the measured tick difference times timer_inc, so sleep jitter does not shift
        /// the total. For example, with timer_inc at -1 and 340 ms elapsed, the value drops by
        /// 0.34.
        /// </summary>
        public void Thread_Timer()
        {
            int new_value = Environment.TickCount;
            int old_value = Environment.TickCount;

            float timer_value_tp;

            if (timeInCycles)
            {
                timer_value_tp = Utilities.ConvTimer_float_s_To_float_ccs(timer_value, frequency);
            }
            else
            {
                timer_value_tp = timer_value;
            }

            // The first text is formatted here but reaches the label only after the first sleep.
            text = String.Format(text_format, timer_value_tp);

            int thread_period = timeInCycles ? 100 : 333; // Delayer between thread-ring

            while (true)
            {

                Thread.Sleep(thread_period);

                // The exit happens under the mutex, so StartTripTimer sees either a live thread it
                // can keep or a cleared flag that makes it start a new thread.
                if (stop_running_timer)
                {
                    mutex.WaitOne();
                    running_timer_on = false;
                    stop_running_timer = false;
                    mutex.ReleaseMutex();
                    return;
                }

                new_value = Environment.TickCount;

                timer_value += timer_inc * (float)(((new_value) - (old_value)) / 1000f);

                old_value = new_value;


                if (timeInCycles)
                {
                    timer_value_tp = Utilities.ConvTimer_float_s_To_float_ccs(timer_value, frequency);
                }
                else
                {
                    timer_value_tp = timer_value;
                }

                text = String.Format(text_format, timer_value_tp);
                
                UpdateText();

            }
        }

        // Startes a thread which counts time on the trip panel
        public void StartTripTimer()
        {
            // If a thread is still alive, even one told to stop, clearing the flag keeps it
            // running with the new timer_value and step instead of starting a second thread.
            mutex.WaitOne();
            if (running_timer_on)
            {
                stop_running_timer = false;
                mutex.ReleaseMutex();
                return;
            }

            stop_running_timer = false;
            running_timer_on = true;
            ongoing_thread = new Thread(new ThreadStart(Thread_Timer));
            ongoing_thread.Priority = ThreadPriority.AboveNormal;
            ongoing_thread.Start();
            mutex.ReleaseMutex();

        }

        // Stop counting but thread is still executing
        public void StopTripTimer()
        {            
            // Only a request, set without the mutex. The thread notices it after its current
            // sleep, up to 333 ms later.
            stop_running_timer = true;
        }

        public void SetNoTrip()
        {
            trip_value.Text = "------";
        }

        public uint TRIP_TIME
        {
            get
            {
                return this.value;
            }

            set
            {
                // Stores the raw value and resets the label to dashes.
                this.value = value;

                String str_value = ((value / 1000.0)).ToString("#0.000");

                trip_value.Text = "------";
                
            }
        }

        public int BINARY_INPUT
        {
            get
            {
                return this.binary_number;
            }
            set
            {
                this.binary_number = value;

                // Positive numbers go into the prefix, e.g. 3 gives "TRIP [3] ". Zero or a
                // negative number restores the plain "TRIP ".
                if (this.binary_number > 0)
                {
                    prefix = "TRIP [" + value.ToString() +"] ";
                }
                else
                {
                    prefix = "TRIP ";
                }

            }
        }

        public String PREFIX
        {
            get
            {
                return this.prefix;
            }

            set
            {
                this.prefix = value;
            }
        }

        public uint RUNNING_TIMER_COUNT
        {
            get
            {
                return this.running_timer_count;
            }
            set
            {
                this.running_timer_count = value;
            }
        }

        /// <summary>
        /// Toggles only when the label's current red state differs from ToRed, so repeated calls
        /// with the same argument leave the colors as they are.
        /// </summary>
        public void ToggleLabelBackground(bool ToRed)
        {
            Color col = this.trip_value.BackColor;
            if (!col.Equals(Color.Red))
            {
                if (ToRed)
                {
                    ToggleLabelBackground();
                }
            }
            else
            {
                if (!ToRed)
                {
                    ToggleLabelBackground();
                }
            }
        }

        /// <summary>
        /// Swaps the two color schemes for the panel and the label together. When called from
        /// another thread, it runs on the UI thread through Invoke.
        /// </summary>
        public void ToggleLabelBackground()
        {
            if (this.trip_value.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.ToggleLabelBackground));
                return;
            }
            if (this.trip_value.BackColor.Equals(Color.Red))
            {
                this.BackColor = Color.Yellow;
                this.trip_value.BackColor = Color.Yellow;
                this.trip_value.ForeColor = Color.Red;
            }
            else
            {
                this.BackColor = Color.Red;
                this.trip_value.BackColor = Color.Red;
                this.trip_value.ForeColor = Color.Yellow;
            }


        }

        public void thread_blinkingTrip()
        {
            // Six toggles is an even count, so the colors end where they started. Refresh repaints
            // at each step because the sleeps would otherwise hold off painting when this runs on
            // the UI thread.
            for (int i = 6; i > 0; i--)
            {
                ToggleLabelBackground();
                this.trip_value.Refresh();                
                Thread.Sleep(300);
            }
        }

        public void EndOfOutputGeneration()
        {
            StopTripTimer();
        }

        // Blinking in a thread
        public void BlinkOnTrip()
        {            
                // Runs the same blink on a new thread, so the caller is not held for the 1.8 s it
                // takes.
                Thread thread_blink = new Thread(thread_blinkingTrip);
                thread_blink.Start();
            
        }

    }

}
