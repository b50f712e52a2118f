/*
 * A user control that shows one of seven speed steps as a row of three left-pointing triangles,
 * two pause bars and three right-pointing triangles, with the active part in yellow on blue. The
 * constructor computes every shape once from the given size, and OnPaint only picks a brush per
 * shape by comparing State with the Speed values. State holds a Speed value as an int and keeps
 * Direction equal to its distance from PAUSED. Increase and Decrease step it within the enum
 * range, and GetSpeed turns that distance into a speed multiplier.
 */
using SuperSverker.hmi.controls.buttons;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.speedIndicator
{
    public class SpeedIndicator : UserControl
    {
        /// <summary>
        /// Order matters: the int values 0 to 6 run from fastest reverse to fastest forward with
        /// PAUSED = 3 in the middle, and all arithmetic on state relies on it.
        /// </summary>
        public enum Speed { REVERSE_FAST, REVERSE_NORMAL, REVERSE_SLOW, PAUSED, FORWARD_SLOW, FORWARD_NORMAL, FORWARD_FAST }

        private System.ComponentModel.IContainer components = null;
        private int state = (int)Speed.PAUSED;
        /// <summary>
        /// dx is the horizontal unit, a twenty-third of the width, and dy a quarter of the height;
        /// both are fixed in the constructor and also used by the shape builders.
        /// </summary>
        private int dx, dy;

        private Point[] triangle1, triangle2, triangle3, triangle4, triangle5, triangle6, pause1, pause2;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
        }

        public SpeedIndicator(Size size)
        {
            State = (int)Speed.PAUSED;
            Direction = state - (int)Speed.PAUSED;

            InitializeComponent();
            Size = size;

            // Worked layout for a 230x40 control: dx = 10, dy = 10, mitt = 20, botten = 30; the
            // left triangles span x 10-30, 40-60 and 70-90, the pause bars 110-115 and 120-125,
            // and the right triangles 145-165, 175-195 and 205-225, all inside the 230 width.
            dx = Width / 23;
            int dx2 = 2 * dx;
            int dx3 = 3 * dx;
            dy = Height / 4;
            int mitt = Height / 2;
            int botten = Height - dy;
            int offset = 0;
            triangle1 = getTriangle(offset, mitt, dx3, botten); // left, pointing left
            offset += 3 * dx;
            triangle2 = getTriangle(offset, mitt, dx3, botten); // left, pointing left
            offset += 3 * dx;
            triangle3 = getTriangle(offset, mitt, dx3, botten); // left, pointing left
            offset += 3 * dx;
            offset += 2 * dx; // skip space for pause
            pause1 = getPause(offset, botten);
            offset += dx;
            pause2 = getPause(offset, botten);
            offset += dx / 2 + 2 * dx; // skip space for pause
            triangle4 = getTriangleUp(offset, mitt, dx2, botten); // right, pointing right
            offset += 3 * dx;
            triangle5 = getTriangleUp(offset, mitt, dx2, botten); // right, pointing right
            offset += 3 * dx;
            triangle6 = getTriangleUp(offset, mitt, dx2, botten); // right, pointing right
        }

        /// <summary>
        /// Puts the tip at dx + offset on the middle line and the base at dx3 + offset, so the
        /// triangle points left; the first point is repeated to close the outline.
        /// </summary>
        private Point[] getTriangle(int offset, int mitt, int dx3, int botten)
        {
            return new Point[]{
                new Point(dx + offset, mitt),
                new Point(dx3 + offset, dy),
                new Point(dx3 + offset, botten),
                new Point(dx + offset, mitt)
            };
        }

        /// <summary>
        /// Mirror of getTriangle: the base sits at offset and the tip dx2 to the right, so the
        /// shape points right.
        /// </summary>
        private Point[] getTriangleUp(int offset, int mitt, int dx2, int botten)
        {
            return new Point[]{
                new Point(dx2 + offset, mitt),
                new Point(offset, dy),
                new Point(offset, botten),
                new Point(dx2 + offset, mitt)
            };
        }

        /// <summary>
        /// A bar dx / 2 wide running from dy down to botten, closed by repeating its first corner.
        /// </summary>
        private Point[] getPause(int offset, int botten)
        {
            return new Point[]{
                new Point(offset, dy),
                new Point(dx / 2 + offset, dy),
                new Point(dx / 2 + offset, botten),
                new Point(offset, botten),
                new Point(offset, dy)
            };
        }

        public int State
        {
            get { return state; }
            // No range check here; only Increase and Decrease clamp the value to 0..6.
            set
            {
                state = value;
                // Direction is negative for reverse, zero for paused and positive for forward.
                Direction = state - (int)Speed.PAUSED;
                this.InvokeIfRequired(e => Invalidate());
            }
        }

        public int Direction
        {
            get;
            set;
        }

        public double GetSpeed()
        {
            // Distance from PAUSED: 0 or 1 give 0.6, 2 gives 1 and 3 gives 1.4, so PAUSED returns
            // the same as the slow steps; e.g. REVERSE_NORMAL (1) is 2 away and yields 1.
            int val = Math.Abs(state - (int)Speed.PAUSED);
            switch (val)
            {
                case 0:
                    return 0.6;
                case 1:
                    return 0.6;
                case 2:
                    return 1;
                case 3:
                    return 1.4;
                default:
                    return 0.6;
            }
        }

        public void Increase()
        {
            // Clamps at FORWARD_FAST (6); e.g. from PAUSED (3) it goes to FORWARD_SLOW (4) and
            // Direction becomes 1.
            State = Math.Min(State + 1, (int)Speed.FORWARD_FAST);
            Direction = state - (int)Speed.PAUSED;
            Invalidate();
        }

        public void Decrease()
        {
            // Clamps at REVERSE_FAST (0), so further calls leave State at 0 and Direction at -3.
            State = Math.Max(State - 1, (int)Speed.REVERSE_FAST);
            Direction = state - (int)Speed.PAUSED;
            Invalidate();
        }

        public void Remove()
        {
            // Resetting to PAUSED before hiding means the pause bars are lit if the control is
            // shown again.
            State = (int)Speed.PAUSED;
            Hide();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (Brush yellow = new SolidBrush(HMISettings.TRAFFIC_YELLOW))
            using (Brush blue = new SolidBrush(HMISettings.TRAFFIC_BLUE))
            using (Brush light_blue = new SolidBrush(HMISettings.LIGHT_BLUE))
            using (Pen black = new Pen(HMISettings.TRAFFIC_BLACK))
            {
                g.FillRectangle(light_blue, new Rectangle(0, 0, Width, Height));
                // The outline uses Width - 1 and Height - 1 because DrawRectangle covers one pixel
                // more than its size, keeping the border inside the control.
                g.DrawRectangle(black, new Rectangle(0, 0, Width - 1, Height - 1));
                // Reverse triangles light up from the pause side outward: at REVERSE_SLOW only
                // triangle3 is yellow, at REVERSE_FAST all three are.
                g.FillPolygon(State <= (int)Speed.REVERSE_FAST ? yellow : blue, triangle1);
                g.FillPolygon(State <= (int)Speed.REVERSE_NORMAL ? yellow : blue, triangle2);
                g.FillPolygon(State <= (int)Speed.REVERSE_SLOW ? yellow : blue, triangle3);

                g.FillPolygon(State == (int)Speed.PAUSED ? yellow : blue, pause1);
                g.FillPolygon(State == (int)Speed.PAUSED ? yellow : blue, pause2);

                // Same rule going forward, e.g. FORWARD_NORMAL (5) lights triangle4 and triangle5
                // and leaves triangle6 blue.
                g.FillPolygon(State >= (int)Speed.FORWARD_SLOW ? yellow : blue, triangle4);
                g.FillPolygon(State >= (int)Speed.FORWARD_NORMAL ? yellow : blue, triangle5);
                g.FillPolygon(State >= (int)Speed.FORWARD_FAST ? yellow : blue, triangle6);
            }
        }
    }
}
