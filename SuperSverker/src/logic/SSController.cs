/*
 * Connects the view facade to the model and turns GUI button presses into model calls. The
 * constructor registers this controller with the viewer, takes the model's session-message
 * delegate and then builds the measurement and working fields. Each public method after that
 * checks or passes on the model's running state (armed or active) and forwards the request. A
 * "SUPPLY" action writes its read-back value and state into the same DataPackage it came in, so
 * the caller sees the result there.
 */
using System;
using System.Collections.Generic;

using Halloween;

using SuperSverker.hmi;
using SuperSverker.logic;
using SverkerDLL;
using SuperSverker.Messages;
using SuperSverker.Messages.ToGui;




namespace SuperSverker.logic
{
    /// <summary>
    /// This is the system controller part of the Super-Sverker
    /// </summary>
    public class SSController : IController
    {

        private IViewFacade viewer;
        private IModel model;

        public System.Action<MessageToGui> MessageToGuiAction { get; set; }
        public System.Action<MessageToSession> MessageToSessionAction { get; set; }
        

        public SSController(IViewFacade viewer, IModel model)
        {
            this.viewer = viewer;
            this.model = model;

            this.viewer.RegisterControllerListener(this);
            this.model.MessageToGuiAction = this.MessageToGuiAction;

            // When the model is an SSModel, this is its ProcessMessageToSession, which its
            // constructor assigns, so session messages sent through the controller reach the
            // model.
            this.MessageToSessionAction = this.model.MessageToSessionAction;

            //Create the Measurement part of the GUI according to the
            //devices that are found in the database.
            this.viewer.CreateMeasurementField();
            this.viewer.CreateWorkingField();
        }



        /// <summary>
        /// Only an active session is stopped first, with action state "POWER_OFF", and then given
        /// 500 ms. An armed session is not stopped here. DeviceExit ends by killing the process, so
        /// the log must be written before it.
        /// </summary>
        public void PrepareDeviceExit(bool poff)
        {
            if (this.model.IsRunningStateActive())
            {
                this.model.StopTestSession("ALL", "", "POWER_OFF");
                System.Threading.Thread.Sleep(500);
            }

            Logger.Write2file("\\SDMemory\\Logs\\SSLogFile.txt");


            model.DeviceExit(poff);
        }

        public bool IsRunningStateArmed() {
            return model.IsRunningStateArmed();
        }

        public bool IsRunningStateActive()
        {
            return model.IsRunningStateActive();
        }

        /// <summary>
        /// While a session is active, calibrateAll is false, so the model skips the board-wide
        /// calibration and calibrates only supply generators. The return value is always true.
        /// </summary>
        public bool CalibrateGenerators(bool performAmpCalibration, bool performVoltCalibration) {
            bool calibrateAll = true;
            if (model.IsRunningStateActive())
            {
                calibrateAll = false;
            }
            model.CalibrateDeviceGenerators(calibrateAll,performAmpCalibration, performVoltCalibration);
            return true;
        }

        public uint GetBoardVersions(Dictionary<string, List<uint>> statusList) {
            return model.GetBoardVersions(statusList);
        }

        /// <summary>
        /// Handles all the user actions that involves close- open relays for each generator respectively.
        /// </summary>       
        public bool UserActionButtonPress(Object action)
        {
            // Any argument that is not a DataPackage does nothing and returns true.
            if (action is DataPackage)
            {
                DataPackage package = (DataPackage)action;
                string userAction = (string)package.UserAction;
                string actionState = (string)package.ActionState;
                string actionType = (string)package.ActionType;
                string genMode = (string)package.GeneratorMode;
                string appName = (string)package.ApplicationName;
                
                switch (userAction)
                {
                    case "OFF":
                        // Returns false when there is nothing running or armed to stop. Every
                        // other path except a refused "ON" returns true.
                        if (model.IsRunningStateActive() || model.IsRunningStateArmed()) {
                            model.StopTestSession(appName, genMode, actionState);
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case "ON":
                        // Only an active session blocks a start; an armed one does not.
                        if (model.IsRunningStateActive()) {
                            return false;
                        }
                        else
                        {
                            // If the out-of-bounds check fails, a GenerationEnd message goes to
                            // the GUI through the model, and the session is never started.
                            if (SuperSverker.Utilities.IsCGValuesOutOfBoundry(1))
                            {
                                model.MessageToGuiAction(new GenerationEnd());
                                return false;
                            }
                            else
                            {
                                model.StartTestSession(appName, genMode, actionState);
                                break;
                            }
                        }
                    case "SUPPLY":
                        double rvalue = 0.0;
                        string rstate = "";
                        // The package's ActionValue and ActionState are overwritten with the read
                        // or echoed values from the model.
                        model.SupplyOutputSettings(actionType, out rvalue, out rstate, (double) package.ActionValue, actionState, (string)package.GeneratorMode);
                        package.ActionValue = rvalue;
                        package.ActionState = rstate;
                        break;
                    default:
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// This method will return the current status of the device.
        /// </summary>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        public uint GetDeviceStatus(string deviceName)
        {
            return model.GetDeviceStatus(deviceName);
        }
    }   
}
