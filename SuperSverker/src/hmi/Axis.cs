using System;
using System.Drawing;

namespace SuperSverker.hmi
{
	/// <summary>
	/// One quantity drawn in a Diagram, in its own colour and scale: Upd units per division of the
	/// diagram's grid, with the diagram's origin as zero.
	/// </summary>
	public class Axis
	{
		internal Diagram Diagram;

		public Color Color { get; set; }
		public string Quantity { get; set; }
		public string Unit { get; set; }
		public double Upd { get; set; }

		/// <summary>
		/// Sets Upd to the smallest 1, 2 or 5 times a power of ten that fits max within the
		/// diagram's divisions. A max of 0 keeps the scale.
		/// </summary>
		public void Scale(double max)
		{
			if (!(max > 0)) return;
			double upd = max / Diagram.Dpq;
			double decade = Math.Pow(10, Math.Floor(Math.Log10(upd)));
			Upd = upd <= decade ? decade : upd <= 2 * decade ? 2 * decade : upd <= 5 * decade ? 5 * decade : 10 * decade;
		}

		PointF ToPoint(double x, double y)
		{
			Point origin = Diagram.Origin;
			return new PointF(origin.X + (float)(x / Upd * Diagram.Ppd), origin.Y - (float)(y / Upd * Diagram.Ppd));
		}

		public void DrawArrow(Graphics g, Pen pen, double x0, double y0, double x1, double y1)
		{
			PointF from = ToPoint(x0, y0), to = ToPoint(x1, y1);
			g.DrawLine(pen, from, to);
			double angle = Math.Atan2(to.Y - from.Y, to.X - from.X);
			float head = Diagram.Ppd / 3f;
			foreach (double side in new double[] { 2.6, -2.6 })
			{
				g.DrawLine(pen, to, new PointF(to.X + head * (float)Math.Cos(angle + side), to.Y + head * (float)Math.Sin(angle + side)));
			}
		}

		public void DrawString(Graphics g, string s, Font font, Brush brush, double x, double y)
		{
			g.DrawString(s, font, brush, ToPoint(x, y));
		}

		public void FillCircle(Graphics g, Brush brush, double x, double y)
		{
			PointF p = ToPoint(x, y);
			float r = Diagram.Ppd / 5f;
			g.FillEllipse(brush, p.X - r, p.Y - r, 2 * r, 2 * r);
		}

		/// <summary>
		/// A circle of the given radius around the origin.
		/// </summary>
		public void DrawCircle(Graphics g, Pen pen, double radius)
		{
			float r = (float)(radius / Upd * Diagram.Ppd);
			Point origin = Diagram.Origin;
			g.DrawEllipse(pen, origin.X - r, origin.Y - r, 2 * r, 2 * r);
		}

		/// <summary>
		/// A small circle marking the point.
		/// </summary>
		public void DrawCircle(Graphics g, Pen pen, double x, double y)
		{
			PointF p = ToPoint(x, y);
			float r = Diagram.Ppd / 5f;
			g.DrawEllipse(pen, p.X - r, p.Y - r, 2 * r, 2 * r);
		}

		public void DrawCross(Graphics g, Pen pen, double x, double y)
		{
			PointF p = ToPoint(x, y);
			float r = Diagram.Ppd / 5f;
			g.DrawLine(pen, p.X - r, p.Y - r, p.X + r, p.Y + r);
			g.DrawLine(pen, p.X - r, p.Y + r, p.X + r, p.Y - r);
		}
	}
}
