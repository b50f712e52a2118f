/*
 * Holds the HMI's shared static settings: the 640 by 480 screen size, minimum action timings, the
 * colour theme, fonts, and the mode strings that the main action classes return from ToString.
 * Everything is static and most fields are writable, so a change made anywhere is seen by every
 * screen that reads the field afterwards.
 */
using SuperSverker.hmi.applications.GuiStates.Action;
using SuperSverker.hmi.controls.buttons;
using System.Drawing;
using System.Windows.Forms;


namespace SuperSverker.hmi {
    public class HMISettings {

        public const int lcd_width = 640;
        public const int lcd_height = 480;

        /// <summary>
        /// Static initialisers run in declaration order, so effective_screensize must stay above
        /// the two fields below; they copy its Width and Height once, and later assignments to
        /// effective_screensize do not update them.
        /// </summary>
        public static System.Drawing.Size effective_screensize = new System.Drawing.Size(lcd_width, lcd_height);
        public static int effective_screenwidth = effective_screensize.Width;
        public static int effective_screenheight = effective_screensize.Height;

        public const int MIN_TICK_ACTION_EVENT = 800;       // Unfortunately the beeper has to beep at least for this time
        /// <summary>
        /// Counterpart of MIN_TICK_ACTION_EVENT for ramp actions, 200 longer (1000 against 800).
        /// </summary>
        public const int MIN_TICK_ACTION_EVENT_RAMP = 1000;
        /// <summary>
        /// These two heights have no initialiser, so they read 0 until other code assigns them.
        /// </summary>
        public static int menuField_height;
        public static int measureField_height;


        // -- Color GUI theme --------------------
        public static System.Drawing.Color TRAFFIC_WHITE = System.Drawing.Color.FromArgb(255, 255, 255);
        public static System.Drawing.Color LIGHT_BLUE = System.Drawing.Color.FromArgb(197, 211, 215);
        public static System.Drawing.Color WINDOW_GREY = System.Drawing.Color.FromArgb(165, 172, 176);
        public static System.Drawing.Color TRAFFIC_YELLOW = System.Drawing.Color.FromArgb(255, 200, 46);
        public static System.Drawing.Color TRAFFIC_BLUE = System.Drawing.Color.FromArgb(0, 114, 207);
        public static System.Drawing.Color TRAFFIC_GREEN = System.Drawing.Color.FromArgb(0, 154, 61);
        public static System.Drawing.Color TRAFFIC_RED = System.Drawing.Color.FromArgb(255, 0, 0);
        public static System.Drawing.Color TRAFFIC_BLACK = System.Drawing.Color.Black;
        public static System.Drawing.Color TRAFFIC_PURPLE = System.Drawing.Color.FromArgb(190, 51, 225);
        public static System.Drawing.Color TRAFFIC_ORANGE = System.Drawing.Color.Orange;

        /// <summary>
        /// The defaults are kept apart from the live values below so the live colours can be
        /// changed and later restored; Color is a struct, so each assignment copies the value.
        /// </summary>
        public static System.Drawing.Color WARNING_ERROR_COLOR_DEFAULT = TRAFFIC_RED;
        public static System.Drawing.Color WARNING_DISTORTION_COLOR_DEFAULT = TRAFFIC_BLACK;

        public static System.Drawing.Color WARNING_ERROR_COLOR = WARNING_ERROR_COLOR_DEFAULT;
        public static System.Drawing.Color WARNING_DISTORTION_COLOR = WARNING_DISTORTION_COLOR_DEFAULT;
             
        
        
        public static System.Drawing.Color Output_Active_Background = System.Drawing.Color.LightGreen;
        public static System.Drawing.Color Output_MeasMode_Background = System.Drawing.Color.Aqua;



        /// <summary>
        /// Each font takes the family name of a fresh TextBox's default font, so text uses the
        /// platform's default face and only size and style are fixed here: 18, 16 and 14 regular,
        /// 12 and 20 bold.
        /// </summary>
        public static System.Drawing.Font font_text_table = new System.Drawing.Font(new System.Windows.Forms.TextBox().Font.Name, 18, FontStyle.Regular);
        public static System.Drawing.Font font_text_field = new System.Drawing.Font(new System.Windows.Forms.TextBox().Font.Name, 16, FontStyle.Regular);
        public static System.Drawing.Font font_text_label = new System.Drawing.Font(new System.Windows.Forms.TextBox().Font.Name, 14, FontStyle.Regular);


        public static System.Drawing.Font font_text_diag = new System.Drawing.Font(new System.Windows.Forms.TextBox().Font.Name, 12, FontStyle.Bold);
        public static System.Drawing.Font font_extra_feat = new System.Drawing.Font(new System.Windows.Forms.TextBox().Font.Name, 20, FontStyle.Bold);
        

        // ------------------- Storage / Reference file name identifier
        public static string APP_BINARY_ID = "BICONFIG";

        /// <summary>
        /// MainBaseAction subclasses return these strings from ToString, so editing one changes the
        /// text those actions produce.
        /// </summary>
        public static string MODE_ON = "ON";  // Voor backwards compatibilty redenen
        public static string MODE_OFF = "OFF";
        public static string MODE_ONTIME = "ON+TIME";
        public static string MODE_OFFTIME = "OFF+TIME";
        public static string MODE_ONTIME_HOLD = "ONTIME_HOLD";
        public static string MODE_HOLD = "HOLD";

        public static string MODE_HOLD_TRIP = "MODE_HOLD_TRIP";
        public static string MODE_HOLD_PRE_TRIP = "MODE_HOLD_PRE_TRIP";    // Option to force hold if CB is closed prior to injection. Instead of injecting, measure on load.

        public static string MODE_PREFAULT = "PREFAULT";
        public static string MODE_FAULT = "FAULT";
        public static string MODE_FAULTTIME = "FAULT+TIME";
        public static string MODE_PREF_FAULT = "PREFAULT->FAULT";    // MTT -> developers know this
        public static string MODE_PREFAULT_MTT = "MTT";
        public static string MODE_RAMPING = "RAMPING";
        public static string MODE_LIMITS = "LIMITS";
        public static string MODE_PREF_RAMP = "PREF->RAMP";
        /// <summary>
        /// Verbatim string, so the backslashes are literal; the path is rooted without a drive
        /// letter.
        /// </summary>
        public static string LANGUAGE_DIR = @"\SDMemory\SuperSverker\Translations";
    }
}
