using System;
using System.Collections.Generic;

namespace Initialization
{
    /// <summary>
    /// Event data passed from the initialisation process.
    /// </summary>
    public class CustomEventArgs : EventArgs
    {
        /// <summary>
        /// These fields are plain storage with no checks. Lists are stored and returned by
        /// reference, so the sender and handlers share one instance.
        /// </summary>
        private string type;
        private Object actionvalue;
        private Object actionstate;
        private Object actiontype;
        private Object timerValues;
        private string applicationName;
        private string generatorViewer;

        private bool confirm;
        
        // Handle the various messages from the SSV Init process to the SSV main
        private List<string> boardUnavailableList;
        private List<string> appUnavailableList;
        private List<string> addressConflictList;
        private List<string> addressOutOfRangeList;
        
        private uint canstatus;
        private bool config_file_exist;
        private bool io_interface_ready;
        private bool can_network_ready;

        /// <summary>
        /// Only confirm is set. The lists stay null until assigned, so handlers must check them
        /// before enumerating.
        /// </summary>
        public CustomEventArgs()
        {
            confirm = false;
        }

        /// <summary>
        /// All other members keep their defaults: null lists and objects, false flags, and
        /// CAN_STATUS 0.
        /// </summary>
        public CustomEventArgs(Object actiontype, string type)
        {
            this.actiontype = actiontype;
            this.type = type;
            confirm = false;
        }

        /// <summary>
        /// Null until set. Changes made by a handler to the list are seen by the sender.
        /// </summary>
        public List<string> BOARD_UNAVAILABLE
        {
            get { return boardUnavailableList; }
            set { boardUnavailableList = value; }
        }

        public List<string> ADDRESS_CONFLICT
        {
            get { return addressConflictList; }
            set { addressConflictList = value; }
        }
        
        public List<string> ADDRESS_OUT_OF_RANGE
        {
            get { return addressOutOfRangeList; }
            set { addressOutOfRangeList = value; }
        }

        public List<string> APP_UNAVAILABLE
        {
            get { return appUnavailableList; }
            set { appUnavailableList = value; }
        }

        /// <summary>
        /// Raw value whose meaning is set by whoever fills it. It is 0 unless assigned.
        /// </summary>
        public uint CAN_STATUS
        {
            get { return canstatus; }
            set { canstatus = value; }
        }
        
        /// <summary>
        /// Defaults to false, so a handler that reads an unset flag sees "not present".
        /// </summary>
        public bool CONFIG_FILE
        {
            get { return config_file_exist; }
            set { config_file_exist = value; }
        }
        
        /// <summary>
        /// Defaults to false, so an unset flag reads as "not ready".
        /// </summary>
        public bool IO_INTERFACE
        {
            get { return io_interface_ready; }
            set { io_interface_ready = value; }
        }

        /// <summary>
        /// Defaults to false, so an unset flag reads as "not ready".
        /// </summary>
        public bool CAN_NETWORK
        {
            get { return can_network_ready; }
            set { can_network_ready = value; }
        }


        /// <summary>
        /// Typed as Object, so receivers must cast it to whatever type the sender stored. It is
        /// null when built by the parameterless constructor.
        /// </summary>
        public Object ActionType
        {
            get { return actiontype; }
            set { actiontype = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Null unless set, and typed as Object, so a cast is needed.
        /// </summary>
        public Object ActionValue
        {
            get { return actionvalue; }
            set { actionvalue = value; }
        }

        public Object ActionState
        {
            get { return actionstate; }
            set { actionstate = value; }
        }

        public Object TimerValues
        {
            get { return timerValues; }
            set { timerValues = value; }
        }

        public string ApplicationName
        {
            get { return applicationName; }
            set { applicationName = value; }
        }

        public string GeneratorViewer
        {
            get { return generatorViewer; }
            set { generatorViewer = value; }
        }

        /// <summary>
        /// False from both constructors. Because the event args object is shared, a value set by a
        /// handler can be read back by the sender after the event is raised.
        /// </summary>
        public bool ConfirmAction
        {
            get { return confirm; }
            set { confirm = value; }
        }
    }

    /// <summary>
    /// This class contains strings that are used to inform the user about errors in the target and or the CANbus network
    /// </summary>
    public class ERROR_MESSAGES
    {
        /// <summary>
        /// Title of the error messages
        /// </summary>
        public const string SVERKER_900 = "Sverker 900";
        
        /// <summary>
        /// Adding at the end of an error message to inform that the application will terminate
        /// </summary>
        public const string TERMINATE_APP = "Application is terminated";

        /// <summary>
        /// Displayed when no config file is available in the target
        /// </summary>
        public const string MISSING_CONFIG_FILE = "No Config File on Disk!";

        /// <summary>
        /// Displayed when the target is unable to open the I/O interface
        /// </summary>
        public const string IO_IF_BROKEN = "IO Interface Broken!";

        /// <summary>
        /// Displayed when the CAN bus initialisation failed, -> no communcation is possible
        /// </summary>
        public const string CANBUS_ERROR = "CAN bus error!";

        /// <summary>
        /// Displayed when no Io-Board are still available
        /// </summary>
        public const string IO_BOARD_UNAVAILABLE = "IO-board unavailable!";
       
        /// <summary>
        /// Displayed when no nodes are found
        /// </summary>
        public const string NO_BOARDS = "No boards found on the CAN bus";
        
        /// <summary>
        /// Displayed when no generation module (i.e. VG or CG) can be found when the target enters into run mode
        /// </summary>
        public const string NO_GEN_BOARDS = "No VG or CG boards found!";
        
        /// <summary>
        /// Addition to the message NO_GEN_BOARDS
        /// </summary>
        public const string BOARD = "  Node";

        /// <summary>
        /// Addition to the message NO_GEN_BOARDS
        /// </summary>
        public const string BOARDs = "  Nodes";

        /// <summary>
        /// Displayed when any intended node is missing
        /// </summary>
        public const string MISSING_NODE = "Missing CAN node!";

        /// <summary>
        /// Displayed when one or more intended node are missing
        /// </summary>
        public const string MISSING_NODES = "Missing CAN nodes!";

        /// <summary>
        /// Displayed when SPEC address conflict occurs
        /// </summary>
        public const string MISSING_NODE_ADDRESS_ERROR = "Missing CAN node/address error!";

        /// <summary>
        /// Displayed when SPEC address conflicts occur
        /// </summary>
        public const string MISSING_NODES_ADDRESS_ERRORS = "Missing CAN nodes/address error!";

        /// <summary>
        /// Displayed when any application is missing on a node
        /// </summary>
        public const string MISSING_APP = "Missing application on node(s)!";

        /// <summary>
        /// Displayed as a title in the cautioning window when any application, for example missing application, application not running, or address conflict, are detected
        /// </summary>
        public const string MISSING_HOST_APP = "Missing application";

        /// <summary>
        /// Like the other constants here, this is inlined into callers at compile time, so
        /// assemblies that use it must be rebuilt after a change.
        /// </summary>
        public const string MISSING_APP_IO = "Missing application on IO-Board!";
        
        /// <summary>
        /// Displayed when address conflict occurs
        /// </summary>
        public const string ADDRESS_CONFLICT = "Address conflict: ";

        /// <summary>
        /// Displayed when a peripheral or node using a SPEC address out of valid range are detected
        /// </summary>
        public const string ADDRESS_OUT_OF_RANGE = "Address out of range: ";
    }

}
