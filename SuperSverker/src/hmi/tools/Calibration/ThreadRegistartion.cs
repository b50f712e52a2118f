/*
 * Keeps a process-wide registry that maps an object id to a name, reached through static methods
 * that create the single instance on first use. Every access to the dictionary happens under a
 * lock on that dictionary. GetThreadList hands back a copy, so callers can read it while other
 * threads register or unregister.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SuperSverker.hmi.tools.Calibration
{
    public class ThreadRegistartion
    {
        static ThreadRegistartion instance;
        Dictionary<Object, String> threadList;

        private ThreadRegistartion()
        { 
	        threadList = new Dictionary<Object, String>();
        }

        private static ThreadRegistartion Instance
            {
                get {
                        // The instance is created lazily on first access, outside any lock.
                        if (instance == null)
                        {
                            instance = new ThreadRegistartion();
                        }
                        return instance;
                }
            }

        /// <summary>
        /// Registering the same id twice throws from Dictionary.Add, and so does a null id; an id
        /// must be unregistered before it can be registered again.
        /// </summary>
        static public void RegisterThread(Object id, String name)
        {
            ThreadRegistartion instance=ThreadRegistartion.Instance;
            instance.Add(id, name);
        }

        static public void UnregisterThread(Object id)
        {
            // A null id is ignored, and Remove also ignores an id that was never registered.
            if (id == null)
                return;

            ThreadRegistartion instance = ThreadRegistartion.Instance;
            instance.Remove(id);

        }

        static public int GetNrOfThreads()
        {
            ThreadRegistartion instance = ThreadRegistartion.Instance;
            return instance.Count();
        }

        public static Dictionary<Object, String> GetThreadList()
        {
            ThreadRegistartion instance = ThreadRegistartion.Instance;
            return instance.GetItems();
        }

        public void Add(Object thId, String name)
        { 
	        lock (threadList)
	        {
	            threadList.Add(thId, name);
	        }
        }


        public void Remove(Object thId)
        {
            String threadName = null;

            lock (threadList)
            {
                if (threadList.TryGetValue(thId, out threadName))
                {
                    threadList.Remove(thId);
                }
            }
        }
        
        public Int32 Count()
        {
            lock (threadList)
            {
                return threadList.Count<KeyValuePair<Object,String>>();
            }
        }

        /// <summary>
        /// Returns a new dictionary filled under the lock, so later changes to the registry do not
        /// affect it.
        /// </summary>
        public Dictionary<Object,String> GetItems()
        {
            Dictionary<Object,String> items = new Dictionary<object,string>();

            lock (threadList)
            {
                foreach (KeyValuePair<Object, String> pair in threadList)
                {
                    items.Add(pair.Key, pair.Value);
                }
            }

            return items;
        }
    }
}
