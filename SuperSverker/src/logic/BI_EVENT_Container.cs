using System;
using System.Collections.Generic;
using System.Linq;

namespace SuperSverker.logic
{
    /// <summary>
    /// Class that stores Single BI_EVENT_Elements
    /// </summary>
    public class BI_EVENT_Element
    {
        /// <summary>
        /// BI_EVENT types
        /// </summary>
        public enum BI_EVENT_TYPE {TRIP,EVENT,TIMEOUT,STOP,START};

        /// <summary>
        /// Class variables
        /// </summary>
        private uint m_biMask;
        private uint m_timeStamp;
        private uint m_status;
        private BI_EVENT_TYPE m_eventType;

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="bi">BI mask in question</param>
        /// <param name="time">Timestamp of event</param>
        /// <param name="status">BI status of event</param>
        /// <param name="eventType">Event type(EVENT,TRIP,TIMEOUT,STOP,START</param>
        public BI_EVENT_Element(uint bi, uint time, uint status, BI_EVENT_TYPE eventType)
        {
            m_biMask = bi;
            m_timeStamp = time;
            m_status = status;
            m_eventType = eventType;
        }

        /// <summary>
        /// Getters for event variables
        /// </summary>
        public uint BI_MASK
        {
            get { return m_biMask; }
        }

        public uint TIME_STAMP
        {
            get { return m_timeStamp; }
        }

        public uint STATUS
        {
            get { return m_status; }
        }

        public BI_EVENT_TYPE EVENT_TYPE
        {
            get { return m_eventType; }
        }

        

    
    }

    /// <summary>
    /// Class for Storage of lists of BI_EVENT_Elements
    /// </summary>
    public class BI_EVENT_List
    {
        
        /// <summary>
        /// Class variables
        /// </summary>
        private bool containsEvent;
        private List<BI_EVENT_Element> eventList;
        /// <summary>
        /// Class constructor
        /// </summary>
        public BI_EVENT_List()
        {
            containsEvent = false;
            eventList = new List<BI_EVENT_Element>();
        }

        /// <summary>
        /// Method to store an event in the list
        /// </summary>
        /// <param name="bi">bi mask</param>
        /// <param name="time">timestamp</param>
        /// <param name="status">bi status</param>
        /// <param name="type">event type</param>
        /// <returns>Boolean describing if the whole list contain an event</returns>
        public bool StoreEvent(uint bi, uint time, uint status, BI_EVENT_Element.BI_EVENT_TYPE type)
        {
            BI_EVENT_Element newEvent = new BI_EVENT_Element(bi, time, status, type);
            
            // The flag is sticky: once an EVENT or TRIP is stored it stays true even if later
            // entries are other types.
            if (type == BI_EVENT_Element.BI_EVENT_TYPE.EVENT || type == BI_EVENT_Element.BI_EVENT_TYPE.TRIP)
            {
                containsEvent = true;
            }
            eventList.Add(newEvent);

            return containsEvent;
        }

        /// <summary>
        /// Class getters
        /// </summary>
        public bool CONTAINS_EVENT { get { return containsEvent; } }
        public List<BI_EVENT_Element> EVENT_LIST { get { return eventList; } }

        public int COUNT 
        {
            get 
            {
                // The list is created in the constructor, so this guard only matters if the list
                // was replaced with null.
                if (eventList == null) return 0;
                return eventList.Count; 
            }
        }

        /// <summary>
        /// Method that checks if the packages contains a trip
        /// 
        /// </summary>
        /// <returns></returns>    
        public bool ContainsTrip()
        {
            foreach (BI_EVENT_Element eventElement in eventList)
            {
                if (eventElement.EVENT_TYPE == BI_EVENT_Element.BI_EVENT_TYPE.TRIP)
                    return true;
            }
            return false;
        }


    }


    public class BI_EVENT_Container
    {
        /// <summary>
        /// 30 selects bits 1 to 4 of the BI mask; bit 0 never takes part in trip merging.
        /// </summary>
        private const uint FAULT_STATUS_MASK = 30;
        private const int FAULT_STATUS_BIT = 5;

        /// <summary>
        /// Class variables
        /// </summary>
        private List<BI_EVENT_List> eventList;
        private bool containsEvent;
        private uint biOnOffMask;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nrOfLists"></param>
        /// <param name="bi_mask"></param>
        public BI_EVENT_Container(int nrOfLists,uint bi_mask)
        {
            biOnOffMask = bi_mask;
            // Stays null when nrOfLists is zero or negative, and every accessor then returns
            // false, null or zero instead of throwing.
            eventList = null;
            CreateEventList(nrOfLists);
            containsEvent = false;
        }

        /// <summary>
        /// Method that checks if a specific state contains a trip
        /// </summary>
        /// <param name="index">the state index in question</param>
        /// <returns></returns>
        public bool StateContainsTrip(int index)
        {
            if (eventList == null) return false;
            return (eventList.ElementAt<BI_EVENT_List>(index).ContainsTrip());
        }

