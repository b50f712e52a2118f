/*
 * Runs a software and firmware upgrade on a background thread that the constructor starts. After a
 * first user confirmation it reads optional settings from AUTOEXEC.XML on the USB path. It then
 * copies host files from the USB drive onto the SD memory, moving the files they replace into a
 * timestamped backup folder, and optionally prunes old backups and registry backup files. Next it
 * flashes board bootloaders and applications over CANopen, driven by XML config files and hex
 * files in the USB FW folder. Every stage reports through one int: negative values are error
 * codes, 0 (RESPONSE_REBOOT) means something was written, and 1 (RESPONSE_CONTINUE) means nothing
 * changed. The final Response decides whether the starter executable is checked before the PFC
 * relay is toggled and the application exits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using LowLevel;
using AutoExec.Logic.CANOpen;
using AutoExec.Logic;
using SverkerDLL;
using AutoExec.DiskInfo;

using System.Reflection;


namespace AutoExec.Logic
{
    public class UpgradeSW
    {
        /// <summary>
        /// Set from the third Setup_install attribute. When true, CompareVersions asks the user
        /// before flashing a board whose version differs, and HostSwUpgrade asks before copying
        /// host files.
        /// </summary>
        private bool userActionRequired;
        /// <summary>
        /// Set from the fourth Setup_install attribute. When true, the user is asked whether the
        /// host upgrade stage runs at all.
        /// </summary>
        private bool hostUpgradeActionRequired;
        /// <summary>
        /// Set from the fifth Setup_install attribute. When true, the user is asked whether the
        /// board firmware stage runs at all.
        /// </summary>
        private bool boardUpgradeActionRequired;
        /// <summary>
        /// Set from the first Setup_backup attribute. When true, RemoveRegBackupFiles deletes up to
        /// two REGBACKUP_A/REGBACKUP_B files from the SD memory root.
        /// </summary>
        private bool removeRegBackup;
        
        /// <summary>
        /// True only when AUTOEXEC.XML has an FTP element whose single attribute is non-empty; it
        /// is read back through FtpServerExists.
        /// </summary>
        private bool ftpServerExists;

        /// <summary>
        /// Error codes are negative so that they share one int channel with RESPONSE_REBOOT (0) and
        /// RESPONSE_CONTINUE (1). Callers test "&lt; 0" for failure. Only the codes that have a
        /// STRING_ partner are turned into text by decodeResponse.
        /// </summary>
        public const int ERROR_NO_SD_MEMORY = -1;
        public const string STRING_NO_SD_MEMORY = "No SD Memory available on Sverker 900";
        public const int ERROR_SRC_DIRECTORY = -2;
        public const string STRING_SRC_DIRECTORY = "Invalid source directory";
        public const int ERROR_INSTALL_DIRECTORY = -3;
        public const string STRING_INSTALL_DIRECTORY = "Invalid installation directory";
        public const int ERROR_CREATE_DIRECTORY = -4;
        public const string STRING_CREATE_DIRECTORY = "Failed to create directory";
        public const int ERROR_COPY_FILE = -5;
        public const string STRING_COPY_FILE = "Failed to copy file";
        public const int ERROR_FILE_NOT_EXIST = -6;
        public const int ERROR_PREPARE_SYSTEM_FAILED = -7;
        public const int ERROR_LOAD_REG_FAILED = -8;
        public const int ERROR_PARSE_FILE = -9;
        public const int ERROR_DOWNLOAD_FW_FAILED = -10;
        public const int ERROR_DELETE_DIRECTORY = -11;
        public const string STRING_DELETE_DIRECTORY = "Failed to delete directory";
        
        /// <summary>
        /// Text fragments that are appended to a path, a board name or a number when a status line
        /// is built.
        /// </summary>
        public const string TEXT_UNKNOWN_CODE = "Unknown response code";
        public const string TEXT_DOES_NOT_EXIST = " does not exist";
        public const string TEXT_EXIT_PROG = "Program response = ";

        public const string TEXT_BOARDS_NOT_FOUND = "Boards not found";
        public const string TEXT_BOARD_NO_RESPONSE = " does not respond";
        public const string TEXT_BOARD_UNSTRAPPED = " might be unstrapped";
        public const string TEXT_BOARD_ADDRESS = " uses address ";
        public const string TEXT_UPGRADE_FW_QUESTION = "Continue with FW upgrade to available boards?";
        public const string TEXT_FIRMWARE_UPGRADE = "FW Upgrade";
        public const string TEXT_FIRMWARE_NOT_UPGRADE = "FW Upgrade canceled";
        public const string TEXT_NO_FILES = " contains no files";
        public const string TEXT_NO_FW_CONFIG_FILES = "No FW configuration files found";
        public const string TEXT_END_UPGRADE = "Please remove usb and reboot SVERKER 900.";

        /// <summary>
        /// A stage returns 0 when it wrote files or firmware and a restart is needed, and 1 when it
        /// changed nothing. UpgradeSWThread combines the host and board results, and any 0 makes
        /// the final result 0.
        /// </summary>
        public const int RESPONSE_REBOOT = 0;
        public const int RESPONSE_CONTINUE = 1;

        /// <summary>
        /// The worker thread that runs UpgradeSWThread; the constructor starts it at highest
        /// priority.
        /// </summary>
        public Thread threadId;

        /// <summary>
        /// Both flags default to true and are replaced by the first two Setup_install attributes.
        /// While a flag is true, the version comparison for that stage is bypassed and the upgrade
        /// is done unconditionally.
        /// </summary>
        bool forceUpdateHostFW = true;
        bool forceUpdateBoardFW = true;

        /// <summary>
        /// Counts the files CopyFiles has written since HostSwUpgrade last reset it. A non-zero
        /// count turns the host result into RESPONSE_REBOOT.
        /// </summary>
        uint filesCopied;
        /// <summary>
        /// The denominator sent with each progress update from CopyFiles. It defaults to 50 when
        /// the source tree cannot be counted.
        /// </summary>
        uint totalSize;

        /// <summary>
        /// parseAutoexecFile rejects the file when Setup_install, Setup_backup or FTP carries any
        /// other number of attributes than these.
        /// </summary>
        public const int NROF_START_INSTALL_ENTRIES = 5;
        public const int NROF_START_BACKUP_ENTRIES = 2;
        public const int NROF_FTP_ENTRIES = 1;

        /// <summary>
        /// The overall outcome, written only by the worker thread. At exit it holds an error code,
        /// RESPONSE_REBOOT or RESPONSE_CONTINUE.
        /// </summary>
        public int Response;
        /// <summary>
        /// -1 disables backup pruning. 0 deletes every backup folder, and a positive n keeps the n
        /// newest by creation time.
        /// </summary>
        int nrOfSverkerBackupTosave = -1;
        string ftpServerName = "";
        /// <summary>
        /// Boards that have already been given a bootloader (UpdatedBL) or application (UpdatedApp)
        /// file in this run. AddConfInfo skips them, so for each board the first matching config in
        /// the ordered lists wins.
        /// </summary>
        List<StatusInfo> UpdatedBL = new List<StatusInfo>();
        List<StatusInfo> UpdatedApp = new List<StatusInfo>();

        /// <summary>
        /// Reused across the loop in DownloadFile and cached per hex file name there.
        /// </summary>
        AppDownload appDownloader;
        uint h_can_q = 0;
        /// <summary>
        /// Passed unchanged to each AppDownload created in DownloadFile.
        /// </summary>
        PdoQmsg pdoMsg;
        AutoExec.Logic.CANOpen.SystemDictionary systemDictionary;
        HMIMsg hmiMsg;
        public StreamWriter logFile;

        public const string StarterFile = "Starter.exe";

        /// <summary>
        /// Passed to RegLoad.loadReg by PrepareSystem before any board is flashed.
        /// </summary>
        public const string REGBACKUP_PATH = "\\SDMemory\\RegBackUp";

        /// <summary>
        /// Backup folders are created as \SDMemory plus this prefix plus a yyyyMMdd_HHmmss
        /// timestamp. DeleteSverkerBackup recognises them by this substring in their full path.
        /// </summary>
        public const string SverkerBackup = "\\SVERKER_BACKUP_";
        public const string VersionFile = "VERSION.TXT";
        public const string REG_BACKUP_A = "REGBACKUP_A";
        public const string REG_BACKUP_B = "REGBACKUP_B";
        public const string AUTOEXEC_CONFIG = "AUTOEXEC.XML";

        /// <summary>
        /// Set by HostSwUpgrade from the user's answer. When true, only the Translations tree is
        /// copied.
        /// </summary>
        public bool UpgradeLanguages;
        /// <summary>
        /// Filled in by languageFilesExists with the source and destination Translations folders.
        /// The language-only copy and backup use them.
        /// </summary>
        public string LanguagePath = "";
        public string SDMemoryLanguagePath = "";

        /// <summary>
        /// USBPath is the fallback; GetUSBPath replaces USBPathString with a path derived from the
        /// running assembly. boardUpgrade and HostSwUpgrade read USBPathString, while
        /// UpgradeSWThread builds the AUTOEXEC.XML and FW folder checks from the constant USBPath.
        /// </summary>
        public const string SDMemoryPath = "\\SDMemory";
        public const string USBPath = "\\Hard Disk";
        private static string USBPathString = USBPath;

        /// <summary>
        /// CopyFiles skips any source file whose name is a substring of LOG_FILE_NAME, for example
        /// "LogFile.txt".
        /// </summary>
        public const string LOG_FILE_FILE_NAME = "LogFile.txt";
        public const string LOG_FILE_NAME = "\\LogFile.txt";
        public const string SWUpgradeDir = "\\SoftwareUpgrade";
        public const string FWUpgradeDir = "\\FW";
        public const string HOSTdir = "\\Host";
        public const string SWSverkerDir = "\\SuperSverker";
        public const string TranslationDir = "\\Translations";

        public const string CanMonDir = "\\CanMon";
        public const string CanTermDir = "\\CanTerm";
        public const string ProdTstDir = "\\ProdTst";

        /// <summary>
        /// Each name starts with a backslash so CopyDlls can append it directly to both the source
        /// folder and the Windows folder.
        /// </summary>
        public const string HWDllString = "\\SuperSverkerHW.dll";
        public const string LoggerString = "\\Logger.dll";
        public const string GpioDrvIsr = "\\GpioDrvIsr.dll";
        public const string GpioDrv = "\\GpioDrv.dll";
        public const string BigKb = "\\BigKb.dll";
        public const string I2CSdk = "\\i2csdk.dll";
        public const string WindowsPath = "\\Windows";


        /// <summary>
        /// Set by CompareHostVersions from the first line of each VERSION.TXT, with "Unknown" for a
        /// missing or non-numeric installed version. They are shown in the host upgrade prompt.
        /// </summary>
        public string UpgradeVerString;
        public string InstalledVerString;

        /// <summary>
        /// True for a full host software copy. HostSwUpgrade sets it to false when only the
        /// language files are to be copied, and hostUpgrade picks its status text from it.
        /// </summary>
        public bool UpgradeSverkerSW = true;

        /// <summary>
        /// Waits 500 ms, creates the HMIMsg that carries every status line and prompt, and
        /// registers it with the form when one is given. It then starts the upgrade thread and
        /// returns at once, so results are only available later through Response.
        /// </summary>
        public UpgradeSW(MainForm myForm, StreamWriter logFile)
        {
            Thread.Sleep(500);

            this.logFile = logFile;
            hmiMsg = new HMIMsg(logFile);
            if (myForm != null)
            {
            myForm.AddListener(this.hmiMsg);
            }

            threadId = new Thread(UpgradeSWThread);
            threadId.Priority = ThreadPriority.Highest;
            threadId.Start();
        }

        /// <summary>
        /// Shows the program version and asks whether to start. A false answer makes
        /// UpgradeSWThread exit the application before anything on the device is touched.
        /// </summary>
        private bool StartSWUpgrade()
        {
            string VersionString = Program.VERSION;

            string info = "Sverker 900 Software Upgrade, version " + VersionString + "\r\n\r\n";
            info = info + "Software upgrade of Sverker900 is going to start \r\n\r\n";
            info = info + "Do You want to continue?";

            return hmiMsg.getUserResponse(info, false);
        }

        /// <summary>
        /// Drives the whole upgrade in a fixed order: confirmation, settings, host upgrade,
        /// registry backup removal, backup pruning, registry load, board check and flashing, then
        /// the exit sequence. Any failing stage jumps to exitApp with its negative code, which
        /// skips all later stages.
        /// </summary>
        private void UpgradeSWThread()
        {
            Response = RESPONSE_CONTINUE;

            if (!StartSWUpgrade())
            {
                hmiMsg.ExitApplication(true);
                return;
            }

            // Must run before hostUpgrade and boardUpgrade, because both build their source paths
            // from USBPathString.
            GetUSBPath();

            string path = USBPath + "\\" + AUTOEXEC_CONFIG;
            // Defaults are restored before parsing. A missing or unparsable AUTOEXEC.XML therefore
            // means forced host and board upgrades, no prompts, no FTP, no registry backup removal
            // and no pruning.
            this.forceUpdateHostFW = true;
            this.forceUpdateBoardFW = true;

            this.ftpServerExists = false;
            this.userActionRequired = false;
            this.ftpServerName = "";
            this.hostUpgradeActionRequired = false;
            this.boardUpgradeActionRequired = false;

            this.removeRegBackup = false;
            this.nrOfSverkerBackupTosave = -1;
            if (File.Exists(path))
            {
                List<string> autoexecInstall = new List<string>();
                List<string> autoexecBackup = new List<string>();
                List<string> autoexecFTP = new List<string>();

                // Attributes are used by position: install entries 0-4 are force host, force
                // boards, user action, host prompt and board prompt. Each is compared with the
                // exact, case-sensitive string "YES", and any other value counts as no.
                if (this.parseAutoexecFile(path, ref autoexecInstall, ref autoexecBackup, ref autoexecFTP))
                {
                    if (autoexecInstall.ElementAt(0).Equals("YES"))
                    {
                        this.forceUpdateHostFW = true;
                    }
                    else
                    {
                        this.forceUpdateHostFW = false;
                    }

                    if (autoexecInstall.ElementAt(1).Equals("YES"))
                    {
                        this.forceUpdateBoardFW = true;
                    }
                    else
                    {
                        this.forceUpdateBoardFW = false;
                    }

                    if (autoexecInstall.ElementAt(2).Equals("YES"))
                    {
                        this.userActionRequired = true;
                    }
                    else
                    {
                        this.userActionRequired = false;
                    }

                    if (autoexecInstall.ElementAt(3).Equals("YES"))
                    {
                        this.hostUpgradeActionRequired = true;
                    }
                    else
                    {
                        this.hostUpgradeActionRequired = false;
                    }

                    if (autoexecInstall.ElementAt(4).Equals("YES"))
                    {
                        this.boardUpgradeActionRequired = true;
                    }
                    else
                    {
                        this.boardUpgradeActionRequired = false;
                    }

                    // Backup entry 0 selects registry backup removal and entry 1 is the number of
                    // backup folders to keep.
                    if (autoexecBackup.ElementAt(0).Equals("YES"))
                    {
                        this.removeRegBackup = true;
                    }
                    else
                    {
                        this.removeRegBackup = false;
                    }

                    // A non-numeric count such as "all" falls back to -1, which disables pruning.
                    // "3" keeps the three newest backups.
                    try
                    {
                        this.nrOfSverkerBackupTosave = Convert.ToInt32(autoexecBackup.ElementAt(1));
                    }
                    catch
                    {
                        this.nrOfSverkerBackupTosave = -1;
                    }

                    // The list is empty when the file had no FTP element, which means no server.
                    if (autoexecFTP.Count > 0 && !autoexecFTP.ElementAt(0).Equals(""))
                    {
                        this.ftpServerExists = true;
                        this.ftpServerName = autoexecFTP.ElementAt(0);
                    }
                    else
                    {
                        this.ftpServerExists = false;
                    }
                }
            }

            // Without the SD memory nothing is installed. Response becomes -1, and because it is
            // not RESPONSE_CONTINUE the exit sequence skips the starter check.
            if (!Directory.Exists(SDMemoryPath))
            {
                hmiMsg.sendStatus(STRING_NO_SD_MEMORY);
                Response = ERROR_NO_SD_MEMORY;
            }
            else
            {
                // Only the flag is checked here; ftpServerName is not passed to getFtpData.
                if (FtpServerExists())
                {
                    hmiMsg.getFtpData();
                }

                // Starts at RESPONSE_CONTINUE so that a skipped host stage counts as "nothing
                // changed" in the reboot decision below.
                int hostUpgraderesponse = 1;
                bool doUpgradeHost = true;
                if (hostUpgradeActionRequired)
                {
                    /* ask the user if the host shall be upgraded */
                    doUpgradeHost = UserActionStartUpgrade("Local Host SW");
                }

                if (doUpgradeHost)
                {
                    // A negative host result ends the run immediately, so no backup cleanup or
                    // board upgrade happens after a failed host copy.
                    if ((hostUpgraderesponse = hostUpgrade()) < 0)
                    {
                        Response = hostUpgraderesponse;
                        goto exitApp;
                    }
                }

                // Both cleanups run after the host upgrade. A backup folder created by
                // BackupSDMemeory in this run is the newest and therefore survives pruning unless
                // the keep count is 0.
                if (removeRegBackup)
                {
                    this.RemoveRegBackupFiles();
                }

                if (nrOfSverkerBackupTosave >= 0)
                {
                    this.DeleteSverkerBackup();
                }
                // If there is no FW folder, this host result is the final outcome.
                Response = hostUpgraderesponse;

                bool doUpgradeBoards = true;
                // Board upgrading is attempted only when the FW folder exists under the constant
                // USB path.
                if (Directory.Exists(USBPath + SWUpgradeDir + FWUpgradeDir))
                {
                    if (boardUpgradeActionRequired)
                    {
                        /* ask the user if the boards shall be upgraded */
                        doUpgradeBoards = UserActionStartUpgrade("Board FW");
                    }

                    if (doUpgradeBoards)
                    {
                        hmiMsg.sendStatus("Preparing for FW upgrade");
                        int respPrep;
                        // The registry must load before the boards are queried. PrepareSystem as
                        // shown returns 0 or ERROR_LOAD_REG_FAILED, and any other non-zero value
                        // is reported as ERROR_PREPARE_SYSTEM_FAILED.
                        if ((respPrep = PrepareSystem()) != 0)
                        {
                            if (respPrep == ERROR_LOAD_REG_FAILED)
                            {
                                Response = ERROR_LOAD_REG_FAILED;
                            }
                            else
                            {
                                Response = ERROR_PREPARE_SYSTEM_FAILED;
                            }
                            goto exitApp;
                        }
                        else
                        {
                            // The status list holds one StatusInfo per expected board. The same
                            // objects are later used as dictionary keys in boardUpgrade.
                            SystemStatus sysStatus = new SystemStatus(false, hmiMsg);
                            List<StatusInfo> statusList = sysStatus.Get();
                            int nokBoards;
                            int boardResponse = 1;
                            // evaluateStatus returns 0 when all boards answered or when the user
                            // chose to continue anyway. It returns -1 when the user declined, and
                            // that value becomes Response.
                            if ((nokBoards = evaluateStatus(statusList)) == 0)
                            {
                                if ((boardResponse = boardUpgrade(statusList)) < 0)
                                {
                                    Response = boardResponse;
                                    goto exitApp;
                                }

                            }
                            else
                            {
                                Response = nokBoards;
                                goto exitApp;
                            }

                            // A restart is requested when either stage wrote something. For
                            // example, host 1 with boards 0 gives RESPONSE_REBOOT, and host 1 with
                            // boards 1 gives RESPONSE_CONTINUE.
                            if (boardResponse == 0
                                || hostUpgraderesponse == 0)
                            {
                                Response = RESPONSE_REBOOT;
                            }
                            else
                            {
                                Response = RESPONSE_CONTINUE;
                            }
                        }
                    }
                }

            }

        // Reached both by normal flow and by the gotos carrying a negative code.
        exitApp:
            if (Response == RESPONSE_CONTINUE)
            {
                // Only when nothing was changed is the starter executable on the SD memory
                // required to exist. If it is missing, Response becomes ERROR_FILE_NOT_EXIST.
                string startFile = SDMemoryPath + SWSverkerDir + "\\" + StarterFile;
                if (!File.Exists(startFile))
                {
                    hmiMsg.sendStatus(startFile + TEXT_DOES_NOT_EXIST);
                    Response = ERROR_FILE_NOT_EXIST;
                }
            }

            // Five 2000 ms steps alternate the relay true, false, true, false, true, about 10 s in
            // total. The relay is then forced off, so it always ends cleared whatever Response is.
            bool relayState = true;
            int interval = 2000;
            for (int i = 0; i < 5; i++)
            {
                hmiMsg.sendStatus("setting pfc relay = " + relayState + " for " + interval + "ms");
                SetPfcRelay(relayState);
                relayState = !relayState;
                Thread.Sleep(interval);
            }

            hmiMsg.sendStatus("setting pfc relay = false");
            SetPfcRelay(false);

            Thread.Sleep(1000);

            // Both exit calls are made here with false, unlike the declined-start path which calls
            // ExitApplication(true) alone.
            hmiMsg.exitApplication();
            hmiMsg.ExitApplication(false);
        }

        /// <summary>
        /// Scans the files in the SD memory root and deletes those whose upper-cased name contains
        /// REGBACKUP_A or REGBACKUP_B, clearing a read-only flag first because a read-only file
        /// cannot be deleted. The scan stops as soon as two files have been deleted.
        /// </summary>
        private void RemoveRegBackupFiles()
        {
            string strFile = "";
            DirInfo sdMemDirInfo;
            string strPath = SDMemoryPath;

            sdMemDirInfo = new DirInfo(strPath);
            sdMemDirInfo.Init();
            int nrOfFilesDeleted = 0;
            foreach (FileInfo file in sdMemDirInfo.files)
            {
                strFile = file.Name.ToUpper();
                if (strFile.Contains(REG_BACKUP_A) ||
                    strFile.Contains(REG_BACKUP_B))
                {
                    nrOfFilesDeleted++;
                    FileAttributes actFileAttributes = file.Attributes;
                    if ((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        file.Attributes &= ~FileAttributes.ReadOnly;
                    }
                    file.Delete();
                }
                if (nrOfFilesDeleted == 2)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Prunes the backup folders in the SD memory root according to nrOfSverkerBackupTosave.
        /// With 0, the first loop deletes each backup it meets. Otherwise it only counts them, and
        /// the second phase repeatedly removes the folder with the oldest creation time until the
        /// keep count is reached. For example, 5 backups with a keep count of 2 gives three
        /// deletion passes.
        /// </summary>
        private void DeleteSverkerBackup()
        {
            string strFile = "";
            DirInfo sdMemDirInfo;
            string strPath = SDMemoryPath;

            sdMemDirInfo = new DirInfo(strPath);
            sdMemDirInfo.Init();
            int nrOfSV900Dirs = 0;
            int diffNrOfDirs = 0;

            foreach (DirectoryInfo subDir in sdMemDirInfo.dirs)
            {
                strFile = subDir.Name.ToUpper();
                // The match is case-sensitive on the full path, so only folders containing
                // "\SVERKER_BACKUP_" as written are treated as backups.
                if (subDir.FullName.Contains(SverkerBackup))
                {
                    if (nrOfSverkerBackupTosave == 0)
                    {
                        // Read-only flags are cleared through the whole tree first so that
                        // read-only files do not make the recursive delete fail. A failed delete
                        // is reported and stops further deletions.
                        DirInfo dirInfo = new DirInfo(subDir.FullName);
                        if (dirInfo.Init())
                        {
                            this.SetFilesReadWrite(dirInfo);
                        }
                        try
                        {
                            subDir.Delete(true);
                        }
                        catch (Exception ex)
                        {
                            hmiMsg.sendStatus("Delete failed: " + subDir.FullName + " " + ex.Message);
                            break;
                        }
                    }
                    else
                    {
                        nrOfSV900Dirs++;
                    }
                }
            }

            // When every backup was deleted in the first loop the counter stays 0, so this phase
            // is skipped.
            if (nrOfSV900Dirs > nrOfSverkerBackupTosave)
            {
                diffNrOfDirs = nrOfSV900Dirs - nrOfSverkerBackupTosave;
                while (diffNrOfDirs > 0)
                {
                    // The folder list is re-read on every pass so that a folder deleted in the
                    // previous pass is not picked again.
                    sdMemDirInfo = new DirInfo(strPath);
                    sdMemDirInfo.Init();
                    DirectoryInfo oldestDir = null;
                    foreach (DirectoryInfo subDir in sdMemDirInfo.dirs)
                    {
                        if (subDir.FullName.Contains(SverkerBackup))
                        {
                            if (oldestDir != null)
                            {
                                DateTime date = oldestDir.CreationTime;
                                // Only a strictly older creation time replaces the candidate, so
                                // among equal times the first folder listed is deleted.
                                if (date.Ticks > subDir.CreationTime.Ticks)
                                {
                                    oldestDir = subDir;
                                }
                            }
                            else
                            {
                                oldestDir = subDir;
                            }

                        }
                    }
                    if (oldestDir != null)
                    {
                        DirInfo dirInfo = new DirInfo(oldestDir.FullName);
                        if (dirInfo.Init())
                        {
                            this.SetFilesReadWrite(dirInfo);
                        }
                        try
                        {
                            oldestDir.Delete(true);
                        }
                        catch (Exception ex)
                        {
                            // A failed delete is reported and stops pruning, which leaves the
                            // remaining surplus backups in place.
                            hmiMsg.sendStatus("Delete failed: " + oldestDir.FullName + " " + ex.Message);
                            break;
                        }
                        diffNrOfDirs--;
                    }
                }
            }
        }

        /// <summary>
        /// Collects every board whose boardStatus is non-zero. If there is none it returns 0
        /// without a prompt. Otherwise it reports each failed board and asks whether to continue
        /// flashing the boards that did answer: yes gives 0, no gives -1.
        /// </summary>
        public int evaluateStatus(List<StatusInfo> sysStatus)
        {
            bool brdMissing = false;
            string logInfo = null;

            List<StatusInfo> failStatus = new List<StatusInfo>();
            foreach (StatusInfo brdStatus in sysStatus)
            {
                if (brdStatus.boardStatus != 0)
                {
                    brdMissing = true;
                    failStatus.Add(brdStatus);
                }
            }

            if (brdMissing)
            {
                logInfo = TEXT_BOARDS_NOT_FOUND + "\r\n";

                foreach (StatusInfo brd in failStatus)
                {
                    // usedAddress encodes the failure: negative means no response, 0 means the
                    // board may be unstrapped, and a positive value is printed as the address in
                    // use.
                    if (brd.usedAddress < 0)
                    {
                        logInfo += brd.nameID + TEXT_BOARD_NO_RESPONSE + "\r\n";
                    }
                    else if (brd.usedAddress == 0)
                    {
                        logInfo += brd.nameID + TEXT_BOARD_UNSTRAPPED + "\r\n";
                    }
                    else
                    {
                        logInfo += brd.nameID + TEXT_BOARD_ADDRESS + Convert.ToString(brd.usedAddress) + "\r\n";
                    }
                }
                hmiMsg.sendStatus(logInfo);

                // The prompt repeats the report sent just above and adds the continue question.
                logInfo += "\r\n\r\n" + TEXT_UPGRADE_FW_QUESTION;
                if (hmiMsg.getUserResponse(logInfo, false) != false)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Loads the registry from REGBACKUP_PATH through RegLoad. Any non-zero result from loadReg
        /// becomes ERROR_LOAD_REG_FAILED, otherwise 0 is returned.
        /// </summary>
        private int PrepareSystem()
        {
            RegLoad loadRegistry = new RegLoad();

            if (loadRegistry.loadReg(REGBACKUP_PATH) != 0)
            {
                return ERROR_LOAD_REG_FAILED;
            }

            return 0;
        }

        /// <summary>
        /// Copies a fixed list of six DLLs from the program folder on the SD memory into the
        /// Windows folder, overwriting existing copies and advancing a progress bar per file. A
        /// missing Windows folder gives ERROR_SRC_DIRECTORY and a missing source DLL gives
        /// ERROR_FILE_NOT_EXIST, both ending the copy. The progress bar is switched off on every
        /// return path.
        /// </summary>
        private int CopyDlls()
        {
            hmiMsg.enableProgressBar(true);
            string fwswLocation = SDMemoryPath + SWSverkerDir;

            string sverkerDest = WindowsPath;
            List<string> filesToCopyList = new List<string>();
            filesToCopyList.Add(HWDllString);
            filesToCopyList.Add(LoggerString);
            filesToCopyList.Add(GpioDrvIsr);
            filesToCopyList.Add(GpioDrv);
            filesToCopyList.Add(BigKb);
            filesToCopyList.Add(I2CSdk);

            StatusProgress progress = new StatusProgress(hmiMsg, Convert.ToUInt32(filesToCopyList.Count));
            string file = WindowsPath;
            if (Directory.Exists(sverkerDest))
            {
                foreach (string dllString in filesToCopyList)
                {
                    string sourceFile = fwswLocation + dllString;
                    file = sverkerDest + dllString;

                    if (File.Exists(sourceFile))
                    {
                        try
                        {
                            File.Copy(sourceFile, file, true);
                            progress.ShowProgress();
                        }
                        catch (Exception ex)
                        {
                            // A failed copy is tolerated when a DLL of that name is already in the
                            // destination, which keeps the old copy. Only when the destination
                            // file is absent does the method stop with ERROR_COPY_FILE.
                            hmiMsg.sendStatus("Copy " + sourceFile + " failed: " + ex.Message);
                            if (!File.Exists(file))
                            {
                                hmiMsg.enableProgressBar(false);
                                return ERROR_COPY_FILE;
                            }
                            continue;
                        }
                    }
                    else
                    {
                        hmiMsg.sendStatus(sourceFile + TEXT_DOES_NOT_EXIST);
                        hmiMsg.enableProgressBar(false);
                        return ERROR_FILE_NOT_EXIST;
                    }
                }
            }
            else
            {
                hmiMsg.sendStatus(sverkerDest + TEXT_DOES_NOT_EXIST);
                hmiMsg.enableProgressBar(false);
                return ERROR_SRC_DIRECTORY;
            }
            hmiMsg.enableProgressBar(false);
            return 0;
        }

        /// <summary>
        /// Derives the USB root from the location of the running assembly by taking the folder of
        /// the assembly and, if that still has a backslash after position 0, its parent. For
        /// example, "\Hard Disk\AutoExec\AutoExec.exe" gives "\Hard Disk\AutoExec" and then "\Hard
        /// Disk". A candidate is accepted only if it starts with a backslash and is at least as
        /// long as USBPath; otherwise USBPath is used. If the assembly location cannot be read,
        /// USBPathString is left as it was.
        /// </summary>
        private void GetUSBPath()
        {
            string myPath;
            try
            {
                myPath = Path.GetDirectoryName(
                    Assembly.GetExecutingAssembly().GetName().CodeBase);
            }
            catch
            {
                myPath = null;
            }
            if (myPath != null)
            {
                if (myPath.LastIndexOf(@"\") > 0)
                {
                    string dirName = Path.GetDirectoryName(myPath);
                    if (dirName != null)
                    {
                        if (dirName.IndexOf(@"\") == 0 &&
                            dirName.Length >= USBPath.Length)
                        {
                            USBPathString = dirName;
                        }
                        else
                        {
                            USBPathString = USBPath;
                        }
                    }
                    else
                    {
                        USBPathString = USBPath;
                    }
                }
                else
                {
                    // Here the folder is directly under the root, such as "\Storage". It is 8
                    // characters, shorter than the 10 of USBPath, so the fallback is taken.
                    if (myPath.IndexOf(@"\") == 0 &&
                        myPath.Length >= USBPath.Length)
                    {
                        USBPathString = myPath;
                    }
                    else
                    {
                        USBPathString = USBPath;
                    }
                }
            }
        }

        /// <summary>
        /// Reports the flag set from the FTP element of AUTOEXEC.XML.
        /// </summary>
        private bool FtpServerExists()
        {
            if (this.ftpServerExists)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Turns a result code into status text. Negative codes get an "ERROR: " prefix and are
        /// followed by a one-second wait before the caller continues.
        /// </summary>
        private void DisplayError(int errorCode)
        {
            string displayText = decodeResponse(errorCode);
            if (errorCode < 0)
            {
                displayText = "ERROR: " + displayText;
                hmiMsg.sendStatus(displayText);
                Thread.Sleep(1000);
            }
            else
            {
                hmiMsg.sendStatus(displayText);
            }
        }

        /// <summary>
        /// Maps only the codes -1 to -5 and -11 to text. Every other value, including -6 to -10 and
        /// the two positive results, yields TEXT_UNKNOWN_CODE.
        /// </summary>
        private string decodeResponse(int val)
        {
            switch (val)
            {
                case ERROR_NO_SD_MEMORY:
                    return STRING_NO_SD_MEMORY;
                case ERROR_SRC_DIRECTORY:
                    return STRING_SRC_DIRECTORY;
                case ERROR_INSTALL_DIRECTORY:
                    return STRING_INSTALL_DIRECTORY;
                case ERROR_COPY_FILE:
                    return STRING_COPY_FILE;
                case ERROR_CREATE_DIRECTORY:
                    return STRING_CREATE_DIRECTORY;
                case ERROR_DELETE_DIRECTORY:
                    return STRING_DELETE_DIRECTORY;
                default:
                    return TEXT_UNKNOWN_CODE;
            }
        }

        /// <summary>
        /// Prepares and runs the board firmware stage. Config file names in the USB FW folder are
        /// sorted into IO, CG, VG and BL groups, each group is ordered by OrderConfig, and
        /// prepFWDownload assigns hex files to boards in one of two dictionaries. Bootloaders are
        /// then flashed before applications. The method returns the first negative code, 0 if any
        /// download ran, and otherwise RESPONSE_CONTINUE.
        /// </summary>
        private int boardUpgrade(List<StatusInfo> statusList)
        {
            int returnResponse = RESPONSE_CONTINUE;
            Dictionary<StatusInfo, StatusConfInfo> statusPrepList = new Dictionary<StatusInfo, StatusConfInfo>();
            Dictionary<StatusInfo, StatusConfInfo> blStatusPrepList = new Dictionary<StatusInfo, StatusConfInfo>();
            foreach (StatusInfo stat in statusList)
            {
                // Both dictionaries are keyed by the same StatusInfo objects: one collects
                // application assignments and the other bootloader assignments. Each board must
                // appear only once in the list, since Dictionary.Add throws on a duplicate key.
                statusPrepList.Add(stat, new StatusConfInfo());
                blStatusPrepList.Add(stat, new StatusConfInfo());
            }

            string downloadPath = USBPathString + SWUpgradeDir + FWUpgradeDir;
            if (!System.IO.Directory.Exists(downloadPath))
            {
                hmiMsg.sendStatus(downloadPath + TEXT_DOES_NOT_EXIST);
                // The absence of this folder is not an error; the board stage simply changes
                // nothing.
                return RESPONSE_CONTINUE; //missing usb, no update
            }

            DirInfo dirInfoUsb = new DirInfo(downloadPath);
            int response;
            dirInfoUsb.Init();
            if (dirInfoUsb.NR_OF_FILES == 0)
            {
                hmiMsg.sendStatus(downloadPath + TEXT_NO_FILES);
                return RESPONSE_CONTINUE; //no FW on USB, no update
            }
            bool foundConfigFiles = false;
            int nrOfConfigFiles = 0;
            string fileName;
            List<string> ioConfigs = new List<string>();
            List<string> cgConfigs = new List<string>();
            List<string> vgConfigs = new List<string>();
            List<string> blConfigs = new List<string>();
            bool updateIO = false;
            bool updateCG = false;
            bool updateVG = false;
            bool updateBL = false;

            // Names are upper-cased, so "io_config_a.xml" joins the IO group. Tests run in the
            // order IO, CG, VG, BL, and a name matching several patterns goes to the first of
            // them.
            for (int i = 0; i < dirInfoUsb.NR_OF_FILES; i++)
            {
                fileName = dirInfoUsb.files[i].Name.ToUpper();
                if (fileName.Contains("IO_CONFIG") && fileName.Contains(".XML"))
                {
                    ioConfigs.Add(fileName);
                    if (System.IO.File.Exists(downloadPath + "\\" + ioConfigs.Last()))
                    {
                        nrOfConfigFiles++;
                    }
                    else
                    {
                        ioConfigs = null;
                    }
                }
                else if (fileName.Contains("CG_CONFIG") && fileName.Contains(".XML"))
                {
                    cgConfigs.Add(fileName);
                    if (System.IO.File.Exists(downloadPath + "\\" + cgConfigs.Last()))
                    {
                        nrOfConfigFiles++;
                    }
                    else
                    {
                        cgConfigs.Remove(fileName);
                    }
                }
                else if (fileName.Contains("VG_CONFIG") && fileName.Contains(".XML"))
                {
                    vgConfigs.Add(fileName);
                    if (System.IO.File.Exists(downloadPath + "\\" + vgConfigs.Last()))
                    {
                        nrOfConfigFiles++;
                    }
                    else
                    {
                        vgConfigs.Remove(fileName);
                    }
                }
                else if (fileName.Contains("BL_CONFIG") && fileName.Contains(".XML"))
                {
                    blConfigs.Add(fileName);
                    if (System.IO.File.Exists(downloadPath + "\\" + blConfigs.Last()))
                    {
                        nrOfConfigFiles++;
                    }
                    else
                    {
                        blConfigs.Remove(fileName);
                    }
                }
            }

            // Application configs are applied in the order IO, VG, then CG. AddConfInfo adds each
            // assigned board to UpdatedApp, so a board matched by an earlier file is not
            // reassigned by a later one.
            if (ioConfigs != null)
            {
                ioConfigs = OrderConfig(ioConfigs, downloadPath);
                for (int i = 0; i < ioConfigs.Count; i++)
                {
                    fileName = ioConfigs[i];
                    foundConfigFiles = true;
                    // prepFWDownload returns RESPONSE_CONTINUE on success because AddConfInfo only
                    // returns that value, so within these loops returnResponse is only changed by
                    // the downloads further down.
                    if ((response = prepFWDownload(downloadPath, ioConfigs[i], statusPrepList, out updateIO)) < 0)
                    {
                        return response;
                    }
                    else if (response == 0)
                    {
                        returnResponse = response;
                    }
                }
            }
            if (vgConfigs != null)
            {
                vgConfigs = OrderConfig(vgConfigs, downloadPath);
                for (int i = 0; i < vgConfigs.Count; i++)
                {
                    fileName = vgConfigs[i];
                    foundConfigFiles = true;
                    if ((response = prepFWDownload(downloadPath, vgConfigs[i], statusPrepList, out updateVG)) < 0)
                    {
                        return response;
                    }
                    else if (response == 0)
                    {
                        returnResponse = response;
                    }
                }
            }
            if (cgConfigs != null)
            {
                cgConfigs = OrderConfig(cgConfigs, downloadPath);
                for (int i = 0; i < cgConfigs.Count; i++)
                {
                    fileName = cgConfigs[i];
                    foundConfigFiles = true;
                    if ((response = prepFWDownload(downloadPath, cgConfigs[i], statusPrepList, out updateCG)) < 0)
                    {
                        return response;
                    }
                    else if (response == 0)
                    {
                        returnResponse = response;
                    }
                }
            }

            // Bootloader configs fill the separate bootloader dictionary, so a board can get both
            // a bootloader and an application file in the same run.
            if (blConfigs != null)
            {
                blConfigs = OrderConfig(blConfigs, downloadPath);
                for (int i = 0; i < blConfigs.Count; i++)
                {
                    fileName = blConfigs[i];
                    foundConfigFiles = true;
                    if ((response = prepFWDownload(downloadPath, blConfigs[i], blStatusPrepList, out updateBL)) < 0)
                    {
                        return response;
                    }
                    else if (response == 0)
                    {
                        returnResponse = response;
                    }
                }
            }

            // Bootloaders are flashed first, and a failure there returns before any application is
            // flashed.
            if (updateBL)
            {
                if ((response = DownloadFile(blStatusPrepList)) < 0)
                {
                    return response;
                }
                else if (response == 0)
                {
                    returnResponse = response;
                }
            }

            if (updateIO || updateCG || updateVG)
            {
                if ((response = DownloadFile(statusPrepList)) < 0)
                {
                    return response;
                }
                else if (response == 0)
                {
                    returnResponse = response;
                }
            }

            // This is reached only when no config file of any group was found, in which case
            // neither download above ran.
            if (!foundConfigFiles)
            {
                hmiMsg.sendStatus(TEXT_NO_FW_CONFIG_FILES);
                return RESPONSE_CONTINUE; //missing configfiles, no  update
            }
            return returnResponse;
        }

        /// <summary>
        /// Returns the config names re-ordered by the AN attribute of their FwCOMPATIBLE element. A
        /// file whose AN is anything other than "=*", including a missing AN, is inserted at the
        /// front, while "=*" files and files without FwCOMPATIBLE are appended. For example,
        /// [A(=*), B(=1234)] becomes [B, A], and two specific files B1 then B2 end up as [B2, B1].
        /// A file that cannot be read or parsed is reported and left out.
        /// </summary>
        private List<string> OrderConfig(List<string> configs, string downloadPath)
        {
            List<string> confList = new List<string>(configs.Count);
            foreach (string conf in configs)
            {
                StreamReader readStream = null;
                try
                {
                    bool hasFwCompatible = false;
                    readStream = new StreamReader(downloadPath + "\\" + conf);
                    XmlTextReader xmlReadFile = new XmlTextReader(readStream);
                    // With no resolver, external entities and DTDs named in the XML are not
                    // fetched.
                    xmlReadFile.XmlResolver = null;
                    xmlReadFile.WhitespaceHandling = WhitespaceHandling.None;

                    xmlReadFile.Read();
                    while (!xmlReadFile.EOF)
                    {
                        if (xmlReadFile.Name == "Sverker900" && !xmlReadFile.IsStartElement())
                        {
                            break;
                        }
                        if (xmlReadFile.Name == "FW" && xmlReadFile.IsStartElement())
                        {
                            xmlReadFile.Read();
                            // Walks the children of FW until the reader sits on the FW end
                            // element.
                            while (xmlReadFile.Name != "FW")
                            {
                                if (xmlReadFile.Name == "FwCOMPATIBLE" && xmlReadFile.IsStartElement())
                                {
                                    try
                                    {
                                        // GetAttribute returns null when AN is absent. That is not
                                        // "=*", so such a file is treated as a specific config and
                                        // goes to the front.
                                        if (xmlReadFile.GetAttribute("AN") == "=*")
                                        {
                                            hasFwCompatible = true;
                                            confList.Add(conf);
                                        }
                                        else if (xmlReadFile.GetAttribute("AN") != "=*")
                                        {
                                            hasFwCompatible = true;
                                            confList.Insert(0, conf);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        hmiMsg.sendStatus("Error parsing file " + conf + ": " + ex.Message);
                                        break;
                                    }
                                }
                                xmlReadFile.Read();
                            }
                        }
                        xmlReadFile.Read();
                    }
                    if (!hasFwCompatible)
                    {
                        confList.Add(conf);
                    }
                    readStream.Close();
                }
                catch (Exception ex)
                {
                    hmiMsg.sendStatus("Error parsing file " + conf + ": " + ex.Message);
                    continue;
                }
            }
            return confList;
        }

        /// <summary>
        /// Parses one config file into a list laid out as [hex path, major, minor, peripheral type,
        /// CRC, AN] and checks that the hex file exists before assigning it to boards. A parse
        /// failure gives ERROR_PARSE_FILE and a missing hex file gives ERROR_FILE_NOT_EXIST.
        /// updateFW is true only when AddConfInfo assigned the file to at least one board.
        /// </summary>
        private int prepFWDownload(string downloadPath, string configFile, Dictionary<StatusInfo, StatusConfInfo> statusPrepList, out bool updateFW)
        {
            updateFW = false;
            List<string> confInfo = new List<string>();
            if (parseConfigFile(downloadPath + "\\" + configFile, downloadPath, confInfo))
            {
                string hexFile = confInfo.ElementAt(0);
                if (System.IO.File.Exists(hexFile))
                {
                    return AddConfInfo(statusPrepList, confInfo, out updateFW);
                }
                else
                {
                    hmiMsg.sendStatus(hexFile + TEXT_DOES_NOT_EXIST);
                    return ERROR_FILE_NOT_EXIST;
                }
            }
            return ERROR_PARSE_FILE;
        }

        private void InitiateCanOpenInterface()
        {
            // Caches the SystemDictionary singleton in the field.
            systemDictionary = AutoExec.Logic.CANOpen.SystemDictionary.Instance;
        }

        private void InitiateCANInterface()
        {
            System.Threading.Thread.Sleep(500);
        }

        private void InitCanMsgQueue()
        {
        }

        /// <summary>
        /// Enables promiscuous subscription on the handle and then unsubscribes it. It closes the
        /// bus manager on a separate highest-priority thread, so this call returns without waiting
        /// for the close.
        /// </summary>
        public void CloseCanbus()
        {
            AccessWrapperCanbus.CANWrapper_PdoSubscribeEnable(h_can_q, AccessWrapperCanbus.SUBSCRIBE_ENTRY_PROMISCIOUS);
            AccessWrapperCanbus.CANWrapper_PdoUnSubscribe(h_can_q);

            Thread closeth = new Thread(this.CloseCanbusThread);
            closeth.Priority = ThreadPriority.Highest;
            closeth.Start();
        }

        private void CloseCanbusThread()
        {
            AutoExec.Logic.CANOpen.CanbusManager.Instance.CloseBusManager();
        }

        /// <summary>
        /// Flashes every board in the dictionary that has a hex file assigned, one at a time and in
        /// dictionary order. Returns RESPONSE_REBOOT if any board was programmed, otherwise
        /// RESPONSE_CONTINUE. Any other CANopen abort during flashing returns ERROR_DOWNLOAD_FW_FAILED.
        /// </summary>
        public int DownloadFile(Dictionary<StatusInfo, StatusConfInfo> statusList)
        {
            string confFile;
            int response = RESPONSE_CONTINUE;
            Dictionary<string, AppDownload> appDict = new Dictionary<string, AppDownload>();

            foreach (KeyValuePair<StatusInfo, StatusConfInfo> boardData in statusList)
            {
                // Boards whose confFileName is still empty got no matching config from AddConfInfo
                // and are skipped.
                if (boardData.Value.confFileName != "")
                {
                    confFile = boardData.Value.confFileName;
                    try
                    {
                        // TryGetValue leaves the out value null for an unseen file, so exactly one
                        // AppDownload is created per distinct hex file and reused for later boards
                        // with the same file.
                        appDict.TryGetValue(confFile, out appDownloader);
                        if (appDownloader == null)
                        {
                            appDownloader = new AppDownload(hmiMsg, confFile, h_can_q, pdoMsg);
                            appDict.Add(confFile, appDownloader);
                        }
                    }
                    catch
                    {
                        appDownloader = new AppDownload(hmiMsg, confFile, h_can_q, pdoMsg);
                        appDict.Add(confFile, appDownloader);
                    }

                    int t0;
                    // A fresh client is opened for each board and closed in the finally block,
                    // whether flashing succeeds or fails.
                    LowLevel.CANopen client = new LowLevel.CANopen(1000000);
                    try
                    {
                        Func<int, int, bool> func = null;
                        // The overlap setting is global to F28069Memory and must be set before the
                        // hex file is loaded into the buffer.
                        LowLevel.F28069Memory.AllowOverlap = true;
                        LowLevel.F28069Memory buffer = new LowLevel.F28069Memory(new[] { confFile });
                        client.Ensure(boardData.Key.usedAddress, 0);

                        // confType is the peripheral type from the config, where 0 marks a
                        // bootloader file and any other value an application.
                        if (boardData.Value.confType == 0)
                        {//bootloader
                            string BlMajor = boardData.Value.confMajorVer;
                            string BlMinor = boardData.Value.confMinorVer;


                            // Each 32-bit version word holds four ASCII characters, most
                            // significant byte first. A word 0x52303145 unpacks to "R01E".
                            string inBlVerMajor = (Convert.ToString((char)(boardData.Key.BlMajorVer >> 24 & 0xFF)) +
                                                Convert.ToString((char)(boardData.Key.BlMajorVer >> 16 & 0xFF)) +
                                                Convert.ToString((char)(boardData.Key.BlMajorVer >> 8 & 0xFF)) +
                                                Convert.ToString((char)(boardData.Key.BlMajorVer & 0xFF))).ToUpper();
                            string inBlVerMinor = (Convert.ToString((char)(boardData.Key.BlMinorVer >> 24 & 0xFF)) +
                                                Convert.ToString((char)(boardData.Key.BlMinorVer >> 16 & 0xFF)) +
                                                Convert.ToString((char)(boardData.Key.BlMinorVer >> 8 & 0xFF)) +
                                                Convert.ToString((char)(boardData.Key.BlMinorVer & 0xFF))).ToUpper();
                            try
                            {
                                int InstalledVersionMajor = -1;
                                int UpgradeVersionMajor = -1;
                                // Characters 1-2 are parsed as the numeric major, so "R01E" gives
                                // 1. A non-numeric or short version throws here and lands in the
                                // catch below, which reports it and continues to flash.
                                InstalledVersionMajor = Convert.ToInt32(inBlVerMajor.Substring(1, 2));
                                UpgradeVersionMajor = Convert.ToInt32(BlMajor.Substring(1, 2));
                                char[] barIn = new char[] { 
                                Convert.ToChar(inBlVerMajor.Substring(0, 1)), 
                                Convert.ToChar(inBlVerMajor.Substring(1, 1)),
                                Convert.ToChar(inBlVerMajor.Substring(2, 1)), 
                                Convert.ToChar(inBlVerMajor.Substring(3, 1)) };
                                char[] ba = new char[] { 
                                Convert.ToChar(BlMajor.Substring(0, 1)), 
                                Convert.ToChar(BlMajor.Substring(1, 1)),
                                Convert.ToChar(BlMajor.Substring(2, 1)), 
                                Convert.ToChar(BlMajor.Substring(3, 1)) };

                                int inUpgradeVerNbr = convertVersionToInt(inBlVerMinor);
                                int upgradeVerNbr = convertVersionToInt(BlMinor);

                                bool articleNrNotNull = (!String.IsNullOrEmpty(boardData.Key.ArticleNumber));
                                // Both conditions test for R01E.7173 or later: a first character
                                // above 'R', or 'R' with a major above 1, or R01 with a fourth
                                // character above 'E', or R01E with a minor of at least 7173. For
                                // example, installed R01E 7200 passes the first test. The SDO
                                // write to object 0x63FF is sent only when the upgrade file also
                                // meets the threshold or the board has no article number;
                                // otherwise only a warning is sent, and flashing goes ahead either
                                // way.
                                if ((barIn[0] > 'R') ||
                                    ((barIn[0] == 'R') && (InstalledVersionMajor > 1)) ||
                                    ((barIn[0] == 'R') && (InstalledVersionMajor == 1) && (barIn[3] > 'E')) ||
                                    ((barIn[0] == 'R') && (InstalledVersionMajor == 1) && (barIn[3] == 'E') && (inUpgradeVerNbr >= 7173)))
                                {
                                    if ((!articleNrNotNull)
                                        || (ba[0] > 'R')
                                        || ((ba[0] == 'R') && (UpgradeVersionMajor > 1))
                                        || ((ba[0] == 'R') && (UpgradeVersionMajor == 1) && (ba[3] > 'E'))
                                        || ((ba[0] == 'R') && (UpgradeVersionMajor == 1) && (ba[3] == 'E') && (upgradeVerNbr >= 7173)))
                                    {
                                        client.SdoDownload(boardData.Key.usedAddress, 0x63FF, 0, 0);
                                    }
                                    else
                                    {
                                        hmiMsg.sendStatus("ImprovedCG requiers BL version R01E.7173 or later");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                hmiMsg.sendStatus("failed to clear readonly flag. Exception: " + ex.Message);;
                            }


                            // Logs the node, the new bootloader version and the version it
                            // replaces.
                            hmiMsg.sendStatus(String.Format("Programming node {0} bootloader {1}.{2} over {3}.{4}",
                                boardData.Key.usedAddress, BlMajor, BlMinor, inBlVerMajor, inBlVerMinor));

                        }
                        else
                        {
                            string appMajor = boardData.Value.confMajorVer;
                            string appMinor = boardData.Value.confMinorVer;

                            string inAppVerMajor = (Convert.ToString((char)(boardData.Key.AppMajorVer >> 24 & 0xFF)) +
                                                Convert.ToString((char)(boardData.Key.AppMajorVer >> 16 & 0xFF)) +
                                                Convert.ToString((char)(boardData.Key.AppMajorVer >> 8 & 0xFF)) +
                                                    Convert.ToString((char)(boardData.Key.AppMajorVer & 0xFF))).ToUpper();
                            string inAppVerMinor = (Convert.ToString((char)(boardData.Key.AppMinorVer >> 24 & 0xFF)) +
                                                Convert.ToString((char)(boardData.Key.AppMinorVer >> 16 & 0xFF)) +
                                                Convert.ToString((char)(boardData.Key.AppMinorVer >> 8 & 0xFF)) +
                                                Convert.ToString((char)(boardData.Key.AppMinorVer & 0xFF))).ToUpper();
                            // Logs the node, the config type and version, and the board's
                            // peripheral type and installed version.
                            hmiMsg.sendStatus(String.Format("Programming node {0} application type {1} {2}.{3} over type {4} {5}.{6}",
                                boardData.Key.usedAddress, boardData.Value.confType, appMajor, appMinor, boardData.Key.peripheralType, inAppVerMajor, inAppVerMinor));
                        }

                        t0 = Environment.TickCount;

                        // The progress range is the number of words in the buffer; the callback
                        // below moves it to count - 1 on each report.
                        StatusProgress progress = new StatusProgress(hmiMsg, Convert.ToUInt32(buffer.Count));
                        hmiMsg.enableProgressBar(true);

                        try
                        {
                            client.Flash(boardData.Key.usedAddress, buffer, func ?? (func = (count, total) =>
                                    {
                                        progress.currentVal = count - 1;
                                        progress.ShowProgress();

                                        return false;
                                    }));
                            // Elapsed time is whole seconds, so 4500 ms is shown as 4.
                            hmiMsg.sendStatus(String.Format("{0} words in {1} seconds", buffer.Count, (Environment.TickCount - t0) / 1000));
                        }
                        catch (LowLevel.CANopenException e)
                        {
                            // Only abort code 0x08000002 is swallowed, and the board still counts
                            // as programmed. Any other CANopen abort ends the download with an
                            // error.
                            if (e.AbortCode != 0x08000002)
                            {
                                hmiMsg.sendStatus("Programming node " + boardData.Key.usedAddress + " failed: " + e.Message);
                                hmiMsg.enableProgressBar(false);
                                return ERROR_DOWNLOAD_FW_FAILED;
                            }
                        }
                    }
                    finally
                    {
                        if (client != null)
                        {
                            client.Close();
                        }
                    }
                    hmiMsg.enableProgressBar(false);
                    // Each board flashed, including one that ended with the swallowed abort code,
                    // turns the result into RESPONSE_REBOOT for the whole call.
                    response = RESPONSE_REBOOT;
                }
            }
            return response;
        }

        /// <summary>
        /// Drives the PFC_RELAY GPIO pin: true sets the output and false clears it. The pin value
        /// read first has no effect on which call is made.
        /// </summary>
        private static void SetPfcRelay(bool status)
        {
            var gpio = SverkerDLL.AccessWrapperGpio.Instance;
            bool pinStatus = gpio.GetPinValue(SverkerDLL.GPIOPinMap.PFC_RELAY) != 0;
            if (status)
            {
                gpio.SetOutput(SverkerDLL.GPIOPinMap.PFC_RELAY);
            }
            else
            {
                gpio.ClrOutput(SverkerDLL.GPIOPinMap.PFC_RELAY);
            }
        }

        /// <summary>
        /// Decides whether a board's article number satisfies a config's AN rule. "=*" matches
        /// anything, "=0" matches only an empty number, "=X" matches X exactly, and "&gt;X" or
        /// "&lt;X" compare both values as hexadecimal numbers. Anything else must match exactly.
        /// For example, board "1A2B" against "&gt;1A00" compares 0x1A2B with 0x1A00 and returns
        /// true. Any exception, such as a non-hex value or a null rule, gives false.
        /// </summary>
        private bool artNrComparer(string boardArtNr, string confArtNr)
        {
            try
            {
                if (confArtNr == "=*")
                {
                    return true;
                }
                else if (confArtNr == "=0")
                {
                    // Because this case is tested before the general '=' case, a board number "0"
                    // does not satisfy "=0"; only an empty string does.
                    return (boardArtNr == "") ? true : false;
                }
                else if (confArtNr.StartsWith("="))
                {
                    // TrimStart removes every leading '=', so "==12" is compared as "12".
                    return (boardArtNr == confArtNr.TrimStart(new char[] { '=' })) ? true : false;
                }
                else if (confArtNr.StartsWith(">"))
                {
                    return (Convert.ToUInt32(boardArtNr, 16) > Convert.ToUInt32(confArtNr.TrimStart(new char[] { '>' }), 16)) ? true : false;
                }
                else if (confArtNr.StartsWith("<"))
                {
                    return (Convert.ToUInt32(boardArtNr, 16) < Convert.ToUInt32(confArtNr.TrimStart(new char[] { '<' }), 16)) ? true : false;
                }
                else
                {
                    return (boardArtNr == confArtNr) ? true : false;
                }
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Offers one parsed config to every healthy board and records the assignment in the
        /// dictionary value for each board that should be flashed. confInfo must follow
        /// parseConfigFile's layout, with the type as a decimal integer and the CRC as hexadecimal.
        /// The method returns RESPONSE_CONTINUE on every path; whether anything matched is reported
        /// only through boardShallBeUpdated.
        /// </summary>
        private int AddConfInfo(Dictionary<StatusInfo, StatusConfInfo> statusPrepList, List<string> confInfo, out bool boardShallBeUpdated)
        {
            string hexFile = confInfo.ElementAt(0);
            string strMajorVer = confInfo.ElementAt(1);
            string strMinorVer = confInfo.ElementAt(2);
            int peripheralType = Convert.ToInt32(confInfo.ElementAt(3));
            uint crc = Convert.ToUInt32(confInfo.ElementAt(4), 16);
            string artNr = confInfo.ElementAt(5);
            boardShallBeUpdated = false;

            string msgCRC = null;

            foreach (KeyValuePair<StatusInfo, StatusConfInfo> brdCurrent in statusPrepList)
            {
                StatusInfo board = brdCurrent.Key;
                // Boards that did not answer, which the user agreed to leave out in
                // evaluateStatus, are never assigned a file.
                if (board.boardStatus != 0)
                {
                    continue;
                }

                bool foundBoard = false;
                bool updateFW = false;
                // A type 0 config targets bootloaders and needs a healthy bootloader status. Other
                // types match boardType, or, when boardType is -1, peripheralType. Each branch
                // also requires the article number rule to pass and the board to be unassigned for
                // that firmware kind.
                if (peripheralType == 0 && board.BLStatus == 0 && this.artNrComparer(board.ArticleNumber, artNr) && !UpdatedBL.Contains(board))
                {
                    foundBoard = true;
                    updateFW = CompareVersions(board.BLStatus, board.nameID, peripheralType,
                        board.BlMajorVer, board.BlMinorVer, board.BlCRC,
                                    strMajorVer, strMinorVer, crc, ref msgCRC);
                }
                else if (board.boardType != -1 && board.boardType == peripheralType && this.artNrComparer(board.ArticleNumber, artNr) && !UpdatedApp.Contains(board))
                {
                    foundBoard = true;
                    updateFW = CompareVersions(board.AppStatus, board.nameID, peripheralType,
                        board.AppMajorVer, board.AppMinorVer, board.AppCRC,
                                    strMajorVer, strMinorVer, crc, ref msgCRC);
                }
                else if (board.boardType == -1 && board.peripheralType == peripheralType && this.artNrComparer(board.ArticleNumber, artNr) && !UpdatedApp.Contains(board))//old boardtype for io and vg 
                {
                    foundBoard = true;
                    updateFW = CompareVersions(board.AppStatus, board.nameID, peripheralType,
                        board.AppMajorVer, board.AppMinorVer, board.AppCRC,
                                    strMajorVer, strMinorVer, crc, ref msgCRC);
                }

                // CompareVersions has already built msgCRC with both versions, and " (YES)" or "
                // (NO)" is appended to show the decision.
                if (foundBoard)
                {
                    if (updateFW)
                    {
                        hmiMsg.sendStatus(msgCRC + " (YES)");
                        brdCurrent.Value.confFileName = hexFile;
                        brdCurrent.Value.confCRC = crc;
                        brdCurrent.Value.confType = peripheralType;
                        brdCurrent.Value.confMajorVer = strMajorVer;
                        brdCurrent.Value.confMinorVer = strMinorVer;
                        boardShallBeUpdated = true;
                        // The list a board goes into depends on the file's peripheral type.
                        if (peripheralType == 0)
                        {
                            UpdatedBL.Add(board);
                        }
                        else
                        {
                            UpdatedApp.Add(board);
                        }
                    }
                    else
                    {
                        msgCRC = msgCRC + " (NO)";
                        hmiMsg.sendStatus(msgCRC);
                    }
                }
            }

            return RESPONSE_CONTINUE; //no problem
        }

        /// <summary>
        /// Decides whether a board should be flashed with a config's version and fills logString
        /// with the installed and new versions. A forced board upgrade or a non-zero board status
        /// means flash, and the installed version is then shown as "----". Otherwise the majors are
        /// compared first, and unclear cases fall to a user prompt. The result is true to flash,
        /// false to leave the board alone.
        /// </summary>
        private bool CompareVersions(int boardStatus, string nameId, int peripheralType, uint boardMajVer, uint boardMinVer, uint boardCRC, string confMajVer, string confMinVer, uint confCRC, ref string logString)
        {

            Boolean CRCdiff = true;
            Boolean isPDEV = false;
            string installedMajorVersion = "----";
            string installedMinorVersion = "";
            string installedBoardCRC = "----";
            char[] installedsBar = { ' ' };
            char[] cnfBar;
            int boardMinor = -1;
            int confMinorInt = -1;


            string bType = peripheralType == 0 ? "BL" : "App";
            if (boardStatus == 0)
            {
                installedBoardCRC = Convert.ToString(boardCRC, 16);
                installedMajorVersion = Convert.ToString((char)(boardMajVer >> 24 & 0xFF)) +
                                        Convert.ToString((char)(boardMajVer >> 16 & 0xFF)) +
                                        Convert.ToString((char)(boardMajVer >> 8 & 0xFF)) +
                                        Convert.ToString((char)(boardMajVer & 0xFF));
                installedMajorVersion = installedMajorVersion.ToUpper();
                installedsBar = new char[] {
                            Convert.ToChar(installedMajorVersion.Substring(0, 1)),
                            Convert.ToChar(installedMajorVersion.Substring(1, 1)),
                            Convert.ToChar(installedMajorVersion.Substring(2, 1)),
                            Convert.ToChar(installedMajorVersion.Substring(3, 1)) };

                // The minor is decoded only for majors not starting with 'R' and not equal to
                // 0xFFFFFFFF. For an R-format major the installed minor stays "" and boardMinor
                // stays -1.
                if (!installedMajorVersion.Substring(0, 1).Equals("R") && boardMinVer != 0xFFFFFFFF)
                {
                    installedMinorVersion = Convert.ToString((char)(boardMinVer >> 24 & 0xFF)) +
                                            Convert.ToString((char)(boardMinVer >> 16 & 0xFF)) +
                                            Convert.ToString((char)(boardMinVer >> 8 & 0xFF)) +
                                            Convert.ToString((char)(boardMinVer & 0xFF));
                    installedMinorVersion = installedMinorVersion.ToUpper();
                    try
                    {
                        boardMinor = convertVersionToInt(installedMinorVersion);
                    }
                    catch
                    {
                        boardMinor = -1;
                    }
                }
            }
            confMajVer = confMajVer.ToUpper();
            confMinVer = confMinVer.ToUpper();
            cnfBar = new char[4] {
                            Convert.ToChar(confMajVer.Substring(0, 1)), 
                            Convert.ToChar(confMajVer.Substring(1, 1)),
                            Convert.ToChar(confMajVer.Substring(2, 1)), 
                            Convert.ToChar(confMajVer.Substring(3, 1)) };
            try
            {
                confMinorInt = convertVersionToInt(confMinVer);
            }
            catch
            {
                confMinorInt = -1;
            }
            logString = nameId + " (" + bType + ") " + "Installed: " + installedMajorVersion + " " + installedMinorVersion +
                        "; Upgrade: " + confMajVer + " " + confMinVer;

            // With equal majors the board is left alone when the CRCs match, when both majors
            // start with 'R', or when the minor strings match. If both minors are positive
            // numbers, it is flashed only when the config minor is higher, for example 7200 over
            // 7173. Every other equal-major case is sent to the user as a P-DEV case.
            if (!this.forceUpdateBoardFW && boardStatus == 0)
            {
                if (installedMajorVersion == confMajVer)
                {

                    if (boardCRC == confCRC)
                    {//same version and same crc
                        CRCdiff = false;
                    }
                    else if (cnfBar[0] == 'R' && installedsBar[0] == 'R') //crc differ
                    {//new format of major version without pdev handeling
                        CRCdiff = false;
                    }
                    else if (installedMinorVersion == confMinVer)
                    {
                        //Game over, crc differ but minor version are the same
                        CRCdiff = false;
                    }
                    else if (boardMinor > 0 && confMinorInt > 0)
                    {
                        if (boardMinor >= confMinorInt)
                        {
                            CRCdiff = false;
                        }
                        else
                        {
                            CRCdiff = true;
                        }
                    }
                    else
                    {
                        //minorVersion or major version not in new format, lets try to determine if it is p-dev version
                        isPDEV = true;
                    }
                }
                else if (!installedMajorVersion.Equals("PDEV") && !confMajVer.Equals("PDEV"))
                {

                    int instVer = -1;
                    int upgVer = -1;
                    try
                    {
                        instVer = Convert.ToInt32(installedMajorVersion.Substring(1, 2));
                        upgVer = Convert.ToInt32(confMajVer.Substring(1, 2));
                    }
                    catch
                    {//major version not in new format, lets try to determine if it is p-dev version
                        isPDEV = true;
                        goto exitCompare;
                    }
                    if (instVer != -1 && upgVer != -1)
                    {
                        if (upgVer > instVer)
                        {//update app
                            CRCdiff = true;
                        }
                        else if (upgVer < instVer)
                        {
                            CRCdiff = false;
                        }
                        else if (cnfBar[3] > installedsBar[3])
                        {//p3
                            CRCdiff = true;
                        }
                        else if (cnfBar[3] < installedsBar[3])
                        {
                            CRCdiff = false;
                        }
                        else if (cnfBar[0] > installedsBar[0])
                        {//release
                            CRCdiff = true;
                        }
                        else
                        {
                            CRCdiff = false;
                        }
                    }
                }
                else
                {
                    isPDEV = true;
                }
            }
            else
            {
                CRCdiff = true;
            }

        exitCompare:
            if (isPDEV || this.userActionRequired == true && CRCdiff != false)
            {

                CRCdiff = UserActionUpdateFW(nameId, peripheralType == 0 ? "BL" : "App",
                    installedMajorVersion,
                    installedMinorVersion,
                    installedBoardCRC,
                    confMajVer,
                    confMinVer,
                    Convert.ToString(confCRC, 16));
            }
            return CRCdiff;
        }

        /// <summary>
        /// Shows the board, firmware type, installed and offered version and CRC, and returns the
        /// user's yes or no as the flash decision.
        /// </summary>
        private bool UserActionUpdateFW(string nameId, string fwType,
            string boardMajorVer, string boardMinorVer,
            string boardCRC, string newMajorVer, string newMinorVer, string newCRC)
        {
            string info = "Board: " + nameId + "\r\n\r\n";
            info = info + "Firmware type: " + fwType + "\r\n\r\n";
            info = info + "Installed FW: Version = " + boardMajorVer + " " + boardMinorVer + ", CRC = " + boardCRC + "\r\n";
            info = info + "FW to install: Version = " + newMajorVer + " " + newMinorVer + ", CRC = " + newCRC + "\r\n\r\n";
            info = info + "Upgrade FW?";

            return hmiMsg.getUserResponse(info, false);
        }

        /// <summary>
        /// Asks whether to replace the installed host software version with the upgrade version.
        /// </summary>
        private bool UserActionDoUpdateHost(string InstalledVer, string UpgradeVer)
        {
            string info = "Sverker 900 Host SW upgrade\r\n\r\n";
            info = info + "Installed SW: Version = " + InstalledVer + "\r\n";
            info = info + "SW to install: Version = " + UpgradeVer + "\r\n\r\n";
            info = info + "Upgrade Host SW?";

            return hmiMsg.getUserResponse(info, false);
        }

        /// <summary>
        /// Asks whether a named upgrade stage, host or board, should run.
        /// </summary>
        private bool UserActionStartUpgrade(string FwType)
        {
            string info = "Sverker 900 upgrade\r\n\r\n";
            info = info + "FW type = " + FwType + "\r\n\r\n";
            info = info + "Upgrade?";

            return hmiMsg.getUserResponse(info, false);
        }

        /// <summary>
        /// Tells the user that host files are missing and a host upgrade is required; HostSwUpgrade
        /// ignores the answer and upgrades anyway.
        /// </summary>
        private bool UserActionMissingFiles()
        {
            string info = "Sverker 900 FW upgrade\r\n\r\n";
            info = info + "Some files or directories are missing\r\n";
            info = info + "on the Host \r\n\r\n";
            info = info + "Upgrade Host is required";

            return hmiMsg.getUserResponse(info, true);

        }

        /// <summary>
        /// Lists the language folder names separated by ", ", with no comma after the last, and
        /// asks whether to upgrade them.
        /// </summary>
        private bool UserActionUpgradeLanguages(List<string> languageList)
        {
            string info = "Sverker 900 Languages\r\n\r\n";
            info = info + "Language files found on USB\r\n";

            for (int conf = 0; conf < languageList.Count; conf++)
            {
                string file = languageList.ElementAt(conf);
                info = info + file;
                if (conf + 1 < languageList.Count)
                {
                    info = info + ", ";
                }
            }
            info = info + "\r\n\r\n";
            info = info + "Upgrade Languages?";

            return hmiMsg.getUserResponse(info, false);

        }

        /// <summary>
        /// Parses a decimal version number such as "7173". Non-numeric text such as "12AB" gives
        /// -1. Convert.ToInt32 turns a null string into 0.
        /// </summary>
        private int convertVersionToInt(string versionString)
        {
            try
            {
                return Convert.ToInt32(versionString);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Reads the FW element of a config file into confList by position. The five FwDSP
        /// attributes are taken by index, with the first prefixed by the download folder to form
        /// the hex path, and FwCOMPATIBLE adds its AN value. When there is no FwCOMPATIBLE, "=*" is
        /// appended so that every article number matches. Reading fails with false when the file
        /// cannot be opened or parsed, or when FwDSP has fewer than five attributes.
        /// </summary>
        private bool parseConfigFile(string configFile, string downloadPath, List<string> confList)
        {
            StreamReader readStream = null;

            try
            {
                bool hasFwCompatible = false;
                readStream = new StreamReader(configFile);
                XmlTextReader xmlReadFile = new XmlTextReader(readStream);
                xmlReadFile.XmlResolver = null;
                xmlReadFile.WhitespaceHandling = WhitespaceHandling.None;

                xmlReadFile.Read();
                while (!xmlReadFile.EOF)
                {
                    if (xmlReadFile.Name == "Sverker900" && !xmlReadFile.IsStartElement())
                    {
                        break;
                    }
                    if (xmlReadFile.Name == "FW" && xmlReadFile.IsStartElement())
                    {
                        xmlReadFile.Read();
                        while (xmlReadFile.Name != "FW")
                        {
                            if (xmlReadFile.Name == "FwDSP" && xmlReadFile.IsStartElement())
                            {
                                try
                                {
                                    // Attributes are read by index, so their order in the XML
                                    // decides which value becomes the hex file, major, minor, type
                                    // and CRC.
                                    confList.Add(downloadPath + "\\" + xmlReadFile.GetAttribute(0));
                                    confList.Add(xmlReadFile.GetAttribute(1));
                                    confList.Add(xmlReadFile.GetAttribute(2));
                                    confList.Add(xmlReadFile.GetAttribute(3));
                                    confList.Add(xmlReadFile.GetAttribute(4));
                                }
                                catch (ArgumentOutOfRangeException ex)
                                {
                                    hmiMsg.sendStatus("Error parsing file " + configFile + ": " + ex.Message);
                                    return false;
                                }
                            }
                            if (xmlReadFile.Name == "FwCOMPATIBLE" && xmlReadFile.IsStartElement())
                            {
                                try
                                {
                                    confList.Add(xmlReadFile.GetAttribute("AN"));
                                    hasFwCompatible = true;
                                }
                                catch (Exception ex)
                                {
                                    hmiMsg.sendStatus("Error parsing file " + configFile + ": " + ex.Message);
                                    return false;
                                }
                            }
                            xmlReadFile.Read();
                        }
                    }
                    xmlReadFile.Read();
                }
                if (!hasFwCompatible)
                {
                    confList.Add("=*");
                }
                readStream.Close();
            }
            catch (Exception ex)
            {
                hmiMsg.sendStatus("Error parsing file " + configFile + ": " + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills the three lists from the attributes of Setup_install, Setup_backup and FTP, in
        /// document order. Each element must carry exactly its expected attribute count, otherwise
        /// the method reports the count and returns false. An element that is absent leaves its
        /// list empty and still returns true.
        /// </summary>
        private bool parseAutoexecFile(string configFile,
                                ref List<string> confListInstall,
                                ref List<string> confListBackup,
                                ref List<string> confListFTP)
        {
            StreamReader readStream = null;

            try
            {
                readStream = new StreamReader(configFile);
                XmlTextReader xmlReadFile = new XmlTextReader(readStream);
                xmlReadFile.XmlResolver = null;
                xmlReadFile.WhitespaceHandling = WhitespaceHandling.None;

                xmlReadFile.Read();
                while (!xmlReadFile.EOF)
                {
                    if (xmlReadFile.Name == "Sverker900" && !xmlReadFile.IsStartElement())
                    {
                        break;
                    }
                    if (xmlReadFile.Name == "Autoexec" && xmlReadFile.IsStartElement())
                    {
                        xmlReadFile.Read();
                        while (xmlReadFile.Name != "Autoexec")//reads to end of document if last element is the Autoexec end element
                        {
                            if (xmlReadFile.Name == "Setup_install" && xmlReadFile.IsStartElement())
                            {
                                try
                                {
                                    if (xmlReadFile.AttributeCount != NROF_START_INSTALL_ENTRIES)
                                    {
                                        hmiMsg.sendStatus("Error parsing file: Setup_install contains " +
                                            Convert.ToString(xmlReadFile.AttributeCount) + "(" + Convert.ToString(NROF_START_INSTALL_ENTRIES) + ")" + " entries");
                                        return false;
                                    }
                                    for (int conf = 0; conf < xmlReadFile.AttributeCount; conf++)
                                    {
                                        confListInstall.Add(xmlReadFile.GetAttribute(conf));
                                    }
                                }
                                catch (ArgumentOutOfRangeException ex)
                                {
                                    hmiMsg.sendStatus("Error parsing file " + configFile + ": " + ex.Message);
                                    return false;
                                }
                            }
                            if (xmlReadFile.Name == "Setup_backup" && xmlReadFile.IsStartElement())
                            {
                                try
                                {
                                    if (xmlReadFile.AttributeCount != NROF_START_BACKUP_ENTRIES)
                                    {
                                        hmiMsg.sendStatus("Error parsing file: Setup_backup contains " +
                                            Convert.ToString(xmlReadFile.AttributeCount) + "(" + Convert.ToString(NROF_START_BACKUP_ENTRIES) + ")" + " entries");
                                        return false;
                                    }
                                    for (int conf = 0; conf < xmlReadFile.AttributeCount; conf++)
                                    {
                                        confListBackup.Add(xmlReadFile.GetAttribute(conf));
                                    }
                                }
                                catch (ArgumentOutOfRangeException ex)
                                {
                                    hmiMsg.sendStatus("Error parsing file " + configFile + ": " + ex.Message);
                                    return false;
                                }
                            }
                            if (xmlReadFile.Name == "FTP" && xmlReadFile.IsStartElement())
                            {
                                try
                                {
                                    if (xmlReadFile.AttributeCount != NROF_FTP_ENTRIES)
                                    {
                                        hmiMsg.sendStatus("Error parsing file: FTP contains " +
                                            Convert.ToString(xmlReadFile.AttributeCount) + "(" + Convert.ToString(NROF_FTP_ENTRIES) + ")" + " entries");
                                        return false;
                                    }
                                    for (int conf = 0; conf < xmlReadFile.AttributeCount; conf++)
                                    {
                                        confListFTP.Add(xmlReadFile.GetAttribute(conf));
                                    }
                                }
                                catch (ArgumentOutOfRangeException ex)
                                {
                                    hmiMsg.sendStatus("Error parsing file " + configFile + ": " + ex.Message);
                                    return false;
                                }
                            }
                            xmlReadFile.Read();
                        }
                    }
                    xmlReadFile.Read();
                }
                readStream.Close();
            }
            catch (Exception ex)
            {
                hmiMsg.sendStatus("Error parsing file " + configFile + ": " + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs HostSwUpgrade and reports the outcome. A negative code is shown through
        /// DisplayError and returned. For 0 the message depends on whether software or only
        /// languages were copied, and 1 is reported as not upgraded.
        /// </summary>
        private int hostUpgrade()
        {
            hmiMsg.sendStatus("Host upgrade");
            int response;
            if ((response = HostSwUpgrade()) < 0)
            {
                DisplayError(response);
                return response;
            }
            else if (response == 0)
            {
                if (this.UpgradeSverkerSW)
                {
                    hmiMsg.sendStatus("Host SW upgraded\r\n");
                }
                else
                {
                    hmiMsg.sendStatus("Host languages upgraded\r\n");
                }
            }
            else
            {
                hmiMsg.sendStatus("Host not upgraded\r\n");
            }
            return response;
        }

        /// <summary>
        /// Copies the host software, or only its language files, from the upgrade folder to the SD
        /// memory. The USB Host folder is used if present, otherwise a Host folder on the SD memory
        /// itself. Files that will be replaced are moved to a backup folder first. The result is
        /// RESPONSE_REBOOT when at least one file was copied, RESPONSE_CONTINUE when nothing was
        /// done, or a negative error.
        /// </summary>
        private int HostSwUpgrade()
        {
            /* check that SDMemory exists */
            if (!Directory.Exists(SDMemoryPath))
            {
                return ERROR_NO_SD_MEMORY;
            }

            int response;
            string upgradePath = USBPathString + SWUpgradeDir + HOSTdir;
            if (!Directory.Exists(upgradePath))
            {
                upgradePath = SDMemoryPath + SWUpgradeDir + HOSTdir;
                if (!Directory.Exists(upgradePath))
                {
                    hmiMsg.sendStatus("Host upgrade directory does not exist");
                    return RESPONSE_CONTINUE; //missing usb, no update
                }
            }
            bool doUpgrade = true;
            bool doUpgradeFromSDMemoryFiles = false;
            string versionFile = upgradePath + "\\" + VersionFile;
            UpgradeSverkerSW = true;

            // Without VERSION.TXT only a language upgrade is possible. If the user declines it, or
            // no language folders exist, the stage ends with no change.
            if (!File.Exists(versionFile))
            {
                List<string> languages = languageFilesExists(upgradePath);
                UpgradeLanguages = false;
                if (languages != null)
                {
                    UpgradeLanguages = UserActionUpgradeLanguages(languages);
                }
                if (UpgradeLanguages)
                {
                    /* upgrade languages  */
                    UpgradeSverkerSW = false;
                    hmiMsg.sendStatus("Host upgrade version file does not exist");
                }
                else
                {
                    hmiMsg.sendStatus("Host upgrade version file does not exist");
                    return RESPONSE_CONTINUE; //missing version file, no  update
                }
            }

            // When the host upgrade is not forced, missing files or folders on the SD memory force
            // an upgrade regardless of the version numbers.
            if (!this.forceUpdateHostFW && UpgradeSverkerSW)
            {
                if ((response = sdMemoryContainsAllFiles(out doUpgradeFromSDMemoryFiles,
                                                                  upgradePath,
                                                                    SDMemoryPath)) < 0)
                {
                    return response;
                }
            }

            if (UpgradeSverkerSW)
            {
                string installedVersionPath = SDMemoryPath + "\\" + VersionFile;
                // The comparison always runs so that both version strings are set for the prompt.
                // When not forced, an equal or older upgrade version falls back to an optional
                // language-only upgrade or skips the stage.
                int res = this.CompareHostVersions(versionFile, installedVersionPath);
                if (!this.forceUpdateHostFW)
                {
                    if (res <= 0)
                    {
                        List<string> languages = languageFilesExists(upgradePath);
                        UpgradeLanguages = false;
                        if (languages != null)
                        {
                            UpgradeLanguages = UserActionUpgradeLanguages(languages);
                        }
                        if (UpgradeLanguages)
                        {
                            /* upgrade languages  */
                            UpgradeSverkerSW = false;
                        }
                        else
                        {
                            doUpgrade = false;
                        }
                    }
                }
            }

            if (doUpgradeFromSDMemoryFiles)
            {
                doUpgrade = true;
            }

            // With missing files the prompt is only informational and the upgrade proceeds;
            // otherwise, when user action is required, a full software upgrade asks for approval.
            if (doUpgradeFromSDMemoryFiles && userActionRequired)
            {
                this.UserActionMissingFiles();
            }
            else if (doUpgrade && userActionRequired)
            {
                if (UpgradeSverkerSW)
                {
                    doUpgrade = this.UserActionDoUpdateHost(this.InstalledVerString, this.UpgradeVerString);
                }
                else
                {
                    doUpgrade = true; /* Host SW not installed then, language files are already asked for */
                }
            }

            if (doUpgrade)
            {
                // The counter is reset before the backup and again before the copy, so only files
                // copied by CopyFiles decide the reboot result.
                filesCopied = 0;
                if (UpgradeSverkerSW)
                {
                    if ((response = BackupSDMemeory(upgradePath, SDMemoryPath, Program.logFile)) < 0)
                    {
                        return response;
                    }
                }
                else
                {
                    if ((response = BackupSDMemeory(LanguagePath, SDMemoryLanguagePath, Program.logFile)) < 0)
                    {
                        return response;
                    }

                }
                filesCopied = 0;
                if (UpgradeSverkerSW)
                {
                    hmiMsg.sendStatus("Updating Sverker 900 files");
                    Program.logFile.WriteLine("Updating Sverker 900 files");
                    Program.logFile.Flush();
                }
                else
                {
                    hmiMsg.sendStatus("Updating Sverker 900 language files");
                    Program.logFile.WriteLine("Updating Sverker 900 language files");
                    Program.logFile.Flush();
                }
                // 50 is the progress total used if the source tree cannot be counted.
                totalSize = 50;
                if (UpgradeSverkerSW)
                {
                    DirInfo dirInfo = new DirInfo(upgradePath);
                    if (dirInfo.Init())
                    {
                        totalSize = dirInfo.GetNumberOfFiles(true);
                    }
                }
                else
                {
                    DirInfo dirLang = new DirInfo(LanguagePath);
                    if (dirLang.Init())
                    {
                        totalSize = dirLang.GetNumberOfFiles(true);
                    }
                }

                hmiMsg.enableProgressBar(true);

                // Writes Autoexec.lnk as "<length>#<path>" for the starter, so the 34-character
                // starter path gives "34#" followed by the path. A write failure is only reported
                // and the copy continues.
                if (UpgradeSverkerSW)
                {
                    /* Set autoexec to start SuperSverker */
                    try
                    {
                        string starter = SDMemoryPath + SWSverkerDir + "\\Starter.exe";
                        using (var fileWriter = File.CreateText(SDMemoryPath + "\\" + "Autoexec.lnk"))
                        {
                            fileWriter.Write(string.Format("{0}#{1}",
                                                            starter.Length,
                                                            starter));
                        }
                    }
                    catch (Exception ex)
                    {
                        hmiMsg.sendStatus(ex.Message);
                    }
                }

                if (UpgradeSverkerSW)
                {
                    // CopyFiles' own non-negative result is replaced by the file count check, so
                    // any copied file means reboot.
                    if ((response = CopyFiles(upgradePath, SDMemoryPath, Program.logFile, true, true)) >= 0)
                    {
                        if (filesCopied > 0)
                        {
                            response = RESPONSE_REBOOT;
                        }
                        else
                        {
                            response = RESPONSE_CONTINUE;
                        }
                    }
                }
                else
                {
                    if ((response = CopyFiles(LanguagePath, SDMemoryLanguagePath, Program.logFile, true, true)) >= 0)
                    {
                        if (filesCopied > 0)
                        {
                            response = RESPONSE_REBOOT;
                        }
                        else
                        {
                            response = RESPONSE_CONTINUE;
                        }
                    }
                }
                hmiMsg.enableProgressBar(false);
                return response;
            }
            else
            {
                return RESPONSE_CONTINUE; //canceled by user
            }
        }

        /// <summary>
        /// Sets LanguagePath and SDMemoryLanguagePath as a side effect, then lists the names of the
        /// subfolders of the upgrade's Translations folder. It returns null when that folder is
        /// missing or has no subfolders. Any subfolder is listed, including an empty one.
        /// </summary>
        private List<string> languageFilesExists(string path)
        {
            bool langExists = false;
            List<string> languages = new List<string>();
            LanguagePath = path + SWSverkerDir + TranslationDir;
            SDMemoryLanguagePath = SDMemoryPath + SWSverkerDir + TranslationDir;

            if (Directory.Exists(LanguagePath))
            {
                DirectoryInfo info = new DirectoryInfo(LanguagePath);
                DirectoryInfo[] dirList = info.GetDirectories();
                foreach (DirectoryInfo dir in dirList)
                {
                    if (dir.GetFiles() != null)
                    {
                        langExists = true;
                        languages.Add(dir.Name); //only add directory name
                    }
                }
                if (langExists)
                {
                    return languages;
                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks whether the SD memory lacks anything present in the upgrade folder. Top-level
        /// files are compared first, and only if none is missing are the subfolders compared
        /// recursively. doUpgrade reports the finding, and the int result is 0 or a negative code
        /// when a folder cannot be read.
        /// </summary>
        private int sdMemoryContainsAllFiles(out bool doUpgrade, string upgradePath, string SDMemoryPath)
        {
            doUpgrade = true;
            int res = 0;

            DirInfo sdMemDirInfo = new DirInfo(SDMemoryPath);
            DirInfo upgradeDirInfo = new DirInfo(upgradePath);

            if (!upgradeDirInfo.Init())
            {
                return ERROR_SRC_DIRECTORY;
            }

            if (!sdMemDirInfo.Init())
            {
                return ERROR_INSTALL_DIRECTORY;
            }

            doUpgrade = checkFilesMissing(sdMemDirInfo, upgradeDirInfo);

            if (!doUpgrade)
            {
                res = checkDirectoriesMissing(out doUpgrade, sdMemDirInfo, upgradeDirInfo);
            }
            return res;
        }

        /// <summary>
        /// Walks each upgrade subfolder that has a same-named folder on the host, compares its
        /// files and then its subfolders recursively. It returns RESPONSE_REBOOT with doUpgrade set
        /// at the first missing item. After the loop, fewer matched folders than upgrade folders
        /// also sets doUpgrade, and 0 is returned. Names are compared case-sensitively.
        /// </summary>
        private int checkDirectoriesMissing(out bool doUpgrade, DirInfo hostDirInfo, DirInfo upgradeDirInfo)
        {
            doUpgrade = false;
            int res = RESPONSE_CONTINUE;

            int nrOfupgradeDirs = upgradeDirInfo.dirs.Count();
            int hostdirs = 0;

            foreach (DirectoryInfo upgradeDir in upgradeDirInfo.dirs)
            {
                foreach (DirectoryInfo hostDir in hostDirInfo.dirs)
                {
                    if (hostDir.Name == upgradeDir.Name)
                    {
                        hostdirs++;
                        DirInfo upgradeDirectory = new DirInfo(upgradeDir.FullName);
                        DirInfo hostDirectory = new DirInfo(hostDir.FullName);

                        if (!upgradeDirectory.Init())
                        {
                            return ERROR_SRC_DIRECTORY;
                        }

                        if (!hostDirectory.Init())
                        {
                            return ERROR_INSTALL_DIRECTORY;
                        }


                        if (upgradeDirectory.files.Count() > 0)
                        {
                            doUpgrade = checkFilesMissing(hostDirectory, upgradeDirectory);
                            if (doUpgrade)
                            {
                                return RESPONSE_REBOOT;
                            }
                        }

                        if ((res = checkDirectoriesMissing(out doUpgrade, hostDirectory, upgradeDirectory)) < 0)
                        {
                            return this.Response;
                        }
                        if (doUpgrade)
                        {
                            return RESPONSE_REBOOT;
                        }
                        break;
                    }
                }
            }
            if (hostdirs < nrOfupgradeDirs)
            {//missing dir(s) on host
                doUpgrade = true;
            }
            return 0;
        }


        /// <summary>
        /// Returns true when at least one file in the upgrade folder has no same-named file in the
        /// host folder. For example, 10 upgrade files with 9 matches give true. During a
        /// language-only upgrade, folders outside LanguagePath report nothing missing.
        /// </summary>
        private bool checkFilesMissing(DirInfo hostFiles, DirInfo upgradeFiles)
        {
            bool fileIsMissing = false;
            int nrOfFilesUpgrade = upgradeFiles.files.Count();
            int nrOfCorrespondingFiles = 0;

            if (!upgradeFiles.dirInfo.FullName.Contains(LanguagePath) && !UpgradeSverkerSW)
            {
                //to be compatible with older versions of Host sw where language files were placed in a SW director
                return false;
            }
            foreach (FileInfo uFile in upgradeFiles.files)
            {
                string searchFileString = SDMemoryPath + "\\" + uFile.Name;
                foreach (FileInfo file in hostFiles.files)
                {
                    if (file.Name == uFile.Name)
                    {
                        nrOfCorrespondingFiles++;
                        break;
                    }
                }
            }

            if (nrOfCorrespondingFiles < nrOfFilesUpgrade)
            {
                fileIsMissing = true;
            }
            return fileIsMissing;
        }

        /// <summary>
        /// Reads the first line of each VERSION.TXT as a decimal number and compares them: 0 when
        /// equal, 1 when the upgrade is newer, -1 when older. A missing or non-numeric installed
        /// version counts as 0, so installed "105" against upgrade "110" gives 1, and a missing
        /// installed file against any positive upgrade version also gives 1. A non-numeric upgrade
        /// version also counts as 0.
        /// </summary>
        private int CompareHostVersions(string upgradeFile, string installedFile)
        {
            StreamReader readStream = new StreamReader(upgradeFile);
            StreamReader installedstream = null;
            int installedVersion = 0;
            int upgradeVersion = 0;


            if (File.Exists(installedFile))
            {
                installedstream = new StreamReader(installedFile);
                InstalledVerString = installedstream.ReadLine();
                try
                {
                    installedVersion = Convert.ToInt32(InstalledVerString);
                }
                catch
                {
                    installedVersion = 0;
                    InstalledVerString = "Unknown";
                }
                installedstream.Close();
            }
            else
            {
                InstalledVerString = "Unknown";
            }

            UpgradeVerString = readStream.ReadLine();
            try
            {
                upgradeVersion = Convert.ToInt32(UpgradeVerString);
            }
            catch
            {
                upgradeVersion = 0;
            }

            hmiMsg.sendStatus("Installed version = " + Convert.ToString(installedVersion));
            hmiMsg.sendStatus("Upgrade version = " + Convert.ToString(upgradeVersion));

            readStream.Close();

            if (upgradeVersion == installedVersion)
            {
                return 0; //same version already upgraded
            }
            else if (upgradeVersion > installedVersion)
            {
                return 1; //DO UPGRADE
            }
            else
            {
                return -1; //fail
            }

        }

        /// <summary>
        /// Creates \SDMemory\SVERKER_BACKUP_ with a yyyyMMdd_HHmmss timestamp and moves into it
        /// every top-level folder and file on the destination that also exists in the upgrade
        /// source. The later copy then writes into empty places. If nothing was moved, the empty
        /// backup folder is deleted again; otherwise read-only flags are cleared throughout the
        /// upgrade source tree. Any exception while creating or moving gives
        /// ERROR_CREATE_DIRECTORY.
        /// </summary>
        private int BackupSDMemeory(string upgradePath, string SDPath, StreamWriter logFile)
        {
            int res;
            DirInfo sdMemDirInfo = new DirInfo(SDPath);
            DirInfo upgradeDirInfo = new DirInfo(upgradePath);

            if (!upgradeDirInfo.Init())
            {
                return ERROR_SRC_DIRECTORY;
            }

            if (!sdMemDirInfo.Init())
            {
                return ERROR_INSTALL_DIRECTORY;
            }

            // The backup root is fixed to the SD memory root, so a language-only backup also lands
            // there and not under SDPath.
            string path = "\\SDMemory" + SverkerBackup;
            DateTime time = System.DateTime.Now;
            string timeString = time.ToString("yyyyMMdd_HHmmss");

            path = path + timeString;

            string finalPath = path;

            hmiMsg.sendStatus("Backing up Sverker 900");
            hmiMsg.sendStatus("  Backup path: " + finalPath);

            bool copiedFile = false;


            try
            {
                Directory.CreateDirectory(finalPath);

                foreach (DirectoryInfo dir in upgradeDirInfo.dirs)
                {
                    string dirName = dir.Name;
                    if (Directory.Exists(SDPath + "\\" + dirName))
                    {
                        finalPath = path + "\\" + dirName;
                        DirectoryInfo fileSource = new DirectoryInfo(SDPath + "\\" + dirName);
                        // These are moves, not copies, so after a successful backup the moved
                        // items are no longer at their original location.
                        fileSource.MoveTo(finalPath);
                        copiedFile = true;
                    }
                }

                foreach (FileInfo file in upgradeDirInfo.files)
                {
                    string fileName = file.Name;
                    if (File.Exists(SDPath + "\\" + fileName))
                    {
                        finalPath = path + "\\" + fileName;
                        FileInfo fileSource = new FileInfo(SDPath + "\\" + fileName);
                        fileSource.MoveTo(finalPath);
                        copiedFile = true;
                    }
                }

                if (!copiedFile)
                {
                    try
                    {
                        // finalPath still equals the backup folder here because no move changed
                        // it.
                        Directory.Delete(finalPath);
                    }
                    catch
                    {
                        hmiMsg.sendStatus("DirectoryName: " + finalPath);
                        res = ERROR_DELETE_DIRECTORY;
                        goto exit;
                    }
                }
                else
                {
                    this.SetFilesReadWrite(upgradeDirInfo);
                }
            }
            catch
            {
                hmiMsg.sendStatus("DirectoryName: " + finalPath);
                res = ERROR_CREATE_DIRECTORY;
                goto exit;
            }
            return RESPONSE_CONTINUE;

        exit:
            return res;
        }

        /// <summary>
        /// Recursively clears the ReadOnly attribute on every file of the tree. Subfolders whose
        /// listing cannot be initialised are skipped.
        /// </summary>
        void SetFilesReadWrite(DirInfo dirInfo)
        {
            foreach (FileInfo file in dirInfo.files)
            {
                if ((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    file.Attributes &= ~FileAttributes.ReadOnly;
                }
            }
            foreach (DirectoryInfo subDir in dirInfo.dirs)
            {
                DirInfo subDirInfo = new DirInfo(subDir.FullName);
                if (subDirInfo.Init())
                {
                    SetFilesReadWrite(subDirInfo);
                }
            }
        }

        /// <summary>
        /// Recursively copies a source tree into a destination that must already exist. Each file
        /// is deleted at the destination, copied with overwrite, made writable, logged and counted,
        /// and a progress report is sent. The first failed copy returns ERROR_COPY_FILE, a failed
        /// folder creation returns ERROR_CREATE_DIRECTORY, and any other result from a recursive
        /// call stops the walk and is returned. A folder without subfolders, or a call with
        /// recursion off, returns RESPONSE_CONTINUE.
        /// </summary>
        private int CopyFiles(string sourcePath, string destPath, StreamWriter logFile, bool rekursive, bool showProgress)
        {
            int res = RESPONSE_REBOOT;
            DirInfo sdMemDirInfo = new DirInfo(destPath);
            DirInfo upgradeDirInfo = new DirInfo(sourcePath);

            if (!upgradeDirInfo.Init())
            {
                return ERROR_SRC_DIRECTORY;
            }

            if (!sdMemDirInfo.Init())
            {
                return ERROR_INSTALL_DIRECTORY;
            }

            logFile.WriteLine("Copy files to " + destPath);
            logFile.Flush();

            string dest;
            if (upgradeDirInfo.NR_OF_FILES > 0)
            {
                foreach (FileInfo file in upgradeDirInfo.files)
                {
                    if (!LOG_FILE_NAME.Contains(file.Name))
                    {
                        dest = destPath + "\\" + file.Name;
                        try
                        {
                            // A failed delete is only reported; CopyTo with overwrite is still
                            // attempted on the existing file.
                            if (File.Exists(dest))
                            {
                                /* Delete the file before copy if it exists */
                                File.Delete(dest);
                            }
                        }
                        catch (Exception ex)
                        {
                            hmiMsg.sendStatus("FileName: " + dest + "," + ex.Message);
                        }

                        try
                        {
                            file.CopyTo(dest, true);
                            FileInfo dFile = new FileInfo(dest);
                            FileAttributes act = dFile.Attributes;
                            if ((dFile.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                dFile.Attributes &= ~FileAttributes.ReadOnly;
                            }
                            logFile.WriteLine("  " + dest);
                            logFile.Flush();
                            filesCopied++;
                            if (showProgress)
                            {
                                // The progress message carries the total, the running count and a
                                // 0, in that order.
                                List<uint> tmp = new List<uint>();
                                tmp.Add(totalSize);
                                tmp.Add(filesCopied);
                                tmp.Add(0);
                                hmiMsg.trxInfo(tmp);
                            }
                        }
                        catch (Exception ex)
                        {
                            hmiMsg.sendStatus("FileName: " + dest + "," + ex.Message);
                            res = ERROR_COPY_FILE;
                            goto exitCopy;
                        }
                    }
                }
            }
            if (upgradeDirInfo.NR_OF_SUBDIRECTORIES > 0 && rekursive != false)
            {
                foreach (DirectoryInfo subDir in upgradeDirInfo.dirs)
                {
                    // On a device whose OemInfo equals the string tested here, the zh-CHS and
                    // zh-CHT folders are not copied.
                    if ((LowLevel.SystemParameters.OemInfo == "emtrion DIMM-MX53") && ((subDir.Name == "zh-CHS") || (subDir.Name == "zh-CHT")))
                    {
                        continue;
                    }

                    try
                    {
                        if (!sdMemDirInfo.DirExists(subDir.Name))
                        {
                            Directory.CreateDirectory(destPath + "\\" + subDir.Name);
                        }
                    }
                    catch
                    {
                        hmiMsg.sendStatus("DirectoryName: " + destPath + "\\" + subDir.Name);
                        res = ERROR_CREATE_DIRECTORY;
                        goto exitCopy;
                    }

                    // Recursion stops at the first subfolder that does not come back with
                    // RESPONSE_CONTINUE, and that value is returned unchanged.
                    if ((res = CopyFiles(subDir.FullName, destPath + "\\" + subDir.Name, logFile, rekursive, showProgress)) != RESPONSE_CONTINUE)
                    {
                        goto exitCopy;
                    }
                }
            }
            else
            {
                res = RESPONSE_CONTINUE;
            }

        exitCopy:
            return res;
        }
    }
}
