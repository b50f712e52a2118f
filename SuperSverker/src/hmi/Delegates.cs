/*
 * Declares the delegate signatures for generator selection, generator updates, trigger processing
 * and user actions; only the selection handler returns a bool.
 */
namespace SuperSverker.hmi
{
    public delegate bool GeneratorSelectedEventHandler(object sender, GeneratorSelectedEventArgs args);

    public delegate void GeneratorUpdateEventHandler(object sender, GeneratorUpdateEventArgs args);

    public delegate void ProcessTriggerEvent(object values);

    public delegate void UserActionEventHandler(object sender, UserActionEventArgs evt);
}
