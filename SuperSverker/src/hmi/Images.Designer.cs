namespace SuperSverker.hmi {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        internal class Images {
        
            private static global::System.Resources.ResourceManager resourceMan;
        
            private static global::System.Globalization.CultureInfo resourceCulture;
        
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            internal Images() {
            }
        
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
            internal static global::System.Resources.ResourceManager ResourceManager {
                get {
                    if (object.ReferenceEquals(resourceMan, null)) {
                        global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SuperSverker.hmi.SuperSverker.hmi.Images", typeof(Images).Assembly);
                        resourceMan = temp;
                    }
                    return resourceMan;
                }
            }
        
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
            internal static global::System.Globalization.CultureInfo Culture {
                get {
                    return resourceCulture;
                }
                set {
                    resourceCulture = value;
                }
            }
        
            internal static System.Drawing.Bitmap BI_CONFIG_94x38 {
                get {
                    object obj = ResourceManager.GetObject("BI_CONFIG_94x38", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap BI_off {
                get {
                    object obj = ResourceManager.GetObject("BI_off", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap BI_on {
                get {
                    object obj = ResourceManager.GetObject("BI_on", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap BI_ON_OFF_120x55 {
                get {
                    object obj = ResourceManager.GetObject("BI_ON_OFF_120x55", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Blank_110x50 {
                get {
                    object obj = ResourceManager.GetObject("Blank_110x50", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Blank_120x55 {
                get {
                    object obj = ResourceManager.GetObject("Blank_120x55", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Blank_214x32 {
                get {
                    object obj = ResourceManager.GetObject("Blank_214x32", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Blank_50x50 {
                get {
                    object obj = ResourceManager.GetObject("Blank_50x50", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Blank_60x32 {
                get {
                    object obj = ResourceManager.GetObject("Blank_60x32", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Blank_94x38 {
                get {
                    object obj = ResourceManager.GetObject("Blank_94x38", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Browse_left_50x50 {
                get {
                    object obj = ResourceManager.GetObject("Browse_left_50x50", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Browse_right_50x50 {
                get {
                    object obj = ResourceManager.GetObject("Browse_right_50x50", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Buttons_Keypad {
                get {
                    object obj = ResourceManager.GetObject("Buttons_Keypad", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Buttons_Keypad_Cancel {
                get {
                    object obj = ResourceManager.GetObject("Buttons_Keypad_Cancel", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Buttons_Keypad_Clear {
                get {
                    object obj = ResourceManager.GetObject("Buttons_Keypad_Clear", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Buttons_Keypad_Delete {
                get {
                    object obj = ResourceManager.GetObject("Buttons_Keypad_Delete", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Buttons_Keypad_OK {
                get {
                    object obj = ResourceManager.GetObject("Buttons_Keypad_OK", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Buttons_Keypad_ON_OFF {
                get {
                    object obj = ResourceManager.GetObject("Buttons_Keypad_ON_OFF", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Cartesian_diagram_64x64 {
                get {
                    object obj = ResourceManager.GetObject("Cartesian_diagram_64x64", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Change_120x55 {
                get {
                    object obj = ResourceManager.GetObject("Change_120x55", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Close_110x50 {
                get {
                    object obj = ResourceManager.GetObject("Close_110x50", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Config_64x64 {
                get {
                    object obj = ResourceManager.GetObject("Config_64x64", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Config_84x86 {
                get {
                    object obj = ResourceManager.GetObject("Config_84x86", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Config_BI_1_84x86 {
                get {
                    object obj = ResourceManager.GetObject("Config_BI_1_84x86", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Config_BI_2_84x86 {
                get {
                    object obj = ResourceManager.GetObject("Config_BI_2_84x86", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Config_BI_3_84x86 {
                get {
                    object obj = ResourceManager.GetObject("Config_BI_3_84x86", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Config_BI_4_84x86 {
                get {
                    object obj = ResourceManager.GetObject("Config_BI_4_84x86", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Confirm_110x50 {
                get {
                    object obj = ResourceManager.GetObject("Confirm_110x50", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Confirm_120x55 {
                get {
                    object obj = ResourceManager.GetObject("Confirm_120x55", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap CONFIRM_64x64 {
                get {
                    object obj = ResourceManager.GetObject("CONFIRM_64x64", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Contact_120x55 {
                get {
                    object obj = ResourceManager.GetObject("Contact_120x55", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Create_new_94x38 {
                get {
                    object obj = ResourceManager.GetObject("Create_new_94x38", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Delete_94x38 {
                get {
                    object obj = ResourceManager.GetObject("Delete_94x38", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Error {
                get {
                    object obj = ResourceManager.GetObject("Error", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Error_48x48 {
                get {
                    object obj = ResourceManager.GetObject("Error_48x48", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Fatal_48x48 {
                get {
                    object obj = ResourceManager.GetObject("Fatal_48x48", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Hysteresis {
                get {
                    object obj = ResourceManager.GetObject("Hysteresis", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap I_Direction_Left_50x50 {
                get {
                    object obj = ResourceManager.GetObject("I_Direction_Left_50x50", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap I_Direction_Right_50x50 {
                get {
                    object obj = ResourceManager.GetObject("I_Direction_Right_50x50", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Imp_1_110x50 {
                get {
                    object obj = ResourceManager.GetObject("Imp_1_110x50", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Imp_2_110x50 {
                get {
                    object obj = ResourceManager.GetObject("Imp_2_110x50", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Imp_3_110x50 {
                get {
                    object obj = ResourceManager.GetObject("Imp_3_110x50", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Info_48x48 {
                get {
                    object obj = ResourceManager.GetObject("Info_48x48", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Menu_74x54 {
                get {
                    object obj = ResourceManager.GetObject("Menu_74x54", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap NC_120x55 {
                get {
                    object obj = ResourceManager.GetObject("NC_120x55", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap NO_120x55 {
                get {
                    object obj = ResourceManager.GetObject("NO_120x55", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap OPEN_TEST_94x38 {
                get {
                    object obj = ResourceManager.GetObject("OPEN_TEST_94x38", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Polar_diagram_64x64 {
                get {
                    object obj = ResourceManager.GetObject("Polar_diagram_64x64", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Prefault_110x50 {
                get {
                    object obj = ResourceManager.GetObject("Prefault_110x50", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Prefault_Fault_110x50 {
                get {
                    object obj = ResourceManager.GetObject("Prefault_Fault_110x50", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Primary_Secondary_Text_button_94x38 {
                get {
                    object obj = ResourceManager.GetObject("Primary_Secondary_Text_button_94x38", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Quick_save_94x38 {
                get {
                    object obj = ResourceManager.GetObject("Quick_save_94x38", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Reset_94x38 {
                get {
                    object obj = ResourceManager.GetObject("Reset_94x38", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Run_190x60 {
                get {
                    object obj = ResourceManager.GetObject("Run_190x60", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Save_110x50 {
                get {
                    object obj = ResourceManager.GetObject("Save_110x50", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap SAVE_TEST_94x38 {
                get {
                    object obj = ResourceManager.GetObject("SAVE_TEST_94x38", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Stop_190x60 {
                get {
                    object obj = ResourceManager.GetObject("Stop_190x60", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap SVERKER_900_Display_01_620x340 {
                get {
                    object obj = ResourceManager.GetObject("SVERKER_900_Display_01_620x340", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap System_Config_84x86 {
                get {
                    object obj = ResourceManager.GetObject("System_Config_84x86", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap SYSTEM_CONFIG_up_down_64x64 {
                get {
                    object obj = ResourceManager.GetObject("SYSTEM_CONFIG_up_down_64x64", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Threshold {
                get {
                    object obj = ResourceManager.GetObject("Threshold", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Voltage_120x55 {
                get {
                    object obj = ResourceManager.GetObject("Voltage_120x55", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Voltage_normal_600x200 {
                get {
                    object obj = ResourceManager.GetObject("Voltage_normal_600x200", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Voltage_normal_U4_600x200 {
                get {
                    object obj = ResourceManager.GetObject("Voltage_normal_U4_600x200", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Warning {
                get {
                    object obj = ResourceManager.GetObject("Warning", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Warning_48x48 {
                get {
                    object obj = ResourceManager.GetObject("Warning_48x48", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        
            internal static System.Drawing.Bitmap Warning_for_CG_VG {
                get {
                    object obj = ResourceManager.GetObject("Warning_for_CG_VG", resourceCulture);
                    return ((System.Drawing.Bitmap)(obj));
                }
            }
        }
}