        /// <summary>
        /// Method that makes a copy of the class
        /// </summary>
        /// <returns>BI_EVENT_Container</returns>
        public BI_EVENT_Container Copy()
        {
            // A container built with no state lists cannot be copied and yields null.
            if (eventList == null) return null;
            BI_EVENT_Container copy = new BI_EVENT_Container(eventList.Count, biOnOffMask);
            if (copy.eventList == null) return null;
            for (int index = 0; index < eventList.Count; index++){
                BI_EVENT_List thisList = eventList[index];
                for (int eventIndex = 0; eventIndex < thisList.COUNT; eventIndex++){
                    BI_EVENT_Element thisEvent = thisList.EVENT_LIST[eventIndex];
                    // Copying goes through StoreEvent, so the on/off mask filter and the
                    // contains-event flag are rebuilt rather than copied directly.
                    copy.StoreEvent(index, thisEvent.BI_MASK, thisEvent.TIME_STAMP, thisEvent.STATUS, thisEvent.EVENT_TYPE);
                }
            }
            return copy;
        }

        /// <summary>
        /// Class getters
        /// </summary>
        public bool CONTAINS_EVENT { get { return containsEvent; } }

        public List<BI_EVENT_Element> GET_EVENT_LIST_AT(int index)
        {
            if (eventList != null) return eventList.ElementAt<BI_EVENT_List>(index).EVENT_LIST;
            return null;
        }

        public int LIST_SIZE_AT(int index)
        {
            if (eventList != null) return eventList.ElementAt<BI_EVENT_List>(index).COUNT;
            return 0;
        }

        /// <summary>
        /// Helper method that creates the eventList (a list of lists)
        /// </summary>
        /// <param name="nrOfLists">Number of lists to create</param>
        private void CreateEventList(int nrOfLists)
        {
            if (nrOfLists > 0)
            {
                eventList = new List<BI_EVENT_List>();
          
                for (int i = 0; i < nrOfLists; i++)
                {
                    BI_EVENT_List list = new BI_EVENT_List();
                    eventList.Add(list);
                }
            }
        }

        /// <summary>
        /// Method that stores a BI_EVNET_Element in the ccorrect sub-list
        /// </summary>
        /// <param name="index">List index to store event into</param>
        /// <param name="bi">BI_MASK for event</param>
        /// <param name="time">Timestamp for event</param>
        /// <param name="status">BI status</param>
        /// <param name="type">Event type: EVENT,TRIP,TIMEOUT,STOP,START</param>
        public void StoreEvent(int index, uint bi, uint time, uint status, BI_EVENT_Element.BI_EVENT_TYPE type)
        {

            // Plain events on inputs outside the on/off mask are dropped before storage; trips,
            // timeouts, start and stop markers are always kept.
            if ((type == BI_EVENT_Element.BI_EVENT_TYPE.EVENT) && ((bi & biOnOffMask) == 0)) return;
            if (eventList != null){
                // ElementAt throws for an index outside the state count; no bounds check is made
                // here.
                if (eventList.ElementAt<BI_EVENT_List>(index).StoreEvent(bi, time, status, type))
                {
                    containsEvent = true;
                }
            }
        }

        /// <summary>
        /// Method that replaces an existing list entry with a new list entry
        /// </summary>
        /// <param name="index">Index of the list to ne replaced</param>
        /// <param name="entry">The new list</param>
        public void InsertListEntry(int index,BI_EVENT_List entry)
        {
            if (eventList != null){
                // Out-of-range indexes are ignored silently, so the number of state lists never
                // changes.
                if (eventList.Count > index){
                    eventList.RemoveAt(index);
                    eventList.Insert(index, entry);
                } 
            }
        }

        /// <summary>
        /// Method that filters multiple events into one event
        /// </summary>
        public void FilterEventContainer()
        {
            if (eventList != null){
                for (int index = 0; index < eventList.Count; index++){
                    FilterEvents(index);
                }
            }
        }


