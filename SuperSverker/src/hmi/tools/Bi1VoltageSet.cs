/*
 * Lets the user edit a binary input's voltage threshold and hysteresis in whole volts, while
 * BI_SETUP holds both limits in millivolts. The constructor converts the setup into two values:
 * the high threshold, and the gap between the high and low thresholds. Each button opens a modal
 * keypad. The shared keypad handler writes into the slot chosen by index, and the button text is
 * refreshed once the dialog closes. Confirming converts the two values back to millivolts, writes
 * them into BI_Setup, sets updated and closes the parent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SverkerDLL;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.buttons.Confirmation;
using SuperSverker.hmi.tools.Keypad;
using SuperSverker.hmi.tools.Keypad.Type;

namespace SuperSverker.hmi.tools
{
    public class Bi1VoltageSet : System.Windows.Forms.UserControl
    {
        #region FIELD

        public SverkerDLL.BI_SETUP BI_Setup;

        /// <summary>
        /// Slot indexes into threshold_v, also stored in index to route keypad results.
        /// </summary>
        const int HTV = 0;
        const int LTV = 1;

        /// <summary>
        /// Slot HTV holds the high threshold in volts. Slot LTV holds the difference between the
        /// high and low thresholds in volts, not the low threshold itself.
        /// </summary>
        private float[] threshold_v;
        /// <summary>
        /// Tells EventListener_KeypadConfirm which slot to overwrite. It must be set before
        /// ShowDialog, because the handler fires while the modal keypad is open.
        /// </summary>
        private int index = 0;

        /// <summary>
        /// Set to true only by the confirm button, so callers can tell a confirmed edit from a
        /// closed dialog.
        /// </summary>
        public bool updated = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button HTV_bt;
        private System.Windows.Forms.Button LTV_bt;
        private System.Windows.Forms.PictureBox pictureBoxThreshold;
        private System.Windows.Forms.PictureBox pictureBoxHysteresis;
        private ConfirmButton Confirmation;
        #endregion

        #region CONSTRUCT

        public Bi1VoltageSet(SverkerDLL.BI_SETUP biSetup)
        {
            InitializeComponent();

            threshold_v = new float[2];
            BI_Setup = biSetup;

            threshold_v[HTV] = BI_Setup.HT_Voltage / 1000f;
            // Example: HT_Voltage 24000 and LT_Voltage 20000 give 24 in slot HTV and 4 in slot
            // LTV.
            threshold_v[LTV] = (BI_Setup.HT_Voltage - BI_Setup.LT_Voltage) / 1000f;

            // "F0" shows the value rounded to a whole number with no decimals.
            HTV_bt.Text = threshold_v[HTV].ToString("F0");
            LTV_bt.Text = threshold_v[LTV].ToString("F0");
        }
        #endregion

        #region EVENT HANDLER

        private void OnHTV_Click(object sender, EventArgs e)
        {
            GenericToolsForm<KeypadUi> form = new GenericToolsForm<KeypadUi>(new KeypadUi(Languages.Translate.T("Threshold voltage"),
                                                                            new Bi1VoltageType(240, 240, 5, 5),
                                                                            threshold_v[HTV].ToString()));
            // The handler updates threshold_v while the dialog is open; the lines after ShowDialog
            // only read the result.
            form.Child.KeypadConfirmHandler += new NumericalKeypadEventHandler(EventListener_KeypadConfirm);

            index = HTV;
            form.ShowDialog();

            HTV_bt.Text = threshold_v[HTV].ToString("F0");
            // Convert.ToInt32 on a float rounds to the nearest integer, with halves going to the
            // even number, rather than truncating.
            int ht_v = System.Convert.ToInt32(threshold_v[HTV]);
            int lt_v = System.Convert.ToInt32(threshold_v[LTV]);
            int Hysteresis = ht_v - lt_v;

            // Subtracts the second value from the threshold and keeps that result at 3 or more by
            // lowering the second value. Example: threshold 5 and second value 4 give 1, so the
            // second value becomes 5 − 3 = 2.
            if( Hysteresis < 3 )
            {
                Hysteresis = 3;
                lt_v = ht_v - Hysteresis;
                threshold_v[LTV] = (int)System.Convert.ToDouble(lt_v);
                LTV_bt.Text = threshold_v[LTV].ToString("F0");
            }
        }

        private void OnLTV_Click(object sender, EventArgs e)
        {
            // The new threshold minus 3 is passed to the keypad type. Example: a threshold of 24
            // gives 21.
            float threshold_lowest_LTV = threshold_v[HTV] - 3f;
            GenericToolsForm<KeypadUi> form = new GenericToolsForm<KeypadUi>(new KeypadUi(Languages.Translate.T("Hysteresis voltage"),
                                                                            new Bi1VoltageType(threshold_lowest_LTV, threshold_lowest_LTV,
                                                                            2, 2),
                                                                            threshold_v[LTV].ToString()));
            form.Child.KeypadConfirmHandler += new NumericalKeypadEventHandler(EventListener_KeypadConfirm);
            index = LTV;

            form.ShowDialog();

            // If the keypad was cancelled, the value is unchanged and the text is simply
            // rewritten.
            LTV_bt.Text = threshold_v[LTV].ToString("F0");
        }
        #endregion        

        private void Confirmation_button_event(ConfirmationImageButton sender)
        {
            // Converts back to millivolts, and the low value is rebuilt as threshold minus
            // difference. Example: 24 and 4 give 24000 and 20000. The int cast truncates any
            // fraction.
            BI_Setup.HT_Voltage = (int)(threshold_v[HTV] * 1000);
            BI_Setup.LT_Voltage = (int)((threshold_v[HTV] - threshold_v[LTV]) * 1000);
            updated = true;
            Parent.Close();
        }

        void EventListener_KeypadConfirm(object sender, NumericalKeypadEventArgs args)
        {
            // Cancel leaves threshold_v untouched; any function other than Ok is also ignored.
            if( args.Function == SuperSverker.hmi.tools.Keypad.Enumerations.FunctionEnum.Cancel )
            {
                return;
            }

            if( args.Function == SuperSverker.hmi.tools.Keypad.Enumerations.FunctionEnum.Ok )
            {
                // Overwrites the slot selected by index with the keypad value.
                threshold_v[index] = System.Convert.ToSingle(args.KeypadValue);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Bi1VoltageSet));
            this.Confirmation = new SuperSverker.hmi.controls.buttons.Confirmation.ConfirmButton();
            this.HTV_bt = new System.Windows.Forms.Button();
            this.LTV_bt = new System.Windows.Forms.Button();
            this.pictureBoxThreshold = new System.Windows.Forms.PictureBox();
            this.pictureBoxHysteresis = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // Confirmation
            // 
            this.Confirmation.Location = new System.Drawing.Point(70, 199);
            this.Confirmation.Name = "Confirmation";
            this.Confirmation.Size = new System.Drawing.Size(120, 55);
            this.Confirmation.TabIndex = 0;
            this.Confirmation.button_event += new SuperSverker.hmi.controls.buttons.ConfirmationImageButton.ConfirmationActionEventHandler(this.Confirmation_button_event);
            // 
            // HTV_bt
            // 
            this.HTV_bt.BackColor = System.Drawing.Color.FromArgb(255, 200, 46);
            this.HTV_bt.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.HTV_bt.Location = new System.Drawing.Point(51, 59);
            this.HTV_bt.Name = "HTV_bt";
            this.HTV_bt.Size = new System.Drawing.Size(154, 36);
            this.HTV_bt.TabIndex = 2;
            this.HTV_bt.Click += new System.EventHandler(this.OnHTV_Click);
            // 
            // LTV_bt
            // 
            this.LTV_bt.BackColor = System.Drawing.Color.FromArgb(255, 200, 46);
            this.LTV_bt.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.LTV_bt.Location = new System.Drawing.Point(51, 157);
            this.LTV_bt.Name = "LTV_bt";
            this.LTV_bt.Size = new System.Drawing.Size(154, 36);
            this.LTV_bt.TabIndex = 3;
            this.LTV_bt.Click += new System.EventHandler(this.OnLTV_Click);
            // 
            // pictureBoxThreshold
            // 
            this.pictureBoxThreshold.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxThreshold.Image")));
            this.pictureBoxThreshold.Location = new System.Drawing.Point(70, 3);
            this.pictureBoxThreshold.Name = "pictureBoxThreshold";
            this.pictureBoxThreshold.Size = new System.Drawing.Size(120, 55);
            // 
            // pictureBoxHysteresis
            // 
            this.pictureBoxHysteresis.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxHysteresis.Image")));
            this.pictureBoxHysteresis.Location = new System.Drawing.Point(70, 101);
            this.pictureBoxHysteresis.Name = "pictureBoxHysteresis";
            this.pictureBoxHysteresis.Size = new System.Drawing.Size(120, 55);
            // 
            // Bi1VoltageSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.Controls.Add(this.pictureBoxHysteresis);
            this.Controls.Add(this.pictureBoxThreshold);
            this.Controls.Add(this.LTV_bt);
            this.Controls.Add(this.HTV_bt);
            this.Controls.Add(this.Confirmation);
            this.Name = "Bi1VoltageSet";
            this.Size = new System.Drawing.Size(259, 269);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
