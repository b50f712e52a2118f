using System;
using System.Collections.Generic;


using SverkerDLL;
using SuperSverker;


namespace SuperSverker {
  #region Class DataPack
    /// <summary>
    /// This class is used as a package to send data between the SverkerCommunicator 
    /// and the Sverker.
    /// </summary>
    public class DataPackage {
      
        string applicationName;
        string generatorMode;
        uint worksheet;
        object userAction;
        object actionType;
        object actionState;
        object tripTimeResult;
        object actionValue;
        bool confirmAction;
        object activeGenerators;
        List<string> deviceList;

        /// <summary>
        /// Holds the selection status, name and values of the selected generator behind the
        /// GeneratorSelected properties.
        /// </summary>
        internal class GeneratorStatus {
            bool status;
            string name;
            object values;
            public bool ACTIVE { get { return status; } set { status = value; ; } }
            public string NAME { get { return name; } set { name = value;} }
            public object VALUES { get { return values; } set {values = value; } }
        }

        Dictionary<String, WorkSheet> generatorValues;
        List<String> timerValues;
        GeneratorStatus generatorStatus;

        #region CONSTRUCTORS
        /// <summary>
        /// Initializes a new instance of the DataPackage class.
        /// </summary>
        public DataPackage() {
          // Collections start empty so getters never return null, except DeviceList, which stays
          // null until set.
          generatorStatus = new GeneratorStatus();
          generatorValues = new Dictionary<String, WorkSheet>();
          timerValues = new List<String>();
          // Starts as a list of strings, but the setter accepts any object without a cast.
          activeGenerators = new List<String>();
          confirmAction = false;
        }
        #endregion CONSTRUCTORS
        
        #region GETTERS AND SETTERS

        /// <summary>
        /// Read/Write property. Used by the communicator as storage for the 
        /// property 'GeneratorValues' that is used by the tester to send 
        /// a Dictionary of values of the generators.
        /// Returns as object
        /// </summary>
        /// <returns>Returns values of the generator as Dictionary(string,WorkSheet) 
        /// of the different test generators as object.</returns>
        public object GeneratorValues { get { return generatorValues; } set { generatorValues = ((Dictionary<string,WorkSheet>) value); } }

        /// <summary>
        /// Read/Write property. Used by the communicator as storage for the 
        /// property 'Worksheet'.
        /// Returns as uint
        /// </summary>
        /// <returns>Returns the worksheet number as uint</returns>
        public uint Worksheet { get { return worksheet; } set { worksheet = value; } }

        /// <summary>
        /// Read/Write property. Used by the communicator as storage for the 
        /// property 'TimerValues' that is used by the tester to send the time
        /// values that are to be updated.
        /// Returns as object
        /// </summary>
        /// <returns>Returns values of the time as List(string) as object</returns>
        public object TimerValues { get { return timerValues; } set {
            // The cast throws for anything other than a List of strings or null.
            timerValues = ((List<String>) value); } }

        /// <summary>
        /// Read/Write property. Used by the communicator as storage for the 
        /// property 'ActiveGenerators' that is used by the tester to send the 
        /// active generator names.
        /// Returns as object
        /// </summary>
        /// <returns>Returns values of the active generators as List(string) of the active 
        /// test generators as object</returns>
        public object ActiveGenerators { get { return activeGenerators; } set { activeGenerators = value; } }

        /// <summary>
        /// Read/Write property. Used by the communicator as storage for the 
        /// property 'GeneratorSelectedStatus' that is used by the tester to send 
        /// the selection status on a generator.
        /// Returns as bool
        /// </summary>
        /// <returns>Returns the selection status of the generator as bool.</returns>
        public bool GeneratorSelectedStatus { get { return generatorStatus.ACTIVE; } set { generatorStatus.ACTIVE = value; } }
        /// <summary>
        /// Read/Write property. Used by the communicator as storage for the 
        /// property 'GeneratorSelectedName' that is used by the tester to send 
        /// the name of the selected generator.
        /// Returns as string
        /// </summary>
        /// <returns>Returns the name of the selected generator as string.</returns>
        public string GeneratorSelectedName { get { return generatorStatus.NAME; } set { generatorStatus.NAME = value; } }

        /// <summary>
        /// Read/Write property. Used by the communicator as storage for the 
        /// property 'GeneratorSelectedValues' that is used by the tester to send 
        /// the values of the selected generator.
        /// Returns as object
        /// </summary>
        /// <returns>Returns the values of the selected generator as object.</returns>
        public object GeneratorSelectedValues { get { return generatorStatus.VALUES; } set { generatorStatus.VALUES = value; } }

        /// <summary>
        /// Read/Write property. Used by the communicator as storage for the 
        /// property 'ApplicationName' that is used by the tester
        /// Returns as a string of the user selection
        /// </summary>
        /// <returns>Returns the name of the selected application as a string.</returns>
        public object ApplicationName { get { return applicationName; } set { applicationName = (string) value; } }

        /// <summary>
        /// Read/Write property. Used by the communicator as storage for the 
        /// property 'GeneratorMode' that is used by the tester
        /// Returns as a string of the user selection
        /// </summary>
        /// <returns>Returns the name of the used generatormode as a string.</returns>
        public object GeneratorMode { get { return generatorMode; } set { generatorMode = (string) value; } }

        /// <summary>
        /// Read/Write property. Used by the communicator as storage for the 
        /// property 'TripTimeResult' that is used by the tester to send
        /// Returns as a string.
        /// </summary>
        /// <returns>Returns the values of the triptime as object</returns>
        public object TripTimeResult { get { return tripTimeResult; } set { tripTimeResult = (string) value;; } }

        /// <summary>
        /// Read/Write property. Used by the communicator as storage for the 
        /// property 'UserAction' that is used by the communicator
        /// Returns as object
        /// </summary>
        /// <returns>Returns as object</returns>
        public object UserAction { get { return userAction; } set { userAction = value; } }

        /// <summary>
        /// Read/Write property. Used by the communicator as storage for the 
        /// property 'ActionType' that is used by the communicator
        /// Returns as object
        /// </summary>
        /// <returns>Returns as object</returns>
        public object ActionType { get { return actionType; } set { actionType = value; } }

        /// <summary>
        /// Read/Write property. Used by the communicator as storage for the 
        /// property 'ActionState' that is used by the communicator
        /// Returns as object
        /// </summary>
        /// <returns>Returns as object</returns>
        public object ActionState { get { return actionState; } set { actionState = value; } }

        /// <summary>
        /// Read/Write property. Used by the communicator as storage for the 
        /// property 'ActionValue' that is used by the communicator
        /// Returns as object
        /// </summary>
        /// <returns>Returns as object</returns>
        public object ActionValue { get { return actionValue; } set {actionValue = value; } }

        /// <summary>
        /// Read/Write property. Used by the communicator as storage for the 
        /// property 'ConfirmAction' that is used by the communicator
        /// Returns as bool
        /// </summary>
        /// <returns>Returns as bool</returns>
        public bool ConfirmAction { get { return confirmAction; } set { confirmAction = value; } }
       /// <summary>
       /// Read/Write property. Used by the communicator as storage for the 
       /// property 'DeviceList' that is used by the tester to send
       /// List of the devices found on the network
       /// </summary>
       /// <returns>Returns as List(string)</returns>
        public List<string> DeviceList { get { return deviceList; } set { deviceList = value; } }
        #endregion GETTERS AND SETTERS
    }
    #endregion
}
