/*
 * Enumerations for impedance sessions: mode (internal to the assembly), state, fault type, test
 * method and GC mode, each starting with None.
 */
using System.IO.Ports;

using SverkerUtils;

namespace SuperSverker.logic.Sessions
{
    internal enum SessionImpedanceMode { None, Prefault, Fault, Sequence, Pulsing }

    public enum SessionImpedanceState { None, Stopped, Live, Busy }
    public enum ImpedanceFaultType { None, L1E, L2E, L3E, L1L2, L2L3, L3L1, L1L2L3 }
    public enum ImpedanceTestMethod { None, Uf, Zs, If }
    public enum ImpedanceGCMode { None, Classic, Siemens }
}
