/*
 * Lists the reference curve kinds: the IEC and IEEE inverse-time families, the definite-time
 * variants, and None last.
 */
namespace SuperSverker.hmi.tools.Diagram
{
    public enum ReferenceCurveType
    {
        IEC_A_Inverse,
        IEC_B_Very_Inverse,
        IEC_C_Extremely_Inverse,
        IEC_D_IEEE_Moderately_Inverse,
        IEC_E_IEEE_Very_Inverse,
        IEC_F_IEEE_Extremely_Inverse,
        Definite_Time,
        Definite_Time_Under,
        Definite_Time_Over,
        None
    }
}
