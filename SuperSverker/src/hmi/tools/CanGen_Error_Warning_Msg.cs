using System;
using System.Collections.Generic;
using System.Linq;


#region internal notes
/*
 * Internal Notes for how to use the class
 * 
 * 1. Create an instance of this class somewhere in you code
 * 2. use the funktion: GetWarningMsg
 *    It can take the following parameter sets as input:
 *    a). (int Severity, Dictionary<int, List<int>> ActiveErrorList, bool isNormalConfig_CG, bool isNormalConfig_VG)
 *        The dictionary is a list of all instances (int), and a list of errors caused by the different modules.
 *        (See the description of Dictionary in the msdn or in the online API)
 *    b). (int Severity, Dictionary<string, List<int>> ActiveErrorList, bool isNormalConfig_CG, bool isNormalConfig_VG)
 *        Instances: I1, I2, I3, U1, U2, U3, U4, IO
 * 3. Check if List == null OR list.Count == 0, if any warning message exist.
 * 
 *    Use this list as entry parameter to Form_GeneratorErrorWarningDisplay to display the warning message.
 * 
 * Function details:
 * The GetWarningMsg will return a list of all possible errors based on active errors.
 * The list is a set of unique errors with format: 
 * for example: I2: MAX POWER OR OPEN CIRCUIT.
 * This format identifies an unique error type to a module/channel.
 */
#endregion internal notes

namespace SuperSverker.hmi.tools
{
    /// <summary>
    /// Turns per-channel error cause codes into a list of unique display strings, grouped by the
    /// first three characters of each string.
    /// </summary>
    public class CanGen_Error_Warning_Msg
    {
        private ErrorWarningStrings CanErrStr;

        public CanGen_Error_Warning_Msg()
        {
            CanErrStr = new ErrorWarningStrings();
        }


        /// <summary>
        /// Converts instance numbers to channel names and delegates to the string overload.
        /// GetNodeName throws for numbers outside 0 to 9. Instances 0 and 8 map to null, and
        /// Dictionary.Add throws on a null key. Two instances with the same name would also throw
        /// on the duplicate key.
        /// </summary>
        public List<string> GetWarningMsg(int Severity, Dictionary<int, List<int>> ActiveErrorList, bool isNormalConfig_CG, bool isNormalConfig_VG)
        {
            Dictionary<string, List<int>> temp_ActiveErrorList = new Dictionary<string, List<int>>();
            ErrorWarningStrings ErrorStrings = new ErrorWarningStrings();
            string instanceName;

            //Convert Instance to string for future references.
            foreach (KeyValuePair<int, List<int>> entry in ActiveErrorList)
            {
                instanceName = ErrorStrings.GetNodeName(entry.Key);
                temp_ActiveErrorList.Add(instanceName, entry.Value);
            }

            return GetWarningMsg(Severity, temp_ActiveErrorList, isNormalConfig_CG, isNormalConfig_VG);
        }

