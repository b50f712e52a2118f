/*
 * Event data carrying one Trip, fixed when it is built and exposed read-only.
 */
namespace SuperLanledex.logic.Sessions
{
    #region Using
    using SuperSverker.logic.Sessions;

    #endregion Using

    public class ResultEventArgs : System.EventArgs
    {
        public readonly Trip Trip;

        public ResultEventArgs(Trip trip)
        {
            Trip = trip;
        }
    }
}
