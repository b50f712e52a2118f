/*
 * Shows impedance figures: R and X in Ohm in panel A, Z in Ohm and the angle Ø in degrees in panel
 * B, all starting as ---. Each setter builds the label text as prefix, value and unit, and each
 * getter strips them again. Only the time header is translated. UpdateValues leaves the labels as
 * they are, so they change only through the property setters.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SuperSverker.hmi.applications
{
    //Fenomenometer-View
    public class MeasureView_C : MeasureViewBase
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

        public MeasureView_C(int width, int height)
            : base(width, height)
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

            this.str_propA_top = "R  ";
            // Three of the four quantities share the unit " Ohm"; each getter cuts at the first
            // occurrence of its own unit.
            this.str_unitA_top = " Ohm";
            this.str_propA_bot = "X  ";
            this.str_unitA_bot = " Ohm";

            this.str_propB_top = "Z  ";
            this.str_unitB_top = " Ohm";
            // Same two-space layout as the other symbols.
            this.str_propB_bot = "Ø  ";
            this.str_unitB_bot = " °";

            this.PropertyATop = "---";
            this.PropertyBTop = "---";
            this.PropertyABottom = "---";
            this.PropertyBBottom = "---";
        }

        public void translateTexts()
        {
            // Only the time header is re-translated; the symbols and units stay fixed.
            this.TimeHeader = Utilities.CheckSetup_MCB_Mode() ?
                                Languages.Translate.T("MCB mode") :
                                Languages.Translate.T("Ext. Timer");
        }

        /// <summary>
        /// Same formatting as the base class: with timeInCycles true, the cycles from Utilities are
        /// shown with one decimal and " ccs".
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
                // Length - 1 keeps one space of the prefix: the label "R  12.5 Ohm" gives " 12.5".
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
                this.label_propA_bot.Text = this.str_propA_bot + value + this.str_unitA_bot;
            }
            get
            {
                String myProp = this.label_propA_bot.Text.Remove(0, this.str_propA_bot.Length - 1);
                // The label "X  3.0 Ohm" comes back as " 3.0".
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
                // The angle label "Ø  30.0 °" gives " 30.0", cut at the first " °".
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
