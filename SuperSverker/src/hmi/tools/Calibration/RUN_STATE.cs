/*
 * Tracks which calibration phase a run is in, with separate auto and manual values for each phase.
 * InitAuto or InitManual sets the mode flag; Unselected, Selected, Started and Calibrated then
 * pick the AUTO_ or MANUAL_ value by that flag, while the Is queries accept either. No transition
 * is checked, so the phase setters can be called in any order, and after construction no method
 * sets STOPPED again.
 */
using System;

namespace SuperSverker.hmi.tools.Calibration
{
    public class RunStateCalibration
    {
        public enum RUN_STATE
        {
            /// <summary>
            /// STOPPED is 0 and the rest follow in order, from AUTO_CALIBRATED at 1 to
            /// MANUAL_STARTED at 8.
            /// </summary>
            STOPPED = 0, AUTO_CALIBRATED, AUTO_UNSELECTED, AUTO_SELECTED, AUTO_STARTED, MANUAL_CALIBRATED, MANUAL_UNSELECTED, MANUAL_SELECTED, MANUAL_STARTED
        }

        public RunStateCalibration()
        {
            theState = RUN_STATE.STOPPED;
        }

        RUN_STATE theState;
        /// <summary>
        /// Starts false, so phase setters called before InitAuto or InitManual give the MANUAL_
        /// values.
        /// </summary>
        bool IsAuto = false;

        public RUN_STATE STATE
        {
            get { return theState; }
        }

        public bool IS_AUTO
        {
            get { return IsAuto; }
        }
        public void InitAuto()
        {
            IsAuto = true;
            theState = RUN_STATE.AUTO_UNSELECTED;
        }

        public void InitManual()
        {
            IsAuto = false;
            theState = RUN_STATE.MANUAL_UNSELECTED;
        }

        public void Unselected()
        {
            if (IsAuto)
                theState = RUN_STATE.AUTO_UNSELECTED;
            else
                theState = RUN_STATE.MANUAL_UNSELECTED;
        }
        public void Selected()
        {
            if (IsAuto)
                theState = RUN_STATE.AUTO_SELECTED;
            else
                theState = RUN_STATE.MANUAL_SELECTED;
        }
        public void Started()
        {
            if (IsAuto)
                theState = RUN_STATE.AUTO_STARTED;
            else
                theState = RUN_STATE.MANUAL_STARTED;
        }
        public void Calibrated()
        {
            if (IsAuto)
                theState = RUN_STATE.AUTO_CALIBRATED;
            else
                theState = RUN_STATE.MANUAL_CALIBRATED;
        }

        public  bool IsCalibrateState()
        {
            // Either mode counts, so these queries cannot tell an auto run from a manual one;
            // IS_AUTO does that.
            if (theState.Equals(RUN_STATE.AUTO_CALIBRATED) || theState.Equals(RUN_STATE.MANUAL_CALIBRATED))
                return true;
            else 
                return false;
        }

        public bool IsUnselected()
        {
            if (theState.Equals(RUN_STATE.AUTO_UNSELECTED) || theState.Equals(RUN_STATE.MANUAL_UNSELECTED))
                return true;
            else
                return false;
        }
        public bool IsSelected()
        {
            if (theState.Equals(RUN_STATE.AUTO_SELECTED) || theState.Equals(RUN_STATE.MANUAL_SELECTED))
                return true;
            else
                return false;
        }
        public bool IsStarted()
        {
            if (theState.Equals(RUN_STATE.AUTO_STARTED) || theState.Equals(RUN_STATE.MANUAL_STARTED))
                return true;
            else
                return false;
        }
        public bool IsStopped()
        {
            if (theState.Equals(RUN_STATE.STOPPED) || theState.Equals(RUN_STATE.STOPPED))
                return true;
            else
                return false;
        }
    }
}
