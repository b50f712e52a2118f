/*
 * Holds string constants that name four configuration file parts, an autoexec XML file, and the
 * element and attribute names for firmware and autoexec entries, plus a configuration file count.
 */
using System.Xml.XPath;
using AutoExec.Properties;
using Microsoft.Win32;

namespace AutoExec.Logic
{
    public class CONFIG_XML
    {
        public const string VG_CONFIG_FILE_PART = "VG_CONFIG";
        public const string CG_CONFIG_FILE_PART = "CG_CONFIG";
        public const string IO_CONFIG_FILE_PART = "IO_CONFIG";
        public const string BL_CONFIG_FILE_PART = "BL_CONFIG";
        public const string AUTOEXEC_CONFIG_FILE = "AUTOEXEC_XML";

        public const string FILE_START_ENTRY = "Sverker900";
        public const string FW_START_ENTRY = "FW";
        public const string FW_ROW_START = "FwDSP";
        public const string FW_COMPATIBLE = "FwCOMPATIBLE";
        public const string FW_FILE = "name";
        public const string FW_VER1 = "version1";
        public const string FW_VER2 = "version2";
        public const string FW_TYPE = "type";
        public const string FW_CRC = "CRC";

        public const string AUTOEXEC_START_ENTRY = "Autoexec";
        public const string AUTOEXEC_ROW_START_INSTALL = "Setup_install";
        public const string AUTOEXEC_ROW_START_BACKUP = "Setup_backup";
        public const string AUTOEXEC_ROW_START_FTP = "FTP";


        /// <summary>
        /// Equals the four *_CONFIG_FILE_PART names above: VG, CG, IO and BL.
        /// </summary>
        public const uint NR_OF_CONFIG_FILES = 4;
    }
}
