/*
 * Declares the contract between a controller session and a view: the view registers a session as
 * its listener and is notified through CustomEventArgs once system initialization finishes.
 */
using System;
using SuperSverker.logic;
using System.Windows.Forms;



namespace Initialization {
    /// <summary>
    /// Signature shared by ModelTriggerEvent and the event data passed to NotifySystemInitDone.
    /// </summary>
    public delegate void CustomEventHandler(Object sender, CustomEventArgs evt);

    /***************************************************************
     * Controller 
     */
    public interface ISession {
        event CustomEventHandler ModelTriggerEvent;
        bool FindApplicationOnDisk(String path);
        void ExitDevice();
        bool EnumerateCANDevices();
    }

    

    public interface IViewFacade {
        void RegisterListener(ISession listener);
        void NotifySystemInitDone(CustomEventArgs args);
    }

}
