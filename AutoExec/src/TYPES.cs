/*
 * Defines the event codes and data carried from the device side to the form. TYPES holds the codes
 * that MainForm's dispatcher switches on. UserActionEventArgs carries one code plus an optional
 * message, DialogData, byte-count list and progress-bar flag. The ACTIONTYPE and RESPONSETYPE
 * constants give other names to the same numbers.
 */
using System;
using System.Collections.Generic;

namespace AutoExec
{
    public class TYPES
    {
        public const int TYPE_MSG = 1;
        public const int TYPE_DIALOG = 2;
        public const int TYPE_OK = 3;
        public const int TYPE_TRX_INFO = 4;
        public const int TYPE_ENABLE_PROGRESS_BAR = 5;
        public const int TYPE_EXIT = 10;
        public const int TYPE_EXIT_DLG = 11;
    }

    //************ Below are Class defentions for user interface callbacks for Dialogs ************

    public class DialogData
    {
        public String dialogMsg;
        /// <summary>
        /// MainForm shows one button with texts[0] when this is 1, and adds a second button with
        /// texts[1] when it is 2.
        /// </summary>
        public int noButton;
        public List<String> texts;

        public DialogData(String msg, int nrOfButtons, List<String> buttonStrings)
        {
            this.dialogMsg = msg;
            this.noButton = nrOfButtons;
            // Copies the strings into a new list, so later changes to the caller's list do not
            // reach the dialog; a null buttonStrings throws in the foreach.
            this.texts = new List<String>();
            foreach (String s in buttonStrings)
                this.texts.Add(s);
            
        }

    }

    public delegate void UserActionEventHandler(object sender, UserActionEventArgs evt);

    public class UserActionEventArgs : EventArgs
    {
        public const int ACTIONTYPE_SENDSTATUS = TYPES.TYPE_MSG;
        public const int ACTIONTYPE_RESPONSE = TYPES.TYPE_DIALOG;
        public const int ACTIONTYPE_ERROR = TYPES.TYPE_OK;
        public const int ACTIONTYPE_INFO = TYPES.TYPE_TRX_INFO;
        public const int ACTIONTYPE_PROGRESS_BAR = TYPES.TYPE_ENABLE_PROGRESS_BAR;
        public const int ACTIONTYPE_EXIT = TYPES.TYPE_EXIT;
        public const int ACTIONTYPE_FAILED_AI = TYPES.TYPE_EXIT_DLG;
        // The response types are the number of buttons the dialog shows.
        public const int RESPONSETYPE_OK = 1;
        public const int RESPONSETYPE_YESNO = 2;
        /// <summary>
        /// Has the same value as RESPONSETYPE_OK.
        /// </summary>
        public const int RESPONSETYPE_ERROR = 1;

        private int type;
        private String msg;
        public DialogData dialogData;
        public List<uint> dataList;
        public bool displayProgressBar;
        
        public UserActionEventArgs() { }

        public UserActionEventArgs(int type)
        {
            this.type = type;
        }
        /// <summary>
        /// Builds the DialogData from the button count, message and strings; the other constructors
        /// leave dialogData null unless a caller assigns it, and handlers that read it need it set.
        /// </summary>
        public UserActionEventArgs(int type, int nrOfButtons, String dialogMsg, List<String> buttonString)
        {
            this.type = type;
            this.dialogData = new DialogData(dialogMsg, nrOfButtons, buttonString);
        }
        
        public int Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        /// <summary>
        /// Msg has no constructor parameter and is set only through this property; MainForm appends
        /// it to the status log and compares it to "start" on exit.
        /// </summary>
        public String Msg
        {
            get { return this.msg; }
            set { this.msg = value; }
        }
    }
}
