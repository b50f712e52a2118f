/*
 * Starts the application: sets up logging and a crash handler, adjusts input-panel and system
 * settings in the registry, wires form, model and controller, registers panels, then runs the
 * form's message loop. The crash handler posts to a queue, waits on a named event, saves the log,
 * sends zero-valued SDO writes to the CAN nodes, disables the heartbeat, shows a power-cycle
 * splash and kills the process. It is hooked early in Main, so it also covers failures during
 * setup.
 */
using System;
using System.Runtime.InteropServices;
using SuperSverker.hmi;
using SuperSverker.logic;
using SuperSverker.logic.Report;
using SverkerDLL.Database;
using Halloween;
using Microsoft.Win32;
using SverkerDLL;
using SverkerDLL.CANOpen;

namespace SuperSverker
{
    static class Program
    {
		[DllImport("Coredll.dll")]
		private static extern uint CreateEvent(uint NULL, bool bManualReset, bool InitialState, String Name);

		[DllImport("Coredll.dll")]
		private static extern bool EventModify(uint hEvent, int set_event);

		[DllImport("Coredll.dll")]
		private static extern uint WaitForSingleObject(uint hHandle, uint dwMilliseconds);

		[DllImport("Coredll.dll")]
		private static extern bool CloseHandle(uint hObject);

        private static void OnUnhandledException(Object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;
			Logger.LoggW(ex.Message + ex.StackTrace);
			var msg = new P2pQueue.PdoQmsg(0xFFF);
			var Q = P2pQueue.P2PQ.CreatePdoQ("SmPdoQ", 64, false);
			P2pQueue.P2PQ.WritePdoQ(Q, msg, 2000);
			// If an event with this name already exists, CreateEvent opens it and ignores the
			// state flags, so the wait tracks that event; otherwise the new event starts signaled
			// and the wait returns at once.
			var idleEvent = Program.CreateEvent(0, true, true, "StateMachineIdleEvent");
			Program.WaitForSingleObject(idleEvent, 2000);
			// The log is written before the CAN calls, so it is already saved if one of them
			// throws.
			Logger.Write2file(@"\SDMemory\Logs\SSLogFile.txt");
			SverkerDLL.CANOpen.CanOpenManager.Instance.DownloadSdo("IO", 0x2300, 0x00, 0);
			System.Threading.Thread.Sleep(1000);
			// Disable Load measurements
			SverkerDLL.CANOpen.CanOpenManager.Instance.DownloadSdo("I1", 0x2101, 0x00, 0);
			SverkerDLL.CANOpen.CanOpenManager.Instance.DownloadSdo("I2", 0x2101, 0x00, 0);
			SverkerDLL.CANOpen.CanOpenManager.Instance.DownloadSdo("I3", 0x2101, 0x00, 0);
			SverkerDLL.CANOpen.CanOpenManager.Instance.DownloadSdo("U1", 0x2101, 0x00, 0);
			SverkerDLL.CANOpen.CanOpenManager.Instance.DownloadSdo("U2", 0x2101, 0x00, 0);
			SverkerDLL.CANOpen.CanOpenManager.Instance.DownloadSdo("U3", 0x2101, 0x00, 0);
			SverkerDLL.CANOpen.CanOpenManager.Instance.DownloadSdo("U4", 0x2101, 0x00, 0);
			// The heartbeat is disabled only after every node write, then a further 1 s pause
			// comes before the splash.
			SverkerDLL.CANOpen.CanOpenManager.Instance.DisableHeartbeat();
			System.Threading.Thread.Sleep(1000);
			Logger.SplashWnd("Sverker 900\nInternal error\n\nPlease powercycle.", 0xFF);
			// Close only releases this Process object's resources; Kill is what ends the process.
			System.Diagnostics.Process.GetCurrentProcess().Close();
			System.Diagnostics.Process.GetCurrentProcess().Kill();

        }

        [MTAThread]
        static void Main()
        {
            // Logger comes first so the crash handler hooked next can already log.
            Logger.Initialize("SSLoggerSHmemory", 1024);

            System.AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);
            
            // Turn of Minimized Input Panel with Keyboard, Stylus and enable always sliding input panel
            var rk = Registry.CurrentUser.CreateSubKey("ControlPanel\\SIP");
            if (rk!=null)
            {
                rk.SetValue("TurnOffAutoDeploy", 1);
                rk.Close();
            }

            // remove zero crossing
            SYSTEM_SETTINGS s = new SYSTEM_SETTINGS();
            // Settings are loaded first so that only the four fields set below change when they
            // are saved back under the same key.
            s.Reg2val("SOFTWARE\\Sverker900");
            s.ZXOnOff = 0;
            s.Show3UoOnOff = 0;
            s.CCModeOnOff = 0;
            s.CCModeIndex = 0;
            s.Save2Reg("SOFTWARE\\Sverker900");
            // Called after the save, once the zero-crossing flag is off.
            SverkerDLL.IOModule.Instance.SetZXatStateChange();

            // initialize mvc
			var form = new hmi.MainForm_ApplicationFacade();
			var model = new SSModel();
            new SSController(form, model);

            // initialize album 
            AlbumMgr.Initialize();

            // register panels
            ImpedanceRecorder.Register();

            SYSTEM_SETTINGS.SYSTEM_SERIAL_NUMBER = Utilities.GetSystemSerialNumber();


            // Blocks until the main form closes.
            System.Windows.Forms.Application.Run(form);
        }
    }
}
