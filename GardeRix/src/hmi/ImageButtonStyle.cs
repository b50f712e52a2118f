using System.Windows.Forms;

namespace GardeRix.hmi
{
/// <summary>
/// Behaviour chosen per ImageButtonBase; the keypad uses only PushButton. The screens of
/// SverkerUtils name the same three behaviours otherwise: a plain press (Normal, Button,
/// PossitiveNoToggle), an on/off toggle (ToggleButton) and one selection of a group (ImageOnly).
/// </summary>
public enum ImageButtonStyle { PushButton,CheckBox,RadioButton,
    Normal = PushButton, Button = PushButton, PossitiveNoToggle = PushButton,
    ToggleButton = CheckBox, ImageOnly = RadioButton }

}
