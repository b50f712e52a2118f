/*
 * Drives a BiConfigNew form for the external timer's two binary inputs. Initialize builds a Start
 * and a Stop selection button, one ExtTimerBiConfigLogicInputSpecific per input, and a save
 * button, then shows the Start controls. Clicking the other input button clears the form's panel
 * and shows that input's controls. Saving writes the wrapper to the registry, enables the external
 * clock input trip over CANopen and closes the form. Initialize must run before any button can
 * fire; Dispose unhooks and disposes what Initialize created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.logic;

namespace SuperSverker.hmi.tools
{
    public class ExtTimerBiConfigLogic : IBiConfigLogic, IDisposable
    {
        #region -=[ Properties ]=-

        /// <summary>
        /// Created in Initialize with the key "ExtClock"; it is null before Initialize and after
        /// Dispose.
        /// </summary>
        public BiSetupWrapper BiSetupWrapper { get; private set; }
        /// <summary>
        /// Set to true by the constructor and not changed anywhere in this class.
        /// </summary>
        public bool WorkWithRegistry { get; private set; }
        /// <summary>
        /// Its setter is private and this class never sets it, so it stays false.
        /// </summary>
        public bool EnableVoltageLevels { get; private set; }

        /// <summary>
        /// Its setter is private and this class never sets it, so it stays 0.
        /// </summary>
        public int WorkingMode { get; private set; }

        #endregion

        #region -=[ Fields ]=-

        private BiConfigNew m_BiForm = null;
        private ExtTimerBiSelectionImageButton m_BiStart = null;
        private ExtTimerBiSelectionImageButton m_BiStop = null;
        private ConfirmationImageButton m_SaveAndExit = null;
        private List<ExtTimerBiConfigLogicInputSpecific> m_ExtTimerBiLogicSpecificList = null;

        /// <summary>
        /// The button currently shown as selected. It starts as m_BiStart, and button clicks
        /// compare against its Type.
        /// </summary>
        private ExtTimerBiSelectionImageButton m_SelectedButton = null;

        /// <summary>
        /// Makes a second Dispose call a no-op.
        /// </summary>
        private bool m_IsDisposed = false;

        #endregion

        #region -=[ Constructor ]=-

        /// <summary>
        /// CTOR
        /// </summary>
        public ExtTimerBiConfigLogic()
        {
            // init
            List<SverkerDLL.BI_SETUP> biNewSetupList = new List<SverkerDLL.BI_SETUP>();

            //Is new BI logic
            WorkWithRegistry = true;
        }

        #endregion

        #region -=[ Methods ]=-

        /// <summary>
        /// Initializes the logic for the BiConfigNew form
        /// </summary>
        public void Initialize(BiConfigNew biForm)
        {
            // Each Initialize call replaces the wrapper with a new one.
            BiSetupWrapper = new BiSetupWrapper("ExtClock");

            // The form must be stored before the Create helpers run, because they add controls to
            // it and hand it to the per-input logics. The final FirstOrDefault call relies on
            // CreateSpecificLogics having filled the list.
            m_BiForm = biForm;

            // Top
            CreateAndSetFormTop();

            // Specific
            CreateSpecificLogics();

            CreateAndSetSaveAndExit();

            // show start
            m_ExtTimerBiLogicSpecificList.FirstOrDefault(x => x.Type == ExtTimerBinaryInputType.Start).ShowControls();
        }

        /// <summary>
        /// Update logic for the BiConfigNew form
        /// </summary>
        public void Update()
        {
            
        }


        private void CreateAndSetFormTop()
        {
            m_BiStart = new ExtTimerBiSelectionImageButton(ExtTimerBinaryInputType.Start, "Ext-Timer-START_110x110.bmp");
            m_BiStart.button_event += m_Bi_button_event;
            // Start begins selected to match the Start controls that Initialize shows last.
            m_BiStart.Selected = true;
            m_SelectedButton = m_BiStart;
            m_BiForm.AddBi2Control(m_BiStart);

            m_BiStop = new ExtTimerBiSelectionImageButton(ExtTimerBinaryInputType.Stop, "Ext-Timer-STOP_110x110.bmp");
            m_BiStop.button_event += m_Bi_button_event;
            m_BiStop.Selected = false;
            m_BiForm.AddBi3Control(m_BiStop);
        }


        private void CreateSpecificLogics()
        {
            // start 
            m_ExtTimerBiLogicSpecificList = new List<ExtTimerBiConfigLogicInputSpecific>(2);

            // Each per-input logic receives the form and this object; list order is Start then
            // Stop.
            m_ExtTimerBiLogicSpecificList.Add(new ExtTimerBiConfigLogicInputSpecific(m_BiForm, this, ExtTimerBinaryInputType.Start));
            m_ExtTimerBiLogicSpecificList.Add(new ExtTimerBiConfigLogicInputSpecific(m_BiForm, this, ExtTimerBinaryInputType.Stop));
        }


        private void CreateAndSetSaveAndExit()
        {
            m_SaveAndExit = new ConfirmationImageButton("Confirm_120x55.bmp");
            m_SaveAndExit.button_event += new ConfirmationImageButton.ConfirmationActionEventHandler(m_SaveAndExit_button_event);

            m_BiForm.AddPanel9Control(m_SaveAndExit);
        }


        private void m_SaveAndExit_button_event(ConfirmationImageButton sender)
        {
            // The form closes only if both the registry save and the CANopen call return without
            // throwing.
            BiSetupWrapper.SaveToRegistry(0);
            SverkerDLL.CANOpen.CanOpenManager.Instance.EnabelExtClockInputTrip(true);

            m_BiForm.Close();
        }


        private void m_Bi_button_event(ExtTimerBiSelectionImageButton sender, ExtTimerBinaryInputType type)
        {
            ExtTimerBiConfigLogicInputSpecific spec;

            // Clicking the button that is already selected does nothing, so its controls are not
            // rebuilt.
            if (sender.Type != m_SelectedButton.Type)
            {
                // SuspendLayout and ResumeLayout wrap the clear-and-add so the form lays out once,
                // not after every change.
                m_BiForm.SuspendLayout();

                m_BiForm.ClearPanelControls();
                m_SelectedButton.Selected = false;
                m_SelectedButton = sender;
                m_SelectedButton.Selected = true;

                // If no logic matches the type, the panel is left empty.
                spec = m_ExtTimerBiLogicSpecificList.FirstOrDefault(x => x.Type == type);
                if (spec != null)
                {
                    spec.ShowControls();
                }

                m_BiForm.ResumeLayout();
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_IsDisposed)
            {
                if (disposing)
                {
                    // pass it on to user controls
                    if (m_BiStart != null)
                    {
                        // Each handler is detached before its button is disposed, so the disposed
                        // button keeps no reference back to this object.
                        m_BiStart.button_event -= m_Bi_button_event;
                        m_BiStart.Dispose();
                    }

                    if (m_BiStop != null)
                    {
                        m_BiStop.button_event -= m_Bi_button_event;
                        m_BiStop.Dispose();
                    }

                    if (m_SaveAndExit != null)
                    {
                        m_SaveAndExit.button_event -= m_SaveAndExit_button_event;
                        m_SaveAndExit.Dispose();
                    }

                    if (m_ExtTimerBiLogicSpecificList != null)
                    {
                        //reversed order because list is shortened by one in each loop run
                        for (int i = m_ExtTimerBiLogicSpecificList.Count - 1; i >= 0; --i)
                        {
                            // Each entry is disposed before removal. Walking from the end keeps
                            // the remaining indexes valid as the list shrinks.
                            m_ExtTimerBiLogicSpecificList[i].Dispose();
                            m_ExtTimerBiLogicSpecificList.RemoveAt(i);
                        }                        
                    }
                }

                // user vars
                m_ExtTimerBiLogicSpecificList = null;
                m_BiStart = null;
                m_BiStop = null;
                m_SaveAndExit = null;
                // Only the reference is dropped; the form itself is not disposed here.
                m_BiForm = null;
                m_SelectedButton = null;
                BiSetupWrapper = null;

                m_IsDisposed = true;
            }
        }

        #endregion
    }
}
