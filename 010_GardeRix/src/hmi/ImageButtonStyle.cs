using System.Windows.Forms;

namespace GardeRix.hmi
{
/// <summary>
/// Behaviour chosen per ImageButtonBase; the keypad uses only PushButton.
/// </summary>
public enum ImageButtonStyle { PushButton,CheckBox,RadioButton }

}
