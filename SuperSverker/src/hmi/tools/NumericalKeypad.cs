/*
 * Declares the event handler signature for numerical keypad events.
 */
using System.Windows.Forms;
using SuperSverker.hmi.tools.Keypad.Enumerations;

namespace SuperSverker.hmi.tools
{
    public delegate void NumericalKeypadEventHandler(object sender, NumericalKeypadEventArgs args);
}
