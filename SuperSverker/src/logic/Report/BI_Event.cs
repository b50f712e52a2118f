/*
 * Stores binary-input events and reads or writes them as Section data. EventResultRecord keeps a
 * list of BI_Event entries and passes it to Recording.TransferSubSectionList as a "BI_EVENTS"
 * section of "BI_EVENT" items. Each BI_Event transfers its time, status and type under fixed keys.
 * EventTypeToString turns the type into a translated label.
 */
using BulkParser;

namespace SuperSverker.logic.Report
{
    public class EventResultRecord : TransferableSection
    {
        public DynamicList<BI_Event> BiEventList = new DynamicList<BI_Event>();

        public void Transfer(Section s)
        {
            // The flag is false when the list is empty, and the list's own Transfer handles each
            // item.
            Recording.TransferSubSectionList(
                s, 
                "BI_EVENTS", 
                BiEventList.Count > 0,
                BiEventList.Transfer,
                "BI_EVENT"
                );
        }
    }

    public class BI_Event : TransferableSection
    {
        
        public int? EventTime;
        public string BI_Status;
        public BI.BI_EVENT_TYPE EventType;

        /// <summary>
        /// Leaves EventTime and BI_Status null.
        /// </summary>
        public BI_Event()
        {
        }
        public BI_Event(int eventTime, string status, BI.BI_EVENT_TYPE eventType)
        {
            EventTime = eventTime;
            BI_Status = status;
            EventType = eventType;
        }
        
        #region Methods

        public void Transfer(Section sec)
        {
            sec.TransferItem("EVENT_TIME", ref EventTime);
            sec.TransferItem("STATUS", ref BI_Status);
            // Undefined is the type given as the default for EVENT_TYPE.
            sec.TransferItem<BI.BI_EVENT_TYPE>("EVENT_TYPE", ref EventType, BI.BI_EVENT_TYPE.Undefined);
        }
        
        #endregion

        public string EventTypeToString()
        {
            
            if (EventType == BI.BI_EVENT_TYPE.Event)
            {
                return Languages.Translate.T("Event");
            }
            else if (EventType == BI.BI_EVENT_TYPE.Start)
            {
                return Languages.Translate.T("Start");
            }
            else if (EventType == BI.BI_EVENT_TYPE.Stop)
            {
                return Languages.Translate.T("Stop");
            }
            else if (EventType == BI.BI_EVENT_TYPE.Timeout)
            {
                return Languages.Translate.T("Timeout");
            }
            else if (EventType == BI.BI_EVENT_TYPE.Trip)
            {
                // Trip is shown with the text key "Trig", not "Trip".
                return Languages.Translate.T("Trig");
            }
            else
            {
                // Undefined and any value not tested above fall here.
                return Languages.Translate.T("Undefined");
            }
        }
    }	// BI_EVENT
}
