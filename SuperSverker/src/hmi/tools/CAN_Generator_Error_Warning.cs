using System.Collections.Generic;
using System;
using System.Linq;

using Languages;

namespace SuperSverker.hmi.tools
{
    public class Error_Warning_Msg
    {
        private Error_Warning_Strings CanErrStr;

        public Error_Warning_Msg()
        {
            CanErrStr = new Error_Warning_Strings();
        }

        /// <summary>
        /// Turns every (device, cause) pair into a message and drops exact duplicates. Messages are
        /// kept ordered by their first 3 characters only, and an equal prefix goes before the
        /// entries already there, so ties end up newest first.
        /// </summary>
        public List<string> GetWarningMsg(int Severity, Dictionary<string, List<int>> ActiveErrorList,
            bool isNormalConfig_CG, bool isNormalConfig_VG)
        {
            List<string> ErrList = new List<string>();
            foreach (KeyValuePair<string, List<int>> kvp in ActiveErrorList)
            {
                foreach (int Cause in kvp.Value)
                {
                    string str;
                    string name = kvp.Key;
                    str = CanErrStr.GetErrorString(Severity, name, Cause, isNormalConfig_CG, isNormalConfig_VG);
                    if (str != null)
                    {
                        bool alreadyAdded = false;
                        //Check if the error is already added to the list
                        foreach (string err in ErrList)
                        {
                            if (str.Equals(err))
                            {
                                alreadyAdded = true;
                                break;
                            }
                        }
                        if (!alreadyAdded)
                        {
                            bool added = false;
                            int i;
                            //Sort the list
                            for (i = 0; i < ErrList.Count; i++)
                            {
                                // Substring(0, 3) needs at least 3 characters. GetErrorString
                                // always returns a name, then ": ", then text, so a one-character
                                // name such as "I" gives "I: " as the key.
                                if (string.Compare(str.Substring(0, 3), ErrList.ElementAt(i).Substring(0, 3)) <= 0)
                                {
                                    ErrList.Insert(i, str);
                                    added = true;
                                    break;
                                }
                            }
                            if (!added)
                            {
                                ErrList.Add(str);
                            }
                        }
                    }
                }
            }
            return ErrList;
        }

    }

    public class Error_Warning_Strings
    {
        /*******************************************************************
         * Description: 
         * Error causes defined in the document: CAN ERROR STANDARDS REVISION 6
         *    ERROR_CAUSE_GENERIC         - 0, A generic error.
         *    ERROR_CAUSE_CURRENT         - 1, An error caused by the current, maybe max current limit has been reached.
         *    ERROR_CAUSE_VOLTAGE         - 2, An error caused by the voltage, maybe max voltage limit has been reached.
         *    ERROR_CAUSE_TEMPERATURE     - 3, An error caused by the heat sink temperature.
         *    ERROR_CAUSE_COMM            - 4, A communication error. 
         *    ERROR_CAUSE_DEV_SPECIFIC    - 5, A device specific error. 
         *    ERROR_CAUSE_RESERVED        - 6, Reserved for future use.
         *    ERROR_CAUSE_MANUF_SPECIFIC  - 7, A device specific error. See manual for details.
         *    ERROR_CAUSE_LOAD_LIMIT      - 8, Some kind of limit for the load has been reached.
         *    ERROR_CAUSE_UNCALIBRATED    - 9, Needs calibration.
         *    ERROR_CAUSE_INPUT_POWER     - 10, Input/mains power error (normally mains supply voltage out of range.)
         *    ERROR_CAUSE_AUTOZERO        - 11, Error has been cleared due to auto zero, no real error.
         *    ERROR_CAUSE_ILLEGAL_OPERATION - 12, Illegal operation. Either start, stop or set Control Mode error. Before deviceMode is 
         *                                        used, always ensure that the device state is READY.
         *    ERROR_CAUSE_DISTORTION        - 13, The device is in excessive warning level and limits the level further to avoid breakdown.
         *    ERROR_CAUSE_OPEN_CIRCUIT      - 14, Open circuit on the power output
         *    ERROR_CAUSE_SHORT_CIRCUIT     - 15, Short circuit on the power output
         *    ERROR_CAUSE_ZC_CALCULATION    - 16, Zero crossing calculation is impossible!
         *    ERROR_CAUSE_SHUTDOWN          - 17, Unable to shut down
         *    ERROR_CAUSE_UNSTABLE          - 18, Output is unstable, could not start for some reason.
         *    ERROR_CAUSE_POWER_LIMIT       - 19, Power limit has been reached.
         *    ERROR_CAUSE_HARDWARE_FAILURE  - 20, Hardware failure, like out of NVRAM memory or bad communication to chips.
         *    ERROR_CAUSE_UNSUPPORTED_MODE  - 21, Unsupported mode, like DC start with ZC calculation.
         *    ERROR_CAUSE_BIAS              - 22, Error code for bias error
         *    ERROR_CAUSE_INVALID_CCMODE_USE - 23, Error code for analog/pwm start attempted while in CC(current) mode.
         ********************************************************************/
        public enum ERROR_CAUSE
        {
            ERROR_CAUSE_GENERIC = 0,
            ERROR_CAUSE_CURRENT = 1,
            ERROR_CAUSE_VOLTAGE = 2,
            ERROR_CAUSE_TEMPERATURE = 3,
            ERROR_CAUSE_COMM = 4,
            ERROR_CAUSE_DEV_SPECIFIC = 5,
            ERROR_CAUSE_RESERVED = 6,
            ERROR_CAUSE_MANUF_SPECIFIC = 7,
            ERROR_CAUSE_LOAD_LIMIT = 8,
            ERROR_CAUSE_UNCALIBRATED = 9,
            ERROR_CAUSE_INPUT_POWER = 10,
            ERROR_CAUSE_AUTOZERO = 11,
            ERROR_CAUSE_ILLEGAL_OPERATION = 12,
            ERROR_CAUSE_DISTORTION = 13,
            ERROR_CAUSE_OPEN_CIRCUIT = 14,
            ERROR_CAUSE_SHORT_CIRCUIT = 15,
            ERROR_CAUSE_ZC_CALCULATION = 16,
            ERROR_CAUSE_SHUTDOWN = 17,
            ERROR_CAUSE_UNSTABLE = 18,
            ERROR_CAUSE_POWER_LIMIT = 19,
            ERROR_CAUSE_HARDWARE_FAILURE = 20,
            ERROR_CAUSE_UNSUPPORTED_MODE = 21,
            ERROR_CAUSE_BIAS = 22,
            ERROR_CAUSE_INVALID_CCMODE_USE = 23,
        }

        
        //Device names HUGH
        //DCL
        const string NAME_I1 = "I1";
        const string NAME_I2 = "I2";
        const string NAME_I3 = "I3";

