// A small stand-in for the commercial ChartDirector library, written from this project's callers, drawing
// plain charts with System.Drawing: the chart base with its constants, titles, text boxes and legend.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;

namespace ChartDirector
{
	public abstract class Chart
	{
		// output format
		public const int PNG = 0;
		// colours are 0xTTRRGGBB, TT being the transparency (so -1 and Transparent draw nothing)
		public const int Transparent = unchecked((int)0xFF000000);
		public const int TextColor = 0x000000;
		// the first data colour, where setColors2 puts the slice colours
		public const int DataColor = -65528;
		// bar layer types, bar shapes and symbols
		public const int Stack = 1;
		public const int Side = 2;
		public const int SquareShape = 1;
		public const int CircleShape = 2;
		public const int SquareSymbol = 1;
		// text alignment, as on a keypad (7 top-left, 8 top-centre, 5 centre, ...)
		public const int Center = 5;

		internal static string licenseCode = "";
		internal static readonly int[] defaultColors = { 0xFF3333, 0x33CC33, 0x6666FF, 0xFFCC00, 0xFF66FF, 0x66CCCC, 0xFF9933, 0x999999 };

		internal int width, height, bgColor, edgeColor, raisedEffect;
		internal ArrayList titles = new ArrayList();
		internal ArrayList texts = new ArrayList();
		internal LegendBox legend;

		internal Chart(int width, int height, int bgColor, int edgeColor, int raisedEffect)
		{
			this.width = width;
			this.height = height;
			this.bgColor = bgColor;
			this.edgeColor = edgeColor;
			this.raisedEffect = raisedEffect;
		}

		/// <summary>
		/// Here the code is only stored, unlike ChartDirector, which uses it to register the
		/// licence.
		/// </summary>
		public static void setLicenseCode(string code) { licenseCode = code; }
		public static int CColor(Color c) { return ((255 - c.A) << 24) | (c.R << 16) | (c.G << 8) | c.B; }
		public TextBox addTitle(string text) { return addTitle(text, "Arial Bold", 12); }

		public TextBox addTitle(string text, string font, double size)
		{
			TextBox t = new TextBox(text, width / 2, 2, font, size, TextColor, 8);
			titles.Add(t);
			return t;
		}

		public TextBox addText(int x, int y, string text, string font, double size, int color, int alignment = 7)
		{
			TextBox t = new TextBox(text, x, y, font, size, color, alignment);
			texts.Add(t);
			return t;
		}

		public LegendBox addLegend(int x, int y, bool vertical, string font, double size)
		{
			legend = new LegendBox(x, y, vertical, font, size);
			return legend;
		}

		// a format that is a number gives that many decimals
		public string formatValue(double value, string format)
		{
			int decimals;
			if (int.TryParse(format, out decimals))
				return value.ToString("F" + decimals);
			return value.ToString(format);
		}

		/// <summary>
		/// Here format is ignored and the image is always PNG, unlike ChartDirector, which also
		/// gives other image formats.
		/// </summary>
		public byte[] makeChart2(int format)
		{
			using (Bitmap bmp = new Bitmap(width, height))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.Clear(toColor(bgColor));
				drawBody(g);
				float y = 2;
				foreach (TextBox t in titles)
					y += t.drawAt(g, t.text, t.x, y, t.alignment, 0).Height;
				if (legend != null)
					legend.draw(g, legendEntries(), width);
				foreach (TextBox t in texts)
					t.drawAt(g, t.text, t.x, t.y, t.alignment, t.fontAngle);
				if (visible(edgeColor))
					using (Pen p = new Pen(toColor(edgeColor)))
						g.DrawRectangle(p, 0, 0, width - 1, height - 1);
				using (MemoryStream ms = new MemoryStream())
				{
					bmp.Save(ms, ImageFormat.Png);
					return ms.ToArray();
				}
			}
		}

		internal abstract void drawBody(Graphics g);

		// the legend's entries: each a name and its colour
		internal abstract ArrayList legendEntries();

