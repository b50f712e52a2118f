/*
 * Shows an InformationIcon once a stopwatch-timed period passes without being stopped or
 * restarted. The constructor starts a background thread that wakes every second, or sooner when
 * Start sets the event. The thread creates the icon only when the timer is running, the elapsed
 * time exceeds the timeout and no icon has been shown yet. Start arms the timer, Update restarts
 * the timing, and Stop cancels it and closes any icon already shown.
 */
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;

namespace SuperSverker.hmi.tools.CTMagnetization
{
    class TimeoutIcon
    {
        Thread customThread;
        int milliseconds;
        string filename;
        AutoResetEvent autoEvent;
        public delegate void Operation(string s);
        bool Running;
        Stopwatch StartTime { get; set; }
        Point position;
        bool hasBeenShown;
        InformationIcon icon;

        public TimeoutIcon(string filename, int milliseconds, Point Position)
        {
            customThread = new Thread(new ThreadStart(timeoutProc));
            StartTime = new Stopwatch();
            this.milliseconds = milliseconds;
            this.filename = filename;
            // autoEvent is created before the thread starts, so a call to Start right after
            // construction finds it ready.
            autoEvent = new AutoResetEvent(false);
            customThread.Start();
            Running = false;
            position = Position;
        }
            
        public void SetTimeout(int milliseconds)
        {
            this.milliseconds = milliseconds;
        }

        /// <summary>
        /// Restarting the stopwatch pushes the icon back: with a 5000 ms timeout, calling this at
        /// 4000 ms means the icon appears no sooner than 5000 ms after this call.
        /// </summary>
        public void Update()
        {
            StartTime.Reset();
            StartTime.Start();
        }

        public void Start(string name)
        {
            filename = name;
            StartTime.Reset();
            StartTime.Start();
            // Setting the event wakes the worker at once instead of leaving it to finish its
            // one-second wait.
            autoEvent.Set();
            Running = true;
            hasBeenShown = false;
        }

        public void Start()
        {
            Start(filename);
        }

        public void Stop()
        {
            Running = false;
            StartTime.Stop();
            autoEvent.Reset();
            // Marking the icon as shown keeps the worker from creating one after a stop, until the
            // next Start clears the flag.
            hasBeenShown = true;
            if (icon != null)
            {
                icon.Close();
                icon = null;
            }
        }

        public void stopThread()
        {
            customThread.Abort();
            customThread=null;
        }

        public void timeoutProc()
        {
            using(autoEvent)
            while(true)
            {
                // The one-second wait sets how late the icon can be: it appears within about a
                // second after the timeout passes.
                autoEvent.WaitOne(1000, false);
                if (Running && StartTime.ElapsedMilliseconds > milliseconds && !hasBeenShown)
                {
                    // The icon is created on the worker thread, and this reference is what Stop
                    // later closes.
                    icon = new InformationIcon(filename, position, Keys.Right);
                    hasBeenShown = true;
                }
                autoEvent.Reset();
            }//End of While Loop
        }


    }
}
