/*
 * A text box that, on each click, loads four key layouts into KeyMaps from translated strings. If
 * the ControlPanel\SIP registry key under the current user has TurnOffAutoDeploy set to "1", it
 * then opens a shared TouchTextInput dialog bound to this box, with the caption set through
 * SetCaption.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SuperSverker.hmi.controls
{
    using tools;
    public class BigKeyboardTextBox : ClickableTextBox
    {
        private String caption;
        /// <summary>
        /// Static, so one dialog is created on first use and shared by every instance; Init rebinds
        /// it to the clicked box each time.
        /// </summary>
        static TouchTextInput tti;

        public BigKeyboardTextBox()
            : base()
        {
            Clicked += new ClickableTextBox.onClick(BigKeyboardTextBox_Clicked);
        }

        public void SetCaption(String Caption)
        {
            caption = Caption;
        }

        void BigKeyboardTextBox_Clicked(object sender, EventArgs e)
        {
            // The first nine characters of each translated string are dropped before the pieces
            // are joined, so every translation must keep a nine-character prefix in front of its
            // keys; Substring throws if a translation is shorter than that.
            tools.KeyMaps.SetLcLetters(
                Languages.Translate.T("Letters_Lower_Case1:   ").Substring(9)+
                Languages.Translate.T("KBD_1L_2:qwertyuiop<").Substring(9) +
                Languages.Translate.T("Letters_Lower_Case3: asdfghjkl ").Substring(9) +
                Languages.Translate.T("Letters_Lower_Case4: zxcvbnm   ").Substring(9)+
                Languages.Translate.T("KBD_1L_5:+()").Substring(9)
                );
            
            KeyMaps.SetUcLetters(
                Languages.Translate.T("KBD_1U_1:‰!#°Ωφµ&*[]").Substring(9) +
                Languages.Translate.T("KBD_1U_2:QWERTYUIOP>").Substring(9) +
                Languages.Translate.T("Letters_Upper_Case3: ASDFGHJKL ").Substring(9) +
                Languages.Translate.T("Letters_Upper_Case4: ZXCVBNM   ").Substring(9) +
                Languages.Translate.T("KBD_1U_5:=≤≥").Substring(9)
                );

            KeyMaps.SetLcSymbols(
                Languages.Translate.T("KBD_2L_1:§«»ƒω®™©÷×~").Substring(9) +
                Languages.Translate.T("KBD_2L_2:ãæêëèÿüîôõå").Substring(9) +
                Languages.Translate.T("KBD_2L_3:äâàáéùúûïöÐ").Substring(9) +
                Languages.Translate.T("KBD_2L_4:¶¥øçýÞñ¼½¾").Substring(9) +
                Languages.Translate.T("KBD_2L_5:±ΣŒ").Substring(9)
                );

            KeyMaps.SetUcSymbols(
                Languages.Translate.T("KBD_2U_1:@¡²³|£$€'´`").Substring(9) +
                Languages.Translate.T("KBD_2U_2:ÃÆÊËÈŸÜÎÔÕÅ").Substring(9) +
                Languages.Translate.T("KBD_2U_3:ÄÂÀÁÉÙÚÛÏÖ¿").Substring(9) +
                Languages.Translate.T("KBD_2U_4:_ŽØÇÝßÑ¹²³").Substring(9) +
                Languages.Translate.T("KBD_2U_5:≠˄˅").Substring(9)
                );

                
            // CreateSubKey opens the key, creating it if it is absent.
            RegistryKey sipKey = Registry.CurrentUser.CreateSubKey("ControlPanel\\SIP");
            if (sipKey != null) {
                // With any value other than "1", the click only reloads the key maps and opens no
                // dialog.
                if (sipKey.GetValue("TurnOffAutoDeploy").ToString() == "1") {
                    if (tti == null)
                    {
                        tti = new TouchTextInput();
                    }

                    
                    tti.Init(this, caption);
                    tti.ShowDialog();
                }
            }
            else {
                // Reached only when CreateSubKey returns null, and the exception propagates out of
                // the click handler.
                throw new Exception("Error: RegCreateKey: ControlPanel\\SIP");
            }
        }
    }
}
