/*
 * Runs a background search for the multimeter on the local network. ConnectMeasEquipment checks
 * the host address and starts thread_Connect, which asks the DigitalMultiMeter parent to connect
 * and read over and over, raising the remote address's last byte by one after each failed attempt.
 * During each attempt a thread-pool item animates the form's connect button, and the shared
 * RunConnectThread and RunPoolThread flags tell it when to stop. The result goes back through
 * parent.SetDMMIsConnected. An error box is shown for a failed result unless the search was
 * stopped from outside through RUN_CONNECT_THREAD or StopConnectThread.
 */
using System;
using System.Linq;
using System.Threading;
using Languages;

namespace SuperSverker.hmi.tools.Calibration
{
    public class ConnectDMM
    {
        Thread threadConnect;
        int threadConnect_ID;
        private bool RunConnectThread;
        DigitalMultiMeter parent;
        bool RunPoolThread;
        /// <summary>
        /// True when the search was ended from outside this class; thread_Connect reads it at the
        /// end to decide whether to show the communication error box. The thread clears the
        /// RunConnectThread field directly, bypassing the property, so its own stops leave this
        /// false.
        /// </summary>
        bool ThreadStoppedExternally = false;
        /// <summary>
        /// Holds the callback queued for the current attempt and is replaced on each loop pass. It
        /// doubles as the key under which the animation item is registered and unregistered.
        /// </summary>
        object ConnectCallbackID;
        // Constructor
        public ConnectDMM(DigitalMultiMeter Parent)
        {
            parent = Parent;
        }
        // Property
        public bool RUN_CONNECT_THREAD
        {
            get { return RunConnectThread; }
            set 
            {
                RunConnectThread = value;
                if (value == false)
                {
                    ThreadStoppedExternally = true;
                } 
                else
                {
                    ThreadStoppedExternally = false;
                }
            }
        }
        // Method
        public void StopConnectThread()
        {
            // Only a running search is torn down; after the thread has ended by itself, this does
            // nothing.
            if (RunConnectThread == true)
            {
                ThreadRegistartion.UnregisterThread(threadConnect_ID);
                RunConnectThread = false;
                ThreadStoppedExternally = true;
                threadConnect.Abort();
                threadConnect.Join();
            }
        }
        public void ConnectMeasEquipment(bool connect)
        {
            string ipAddress = parent.GetHostIpAddress();
            // A null or empty host address means the computer has no usable network address, so
            // the status is set at once and no thread is started.
            if (ipAddress == null || ipAddress == "")
            {
                parent.SetDMMIsConnected((uint)SverkerCalibrationForm.NETWORK_CONNECTION.COMPUTER_NOT_AVAILABLE);
                return;
            }
            // Set before the thread starts so that the loop in thread_Connect runs at least its
            // first pass.
            RunConnectThread = true;
            
            threadConnect = new Thread(thread_Connect);
            threadConnect_ID = threadConnect.ManagedThreadId;
            ThreadRegistartion.RegisterThread(threadConnect_ID, "threadConnect");
            threadConnect.Start();

        }
        private void thread_Connect()
        {
            COM_RESPONSE comReturnValue = COM_RESPONSE.OK;
            string ipAddress = null;
            bool waitConnect = false;
            string responseMsg = null;
            bool hostAvailable;
            string infoString = null;

            // The remote address is read only once. If it is null here, the first loop pass ends
            // the search with HostAddressError.
            ipAddress = parent.GetIpAddress();
            string portNumber = parent.GetPortNumber();
            if (ipAddress != null)
            {
                parent.UpdateIpAndPort();
            }
            ThreadStoppedExternally = false;

            while (RunConnectThread == true)
            {
                comReturnValue = COM_RESPONSE.OK;
                // The supervision thread in DigitalMultiMeter sets addressChanged when the host
                // address moves. Breaking here leaves comReturnValue at OK, so neither INCOMPLETE
                // nor an error box follows.
                if (parent.addressChanged == true)
                {
                    RunConnectThread = false;
                    break;
                }

                // Each pass starts a fresh button animation. RunPoolThread is cleared at the end
                // of the pass to stop it again.
                RunPoolThread = true;
                ConnectCallbackID = new WaitCallback(connectingTh_2);
                ThreadPool.QueueUserWorkItem((WaitCallback)ConnectCallbackID, parent.parent);
                ThreadRegistartion.RegisterThread(ConnectCallbackID, "connectingTh_2");

                responseMsg = null;
                // After a failed pass the next address is tried. The last byte stops at 127, after
                // which the same address is retried on every pass until the search is stopped.
                if (waitConnect)
                {
                    parent.IncrementIPAddress();
                    waitConnect = false;
                }

                if (ipAddress != null)
                {
                    // UpdateIpAndPort calls GetIpAddress, which rebuilds the parent's
                    // remoteIPAddress from the incremented bytes. Connect uses that field, so this
                    // call must come before Connect.
                    parent.UpdateIpAndPort();
                    if (infoString == null)
                    {
                        parent.parent.InvokeIfRequired(e =>
                        {
                            getInfoString(out infoString);
                        }
                        );
                    }

                    // Success needs both a TCP connection and a read that returns within the 200
                    // ms receive timeout set in Connect. Only then is the status set to COMPLETE
                    // and the loop ended.
                    comReturnValue = parent.Connect();
                    if (comReturnValue == COM_RESPONSE.OK)
                    {
                        comReturnValue = parent.Read(out responseMsg);

                        if (comReturnValue == COM_RESPONSE.OK)
                        {
                            RunConnectThread = false;
                            parent.SetDMMIsConnected((uint)(SverkerCalibrationForm.NETWORK_CONNECTION.COMPLETE));
                        }
                    }
                }
                else
                {
                    RunConnectThread = false;
                    comReturnValue = COM_RESPONSE.HostAddressError;
                }

                if (RunConnectThread == true)
                {
                    Thread.Sleep(200);
                    waitConnect = true;
                }
                else
                {
                    waitConnect = false;
                }
                RunPoolThread = false;
                // This 200 ms pause after clearing RunPoolThread is longer than one 133 ms
                // animation step. That gives the current animation item time to see the flag and
                // return before the next pass queues another.
                Thread.Sleep(200);
            }
            waitConnect = false;

            // After the loop, a null remote address means the host has no address: it is re-read
            // and the form shows the computer as unavailable. Otherwise, any non-OK result marks
            // the connection INCOMPLETE.
            hostAvailable = (parent.GetIpAddress() == null) ? false : true;
            if (hostAvailable)
            {
                if (comReturnValue != COM_RESPONSE.OK)
                {
                    parent.SetDMMIsConnected((uint)SverkerCalibrationForm.NETWORK_CONNECTION.INCOMPLETE);
                }
            }
            else
            {
                parent.UpdateIPAddress();
                parent.UpdateIpAndPort();
                parent.SetDMMIsConnected((uint)SverkerCalibrationForm.NETWORK_CONNECTION.COMPUTER_NOT_AVAILABLE);
            }

            Thread.Sleep(200);
            // The error box only appears for searches that ended on their own, such as with
            // HostAddressError. Stops through RUN_CONNECT_THREAD or StopConnectThread stay silent.
            if (ThreadStoppedExternally == false)
            {
                if (comReturnValue != COM_RESPONSE.OK)
                {
                    MsgBox.Show(Translate.T("Comm error toward the Digital Multimeter: ") + comReturnValue.ToString() + Translate.T(" received"),
                        Translate.T("Communication Error"));
                }
            }
            ThreadRegistartion.UnregisterThread(threadConnect_ID);
        }

