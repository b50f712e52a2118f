/*
 * Application entry point: sets up logging and a last-chance exception handler, then runs the
 * splash screen together with a Session bound to it until the window closes. Afterwards it flushes
 * the log to LogFile, waits one second and returns Response as the process exit code.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Halloween;

namespace Initialization
{
    static class Program
    {
        [MTAThread]
        static int Main()
        {
            Logger.Initialize("InitializeSM.log", 1024);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);

            // Create Splash screen instance
            using (SplashScreen splashWin = new SplashScreen())
            {
                // Session is created before Application.Run so that it is bound to the splash
                // window before the message loop starts.
                Session sess = new Session(splashWin);
                Application.Run(splashWin);
                Logger.Write2file(LogFile);
                // Gives the flushed log a one-second pause before the application exits.
                Thread.Sleep(1000);
                Application.Exit();
            }
            return Response;
        }
        
        /// <summary>
        /// Logs the message and stack trace, writes the log file, shows a power-cycle notice on the
        /// splash window and then kills the process, so execution never resumes after an unhandled
        /// exception.
        /// </summary>
        private static void OnUnhandledException(Object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;
            Logger.LoggW(ex.Message + ex.StackTrace);
            Logger.Write2file(LogFile);
            Logger.SplashWnd("Sverker 900 (Initialization)\nInternal error\n\nPlease powercycle.", 255u);
            System.Diagnostics.Process.GetCurrentProcess().Close();
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        
        private const string LogFile = @"\SDMemory\Logs\InitializeLog.txt";
        /// <summary>
        /// Becomes the process exit code; it starts at 0 and is public so that other code can
        /// change it before Main returns.
        /// </summary>
        public static int Response = 0;
    }
}