        /// <summary>
        /// Method that filters TRIPS defined as more than one event with overlapping BI_MASK and TIMESTAMPS
        /// with a diff below 500ms. 
        /// </summary>
        /// <param name="index">State list index to be filtered by FilterEventContainer</param>
        private void FilterEvents(int index)
        {
            if (eventList != null)
            {
                BI_EVENT_List newBIList = new BI_EVENT_List();
                bool multipleEvents = false;
                

                if (LIST_SIZE_AT(index) > 0){

                    BI_EVENT_Element firstTrip = null;
                   
                    #region See if there are multiple Overlapping Events


                    // The bound is reread on each pass because the list can be walked twice.
                    for (int i = 0; i < LIST_SIZE_AT(index); i++)
                    {
                        BI_EVENT_Element be = GET_EVENT_LIST_AT(index)[i];
                        if (firstTrip == null){
                            if (be.EVENT_TYPE == BI_EVENT_Element.BI_EVENT_TYPE.TRIP)
                            {
                                firstTrip = new BI_EVENT_Element(be.BI_MASK, be.TIME_STAMP, be.STATUS, be.EVENT_TYPE);
                                // After the first trip is found the scan restarts from zero, so
                                // events recorded before that trip are also compared against it.
                                i = -1;
                            }
                        }
                        else{//only work with status FAULT_STATUS_MASK (10/0 and 30/20)
                            uint fault_status_mask = be.BI_MASK & FAULT_STATUS_MASK;
                            uint fft_fault_status_mask = firstTrip.BI_MASK & FAULT_STATUS_MASK;
                            if ((be.EVENT_TYPE != BI_EVENT_Element.BI_EVENT_TYPE.TRIP) &&
                                ((fault_status_mask & fft_fault_status_mask)!= 0) &&
                                (Math.Abs((long)be.TIME_STAMP - (long)firstTrip.TIME_STAMP) < 500)) // 500ms
                            {
                                multipleEvents = true;
                                break;

                            }
                        }
                    }
                    #endregion

                    #region Do the filtering if multiple events have been found
                    // Lists without any trip, or with no overlapping non-trip event, are left
                    // untouched.
                    if (firstTrip != null)
                    {
                        if (multipleEvents){
                            
                            foreach (BI_EVENT_Element be in GET_EVENT_LIST_AT(index)){
                                
                                BI_EVENT_Element newBE = new BI_EVENT_Element(be.BI_MASK, be.TIME_STAMP, be.STATUS, be.EVENT_TYPE);
                                uint fault_status_mask = be.BI_MASK & FAULT_STATUS_MASK;
                                if ((firstTrip != null) &&
                                    (Math.Abs((long)be.TIME_STAMP - (long)firstTrip.TIME_STAMP) < 500) &&
                                    ((firstTrip.BI_MASK & FAULT_STATUS_MASK & fault_status_mask) != 0)){
                                    // Trips that overlap the first trip are dropped here; the
                                    // merged trip is rebuilt from the matching events below.
                                    if ((be.EVENT_TYPE == BI_EVENT_Element.BI_EVENT_TYPE.TRIP)){
                                        newBE = null;
                                        
                                    }else{
                                        uint masterMask = be.BI_MASK;
                                        uint diffStatus = (be.STATUS ^ firstTrip.STATUS) & (masterMask);
                                        // Identical mask and status, or no status difference on
                                        // this event's inputs, yield a copy of the first trip.
                                        if ((be.BI_MASK == firstTrip.BI_MASK && be.STATUS == firstTrip.STATUS) || diffStatus == 0){
                                            newBE = new BI_EVENT_Element(firstTrip.BI_MASK, firstTrip.TIME_STAMP, firstTrip.STATUS, BI_EVENT_Element.BI_EVENT_TYPE.TRIP);
                                        }else{

                                            uint statusMask = firstTrip.STATUS;
                                            uint toggleMask = diffStatus;
                                            // Rebuilds bits 0 to 4 of the first trip's status,
                                            // flipping each bit that differs on this event's
                                            // inputs. Example: status 0b00110, diff 0b00010 gives
                                            // 0b00100. Bit 0 is never flipped and bits above 4 are
                                            // dropped.
                                            uint thisIndexStatusMask = statusMask & 0x01;

                                            for (int z = 1; z < FAULT_STATUS_BIT; z++)
                                            {
                                                toggleMask = toggleMask >> 1;
                                                statusMask = statusMask >> 1;
                                                uint tempIndexStatusMask = statusMask & 0x01;
                                                if ((toggleMask & 1) != 0)
                                                {
                                                    tempIndexStatusMask = (~tempIndexStatusMask) & 0x01;
                                                }
                                                tempIndexStatusMask = tempIndexStatusMask << z;
                                                thisIndexStatusMask = thisIndexStatusMask | tempIndexStatusMask;
                                            }


                                            // The merged trip covers the inputs of both entries
                                            // but keeps the first trip's time.
                                            newBE = new BI_EVENT_Element(firstTrip.BI_MASK | be.BI_MASK, firstTrip.TIME_STAMP, thisIndexStatusMask, BI_EVENT_Element.BI_EVENT_TYPE.TRIP);

                                        } 
                                        
                                    }
                                }
                                if ((newBE != null) && (newBIList.StoreEvent(newBE.BI_MASK, newBE.TIME_STAMP, newBE.STATUS, newBE.EVENT_TYPE))){
                                    containsEvent = true;
                                }
                            }
                            // The filtered list replaces the original; non-overlapping entries
                            // were copied through unchanged.
                            InsertListEntry(index, newBIList);
                        }
                    }
                    #endregion
                }
            }
        }


    }
}
