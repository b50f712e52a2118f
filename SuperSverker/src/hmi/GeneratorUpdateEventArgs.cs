/*
 * Event data for generator updates. It carries generator values keyed by name, the active
 * generators, timer values, devices, the worksheet number, the mode and the application name. It
 * also holds flags for live updates, finished updates and modal confirmation. Each of the three
 * constructors fills a different slot, and the parameterless one sets the keyed data to null.
 * GeneratorValueList flattens the keyed data into a new list on every read. All other members are
 * plain fields behind read-write properties.
 */
using System;
using System.Collections.Generic;

namespace SuperSverker.hmi
{
    public class GeneratorUpdateEventArgs : EventArgs
    {
        List<string> timerValues;
        string applicationName;
        uint worksheet;
        bool isUpdated;
        string generatorMode;
        bool confirm; // to confirm modal input
        private List<string> deviceList;
        private bool isLiveUpdate;
        /// <summary>
        /// Starts as an empty dictionary, but the parameterless constructor replaces it with null,
        /// so readers must handle both null and empty.
        /// </summary>
        Dictionary<string, List<string>> generatorData = new Dictionary<string, List<string>>();
        /// <summary>
        /// Stays an empty list unless the list constructor or the ActiveGenerators setter replaces
        /// it; either one stores null if given null.
        /// </summary>
        List<string> activeGeneratorList = new List<string>();

        public GeneratorUpdateEventArgs()
        {
            generatorData = null;
            confirm = false;
        }

        public GeneratorUpdateEventArgs(Dictionary<string, List<string>> generatorData)
        {
            this.generatorData = generatorData;
            confirm = false;
        }

        /// <summary>
        /// Stores the caller's list itself, not a copy, so later changes the caller makes to it
        /// show through ActiveGenerators.
        /// </summary>
        public GeneratorUpdateEventArgs(List<string> activeGenerators)
        {
            this.activeGeneratorList = activeGenerators;
            confirm = false;
        }

        /// <summary>
        /// Flag for checking whether or not the value is Live Updated. It does not update the entire UI
        /// </summary>
        public bool IsLiveUpdate
        {
            get
            {
                return this.isLiveUpdate;
            }
            set
            {
                isLiveUpdate = value;
            }
        }
        
        public bool IsUpdated
        {
            get
            {
                return this.isUpdated;
            }
            set
            {
                isUpdated = value;
            }
        }

        /// <summary>
        /// To set and get current worksheet
        /// </summary>
        public uint Worksheet
        {
            get
            {
                return this.worksheet;
            }
            set
            {
                this.worksheet = value;
            }
        }

        public Dictionary<string, List<string>> GeneratorData
        {
            get
            {
                return generatorData;
            }
            set
            {
                this.generatorData = value;
            }
        }

        public List<string> ActiveGenerators
        {
            get
            {
                return activeGeneratorList;
            }
            set
            {
                this.activeGeneratorList = value;
            }
        }

        /// <summary>
        /// Concatenates each value list, in the dictionary's enumeration order, into a new list.
        /// For example, {A: [1,2], B: [3]} gives [1,2,3]. A null dictionary gives an empty list
        /// rather than null. A null value list inside the dictionary makes AddRange throw. Changing
        /// the returned list leaves GeneratorData untouched.
        /// </summary>
        public List<string> GeneratorValueList
        {
            get
            {
                List<string> generatorValue = new List<string>();

                if (generatorData != null)
                {
                    foreach (KeyValuePair<string, List<string>> generator in generatorData)
                    {
                        generatorValue.AddRange(generator.Value);
                    }
                }

                return generatorValue;
            }
        }

        /// <summary>
        /// No constructor sets this, so it is null until assigned; the same holds for DeviceList,
        /// GeneratorMode and ApplicationName.
        /// </summary>
        public List<string> TimerValues
        {
            get
            {
                return timerValues;
            }
            set
            {
                this.timerValues = value;
            }

        }

        /// <summary>
        /// To get list of devices
        /// </summary>
        public List<string> DeviceList
        {
            get
            {
                return deviceList;
            }
            set
            {
                this.deviceList = value;
            }
        }

        public string GeneratorMode
        {
            get
            {
                return this.generatorMode;
            }
            set
            {
                this.generatorMode = value;
            }
        }

        public string ApplicationName
        {
            get
            {
                return applicationName;
            }
            set
            {
                applicationName = value;
            }
        }

        /// <summary>
        /// To confirm modal input
        /// </summary>
        public bool ConfirmAction
        {
            get
            {
                return confirm;
            }
            set
            {
                confirm = value;
            }
        }
    }            
}
