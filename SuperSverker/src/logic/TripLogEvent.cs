/*
 * Holds one trip-log event as an ordered list of label/value pairs, read by label or by position.
 */
using System;
using System.Collections.Generic;

namespace SuperSverker.logic
{
    class TripLogEvent
    {
        List<KeyValuePair<string, object>> _data;

        public TripLogEvent()
        {
            _data = new List<KeyValuePair<string, object>>();
        }

        public object this[string Label]
        {
            get
            {
                // A linear, case-sensitive search that returns the first match, or null if the
                // label is unknown.
                foreach (KeyValuePair<string, object> kvp in _data)
                {
                    if (kvp.Key.Equals(Label))
                        return kvp.Value;
                }

                return null;
            }
            set
            {
                // Setting always appends, so a repeated label adds a column while the getter keeps
                // returning the older value.
                _data.Add(new KeyValuePair<string, object>(Label, value));
            }
        }

        public object this[int ix]
        {
            get
            {
                return _data[ix].Value;
            }
        }

        public int Columns 
        { 
            get 
            {
                return _data.Count;
            } 
        }

        public string Label(int ix)
        {
            return _data[ix].Key;
        }
    }
}
