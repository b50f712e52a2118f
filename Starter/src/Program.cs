/*
 * Starts the device software: it restores boot files and the registry, sets up logging and GPIO,
 * and subscribes Stop to the power-button event. It then runs Initialization.exe and waits for it,
 * and runs SuperSverker.exe only if that exit code is 0. When the button fires, Stop backs up a
 * registry subtree to a text file and switches off generators over CAN. After the main program
 * returns, the log is written to a file and GPIO is closed.
 */
using Halloween;
using LowLevel;
using RegistryWrapper;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace Starter
{
    static class Program
    {
        private const uint EC_PB = 114u;
        /// <summary>
        /// Kept in a static field so the event source Stop is attached to stays referenced for the
        /// whole run.
        /// </summary>
        static Power power;
        /// <summary>
        /// The EmCon power button was pressed.
        /// </summary>
        /// <remarks>
        /// Power down the system within 4 seconds.
        /// </remarks>
        public static void Stop(object sender, CancelEventArgs e)
        {
            // Queued on the thread pool so the registry backup and generator shutdown start
            // without waiting for the splash window.
            ThreadPool.QueueUserWorkItem((state) => Logger.SplashWnd("Shutting\nDown..."));

            // Runs before DeactiveGenerators, which can take over two seconds (a one-second wait
            // plus a one-second sleep), so the backup is done first within the shutdown budget.
            new SaveReg2File(@"SOFTWARE\Sverker900", @"\SDMemory\RegBackUp_A.txt").Save();
            DeactiveGenerators();

            Logger.LoggW("Power Button");
        }

        [MTAThread]
        static void Main()
        {
            SShw.Deploy();                                                 // Restore original BootCfg and CEShell.exe
            // Stays 0 unless Initialization.exe runs and returns another exit code; any nonzero
            // code skips the main program.
            int rc = 0;
            Logger.Initialize("StarterSM.log", 1024);						 // Max Size 1MB
            Logger.ManageLogs();

            SShw.Open_GPIO(100000u);
            RegLoad _regLoad = new RegLoad(@"\SDMemory\RegBackUp");         // Restore Registry

            //停電等でEmCon(レベル3)が発生したときに処理を実行
            //Receive notification that the emergency power button has been pressed    
            power = Power.Create();     // detect events from EmCon drive 
            // The handler is attached before Start, so a press arriving as soon as monitoring
            // begins still reaches Stop.
            power.Button += new CancelEventHandler(Stop);
            power.Start();

            // Run Initialization
            Process process = new Process();
            process.StartInfo.FileName = @"/SDMemory/SuperSverker/Initialization.exe";
            process.StartInfo.Arguments = "";
            process.StartInfo.UseShellExecute = false;
            try
            {
                process.Start();
                process.WaitForExit();
                rc = process.ExitCode;
                process.Close();
            }
            catch (System.InvalidOperationException e)
            {
                string msg = e.Message;
                Application.Exit();
            }
            catch (Win32Exception e)
            {
                string msg = e.Message;
                Application.Exit();
            }
            catch (NotSupportedException e)
            {
                string msg = e.Message;
                Application.Exit();
            }
            //Run Program
            if (rc == 0)
            {
                Process process2 = new Process();
                process2.StartInfo.FileName = @"/SDMemory/SuperSverker/SuperSverker.exe";
                process2.StartInfo.Arguments = "";
                process2.StartInfo.UseShellExecute = false;
                try
                {
                    process2.Start();
                    process2.WaitForExit();
                }
                catch (System.InvalidOperationException e)
                {
                    string msg = e.Message;
                    Logger.LoggW(msg);
                }
                catch (Win32Exception e)
                {
                    string msg = e.Message;
                    Logger.LoggW(msg);
                }
                catch (NotSupportedException e)
                {
                    string msg = e.Message;
                    Logger.LoggW(msg);
                    Application.Exit();
                }
				catch (Exception e)
                {
                    string msgm = e.Message;
                    string msgs = e.StackTrace;
                    Logger.LoggW("e.message BEGIN");
                    Logger.LoggW(msgm);
                    Logger.LoggW("e.message END");
                    Logger.LoggW("e.stacktrace BEGIN");
                    Logger.LoggW(msgs);
                    Logger.LoggW("e.stacktrace END");
                    Application.Exit();
                }
            }

            // Reached whether the main program ended normally, failed to start, or was skipped
            // because rc was nonzero.
            Logger.Write2file(@"\SDMemory\Logs\StarterLog.txt");
            SShw.Close_GPIO();

            Application.Exit();
            return;
        }


        static void DeactiveGenerators()
        {
            //Send Swich Off message to the EMDs
            using (CanMonitor com = new CanMonitor())
            using (CANopen canopen = new CANopen(1000000))
            {
                // Set by the frame handler to end the wait after the first command; if it is never
                // set, WaitOne gives up after 1000 ms and the second command is sent anyway.
                AutoResetEvent done = new AutoResetEvent(false);
                // With mask 0x7FF covering all 11 standard-ID bits, only frames with ID exactly
                // 0x6B9 reach the handler.
                com.Id = 0x6B9;
                com.IdMask = 0x7FF;
                com.Frame += (sender, e) =>
                {
                    // Reads the first four data bytes as one value, so the frame must carry at
                    // least four bytes and all of them must be zero to signal completion.
                    if (BitConverter.ToUInt32(e.Data, 0) == 0)
                        done.Set();
                };
                com.Monitor();

                Send2All(canopen, 0x2300, 0, 0, 57);
                done.WaitOne(1000, false);
                Send2All(canopen, 0x2101, 0, 0, 33, 34, 35, //MW
                                                20, 21, 22, 23); //EMD

                // Holds the CAN objects open for one more second before the using blocks dispose
                // them.
                Thread.Sleep(1000);
            }
        }

        static void Send2All(CANopen canopen, int index, int subindex, int value,
            params int[] nodeIds)
        {
            // Each node is written on its own, and its exception is swallowed, so one unreachable
            // node does not stop the writes to the nodes after it.
            foreach (int nodeId in nodeIds)
            {
                try
                {
                    canopen.SdoDownload(nodeId, index, subindex, value);
                }
                catch (Exception)
                {
                }
            }
        }





    }
}
