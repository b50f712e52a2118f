/*
 * Base for per-device calibration records. It holds the device name, the calibration date and time
 * and a firmware version string, and gives subclasses neutral virtual defaults to override for
 * their step logic. The constructor reads the stored calibration date and time and the major and
 * minor versions from the device through the shared CanOpenManager. SetCalibrationTime goes the
 * other way: it takes the local clock, encodes it as days and milliseconds since 1984-01-01 and
 * writes it to the device. deactivateGeneration undoes the outputs that a subclass's Generate
 * switches on.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using SverkerDLL.CANOpen;
using System.Linq;
using System.Threading;

namespace SuperSverker.hmi.tools.Calibration
{
    public class CalibrationData
    {
        #region Variables and Constants
        /// <summary>
        /// Whole days since 1984-01-01 00:00, as written by SetCalibrationTime and read back by
        /// GetCalibrationDateTime.
        /// </summary>
        private uint CalDate;
        /// <summary>
        /// Milliseconds into the calendar day, from 0 to 86,399,999; the day count lives only in
        /// CalDate.
        /// </summary>
        private uint CalDayTimeMs;
        /// <summary>
        /// These hold "yyyy-MM-dd" and "HH:mm:ss" text and stay null until a device read succeeds
        /// or SetCalibrationTime runs.
        /// </summary>
        public string CalDate_String;
        public string CalDayTimeMs_String;
        /// <summary>
        /// Four-character upper-case strings built by VersionToString; null until the matching
        /// version read succeeds.
        /// </summary>
        private string MajorVersionString;
        private string MinorVersionString;
        private bool calibrated;
        private bool stored;
        private string deviceName;
        private bool testReady;

        /// <summary>
        /// Native clock functions from coredll; both take the Systemtime struct by reference, so
        /// the native side fills or reads it in place.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetLocalTime")]
        private static extern bool SetLocalTime(ref Systemtime time);

        [DllImport("coredll.dll", EntryPoint = "GetLocalTime")]
        private static extern void GetLocalTime(ref Systemtime time);

        /// <summary>
        /// Two colour sets: the plain set for test steps and the *_CALIBRATION set for calibration
        /// steps. Subclass calculateError assigns OK_COLOR and ERROR_COLOR.
        /// </summary>
        public Color ERROR_COLOR = Color.Pink;
        public Color OK_COLOR = Color.Lime;
        public Color ONGOING_COLOR = Color.Orange;
        public Color PERFORMED_COLOR = Color.Yellow;
        public Color CLEARED_COLOR = Color.White;
        public Color ERROR_COLOR_CALIBRATION = Color.LightGray;
        public Color OK_COLOR_CALIBRATION = Color.LightGray;
        public Color ONGOING_COLOR_CALIBRATION = Color.LightBlue;
        public Color PERFORMED_COLOR_CALIBRATION = Color.LightGray;
        public Color CLEARED_COLOR_CALIBRATION = Color.White;
        /// <summary>
        /// Shared singletons, so every instance talks to the same bus manager and GPIO wrapper.
        /// </summary>
        public CanOpenManager canopen = CanOpenManager.Instance;
        public SverkerDLL.AccessWrapperGpio Gpio = SverkerDLL.AccessWrapperGpio.Instance;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public CalibrationData(string name)
        {
            stored = false;
            testReady = false;
            deviceName = name;
            GetCalibrationDateTime();
            // If the major version read fails, MajorVersionString stays null and VERSION_STRING
            // returns an empty string.
            GetGeneratorVersion();
        }

        #endregion

        #region CalibrationData methods

        /// <summary>
        /// The virtual members from here on return neutral placeholders (0, false, empty string,
        /// -1, 9999), so a device type overrides only what its calibration uses. A base instance
        /// reports zero or failure for the rest.
        /// </summary>
        public virtual double IncreaseValue(double value, int speed)
        {
            return 0;
        }

        public virtual double DecreaseValue(double value, int speed)
        {
            return 0;
        }

        public virtual bool RESULT_OK
        {
            get { return false; }
            set { }
        }

        public virtual bool CALIBRATION_PASSED
        {
            get { return false; }
        }

        public virtual bool PASSED
        {
            get { return false; }
        }

        public virtual void Initialize()
        {
        }

        public virtual int MAX_DIFF_DMM
        {
            get { return 0; }
        }

        public virtual Color BACK_GROUND_ERR
        {
            get { return Color.PaleTurquoise; }
        }

        public virtual int NUMBER_OF_FORMAT_DIGITS
        {
            get { return 0; }
        }

        public virtual int NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD
        {
            get { return 0; }
        }

        public virtual int VALUE_TO_SET
        {
            get { return 0; }
        }

        public virtual string ALLOWED_ERR_STRING_CONTROL
        {
            get { return ""; }
        }

        /// <summary>
        /// Reverses Generate. Control mode 0 is sent with the enable flag false, and after a 100 ms
        /// pause the device's GPIO line is set (Generate clears it). Finally worksheet 0 is
        /// activated. A device with no pin entry in SystemSettings skips only the GPIO step.
        /// </summary>
        public virtual void deactivateGeneration()
        {
            uint outputNumber;
            canopen.ActivateControlMode(NAME, 0, false);
            Thread.Sleep(100);
            if (SverkerDLL.SystemSettings.GpioPinNumber.TryGetValue(NAME, out outputNumber))
            {
                Gpio.SetOutput(outputNumber);
            }
            canopen.ActivateWorksheet(new List<string> { NAME }, 0);
        }

        /// <summary>
        /// Builds a DateTime from the native local clock fields, keeping milliseconds.
        /// </summary>
        public static DateTime GetSystemDate()
        {
            Systemtime time = new Systemtime();
            GetLocalTime(ref time);
            return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second, time.Milliseconds);
        }

        /// <summary>
        /// Stamps the calibration with the current local time, keeping the display strings and the
        /// encoded fields in step, then pushes the encoded values to the device.
        /// </summary>
        public void SetCalibrationTime()
        {
            Systemtime time = new Systemtime();
            GetLocalTime(ref time);
            DateTime now = new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second, time.Milliseconds);
            CalDate_String = now.ToString("yyyy-MM-dd");
            CalDayTimeMs_String = now.ToString("HH:mm:ss");
            DateTime epoch = new DateTime(1984, 1, 1, 0, 0, 0);
            // Example: now = 1984-01-02 01:00:00.250 gives a span of 1 day 01:00:00.250, so
            // CalDate = 1 and CalDayTimeMs = 250 + 3,600,000 = 3,600,250.
            TimeSpan span = now - epoch;
            CalDate = (uint)span.Days;
            // Uses the span's component fields, not TotalMilliseconds, so whole days are left out
            // and the result is the time of day.
            CalDayTimeMs = (uint)(span.Milliseconds + span.Seconds * 1000 + span.Minutes * 60 * 1000 + span.Hours * 3600 * 1000);
            CanOpenManager.Instance.SetCalibrationDateAndTime(NAME, CAL_DATE, CAL_DAY_TIME_MS);
        }

        public virtual string RANGE_1_LABEL
        {
            get { return ""; }
        }

        public virtual string RANGE_2_LABEL
        {
            get { return ""; }
        }

        public virtual int CURRENT_TEST
        {
            get { return -1; }
            set { }
        }

        public virtual bool ValueWhithinLimits(int value)
        {
            return false;
        }

        public virtual double calculateError(int measuredValue)
        {
            return -1;
        }

        public virtual double CalculateDeviation()
        {
            return 9999;
        }

        public virtual double calculateError(double measuredValue)
        {
            return -1;
        }

        public virtual bool ReadMeanValue(string device, out int value)
        {
            value = 0;
            return false;
        }

        public virtual bool WriteMeanValue(string device, int value)
        {
            return false;
        }

        public virtual void Generate()
        {
        }

        /// <summary>
        /// Divides by 1000 and rounds with Math.Round's default midpoint-to-even rule: 70,000 gives
        /// 70, 2,500 gives 2 and 3,500 gives 4.
        /// </summary>
        public virtual int ConvertValue(int value)
        {
            double converted = Convert.ToDouble(value);
            converted = Math.Round(converted / 1000, 0);
            return Convert.ToInt32(converted);
        }

        public virtual string GetManuallValueToDisplay()
        {
            return "";
        }

        public virtual bool CALIBRATED_VALUES_SET
        {
            get { return false; }
        }

        public virtual int MEASURED_VALUE
        {
            set { }
        }

        public virtual string VALUE_TO_DISPLAY
        {
            get { return "0"; }
        }

        public virtual int COARSE_VALUE_TO_SET
        {
            get { return 0; }
        }

        public virtual int FINE_VALUE_TO_SET
        {
            get { return 0; }
        }

        /// <summary>
        /// NAME is the key for every CanOpenManager call and for the GPIO pin lookup.
        /// </summary>
        public string NAME
        {
            get { return deviceName; }
        }

        public bool CALIBRATED
        {
            get { return calibrated; }
            set { calibrated = value; }
        }

        public bool TEST_READY
        {
            get { return testReady; }
            set { testReady = value; }
        }

        public bool STORED
        {
            get { return stored; }
            set { stored = value; }
        }

        public virtual int FINE_UPPER
        {
            get { return 0; }
        }

        public virtual int FINE_LOWER
        {
            get { return 0; }
        }

        public virtual int FINE_UPPER_NEG
        {
            get { return 0; }
        }

        public virtual int FINE_LOWER_NEG
        {
            get { return 0; }
        }

        public virtual int COARSE_UPPER
        {
            get { return 0; }
        }

        public virtual int COARSE_LOWER
        {
            get { return 0; }
        }

        public virtual int COARSE_UPPER_NEG
        {
            get { return 0; }
        }

        public virtual int COARSE_LOWER_NEG
        {
            get { return 0; }
        }

        public uint CAL_DATE
        {
            get { return CalDate; }
            set { CalDate = value; }
        }

        public uint CAL_DAY_TIME_MS
        {
            get { return CalDayTimeMs; }
            set { CalDayTimeMs = value; }
        }

        /// <summary>
        /// On a failed read the fields keep their current values and the strings are left
        /// unchanged. On success CalDayTimeMs_String becomes null if the device returned 0
        /// milliseconds, because TIME_STRING returns null for 0.
        /// </summary>
        public void GetCalibrationDateTime()
        {
            uint date = 0;
            uint dayTimeMs = 0;
            if (CanOpenManager.Instance.GetCalibrationDateAndTime(NAME, ref date, ref dayTimeMs))
            {
                CAL_DATE = date;
                CAL_DAY_TIME_MS = dayTimeMs;
                CalDate_String = CALDATE_STRING;
                CalDayTimeMs_String = TIME_STRING;
            }
        }

        /// <summary>
        /// Reads index 1 for the major version, then index 2 for the minor version only after the
        /// major read succeeds. A failed major read therefore leaves both strings null.
        /// </summary>
        private void GetGeneratorVersion()
        {
            uint version = 0;
            if (CanOpenManager.Instance.GetVersion(NAME, ref version, 1))
            {
                MAJOR_VERSION = version;
                if (CanOpenManager.Instance.GetVersion(NAME, ref version, 2))
                {
                    MINOR_VERSION = version;
                }
            }
        }

        /// <summary>
        /// Returns null when the millisecond count is 0. Otherwise it adds CalDate days and
        /// CalDayTimeMs milliseconds to 1984-01-01 and formats the clock time.
        /// </summary>
        public string TIME_STRING
        {
            get
            {
                if (CalDayTimeMs == 0)
                {
                    return null;
                }
                DateTime calTime = new DateTime(1984, 1, 1, 0, 0, 0);
                calTime = calTime.AddDays(CalDate);
                calTime = calTime.AddMilliseconds(CalDayTimeMs);
                return calTime.ToString("HH:mm:ss");
            }
        }

        /// <summary>
        /// Unlike TIME_STRING this never returns null; with both fields at 0 it gives "1984-01-01".
        /// </summary>
        public string CALDATE_STRING
        {
            get
            {
                DateTime calTime = new DateTime(1984, 1, 1, 0, 0, 0);
                calTime = calTime.AddDays(CalDate);
                calTime = calTime.AddMilliseconds(CalDayTimeMs);
                return calTime.ToString("yyyy-MM-dd");
            }
        }

        /// <summary>
        /// Write-only: the setter converts the raw word to text straight away.
        /// </summary>
        public uint MAJOR_VERSION
        {
            set
            {
                MajorVersionString = VersionToString(value).ToUpper();
            }
        }

        public uint MINOR_VERSION
        {
            set
            {
                MinorVersionString = VersionToString(value).ToUpper();
            }
        }

        /// <summary>
        /// Unpacks a 32-bit word into four characters, most significant byte first, so 0x41424344
        /// gives "ABCD". Zero bytes become '\0' characters and are kept, so the result is always
        /// four characters long.
        /// </summary>
        private static string VersionToString(uint version)
        {
            List<char> chars = new List<char>();
            chars.Add((char)((version >> 24) & 0xFF));
            chars.Add((char)((version >> 16) & 0xFF));
            chars.Add((char)((version >> 8) & 0xFF));
            chars.Add((char)(version & 0xFF));
            return new string(chars.ToArray());
        }

        /// <summary>
        /// A major string starting with R is returned alone; otherwise major and minor are joined
        /// with a dot. A null minor yields the major followed by a bare dot. Major is four
        /// characters whenever it is set, so Substring(0, 1) always has a character to read.
        /// </summary>
        public string VERSION_STRING
        {
            get
            {
                if (MajorVersionString == null)
                {
                    return string.Empty;
                }
                if (MajorVersionString.Substring(0, 1).Equals("R") || MajorVersionString.Substring(0, 1).Equals("r"))
                {
                    return MajorVersionString;
                }
                return MajorVersionString + "." + MinorVersionString;
            }
        }

        #endregion

        public enum CALIBRATION_STATE
        {
            STATE_CALIBRATE = 1,
            STATE_READ = 2
        }

        /// <summary>
        /// Field order and ushort widths match the Win32 SYSTEMTIME structure that GetLocalTime
        /// fills; reordering them would scramble the date.
        /// </summary>
        private struct Systemtime
        {
            public ushort Year;
            public ushort Month;
            public ushort DayOfWeek;
            public ushort Day;
            public ushort Hour;
            public ushort Minute;
            public ushort Second;
            public ushort Milliseconds;
        }
    }
}