        public List<string> GetWarningMsg(int Severity, Dictionary<string, List<int>> ActiveErrorList, bool isNormalConfig_CG, bool isNormalConfig_VG)
        {
            List<string> CanGenerror_Warning_list = new List<string>();

            string ErrType_Str, Instance_Str;
            bool StrExist;

            foreach (KeyValuePair<string, List<int>> entry in ActiveErrorList)
            {
                foreach (int errCause in entry.Value)
                {
                    Instance_Str = entry.Key;
                    ErrType_Str = CanErrStr.GetErrorString(Severity, Instance_Str, errCause, isNormalConfig_CG, isNormalConfig_VG);

                    // GetErrorString falls back to an UNKNOWN text, so an unmapped cause still
                    // yields an entry.
                    if (ErrType_Str != null)
                    {
                        // A linear search removes duplicates. When channel numbers are dropped, or
                        // for INPUT_POWER, several channels can yield the identical string, and it
                        // is listed once.
                        StrExist = false;

                        for (int i = 0; i < CanGenerror_Warning_list.Count; i++)
                        {
                            if (ErrType_Str.Equals(CanGenerror_Warning_list[i]))
                            {
                                StrExist = true;
                                break;
                            }
                        }

                        if (StrExist == false) //New string found.
                        {
                            //Arrange by module name
                            bool inserted = false;

                            // Inserts before the first entry whose first three characters compare
                            // equal or greater, so strings end up ordered by that prefix. A newer
                            // string goes ahead of older ones with the same prefix. For example,
                            // adding "I2: X" to ["U1: Y"] gives ["I2: X", "U1: Y"]. Substring(0,
                            // 3) throws for any string shorter than three characters.
                            for (int i = 0; i < CanGenerror_Warning_list.Count; i++)
                            {
                                int result = String.Compare(ErrType_Str.Substring(0, 3), CanGenerror_Warning_list.ElementAt(i).Substring(0, 3));
                                if (result <= 0)
                                {
                                    CanGenerror_Warning_list.Insert(i, ErrType_Str);
                                    inserted = true;
                                    break;
                                }
                            }
                            if (!inserted) CanGenerror_Warning_list.Add(ErrType_Str);
                        }
                    }
                }
            }
            return CanGenerror_Warning_list;
        }
    }

    public class ErrorWarningStrings
    {
        /// <summary>
        /// Replaces several current-generator causes when the current generators are not in normal
        /// configuration; see GetErrorString.
        /// </summary>
        private const string MAX_POWER_OPEN_CIRCUIT = "MAX POWER OR OPEN CIRCUIT";
        private const string CG_VOLTAGE_ERROR = "MAX POWER";

        public enum ERROR_CAUSE
        {
            ERROR_CAUSE_GENERIC = 0,    // Generic
            ERROR_CAUSE_CURRENT = 1,    // Max power
            ERROR_CAUSE_VOLTAGE = 2,    // Max power or external voltage
            ERROR_CAUSE_TEMPERATURE = 3,    // High temp
            ERROR_CAUSE_COMM = 4,    // Communication
            ERROR_CAUSE_DEV_SPECIFIC = 5,    // Device specific
            ERROR_CAUSE_RESERVED = 6,    // Reserved
            ERROR_CAUSE_MANUF_SPECIFIC = 7,    // Manufactor specific
            ERROR_CAUSE_LOAD_LIMIT = 8,    // Max power
            ERROR_CAUSE_UNCALIBRATED = 9,    // Uncalibrated
            ERROR_CAUSE_INPUT_POWER = 10,   // Max power or external voltage
            ERROR_CAUSE_AUTOZERO = 11,   // Autozero mesage
            ERROR_CAUSE_ILLEGAL_OPERATION = 12,   // Firmware or hardware fault, 
            ERROR_CAUSE_DISTORTION = 13,   // Distortion warning
            ERROR_CAUSE_OPEN_CIRCUIT = 14,   // Max power.. or disconnected cable
            ERROR_CAUSE_SHORT_CIRCUIT = 15,   // Output short circuit
            ERROR_CAUSE_ZC_CALCULATION = 16,   // Autozero calculation error. Not used.
            ERROR_CAUSE_SHUTDOWN = 17,   // Shutdown fault
            ERROR_CAUSE_UNSTABLE = 18,   // Generator is unstable
            ERROR_CAUSE_POWER_LIMIT = 19,   // Power Limit Exceeded
            ERROR_CAUSE_HARDWARE_FAILURE = 20,   // Hardware fault
            ERROR_CAUSE_UNSUPPORTED_MODE = 21,   // Unsupported mode
        }

