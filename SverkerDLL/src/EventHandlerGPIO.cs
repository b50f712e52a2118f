/*
 * Declares a handler type for GPIO events carrying an EventArgsGpio argument.
 */
namespace SverkerDLL
{
    internal delegate void EventHandlerGPIO(object sender, EventArgsGpio evt);
}
