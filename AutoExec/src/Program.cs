/*
 * Starts the upgrade application: it deploys the native library, opens a fresh log file on the SD
 * memory, and shows the main form while an UpgradeSW worker runs. The worker's response becomes
 * the process exit code. The log writer is handed to the worker and is closed only after the form
 * has closed and the worker thread has been joined.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;

namespace AutoExec
{
    static class Program
    {
        public const string VERSION = "1.1.0";
        public const string SDMemoryPath = "\\SDMemory";
        public const string LOG_FILE_NAME = "\\LogFile.txt";
        public static int Exitcode = 0;

        #region EXIT PROGRAM RESPONSES

        public const string EXIT_PROG = "Exit program, RESPONSE = ";
        
        public static StreamWriter logFile;

        #endregion

        [MTAThread]
        static int Main()
        {
            //Deploy the lowlevel.dll which is utilized by the
            //AccessWrapperCanbus-class.
            LowLevel.Native.Deploy();

            // Without the SD memory folder there is nowhere to write the log, so the program exits
            // at once with -1.
            if (!Directory.Exists(SDMemoryPath))
            {    
                return -1;
            }
            bool create_file = true;

            try
            {
                logFile = new StreamWriter(SDMemoryPath + LOG_FILE_NAME, false);
            }
            catch
            {
                create_file = false;
            }

            // The first open can fail on a read-only file, so the code clears the ReadOnly
            // attribute and retries. A second failure prints the error, waits 10 seconds and exits
            // with -1.
            if (!create_file)
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(SDMemoryPath + LOG_FILE_NAME);
                    FileAttributes attributes = fileInfo.Attributes;

                    if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        fileInfo.Attributes &= ~FileAttributes.ReadOnly;
                    }
                    logFile = new StreamWriter(SDMemoryPath + LOG_FILE_NAME, false);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Failed to create the log file on the SD-memory: " + e.Message);
                    Thread.Sleep(10000);
                    Exitcode = -1;
                    return Exitcode;
                }
            }

            MainForm mainForm = new MainForm();
            AutoExec.Logic.UpgradeSW sw_update = new AutoExec.Logic.UpgradeSW(mainForm, logFile);

            Application.Run(mainForm);
            // Application.Run returns once the form closes. Joining the worker thread afterwards
            // makes sure its Response is final before it becomes the exit code.
            sw_update.threadId.Join();
            Exitcode = sw_update.Response;

            logFile.Flush();
            logFile.Close();
            Thread.Sleep(100);
            return Exitcode;
        }
    }
}
