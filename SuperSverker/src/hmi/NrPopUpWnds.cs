using System.Threading;

namespace SuperSverker.hmi
{
    /// <summary>
    /// A singleton class that has one responsibility:
    /// Keep track of the amount of PopUpWnd open.
    /// </summary>
    public sealed class NrPopUpWnds // sealed cannot be inherited
    {
        /// <summary>
        /// Created eagerly by the static initializer, so there is one counter for the whole
        /// process.
        /// </summary>
        private static readonly NrPopUpWnds instance = new NrPopUpWnds();

        private NrPopUpWnds()
        {
        }

        public static NrPopUpWnds Instance { get { return instance; } }

        private int nr_popups;
        /// <summary>
        /// Guards the counter so that a read or an update from different threads cannot interleave.
        /// </summary>
        private Mutex mutex = new Mutex();

        public int GetNrPopUpWnds()
        {
            mutex.WaitOne();
            int nr = nr_popups;
            mutex.ReleaseMutex();
            return nr;
        }

        /// <summary>
        /// Pass a negative inc when a window closes. Returns the count after the change.
        /// </summary>
        public int IncNrPopUpWnds( int inc )
        {
            mutex.WaitOne();
            int nr = nr_popups = nr_popups + inc;
            mutex.ReleaseMutex();
            return nr;
        }
    }
}
