/*
 * Draws marker crosses on a Graphics with the given pen, centred on (x, y), each arm reaching size
 * pixels out.
 */
namespace GraphicsExtensions
{
    public static class GraphicsExtension
    {
        public static void DrawCross(this System.Drawing.Graphics GraphicsObject, System.Drawing.Pen p, int x, int y, int size)
        {
            GraphicsObject.DrawLine(p, x, y - size, x, y + size);
            GraphicsObject.DrawLine(p, x-size,y, x+size, y);
        }

        public static void Draw_X_Cross(this System.Drawing.Graphics GraphicsObject, System.Drawing.Pen p, int x, int y, int size)
        {
            // Both diagonals: size 3 at (10,10) gives (7,7)-(13,13) and (7,13)-(13,7).
            GraphicsObject.DrawLine(p, x - size, y - size, x + size, y + size);
            GraphicsObject.DrawLine(p, x - size, y + size, x + size, y - size);
        }


    }
}
