/*
 * Shows voltage in panel A and current in panel B, each as a number followed by V or A and an AC
 * or DC suffix. UpdateValues fills both from a list of strings. The AC/DC choice is kept per
 * quantity as a byte, 0 meaning AC and any other value DC. ConfigUnitA, ConfigUnitB and
 * translateTexts rebuild the unit strings from that byte. The top labels carry only the captions
 * Voltage and Current, since the value written there is always empty.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;

namespace SuperSverker.hmi.applications
{
    //Fenomenometer-View
    public class MeasureView_A : MeasureViewBase
    {
        //Property strings
        private String str_propA_top;
        private String str_propA_bot;

        private String str_propB_top;
        private String str_propB_bot;

        private String str_unitA_top;
        private String str_unitA_bot;
        /// <summary>
        /// Base units are kept apart from the AC/DC suffix, so the full unit can be rebuilt when
        /// the suffix or the language changes.
        /// </summary>
        private String str_unitA_bot_base;
        private String str_unitB_top;
        private String str_unitB_bot;
        private String str_unitB_bot_base;
        /// <summary>
        /// Translated suffixes, reloaded by translateTexts.
        /// </summary>
        private String str_unit_DC;
        private String str_unit_AC;

        /// <summary>
        /// 0 selects AC; any other value selects DC.
        /// </summary>
        private Byte VoltageAcDc;
        private Byte CurrentAcDc;

        public MeasureView_A(int width, int height) : base(width, height)
        {
            // Runs after the base constructor, so timeInCycles and frequency are already loaded
            // when TimeValue is set to 0.
            InitComponents();
        }

        private void InitComponents()
        {
            // Init Properies
            this.TimeHeader = Languages.Translate.T("Ext. Timer");
            this.TimeValue = 0.0f;

            this.str_propA_top = Languages.Translate.T("Voltage ");
            this.str_unitA_top = "";
            this.str_propA_bot = "";
            this.str_unitA_bot_base = " V";
            this.str_unit_DC = Languages.Translate.T(" DC");
            this.str_unit_AC = Languages.Translate.T(" AC");
            this.VoltageAcDc = 0;
            // Starts with AC to match VoltageAcDc of 0; untranslated this gives " V AC".
            this.str_unitA_bot = (this.str_unitA_bot_base + this.str_unit_AC);

            this.str_propB_top = Languages.Translate.T("Current ");
            this.str_unitB_top = "";
            this.str_propB_bot = "";
            this.str_unitB_bot_base = " A";
            this.CurrentAcDc = 0;
            this.str_unitB_bot = (this.str_unitB_bot_base + this.str_unit_AC);

            // The prefix and unit strings must be set before these calls, because the setters join
            // them into the label text.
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
            this.str_propA_top = Languages.Translate.T("Voltage ");
            this.str_unit_DC = Languages.Translate.T(" DC");
            this.str_unit_AC = Languages.Translate.T(" AC");
            this.str_propB_top = Languages.Translate.T("Current ");
            this.PropertyATop = "";
            this.PropertyBTop = "";
            this.PropertyABottom = "---";
            // Shown values are reset to ---, so a new value must be set before measurements appear
            // again.
            this.PropertyBBottom = "---";

            // Rebuilds each unit from the stored type with the newly translated suffix.
            if (VoltageAcDc == 0)
            {
                this.str_unitA_bot = (this.str_unitA_bot_base + this.str_unit_AC);
            }
            else
            {
                this.str_unitA_bot = (this.str_unitA_bot_base + this.str_unit_DC);
            }

            if (CurrentAcDc == 0)
            {
                this.str_unitB_bot = (this.str_unitB_bot_base + this.str_unit_AC);
            }
            else
            {
                this.str_unitB_bot = (this.str_unitB_bot_base + this.str_unit_DC);
            }
        }

        /// <summary>
        /// Stores the type and returns the new unit, e.g. 1 gives " V DC" untranslated; the label
        /// keeps its old text until PropertyABottom is set again.
        /// </summary>
        public String ConfigUnitA(Byte AcDc)
        {
            this.VoltageAcDc = AcDc;
            if (AcDc == 0)
            {
                this.str_unitA_bot = (this.str_unitA_bot_base + this.str_unit_AC);
            }
            else
            {
                this.str_unitA_bot = (this.str_unitA_bot_base + this.str_unit_DC);
            }
            return this.str_unitA_bot;
        }

        public String ConfigUnitB(Byte AcDc)
        {
            this.CurrentAcDc = AcDc;
            if (AcDc == 0)
            {
                this.str_unitB_bot = (this.str_unitB_bot_base + this.str_unit_AC);
            }
            else
            {
                this.str_unitB_bot = (this.str_unitB_bot_base + this.str_unit_DC);
            }
            return this.str_unitB_bot;
        }

        public Byte VoltageType
        {
            get { return this.VoltageAcDc; }
            // Only stores the byte; the unit text follows it only through ConfigUnitA or
            // translateTexts.
            set { this.VoltageAcDc = value;}
        }

        public Byte CurrentType
        {
            get { return this.CurrentAcDc; }
            set { this.CurrentAcDc = value; }
        }

        /// <summary>
        /// Voltage and Current are aliases for the bottom labels of panels A and B.
        /// </summary>
        public String Voltage
        {
            get { return this.PropertyABottom; }
            set { this.PropertyABottom = value; }
        }

        public String Current
        {
            get { return this.PropertyBBottom; }
            set { this.PropertyBBottom = value; }
        }

        public override String PropertyATop
        {
            set 
            {
                // The top unit is empty, so the label shows the caption followed by whatever value
                // is passed.
                this.label_propA_top.Text = this.str_propA_top + value + this.str_unitA_top;
            }
            get
            {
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
                // Label text is the empty prefix, then the value, then the unit: "230.1" with AC
                // gives "230.1 V AC" untranslated.
                this.label_propA_bot.Text = this.str_propA_bot + value + this.str_unitA_bot;
            }
            get
            {
                // Removes the empty prefix and cuts at the first occurrence of the current unit,
                // so "230.1 V AC" gives "230.1"; the label must still contain the unit text in
                // force now.
                String myProp = this.label_propA_bot.Text.Remove(0, this.str_propA_bot.Length);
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
                String myProp = this.label_propB_bot.Text.Remove(0, this.str_propB_bot.Length);
                return (myProp.Substring(0, myProp.IndexOf(this.str_unitB_bot)));
            }
        }

        public override void UpdateValues(List<String> valuelist)
        {   //Values sent via P2P are String Arrays which contains Voltage and Current.
            //          Voltage     Current
            //Index     1           2

            this.Voltage = valuelist.ElementAt(1);
            // ElementAt needs at least three entries; entry 0 is not read here.
            this.Current = valuelist.ElementAt(2);
        }
    }
}
