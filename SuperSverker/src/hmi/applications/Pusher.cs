/*
 * Routes property-change notifications to one handler per property name, registered through the
 * indexer. A null or empty name goes to every handler. A push for a name that arrives while that
 * name is still being pushed is dropped.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace SuperSverker.hmi.applications
{
    public class Pusher
    {
        private readonly Dictionary<string, PropertyChangedEventHandler> dictionary = new Dictionary<string, PropertyChangedEventHandler>();
        private Dictionary<string, bool> pushing = new Dictionary<string, bool>();
        private string then = string.Empty;

        /// <summary>
        /// Reading an unregistered name returns null.
        /// </summary>
        public PropertyChangedEventHandler this[string propertyName]
        {
            get
            {
                PropertyChangedEventHandler result;
                dictionary.TryGetValue(propertyName, out result);
                return result;
            }
            set { dictionary[propertyName] = value; }
        }

        public void Push(object sender, PropertyChangedEventArgs e)
        {
            // A null name is mapped to the empty string so it can serve as a guard key.
            string now = e.PropertyName == null ? string.Empty : e.PropertyName;
            bool busy;
            if (pushing.TryGetValue(now, out busy))
                if (busy)
                    return;
            pushing[then = now] = true;
            if (string.IsNullOrEmpty(e.PropertyName))
                foreach (PropertyChangedEventHandler handler in dictionary.Values)
                {
                    if (handler != null)
                        handler(sender, e);
                }
            else
            {
                PropertyChangedEventHandler handler;
                dictionary.TryGetValue(e.PropertyName, out handler);
                if (handler != null)
                    handler(sender, e);
            }
            // If a handler throws, this line is not reached, and later pushes for that name are
            // then dropped.
            pushing[now] = false;
        }
    }
}