        /// <summary>
        /// Indexed directly by cause code, with 33 slots. A null slot (16, and 22 to 32) makes
        /// IsValidCause false, so those codes are reported as UNKNOWN with the number. Entries are
        /// translated once, when the instance is created.
        /// </summary>
        private string[] ErrCause_NormalConfig = new string[33] { 
                Languages.Translate.T("GENERIC ERROR"),     // 00
                Languages.Translate.T(CG_VOLTAGE_ERROR),   // 01
                Languages.Translate.T("EXTERNAL VOLTAGE"),  // 02
                Languages.Translate.T("HIGH TEMPERATURE"),   // 03
                Languages.Translate.T("INTERNAL COMMUNICATION"),      // 04
                Languages.Translate.T("DEVICE SPECIFIC"),     // 05
                Languages.Translate.T("RESERVED"),   // 06
                Languages.Translate.T("MANUFACTURE SPECIFIC"),     // 07
                Languages.Translate.T(CG_VOLTAGE_ERROR),   // 08
                Languages.Translate.T("UNCALIBRATED"),      // 09
                Languages.Translate.T(CG_VOLTAGE_ERROR),      // 0a
                Languages.Translate.T("AUTOZERO"),     // 0b
                Languages.Translate.T("FIRMWARE FAULT"),  // 0c
                Languages.Translate.T("DISTORTION"),     // 0d
                Languages.Translate.T("OPEN CIRCUIT"),     // 0e
                Languages.Translate.T("SHORT CIRCUIT"),      // 0f
                null,      // 10
                Languages.Translate.T("SHUTDOWN  FAULT"),      // 11
                Languages.Translate.T("UNSTABLE"), // 12
                Languages.Translate.T("POWER LIMIT"), // 13
                Languages.Translate.T("HARDWARE FAULT"),   // 14
                "UNSUPPORTED MODE",            // 15
                null, null, null, null, null, null, null, null, null, null, null // 16 - 20
        };

        /// <summary>
        /// Indexed by instance number. Slots 0 and 8 have no name.
        /// </summary>
        private string[] NodeName = new string[10] {
        null,
        "I1",
        "I2",
        "I3",
        "U1",
        "U2",
        "U3",
        "U4",
        null,
        "IO",
        };

        /// <summary>
        /// Throws IndexOutOfRangeException for instances outside 0 to 9, and returns null for 0 and
        /// 8.
        /// </summary>
        public string GetNodeName(int instance)
        {
            return NodeName[instance];
        }

        /// <summary>
        /// True only for an index within the table whose slot is not null.
        /// </summary>
        public bool IsValidCause(int Cause)
        {
            if (Cause >= ErrCause_NormalConfig.Count() || Cause < 0)
                return false;
            else if (ErrCause_NormalConfig[Cause] != null)
                return true;

            return false;
        }

        /// <summary>
        /// Returns 1 for current channels I1 to I3, 2 for voltage channels U1 to U4, and 3 for
        /// anything else, including IO and unknown names.
        /// </summary>
        private int GetDevType(string deviceName)
        {
            switch (deviceName)
            {
                case "I1":
                case "I2":
                case "I3":
                    return 1;
                case "U1":
                case "U2":
                case "U3":
                case "U4":
                    return 2;
                default:
                    return 3;
            }
        }
        /// <summary>
        /// When a generator group is not in normal configuration, only the first letter is kept.
        /// For example, I2 becomes I, so the same cause on I1, I2 and I3 collapses into one
        /// message. Type 3 names are always kept whole. Only names of type 1 or 2 reach Substring,
        /// and those are at least one character long.
        /// </summary>
        private string GetGeneratorName(int devType, String name, bool isNormalCG, bool isNormalVG)
        {
            if ((isNormalCG && isNormalVG) || (devType.Equals(3)))
                return name;

            String Str1 = name.Substring(0, 1);

            //CurrentGenerators
            if (!isNormalCG && devType.Equals(1))
                return Str1; //(as in only use I in Error strings)

            //VoltageGenerators
            if (!isNormalVG && devType.Equals(2))
                return Str1; //(as in only use U in Error strings)

            else return name;
        }

