/*
 * Event data that reports whether a generator was selected or deselected, together with the
 * generator's name and a list of ValuePair entries. The constructor sets only the flag and the
 * name. The value list starts empty and non-null, and every field stays writable through its
 * property.
 */
using System;
using System.Collections.Generic;
using SverkerDLL;

namespace SuperSverker.hmi
{
    public class GeneratorSelectedEventArgs : EventArgs
    {
        private bool active; // checking if the generator is selected or deselected
        private string name; // name of the generator
        private List<ValuePair> generatorData = new List<ValuePair>();

        public GeneratorSelectedEventArgs(bool status, string name)
        {
            active = status;
            this.name = name;

        }

        public bool ACTIVE
        {
            get
            {
                return active;
            }
            set
            {
                active = value;
            }
        }

        public string NAME
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// The setter replaces the list reference itself, so assigning null makes the getter return
        /// null.
        /// </summary>
        public List<ValuePair> VALUES
        {
            get
            {
                return generatorData;
            }
            set
            {
                generatorData = value;
            }
        }
    }
}
