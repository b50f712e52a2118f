/*
 * Adds nothing to GeneratorBase: the constructor passes every argument unchanged to the base
 * constructor, so all behaviour comes from the base class.
 */
using System;
using System.Collections.Generic;

namespace SverkerDLL
{
    public class GeneratorVoltage : GeneratorBase
    {
        public GeneratorVoltage(bool active, String name, bool ac, GeneratorModeEnum mode, bool isSupply,
            int connectedDevices, List<int> defaultSetup)
            : base(active, name, ac, mode, isSupply, connectedDevices, defaultSetup)
        {
             
        }
    }
}
