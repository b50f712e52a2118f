/*
 * Holds a configuration file's name, type, CRC and version texts; a new object starts with type
 * -1, CRC 0 and empty strings.
 */
using AutoExec.Logic;

namespace AutoExec.Logic {
    public class StatusConfInfo {
        public string confFileName;
        public int confType;
        public uint confCRC;
        public string confMajorVer;
        public string confMinorVer;

        public StatusConfInfo() {
            confFileName = "";
            confType = -1;
            confCRC = 0;
            confMajorVer = "";
            confMinorVer = "" ;

        }
    }
}
