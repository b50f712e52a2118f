/*
 * Declares the handler signature for focus changes, taking a sender and FocusEventArgs.
 */
namespace SuperSverker.hmi
{
    public delegate void FocusChangeHandler(object sender, FocusEventArgs e);
}