		internal static Color toColor(int c) { return Color.FromArgb(255 - ((c >> 24) & 0xFF), (c >> 16) & 0xFF, (c >> 8) & 0xFF, c & 0xFF); }
		internal static bool visible(int c) { return toColor(c).A > 0; }
		internal static string num(double v) { return v.ToString("0.##"); }

		// fills {label}, {value} and {percent} of a label format
		internal static string fill(string format, string label, double value, double percent) { return (format ?? "").Replace("{label}", label ?? "").Replace("{value}", num(value)).Replace("{percent}", num(percent)); }

		class Line
		{
			public string text = "";
			public Font font;
			public Color color;
			public SizeF size;
		}

		// splits text holding <*font=..,size=..,color=..*>, <*/font*> and <*br*> markup into lines, each in its font
		static ArrayList layout(Graphics g, string text, string font, double size, int color, out SizeF total)
		{
			ArrayList lines = new ArrayList();
			string f = font;
			double s = size;
			int c = color;
			Line cur = null;
			foreach (string part in Regex.Split(text ?? "", @"(<\*.*?\*>|\n)"))
			{
				string tag = part.Length >= 4 && part.StartsWith("<*") && part.EndsWith("*>") ? part.Substring(2, part.Length - 4).Trim() : null;
				if (part == "\n" || (tag != null && tag.ToLower() == "br"))
				{
					lines.Add(cur ?? newLine(f, s, c));
					cur = null;
				}
				else if (tag != null && tag.ToLower() == "/font")
				{
					f = font;
					s = size;
					c = color;
				}
				else if (tag != null)
				{
					foreach (string kv in tag.Split(','))
					{
						string[] p = kv.Split('=');
						string key = p[0].Trim().ToLower();
						if (p.Length != 2)
							continue;
						if (key == "font")
							f = p[1];
						else if (key == "size")
							double.TryParse(p[1], out s);
						else if (key == "color")
							int.TryParse(p[1].Trim(), System.Globalization.NumberStyles.HexNumber, null, out c);
					}
				}
				else if (part.Length > 0)
				{
					if (cur == null)
						cur = newLine(f, s, c);
					cur.text += part;
				}
			}
			if (cur != null)
				lines.Add(cur);
			total = SizeF.Empty;
			foreach (Line l in lines)
			{
				l.size = g.MeasureString(l.text.Length == 0 ? " " : l.text, l.font);
				if (l.text.Length == 0)
					l.size.Width = 0;
				total = new SizeF(Math.Max(total.Width, l.size.Width), total.Height + l.size.Height);
			}
			return lines;
		}

		static Line newLine(string font, double size, int color)
		{
			Line l = new Line();
			string name = (font ?? "").Trim();
			FontStyle style = FontStyle.Regular;
			if (name.IndexOf("Bold") >= 0)
				style |= FontStyle.Bold;
			if (name.IndexOf("Italic") >= 0)
				style |= FontStyle.Italic;
			name = name.Replace("Bold", "").Replace("Italic", "").Trim();
			l.font = new Font(name.Length == 0 ? "Arial" : name, (float)Math.Max(size, 1), style);
			l.color = toColor(color);
			return l;
		}

		internal static SizeF measureText(Graphics g, string text, string font, double size)
		{
			SizeF total;
			layout(g, text, font, size, TextColor, out total);
			return total;
		}

