/*
 * Builds a 640x480 dialog that tells the operator how to rewire the test setup before a test is
 * loaded. From a list of generator checks, the constructor picks one next current connection
 * (parallel, serial or normal) and one next voltage connection. For each choice it stores an
 * action and a picture. It also collects a status line for each generator that cannot be used. The
 * two pictures are drawn stacked in the background. Confirm runs both stored actions and closes
 * the parent form with OK. Close sets Cancel. If any check failed, the confirm button is hidden,
 * so only Cancel is possible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ImageContainer;
using Languages;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.controls.buttons.Confirmation;
using SverkerDLL;

namespace SuperSverker.hmi.tools
{
    public class ConnectionChangeMessage : UserControl
    {
        /// <summary>
        /// These two images are set by the Determine methods in the constructor and are read on
        /// every background paint, so they must be assigned before the first paint.
        /// </summary>
        private Image m_NextCurrentImage;
        private Image m_NextVoltageImage;
        private GeneratorSetupCurrentConnection m_CurrentConnection;
        private GeneratorSetupVoltageConnection m_VoltageConnection;
        private IContainer components = null;
        private Confirm_110x50 confirm_110x501;
        private Close_110x50 close_110x501;
        private ListBox listBoxStatus;
        private Label labelExplanation;
        private Label labelStatus;
        public List<GeneratorSetupCheck> GeneratorSetup { get; private set; }
        public List<string> StatusMessages { get; set; }

        /// <summary>
        /// Holds the current-connection change chosen by DetermineNextCurrentSetup. It runs only
        /// when the operator confirms.
        /// </summary>
        private Action SetNextCurrentConnection { get; set; }
        private Action SetNextVoltageConnection { get; set; }
        /// <summary>
        /// Becomes true when CheckGeneratorAvailability rejects any generator. Nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool IsImpossibleToChangeConnectionDueToError { get; private set; }


        public ConnectionChangeMessage(List<GeneratorSetupCheck> generatorSetup)
        {
            IsImpossibleToChangeConnectionDueToError = false;
            StatusMessages = new List<string>();
            GeneratorSetup = generatorSetup;
            m_CurrentConnection = new GeneratorSetupCurrentConnection();
            m_VoltageConnection = new GeneratorSetupVoltageConnection();
            // InitializeComponent must run first because SetTranslations writes to the labels and
            // the status list is filled below.
            InitializeComponent();
            SetTranslations();            
            DetermineNextCurrentSetup();
            DetermineNextVoltageSetup();
            // Messages are collected while both setups are determined and are copied into the list
            // box only afterwards. Messages added later will not appear in the list.
            StatusMessages.ForEach(x => listBoxStatus.Items.Add(x));
            confirm_110x501.Visible = !IsImpossibleToChangeConnectionDueToError;
        }

        private void SetTranslations()
        {
            labelStatus.Text = Translate.T("Status");
            labelExplanation.Text = Translate.T("Establish test setup according to pictures and confirm. Or cancel load of test.");
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // Both pictures use the current image's size as the source rectangle and share one
            // destination size. The voltage image is drawn directly below the current image.
            Rectangle srcRect = new Rectangle(0, 0, m_NextCurrentImage.Width, m_NextCurrentImage.Height);
            // The picture starts at the explanation label's left edge and the status list's top
            // edge. It is 470 pixels wide and its height keeps the image's aspect ratio.
            Rectangle destRect = CreateDestRect(m_NextCurrentImage, labelExplanation.Left, listBoxStatus.Top, 470);
            e.Graphics.DrawImage(m_NextCurrentImage, destRect, srcRect, GraphicsUnit.Pixel);
            destRect.Y += destRect.Height;
            e.Graphics.DrawImage(m_NextVoltageImage, destRect, srcRect, GraphicsUnit.Pixel);
        }

        private void DetermineNextCurrentSetup()
        {
            // FirstOrDefault returns null when no NameId contains the text.
            // CheckGeneratorAvailability then treats that null as unavailable and logs it.
            GeneratorSetupCheck genI1_check = GeneratorSetup.FirstOrDefault(x => x.NameId.Contains("I1"));
            GeneratorSetupCheck genI2_check = GeneratorSetup.FirstOrDefault(x => x.NameId.Contains("I2"));
            GeneratorSetupCheck genI3_check = GeneratorSetup.FirstOrDefault(x => x.NameId.Contains("I3"));
            // All three checks run even after one fails, so every missing current generator gets
            // its own status line and the error flag is set.
            bool isGenI1_Avaliable = CheckGeneratorAvailability("I1", genI1_check);
            bool isGenI2_Avaliable = CheckGeneratorAvailability("I2", genI2_check);
            bool isGenI3_Avaliable = CheckGeneratorAvailability("I3", genI3_check);

            // With all three available, the connection is parallel only if all three next modes
            // are parallel, and serial only if all three are serial. A mixed set falls through to
            // normal.
            if (isGenI1_Avaliable && isGenI2_Avaliable && isGenI3_Avaliable)
            {
                if (NrOfGeneratorsInParallel(new GeneratorSetupCheck[] { genI1_check, genI2_check, genI3_check }) == 3)
                {
                    SetNextCurrentConnection = new Action(m_CurrentConnection.parallelClick);
                    m_NextCurrentImage = ImageFactory.GetImage("Current-parallel_600x200.bmp");
                    return;
                }
                else if (NrOfGeneratorsInSerial(new GeneratorSetupCheck[] { genI1_check, genI2_check, genI3_check}) == 3)
                {
                    SetNextCurrentConnection = new Action(m_CurrentConnection.serialClick);
                    // When the CG_IMPROVED setting equals 1, a different serial picture is shown.
                    // The same action is used either way.
                    m_NextCurrentImage = ImageFactory.GetImage(SverkerDLL.SYSTEM_SETTINGS.CG_IMPROVED == 1 ? "Current-serial_CG_Improved_600x200.bmp" : "Current-serial_600x200.bmp");
                    return;
                }
            }
            else if (!isGenI1_Avaliable && !isGenI2_Avaliable && !isGenI3_Avaliable)
            {
                GeneratorSetupModeEnum genSetupType = getSetupType("I3");
                if (genSetupType == GeneratorSetupModeEnum.Parallel)
                {
                    SetNextCurrentConnection = new Action(m_CurrentConnection.parallelClick);
                    m_NextCurrentImage = ImageFactory.GetImage("Current-parallel_600x200.bmp");
                    return;
                }
                else if (genSetupType == GeneratorSetupModeEnum.Serial)
                {
                    SetNextCurrentConnection = new Action(m_CurrentConnection.serialClick);
                    m_NextCurrentImage = ImageFactory.GetImage(SverkerDLL.SYSTEM_SETTINGS.CG_IMPROVED == 1 ? "Current-serial_CG_Improved_600x200.bmp" : "Current-serial_600x200.bmp");
                    return;
                }
            }

            // This default covers mixed availability, mixed modes and the Normal register mode.
            SetNextCurrentConnection = new Action(m_CurrentConnection.normalClick);
            m_NextCurrentImage = ImageFactory.GetImage("Current-normal_600x200.bmp");
        }

        private void DetermineNextVoltageSetup()
        {
            // Unlike the current side, a voltage generator that is missing from the list is only
            // marked unavailable. No status line is added and the error flag is not set.
            bool isGenU1_Avaliable = false;
            bool isGenU2_Avaliable = false;
            bool isGenU3_Avaliable = false;
            bool isGenU4_Avaliable = false;
            GeneratorSetupCheck genU1_check = GeneratorSetup.FirstOrDefault(x => x.NameId.Contains("U1"));
            GeneratorSetupCheck genU2_check = GeneratorSetup.FirstOrDefault(x => x.NameId.Contains("U2"));
            GeneratorSetupCheck genU3_check = GeneratorSetup.FirstOrDefault(x => x.NameId.Contains("U3"));
            GeneratorSetupCheck genU4_check = GeneratorSetup.FirstOrDefault(x => x.NameId.Contains("U4"));

            if (genU1_check != null)
            {
                isGenU1_Avaliable = CheckGeneratorAvailability("U1", genU1_check);
            }
            if (genU2_check != null)
            {
                isGenU2_Avaliable = CheckGeneratorAvailability("U2", genU2_check);
            }
            if (genU3_check != null)
            {
                isGenU3_Avaliable = CheckGeneratorAvailability("U3", genU3_check);
            }
            if (genU4_check != null)
            {
                isGenU4_Avaliable = CheckGeneratorAvailability("U4", genU4_check);
            }

            // The checks below run in order: four in parallel, three in parallel, four in serial,
            // three in serial, then U4 not supplying next. If U4 will be a supply next, control
            // falls out to the final default.
            if (isGenU1_Avaliable && isGenU2_Avaliable && isGenU3_Avaliable && isGenU4_Avaliable)
            {
                int nrOfGenInParallel = NrOfGeneratorsInParallel(new GeneratorSetupCheck[] { genU1_check, genU2_check, genU3_check, genU4_check });
                if (nrOfGenInParallel == 4)
                {
                    // This is the only place where VoltageParallelWithU4 is chosen, and only when
                    // U4 also joins the parallel group.
                    SetNextVoltageConnection = new Action(VoltageParallelWithU4);
                    m_NextVoltageImage = ImageFactory.GetImage("Voltage-parallel-U4_600x200.bmp");
                    return;
                }
                else if (nrOfGenInParallel == 3)
                {
                    SetNextVoltageConnection = new Action(VoltageParallel);
                    // With three generators grouped, the picture variant depends on whether U4
                    // will be AC or DC next.
                    if (genU4_check.IsACNext == false)
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-parallel_600x200_DC.bmp");
                    else
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-parallel_600x200_AC.bmp");
                    return;
                }

                int nrOfGenInSerial = NrOfGeneratorsInSerial(new GeneratorSetupCheck[] { genU1_check, genU2_check, genU3_check, genU4_check });
                if (nrOfGenInSerial == 4)
                {
                    SetNextVoltageConnection = new Action(VoltageSerialWithU4);
                    m_NextVoltageImage = ImageFactory.GetImage("Voltage-serial-U4_600x200.bmp");
                    return;
                }
                else if (nrOfGenInSerial == 3)
                {
                    SetNextVoltageConnection = new Action(VoltageSerial);
                    if (genU4_check.IsACNext == false)
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-serial_600x200_DC.bmp");
                    else
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-serial_600x200_AC.bmp");
                    return;
                }

                if (!genU4_check.IsSupplyNext)
                {
                    SetNextVoltageConnection = new Action(VoltageNormalWithU4);
                    m_NextVoltageImage = ImageFactory.GetImage("Voltage-normal-U4_600x200.bmp");
                    return;
                }
            }
            else if (!isGenU1_Avaliable && !isGenU2_Avaliable && !isGenU3_Avaliable && isGenU4_Avaliable)
            {

                GeneratorSetupModeEnum genSetupType = getSetupType("U1");

                if (genSetupType == GeneratorSetupModeEnum.Parallel && genU4_check.IsSupplyNext)
                {
                    SetNextVoltageConnection = new Action(VoltageParallel);
                    if (genU4_check.IsACNext == false)
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-parallel_600x200_DC.bmp");
                    else
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-parallel_600x200_AC.bmp");
                    return;
                }
                else if (genSetupType == GeneratorSetupModeEnum.Parallel && !genU4_check.IsSupplyNext)
                {
                    SetNextVoltageConnection = new Action(VoltageParallel);
                    m_NextVoltageImage = ImageFactory.GetImage("Voltage-parallel-U4_600x200.bmp");
                    return;
                }
                else if (genSetupType == GeneratorSetupModeEnum.Serial && genU4_check.IsSupplyNext)
                {
                    SetNextVoltageConnection = new Action(VoltageSerial);
                    if (genU4_check.IsACNext == false)
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-serial_600x200_DC.bmp");
                    else
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-serial_600x200_AC.bmp");
                    return;
                }
                else if (genSetupType == GeneratorSetupModeEnum.Serial && !genU4_check.IsSupplyNext)
                {
                    SetNextVoltageConnection = new Action(VoltageSerial);
                    m_NextVoltageImage = ImageFactory.GetImage("Voltage-serial-U4_600x200.bmp");
                    return;
                }
                // Reached only when the U1 register mode is Normal. These two branches cover both
                // supply states, so this path always returns.
                if (genU4_check.IsSupplyNext)
                {
                    SetNextVoltageConnection = new Action(VoltageNormal);
                    if (genU4_check.IsACNext == false)
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-normal_600x200_DC.bmp");
                    else
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-normal_600x200_AC.bmp");
                    return;
                }
                else if (!genU4_check.IsSupplyNext)
                {
                    SetNextVoltageConnection = new Action(VoltageNormal);
                    m_NextVoltageImage = ImageFactory.GetImage("Voltage-normal-U4_600x200.bmp");
                    return;
                }
            }
            else if ((!isGenU1_Avaliable || !isGenU2_Avaliable || !isGenU3_Avaliable) && isGenU4_Avaliable)
            {
                if (genU4_check.IsSupplyNext)
                {
                    SetNextVoltageConnection = new Action(VoltageNormal);
                    if (genU4_check.IsACNext == false)
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-normal_600x200_DC.bmp");
                    else
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-normal_600x200_AC.bmp");
                    return;
                }
                else if (!genU4_check.IsSupplyNext)
                {
                    SetNextVoltageConnection = new Action(VoltageNormal);
                    m_NextVoltageImage = ImageFactory.GetImage("Voltage-normal-U4_600x200.bmp");
                    return;
                }
            }
            else if (!isGenU4_Avaliable)
            {
                GeneratorSetupModeEnum genSetupType = getSetupType("U1");
                GENERATOR_SETUP gen = new GENERATOR_SETUP();
                gen.Reg2val("U4");

                if (genSetupType == GeneratorSetupModeEnum.Parallel && gen.isSupply)
                {
                    SetNextVoltageConnection = new Action(VoltageParallel);
                    // When genU4_check is null, this condition is false and the AC picture is
                    // chosen.
                    if (genU4_check != null && genU4_check.IsACNext == false)
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-parallel_600x200_DC.bmp");
                    else
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-parallel_600x200_AC.bmp");
                    return;
                }
                else if (genSetupType == GeneratorSetupModeEnum.Parallel && !gen.isSupply)
                {
                    SetNextVoltageConnection = new Action(VoltageParallel);
                    m_NextVoltageImage = ImageFactory.GetImage("Voltage-parallel-U4_600x200.bmp");
                    return;
                }
                else if (genSetupType == GeneratorSetupModeEnum.Serial && gen.isSupply)
                {
                    SetNextVoltageConnection = new Action(VoltageSerial);
                    if (genU4_check != null && genU4_check.IsACNext == false)
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-serial_600x200_DC.bmp");
                    else
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-serial_600x200_AC.bmp");
                    return;
                }
                else if (genSetupType == GeneratorSetupModeEnum.Serial && !gen.isSupply)
                {
                    SetNextVoltageConnection = new Action(VoltageSerial);
                    m_NextVoltageImage = ImageFactory.GetImage("Voltage-serial-U4_600x200.bmp");
                    return;
                }
                if (gen.isSupply)
                {
                    SetNextVoltageConnection = new Action(VoltageNormal);
                    if (genU4_check != null && genU4_check.IsACNext == false)
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-normal_600x200_DC.bmp");
                    else
                        m_NextVoltageImage = ImageFactory.GetImage("Voltage-normal_600x200_AC.bmp");
                    return;
                }
                else if (!gen.isSupply)
                {
                    SetNextVoltageConnection = new Action(VoltageNormal);
                    m_NextVoltageImage = ImageFactory.GetImage("Voltage-normal-U4_600x200.bmp");
                    return;
                }
            }

            // Reached only from the all-available branch when U4 will be a supply next, so
            // genU4_check is non-null here.
            SetNextVoltageConnection = new Action(VoltageNormal);
            if (genU4_check.IsACNext == false)
                m_NextVoltageImage = ImageFactory.GetImage("Voltage-normal_600x200_DC.bmp");
            else
                m_NextVoltageImage = ImageFactory.GetImage("Voltage-normal_600x200_AC.bmp");
        }

        /// <summary>
        /// Reads the named device's register. Parallel ML or EL maps to Parallel, and serial ML or
        /// EL maps to Serial. Independent and any other mode map to Normal.
        /// </summary>
        private GeneratorSetupModeEnum getSetupType(string deviceName)
        {
            GENERATOR_SETUP setup = new GENERATOR_SETUP();
            setup.Reg2val(deviceName);

            if (setup.mode == GeneratorModeEnum.OutputParallelML || setup.mode == GeneratorModeEnum.OutputParallelEL)
            {
                return GeneratorSetupModeEnum.Parallel;
            }
            else if (setup.mode == GeneratorModeEnum.OutputSerialML || setup.mode == GeneratorModeEnum.OutputSerialEL)
            {
                return GeneratorSetupModeEnum.Serial;
            }
            else if (setup.mode == GeneratorModeEnum.Independent)
            {
                return GeneratorSetupModeEnum.Normal;
            }
            return GeneratorSetupModeEnum.Normal;
        }

        /// <summary>
        /// The six Voltage helpers each apply one mode click and then call U4StateChanged. The
        /// WithU4 variants pass false, and the others pass true.
        /// </summary>
        private void VoltageParallelWithU4()
        {
            m_VoltageConnection.parallelClick();
            m_VoltageConnection.U4StateChanged(false);
        }

        private void VoltageParallel()
        {
            m_VoltageConnection.parallelClick();
            m_VoltageConnection.U4StateChanged(true);
        }
        
        private void VoltageSerialWithU4()
        {
            m_VoltageConnection.serialClick();
            m_VoltageConnection.U4StateChanged(false);
        }

        private void VoltageSerial()
        {
            m_VoltageConnection.serialClick();
            m_VoltageConnection.U4StateChanged(true);
        }

        private void VoltageNormalWithU4()
        {
            m_VoltageConnection.normalClick();
            m_VoltageConnection.U4StateChanged(false);
        }

        private void VoltageNormal()
        {
            m_VoltageConnection.normalClick();
            m_VoltageConnection.U4StateChanged(true);
        }

        /// <summary>
        /// Any failure adds the translated "&lt;name&gt; is not available" line and sets the error
        /// flag. A null check always fails. For example, a null I2 adds "I2 is not available".
        /// </summary>
        private bool CheckGeneratorAvailability(string name, GeneratorSetupCheck generatorSetupCheck)
        {
            bool isAvaliable = true;
            if (generatorSetupCheck == null || IsEnabledStatusOk(generatorSetupCheck) == false)
            {
                StatusMessages.Add(name + " " + Translate.T("is not available"));
                IsImpossibleToChangeConnectionDueToError = true;
                isAvaliable = false;
            }
            else if (name.Equals("U4"))
            {
                // Applies only when U4 is a supply now and either stops being one or changes
                // between AC and DC. It is rejected only if the read supply setup reports OnOff.
                if ((generatorSetupCheck.IsSupplyCurrent && !generatorSetupCheck.IsSupplyNext) ||
                   (generatorSetupCheck.IsSupplyCurrent && generatorSetupCheck.IsACCurrent != generatorSetupCheck.IsACNext))
                {              
                    SUPPLY_SETUP setup;
                    setup = new SUPPLY_SETUP();
                    setup.Reg2val();
                    if (setup.OnOff)
                    {
                        StatusMessages.Add(name + " " + Translate.T("is not available"));
                        IsImpossibleToChangeConnectionDueToError = true;
                        isAvaliable = false;
                    }
                }
            }
            return isAvaliable;
        }

        /// <summary>
        /// Passes when the generator is enabled now. Otherwise it passes only if IsEnabledEqual is
        /// true.
        /// </summary>
        private bool IsEnabledStatusOk(GeneratorSetupCheck generatorSetupCheck)
        {
            if(generatorSetupCheck.IsEnabledCurrent)
                return true;
            else
                return generatorSetupCheck.IsEnabledEqual;
        }

        /// <summary>
        /// Counts the checks whose next mode is parallel ML or EL. Callers pass the array only
        /// after every entry was found available, so no entry is null.
        /// </summary>
        private int NrOfGeneratorsInParallel(params GeneratorSetupCheck[] generatorSetupChecks)
        {
            return generatorSetupChecks.Count(x => x.ModeNext == GeneratorModeEnum.OutputParallelML || 
                                                   x.ModeNext == GeneratorModeEnum.OutputParallelEL);
        }

        private int NrOfGeneratorsInSerial(params GeneratorSetupCheck[] generatorSetupChecks)
        {
            return generatorSetupChecks.Count(x => x.ModeNext == GeneratorModeEnum.OutputSerialML || 
                                                   x.ModeNext == GeneratorModeEnum.OutputSerialEL);
        }

        /// <summary>
        /// Keeps the aspect ratio and truncates the height. A 600x200 image has a ratio of 3.0, so
        /// a width of 470 gives a height of 156 (from 156.67).
        /// </summary>
        private Rectangle CreateDestRect(Image image, int x, int y, int width)
        {
            double aspectRatio = (double)image.Width / (double)image.Height;
            return new Rectangle(x, y, width, (int)((double)width / aspectRatio));
        }

        /// <summary>
        /// Closes the dialog only when hosted directly in a Form. Otherwise the click has no
        /// effect.
        /// </summary>
        private void close_110x501_button_event(ConfirmationImageButton sender)
        {
            if (Parent is Form)
            {
                (Parent as Form).DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Current is applied before voltage. Both actions are always assigned in the constructor,
        /// and this button is hidden whenever a generator check failed.
        /// </summary>
        private void confirm_110x501_button_event(ConfirmationImageButton sender)
        {
            SetNextCurrentConnection();
            SetNextVoltageConnection();
            if (Parent is Form)
            {
                (Parent as Form).DialogResult = DialogResult.OK;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The label texts set here are replaced by SetTranslations, which runs right after this
        /// method in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBoxStatus = new System.Windows.Forms.ListBox();
            this.labelExplanation = new System.Windows.Forms.Label();
            this.labelStatus = new System.Windows.Forms.Label();
            this.close_110x501 = new SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50();
            this.confirm_110x501 = new SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50();
            this.SuspendLayout();
            // 
            // listBoxStatus
            // 
            this.listBoxStatus.Location = new System.Drawing.Point(502, 39);
            this.listBoxStatus.Name = "listBoxStatus";
            this.listBoxStatus.Size = new System.Drawing.Size(124, 258);
            this.listBoxStatus.TabIndex = 2;
            // 
            // labelExplanation
            // 
            this.labelExplanation.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelExplanation.Location = new System.Drawing.Point(15, 372);
            this.labelExplanation.Name = "labelExplanation";
            this.labelExplanation.Size = new System.Drawing.Size(595, 45);
            this.labelExplanation.Text = "Establish test setup according to pictures and confirm. Or cancel load of test.";
            // 
            // labelStatus
            // 
            this.labelStatus.Location = new System.Drawing.Point(502, 16);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(100, 20);
            this.labelStatus.Text = "Status";
            // 
            // close_110x501
            // 
            this.close_110x501.Location = new System.Drawing.Point(15, 420);
            this.close_110x501.Name = "close_110x501";
            this.close_110x501.Size = new System.Drawing.Size(110, 50);
            this.close_110x501.TabIndex = 1;
            this.close_110x501.button_event += new SuperSverker.hmi.controls.buttons.ConfirmationImageButton.ConfirmationActionEventHandler(this.close_110x501_button_event);
            // 
            // confirm_110x501
            // 
            this.confirm_110x501.Location = new System.Drawing.Point(516, 420);
            this.confirm_110x501.Name = "confirm_110x501";
            this.confirm_110x501.Size = new System.Drawing.Size(110, 50);
            this.confirm_110x501.TabIndex = 0;
            this.confirm_110x501.button_event += new SuperSverker.hmi.controls.buttons.ConfirmationImageButton.ConfirmationActionEventHandler(this.confirm_110x501_button_event);
            // 
            // ConnectionChangeMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.labelExplanation);
            this.Controls.Add(this.listBoxStatus);
            this.Controls.Add(this.close_110x501);
            this.Controls.Add(this.confirm_110x501);
            this.Name = "ConnectionChangeMessage";
            this.Size = new System.Drawing.Size(640, 480);
            this.ResumeLayout(false);
        }
    }

}
