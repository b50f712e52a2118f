/*
 * Carries a numeric keypad entry to event handlers: the typed value, its origin as either a sender
 * string or a FunctionEnum, and a flag for absolute limit checking. All fields are readonly and
 * set only by the constructors.
 */
namespace SuperSverker.hmi.tools
{
    using System;
    using SuperSverker.hmi.tools.Keypad.Enumerations;

    public class NumericalKeypadEventArgs :EventArgs
    {
        private readonly string m_sender;
        private readonly string m_keypadvalue;
        private readonly FunctionEnum m_Function;
        private readonly bool m_AbsLimitCheck;
        
        /// <summary>
        /// Shorter overloads chain to the three-argument one, filling in empty strings and false.
        /// </summary>
        public NumericalKeypadEventArgs() : this("", "", false) {}
        public NumericalKeypadEventArgs(string sender) :this(sender,"", false) {}
        public NumericalKeypadEventArgs(string sender, string value) : this(sender, value, false) {}
        public NumericalKeypadEventArgs(string sender, string value, bool absLimitCheck)
        {
            m_sender = sender;
            m_keypadvalue = value;
            m_AbsLimitCheck = absLimitCheck;
        }
        /// <summary>
        /// This overload leaves Sender null, while the sender-based overloads leave Function at its
        /// default enum value.
        /// </summary>
        public NumericalKeypadEventArgs(FunctionEnum function, string value, bool absLimitCheck)
        {
            m_Function = function;
            m_keypadvalue = value;
            m_AbsLimitCheck = absLimitCheck;
        }

        #region Properties
        public string Sender
        {
            get { return m_sender; }
        }

        public string KeypadValue
        {
            get { return m_keypadvalue; }
        }
        public FunctionEnum Function
        {
            get { return m_Function; }
        }
        public bool AbsLimitCheck
        {
            get { return m_AbsLimitCheck; }
        }
        #endregion
    }

}