		// draws text so that the point of it named by align (keypad) is at (x, y), turned by angle degrees
		internal static SizeF drawText(Graphics g, string text, string font, double size, int color, float x, float y, int align, double angle, int bgColor, int edgeColor)
		{
			SizeF total;
			ArrayList lines = layout(g, text, font, size, color, out total);
			int col = (align - 1) % 3, row = (align - 1) / 3;
			float left = col == 0 ? 0 : col == 1 ? -total.Width / 2 : -total.Width;
			float top = row == 2 ? 0 : row == 1 ? -total.Height / 2 : -total.Height;
			GraphicsState state = g.Save();
			g.TranslateTransform(x, y);
			if (angle != 0)
				g.RotateTransform((float)angle);
			RectangleF box = new RectangleF(left - 2, top - 1, total.Width + 4, total.Height + 2);
			if (visible(bgColor) && total.Width > 0)
				using (Brush b = new SolidBrush(toColor(bgColor)))
					g.FillRectangle(b, box);
			if (visible(edgeColor) && total.Width > 0)
				using (Pen p = new Pen(toColor(edgeColor)))
					g.DrawRectangle(p, box.X, box.Y, box.Width, box.Height);
			foreach (Line l in lines)
			{
				float lx = left + (col == 0 ? 0 : col == 1 ? (total.Width - l.size.Width) / 2 : total.Width - l.size.Width);
				using (Brush b = new SolidBrush(l.color))
					g.DrawString(l.text, l.font, b, lx, top);
				top += l.size.Height;
				l.font.Dispose();
			}
			g.Restore(state);
			return total;
		}
	}

	// a text with its position and style; the style boxes of labels keep only the style
	public class TextBox
	{
		internal string text, font;
		internal int x, y, color, alignment;
		internal double size, fontAngle;
		internal int bgColor = Chart.Transparent, edgeColor = Chart.Transparent, raisedEffect;

		internal TextBox(string text, int x, int y, string font, double size, int color, int alignment)
		{
			this.text = text;
			this.x = x;
			this.y = y;
			this.font = font;
			this.size = size;
			this.color = color;
			this.alignment = alignment;
		}

		/// <summary>
		/// Here raisedEffect is only stored and no raised border is drawn, unlike ChartDirector.
		/// </summary>
		public void setBackground(int color, int edgeColor = -1, int raisedEffect = 0)
		{
			this.bgColor = color;
			this.edgeColor = edgeColor;
			this.raisedEffect = raisedEffect;
		}

		public void setFontAngle(double angle) { fontAngle = angle; }
		internal SizeF drawAt(Graphics g, string s, float x, float y, int align, double angle) { return Chart.drawText(g, s, font, size, color, x, y, align, angle, bgColor, edgeColor); }
	}

	public class LegendBox : TextBox
	{
		internal bool vertical;

		internal LegendBox(int x, int y, bool vertical, string font, double size) : base("", x, y, font, size, Chart.TextColor, 7) { this.vertical = vertical; }

		// a colour square and the name for each entry, in a column or in rows within the chart's width
		internal void draw(Graphics g, ArrayList entries, int chartWidth)
		{
			PointF[] at = new PointF[entries.Count];
			float cx = x + 3, cy = y + 3, rowHeight = 0, right = x, bottom = y;
			for (int i = 0; i < entries.Count; i++)
			{
				SizeF s = Chart.measureText(g, (string)((object[])entries[i])[0], font, size);
				float w = 14 + s.Width + 8, h = Math.Max(s.Height, 10);
				if (!vertical && cx + w > chartWidth && cx > x + 3)
				{
					cx = x + 3;
					cy += rowHeight + 2;
					rowHeight = 0;
				}
				at[i] = new PointF(cx, cy);
				right = Math.Max(right, cx + w);
				bottom = Math.Max(bottom, cy + h);
				if (vertical)
					cy += h + 2;
				else
				{
					cx += w;
					rowHeight = Math.Max(rowHeight, h);
				}
			}
			if (entries.Count > 0 && Chart.visible(bgColor))
				using (Brush b = new SolidBrush(Chart.toColor(bgColor)))
					g.FillRectangle(b, x, y, right - x + 3, bottom - y + 3);
			for (int i = 0; i < entries.Count; i++)
			{
				object[] e = (object[])entries[i];
				SizeF s = Chart.measureText(g, (string)e[0], font, size);
				float top = at[i].Y + Math.Max(s.Height - 10, 0) / 2;
				using (Brush b = new SolidBrush(Chart.toColor((int)e[1])))
					g.FillRectangle(b, at[i].X, top, 10, 10);
				g.DrawRectangle(Pens.Gray, at[i].X, top, 10, 10);
				Chart.drawText(g, (string)e[0], font, size, color, at[i].X + 14, at[i].Y, 7, 0, Chart.Transparent, Chart.Transparent);
			}
		}
	}
}
