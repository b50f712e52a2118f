/*
 * Declares a generator type that adds nothing to GeneratorBase and passes every constructor
 * argument straight through to the base constructor.
 */
using System.Collections.Generic;

namespace SverkerDLL
{
    public class GeneratorCurrent : GeneratorBase
    {
        #region Constructors

        public GeneratorCurrent(bool active, string name, bool ac, GeneratorModeEnum mode, bool isSupply, int connectedDevices, List<int> defaultSetup)
            : base(active, name, ac, mode, isSupply, connectedDevices, defaultSetup) { }

        #endregion
    }
}
