/*
 * Opens the binary-input overview in a modal tools dialog, handing it the setup, expert flag,
 * timing mode and callback, and reports whether it closed with OK.
 */
using System;
using SuperSverker.logic;

namespace SuperSverker.hmi.tools.Bi
{
    public class BiOverviewHandler
    {
        public static bool ShowOverview(BiSetupWrapper biSetupWrapper, bool expertModeEnabled, int timingMode_BI, Action<BiSetupWrapper, BinaryInputType, bool, int> action)
        {
            // The using block disposes the form once ShowDialog returns, whatever the result.
            using (GenericToolsForm<BiOverviewUi> dialog = new GenericToolsForm<BiOverviewUi>(new BiOverviewUi(biSetupWrapper, expertModeEnabled, timingMode_BI, action)))
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    return true;
            return false;
        }
    }
}
