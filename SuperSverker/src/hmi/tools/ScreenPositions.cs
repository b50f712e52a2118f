/*
 * Names three placements: centred on the application, centred on the screen, or centred at the
 * top.
 */
namespace SuperSverker.hmi.tools
{
    public enum ScreenPositions
    {
        CenterOfApplication,
        CenterOfScreen,
        CenterTop
    }
}
