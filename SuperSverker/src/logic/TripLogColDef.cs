/*
 * Describes one trip-log column: its field type, header label, width and visibility, and how raw
 * values of that type become display text. Unit maps the type to a suffix and reads system
 * settings only for time columns. One DataToString overload formats a single value, where -1 or a
 * negative time shows as "---". The other compares a current value with a previous one, as a
 * difference or as a ratio, and gives an empty string when nothing changed.
 */
using System;
using System.Linq;
using SverkerDLL;
using System.Windows.Forms;

namespace SuperSverker.logic
{
    /// <summary>
    /// 'TripLogColDef' is used in 'TripLog'.
    /// </summary>
    class TripLogColDef
    {
        /// <summary>
        /// Columns start visible. Type and Label are fixed after construction, while Visible and
        /// Width can change.
        /// </summary>
        public TripLogColDef(TRIP_LOG_FIELD_TYPE type, string label, int width)
        {
            Type = type;
            Label = label;
            
            Visible = true;
            Width = width;
        }

        public bool Visible { get; set; }
        public TRIP_LOG_FIELD_TYPE Type { get; private set; }
        public string Label { get; private set; }
        public int Width { get; set; }

        /// <summary>
        /// Types with no listed unit, such as State or BI, give an empty suffix.
        /// </summary>
        public string Unit 
        { 
            get 
            {
                switch (Type)
                { 
                    case TRIP_LOG_FIELD_TYPE.Current: 
                        return "A";
                    case TRIP_LOG_FIELD_TYPE.CurrentDC: 
                        return "A DC";
                    case TRIP_LOG_FIELD_TYPE.Frequency: 
                        return "Hz";
                    case TRIP_LOG_FIELD_TYPE.Phase: 
                        return "°";
                    case TRIP_LOG_FIELD_TYPE.Voltage: 
                        return "V";
                    case TRIP_LOG_FIELD_TYPE.VoltageDC: 
                        return "V DC";
                    case TRIP_LOG_FIELD_TYPE.Time:
                        // SYSTEM_SETTINGS is loaded again through Reg2val on every read, so a
                        // changed TimeInCycles takes effect at once: 0 gives "ms", any other value
                        // "ccs".
                        SYSTEM_SETTINGS regControl = new SYSTEM_SETTINGS();
                        regControl.Reg2val("SOFTWARE\\Sverker900");
                        if (regControl.TimeInCycles == 0)
                            return "ms";
                        else
                            return "ccs";
                    default: 
                        return "";
                }
            }
        }

        /// <summary>
        /// Function converts an object to a string. 
        /// Decimals etc are also applied.
        /// </summary>
        /// <param name="data">Labels are represented as a int values.</param>
        /// <returns></returns>
        public string DataToString(object data)
        {
            if (data == null)
                return "";

            if (Type == TRIP_LOG_FIELD_TYPE.Current ||
                Type == TRIP_LOG_FIELD_TYPE.CurrentDC ||
                Type == TRIP_LOG_FIELD_TYPE.Frequency ||
                Type == TRIP_LOG_FIELD_TYPE.Phase ||
                Type == TRIP_LOG_FIELD_TYPE.Voltage ||
                Type == TRIP_LOG_FIELD_TYPE.VoltageDC)
            {
                if (Type == TRIP_LOG_FIELD_TYPE.Current || Type == TRIP_LOG_FIELD_TYPE.CurrentDC)
                {
                    // Currents and voltages arrive as boxed ints scaled by 1000, and unboxing with
                    // (int) throws InvalidCastException for any other boxed type. For example,
                    // 12346 prints as "12.346", with the current culture's decimal separator.
                    if ((int)data == -1)
                        return "---";

                    double val = Convert.ToDouble(data);
                    double tmp = val / 1000;

                    return tmp.ToString("F3");
                    
                }
                else if (Type == TRIP_LOG_FIELD_TYPE.Frequency)
                {
                    if ((int)data == -1)
                        return "---";

                    // Frequency and phase hand the raw int to the Utilities helpers, without the
                    // division by 1000.
                    return Utilities.Round_Freq_ToString((int)data);                    
                }
                else if (Type == TRIP_LOG_FIELD_TYPE.Voltage || Type == TRIP_LOG_FIELD_TYPE.VoltageDC)
                {
                    if ((int)data == -1)
                        return "---";

                    double val = Convert.ToDouble(data);
                    double tmp = val / 1000;

                    // Two decimals, so 12346 prints as "12.35".
                    return tmp.ToString("F2");
                }
                else if (Type == TRIP_LOG_FIELD_TYPE.Phase)
                {
                    if ((int)data == -1)
                        return "---";

                    return Utilities.Round_Phase_ToString((int)data);                   
                }
            }
            else if (Type == TRIP_LOG_FIELD_TYPE.Time)
            {
                // Time accepts int, double or float. An int of -1 or any negative double or float
                // shows "---", a double of 12.34 gives "12.3", and other numeric types fall
                // through to data.ToString().
                if (data is int)
                {
                    if ((int)data == -1)
                        return "---";

                    return ((int)data).ToString();
                }
                else if (data is double)
                {
                    if ((double)data < 0)
                        return "---";
                    else
                        return ((double)data).ToString("F1");
                }
                else if (data is float)
                {
                    if ((float)data < 0)
                        return "---";
                    else
                        return ((float)data).ToString("F1");
                }
            }
            else if (Type == TRIP_LOG_FIELD_TYPE.State)
            {
                int val;

                // Anything that is not int, uint or ushort is unboxed as short, which throws for
                // other types. A uint above int.MaxValue makes Convert.ToInt32 throw
                // OverflowException.
                if (data is int)
                    val = (int)data;
                else if (data is uint)
                    val = Convert.ToInt32((uint)data);
                else if (data is ushort)
                    val = Convert.ToInt32((ushort)data);
                else
                    val = Convert.ToInt32((short)data);

                // The number indexes the shared TripLog._stateConvertionList. If the list is null
                // or the index lies outside it, the number itself is shown, so 7 with a five-entry
                // list gives "7".
                if (TripLog._stateConvertionList != null && val >= 0 && val < TripLog._stateConvertionList.Count)
                {
                    return TripLog._stateConvertionList[val];
                }
                else
                {
                    return val.ToString();
                }
            }
            else if (Type == TRIP_LOG_FIELD_TYPE.BI)
            {
                string str = "";
                int val;

                // A string is shown unchanged. An int is read as a bit mask in which only bits 1
                // to 4 count, so 22 (binary 10110) gives "1,2,4" and 1 gives "".
                if (data is string)
                {
                    str = Convert.ToString(data);
                }
                else
                {
                    val = (int)data;

                    for (int i = 1; i < 5; i++)
                    {
                        int tmp_val = 1 << i;

                        if ((tmp_val & val) == tmp_val)
                        {
                            if (str != "")
                                str += ",";

                            str += Convert.ToString(i);
                        }
                    }
                }

                return str;
            }            

            return data.ToString();
        }

