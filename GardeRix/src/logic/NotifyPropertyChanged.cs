/*
 * Base class that raises PropertyChanged for derived classes. Each raiser copies the delegate to a
 * local before the null check, so a handler removed on another thread between check and call
 * cannot cause a null invocation. Nothing is raised when no one has subscribed. The sender
 * overloads let a derived class report a change on behalf of another object.
 */
using System.ComponentModel;


namespace GardeRix.logic
{
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
	
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string info)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(info));
			}
		}

        protected void OnPropertyChanged(object sender, string info)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(sender, new PropertyChangedEventArgs(info));
            }
        }

        protected void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// The index variants send IndexPropertyChangedEventArgs, so a handler has to cast the args
        /// to read ix.
        /// </summary>
        protected void OnIndexPropertyChanged(string info, short ix)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new IndexPropertyChangedEventArgs(info, ix));
            }
        }

        protected void OnIndexPropertyChanged(object sender, string info, short ix)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(sender, new IndexPropertyChangedEventArgs(info, ix));
            }
        }
    }

    public class IndexPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// Passed through unchanged from the raiser, and handlers that read only PropertyName never
        /// see it.
        /// </summary>
        public short ix;

        public IndexPropertyChangedEventArgs(string name, short i) : base(name)
        {
            ix = i;
        }
    }
}