        // Update the connect button with periodic prefix
        private void connectingTh_2(object calibrationForm)
        {
            // Runs on a thread-pool thread with the form passed as state. It cycles the connect
            // button prefix through 2 to 5, one step every 133 ms, for as long as both
            // RunConnectThread and RunPoolThread are true.
            SverkerCalibrationForm calForm = (SverkerCalibrationForm)calibrationForm;
            int connectButtonPrefix = 0;
            Thread.Sleep(133);   // Less than 1/7 of prefix step- 5 steps to allow display abort before 7th step
            while (RunConnectThread && RunPoolThread)
            {
                if (RunConnectThread && RunPoolThread)  // Avoid the GUI refresh to run simultaneously with  procedures in main thread
                {
                    for (connectButtonPrefix = 2; connectButtonPrefix <= 5; connectButtonPrefix++)
                    {
                        if (RunConnectThread && RunPoolThread)  // Avoid the GUI refresh to run simultaneously with  procedures in main thread)
                        {
                            calForm.SetConnectButtonState(true, connectButtonPrefix);
                        }
                        if (RunConnectThread == false || RunPoolThread == false)  // Check during inner loop- just to allow fast return to main thread
                        {
                            break;
                        }
                        Thread.Sleep(133);  // Less than 1/7 of prefix step- 5 steps to allow display abort before 7th step
                        if (RunConnectThread == false || RunPoolThread == false)  // Check during inner loop- just to allow fast return to main thread
                        {
                            break;
                        }
                    }   
                }
            }
            // Unregisters by ConnectCallbackID, using whatever value the field holds when this
            // item finishes.
            ThreadRegistartion.UnregisterThread(ConnectCallbackID);
        }

        // Update the connect button with periodic info string
        private void connectingTh(object txt)
        {
            int k;
            string text = Convert.ToString(txt);
            string textAppend = " .";
            string newText = "";
            while (RunConnectThread && RunPoolThread)
            {
                newText = "";
                Thread.Sleep(1000);
                if (RunConnectThread == false)
                {
                    break;
                }

                if (RunPoolThread == false)
                {
                    return;
                }
                for (k = 0; k < 5; k++)
                {
                    newText += textAppend;
                    parent.parent.InvokeIfRequired(e =>
                    {
                        if (RunConnectThread && RunPoolThread)  // Avoid the GUI refresh to run simultaneously with  procedures in main thread)
                        {
                            updateInfo(text + newText);
                        }
                    }
                    );

                    Thread.Sleep(1000);
                    if(RunConnectThread == false || RunPoolThread == false)
                    {
                        break;
                    }
                }
            }
        }
    
        private void getInfoString(out string txt)
        {
            // thread_Connect calls this through InvokeIfRequired, so the label is read on the
            // form's thread.
            txt = parent.parent.labelConnectInfo.Text;
        }

        private void updateInfo(string txt)
        {
            parent.parent.labelConnectInfo.Text = txt;
            parent.parent.Refresh();
        }
    }

}
