/*
 * Event data for a device trigger, carrying a loosely typed value plus type and prefix strings;
 * all three stay null until set through the properties.
 */
using System;

namespace SuperSverker.logic
{
    public class DeviceTriggerEventArgs : EventArgs
    {
        object value;
        string type;
        string prefix;

        public DeviceTriggerEventArgs()
            : base()
        {
            value = null;
            type = null;
            prefix = null;
        }
        public Object EVENT_VALUE
        {
            get { return value; }
            set { this.value = value; }
        }

        public string EVENT_TYPE
        {
            get { return type; }
            set { type = value; }
        }

        public string EVENT_PREFIX
        {
            get { return prefix; }
            set { prefix = value; }
        }
    }
}
