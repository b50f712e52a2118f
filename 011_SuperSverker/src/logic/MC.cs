using Languages;
using Sverker_Base.ImageManager;
using SuperSverker.Controllers;
using SuperSverker.logic.Sessions;
using SuperSverker.properties;
using SuperSverker.Device;
using SuperSverker.hmi.frames.high_level_frames;
using SuperSverker.Messages.ToSession;
using SuperSverker.Messages.ResultMessages;
using SuperSverker.Helpers.Interfaces;
using Sverker.Core;

namespace SuperSverker.logic
{
    public class MC    {
        /// <summary>
        /// The active session shared across the program; messages to the session are sent to the
        /// object held here.
        /// </summary>
        public static Sessions.BaseSession Session { get; set; }
    }
}
