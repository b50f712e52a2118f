/*
 * Declares the operations of a worksheet and generator store: RMS values per worksheet, reloading
 * settings, copying, defaulting and writing worksheets to boards, looking up and activating
 * generators, and reading or writing generator values.
 */
using System.Collections.Generic;

namespace SverkerDLL.Database
{
    public interface IDatabase
    {
        void SetRmsValuesToZero( uint wsNumber );

        void RetrieveRMSValues( uint wsNumber, uint wsToReadFrom, Dictionary<GeneratorBase, uint> fetchList, bool fetchMeasValues );

        void ReloadDeviceSettings();
        void ReloadWS( GeneratorBase device, uint wsNumber, WorkSheet_Data data );
        void ReloadWS( string deviceName, uint wsNumber, object data );

        void WriteApplicationDataToBoard();

        void ConnectionDependentPrep( List<uint> wsList );

        Dictionary<string, WorkSheet> GetCurrentWS();
        void UpdateCurrentWS( Dictionary<string, WorkSheet> wsList );

        void WriteWorksheetToBoard( uint wsNumber, bool setDirtyBit );
        void CopyWorksheet( uint fromWsNumber, uint toWsNumber, bool setDirtyBit, uint dataType );
        /// <summary>
        /// Same as the four-argument overload plus an explicit WriteToBoard flag.
        /// </summary>
        void CopyWorksheet( uint fromWsNumber, uint toWsNumber, bool setDirtyBit, bool WriteToBoard, uint dataType );
        void LoadDefaultWorksheet( uint worksheet );

        void SetCurrentWorksheet( uint wsNumber );

        GeneratorBase GetGeneratorObject(string nameId);

        List<GeneratorBase> GetActiveGenerators();
        void SetActiveGenerators( bool status, string name );


        /// <summary>
        /// The overloads select values by view name or by worksheet number; the third limits the
        /// update to the listed device names.
        /// </summary>
        void ReadGeneratorValues(string generatorView, object values);
        void ReadGeneratorValues(uint worksheet, object values);
        void ReadGeneratorValues(string generatorView, object values, List<string> devicesToUpdate);

        void WriteWorksheetToBoards(uint wsNumber, bool setDirtyBit);

        void BoardSetup(string nameId, bool active, GeneratorModeEnum mode, uint boardsConnected, bool supply);

        void WriteGeneratorValues(string nameId, uint workSheet, double dc, double dcRamp, double amp, double ampRamp, double angle, double angleRamp, double freq, double freqRamp);
    }
}
