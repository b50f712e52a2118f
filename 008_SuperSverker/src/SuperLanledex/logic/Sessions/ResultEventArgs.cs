namespace SuperLanledex.logic.Sessions
{
    #region Using

    using SuperLanledex.hmi.language;
    using SuperLanledex.logic.data;
    using SuperLanledex.LanledexUtils.Text;
    #endregion Using

    public class ResultEventArgs : System.EventArgs
    {
        public readonly Trip Trip;

        /// <summary>
        /// Trip is stored as given, with no null check.
        /// </summary>
        public ResultEventArgs(Trip trip)
        {
            Trip = trip;
        }
    }
}
