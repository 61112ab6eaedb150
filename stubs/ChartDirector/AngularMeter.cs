// A small stand-in for the commercial ChartDirector library, written from this project's callers, drawing
// plain charts with System.Drawing: the angular meter (gauge) with its scale, zones and pointer.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ChartDirector
{
	public class AngularMeter : Chart
	{
		internal int x, y, radius;
		internal double startAngle = -90, endAngle = 90, lower, upper = 100, majorTickInc = 10, minorTickInc = 5, microTickInc;
		internal string labelFormat = "{value}";
		internal ArrayList zones = new ArrayList();
		internal ArrayList pointers = new ArrayList();

		public AngularMeter(int width, int height, int bgColor, int edgeColor = -1, int raisedEffect = 0) : base(width, height, bgColor, edgeColor, raisedEffect)
		{
			x = width / 2;
			y = height / 2;
			radius = Math.Min(width, height) / 2 - 5;
		}

		// angles in degrees, 0 pointing up and growing clockwise
		public void setMeter(int x, int y, int radius, double startAngle, double endAngle)
		{
			this.x = x;
			this.y = y;
			this.radius = radius;
			this.startAngle = startAngle;
			this.endAngle = endAngle;
		}

		public void setScale(double lower, double upper, double majorTickInc, double minorTickInc, double microTickInc)
		{
			this.lower = lower;
			this.upper = upper;
			this.majorTickInc = majorTickInc;
			this.minorTickInc = minorTickInc;
			this.microTickInc = microTickInc;
		}

		public void addZone(double startValue, double endValue, double startRadius, double endRadius, int color) { zones.Add(new double[] { startValue, endValue, startRadius, endRadius, color }); }
		public void addPointer(double value, int fillColor, int edgeColor) { pointers.Add(new double[] { value, fillColor, edgeColor }); }
		public void setLabelFormat(string format) { labelFormat = format; }
		internal override ArrayList legendEntries() { return new ArrayList(); }

		// the meter angle of a value, kept within the scale
		double angleOf(double v)
		{
			double f = upper == lower ? 0 : (v - lower) / (upper - lower);
			return startAngle + Math.Max(0, Math.Min(1, f)) * (endAngle - startAngle);
		}

		PointF point(double angle, double r)
		{
			double a = angle * Math.PI / 180;
			return new PointF((float)(x + r * Math.Sin(a)), (float)(y - r * Math.Cos(a)));
		}

		internal override void drawBody(Graphics g)
		{
			foreach (double[] z in zones)
			{
				double a0 = angleOf(z[0]), a1 = angleOf(z[1]);
				float r0 = (float)z[2], r1 = (float)z[3];
				if (a1 <= a0 || r1 <= 0)
					continue;
				using (GraphicsPath path = new GraphicsPath())
				using (Brush b = new SolidBrush(toColor((int)z[4])))
				{
					path.AddArc(x - r1, y - r1, 2 * r1, 2 * r1, (float)(a0 - 90), (float)(a1 - a0));
					if (r0 > 0)
						path.AddArc(x - r0, y - r0, 2 * r0, 2 * r0, (float)(a1 - 90), (float)(a0 - a1));
					else
						path.AddLine(point(a1, r1), new PointF(x, y));
					path.CloseFigure();
					g.FillPath(b, path);
				}
			}
			g.DrawArc(Pens.Black, x - radius, y - radius, 2 * radius, 2 * radius, (float)(startAngle - 90), (float)(endAngle - startAngle));
			double[] incs = { microTickInc, minorTickInc, majorTickInc };
			for (int k = 0; k < incs.Length; k++)
			{
				if (incs[k] <= 0 || (upper - lower) / incs[k] > 500)
					continue;
				for (double v = lower; v <= upper + incs[k] / 1000; v += incs[k])
				{
					double a = angleOf(v);
					g.DrawLine(Pens.Black, point(a, radius), point(a, radius - 3 - 3 * k));
					if (k == 2)
					{
						PointF p = point(a, radius - 18);
						drawText(g, fill(labelFormat, "", v, 0), "Arial", 8, TextColor, p.X, p.Y, Center, 0, Transparent, Transparent);
					}
				}
			}
			foreach (double[] p in pointers)
			{
				double a = angleOf(p[0]);
				PointF[] needle = { point(a, radius * 0.9), point(a + 90, 4), point(a + 180, 10), point(a - 90, 4) };
				using (Brush b = new SolidBrush(toColor((int)p[1])))
				using (Pen pen = new Pen(toColor((int)p[2])))
				{
					g.FillPolygon(b, needle);
					g.DrawPolygon(pen, needle);
					g.FillEllipse(b, x - 5, y - 5, 10, 10);
				}
				// the pointer's value, written beside it half way out
				PointF mid = point(a, radius * 0.5), side = point(a + 90, 12);
				drawText(g, num(p[0]), "Arial", 8, TextColor, mid.X + side.X - x, mid.Y + side.Y - y, Center, 0, Transparent, Transparent);
			}
		}
	}
}
