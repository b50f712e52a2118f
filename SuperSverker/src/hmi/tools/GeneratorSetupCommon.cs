/*
 * A row on a setup tab that shows a generator's name and an on/off button. It loads the generator
 * from the device database by its id. Toggling the button flips ACTIVE on that generator object
 * and calls UpdateLinked. Confirming calls SaveLinked and closes the row. Save does nothing here,
 * and Update only re-applies the local active flag to the button.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SverkerDLL;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.buttons.DisableSelection;
using Languages;
using SuperSverker.hmi.controls.tab;
using System.Drawing;

namespace SuperSverker.hmi.tools
{
    /// <summary>
    /// This class generates a GUI to enable or disable generators
    /// There is no parametr setting, just enable and disable
    /// </summary>
    public class GeneratorSetupCommon : TabViewUserControl
    {
        /// <summary>
        /// Generator settings
        /// </summary>
        public GeneratorBase generatorSetupBase;
        /// <summary>
        /// An empty id makes a placeholder row with no generator loaded and the on/off button
        /// hidden.
        /// </summary>
        private string m_GenNameId;
        private string m_displayName;
        /// <summary>
        /// A local copy of the generator's ACTIVE flag. It drives onOffButton1.Selected and is
        /// flipped together with ACTIVE on each toggle.
        /// </summary>
        private bool isActive;

        private SverkerDLL.Database.DeviceDatabase db;

        private System.ComponentModel.IContainer components;

        #region Constructor

        /// <summary>
        /// Constructor for current generators, device is idle
        /// </summary>
        public GeneratorSetupCommon(string genNameId, string displayName, bool deviceIsInRunningState)
        {
            m_GenNameId = genNameId;
            m_displayName = displayName;

            string displayNameLabel = m_displayName;

            InitializeComponent();

            db = SverkerDLL.Database.DeviceDatabase.Instance;

            // For an empty id, generatorSetupBase stays null. The button is then disabled and
            // hidden, so the toggle handler, which writes to generatorSetupBase, cannot be reached
            // through it.
            if (m_GenNameId != "")
            {
                generatorSetupBase = db.GetGenerator(m_GenNameId);

                if (generatorSetupBase == null)
                {
                    // An unknown id makes the constructor throw, so the control is never created.
                    throw new Exception("Error: Illegal generator object");
                }

                isActive = generatorSetupBase.ACTIVE;

                // Modes other than BL0 show only the first character of the display name; for
                // example "U1" becomes "U". An empty display name makes this indexing throw.
                if (generatorSetupBase.MODE != GeneratorModeEnum.BL0)
                {
                    displayNameLabel = m_displayName[0].ToString();
                }

                // While the device is running, the button stays visible but cannot be toggled.
                if (deviceIsInRunningState)
                {
                    onOffButton1.Enabled = false;
                }
            }
            else
            {
                isActive = false;
                onOffButton1.Enabled = false;
                onOffButton1.Visible = false;
            }

            labelGeneratorName.Text = displayNameLabel;
            SetButtonsState();
        }

        /// <summary>
        /// Set/ update the state of the on/off button
        /// </summary>
        public void SetButtonsState()
        {
            onOffButton1.Selected = isActive;
        }

        #endregion

        #region Event handler

        private void confirmButton1_button_event(ConfirmationImageButton sender)
        {
            // invoke module specific save
            SaveLinked();

            // Close myself
            this.Close();
            
        }

        private void onOffButton1_button_event(DisableSelectionImageButton sender)
        {
            // The local flag and the generator object are changed together, so SetButtonsState and
            // the database object agree.
            isActive = !isActive;
            generatorSetupBase.ACTIVE = isActive;
           
            UpdateLinked();

        }

        #endregion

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.confirmButton1 = new SuperSverker.hmi.controls.buttons.Confirmation.ConfirmButton();
            this.onOffButton1 = new SuperSverker.hmi.controls.buttons.DisableSelection.OnOffButton();
            this.labelGeneratorName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // confirmButton1
            // 
            this.confirmButton1.Location = new System.Drawing.Point(336, 0);
            this.confirmButton1.Name = "confirmButton1";
            this.confirmButton1.Size = new System.Drawing.Size(120, 55);
            this.confirmButton1.TabIndex = 0;
            this.confirmButton1.button_event += new SuperSverker.hmi.controls.buttons.ConfirmationImageButton.ConfirmationActionEventHandler(this.confirmButton1_button_event);
            // 
            // onOffButton1
            // 
            this.onOffButton1.Location = new System.Drawing.Point(128, 0);
            this.onOffButton1.Name = "onOffButton1";
            this.onOffButton1.Size = new System.Drawing.Size(120, 55);
            this.onOffButton1.TabIndex = 1;
            this.onOffButton1.button_event += new SuperSverker.hmi.controls.buttons.DisableSelectionImageButton.DisableSelectionActionEventHandler(this.onOffButton1_button_event);
            // 
            // labelGeneratorName
            // 
            this.labelGeneratorName.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Bold);
            this.labelGeneratorName.Location = new System.Drawing.Point(48, 8);
            this.labelGeneratorName.Name = "labelGeneratorName";
            this.labelGeneratorName.Size = new System.Drawing.Size(60, 38);
            this.labelGeneratorName.Text = "U1";
            this.labelGeneratorName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // GeneratorSetupCommon
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.Controls.Add(this.labelGeneratorName);
            this.Controls.Add(this.onOffButton1);
            this.Controls.Add(this.confirmButton1);
            this.Name = "GeneratorSetupCommon";
            this.Size = new System.Drawing.Size(464, 65);
            this.ResumeLayout(false);

        }

        #endregion

        private SuperSverker.hmi.controls.buttons.Confirmation.ConfirmButton confirmButton1;
        private SuperSverker.hmi.controls.buttons.DisableSelection.OnOffButton onOffButton1;
        private System.Windows.Forms.Label labelGeneratorName;



        #region Inherrited

        /// <summary>
        /// Save changed
        /// </summary>
        public override void Save()
        {
        }

        /// <summary>
        /// Update
        /// </summary>
        public override void Update()
        {
            // The button is refreshed from the local flag only; the database is not read again.
            SetButtonsState();
        }

        #endregion
    }
}
