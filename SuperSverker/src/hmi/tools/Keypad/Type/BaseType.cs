/*
 * Holds the default keypad and function-key layouts, value limits and limit-check flags for a
 * numeric keypad, built around a BaseProperty given by a subclass. The protected constructor fills
 * a 12-slot key layout and a 5-slot function row. Subclasses can then overwrite slots or set
 * limits. Initialize is a virtual hook that does nothing here.
 */
using System;
using Keypad = SuperSverker.hmi.tools.Keypad;
using Enumerations = SuperSverker.hmi.tools.Keypad.Enumerations;
using SuperSverker.hmi.applications;

namespace SuperSverker.hmi.tools.Keypad.Type
{
    public class BaseType
    {
        #region Fields

        protected const string STR_DELTA_SYMBOL = "∆";

        #endregion

        #region Properties

        /// <summary>
        /// Twelve keys in array order; slot 9 holds None, so Num0 sits between that empty slot and
        /// Decimal.
        /// </summary>
        public Keypad.Enumerations.KeypadEnum[] KeypadLayout { get; private set; }

        public Keypad.Enumerations.FunctionEnum[] FunctionLayout { get; private set; }

        public BaseProperty Property { get; private set; }

        /// <summary>
        /// The constructor sets CheckLimits to true and CheckAbs to false.
        /// </summary>
        public bool CheckLimits { get; set; }
        public bool CheckAbs { get; set; }

        /// <summary>
        /// These are virtual so subclasses can override them, and they stay zero until something
        /// assigns them.
        /// </summary>
        public virtual double MaxValueLimit { get; set; }
        public virtual double MaxValueHigh { get; set; }
        public virtual double MinValueLimit { get; set; }
        public virtual double MinValueLow { get; set; }

        #endregion

        #region Constructor

        protected BaseType(BaseProperty property)
        {
            // Stored as given, without a null check.
            Property = property;
            CheckLimits = true;
            CheckAbs = false;

            // Setup keypad

            KeypadLayout = new Enumerations.KeypadEnum[12];

            KeypadLayout[0] = Enumerations.KeypadEnum.Num1;
            KeypadLayout[1] = Enumerations.KeypadEnum.Num2;
            KeypadLayout[2] = Enumerations.KeypadEnum.Num3;
            KeypadLayout[3] = Enumerations.KeypadEnum.Num4;
            KeypadLayout[4] = Enumerations.KeypadEnum.Num5;
            KeypadLayout[5] = Enumerations.KeypadEnum.Num6;
            KeypadLayout[6] = Enumerations.KeypadEnum.Num7;
            KeypadLayout[7] = Enumerations.KeypadEnum.Num8;
            KeypadLayout[8] = Enumerations.KeypadEnum.Num9;
            KeypadLayout[9] = Enumerations.KeypadEnum.None;
            KeypadLayout[10] = Enumerations.KeypadEnum.Num0;
            KeypadLayout[11] = Enumerations.KeypadEnum.Decimal;

            // Setup function keys

            FunctionLayout = new Enumerations.FunctionEnum[5];

            FunctionLayout[0] = Enumerations.FunctionEnum.Delete;
            FunctionLayout[1] = Enumerations.FunctionEnum.Clear;
            // Slot 2 is left empty between Clear and Ok.
            FunctionLayout[2] = Enumerations.FunctionEnum.None;
            FunctionLayout[3] = Enumerations.FunctionEnum.Ok;
            FunctionLayout[4] = Enumerations.FunctionEnum.Cancel;
        }

        #endregion

        #region Methods

        public virtual void Initialize() { }

        #endregion
    }
}
