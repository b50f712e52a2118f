/*
 * Lets a caller edit an integer through a modal keypad. Edit wraps the value and digit limit in an
 * EditableInt32, the keypad writes the typed number back into it on OK, and Edit returns that
 * number, or the untouched input for any other dialog result.
 */
namespace GardeRix.hmi
{
    class EditableInt32
    {
        public EditableInt32(int value, int maxDigits)
        {
            this.Value     = value;
            this.MaxDigits = maxDigits;
        }



        public int Value { get; set; }
        public int MaxDigits { get; private set; }
    }

    public class NumericalKeypad
    {
        public static int Edit(string name, int value, int maxDigits)
        {
            EditableInt32 ei           = new EditableInt32(value, maxDigits);
            NumericalKeypadForm kpForm = new NumericalKeypadForm(name, ei);

            #region Center on Primary Screen
            // Centers the form in the primary screen's working area: an 800-pixel-wide area and a
            // 312-pixel-wide form give x = 400 - 156 = 244.
            kpForm.Location = new System.Drawing.Point(
                System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / 2 - kpForm.Width / 2, 
                System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / 2 - kpForm.Height / 2);
            #endregion


            if (kpForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return ei.Value;
            }

            return value;
        }
    }
}
