/*
 * Delegate type for handlers that receive the background colour carried in ColorEventArgs.
 */
using System.Windows.Forms;

namespace SverkerUtils.hmi
{
	public delegate void EventHandlerExtMeter(object sender, ColorEventArgs evt);
}
