/*
 * Builds the binary-input configuration screen's controls and keeps them in step with a
 * BiSetupWrapper. The constructor only stores settings; Initialize must then receive the form, and
 * it creates four input buttons, one BiConfigLogicInputSpecific per input sharing this object, and
 * a confirm button, then shows the start input's controls. Clicking another input button clears
 * the form's panels and lets that input's specific logic fill them. Update copies each input's
 * active, trip and linked state from BiSetupHelper onto its button. Dispose unhooks and releases
 * what Initialize created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SuperSverker.hmi.controls.buttons;

namespace SuperSverker.hmi.tools
{
    public class BiConfigLogic : IBiConfigLogic, IDisposable
    {
        #region Variables
        /// <summary>
        /// Set by Initialize; the buttons and the per-input logics all put their controls on this
        /// form.
        /// </summary>
        private BiConfigNew m_BiForm;
        private SuperSverker.logic.BiSetupWrapper m_BiSetupWrapper;
        private SverkerDLL.CANOpen.CanOpenManager canopen;

        /// <summary>
        /// Input whose button starts selected and whose controls Initialize shows first.
        /// </summary>
        private BinaryInputType m_startupInputType;

        private BiSelectionImageButton m_Bi1;
        private BiSelectionImageButton m_Bi2;
        private BiSelectionImageButton m_Bi3;
        private BiSelectionImageButton m_Bi4;
        private ConfirmationImageButton m_SaveAndExit;

        private List<BiConfigLogicInputSpecific> m_BiLogicSpecificList;

        /// <summary>
        /// Button of the input whose controls are on show; m_Bi_button_event compares each click
        /// against it and moves the selection.
        /// </summary>
        private BiSelectionImageButton m_SelectedButton;
        private bool m_IsDisposed = false;
        #endregion

        #region Properties
        public SuperSverker.logic.BiSetupWrapper BiSetupWrapper { get { return m_BiSetupWrapper; } }
        public bool WorkWithRegistry { get; private set; }
        #endregion

        #region Constructor
        private int TimingMode_BI;
        private bool ExpertMode;
        /// <summary>
        /// Only stores the arguments, so no controls exist until Initialize runs.
        /// </summary>
        public BiConfigLogic(
            logic.BiSetupWrapper biSetupWrapper,
            BinaryInputType startupInputType,
            bool workWithRegistry,
            bool expertMode, int timingMode_BI)
        {
            this.ExpertMode = expertMode;
            this.TimingMode_BI = timingMode_BI;

            this.WorkWithRegistry = workWithRegistry;
            this.m_BiSetupWrapper = biSetupWrapper;
            this.m_startupInputType = startupInputType;
        }
        #endregion

        #region IBiConfigLogic
        /// <summary>
        /// Order matters: the buttons must exist before CreateSpecificLogics walks them to set
        /// and_action, and the specific logics must exist before the start item lookup.
        /// </summary>
        public void Initialize(BiConfigNew biForm)
        {
            this.canopen = SverkerDLL.CANOpen.CanOpenManager.Instance;

            this.m_BiForm = biForm;

            CreateAndSetFormTop();

            CreateSpecificLogics();

            CreateAndSetSaveAndExit();

            // If no specific logic has the startup type, the panels are left empty.
            var startItem = m_BiLogicSpecificList.FirstOrDefault(x => x.Type == m_startupInputType);
            if (startItem != null)
            {
                startItem.ShowControls();
            }
            
        }

        /// <summary>
        /// Needs Initialize first, as it reads the four buttons; each flag is recomputed from the
        /// wrapper on every call rather than kept.
        /// </summary>
        public void Update()
        {
            foreach (var item in new BiSelectionImageButton[] { m_Bi1, m_Bi2, m_Bi3, m_Bi4 })
            {
                item.IsActive = logic.BiSetupHelper.IsOn(m_BiSetupWrapper, item.Type);
                item.IsTripp = logic.BiSetupHelper.IsTripp(m_BiSetupWrapper, item.Type);
                item.IsLinked = logic.BiSetupHelper.IsAndActive(m_BiSetupWrapper, item.Type);

            }
        }
        #endregion

        #region BiSelectionImageButton
        private void CreateAndSetFormTop()
        {
            m_Bi1 = CreateFormTopItem(BinaryInputType.BinaryInput1);
            m_Bi2 = CreateFormTopItem(BinaryInputType.BinaryInput2);
            m_Bi3 = CreateFormTopItem(BinaryInputType.BinaryInput3);
            m_Bi4 = CreateFormTopItem(BinaryInputType.BinaryInput4);

            this.m_BiForm.AddBi1Control(m_Bi1);
            this.m_BiForm.AddBi2Control(m_Bi2);
            this.m_BiForm.AddBi3Control(m_Bi3);
            this.m_BiForm.AddBi4Control(m_Bi4);
        }

        private BiSelectionImageButton CreateFormTopItem(BinaryInputType inputType)
        {
            // Any type other than inputs 1 to 3 falls through to the BI-4 image.
            string image = inputType == BinaryInputType.BinaryInput1 ? "Config BI-1_110x110.bmp" :
                                        inputType == BinaryInputType.BinaryInput2 ? "Config BI-2_110x110.bmp" :
                                        inputType == BinaryInputType.BinaryInput3 ? "Config BI-3_110x110.bmp" : "Config BI-4_110x110.bmp";

            // The third argument is false in ANSI working mode and true in every other mode.
            var button = new BiSelectionImageButton(inputType, image, (m_BiSetupWrapper.WorkingMode == SverkerDLL.BI_SETUP_MODE.ANSI)?false:true, TimingMode_BI, ExpertMode);
            button.button_event += new BiSelectionImageButton.BiSelectionActionEventHandler(m_Bi_button_event);
            // The four types differ, so at most one button starts selected, and m_SelectedButton
            // records it.
            button.Selected = inputType == m_startupInputType;

            if (button.Selected) { m_SelectedButton = button; }
            return button;
        }

        private void CreateSpecificLogics()
        {
            m_BiLogicSpecificList = new List<BiConfigLogicInputSpecific>();

            foreach (BiSelectionImageButton item in new BiSelectionImageButton[] { m_Bi1, m_Bi2, m_Bi3, m_Bi4 })
            {
                // Each logic gets this object and the same expert and timing settings; the list
                // keeps Bi1 to Bi4 order for the type lookups.
                BiConfigLogicInputSpecific specific = new BiConfigLogicInputSpecific(m_BiForm, this, item.Type, ExpertMode, TimingMode_BI);

                if (ExpertMode)
                {
                    // Only in expert mode is and_action set. Timing mode 2 gives no AND action in
                    // ANSI and the timing variant otherwise; mode 1 always gives the timing
                    // variant; any other value, such as 0, gives plain AND_inputs.
                    if (TimingMode_BI == 2)//Timing mode
                    {
                        if (m_BiSetupWrapper.WorkingMode == SverkerDLL.BI_SETUP_MODE.ANSI)
                        { 
                            item.and_action = null;
                        }
                        else
                        { 
                            item.and_action = specific.AND_Timing_inputs;
                        }
                    }
                    else if (TimingMode_BI == 1)
                    {
                        item.and_action = specific.AND_Timing_inputs;
                    }
                    else
                    {
                        item.and_action = specific.AND_inputs;
                    }
                }
                m_BiLogicSpecificList.Add(specific);
            }
        }
        #endregion

        #region ConfirmationImageButton

        private void CreateAndSetSaveAndExit()
        {
            m_SaveAndExit = new ConfirmationImageButton("Confirm_120x55.bmp");

            m_SaveAndExit.button_event += new ConfirmationImageButton.ConfirmationActionEventHandler(m_SaveAndExit_button_event);

            m_BiForm.AddPanel9Control(m_SaveAndExit);
        }

        void m_SaveAndExit_button_event(ConfirmationImageButton sender)
        {
            // The result is set before closing so whoever reads the form's DialogResult sees OK.
            m_BiForm.DialogResultSet(DialogResult.OK);
            CommonExtensionMethods.Close(m_BiForm);
        }

        #endregion

        #region Events
        void m_Bi_button_event(BiSelectionImageButton sender, BinaryInputType type)
        {
            // A click on the input already shown does nothing, so its panels are not rebuilt.
            if (sender.Type != m_SelectedButton.Type)
            {
                // Layout is suspended so that clearing and refilling the panels is laid out once,
                // at ResumeLayout, rather than per control.
                m_BiForm.SuspendLayout();

                m_BiForm.ClearPanelControls();

                m_SelectedButton.Selected = false;
                m_SelectedButton = sender;
                m_SelectedButton.Selected = true;

                var item = m_BiLogicSpecificList.FirstOrDefault(x => x.Type == type);
                if (item != null)
                {
                    item.ShowControls();
                }

                m_BiForm.ResumeLayout();
            }
        }
        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes any later Dispose call do nothing.
            if (!m_IsDisposed)
            {
                if (disposing)
                {
                    // Each handler is removed before its button is disposed, so the released
                    // buttons keep no reference back to this object.
                    if (m_Bi1 != null)
                    {
                        m_Bi1.button_event -= m_Bi_button_event;
                        m_Bi1.Dispose();
                    }
                    if (m_Bi2 != null)
                    {
                        m_Bi2.button_event -= m_Bi_button_event;
                        m_Bi2.Dispose();
                    }
                    if (m_Bi3 != null)
                    {
                        m_Bi3.button_event -= m_Bi_button_event;
                        m_Bi3.Dispose();
                    }
                    if (m_Bi4 != null)
                    {
                        m_Bi4.button_event -= m_Bi_button_event;
                        m_Bi4.Dispose();
                    }

                    if (m_SaveAndExit != null)
                    {
                        m_SaveAndExit.button_event -= m_SaveAndExit_button_event;
                        m_SaveAndExit.Dispose();
                    }

                    if (m_BiLogicSpecificList != null)
                    {
                        // Walking from the end lets RemoveAt drop each item without shifting the
                        // ones still to visit.
                        for (int i = m_BiLogicSpecificList.Count - 1; i >= 0; i--)
                        {
                            m_BiLogicSpecificList[i].Dispose();
                            m_BiLogicSpecificList.RemoveAt(i);
                        }
                    }
                }

                // References are cleared even when disposing is false, so the form and controls
                // are no longer reachable from here.
                m_BiLogicSpecificList = null;

                m_Bi1 = null;
                m_Bi2 = null;
                m_Bi3 = null;
                m_Bi4 = null;
                m_SaveAndExit = null;
                m_BiForm = null;
                m_SelectedButton = null;

                m_IsDisposed = true;
            }
        }

        #endregion

    }
}
