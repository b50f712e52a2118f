namespace SuperSverker.hmi.applications.GuiStates.Action
{
    /// <summary>
    /// One step of a state's action ring; NextAction is the step that follows it.
    /// </summary>
    public abstract class BaseAction<T>
    {
        public T NextAction { get; set; }
    }
}
