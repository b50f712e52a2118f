/*
 * Declares the test session contract and the types it shares. Those types are a trip panel update
 * handler, the field kinds of trip log entries, and a pair of float ramp timings. A session
 * receives messages, starts, stops and closes, reports its closing through the settable
 * SessionClosed action, reads generator values and loads defaults. It also gets state machine
 * callbacks for done, idle, trip, state change, state timeout, and CAN errors and warnings.
 */
using System;
using SuperSverker.Messages;
using SuperSverker.logic.Report;

namespace SuperSverker.logic
{
    public delegate void TripPanelUpdateEventHandler(object sender, TripPanelUpdateEventArgs evt);

    /// <summary>
    /// Voltage is 0 and the other members follow in order, so BI_String is 11.
    /// </summary>
    public enum TRIP_LOG_FIELD_TYPE
    {
        Voltage = 0,
        VoltageDC,
        Current,
        CurrentDC,
        Phase,
        Frequency,
        BI,
        Time,
        BO,
        String,
        State,
        BI_String
    };
}

namespace SuperSverker.logic.Sessions
{
    /// <summary>
    /// A value type, so every assignment or array slot holds its own copy of both times.
    /// </summary>
    public struct SAVE_RAMPING_TIMER_ARRAY
    {
        public float prefaultTime;
        public float rampTime;
    }

    public interface ISession
    {          
        System.Action<MessageToGui> MessageToGuiAction { get; set; }
        event EventHandler SystemErrorEventHandler;
        event TripPanelUpdateEventHandler TripPanelUpdateHandler;
        string SESSION_NAME { get; }
        System.Action SessionClosed { get; set; }
        void ProcessMessageToSession(MessageToSession message);
        bool CloseTestSession();
        bool StartTestSession(string generatorviewer, string actionType);
        bool StopTestSession();
        void ReadGeneratorValues(string generatorView, Object generatorValues);
        void LoadDefaultGeneratorSettings();
        void StateMachineDone(int state_nr, uint biStatus);
        void StateMachineIdle(int state_nr);
        bool StateMachineTrip(ushort trip_byte, uint trip_time_us, int state_nr);
        bool StateMachineStateChange(int state_nr, int old_state);
        void StateMachineCanError(P2pQueue.PdoQmsg CanError, uint handle, bool clearTripPanel);
        void StateMachineCanWarning(P2pQueue.PdoQmsg CanWarning, uint handle);
        void StateMachine_StateTimeout(int state, uint biStatus);
        void StartErrorThread();
        void EnableBIEventLogging(bool enabled);
    }
}
