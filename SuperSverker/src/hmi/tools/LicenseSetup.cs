/*
 * Displays the installed license's serial number and option list, and lets the user import a
 * license file from a USB device. The constructor wires USBWatcher events that keep the import
 * button enabled only while a USB device is connected. It then calls writeLicenseInfo, which reads
 * the local license file. The import button runs getLicenseFile, which compares the USB and local
 * files, asks for confirmation and copies the file; after that, writeLicenseInfo refreshes the
 * view. The shared response flag records whether reading or importing succeeded, and becomes OK or
 * Cancel when the confirm button closes the parent after detaching the USB handlers.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using SverkerDLL;
using Languages;
using GardeRix;

namespace SuperSverker.hmi.tools
{
    /// <summary>
    /// Interface for setup of license option
    /// </summary>
    public partial class LicenseSetup : UserControl
    {
        #region Properties
        
        /// <summary>
        /// Outcome reported when the confirm button is clicked. It starts true and is set false
        /// when the local license is missing or unreadable. Each import attempt overwrites it with
        /// the result of getLicenseFile.
        /// </summary>
        private bool response;
        /// <summary>
        /// Passed to getLicenseFile, where it decides whether an import that installs nothing
        /// (equal files, bad USB file, failed copy) still counts as success.
        /// </summary>
        private bool Licensed;
        #endregion

        #region Constructor

        /// <summary>
        /// Construct the instance from parameters
        /// </summary>
        public LicenseSetup(bool licensed)
        {
            InitializeComponent();

            // USBWatcher.Instance outlives this control, so these handlers are removed again in
            // the click handlers before the parent closes. Otherwise the watcher would keep
            // calling into a closed control.
            USBWatcher.Instance.UsbConnectedEvent += USBWatcher_UsbConnectedEvent;
            USBWatcher.Instance.UsbDisconnectedEvent += USBWatcher_UsbDisconnectedEvent;

            // Sets the initial enable state, because the events only report later changes.
            imageButtonLicense.Enabled = USBWatcher.Instance.IsUsbConnected;

            this.Licensed = licensed;

            // Must be set before writeLicenseInfo, which may turn it false. A missing or bad
            // license file shows its message box while the control is still being constructed.
            response = true;

            SetTranslations();

            writeLicenseInfo();
        }

        #region Event handlers

        private void USBWatcher_UsbConnectedEvent(object sender, UsbNotification e)
        {
            // Connect and disconnect take the same path: the enable state is re-read from
            // USBWatcher rather than inferred from which event fired.
            this.InvokeIfRequired(x =>
            {
                UsbConnectionUpdated();
            });
        }

        private void USBWatcher_UsbDisconnectedEvent(object sender, UsbNotification e)
        {
            this.InvokeIfRequired(x =>
                {
                    UsbConnectionUpdated();
                });
        }

        public void UsbConnectionUpdated()
        {
            imageButtonLicense.Enabled = USBWatcher.Instance.IsUsbConnected;
        }

        #endregion

        /// <summary>
        /// Fills the serial label and option list from the local license file, and shows one
        /// message box if the file is missing or has a read error. It is also called again after a
        /// successful import, so it first clears the previous contents.
        /// </summary>
        private void writeLicenseInfo()
        {
            string reportTitle = "";
            string reportMessage = "";
            bool report = false;
            string serial = "";

            listBoxOptions.Items.Clear();
            textLicense.Text = serial;

            License LP = new License();
            LP.initialize(License.LocalLicensePath);

            if (LP.LicenseFileExists())
            {
                // The out argument overwrites this initial value.
                License.ERROR_CODES readError = License.ERROR_CODES.CANNOT_CREAT_FILE;
                Dictionary<string, bool> vList = LP.GetOptionList_FromLicenseFile(out readError);

                // Any result other than NO_ERROR is reported. NOT_THIS_DEVICE gets its own
                // message, and every other code is described as corrupt.
                if (readError != License.ERROR_CODES.NO_ERROR)
                {
                    report = true;
                    reportTitle = Translate.T("Erroneous license file");
                    if (readError == License.ERROR_CODES.NOT_THIS_DEVICE)
                    {
                        reportMessage = Translate.T("The license file is not for this S900");
                    }
                    else
                    {
                        reportMessage = Translate.T("The license file is corrupt.");
                    }
                    response = false;
                }

                // Only CANNOT_CREAT_FILE hides the data. For example, a NOT_THIS_DEVICE file still
                // shows its serial and options alongside the error message.
                if (readError != License.ERROR_CODES.CANNOT_CREAT_FILE)
                {
                    serial = LP.SerialNo;
                    textLicense.Text = serial;

                    if (vList != null)
                    {
                        // Every key is listed whether its value is true or false. The import
                        // confirmation, by contrast, names only options whose value is true.
                        foreach (KeyValuePair<string, bool> pair in vList)
                        {
                            string optionName = License.GetOptionName(pair.Key);
                            listBoxOptions.Items.Add(optionName);
                        }
                    }
                }
            }
            else
            {
                report = true;

                reportTitle = Translate.T("License file not found");
                reportMessage = Translate.T("There is no license file on this device");
                response = false;
            }

            // Title and message are joined on separate lines in a single modal box.
            if (report)
            {
                using (GenericToolsForm<InformationMessageBox> message = new GenericToolsForm<InformationMessageBox>(new InformationMessageBox(reportTitle + "\n" + reportMessage)))
                {
                    message.ShowDialog();
                }
            }

        }

        /// <summary>
        /// Only the static captions are translated here; textLicense is filled by writeLicenseInfo.
        /// </summary>
        private void SetTranslations()
        {
            labelHeader.Text = Translate.T("License Information");
            labelField1.Text = Translate.T("Serial number");
            labelField2.Text = Translate.T("Options");
        }

        

        /// <summary>
        /// Maps response to OK or Cancel, detaches the USB handlers, then closes the parent.
        /// </summary>
        private void confirm_110x501_Click(object sender, EventArgs e)
        {
            if (response)
            {
                this.DialogResultSet(DialogResult.OK);
            }
            else
            {
                this.DialogResultSet(DialogResult.Cancel);
            }

            USBWatcher.Instance.UsbConnectedEvent -= USBWatcher_UsbConnectedEvent;
            USBWatcher.Instance.UsbDisconnectedEvent -= USBWatcher_UsbDisconnectedEvent;

            this.Parent.Close();
        }

        /// <summary>
        /// Same sequence as the confirm handler.
        /// </summary>
        private void close_110x501_Click(object sender, EventArgs e)
        {
            if (response)
            {
                this.DialogResultSet(DialogResult.OK);
            }
            else
            {
                this.DialogResultSet(DialogResult.Cancel);
            }
            USBWatcher.Instance.UsbConnectedEvent -= USBWatcher_UsbConnectedEvent;
            USBWatcher.Instance.UsbDisconnectedEvent -= USBWatcher_UsbDisconnectedEvent;

            this.Parent.Close();
        }

        /// <summary>
        /// When the USB license file exists, the import result replaces response. A declined or
        /// failed import therefore leads to Cancel on confirm unless getLicenseFile returned true.
        /// The view is refreshed only on true.
        /// </summary>
        private void imageButtonLicense_Click(object sender, EventArgs e)
        {
            string reportTitle, reportMessage;

            if (File.Exists(License.USBLicensePath))
            {
                response = getLicenseFile(Licensed);

                if (response)
                {
                    writeLicenseInfo();
                }
            }
            else
            {
                // Whether the "\Hard Disk" directory exists selects the message: present means the
                // file is missing from the USB root, absent means no USB device.
                if (Directory.Exists("\\Hard Disk"))
                {
                    reportTitle = Translate.T("License file not found");
                    reportMessage = Translate.T("The license file to import is not found on the USB root directory");
                }
                else
                {
                    reportTitle = Translate.T("USB device not found");
                    reportMessage = Translate.T("Insert an USB device and try again");
                }

                using (GenericToolsForm<InformationMessageBox> message = new GenericToolsForm<InformationMessageBox>(new InformationMessageBox(reportTitle + "\n" + reportMessage)))
                {
                    message.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Returns true when a new license was copied, or when licensed is true and the files were
        /// equal, the copy failed or the USB file was bad. Declining the confirmation returns false
        /// and shows no message box.
        /// </summary>
        private bool getLicenseFile(bool licensed)
        {
            string reportTitle = "";
            string reportMessage = "";
            bool report = false;
            bool retVal = false;
            string newSerial = "";
            // Both results start as CANNOT_CREAT_FILE, so a file whose initialize fails is never
            // treated as NO_ERROR. A USB file that cannot be initialized ends in the "corrupt"
            // message.
            License.ERROR_CODES licenseResult = License.ERROR_CODES.CANNOT_CREAT_FILE, usbResult = License.ERROR_CODES.CANNOT_CREAT_FILE;

            Dictionary<string, bool> vList = null;
            License L = new License();
            // If the local file cannot be initialized, vList stays null and is treated as
            // different from the USB file.
            if (L.initialize(License.LocalLicensePath))
            {
                vList = L.GetOptionList_FromLicenseFile(out licenseResult);
            }

            Dictionary<string, bool> usbList = null;
            License U = new License();
            if (U.initialize(License.USBLicensePath))
            {
                usbList = U.GetOptionList_FromLicenseFile(out usbResult);
                // The USB serial number is shown in the confirmation text.
                newSerial = U.SerialNo;
            }

            // Only a USB file read with NO_ERROR can be compared or imported.
            if (usbList != null && usbResult == License.ERROR_CODES.NO_ERROR)
            {
                // Files count as equal only if the local read succeeded, both lists have the same
                // count and entries match pairwise by enumeration position in both key and value.
                // For example, local {A:true, B:false} against USB {A:true, B:true} differs at
                // index 1 and leads to the confirmation.
                bool onDifference = false;
                if (vList != null)
                {
                    if (licenseResult == License.ERROR_CODES.NO_ERROR)
                    {
                        if (vList.Count == usbList.Count)
                        {
                            for (int i = 0; i < vList.Count && !onDifference; i++)
                            {
                                var license = vList.ElementAt(i);
                                var usbStick = usbList.ElementAt(i);

                                if (!license.Key.Equals(usbStick.Key))
                                {
                                    onDifference = true;
                                }
                                else if (!license.Value.Equals(usbStick.Value))
                                {
                                    onDifference = true;
                                }
                            }
                        }
                        else
                        {
                            onDifference = true;
                        }
                    }
                    else
                    {
                        onDifference = true;
                    }
                }
                else
                {
                    onDifference = true;
                }

                // Equal files are not copied again, and this counts as success only for an already
                // licensed device.
                if (!onDifference)
                {
                    report = true;
                    reportTitle = Translate.T("Equal license files");
                    reportMessage = Translate.T("License file on USB is equal to the installed license file");
                    if (licensed)
                    {
                        retVal = true;
                    }
                }
                else
                {
                    // The 14-line confirmation has four header lines, then one slot per USB option
                    // in order, starting at index 4. An option whose value is false leaves its
                    // slot unset.
                    int lineNo = 0;
                    string[] message = new string[14];
                    message[lineNo++] = Translate.T("Import the license file to the device?");
                    message[lineNo++] = "";// empty line
                    message[lineNo++] = Translate.T("Serial number") + ": " + newSerial;
                    message[lineNo++] = Translate.T("Options") + ": ";
                    for (int i = 0; i < usbList.Count(); i++)
                    {
                        if (usbList.ElementAt(i).Value)
                        {
                            message[lineNo] = License.GetOptionName(usbList.ElementAt(i).Key);
                        }
                        // At the last slot (lineNo 13), the remaining options are scanned, and "
                        // !!! >>>>" is appended if any of them is true. For example, with 12
                        // options, indices 0–9 fill slots 4–13, and options 10 and 11 are only
                        // flagged.
                        if (lineNo + 1 == 14)// skip little bit and add warning
                        {
                            for (int j = i + 1; j < usbList.Count(); j++)
                            {
                                if (usbList.ElementAt(j).Value == true)
                                {
                                    message[lineNo] = message[lineNo] + "     !!! >>>>";
                                    break;
                                }
                                i++;
                            }
                            break; // break out from main for loop
                        }
                        lineNo++;
                    }

                    if (ConfirmationMessageBox.ConfirmAction(message))
                    {
                        try
                        {
                            // overwrite is true, so the installed license file is replaced.
                            File.Copy(License.USBLicensePath, License.LocalLicensePath, true);
                            report = true;
                            reportTitle = Translate.T("License file imported");
                            reportMessage = Translate.T("New license file has been installed on the device");
                            retVal = true;
                            // retVal is already true here, so an exception from WriteVariant still
                            // returns true. A failed copy returns true only when licensed.
                            License.WriteVariant(usbList);
                        }
                        catch (Exception ex)
                        {
                            report = true;
                            reportTitle = Translate.T("Error import license file");
                            reportMessage = Translate.T("The new license was not installed on the device") + "\n" + ex.Message;
                            if (licensed)
                            {
                                retVal = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // A bad USB file installs nothing; NOT_THIS_DEVICE gets its own message and any
                // other code is called corrupt.
                report = true;
                reportTitle = Translate.T("Erroneous license file");
                if (usbResult == License.ERROR_CODES.NOT_THIS_DEVICE)
                {
                    reportMessage = Translate.T("The license file to import is not for this S900");
                }
                else
                {
                    reportMessage = Translate.T("The license file to import is corrupt.");
                }
                if (licensed)
                {
                    retVal = true;
                }
            }


            // At most one message box is shown per call, after the outcome is decided.
            if (report)
            {
                using (GenericToolsForm<InformationMessageBox> message = new GenericToolsForm<InformationMessageBox>(new InformationMessageBox(reportTitle + "\n" + reportMessage)))
                {
                    message.ShowDialog();
                }
            }
            return retVal;
        }
        #endregion

    }
}
