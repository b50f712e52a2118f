/*
 * Runs a background thread that turns requests into calls to the Up or Down delegate, one step per
 * call with the argument 1. The three-argument constructor starts the thread, and the thread waits
 * on autoResetEvent; Update, Stop, Start and Terminate change the shared fields and then signal
 * it. In SINGLE mode the thread makes one step and then waits with no timeout. In AUTO mode it
 * repeats the step every speed milliseconds until Stop or an Update in SINGLE mode.
 */
using System;
using System.Threading;

namespace SuperSverker.hmi.tools.CTMagnetization
{
    class AutoTurn
    {
        public double autoTurnIncrement;

        public bool Running;
        
        int speed; 
        AutoResetEvent autoResetEvent = new AutoResetEvent(false);
        AutoResetEvent autoMeasureEvent = new AutoResetEvent(false);

        public delegate void Operation(object t);
        public enum TurnMode { SINGLE, AUTO}

        public Operation Up;
        public Operation Down;
        public TurnMode Mode {get;set;}
        public int DirectionCounter {get;set;}
        public int Direction { get; set; }
        public int Interval { get; set; }

        /// <summary>
        /// Starts no thread and leaves Up and Down unassigned.
        /// </summary>
        public AutoTurn()
        {
        }
        public AutoTurn(Operation upMethod, Operation downMethod, int Milliseconds)
        {
            autoTurnThread = new System.Threading.Thread(new System.Threading.ThreadStart(autoTurnProc));

            this.Up = upMethod;
            this.Down = downMethod;
            autoResetEvent.Reset();
            this.Interval = -1;
            this.Running = true;
            this.Direction = 0;
            // Milliseconds is the wait between steps in AUTO mode.
            this.speed = Milliseconds;
            this.DirectionCounter = 0;
            this.autoTurnThread.Start();

        }

        public void Start()
        {
            Running = true;
            autoResetEvent.Set();
        }
        public void Terminate()
        {
            Running = false;
            autoResetEvent.Set();
        }
        public void Update(int direction, TurnMode mode)
        {
            DirectionCounter += direction;
            // Keeps DirectionCounter in the range -1 to 1; from 1, Update(1) gives 2, which is
            // clamped to 1, and a following Update(-1) gives 0.
            DirectionCounter = Math.Max(DirectionCounter, -1);
            DirectionCounter = Math.Min(DirectionCounter, 1);
            Direction = direction;
            Mode = mode;
            autoResetEvent.Set();
        }
        public void Stop()
        {
            Mode = TurnMode.SINGLE;
            Direction = 0;
            autoResetEvent.Set();
        }

        Thread autoTurnThread;
        public void autoTurnProc()
        {
            while (Running)
            {
                // An Interval of -1 waits with no timeout; in AUTO mode the wait ends after speed
                // milliseconds, so the step repeats without a new signal.
                autoResetEvent.WaitOne(Interval, false);

                if (Direction > 0)
                    Up(1);
                if (Direction < 0)
                    Down(1);
                Interval = (Mode == TurnMode.AUTO) ? speed : -1;
                // In SINGLE mode Direction goes back to 0, so the next wake with no Update makes
                // no step; after Terminate the loop may make one last step before it checks
                // Running.
                Direction = (Mode == TurnMode.AUTO) ? Direction : 0;

            }
        }
    }
}
