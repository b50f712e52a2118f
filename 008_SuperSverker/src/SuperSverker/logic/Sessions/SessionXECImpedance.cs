using System.IO.Ports;

using SverkerUtils;

namespace SuperSverker.logic.Sessions
{
    /// <summary>
    /// Each enum here starts with None, so an unset value reads as nothing chosen; this one is
    /// visible only inside its assembly.
    /// </summary>
    internal enum SessionImpedanceMode { None, Prefault, Fault, Sequence, Pulsing }

    public enum SessionImpedanceState { None, Stopped, Live, Busy }
    public enum ImpedanceFaultType { None, L1E, L2E, L3E, L1L2, L2L3, L3L1, L1L2L3,
        AG = L1E, BG = L2E, CG = L3E, AB = L1L2, BC = L2L3, CA = L3L1, ABCG = L1L2L3,
        ag_TYPE = L1E, bg_TYPE = L2E, cg_TYPE = L3E, ab_TYPE = L1L2, bc_TYPE = L2L3, ca_TYPE = L3L1, abc_TYPE = L1L2L3 }
    /// <summary>
    /// If keeps the fault current, Uf the fault voltage and Zs the source impedance constant; the
    /// other names are the reports' and screens' names for the same three.
    /// </summary>
    public enum ImpedanceTestMethod { None, Uf, Zs, If,
        ConstantCurrent = If, constant_current = If, CONST_CURRENT = If,
        ConstantVoltage = Uf, voltage_compensated = Uf, CONST_VOLTAGE = Uf,
        ConstantZs = Zs, current_compensated = Zs, CONST_SOURCE_Z = Zs }
    /// <summary>
    /// Classic is the complex earth factor K (KN), Siemens the split Kr/Kx factors.
    /// </summary>
    public enum ImpedanceGCMode { None, Classic, Siemens, K = Classic, KN = Classic, Kxr = Siemens, Split = Siemens }
}
