/*
 * A keypad type for phase properties that sets key 9 and function slot 2 of the inherited layouts.
 * If the property text contains "∆", the keypad gets a negative key and Equals. Otherwise key 9 is
 * blank and slot 2 becomes Balance or None. UpdateBasedOnGeneratorStatus sets isBalancePossible
 * from the active generators, and Initialize reads it. Balance therefore appears only if the
 * status update ran before Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SuperSverker.hmi.applications;

namespace SuperSverker.hmi.tools.Keypad.Type
{
    public class PhaseType : PropertyType
    {
        /// <summary>
        /// False until UpdateBasedOnGeneratorStatus sets it, so a first Initialize without a status
        /// update shows None.
        /// </summary>
        private bool isBalancePossible;

        public PhaseType(BaseProperty property)
            : base(property)
        {

        }

        public override void Initialize()
        {
            base.Initialize();

            // Text containing "∆" gets a negative key and an Equals function, and the balance
            // logic is skipped.
            if (Property.Text.Contains("∆"))
            {
                KeypadLayout[9] = Enumerations.KeypadEnum.Negative;
                FunctionLayout[2] = Enumerations.FunctionEnum.Equals;
            }
            else
            {
                KeypadLayout[9] = Enumerations.KeypadEnum.None;

                // Exception for U4
                if (Property.Owner is GeneratorVoltage && (Property.Owner as GeneratorVoltage).GEN_NAME_ID.Contains("U4"))
                {
                    // A voltage owner whose id contains "U4" never offers Balance, whatever
                    // isBalancePossible says.
                    FunctionLayout[2] = Enumerations.FunctionEnum.None;
                }
                else if (isBalancePossible)
                {
                    FunctionLayout[2] = Enumerations.FunctionEnum.Balance;
                }
                else
                {
                    FunctionLayout[2] = Enumerations.FunctionEnum.None;
                }
            }
        }

        public override void UpdateBasedOnGeneratorStatus(List<Generator> generators)
        {
            if (Property.ParentGen != null)
            {
                // Recomputes only when slot 2 is Balance or None, so the Equals layout of "∆"
                // properties leaves the flag unchanged.
                if (FunctionLayout[2] == Enumerations.FunctionEnum.Balance ||
                    FunctionLayout[2] == Enumerations.FunctionEnum.None)
                {
                    //check if the current and / or voltage are active
                    if (Property.ParentGen is GeneratorCurrent)
                    {
                        // Requires exactly three active current generators; two or four give
                        // false.
                        isBalancePossible =
                        generators.Count(x => x.ACTIVE && x is GeneratorCurrent) == 3 ? true : false;
                    }

                    else if (Property.ParentGen is GeneratorVoltage)
                    {
                        // Requires active voltage generators with ids U1, U2 and U3, each found by
                        // exact match.
                        isBalancePossible =
                        generators.Any(x => x.ACTIVE && x is GeneratorVoltage && x.GEN_NAME_ID.Equals("U1")) &&
                        generators.Any(x => x.ACTIVE && x is GeneratorVoltage && x.GEN_NAME_ID.Equals("U2")) &&
                        generators.Any(x => x.ACTIVE && x is GeneratorVoltage && x.GEN_NAME_ID.Equals("U3")) ? true : false;
                    }
                }
            }
        }
    }
}
