using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SuperSverker.hmi.applications
{
    //Fenomenometer-View
    public class MeasureView_D : MeasureViewBase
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

        public MeasureView_D(int width, int height) : base(width, height)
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

            this.str_propA_top = Languages.Translate.T("U Freq ");
            // The top value is always set empty, so the top label shows the caption followed by
            // this single space.
            this.str_unitA_top = " ";
            // With a one-space prefix, Length - 1 is 0 in the bottom getters, so nothing is
            // removed before the cut at the unit.
            this.str_propA_bot = " ";
            this.str_unitA_bot = " Hz";

            this.str_propB_top = Languages.Translate.T("I Freq ");
            this.str_unitB_top = " ";
            this.str_propB_bot = " ";
            this.str_unitB_bot = " Hz";

            // Set after the prefix and unit strings, which the overridden setters read.
            this.PropertyATop = "";
            this.PropertyBTop = "";
            this.PropertyABottom = "---";
            this.PropertyBBottom = "---";
        }

        public void translateTexts()
        {
            // The header reads MCB mode when the setup reports that mode, otherwise Ext. Timer.
            this.TimeHeader = Utilities.CheckSetup_MCB_Mode() ?
                    Languages.Translate.T("MCB mode") :
                    Languages.Translate.T("Ext. Timer");
            // The captions are re-translated and the top labels rewritten with them; the bottom
            // labels keep their current values.
            this.str_propA_top = Languages.Translate.T("U Freq ");
            this.str_propB_top = Languages.Translate.T("I Freq ");
            this.PropertyATop = "";
            this.PropertyBTop = "";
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
                    //calculate cycles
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
                String myProp = this.label_propA_top.Text.Remove(0, this.str_propA_top.Length - 1);
                // The top value is empty, so the cut at the first space leaves an empty result.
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
                // Gives the label text " 50.00 Hz" for the value "50.00".
                this.label_propA_bot.Text = this.str_propA_bot + value + this.str_unitA_bot;
            }
            get
            {
                String myProp = this.label_propA_bot.Text.Remove(0, this.str_propA_bot.Length - 1);
                // " 50.00 Hz" is cut at the first " Hz", giving " 50.00" with its leading space.
                return (myProp.Substring(0, myProp.IndexOf(this.str_unitA_bot)));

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
