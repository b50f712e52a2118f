/*
 * Accepts CTMeasurement lists to update magnetization values, and can clear them.
 */
namespace SuperSverker.hmi.tools
{
    public interface ICTMeasurement
    {
        void UpdateCTMagnetizationValues(System.Collections.Generic.List<CTMeasurement> measurementValues);

        void Clear();
    }
}
