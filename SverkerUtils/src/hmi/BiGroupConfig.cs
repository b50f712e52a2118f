/*
 * Builds a binary-input configuration panel with one BiChannelConfig editor per setting and a row
 * of selector buttons. The type of the first setting picks the buttons: BI1–BI4 for
 * BiStdChannelSettings, otherwise the external start/stop pair. At most one editor is created per
 * selector button. Any button click re-evaluates which editors are visible.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GardeRix.hmi;

namespace SverkerUtils.hmi {
    public partial class BiGroupConfig : UserControl {
        private List<BiChannelConfig> configs = new List<BiChannelConfig>();

        public BiGroupConfig()
        {
            InitializeComponent();
            // Puts the external buttons at the BI2 and BI3 spots, x 110 and 220.
            ExtStartButton.Location = BI2Button.Location;
            ExtStopButton.Location = BI3Button.Location;
        }

        public BiGroupConfig(List<BiBaseChannelSettings> settings)
            : this(settings, false)
        {
        }

        public BiGroupConfig(List<BiBaseChannelSettings> settings, bool EnableSave)
            : this()
        {
            // An empty settings list throws here.
            if (settings[0] is BiStdChannelSettings)
            {
                selectorButtons = new List<ImageButton> { BI1Button, BI2Button, BI3Button, BI4Button };
            }
            else
            {
                selectorButtons = new List<ImageButton> { ExtStartButton, ExtStopButton };
            }

            // Hides all designer buttons; the loop re-shows one per editor, so three standard
            // settings show BI1–BI3.
            foreach (Control control in panel_top.Controls)
            {
                control.Visible = false;
            }

            selectorButtons[0].Checked = true;

            for (int i = 0; i < settings.Count && i < selectorButtons.Count; i++)
            {
                BiChanelConfigViewmodel viewModel = new BiChanelConfigViewmodel(settings[i], EnableSave);
                BiChannelConfig config = new BiChannelConfig();
                Controls.Add(config);
                // Each editor takes the placeholder's bounds, so all editors share one area.
                config.Init(ConfigOptionSelectorPlaceHolder.Location, ConfigOptionSelectorPlaceHolder.Size, i == 0, viewModel);
                configs.Add(config);
                selectorButtons[i].Visible = true;
            }
            ConfigOptionSelectorPlaceHolder.Visible = false;
        }

        private void SelectConditionToShow()
        {
            for (int i = 0; i < configs.Count; i++)
            {
                // Editor i is shown only while selector button i is checked.
                configs[i].Visible = i < selectorButtons.Count && selectorButtons[i].Checked;
            }
        }

        private void BIButton_Click(object sender, EventArgs e)
        {
            SelectConditionToShow();
        }
    }
}
