/*
 * Declares the controller contract: message delegates towards the GUI and the session, handling of
 * user button presses, running and armed state queries, preparing device exit, generator
 * calibration, and board version and device status queries.
 */
using System;
using System.Collections.Generic;
using SuperSverker.Messages;
using System.Windows.Forms;

namespace SuperSverker.logic
{
    public interface IController
    {
        System.Action<MessageToGui> MessageToGuiAction { get; set; }
        System.Action<MessageToSession> MessageToSessionAction { get; set; }        
        bool UserActionButtonPress(object action);
        bool IsRunningStateActive();
        bool IsRunningStateArmed();
        void PrepareDeviceExit(bool poff);
        bool CalibrateGenerators(bool performAmpCalibration, bool performVoltCalibration);
        uint GetBoardVersions(Dictionary<string, List<uint>> statusList);
        uint GetDeviceStatus(string deviceName);
    }
}
