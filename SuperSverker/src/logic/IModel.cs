/*
 * Declares the model contract. It carries GUI and session message delegates, raises device trigger
 * events, starts and stops test sessions by application name, reports running and armed state, and
 * sets the idle state. It also exits the device, exchanges supply output settings through out
 * parameters, calibrates generators, and reports board versions and device status.
 */
using System;
using System.Collections.Generic;
using SuperSverker.Messages;

namespace SuperSverker.logic
{
    public delegate void DeviceTriggerEventHandler(object sender, DeviceTriggerEventArgs evt);

    public interface IModel
    {
        System.Action<MessageToGui> MessageToGuiAction { get; set; }
        System.Action<MessageToSession> MessageToSessionAction { get; set; }
        event DeviceTriggerEventHandler DeviceTriggerEvent;
        void StartTestSession(string applicationName, string generatorviewer, string actionState);
        void StopTestSession(string applicationName, string generatorviewer, string actionState);
        bool IsRunningStateActive();
        bool IsRunningStateArmed();
        void SetIdleState();
        void DeviceExit(bool poff);
        void SupplyOutputSettings(string actionState, out double rdvalue, out string state, 
            double wrvalue, string wrstate, string generatorMode);
        /// <summary>
        /// Unlike IController.CalibrateGenerators, this takes a calibrateAll flag and returns
        /// nothing.
        /// </summary>
        void CalibrateDeviceGenerators(bool calibrateAll, bool performAmpCalibration, bool performVoltCalibration);
        uint GetBoardVersions(Dictionary<string, List<uint>> statusList);
        uint GetDeviceStatus(string deviceName);
    }
}
