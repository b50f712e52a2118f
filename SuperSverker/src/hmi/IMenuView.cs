/*
 * Defines the contract for a menu view that is shown as a UserControl through MySelf. It trades
 * messages with the GUI and the session through settable Action delegates and raises user-action
 * and generator-selection events. It takes callbacks for button confirmation, knob turns, knob
 * confirmation, DC button text and shutdown, reports the device's running and armed states, and is
 * tied to its IViewFacade owner by RegisterFacadeOwner.
 */
using System;
using SuperSverker.hmi.applications;
using SuperSverker.logic;
using SuperSverker.Messages;
using SuperSverker.hmi.controls.buttons;
using System.Windows.Forms;

namespace SuperSverker.hmi
{
    public interface IMenuView
    {
        System.Action<MessageToGui> MessageToGuiAction { get; set; }
        System.Action<MessageToSession> MessageToSessionAction { get; set; }
        event UserActionEventHandler UserActionEvent;
        event GeneratorSelectedEventHandler GeneratorSelectedEvent;
        UserControl MySelf { get; }
        int TimingMode_BI { get; set; }
        void ApplicationLoaded();
        void RegisterFacadeOwner(IViewFacade owner);
        void RegisterListener_SystemConfigButtons(EventHandler listener);
        void Initialize();
        void Callback_ActionButtonConfirmed(bool confirmed);
        void Callback_UserKnobTurned(int movement);
        void Callback_ConfirmUserKnob(Object value);
        void Callback_UpdateDCButtonText(double value, string state, string buttonText);
        bool IsDeviceInRunningState();
        bool IsDeviceInArmedRunningState();
        void Callback_ApplicationShuttDown();
        void UpdateBISettingsStates(string keyName);
        void SaveBISettingCurrentState();
        bool PopupIsActive(bool active);
        string REG_KEY_APP { get; }        
    }
}
