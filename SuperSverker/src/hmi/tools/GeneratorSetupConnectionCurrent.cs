/*
 * Tab page for choosing how the current generator is connected: normal, serial or parallel. A
 * connection object reports whether the choice is available and which mode is active;
 * SetButtonsState reads it and sets the three buttons and the picture to match. Each button
 * handler switches mode only when it differs from the current one, updates the worksheet angle,
 * then resyncs the view, and Update resyncs on demand.
 */
using SuperSverker.hmi.controls;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.buttons.DisableSelection;
using SuperSverker.hmi.controls.tab;
using SverkerDLL;
using SverkerDLL.Database;

namespace SuperSverker.hmi.tools
{
    public partial class GeneratorSetupConnectionCurrent : TabViewUserControl
    {
        public GeneratorSetupConnectionCurrent()
        {
            InitializeComponent();

            // These names are the keys later passed to SetActiveImage; the serial picture is
            // picked from CG_IMPROVED by the same test in both places.
            m_ImageSelector = new ImageSelector(new[]
                                                    {
                                                        "Current-normal_600x200.bmp"
                                                        , SverkerDLL.SYSTEM_SETTINGS.CG_IMPROVED == 1 ? "Current-serial_CG_Improved_600x200.bmp" : "Current-serial_600x200.bmp"
                                                        , "Current-parallel_600x200.bmp"
                                                    });
            panelImage.Controls.Add(m_ImageSelector);
            m_Connection = new GeneratorSetupCurrentConnection();

            // Syncs the view once at construction; later changes rely on Update or the button
            // handlers.
            SetButtonsState();
        }

        private void SetButtonsState()
        {
            // When the connection is not enabled only the normal button stays visible, disabled
            // but shown selected; the picture and the mode field are left as they were.
            if(!m_Connection.enabled())
            {
                i_series_120x55.Enabled = false;
                i_series_120x55.Visible = false;
                i_parallel_120x55.Enabled = false;
                i_parallel_120x55.Visible = false;
                i_normal_120x55.Enabled = false;
                i_normal_120x55.Selected = true; 
                return;
            }

            mode = m_Connection.getMode();

            if (mode == GeneratorModeEnum.normal)
            {
                m_ImageSelector.SetActiveImage("Current-normal_600x200.bmp");
                i_normal_120x55.Selected = true;
                i_series_120x55.Selected = false;
                i_parallel_120x55.Selected = false;
            }
            else if (mode == GeneratorModeEnum.serial)
            {
                m_ImageSelector.SetActiveImage(SverkerDLL.SYSTEM_SETTINGS.CG_IMPROVED == 1 ? "Current-serial_CG_Improved_600x200.bmp" : "Current-serial_600x200.bmp");
                i_normal_120x55.Selected = false;
                i_series_120x55.Selected = true;
                i_parallel_120x55.Selected = false;
            }
            else
            {
                // Any mode other than normal or serial lands here and shows the parallel picture.
                m_ImageSelector.SetActiveImage("Current-parallel_600x200.bmp");
                i_normal_120x55.Selected = false;
                i_series_120x55.Selected = false;
                i_parallel_120x55.Selected = true;
            }
        }

        public override void Update()
        {
            SetButtonsState();
        }

        private void i_normal_120x55_button_event(DisableSelectionImageButton sender)
        {
            // The mode is read fresh from the connection, so pressing the already active button
            // does nothing.
            mode = m_Connection.getMode();
            if (mode != GeneratorModeEnum.normal)
            {
                m_Connection.normalClick();
                DeviceDatabase db = DeviceDatabase.Instance;
                // Normal restores the default angle, while serial and parallel both set the I3
                // angle to 0.
                WorkSheet.SetDefaultAngle(2);
                SetButtonsState();
            }
        }

        private void i_series_120x55_button_event(DisableSelectionImageButton sender)
        {
            mode = m_Connection.getMode();
            if (mode != GeneratorModeEnum.serial)
            {
                m_Connection.serialClick();
                WorkSheet.SetAngle(0, "I3");
                SetButtonsState();
            }
        }

        private void i_parallel_120x55_button_event(DisableSelectionImageButton sender)
        {
            mode = m_Connection.getMode();
            if (mode != GeneratorModeEnum.parallel)
            {
                m_Connection.parallelClick();
                WorkSheet.SetAngle(0, "I3");
                SetButtonsState();
            }
        }


        /// <summary>
        /// Only a copy of the last mode read from the connection; each handler reads it again
        /// before use.
        /// </summary>
        protected GeneratorModeEnum mode = GeneratorModeEnum.normal;

        private GeneratorConnectionSetup m_Connection;

        private ImageSelector m_ImageSelector;
    }
}
