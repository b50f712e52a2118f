/*
 * Shows four power quantities under fixed symbol prefixes: S in VA and cosφ in panel A, P in W and
 * Q in var in panel B, all starting as ---. Each setter builds the label text as prefix, value and
 * unit, and each getter cuts the prefix and unit back off. Only the time header is translated.
 * UpdateValues leaves the labels as they are, so they change only through the property setters.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SuperSverker.hmi.applications
{
    //Fenomenometer-View
    public class MeasureView_B : MeasureViewBase
    {
        //Property strings
        private String str_propA_top;
        private String str_propA_bot;

        private String str_propB_top;
        private String str_propB_bot;

        private String str_unitA_top;
        private String str_unitA_bot;

        private String str_unitB_top;
        private String str_unitB_bot;

        public MeasureView_B(int width, int height) : base(width, height)
        {
            // Runs after the base constructor, so the shared time settings are loaded before
            // TimeValue is set.
            InitComponents();
        }

        private void InitComponents()
        {
            // Init Properies
            this.TimeHeader = Languages.Translate.T("Ext. Timer");
            this.TimeValue = 0.0f;

            // Two spaces separate each symbol from its value.
            this.str_propA_top = "S  ";
            this.str_unitA_top = " VA";
            this.str_propA_bot = "cosφ  ";
            // cosφ has no unit, and PropertyABottom leaves the unit out.
            this.str_unitA_bot = "";

            this.str_propB_top = "P  ";
            this.str_unitB_top = " W";
            this.str_propB_bot = "Q  ";
            this.str_unitB_bot = " var";

            this.PropertyATop = "---";
            this.PropertyBTop = "---";
            this.PropertyABottom = "---";
            this.PropertyBBottom = "---";
        }

        public void translateTexts()
        {
            // Only the time header is re-translated; the symbols and units are not passed through
            // the translator.
            this.TimeHeader = Utilities.CheckSetup_MCB_Mode() ?
                                Languages.Translate.T("MCB mode") :
                                Languages.Translate.T("Ext. Timer");
        }

        /// <summary>
        /// Same formatting as the base class, e.g. 0.5 with timeInCycles false shows 0.500 s.
        /// </summary>
        public override float TimeValue
        {
            set
            {
                timerValue = value;
                if (timeInCycles == true) //time to be shown in cycles
                {
                    this.label_timeValue.Text = Utilities.ConvTimer_float_s_To_float_ccs(value, frequency).ToString("F01") + " ccs";
                }
                else //time to be shown in seconds
                {
                    this.label_timeValue.Text = value.ToString("F03") + " s";
                }
            }
        }

        public override String PropertyATop
        {
            set
            {
                this.label_propA_top.Text = this.str_propA_top + value + this.str_unitA_top;
            }
            get
            {
                // Length - 1 keeps the last space of the prefix, so the label "S  12.0 VA" gives "
                // 12.0" with one leading space.
                String myProp = this.label_propA_top.Text.Remove(0, this.str_propA_top.Length - 1);
                return (myProp.Substring(0, myProp.IndexOf(this.str_unitA_top)));
            }
        }

        public override String PropertyBTop
        {
            set
            {
                this.label_propB_top.Text = this.str_propB_top + value + this.str_unitB_top;
            }
            get
            {
                String myProp = this.label_propB_top.Text.Remove(0, this.str_propB_top.Length - 1);
                return (myProp.Substring(0, myProp.IndexOf(this.str_unitB_top)));
            }
        }

        public override String PropertyABottom
        {
            set
            {
                // No unit is appended, because cosφ has none.
                this.label_propA_bot.Text = this.str_propA_bot + value;
            }
            get
            {
                // The unit here is empty, so the rest of the text is the value.
                return this.label_propA_bot.Text.Remove(0, this.str_propA_bot.Length - 1);
            }
        }

        public override String PropertyBBottom
        {
            set
            {
                this.label_propB_bot.Text = this.str_propB_bot + value + this.str_unitB_bot;
            }
            get
            {
                // The label "Q  5.0 var" comes back as " 5.0".
                String myProp = this.label_propB_bot.Text.Remove(0, this.str_propB_bot.Length - 1);
                return (myProp.Substring(0, myProp.IndexOf(this.str_unitB_bot)));
            }
        }

        /// <summary>
        /// Nothing is read from the list here.
        /// </summary>
        public override void UpdateValues(List<String> valuelist)
        {
        }
    }
}
