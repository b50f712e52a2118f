/*
 * Steps a calibration TabControl through a list of tab indexes on a worker thread. enableAutoTest
 * disables the tabs, starts thread_ChangeTest and queues the first index by setting NextTest. The
 * worker polls every second and, each time NEXT_TEST is true, waits one second, selects the queued
 * tab on the UI thread, shows the parent's connection image and queues the next index. Once the
 * list is used up, the next request ends the loop and re-enables the tabs; StopAutoTest ends it
 * early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;



namespace SuperSverker.hmi.tools.Calibration
{
    public class AUTO_TEST
    {
        private const int NEXT_COMMAND = 0;
        private const int NEXT_SET_AUTOONTOCAL = 1;

        public enum TEST_NUMBER
        {
            /// <summary>
            /// Numbering starts at 1, so AUTO_ON_ALL is 2 and AUTO_SELECTED is 3.
            /// </summary>
            AUTO_OFF = 1,
            AUTO_ON_ALL,
            AUTO_SELECTED

        }

        bool ContinueTest = true;
        int NextTestNr = -1;
        List<int> tabIndexTestList = new List<int>();
        public Thread threadAutoTest = null;
        int indexTabList;
        TabControl tabPage;
        bool stopTest = true;
        SverkerCalibrationForm parent;

        public int threadAutoTest_ID;


        // blocking CallBackTest
        CallBack theCallBack;
        

        public bool AUTO_STOPPED
        {
            get { return stopTest; }
    
        }
        public bool CONTINUE_TEST
        {
            get
            {
                return ContinueTest;
            }
            set
            {
                ContinueTest = value;
            }
        }

        bool NextTest = false;
        public bool NEXT_TEST
        {
            get
            {
                return NextTest;
            }
            set
            {
                NextTest = value;
            }

        }

        public void StopAutoTest()
        {
            ContinueTest = false;

            // stopTest is false only while the worker is inside its loop; if the worker has not
            // cleared it yet, the join is skipped and the worker, seeing ContinueTest false,
            // leaves at once.
            if (threadAutoTest != null && !stopTest)
            {
                ThreadRegistartion.UnregisterThread(threadAutoTest_ID);
                threadAutoTest.Priority = ThreadPriority.Lowest;

                // Gives the thread 100 ms to leave on its own before aborting it, then waits
                // without limit for it to end.
                if (!threadAutoTest.Join(100))
                {

                    threadAutoTest.Abort();

                }
                threadAutoTest.Join();
            }
            threadAutoTest = null;
            stopTest = true;
        }


        public AUTO_TEST(TabControl tabPageParent, SverkerCalibrationForm Parent)
        {
            tabPage = tabPageParent;
            parent = Parent;
            threadAutoTest = null;
            ContinueTest = true;
        }

        /// <summary>
        /// A null list does nothing; otherwise the list must hold at least one index, as the first
        /// is read with ElementAt(0).
        /// </summary>
        public void enableAutoTest(List<int> testList)
        {
            tabIndexTestList = testList;
            if (tabIndexTestList != null)
            {


                indexTabList = 0;
                tabPage.Enabled = false;

                threadAutoTest = new Thread(thread_ChangeTest);
                threadAutoTest_ID = threadAutoTest.ManagedThreadId;

                ThreadRegistartion.RegisterThread(threadAutoTest_ID, "threadAutoTest");
                threadAutoTest.Start();
                NextTestNr = tabIndexTestList.ElementAt(indexTabList++);
                NextTest = true;
            }
        }

        private void ThreadCallback(int Cmd)
        {
            // From the worker, Invoke runs this same method on the UI thread and blocks until it
            // returns, so tab changes happen on the control's own thread.
            if (tabPage.InvokeRequired)
            {
                theCallBack = new CallBack(ThreadCallback);
                tabPage.Invoke(theCallBack, new object[] { Cmd });
            }
            else
            {
                if (Cmd == NEXT_COMMAND)
                {
                    tabPage.SelectedIndex = NextTestNr;
                    parent.DisplayConnectionImage();
                }
                else if (Cmd == NEXT_SET_AUTOONTOCAL)
                {
                    tabPage.Enabled = true;
                }
            }
        }
        public delegate void CallBack(int Cmd);

        private void thread_ChangeTest()
        {
            stopTest = false;
            while (ContinueTest)
            {
                if (NextTest)
                {
                    if (stopTest)
                    {
                        ContinueTest = false;
                        ThreadCallback(NEXT_SET_AUTOONTOCAL);

                    }

                    else
                    {
                        Thread.Sleep(1000);
                        NextTest = false;
                        ThreadCallback(NEXT_COMMAND);

                        // Example with {2, 5}: enableAutoTest queues 2 and leaves indexTabList at
                        // 1; the first step selects tab 2 and queues 5, the second selects 5 and
                        // sets stopTest because 2 equals Count, and the third request ends the
                        // loop.
                        if (indexTabList < tabIndexTestList.Count())
                        {
                            NextTestNr = tabIndexTestList.ElementAt(indexTabList++);
                        }
                        else
                        {
                            stopTest = true;
                        }
                    }

                }
                Thread.Sleep(1000);

            }
            stopTest = true;

            ThreadRegistartion.UnregisterThread(threadAutoTest_ID);
            return;
        }
    }
}