        //DML or VG
        const string NAME_U1 = "U1";
        const string NAME_U2 = "U2";
        const string NAME_U3 = "U3";
        const string NAME_U4 = "U4";

        //Custom Generator name
        const string MAX_POWER_OPEN_CIRCUIT = "MAX POWER OR OPEN CIRCUIT";
        const string CG_VOLTAGE_ERROR = "MAX POWER";

        /// <summary>
        /// Indexed by ERROR_CAUSE. Only 0 to 23 are filled, and slots 24 to 32 stay null.
        /// IsValidCause treats a null slot as an unknown cause.
        /// </summary>
        string[] ErrCause_NormalConfig = new string[33];

        /// <summary>
        /// Indexed by device instance. Slots 0 and 8 are null, and an index above 9 throws.
        /// </summary>
        private string[] NodeName = new string[10];

        public Error_Warning_Strings()
        {
            NodeName[0] = null;
            NodeName[1] = NAME_I1;
            NodeName[2] = NAME_I2;
            NodeName[3] = NAME_I3;
            NodeName[4] = NAME_U1;
            NodeName[5] = NAME_U2;
            NodeName[6] = NAME_U3;
            NodeName[7] = NAME_U4;
            NodeName[8] = null;
            NodeName[9] = "IO";

            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_GENERIC] = Translate.T("GENERIC ERROR"); // 0
            // The current, load-limit and input-power causes all show the same "MAX POWER" text.
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_CURRENT] = Translate.T(CG_VOLTAGE_ERROR);
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_VOLTAGE] = Translate.T("EXTERNAL VOLTAGE");
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_TEMPERATURE] = Translate.T("HIGH TEMPERATURE"); // 3
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_COMM] = Translate.T("INTERNAL COMMUNICATION");
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_DEV_SPECIFIC] = Translate.T("DEVICE SPECIFIC");
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_RESERVED] = Translate.T("RESERVED");
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_MANUF_SPECIFIC] = Translate.T("MANUFACTURE SPECIFIC");
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_LOAD_LIMIT] = Translate.T(CG_VOLTAGE_ERROR);
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_UNCALIBRATED] = Translate.T("UNCALIBRATED"); //9
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_INPUT_POWER] = Translate.T(CG_VOLTAGE_ERROR);
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_AUTOZERO] = Translate.T("AUTOZERO");
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_ILLEGAL_OPERATION] = Translate.T("FIRMWARE FAULT"); //12
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_DISTORTION] = Translate.T("DISTORTION");
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_OPEN_CIRCUIT] = Translate.T("OPEN CIRCUIT");
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_SHORT_CIRCUIT] = Translate.T("SHORT CIRCUIT"); //15
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_ZC_CALCULATION] = null;
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_SHUTDOWN] = Translate.T("SHUTDOWN  FAULT");
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_UNSTABLE] = Translate.T("UNSTABLE");
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_POWER_LIMIT] = Translate.T("POWER LIMIT");
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_HARDWARE_FAILURE] = Translate.T("HARDWARE FAULT"); // 20
            // This one entry is not passed through Translate.T, so it always shows in English.
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_UNSUPPORTED_MODE] = "UNSUPPORTED MODE"; //21
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_BIAS] = null;
            ErrCause_NormalConfig[(int)ERROR_CAUSE.ERROR_CAUSE_INVALID_CCMODE_USE] = Translate.T("INVALID CC MODE USE"); //23
        }

        public string GetNodeName(int instance)
        {
            return NodeName[instance];
        }

        public bool IsValidCause(Int32 Cause)
        {
            if (Cause >= ErrCause_NormalConfig.Count() || Cause < 0)
            {
                return false;
            }
            else if (ErrCause_NormalConfig[Cause] != null)
            {
                return true;
            }

            return false;
        }

        private int GetDevType(string deviceName)
        {
            switch (deviceName)
            {
                case NAME_I1:
                case NAME_I2:
                case NAME_I3:
                    return 1; //Current generator (DCL)
                case NAME_U1:
                case NAME_U2:
                case NAME_U3:
                case NAME_U4:
                    return 2; //Voltage Generator (VG or DML)
                default:
                    return 3; //Device Instance is not Hugh (IO, NODE instance)
            }
        }

        /// <summary>
        /// Shortens a generator name to its first letter only when its kind, current or voltage, is
        /// not in normal configuration. "I2" becomes "I", while IO and other names are never
        /// shortened.
        /// </summary>
        private string GetGeneratorName(int devType, string name, bool isNormalCG, bool isNormalVG)
        {
            if (isNormalCG && isNormalVG || devType.Equals(3))
            {
                return name;
            }
            string GeneratorInstance = name.Substring(0, 1);
            if (!isNormalCG && devType.Equals(1))
            {
                return GeneratorInstance;
            }
            if (!isNormalVG && devType.Equals(2))
            {
                return GeneratorInstance;
            }
            return name;
        }

        /// <summary>
        /// Returns the text as "name: message" and never returns null. An unknown or empty cause
        /// gives "UNKNOWN: &lt;number&gt;", for example "U1: UNKNOWN: 16" for the zero-crossing
        /// cause.
        /// </summary>
        public string GetErrorString(int Severity, string deviceName, Int32 Cause, bool isNormalConfig_CG, bool isNormalConfig_VG)
        {
            int devType = GetDevType(deviceName);
            string name = GetGeneratorName(devType, deviceName, isNormalConfig_CG, isNormalConfig_VG);
            string retStr = null;
            bool validCause = false;
            // Deliberate assignment. validCause keeps the result for the fallback check after the
            // switch.
            if (validCause = IsValidCause(Cause))
            {
                switch (Cause)
                {
                    case (int)ERROR_CAUSE.ERROR_CAUSE_LOAD_LIMIT: // 8
                        if (devType.Equals(1) && !isNormalConfig_CG && (Severity == 4))
                        {
                            retStr = Translate.T(MAX_POWER_OPEN_CIRCUIT);
                        }
                        else
                        {
                            retStr = ErrCause_NormalConfig[Cause];
                        }
                        break;
                    case (int)ERROR_CAUSE.ERROR_CAUSE_CURRENT: // 1
                        if (devType.Equals(1) && !isNormalConfig_CG && (Severity == 4))
                        {
                            retStr = Translate.T(MAX_POWER_OPEN_CIRCUIT);
                        }
                        else
                        {
                            retStr = ErrCause_NormalConfig[Cause];
                        }
                        break;
                    case (int)ERROR_CAUSE.ERROR_CAUSE_VOLTAGE: // 2
                        // Unlike the other special cases, the voltage cause on a current generator
                        // does not depend on Severity. In normal configuration it still shows the
                        // "MAX POWER" text instead of "EXTERNAL VOLTAGE".
                        if (devType.Equals(1) && !isNormalConfig_CG)
                        {
                            retStr = Translate.T(MAX_POWER_OPEN_CIRCUIT);
                        }
                        else if (devType.Equals(1))
                        {
                            retStr = Translate.T(CG_VOLTAGE_ERROR);
                        }
                        else
                        {
                            retStr = ErrCause_NormalConfig[Cause];
                        }
                        break;
                    case (int)ERROR_CAUSE.ERROR_CAUSE_INPUT_POWER: // 10
                        if (devType.Equals(1) && !isNormalConfig_CG && (Severity == 4))
                        {
                            retStr = Translate.T(MAX_POWER_OPEN_CIRCUIT);
                        }
                        else
                        {
                            retStr = ErrCause_NormalConfig[Cause];
                        }
                        break;
                    case (int)ERROR_CAUSE.ERROR_CAUSE_OPEN_CIRCUIT:
                        if (devType.Equals(1) && !isNormalConfig_CG && (Severity == 4))
                        {
                            retStr = Translate.T(MAX_POWER_OPEN_CIRCUIT);
                        }
                        else
                        {
                            retStr = ErrCause_NormalConfig[Cause];
                        }
                        break;

                    default:
                        retStr = ErrCause_NormalConfig[Cause];
                        break;
                }
            }
            if (!validCause || retStr == null)
            {
                retStr = Translate.T("UNKNOWN") + ": " + Cause.ToString();
            }

            return (name + ": " + retStr);
        }
    }
}
