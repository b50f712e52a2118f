/*
 * Shows a borderless, topmost error dialog whose caption is a translated heading and whose body
 * joins a label for the reporting instance with a label for the error cause. The static helpers
 * turn integer codes into text through switch statements and call Languages.Translate.T on each
 * lookup, so a code outside the known range falls back to the "UnKnown!" text instead of failing.
 * Every construction runs InitializeComponent and then Localize, which refills static tables
 * shared by all instances.
 */
using System.Windows.Forms;
using SverkerDLL;

namespace SuperSverker.hmi.tools
{
    public partial class Form_Error : Form
    {
        #region Construction/Destruction

        /// <summary>
        /// Localize must come after InitializeComponent only by convention here; it is static and
        /// rewrites the shared tables each time any dialog is built.
        /// </summary>
        public Form_Error()
        {
            InitializeComponent();
            Localize();
        }

        /// <summary>
        /// Chaining to this() creates the labels before their Text is set. For example, Instance 5
        /// and Cause 14 give "U2: OPEN CURRENT CIRCUIT", with the cause part passed through the
        /// translator.
        /// </summary>
        public Form_Error(ErrorEventArgs e)
			: this()
		{
            caption.Text = Languages.Translate.T("Error message");
            text.Text = GetGenName(e.Instance) + ": " + GetError(e.Cause);
		}
        #endregion

        #region Event

        /// <summary>
        /// DialogResult is set before Close so that a caller waiting on ShowDialog receives OK.
        /// </summary>
        private void imageButton1_Click(object sender, System.EventArgs e)
        {
          DialogResult = DialogResult.OK;
          Close();
        }
        /// <summary>
        /// Fixed bounds of 120,80 with size 400x320 replace the designer's placement. They are set
        /// before base.OnLoad so that Load handlers already see the final position.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
          Bounds = new System.Drawing.Rectangle(
            120,
            80,
            400,
            320);

          base.OnLoad(e);
        }
	    #endregion
        
        #region Localize

        /// <summary>
        /// Each slot index matches the code used by GetGenName, GetError and the PerfName entries.
        /// The array sizes declared under Data must grow if a code is added, or the assignment
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static void Localize()
        {
            Nr2Gen[0] = global::Languages.Translate.T("UnKnown0");
            Nr2Gen[1] = "I1";
            Nr2Gen[2] = "I2";
            Nr2Gen[3] = "I3";
            Nr2Gen[4] = "U1";
            Nr2Gen[5] = "U2";
            Nr2Gen[6] = "U3";
            Nr2Gen[7] = "U4";
            Nr2Gen[8] = global::Languages.Translate.T("UnKnown8");
            Nr2Gen[9] = global::Languages.Translate.T("IO");
            Nr2Gen[10] = global::Languages.Translate.T("UnKnown!");

            ErrCause[0] = global::Languages.Translate.T("GENERIC");
            ErrCause[1] = global::Languages.Translate.T("CURRENT");
            ErrCause[2] = global::Languages.Translate.T("VOLTAGE");
            ErrCause[3] = global::Languages.Translate.T("TEMPERATURE");
            ErrCause[4] = global::Languages.Translate.T("CAN BUS ERROR");
            ErrCause[5] = global::Languages.Translate.T("DEV_SPECIFIC");
            ErrCause[6] = global::Languages.Translate.T("RESERVED");
            ErrCause[7] = global::Languages.Translate.T("MANUF_SPECIFIC");
            ErrCause[8] = global::Languages.Translate.T("LOAD_LIMIT");
            ErrCause[9] = global::Languages.Translate.T("UNCALIBRATED");
            ErrCause[10] = global::Languages.Translate.T("INPUT_POWER");
            ErrCause[11] = global::Languages.Translate.T("AUTOZERO");
            ErrCause[12] = global::Languages.Translate.T("ILLEGAL_OPERATION");
            ErrCause[13] = global::Languages.Translate.T("DISTORTION");
            ErrCause[14] = global::Languages.Translate.T("OPEN CURRENT CIRCUIT");
            ErrCause[15] = global::Languages.Translate.T("VOLTAGE SHORT CIRCUIT");
            ErrCause[16] = global::Languages.Translate.T("ZC_CALCULATION");
            ErrCause[17] = global::Languages.Translate.T("SHUTDOWN");
            ErrCause[18] = global::Languages.Translate.T("UnKnown!");

            PerfName[0] = global::Languages.Translate.T("Boot Loader");
            PerfName[1] = "U";
            PerfName[2] = "I";
            PerfName[3] = global::Languages.Translate.T("IO");
            PerfName[4] = global::Languages.Translate.T("UnKnown!");
        }
        #endregion

