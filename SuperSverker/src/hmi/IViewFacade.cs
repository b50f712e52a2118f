using SuperSverker.logic;

namespace SuperSverker.hmi
{
    /// <summary>
    /// Facade that lets the controller build and refresh an application's view fields.
    /// </summary>
    public interface IViewFacade
    {
        void RegisterControllerListener(IController listener);
        void CreateWorkingField();
        void CreateMeasurementField();
        bool IsDeviceInRunningState();
        bool IsDeviceInArmedRunningState();
        /// <summary>
        /// Sets the navigation state for the next/previous buttons.
        /// This method is used in some applications (eg. OvercurrentTest).
        /// The values ON or OFF are passed in boolean expressions.
        /// </summary>
        void SetNavigationButtonEnabled(bool edit);
        /// <summary>
        /// Called after an application is reloaded, so the view can redraw its fields.
        /// </summary>
        void ApplicationReloadedDoRefresh();
    }
}
