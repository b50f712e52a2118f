/*
 * Places a generator's name label near the tip of its vector in a polar diagram. The constructor
 * copies amplitude and angle from the item. UpdateAmplitudePercent nudges only the local amplitude
 * copy, so SetItemPoint must run again afterwards for ItemPoint to follow.
 */
using System;
using System.Drawing;

namespace SuperSverker.hmi.tools.Diagram
{
    public class TextItem
    {
        public double AmplitudePercent { get; private set; }
        public double Angle { get; private set; }
        public GeneratorItem Item { get; private set; }
        public Point ItemPoint { get; private set; }

        private Point m_Origin;
        private double m_Radius;

        public TextItem(GeneratorItem item, Point origin, double radius)
        {
            this.m_Origin = origin;
            this.m_Radius = radius;

            Item = item;

            AmplitudePercent = Item.AmplitudePercent;
            Angle = Item.Angle;
        }

        public Size GetTextSize(Font font)
        {
            SizeF size;

            // Measures on a throwaway 1x1 bitmap's Graphics, so no visible control or paint event
            // is needed.
            using (Bitmap b = new Bitmap(1, 1))
                size = Graphics.FromImage(b).MeasureString(Item.Name, font);

            return size.ToSize();
        }

        public void UpdateAmplitudePercent()
        {
            // Above -0.8 the amplitude drops by 0.05, for example 1.0 to 0.95; at or below -0.8 it
            // rises by 0.05.
            AmplitudePercent += AmplitudePercent > -0.8 ? -0.05 : 0.05;
        }

        public void SetItemPoint()
        {
            // Finds a point 20 pixels short of the tip along the angle, with y subtracted because
            // screen y grows downward; origin (100,100), radius 100, amplitude 1 and angle 0 give
            // (180,100).
            int x = Convert.ToInt32(this.m_Origin.X + (AmplitudePercent * this.m_Radius - 20) * Math.Cos(Angle));
            int y = Convert.ToInt32(this.m_Origin.Y - (AmplitudePercent * this.m_Radius - 20) * Math.Sin(Angle));

            // The zig-zaging normal to the vector-line between the origin and the arrow-endpoint
            int normalOffset = 10;
            // Current items shift 10 pixels to the opposite side of the line from other items, so
            // in that example a current label lands at (180,90).
            double normalAngle = Item is CurrentGeneratorItem ? Angle + Math.PI / 2 : Angle - Math.PI / 2;

            x = Convert.ToInt32(x + normalOffset * Math.Cos(normalAngle));
            y = Convert.ToInt32(y - normalOffset * Math.Sin(normalAngle));

            ItemPoint = new Point(x, y);
        }
    }
}
