/*
 * Shows a full-screen 640x480 splash image while the system initialises, then turns the result
 * reported by the model into dialogs and an exit. The model registers through RegisterListener and
 * later calls NotifySystemInitDone, which stores the event arguments and starts a worker thread.
 * That thread checks the config file and IO interface, then starts a second thread that checks the
 * CAN result and finally the application executable. Every path ends in ExitApplication, which
 * asks the model to close the device and ends the message loop; fatal paths first set
 * Program.Response to -1.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Halloween;
using System.Threading;
using SverkerDLL;
using Initialization;
using System.Collections.Generic;
using System.Linq;

namespace Initialization
{
 	public class SplashScreen : Form, IViewFacade
	{
	 
		#region VISUAL STUDIO GENERATED CODE
		
		private System.ComponentModel.IContainer components;
		private Panel panel_center;
		private PictureBox pictureBox1;
		 
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
   			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashScreen));
			this.panel_center = new Panel();
			this.pictureBox1 = new PictureBox();
			this.panel_center.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel_center
			// 
			this.panel_center.Controls.Add(this.pictureBox1);
			this.panel_center.Dock = DockStyle.Fill;
			this.panel_center.Location = new Point(0, 0);
			this.panel_center.Name = "panel_center";
			this.panel_center.Size = new Size(SplashScreen.lcd_width, SplashScreen.lcd_height);
			
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.White;
			this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(SplashScreen.lcd_width, SplashScreen.lcd_height);

			// 
			// SplashScreen
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(SplashScreen.lcd_width, SplashScreen.lcd_height);
			this.ControlBox = false;
			this.Controls.Add(this.panel_center);
			this.FormBorderStyle = FormBorderStyle.None;
			this.Name = "SplashScreen";
			this.Text = "SplashScreen";
			
			this.panel_center.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
		#endregion
		
		/// <summary>
		/// Size used for the form, the panel and the picture box.
		/// </summary>
		public const int lcd_width = 640;
		public const int lcd_height = 480;
		
		public const string PATH_ROOT = "/SDMemory/SuperSverker/";
		public const string PATH_DOWNLOADER_EXE = "Downloader.exe";
		public const string PATH_FILEMGR_EXE = "FileManager.exe";
		/// <summary>
		/// Name passed to the model's disk search before exit.
		/// </summary>
		public const string PATH_SVERKER_EXE = "SuperSverker.exe";
		
		private Thread InitThread;
		/// <summary>
		/// Set by RegisterListener and used by ExitApplication and FindApplicationOnDisk, so it
		/// must be registered before NotifySystemInitDone.
		/// </summary>
		private ISession model;
		private CustomEventArgs modelEventArguments;

		public SplashScreen ()
		{
			InitializeComponent();
		}
		
		private void Thread_SystemInitParsing()
		{
			List<string> messageList = null;
			
			// The config-file and IO checks run in this order, and each failure ends the
			// application without looking at the CAN result.
			if (!modelEventArguments.CONFIG_FILE) 
			{
    			messageList = new List<string>();
          		messageList.Add("No Config File on Disk!");
          		messageList.Add("Application is terminated");
          		
          		DisplayMessage(messageList, false);
                Program.Response = -1;
 
                ExitApplication();
                return;
			}
			
			if (!modelEventArguments.IO_INTERFACE) 
			{
    			messageList = new List<string>();
          		messageList.Add("IO Interface Broken!");
          		messageList.Add("Application is terminated");
          		
          		DisplayMessage(messageList, false);
                Program.Response = -1;
 
                ExitApplication();
				return;
			}
		
			Thread thd = new Thread(Thread_SystemNetwork);
			thd.Start();		
		}
		
		private void Thread_SystemNetwork()
		{
			string addressConflictMsg = "";
			string addressOutOfRangeMsg = "";
			
			// Both texts are built before the CAN check; for example, entries "3" and "7" give
			// "Address conflict on addr: 3, 7". They appear only in the default branch's message
			// list.
			if (modelEventArguments.ADDRESS_CONFLICT != null && modelEventArguments.ADDRESS_CONFLICT.Count() > 0) 
			{
				addressConflictMsg = "Address conflict on addr: ";
				for (int i=0; i < modelEventArguments.ADDRESS_CONFLICT.Count(); i++)
				{
					addressConflictMsg += modelEventArguments.ADDRESS_CONFLICT.ElementAt(i);
					if ((i+1)<modelEventArguments.ADDRESS_CONFLICT.Count()) 
					{
						addressConflictMsg += ", ";
					}
				}
			}

			if (modelEventArguments.ADDRESS_OUT_OF_RANGE != null && modelEventArguments.ADDRESS_OUT_OF_RANGE.Count() > 0) 
			{
				addressOutOfRangeMsg = "Illegal addr in use: ";
				for (int i=0; i < modelEventArguments.ADDRESS_OUT_OF_RANGE.Count(); i++)
				{
					addressOutOfRangeMsg += modelEventArguments.ADDRESS_OUT_OF_RANGE.ElementAt(i);
					if ((i+1)<modelEventArguments.ADDRESS_OUT_OF_RANGE.Count()) 
					{
						addressOutOfRangeMsg += ", ";
					}
				}
			}

			// With CAN_NETWORK true, the status is not inspected at all and the application check
			// runs directly.
			if (!modelEventArguments.CAN_NETWORK) 
			{
				List<string> messageList;
				bool warning;
				string message;
				string appUnavailabeMsg;
				string boardUnavailableMsg;
				string descr;
				
			 	// Only a status exactly equal to BUS_ERROR takes the fatal first case; any
			 	// combined value falls to default and is read bit by bit.
			 	switch(modelEventArguments.CAN_STATUS) 
			 	{
		            case CANStatus.BUS_ERROR: 
		            {

						messageList = new List<string>();
						if(modelEventArguments.CAN_STATUS == CANStatus.BUS_ERROR) 
						{
							messageList.Add("CAN bus error!");
		            	}
						messageList.Add("Application is terminated");
		          		
		          		DisplayMessage(messageList, false);
		                Program.Response = -1;
		 
		                ExitApplication();
		                return;
		            }
		           	default: 
		            {
						messageList = new List<string>();
						// Starts as a warning. Any of the IO, no-board, no-generator or
						// IO-application bits below turn it into a fatal error.
						warning = true;	
				
						if ((modelEventArguments.CAN_STATUS & CANStatus.BOARD_UNAVAILABLE) > 0) 
						{
							message = "Missing CAN node!";
							descr = "  Node";
							if ((modelEventArguments.CAN_STATUS & CANStatus.ADDRESS_ERROR)>0) 
							{
								message = "Missing CAN node/address error!";
							}
							// More than one missing entry switches to plural wording.
							if (modelEventArguments.BOARD_UNAVAILABLE.Count() > 1) 
							{
								message = "Missing CAN nodes!";
								if ((modelEventArguments.CAN_STATUS & CANStatus.ADDRESS_ERROR)>0) 
								{
									message = "Missing CAN nodes/address error!";
								}
								descr = "  Nodes";
							}

							// Sorts the list in place, so its order also changes for any other
							// holder of the same list.
							modelEventArguments.BOARD_UNAVAILABLE.Sort();
							boardUnavailableMsg = descr+": ";
							for (int i=0; i < modelEventArguments.BOARD_UNAVAILABLE.Count; i++){
								boardUnavailableMsg += modelEventArguments.BOARD_UNAVAILABLE.ElementAt(i);
								if ((i+1)<modelEventArguments.BOARD_UNAVAILABLE.Count) 
								{
									boardUnavailableMsg += ", ";
								}
							}
							messageList.Add(message);
							messageList.Add(boardUnavailableMsg);
						}
		
						if ((modelEventArguments.CAN_STATUS & CANStatus.NO_APPLICATION) > 0) 
						{
							appUnavailabeMsg = "  Node: ";
							for (int i=0; i < modelEventArguments.APP_UNAVAILABLE.Count; i++){
								appUnavailabeMsg += modelEventArguments.APP_UNAVAILABLE.ElementAt(i);
								if ((i+1)<modelEventArguments.APP_UNAVAILABLE.Count) 
								{
									appUnavailabeMsg += ", ";
								}
							}
							messageList.Add("Missing application on node(s)!");
							messageList.Add(appUnavailabeMsg);
						}

						if (addressConflictMsg != "") 
						{
							messageList.Add(addressConflictMsg);
						}
						
						if (addressOutOfRangeMsg != "") 
						{
							messageList.Add(addressOutOfRangeMsg);
						}
						
						// A blank line separates the listed details from the closing status lines.
						messageList.Add("");
						if ((modelEventArguments.CAN_STATUS & CANStatus.IO_BOARD_UNAVAILABLE) > 0) 
						{
							warning = false;
							messageList.Add("IO-board unavailable!");
						}
						if ((modelEventArguments.CAN_STATUS & CANStatus.NO_BOARD_AVAILABLE) > 0)
						{
							warning = false;
							messageList.Add("No boards found on the CAN bus");
						}
		
						if ((modelEventArguments.CAN_STATUS & CANStatus.NO_GEN_BOARD_AVAILABLE) > 0)
						{
							warning = false;
							messageList.Add("No VG or CG boards found!");
						}
		
						if ((modelEventArguments.CAN_STATUS & CANStatus.NO_APPLICATION_IO) > 0) 
						{
							warning = false;
							messageList.Add("Missing application on IO-Board!");
						}
						
						if (!warning)
						{
							messageList.Add("Application is terminated");
						}

          				// A warning dialog lets execution continue to the application check; for
          				// example, CAN_STATUS 5 (4 | 1) warns and continues. An error dialog is
          				// followed by exit with -1.
          				DisplayMessage(messageList, warning);
          				if (!warning)
          				{
                        	Program.Response = -1;
							ExitApplication();
							return;
						}
					}
		        break;
					
		        }
		    }

			CheckIfSverkerAppExists();
		}
		
		/// <summary>
		/// ShowDialog blocks this worker thread until the dialog is closed, and the using block
		/// disposes the dialog afterwards.
		/// </summary>
		private void DisplayMessage(List<string> messageList, bool warning)
		{
          	if (warning) 
          	{
              	using (Form_WarningDisplay form_warning = new Form_WarningDisplay(messageList))
                	form_warning.ShowDialog();
         	}
          	else 
          	{
              	using (Form_ErrDisplay form_error = new Form_ErrDisplay(messageList))
                	form_error.ShowDialog();
         	}
		}
		
		/// <summary>
		/// Program.Response is left untouched when the executable is found; the application exits
		/// either way.
		/// </summary>
		private void CheckIfSverkerAppExists()
		{
			List<string> messageList;
			
            if(!FindApplicationOnDisk(PATH_SVERKER_EXE))
            {
				messageList = new List<string>();
          		messageList.Add("Missing application: SuperSverker.exe");
             	using(Form_ErrDisplay form = new Form_ErrDisplay(messageList))
                form.ShowDialog();
 
                Program.Response = -1;
            }

			ExitApplication();
		}
		
		/// <summary>
		/// Called from the worker threads; the model's ExitDevice runs before the message loop is
		/// ended.
		/// </summary>
		private void ExitApplication()
		{
			model.ExitDevice();
			System.Windows.Forms.Application.Exit();
		}

		public void RegisterListener(ISession listener)
		{
			model = listener;
		}
		
		/// <summary>
		/// Keeps the arguments for the worker threads and returns immediately.
		/// </summary>
		public void NotifySystemInitDone(CustomEventArgs args)
		{
			modelEventArguments = args;
			InitThread = new Thread(Thread_SystemInitParsing);
			InitThread.Start();
		}
		
		private bool FindApplicationOnDisk(string path)
		{
			return model.FindApplicationOnDisk(path);
		}
	}
}
