/*
 * Base for objects that raise PropertyChanged, with a changing flag that is true while handlers
 * run. The static Set helper swaps a child object and moves one handler's subscription from the
 * old child to the new one.
 */
namespace SuperLanledex.logic.Sessions
{
    #region Using
    using System.ComponentModel;
    using System.Diagnostics;
    #endregion Using

    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Set only around the handler call in OnPropertyChanged, so derived code can tell that a
        /// notification is in progress.
        /// </summary>
        protected bool changing;

        protected void ClearPropertyChangedHandlers()
        {
            PropertyChanged = null;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (debug) Trace.WriteLine(string.Format("{0}.OnPropertyChanged({1})", this, propertyName));
            changing = true;
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            changing = false;
        }

        static bool debug;
        /// <summary>
        /// Returns false and changes nothing when the values are equal, including both null.
        /// Otherwise it unsubscribes the handler from the old value, stores the new value,
        /// subscribes the handler to it and returns true.
        /// </summary>
        public static bool Set<T>(ref T property, T value, PropertyChangedEventHandler property_PropertyChanged)
            where T : INotifyPropertyChanged
        {
            if (object.Equals(value, property)) return false;
            if (property != null) property.PropertyChanged -= property_PropertyChanged;
            property = value;
            if (property != null) property.PropertyChanged += property_PropertyChanged;
            return true;
        }

        public override string ToString()
        {
            return string.Format("{0}#{1:X8}", base.ToString(), GetHashCode());
        }
    }
}
