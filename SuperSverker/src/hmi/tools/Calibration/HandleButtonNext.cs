/*
 * Runs one press of a calibration Next button on a background thread and passes its UI effects to
 * the parent control. The constructor stores the parent, data and value, registers the thread by
 * id and starts it at once. The thread disables the close button, sets measureCallBackRespons to
 * OK, runs measureCallback(0, valueRead), enables Next again, reports pass or fail if calibration
 * has finished, enables the close button again and unregisters itself. ThreadCallback maps numeric
 * commands to the same kind of UI updates.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using SverkerDLL;

namespace SuperSverker.hmi.tools.Calibration {
    public class HandleButtonNext {
		public Thread threadButtonNext;
		public int threadButtonNext_ID;
		private CalibrationControlGenerator parent = null;
		private CalibrationData data = null;
		private int valueRead;

		public HandleButtonNext(CalibrationControlGenerator Parent, CalibrationData Data, int value) {
			data = Data;
			parent = Parent;
			valueRead = value;

			threadButtonNext = new Thread(thread_ButtonNext);
			// ManagedThreadId exists before Start, so the thread is registered first and can
			// unregister itself when it ends.
			threadButtonNext_ID = threadButtonNext.ManagedThreadId;
			ThreadRegistartion.RegisterThread(threadButtonNext_ID, "threadButtonNext_GEN");
			threadButtonNext.Priority = ThreadPriority.AboveNormal;
			threadButtonNext.Start();
		}

        public int VALUE
        {
            get
            {
                return valueRead;
            }
            set
            {
                valueRead = value;
            }
        }

		/// <summary>
		/// Cmd selects the update and par1 is converted as each command needs; an unknown command
		/// does nothing.
		/// </summary>
		public void ThreadCallback(int Cmd, object par1) {
			if (Cmd == 0) {
				parent.InvokeIfRequired(new Action<Control>((Control e) => {
					parent.labelMeasured[parent.currentTest].Enabled = true;
					parent.labelMeasured[parent.currentTest].Focus();
				}));
			} else if (Cmd == 1) {
				parent.InvokeIfRequired(new Action<Control>((Control e) => {
				    // par1 is in thousandths: 12345 becomes 12.345 before it is formatted to
				    // NUMBER_OF_FORMAT_DIGITS decimals.
				    int fractionRead = Convert.ToInt32(par1);
					parent.labelMeasured[parent.currentTest].Text = (Convert.ToDouble(fractionRead) / 1000).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS);
					parent.labelMeasured[parent.currentTest].BackColor = Color.Yellow;
				}));
			} else if (Cmd == 2) {
				parent.InvokeIfRequired(new Action<Control>((Control e) => {
				    double errorRead = Convert.ToDouble(par1);
					parent.labelError[parent.currentTest].Text = errorRead.ToString("F3");
					parent.labelError[parent.currentTest].BackColor = data.BACK_GROUND_ERR;
					// Once its error is shown, the measured label of the current test is disabled.
					parent.labelMeasured[parent.currentTest].Enabled = false;
				}));
			} else if (Cmd == 3) {
				parent.InvokeIfRequired(new Action<Control>((Control e) => {
					bool dp = Convert.ToBoolean(par1);
					parent.ChangeDisplay(dp);
				}));
			} else if (Cmd == 4) {
				parent.InvokeIfRequired(new Action<Control>((Control e) => {
					parent.labelLastCalibDate.Text = data.CALDATE_STRING;
					parent.parent.CalibrationStored();
				}));
			} else if (Cmd == 5) {
				parent.InvokeIfRequired(new Action<Control>((Control e) => {
					parent.textBoxManualValue.Focus(); // focus om det är satt av beräkningsmetoden
					parent.textBoxManualValue.SelectAll();
					parent.Refresh();
					Thread.Sleep(1000);
					parent.buttonNext.Enabled = true;
					parent.Refresh();
				}));
			} else if (Cmd == 6) {
				parent.InvokeIfRequired(new Action<Control>((Control e) => {
					parent.buttonNext.Enabled = false;
					parent.parent.SET_PASS_FAIL(data.PASSED, parent.currentTab);
				}));
			} else if (Cmd == 7) {
				parent.InvokeIfRequired(new Action<Control>((Control e) => {
					bool crd = Convert.ToBoolean(par1);
					parent.parent.closeButton.Enabled = crd;
					// The USB status is refreshed only when the close button is enabled.
					if (crd) {
						parent.parent.UsbConnectionUpdated();
					}
				}));
			}
		}

		private void thread_ButtonNext() {
			parent.InvokeIfRequired(new Action<Control>((Control e) => {
				parent.parent.closeButton.Enabled = false;
			}));
			// Set to OK just before measureCallback runs.
			parent.measureCallBackRespons = CALLBACK_RESPONSE.OK;
			parent.measureCallback(0, valueRead);
			parent.InvokeIfRequired(new Action<Control>((Control e) => {
				parent.textBoxManualValue.Focus(); // focus om det är satt av beräkningsmetoden
				parent.textBoxManualValue.SelectAll();
				// Refresh paints the focus change before the one-second pause, and Next is enabled
				// only after that pause.
				parent.Refresh();
				Thread.Sleep(1000);
				parent.buttonNext.Enabled = true;
				parent.Refresh();
			}));
			// Pass or fail is shown, and Next disabled again, only once the parent reports that
			// calibration has finished.
			if (parent.CalibrationFinished) {
				parent.InvokeIfRequired(new Action<Control>((Control e) => {
					parent.buttonNext.Enabled = false;
					parent.parent.SET_PASS_FAIL(data.PASSED, parent.currentTab);
				}));
			}
			parent.InvokeIfRequired(new Action<Control>((Control e) => {
				parent.parent.closeButton.Enabled = true;
				parent.parent.UsbConnectionUpdated();
			}));
			// Last step of the thread, matching the registration made in the constructor.
			ThreadRegistartion.UnregisterThread(threadButtonNext_ID);
		}
    }
}