        /// <summary>
        /// Function converts two objects to a string. 
        /// Decimals etc are also applied.
        /// </summary>
        /// <param name="currData"></param>
        /// <param name="prevData"></param>
        /// <param name="ratio">if true, data is divided</param>
        /// <returns></returns>
        public string DataToString(object currData, object prevData, bool ratio)
        {
            // A missing value gives an empty cell, and so does any type other than the six
            // measured ones.
            if (currData == null || prevData == null)
                return "";

            if (Type == TRIP_LOG_FIELD_TYPE.Current ||
                Type == TRIP_LOG_FIELD_TYPE.CurrentDC ||
                Type == TRIP_LOG_FIELD_TYPE.Frequency ||
                Type == TRIP_LOG_FIELD_TYPE.Phase ||
                Type == TRIP_LOG_FIELD_TYPE.Voltage ||
                Type == TRIP_LOG_FIELD_TYPE.VoltageDC)
            {
                // Ratio mode covers currents and voltages only; frequency and phase fall through
                // to the final empty string. The ratio is current over previous, so 1500 over 1000
                // gives "1.500". It stays empty when the two values are equal or either is zero,
                // which also avoids a division by zero.
                if (ratio)
                {
                    if (Type == TRIP_LOG_FIELD_TYPE.Current || Type == TRIP_LOG_FIELD_TYPE.CurrentDC ||
                        Type == TRIP_LOG_FIELD_TYPE.Voltage || Type == TRIP_LOG_FIELD_TYPE.VoltageDC)
                    {
                        string str = "";

                        if ((int)prevData != (int)currData && (int)prevData != 0 && (int)currData != 0)
                        {
                            double current = Convert.ToDouble((int)currData);
                            double previous = Convert.ToDouble((int)prevData);

                            double ratio1 = current / previous;

                            str = ratio1.ToString("F3");
                        }

                        return str;
                    }
                }
                else
                {
                    // A zero difference gives an empty string, so only changes show. For a
                    // current, 2500 minus 1000 gives "1.500". Frequency and phase pass the raw
                    // difference to the Utilities rounding.
                    int diff = (int)currData - (int)prevData;

                    if (diff != 0)
                    {
                        double tmp = ((double)diff) / 1000;

                        if (Type == TRIP_LOG_FIELD_TYPE.Current || Type == TRIP_LOG_FIELD_TYPE.CurrentDC)
                        {
                            return tmp.ToString("F3");
                        }
                        else if (Type == TRIP_LOG_FIELD_TYPE.Frequency)
                        {
                            return Utilities.Round_Freq(diff).ToString();
                        }
                        else if (Type == TRIP_LOG_FIELD_TYPE.Voltage || Type == TRIP_LOG_FIELD_TYPE.VoltageDC)
                        {
                            return tmp.ToString("F2");
                        }
                        else if (Type == TRIP_LOG_FIELD_TYPE.Phase)
                        {
                            return Utilities.Round_Phase(diff).ToString();
                        }
                    }

                    return "";
                }
            }

            return "";
        }
    }
}
