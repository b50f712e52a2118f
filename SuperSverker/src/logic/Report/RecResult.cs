/*
 * Defines the storable result types that Recording reaches through its RESULT and EVENT_RESULT
 * subsections. A StorableResult keeps a list of ResultRecords, and each record holds trip data, a
 * list of generators and a list of voltage/current samples. Every Transfer method maps fields to
 * section keys, and lists are written as numbered subsections through DynamicList.Transfer. The
 * generator and sample lists sit under their own subsection, which is created only when the list
 * is non-empty.
 */
using System;
using BulkParser;

namespace SuperSverker.logic.Report
{
    public class StorableResult : RecResult, TransferableSection
    {
        /// <summary>
        /// Written as RECORD[0], RECORD[1] and so on; when loading, DynamicList appends a new
        /// ResultRecord for each extra numbered subsection it finds.
        /// </summary>
        public DynamicList<ResultRecord> Records;

        public StorableResult()
        {
            Records = new DynamicList<ResultRecord>();
        }

        public void Transfer(Section sec)
        {
            Records.Transfer(sec, "RECORD");
        }

    }

    public class ResultRecord : TransferableSection
    {
        public enum RecordEvent { Trip = 0, Timeout, ManualStop, Undefined };
        public RecordEvent Event;
        public Int32? Time;
        public string TrippingBi;

        /// <summary>
        /// Integer view of TrippingBi, which is the string form actually stored under the BI key. A
        /// null string reads as 0. Any other text goes through Convert.ToInt32, so a non-numeric
        /// value throws. Setting 3 stores "3".
        /// </summary>
        public int Bi
        {
            get
            {
                if (TrippingBi != null)
                    return Convert.ToInt32(TrippingBi);
                else
                    return 0;
            }
            set
            {
                TrippingBi = value.ToString();
            }
        }
        public Double? KneePointVoltage;
        public Double? KneePointCurrent;

        public DynamicList<RptGenerator> Generators;
        public DynamicList<Sample> Samples;

        public ResultRecord()
        {
            Generators = new DynamicList<RptGenerator>();
            Samples = new DynamicList<Sample>();
            Event = RecordEvent.Undefined;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name. It returns the first generator that
        /// matches, or null when none does.
        /// </summary>
        public RptGenerator Generator(String Name)
        {
            for (int i = 0; i < Generators.Count; i++)
                if (Generators[i].Name.Equals(Name))
                    return Generators[i];
            return null;
        }

        public void Transfer(Section s)
        {
            s.TransferItem("EVENT", ref Event, RecordEvent.Undefined);
            s.TransferItem("TIME", ref Time);
            s.TransferItem("BI", ref TrippingBi);
            s.TransferItem("KNEE_VOLTAGE", ref KneePointVoltage);
            s.TransferItem("KNEE_CURRENT", ref KneePointCurrent);
            // The GENERATORS and SAMPLES subsections are created only when their list has items.
            // When loading, an existing subsection fills the list through DynamicList.Transfer
            // with labels GENERATOR[n] and S[n].
            Recording.TransferSubSectionList(s, "GENERATORS",
                Generators.Count > 0, Generators.Transfer, "GENERATOR");
            Recording.TransferSubSectionList(s, "SAMPLES",
                Samples.Count > 0, Samples.Transfer, "S");
        }
    }

    /// <summary>
    /// One measured point, stored under the short keys U and I.
    /// </summary>
    public class Sample : TransferableSection
    {
        public Double? Voltage;
        public Double? Current;

        public void Transfer(Section sec)
        {
            sec.TransferItem("U", ref Voltage);
            sec.TransferItem("I", ref Current);
        }
    }

    public class StorableEventResult : RecEventResult, TransferableSection
    {
        public DynamicList<EventResultRecord> Records;

        public StorableEventResult()
        {
            Records = new DynamicList<EventResultRecord>();
        }

        public void Transfer(Section sec)
        {
            // Records use the label EVENT_RECORD[n] rather than RECORD[n].
            Records.Transfer(sec, "EVENT_RECORD");
        }
    }

}
