using System.Collections.Generic;
using BulkParser;

namespace SuperSverker.logic.Report
{
    static class Extensions
    {
        /// <summary>
        /// Treats null as false, so an unset flag reads the same as a false one.
        /// </summary>
        public static bool IsTrue(this bool? b)
        {
            return b ?? false;
        }

        /// <summary>
        /// Maps false to null, so a false flag is stored as absent rather than written as false.
        /// </summary>
        public static bool? TrueOrNull(this bool b)
        {
            return (b) ? (bool?)true : null;
        }
    }

    /// <summary>
    /// External timer, starts on input from BI hardw- on input on BOX opening hardware
    /// stops on output from hardware (=operation, trip) or on location opening (box closing hardw)
    /// </summary>

    public class ExtTimer
    {

        public class Condition : BI
        {

            /// <summary>
            /// Null stands for false, which keeps INTERNAL out of the section unless it is set.
            /// </summary>
            private bool? _Internal;

            public bool Internal
            {
               get { return _Internal ?? false;  }
                set { _Internal =  value.TrueOrNull(); }
            }

            public void Transfer(Section sec)
            {
                sec.TransferItem("INTERNAL", ref _Internal);
                // An internal condition carries no BI settings, so the base fields are read or
                // written only for external ones.
                if (!Internal)
                {
                    base.Transfer(sec);
                }
            }

        }
        
        public bool? IncludeInReport;
        public int? Time = null;
        /// <summary>
        /// Index 0 is the start condition and 1 the stop condition, matching the labels in
        /// StartStopLabel.
        /// </summary>
        List<Condition> StartStopCondition = new List<Condition> { null, null };
        List<string> StartStopLabel = new List<string> { "START", "STOP" };

        /// <summary>
        /// Condition to start the timer
        /// </summary>
        
        public Condition Start
        {
            get
            {
                return GetCondition(0);
            }
            set
            {
                StartStopCondition[0] = value; 
            }
        }

        /// <summary>
        /// Condition to stop the timer
        /// </summary>
        
        public Condition Stop
        {
            get
            {
                return GetCondition(1);
            }
            set
            {
                StartStopCondition[1] = value;
            }
        }
        
        // Should be called from get method ONLY when there is a means to ensure contents are always read
        
        Condition GetCondition(int nr)
        {
            // Creates the condition on first access, so after a get it is always written out even
            // if left empty.
            if (StartStopCondition[nr] == null)
            {
                StartStopCondition[nr] = new Condition();
            }
            return StartStopCondition[nr];
        }

        public void Transfer(Section sec)
        {
            sec.TransferItem("TIME", ref Time);

            Section sub;

            for (int i = 0; i < StartStopLabel.Count; ++i)
            {
                // The sub-section is required only when the condition exists; when reading, a
                // section in the file creates the condition.
                sub = sec.LoadSubSection(StartStopLabel[i], StartStopCondition[i] != null);
                if (sub != null)
                {
                    // sub might exist in sec if it just has coordinates

                    if (StartStopCondition[i] == null)
                    {
                        StartStopCondition[i] = new Condition();
                    }
                    StartStopCondition[i].Transfer(sub);
                }
            }
        }
    }
}