        /// <summary>
        /// Returns "&lt;channel&gt;: &lt;text&gt;", except INPUT_POWER, which returns the text
        /// alone. The result is never null: unknown or unmapped causes give "UNKNOWN:
        /// &lt;number&gt;". For example, a current channel not in normal configuration with cause 8
        /// at severity 4 gives "I: MAX POWER OR OPEN CIRCUIT".
        /// </summary>
        public string GetErrorString(int Severity, string deviceName, int Cause, bool isNormalConfig_CG, bool isNormalConfig_VG)
        {
            int OutputDevType;

            string DevName;
            string ErrorStr = null;

            bool isValidCause = false;
            bool useDevNameForErrors = true;

            OutputDevType = GetDevType(deviceName);
            DevName = GetGeneratorName(OutputDevType, deviceName, isNormalConfig_CG, isNormalConfig_VG);

            // The assignment inside the condition is deliberate; the flag is read again below.
            if (isValidCause = IsValidCause(Cause))
            {
                switch ((ERROR_CAUSE)Cause)
                {
                    case ERROR_CAUSE.ERROR_CAUSE_LOAD_LIMIT:
                        if (OutputDevType.Equals(1) && !isNormalConfig_CG && Severity == 4)
                            ErrorStr = Languages.Translate.T(MAX_POWER_OPEN_CIRCUIT);
                        else
                            ErrorStr = ErrCause_NormalConfig[Cause];
                            break;
                        
                    case ERROR_CAUSE.ERROR_CAUSE_CURRENT:
                        if (OutputDevType.Equals(1) && !isNormalConfig_CG && Severity == 4)
                            ErrorStr = Languages.Translate.T(MAX_POWER_OPEN_CIRCUIT);
                        else
                            ErrorStr = ErrCause_NormalConfig[Cause];
                        break;

                     // Unlike the other cases, this one has no severity check. Every current
                     // channel shows MAX POWER, or the combined text when not in normal
                     // configuration, in place of EXTERNAL VOLTAGE.
                     case ERROR_CAUSE.ERROR_CAUSE_VOLTAGE:
                        if (OutputDevType.Equals(1) && !isNormalConfig_CG)
                            ErrorStr = Languages.Translate.T(MAX_POWER_OPEN_CIRCUIT);
                        else if (OutputDevType.Equals(1))
                            ErrorStr = Languages.Translate.T(CG_VOLTAGE_ERROR);
                        else
                            ErrorStr = ErrCause_NormalConfig[Cause];
                        break;

                    case ERROR_CAUSE.ERROR_CAUSE_INPUT_POWER:
                        if (OutputDevType.Equals(1) && !isNormalConfig_CG && Severity == 4)
                            ErrorStr = Languages.Translate.T(MAX_POWER_OPEN_CIRCUIT);
                        else
                            ErrorStr = ErrCause_NormalConfig[Cause];
                        // The channel prefix is left out, so this message appears once for all
                        // channels. Its first three characters come from the translated text
                        // alone, which decides where it is sorted in the list.
                        useDevNameForErrors = false;
                        break;

                    case ERROR_CAUSE.ERROR_CAUSE_OPEN_CIRCUIT:
                        if (OutputDevType.Equals(1) && !isNormalConfig_CG && Severity == 4) // open circuit
                            ErrorStr = Languages.Translate.T(MAX_POWER_OPEN_CIRCUIT);
                        else
                            ErrorStr = ErrCause_NormalConfig[Cause];
                        break;

                    default:
                        ErrorStr = ErrCause_NormalConfig[Cause];
                        break;
                }
            }

            if (!isValidCause || ErrorStr == null)
                ErrorStr = Languages.Translate.T("UNKNOWN") + ": " + Cause.ToString();

            if (useDevNameForErrors)
                return DevName + ": " + ErrorStr;
            else
                return ErrorStr;

        }
    }
}
