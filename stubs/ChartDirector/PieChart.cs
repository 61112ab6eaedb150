// A small stand-in for the commercial ChartDirector library, written from this project's callers, drawing
// plain charts with System.Drawing: the pie chart.
using System;
using System.Collections;
using System.Drawing;

namespace ChartDirector
{
	public class PieChart : Chart
	{
		internal int x, y, radius, depth, lineColor = 0x000000, labelLayout, labelPos, colorStart = DataColor, explode = -1;
		internal string labelFormat = "{label} ({percent}%)";
		internal TextBox labelStyle = new TextBox("", 0, 0, "Arial", 8, TextColor, 4);
		internal int[] colors;
		internal double[] data = new double[0];
		internal string[] labels = new string[0];

		public PieChart(int width, int height, int bgColor) : base(width, height, bgColor, -1, 0)
		{
			x = width / 2;
			y = height / 2;
			radius = Math.Min(width, height) / 3;
		}

		public void setPieSize(int x, int y, int radius)
		{
			this.x = x;
			this.y = y;
			this.radius = radius;
		}

		/// <summary>
		/// Here depth is only stored and the pie is drawn flat, unlike ChartDirector's 3D pie.
		/// </summary>
		public void set3D(int depth) { this.depth = depth; }
		public void setLineColor(int color) { lineColor = color; }
		public TextBox setLabelStyle() { return labelStyle; }

		/// <summary>
		/// Here both are only stored. Labels always sit 18 pixels beyond the rim, unlike
		/// ChartDirector, which places them by layout.
		/// </summary>
		public void setLabelLayout(int layout, int pos)
		{
			labelLayout = layout;
			labelPos = pos;
		}

		public void setLabelFormat(string format) { labelFormat = format; }

		// colours for the palette from the entry start on; the slices take them from DataColor on
		public void setColors2(int start, int[] colors)
		{
			colorStart = start;
			this.colors = colors;
		}

		public void setData(double[] data, string[] labels)
		{
			this.data = data ?? new double[0];
			this.labels = labels ?? new string[0];
		}

		// the slice that is pulled out of the pie
		public void setExplode(int sector) { explode = sector; }

		internal int sliceColor(int i)
		{
			int k = DataColor + i - colorStart;
			if (colors != null && k >= 0 && k < colors.Length)
				return colors[k];
			return defaultColors[i % defaultColors.Length];
		}

		internal string label(int i) { return i < labels.Length ? labels[i] : ""; }

		internal override ArrayList legendEntries()
		{
			ArrayList entries = new ArrayList();
			for (int i = 0; i < data.Length; i++)
				entries.Add(new object[] { label(i) ?? "", sliceColor(i) });
			return entries;
		}

		// the slices clockwise from the top, then each slice's label outside it
		internal override void drawBody(Graphics g)
		{
			double total = 0;
			foreach (double v in data)
				if (v > 0)
					total += v;
			if (total <= 0)
			{
				g.DrawEllipse(Pens.Gray, x - radius, y - radius, 2 * radius, 2 * radius);
				return;
			}
			double[] start = new double[data.Length];
			PointF[] shift = new PointF[data.Length];
			double angle = -90;
			using (Pen edge = new Pen(toColor(lineColor)))
				for (int i = 0; i < data.Length; i++)
				{
					start[i] = angle;
					if (data[i] <= 0)
						continue;
					double sweep = data[i] / total * 360, mid = (angle + sweep / 2) * Math.PI / 180;
					if (i == explode)
						shift[i] = new PointF((float)(8 * Math.Cos(mid)), (float)(8 * Math.Sin(mid)));
					using (Brush b = new SolidBrush(toColor(sliceColor(i))))
						g.FillPie(b, x - radius + shift[i].X, y - radius + shift[i].Y, 2 * radius, 2 * radius, (float)angle, (float)sweep);
					if (visible(lineColor))
						g.DrawPie(edge, x - radius + shift[i].X, y - radius + shift[i].Y, 2 * radius, 2 * radius, (float)angle, (float)sweep);
					angle += sweep;
				}
			for (int i = 0; i < data.Length; i++)
			{
				if (data[i] <= 0)
					continue;
				double mid = (start[i] + data[i] / total * 180) * Math.PI / 180, cos = Math.Cos(mid), sin = Math.Sin(mid);
				PointF rim = new PointF((float)(x + shift[i].X + radius * cos), (float)(y + shift[i].Y + radius * sin));
				PointF at = new PointF((float)(x + shift[i].X + (radius + 18) * cos), (float)(y + shift[i].Y + (radius + 18) * sin));
				g.DrawLine(Pens.Gray, rim, at);
				labelStyle.drawAt(g, fill(labelFormat, label(i), data[i], data[i] / total * 100), at.X + (cos >= 0 ? 2 : -2), at.Y, cos >= 0 ? 4 : 6, 0);
			}
		}
	}
}
