/*
 * Event data for one user action. It holds a text Type, loosely typed action, value, state and
 * timer objects, application and viewer names, and a modal confirmation flag. Only ActionType and
 * Type can be supplied through a constructor. Everything else is assigned afterwards and stays
 * null or false until then. Most members are typed object, so handlers cast them back to whatever
 * the raiser stored, such as the ActionButton instance that ActionButton passes as ActionType.
 */
using System;

namespace SuperSverker.hmi
{
    /// <summary>
    /// Event arguments for user action event
    /// </summary>
    public class UserActionEventArgs : EventArgs
    {
        private string type;
        private object actionvalue;
        private object actionstate;
        private object actiontype;
        private object timerValues;
        private string applicationName;
        private string generatorViewer;
        private bool confirm;

        public UserActionEventArgs()
        {
            confirm = false;
        }

        /// <summary>
        /// Argument order is the acting object first, then its text label; ActionButton passes
        /// itself and its caption here.
        /// </summary>
        public UserActionEventArgs(object actiontype, string type)
        {
            this.actiontype = actiontype;
            this.type = type;
            confirm = false;
        }

        public object ActionType
        {
            get
            {
                return actiontype;
            }

            set
            {
                this.actiontype = value;
            }
        }

        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                this.type = value;
            }
        }     
        
        /// <summary>
        /// Any object may be stored here because no type is enforced. A wrong cast therefore shows
        /// up only in the handler that reads it, as an InvalidCastException.
        /// </summary>
        public object ActionValue
        {
            get
            {
                return actionvalue;
            }

            set
            {
                this.actionvalue = value;
            }
        }        
        
          public object ActionState
        {
            get
            {
                return actionstate;
            }
       
            set
            {
                this.actionstate = value;
            }
        }
        
        /// <summary>
        /// Typed object here, whereas GeneratorUpdateEventArgs uses List&lt;string&gt; for timer
        /// values, so a cast is needed when moving values between the two.
        /// </summary>
        public object TimerValues
        {
            get
            {
                return timerValues;
            }

            set
            {
                timerValues = value;
            }

        }

        public string ApplicationName
        {
            get
            {
                return applicationName;
            }
            set
            {
                applicationName = value;
            }
        }

        public string GeneratorViewer
        {
            get
            {
                return generatorViewer;
            }
            set
            {
                generatorViewer = value;
            }
        }

        /// <summary>
        /// To confirm modal input
        /// </summary>
        public bool ConfirmAction
        {
            get
            {
                return confirm;
            }
            set
            {
                confirm = value;
            }
        }
    }

}