        #region Static
        
        /// <summary>
        /// Codes 0 and 8 have their own unknown texts. 10, any larger value and negatives all reach
        /// the default, so -1 yields the "UnKnown!" translation.
        /// </summary>
        public static string GetGenName(int gen_nr)
        {
            switch (gen_nr)
            {
                case 0:
                    return global::Languages.Translate.T("UnKnown0");
                case 1:
                    return "I1";
                case 2:
                    return "I2";
                case 3:
                    return "I3";
                case 4:
                    return "U1";
                case 5:
                    return "U2";
                case 6:
                    return "U3";
                case 7:
                    return "U4";
                case 8:
                    return global::Languages.Translate.T("UnKnown8");
                case 9:
                    return global::Languages.Translate.T("IO");
                default:
                    return global::Languages.Translate.T("UnKnown!");
            }
        }
        /// <summary>
        /// Known causes run from 0 to 17. 18, -1 or any other value returns the "UnKnown!"
        /// translation.
        /// </summary>
        public static string GetError(int err_nr)
        {
            switch (err_nr)
            {
                case 0:
                    return global::Languages.Translate.T("GENERIC");
                case 1:
                    return global::Languages.Translate.T("CURRENT");
                case 2:
                    return global::Languages.Translate.T("VOLTAGE");
                case 3:
                    return global::Languages.Translate.T("TEMPERATURE");
                case 4:
                    return global::Languages.Translate.T("CAN BUS ERROR");
                case 5:
                    return global::Languages.Translate.T("DEV_SPECIFIC");
                case 6:
                    return global::Languages.Translate.T("RESERVED");
                case 7:
                    return global::Languages.Translate.T("MANUF_SPECIFIC");
                case 8:
                    return global::Languages.Translate.T("LOAD_LIMIT");
                case 9:
                    return global::Languages.Translate.T("UNCALIBRATED");
                case 10:
                    return global::Languages.Translate.T("INPUT_POWER");
                case 11:
                    return global::Languages.Translate.T("AUTOZERO");
                case 12:
                    return global::Languages.Translate.T("ILLEGAL_OPERATION");
                case 13:
                    return global::Languages.Translate.T("DISTORTION");
                case 14:
                    return global::Languages.Translate.T("OPEN CURRENT CIRCUIT");
                case 15:
                    return global::Languages.Translate.T("VOLTAGE SHORT CIRCUIT");
                case 16:
                    return global::Languages.Translate.T("ZC_CALCULATION");
                case 17:
                    return global::Languages.Translate.T("SHUTDOWN");
                default:
                    return global::Languages.Translate.T("UnKnown!");
            }
        }
        /// <summary>
        /// Higher severity picks a stronger icon only up to 4: 5 maps to Question, 4 to Stop, 3 to
        /// Warning and 2 to Asterisk. 1, 0, 6 and negatives all give None.
        /// </summary>
        public static MessageBoxIcon GetIcon(int severity)
        {
            switch (severity)
            {
                case 5:
                    return MessageBoxIcon.Question;
                case 4:
                    return MessageBoxIcon.Stop;
                case 3:
                    return MessageBoxIcon.Warning;
                case 2:
                    return MessageBoxIcon.Asterisk;
                case 1:
                    return MessageBoxIcon.None;
                default:
                    return MessageBoxIcon.None;
            }
        }
        #endregion

        #region Data

        /// <summary>
        /// Each table is one slot longer than its highest named code: 11 for instances 0–10, 19 for
        /// causes 0–18 and 5 for the PerfName entries. The last slot holds the "UnKnown!" text.
        /// </summary>
        private static string[] Nr2Gen = new string[11];
        private static string[] ErrCause = new string[19];
        private static string[] PerfName = new string[5];
        #endregion
    }
}
