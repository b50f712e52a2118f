/*
 * Builds a screen that shows the application's build time and version, a revision string read from
 * a file, optional OS image details and a table of application and bootloader versions and CRCs
 * for each board. The same data can be saved as a text file on a removable drive. The constructor
 * fills statusList through the controller, and UpdateSystemStatus turns each entry into a
 * SubmodulePanel row. WriteBoardVersions reads the same dictionary when saving. getVersionString
 * turns a packed word into four characters for both the screen and the file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Win32;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using SuperSverker.hmi.controls.buttons;
using Languages;
using SuperSverker.logic;
using System.Linq;
using System.IO;
using SuperSverker.hmi.controls;
using Halloween;
using ImageContainer;

namespace SuperSverker.hmi.tools
{
    public class VersionControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Keyed by board name and filled by controller.GetBoardVersions. Each list must hold at
        /// least six words, because indexes 0 to 5 are read with ElementAt, which throws on a
        /// shorter list. Indexes 0 to 2 hold the application version, the word named appErrorCode
        /// and the CRC; indexes 3 to 5 hold the same three for the bootloader.
        /// </summary>
        private Dictionary<string, List<uint>> statusList = new Dictionary<string, List<uint>>();

        /// <summary>
        /// Read by GetSvnRevision. Its first line becomes the revision text shown after the version
        /// number.
        /// </summary>
        public const string VersionFile = @"\SDMemory\Version.txt";

        private IController controller;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50 buttonClose;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Label labelBuild;
        private System.Windows.Forms.Label labelSverker900;
        public System.Windows.Forms.Panel panelBg;
        public System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label_boardversion;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labelImage;
        private ImageContainer.ImageButton imageButtonSave;

        /// <summary>
        /// Computed once, on first use, from the executing assembly's version number.
        /// </summary>
        internal static class AssemblyInformationInfo
        {
            public static readonly DateTime BuildDate;
            public static readonly Version BuildVersion;

            static AssemblyInformationInfo()
            {
                BuildVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                // Build counts days from the base date and Revision counts two-second steps. For
                // example, Build 100 and Revision 3600 give 100 days and 2 hours after the base
                // date.
                BuildDate = new DateTime(2000, 1, 1).AddDays(BuildVersion.Build).AddSeconds(BuildVersion.Revision * 2);
                DaylightTime daylightChanges = TimeZone.CurrentTimeZone.GetDaylightChanges(BuildDate.Year);
                // When the computed time falls inside the current time zone's daylight-saving
                // period for that year, the period's offset is added to it.
                if ((daylightChanges.Start <= BuildDate) && (BuildDate < daylightChanges.End))
                {
                    BuildDate = BuildDate + daylightChanges.Delta;
                }
            }
        }

        public VersionControl(IController controller)
        {
            // Must run first, because the labels written by SetTranslations and
            // GetSoftwareRevision are created here.
            InitializeComponent();

            this.controller = controller;

            this.SetTranslations();
            GetSoftwareRevision();

            // A nonzero result ends construction before UpdateSystemStatus, so no board rows are
            // built and panel3 keeps its designer labels.
            if (this.controller.GetBoardVersions(this.statusList) != 0)
            {
                MessageBox.Show(Translate.T("Board versions not possible to fetch as no CAN addresses available in the Registry."), Translate.T("CAN address error"));
                return;
            }

            UpdateSystemStatus(this.statusList);
        }

        private void buttonClose_button_event(SuperSverker.hmi.controls.buttons.ConfirmationImageButton sender)
        {
            this.Close();
        }

        private void SetTranslations()
        {
            label_boardversion.Text = Languages.Translate.T("Board versions");
        }

        /// <summary>
        /// Copies the build and version texts into their labels. labelImage is shown only when
        /// image details exist; GetSoftwareRevisionTexts has just hidden it.
        /// </summary>
        private void GetSoftwareRevision()
        {
            string buildText, versionText, imageInfo;
            GetSoftwareRevisionTexts(out buildText, out versionText, out imageInfo);

            labelBuild.Text = buildText;
            labelVersion.Text = versionText;

            if (imageInfo != null)
            {
                labelImage.Visible = true;
                labelImage.Text = imageInfo;
            }
        }

        /// <summary>
        /// Shared by the screen and the save path. As a side effect it hides labelImage, so each
        /// caller shows it again when image is non-null; image stays null when GetImageInfo finds
        /// nothing.
        /// </summary>
        private void GetSoftwareRevisionTexts(out string build, out string ver, out string image)
        {
            string svnVersion = "DUMMY";
            string imageInfoString = null;
            labelImage.Visible = false;
            svnVersion = GetSvnRevision();

            Version version = AssemblyInformationInfo.BuildVersion;
            build = Languages.Translate.T("Build: ") + AssemblyInformationInfo.BuildDate.ToString("yyyy-MM-dd HH:mm:ss");
            // An assembly version of 1.2.100.3600 gives "Version: 1.2.100.3600", followed by the
            // revision text from VersionFile.
            ver = Languages.Translate.T("Version: ") + version.Major + "." + version.Minor + "." + version.Build + "." + version.Revision;
            ver += ";     SVN Rev: " + svnVersion;
            image = null;

            if ((imageInfoString = GetImageInfo()) != null)
            {
                image = "Image: " + imageInfoString;
            }
        }

        /// <summary>
        /// Returns null whenever no image details can be found.
        /// </summary>
        private string GetImageInfo()
        {
            string imageInfo = null;

            // When the OEM string equals this board name, the timestamp comes from SShw; otherwise
            // the details are read from the registry.
            if (SShw.OemInfo() == "Congatec QMX6")
            {
                imageInfo = SShw.GetImageTimeStamp();
            }
            else
            {
                try
                {
                    // If the key is missing, OpenSubKey returns null and the next GetValue throws,
                    // so the catch below turns that case into null.
                    RegistryKey imageInfoReg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Dalleno\RevisionInfo");
                    string revision = (string)imageInfoReg.GetValue("Revision");
                    string vendor = (string)imageInfoReg.GetValue("Vendor");
                    string boardName = (string)imageInfoReg.GetValue("BoardName");
                    string boardVersion = (string)imageInfoReg.GetValue("BoardVersion");

                    // Revision is required. Vendor and board name are appended only when both are
                    // present, and the board version only after them, giving for example "r5, V B
                    // v2".
                    if (revision != null)
                    {
                        imageInfo = revision;

                        if ((vendor != null) && (boardName != null))
                        {
                            imageInfo = imageInfo + ", " + vendor + " " + boardName;

                            if (boardVersion != null)
                            {
                                imageInfo = imageInfo + " v" + boardVersion;
                            }
                        }
                    }

                    imageInfoReg.Close();
                }
                catch
                {
                    imageInfo = null;
                }
            }

            return imageInfo;
        }

        /// <summary>
        /// Returns the first line of VersionFile, or the placeholder text when the file is missing
        /// or reading fails. An empty file makes ReadLine return null.
        /// </summary>
        public static string GetSvnRevision()
        {
            string svnVersion = "DUMMY";

            try
            {
                if (File.Exists(VersionFile))
                {
                    StreamReader sw = new StreamReader(VersionFile);
                    svnVersion = sw.ReadLine();
                    sw.Close();
                }
            }
            catch (Exception)
            {
                ;
            }
            return svnVersion;
        }

        /// <summary>
        /// Rebuilds panel3 from scratch. Every child, label_boardversion included, is removed from
        /// the end backwards. Then one row is added per entry, and a bold "Dev" header and the
        /// label are added after the loop.
        /// </summary>
        private void UpdateSystemStatus(Dictionary<string, List<uint>> statusList)
        {
            List<uint> verions;
            int count = this.panel3.Controls.Count;

            while (count > 0)
            {
                count--;
                this.panel3.Controls.RemoveAt(count);
            }

            count = this.panel3.Controls.Count;


            foreach (KeyValuePair<string, List<uint>> stateInfo in statusList)
            {
                hmi.SubmodulePanel tmpLine = new SuperSverker.hmi.SubmodulePanel();
                tmpLine.MODULE = Utilities.GetGenDisplayName(stateInfo.Key);
                tmpLine.SetRegular();

                verions = stateInfo.Value;

                uint appVer = verions.ElementAt<uint>(0);
                uint appErrorCode = verions.ElementAt<uint>(1);
                uint appCrc = verions.ElementAt<uint>(2);
                uint blVer = verions.ElementAt<uint>(3);
                uint blErrorCode = verions.ElementAt<uint>(4);
                uint blCrc = verions.ElementAt<uint>(5);

                string tmpString;

                // Zero means no application version. A nonzero word whose first byte is not P or R
                // also comes back as "----" from getVersionString.
                if (appVer == 0)
                {
                    tmpString = "----";
                }
                else
                {
                    tmpString = this.getVersionString(appVer, true);
                }

                // Only P versions get a suffix: the appErrorCode word is appended as four more
                // characters unless it is 0xffffffff. For example, "P012" with 0x30303035 becomes
                // "P012.0005".
                if (tmpString.Substring(0, 1).Equals("P") && appErrorCode != 0xffffffff)
                {
                    string tmpVer = this.getVersionString(appErrorCode, false);
                    tmpString = tmpString + "." + tmpVer;
                }
                tmpLine.APPVERSION = tmpString;


                if (blVer == 0)
                {
                    tmpString = "----";
                }
                else
                {
                    tmpString = this.getVersionString(blVer, true);
                }

                if (tmpString.Substring(0, 1).Equals("P") && blErrorCode != 0xffffffff)
                {
                    string tmpVer = this.getVersionString(blErrorCode, false);
                    tmpString = tmpString + "." + tmpVer;
                }
                tmpLine.BLVER = tmpString;

                tmpString = "----";
                // uint.MaxValue marks a missing CRC. Otherwise the CRC is written in lowercase hex
                // with no leading zeros and left-padded with spaces to four characters, so 0x1a2
                // becomes " 1a2".
                if (appCrc != uint.MaxValue)
                {
                    tmpString = Convert.ToString(appCrc, 16);
                    tmpString = tmpString.PadLeft(4);
                }
                tmpLine.APPCRC = tmpString;

                tmpString = "----";
                if (blCrc != uint.MaxValue)
                {
                    tmpString = Convert.ToString(blCrc, 16);
                    tmpString = tmpString.PadLeft(4);
                }
                tmpLine.BLCRC = tmpString;

                // WinForms places the last-added top-docked control highest. The rows therefore
                // appear in reverse dictionary order, below the header and label that are added
                // after the loop.
                tmpLine.Dock = DockStyle.Top;
                this.panel3.Controls.Add(tmpLine);
                this.panel3.Show();
            }

            hmi.SubmodulePanel tmpLine2;
            tmpLine2 = new SuperSverker.hmi.SubmodulePanel();
            tmpLine2.MODULE = "Dev";
            tmpLine2.SetBold();
            tmpLine2.Dock = DockStyle.Top;
            this.panel3.Controls.Add(tmpLine2);

            label_boardversion.Dock = DockStyle.Top;
            this.panel3.Controls.Add(label_boardversion);
            this.panel3.Show();

            count = this.panel3.Controls.Count;
        }
        /// <summary>
        /// Unpacks the word into four characters, most significant byte first, and uppercases them;
        /// 0x52313030 gives "R100". With mainVersion false these four characters are returned
        /// whatever they are. With true, any word whose first byte is not P or R, in either case,
        /// becomes "----".
        /// </summary>
        private string getVersionString(uint appVersion, bool mainVersion)
        {
            List<Char> tmpCharArr = new List<Char>();
            tmpCharArr.Add((Char)((appVersion >> 24) & 0xff));
            tmpCharArr.Add((Char)((appVersion >> 16) & 0xff));
            tmpCharArr.Add((Char)((appVersion >> 8) & 0xff));
            tmpCharArr.Add((Char)((appVersion >> 0) & 0xff));


            string tmpString;
            Char firstChar = tmpCharArr.ElementAt<Char>(0);
            tmpString = (firstChar.ToString() + tmpCharArr.ElementAt<Char>(1).ToString()
                + tmpCharArr.ElementAt<Char>(2).ToString() + tmpCharArr.ElementAt<Char>(3).ToString());
            tmpString = tmpString.ToUpper();
            if (mainVersion == false)
            {
                return tmpString;
            }

            switch (tmpCharArr.ElementAt<Char>(0))
            {
                case 'P':
                case 'p':
                case 'R':
                case 'r':
                    return tmpString;
                default:
                    break;
            }
            return "----";
        }

        /// <summary>
        /// Writes the version texts and board table to a text file on the drive, then reports the
        /// outcome.
        /// </summary>
        private void imageButtonSave_Click(object sender, EventArgs e)
        {
            string tmpTextHead = "";
            string tmpTextBody = "";
            {
                // The drive's folder is checked first. Without it the user is asked to insert a
                // device, and no file is written.
                if (System.IO.Directory.Exists(@"\Hard Disk"))
                {
                    string buildText, versionText, imageInfo;
                    // The texts are regenerated rather than read back from the labels. This call
                    // hides labelImage, so it is shown again below when image details exist.
                    GetSoftwareRevisionTexts(out buildText, out versionText, out imageInfo);
                    if (imageInfo != null)
                    {
                        labelImage.Visible = true;
                        labelImage.Text = imageInfo;
                    }


                    try
                    {
                        // Any earlier file is deleted so that the new one starts empty.
                        if (File.Exists(@"\Hard Disk\VersionInfo.txt"))
                        {
                            File.Delete(@"\Hard Disk\VersionInfo.txt");
                        }
                        StreamWriter sw = new StreamWriter(@"\Hard Disk\VersionInfo.txt");
                        // Layout: a heading with the system serial number, then the build, version
                        // and optional image lines, a blank line and the board table.
                        sw.WriteLine("Sverker900 Version information, S/N: " + Utilities.GetSystemSerialNumber());
                        sw.WriteLine(buildText);
                        sw.WriteLine(versionText);
                        if (imageInfo != null)
                        {
                            sw.WriteLine(imageInfo);
                        }
                        sw.WriteLine("");

                        WriteBoardVersions(sw);

                        sw.Flush();
                        sw.Close();
                        tmpTextHead = Languages.Translate.T("Sverker 900 version information");
                        tmpTextBody = Languages.Translate.T("was written to USB/VersionInfo.txt");
                    }
                    catch (Exception ex)
                    {
                        tmpTextHead = Languages.Translate.T("Failed to write to the USB");
                        tmpTextBody = ex.Message;
                    }
                }
                else
                {
                    tmpTextHead = Languages.Translate.T("USB device not found");
                    tmpTextBody = Languages.Translate.T("Insert an USB device and try again");
                }

                // The outcome is shown in a modal message box in every case: success, the
                // exception message, or the missing-device notice.
                using (GenericToolsForm<InformationMessageBox> tform = new GenericToolsForm<InformationMessageBox>(new InformationMessageBox(tmpTextHead + "\n" + tmpTextBody)))
                {
                    tform.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Writes a "Board Versions" heading, one line per board using the same formatting rules as
        /// UpdateSystemStatus, and a closing blank line, reading the statusList filled in the
        /// constructor.
        /// </summary>
        private void WriteBoardVersions(StreamWriter wr)
        {
            wr.WriteLine("Board Versions");

            string tmpTestAppString = "";
            string tmpTestBlString = "";

            // This first pass only decides the padding. If any board has a P application version,
            // shorter application strings later get five spaces, the length of "." plus a
            // four-character suffix; bootloader versions are handled separately. The pass stops
            // once both paddings are set.
            foreach (KeyValuePair<string, List<uint>> stateInfo in statusList)
            {
                List<uint> verions;
                verions = stateInfo.Value;

                uint appVer = verions.ElementAt<uint>(0);
                uint blVer = verions.ElementAt<uint>(3);

                string tmpString;

                if (appVer == 0)
                {
                    tmpString = "----";
                }
                else
                {
                    tmpString = this.getVersionString(appVer, true);
                }

                if (tmpString.Substring(0, 1).Equals("P"))
                {
                    tmpTestAppString = "     ";
                }

                if (blVer == 0)
                {
                    tmpString = "----";
                }
                else
                {
                    tmpString = this.getVersionString(blVer, true);
                }

                if (tmpString.Substring(0, 1).Equals("P"))
                {
                    tmpTestBlString = "     ";
                }
                if ((tmpTestAppString != "") && (tmpTestBlString != ""))
                {
                    break;    // The two fields are now equal length, i.e. correct
                }
            }

            // Walks the entries from last to first, the same order in which the rows appear from
            // top to bottom in panel3.
            for (int i = this.statusList.Count() - 1; i >= 0; i--)
            {
                KeyValuePair<string, List<uint>> stateInfo = statusList.ElementAt<KeyValuePair<string, List<uint>>>(i);
                string unitName = Utilities.GetGenDisplayName(stateInfo.Key);
                List<uint> verions;
                verions = stateInfo.Value;

                uint appVer = verions.ElementAt<uint>(0);
                uint appErrorCode = verions.ElementAt<uint>(1);
                uint appCrc = verions.ElementAt<uint>(2);
                uint blVer = verions.ElementAt<uint>(3);
                uint blErrorCode = verions.ElementAt<uint>(4);
                uint blCrc = verions.ElementAt<uint>(5);

                string tmpString;
                if (appVer == 0)
                {
                    tmpString = "----";
                }
                else
                {
                    tmpString = this.getVersionString(appVer, true);
                }

                if (tmpString.Substring(0, 1).Equals("P") && appErrorCode != 0xffffffff)
                {
                    string tmpVer = this.getVersionString(appErrorCode, false);
                    tmpString = tmpString + "." + tmpVer;
                }
                string appVerString = tmpString;    // Align string to have equal length as bootloader string
                // A four-character version such as "R100" or "----" gets the padding, so "R100"
                // followed by five spaces is as long as "P012.0005".
                if (appVerString.Length <= 4)
                {
                    appVerString = appVerString + tmpTestAppString;
                }

                if (blVer == 0)
                {
                    tmpString = "----";
                }
                else
                {
                    tmpString = this.getVersionString(blVer, true);
                }

                if (tmpString.Substring(0, 1).Equals("P") && blErrorCode != 0xffffffff)
                {
                    string tmpVer = this.getVersionString(blErrorCode, false);
                    tmpString = tmpString + "." + tmpVer;
                }
                string tmpBlVerString = tmpString;
                if (tmpBlVerString.Length <= 4)
                {
                    tmpBlVerString = tmpBlVerString + tmpTestBlString;
                }

                string appCrcString = "----";
                if (appCrc != uint.MaxValue)
                {
                    appCrcString = Convert.ToString(appCrc, 16);
                    appCrcString = appCrcString.PadLeft(4);
                }

                string blCrcString = "----";
                if (blCrc != uint.MaxValue)
                {
                    blCrcString = Convert.ToString(blCrc, 16);
                    blCrcString = blCrcString.PadLeft(4);
                }

                // Produces a line such as "Name: X    App: ver = P012.0005, crc =  1a2    BL: ver
                // = R100     , crc = ----".
                String crcInfo = "Name: " + unitName + 
                                 "    App: ver = " + appVerString + ", crc = " + appCrcString + 
                                 "    BL: ver = " + tmpBlVerString + ", crc = " + blCrcString;

                wr.WriteLine(crcInfo);
                wr.Flush();
            }
            wr.WriteLine("");
        }

        /// <summary>
        /// Releases the designer components only on an explicit dispose, then lets the base control
        /// clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelBuild = new System.Windows.Forms.Label();
            this.labelSverker900 = new System.Windows.Forms.Label();
            this.panelBg = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label_boardversion = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.labelImage = new System.Windows.Forms.Label();
            this.buttonClose = new SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50();
            this.imageButtonSave = new ImageContainer.ImageButton();
            this.panelBg.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imageButtonSave)).BeginInit();
            this.SuspendLayout();
            // 
            // labelVersion
            // 
            this.labelVersion.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelVersion.Location = new System.Drawing.Point(16, 63);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(410, 24);
            this.labelVersion.Text = "Version: ";
            // 
            // labelBuild
            // 
            this.labelBuild.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelBuild.Location = new System.Drawing.Point(16, 38);
            this.labelBuild.Name = "labelBuild";
            this.labelBuild.Size = new System.Drawing.Size(410, 20);
            this.labelBuild.Text = "Build: ";
            // 
            // labelSverker900
            // 
            this.labelSverker900.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelSverker900.Location = new System.Drawing.Point(16, 11);
            this.labelSverker900.Name = "labelSverker900";
            this.labelSverker900.Size = new System.Drawing.Size(410, 27);
            this.labelSverker900.Text = "SVERKER 900";
            this.labelSverker900.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panelBg
            // 
            this.panelBg.BackColor = System.Drawing.Color.Black;
            this.panelBg.Controls.Add(this.panel3);
            this.panelBg.Controls.Add(this.label2);
            this.panelBg.Location = new System.Drawing.Point(16, 134);
            this.panelBg.Name = "panelBg";
            this.panelBg.Size = new System.Drawing.Size(410, 255);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.label_boardversion);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(410, 255);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(21, 111);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 0);
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label_boardversion
            // 
            this.label_boardversion.BackColor = System.Drawing.Color.FromArgb(165, 172, 176);
            this.label_boardversion.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.label_boardversion.Location = new System.Drawing.Point(0, 111);
            this.label_boardversion.Name = "label_boardversion";
            this.label_boardversion.Size = new System.Drawing.Size(410, 30);
            this.label_boardversion.Text = "Board versions";
            this.label_boardversion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(21, 111);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 0);
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelImage
            // 
            this.labelImage.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelImage.Location = new System.Drawing.Point(16, 88);
            this.labelImage.Name = "labelImage";
            this.labelImage.Size = new System.Drawing.Size(410, 24);
            this.labelImage.Text = "Image:";
            this.labelImage.Visible = false;
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(316, 407);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(110, 50);
            this.buttonClose.TabIndex = 4;
            this.buttonClose.button_event += new SuperSverker.hmi.controls.buttons.ConfirmationImageButton.ConfirmationActionEventHandler(this.buttonClose_button_event);
            // 
            // imageButtonSave
            // 
            this.imageButtonSave.ImageFile = "Save-to-USB_110x50.bmp";
            this.imageButtonSave.Location = new System.Drawing.Point(16, 407);
            this.imageButtonSave.Name = "imageButtonSave";
            this.imageButtonSave.Size = new System.Drawing.Size(110, 50);
            this.imageButtonSave.Click += new System.EventHandler(this.imageButtonSave_Click);
            // 
            // VersionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.Controls.Add(this.imageButtonSave);
            this.Controls.Add(this.labelImage);
            this.Controls.Add(this.panelBg);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelBuild);
            this.Controls.Add(this.labelSverker900);
            this.Controls.Add(this.buttonClose);
            this.Name = "VersionControl";
            this.Size = new System.Drawing.Size(444, 460);
            this.panelBg.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imageButtonSave)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
