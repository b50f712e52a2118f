/*
 * Defines the contract for the generator table view, which shows and edits generator values per
 * worksheet. Callers reload, refresh or clear the table, push the active generator list, limits,
 * ramping values and multi-copy lists into it, and read back the database and generator lists.
 * Changes flow out through table-update, generator-selected and property-selected events, and knob
 * turns arrive through Callback_UserKnobTurned.
 */
using System;
using System.Collections.Generic;
using SuperSverker.logic;
using SuperSverker.hmi.applications.GeneratorItems;
using SuperSverker.hmi.controls.buttons;
using System.Windows.Forms;
using System.Drawing;
using SverkerDLL.Database;


namespace SuperSverker.hmi.applications
{
    /// <summary>
    /// The three states of the start-test button; OffPlusTime also appears, with the value 3, in
    /// the ButtonState enum used by the button drawer.
    /// </summary>
    public enum StartTestButtonState
    {
        Off,
        On,
        OffPlusTime
    }

    public interface IGeneratorTableView
    {
        void ReloadGenerators();
        IDatabase GetDatabase();
        event GeneratorUpdateEventHandler TableUpdateListener;
        event GeneratorSelectedEventHandler GeneratorSelectedListener;
        event EventHandler GeneratorPropertySelectedListener;
        UserControl MySelf { get; }
        void RefreshTable();
        /// <summary>
        /// Like most table members, this takes a uint worksheet that selects which worksheet's
        /// values it acts on.
        /// </summary>
        void TableSetDeltaUnity(bool delta, uint worksheet);
        void SetupLimitProperties(bool updateProperties, uint worksheet);
        void UpdateGeneratorTable(uint worksheet);
        void SetGeneratorPropertiesMeasMode(bool isEnabled, bool setColor);
        void UpdateGeneratorTableLimits(uint worksheet);
        void UpdateActiveGeneratorList(List<Generator> generatorList);
        void UpdateTableValues(uint worksheet, bool getRampProperties);
        void UpdateResidualVoltageView();
        void ClearGeneratorTable();
        void SetLiveMultiCopyList(List<uint> liveCopyList);
        List<GeneratorType> GetCurrentGeneratorList();
        List<Generator> GetGeneratorList();
        void SetGeneratorBackground(string deviceName, Color color);
        void Callback_UserKnobTurned(int movement);
        bool SetTableViewActive(bool active);
        void OnOutputGenerationActive();
        void RampingValueUpdate(Object values, bool updateRampValues);
        void SetGeneratorACProperty(GeneratorTable sourceGenTable);
        bool GetGeneratorACProperty(string genId);
        void PropertyReset();
        void PropertyReselect();
        void PropertyReselectInRunningState();
        void EnableDCPhase(string OnOff);
    }
}
