namespace SuperSverker.hmi.applications
{
    /// <summary>
    /// The states a screen names when it moves the session between armed and active, numbered
    /// as Application_MainMenu sends them.
    /// </summary>
    public static class BaseState
    {
        public enum STATE_MODE { ACTIVE = 1, ARMED = 3 }
    }
}
