/*
 * Drives the admin chart designer and the portal chart pages end to end, then checks what they
 * store and what they draw. Define posts a designer form, tests its preview image with a check the
 * caller passes in, saves the chart and reads back the new ChartID; Pie calls it for one fixed
 * two-slice chart. Drawn PNGs are judged by Ratio, which compares the pixel counts of two exact
 * colours, so every drawn check depends on flat fills in those colours. Each fact starts with
 * Db.Activate, makes fresh users and uniquely named charts, and builds each step on the session
 * that the steps before it leave behind.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace IntranetTests
{
	// Charts: defined on the admin site (charts.aspx, charts_add, charts_edit, charts_access), drawn in the portal
	// (modCharts, buildChart, dlgCharts).
	public class ChartTests
	{
		// an admin's chart designer: the chart posted for a preview, its preview PNG checked, then saved; returns its ChartID
		static int Define(Browser b, string admin, string name, Func<byte[], bool> previewOk, params string[] fields)
		{
			b.Get("/IntranetAdmin/charts.aspx?key=k&vw=1&userid=" + admin);
			b.Post("cmdAdd", "Add Chart");
			Assert.Contains("charts_add.aspx", b.Url.ToString());
			// The designer fields come as name/value pairs with cmd=Preview added, and the reply
			// must call setPreview2().
			b.Post(fields.Concat(new[] { "cmd", "Preview" }).ToArray());
			Assert.Contains("setPreview2()", b.Html);
			// A second Browser opens the preview page using only the admin's userid, and the first
			// single-quoted src on that page is the image handed to previewOk.
			var preview = new Browser();
			preview.Get("/IntranetAdmin/chart_preview.aspx?userid=" + admin);
			string img = Regex.Match(preview.Html, "src='([^']*)'").Groups[1].Value;
			Assert.True(previewOk(preview.Bytes("/IntranetAdmin/" + img)), "preview " + name);
			// Blanking cmd and posting cmdSave saves the previewed form; the redirect must carry
			// fn=added and the list must show the name.
			b.Post("cmd", "", "cmdSave", "Save");
			Assert.Contains("fn=added", b.Url.ToString());
			Assert.Contains(name, b.Html);
			// The ChartID is looked up by name, so this relies on each test's chart name being
			// unique.
			return Convert.ToInt32(Db.Scalar("select ChartID from data_charts where ChartName=@p0", name));
		}

		// pixels of colour a to pixels of colour b (RRGGBB) in a PNG
		static double Ratio(byte[] png, int a, int b)
		{
			// Every pixel is tallied by its RGB value with the alpha masked off. If colour b is
			// missing, the divisor falls back to 1 and the result is a's raw count. With 300
			// pixels of a and 100 of b, the result is 3.0.
			var counts = new Dictionary<int, int>();
			using (var bmp = new Bitmap(new MemoryStream(png)))
				for (int x = 0; x < bmp.Width; x++)
					for (int y = 0; y < bmp.Height; y++)
					{
						int rgb = bmp.GetPixel(x, y).ToArgb() & 0xFFFFFF;
						counts[rgb] = (counts.ContainsKey(rgb) ? counts[rgb] : 0) + 1;
					}
			return (counts.ContainsKey(a) ? counts[a] : 0) / (double)(counts.ContainsKey(b) ? counts[b] : 1);
		}

		/// <summary>
		/// Accepts a 3:1 area split between 3366CC and DC3912, with r strictly between 2.5 and 3.5.
		/// </summary>
		static bool AboutThree(byte[] png) { double r = Ratio(png, 0x3366CC, 0xDC3912); return r > 2.5 && r < 3.5; }

		static int Pie(Browser b, string admin, string name)
		{
			// rdType3 picks a pie, and slices of 60 and 20 give the 3:1 area split that AboutThree
			// expects.
			return Define(b, admin, name, AboutThree, "ChartType", "rdType3", "PieGraphTitle", name, "PieGraphGroup", "Tests", "NumSlicesPie", "2",
				"ItemLabel1", "North", "ItemValue1", "60", "Pie1Color", "3366CC", "ItemLabel2", "South", "ItemValue2", "20", "Pie2Color", "DC3912");
		}

		[Fact]
		public void PieAndBarFromChartsAddAreListedPreviewedAndDrawnWithTheirValues()
		{
			Db.Activate();
			string admin = Db.NewUser(), viewer = Db.NewUser(), pieName = Db.Unique("Pie"), barName = Db.Unique("Bar");
			var b = new Browser();
			int pie = Pie(b, admin, pieName);
			// group 1 adds up to 90, group 2 to 30: its bars cover three times the area
			int bar = Define(b, admin, barName, AboutThree, "ChartType", "rdType", "BarGraphTitle", barName, "BarGraphGroup", "Tests",
				"rdBarType", "V", "lstBarShape", "Square", "lstBar3D", "2D", "NumBarItems", "2", "NumBarGroups", "2",
				"Item1Label", "Q1", "Item2Label", "Q2", "Group1Name", "2024", "Group1ColorBar", "3366CC", "Group2Name", "2025", "Group2ColorBar", "DC3912",
				"Item1Group1Value", "30", "Item2Group1Value", "60", "Item1Group2Value", "10", "Item2Group2Value", "20");
			// Each group gets its own data_chart_info row, with labels and values joined by
			// commas, so group 2024 holds Q1,Q2 and 30,60.
			Assert.Equal("Q1,Q2|30,60", Db.Scalar("select concat(ItemLabels,'|',Dataset) from data_chart_info where ChartID=@p0 and GroupLabel='2024'", bar));

			string module = b.Get("/Intranet/modCharts.aspx?vw=1&userid=" + viewer);
			foreach (int id in new[] { pie, bar })
			{
				// num may be any number, and the closing quote in the pattern stops a longer
				// ChartID from matching. An empty capture means the chart is missing from the
				// module.
				string src = Regex.Match(module, "src='(buildChart.aspx\\?num=\\d+&ChartID=" + id + ")'").Groups[1].Value;
				Assert.NotEqual("", src);
				byte[] png = b.Bytes("/Intranet/" + src);
				Assert.True(AboutThree(png), "portal chart " + id);
			}
			// The slice label North must appear as a <string> element in the pie's image data.
			Assert.Contains("<string>North</string>", b.Get("/Intranet/modChartImage.aspx?ChartID=" + pie));

			// Deleting through the list's query string must remove the chart from the list and
			// also delete its data_chart_info rows.
			b.Get("/IntranetAdmin/charts.aspx?key=k&vw=1&userid=" + admin + "&fn=delete&ChartID=" + bar);
			Assert.DoesNotContain(barName, b.Html);
			Assert.Equal(0L, Db.Scalar("select count(*) from data_chart_info where ChartID=@p0", bar));
		}

		[Fact]
		public void RestrictingAChartToOneUserHidesItFromAnother()
		{
			Db.Activate();
			string admin = Db.NewUser(), allowed = Db.NewUser(), other = Db.NewUser(), name = Db.Unique("Pie");
			var b = new Browser();
			int pie = Pie(b, admin, name);
			// The trailing quote stops, for example, ChartID=12 from matching inside ChartID=123.
			string mine = "ChartID=" + pie + "'";

			b.Get("/IntranetAdmin/charts_access.aspx?ID=" + pie + "&key=k&vw=1&userid=" + admin);
			// The postback on rdRestricted is what brings up the per-user access list.
			b.Post("Access", "rdRestricted", "__EVENTTARGET", "rdRestricted");
			// i is the row index of the hidden field that holds the allowed user's id; that row's
			// SetAccess box is ticked and marked changed.
			string i = Regex.Match(b.Html, "name=\"hdnSetAccess(\\d+)\" value=\"" + allowed + "\"").Groups[1].Value;
			b.Post("SetAccess" + i, "on", "hdnSetAccessChanged" + i, "Y", "cmdSave", "Save");
			Assert.Contains(mine, b.Get("/Intranet/modCharts.aspx?vw=1&userid=" + allowed));
			Assert.DoesNotContain(mine, b.Get("/Intranet/modCharts.aspx?vw=1&userid=" + other));

			// the allowed user takes it off the module in dlgCharts
			b.Get("/Intranet/dlgCharts.aspx?vw=1&userid=" + allowed + "&id=undefined&fn=undefined");
			// n is the row number of the pie's ReportID field. Removing CHECKED from its Reports
			// box unticks only that chart before the save.
			string n = Regex.Match(b.Html, "value='" + pie + "' name='ReportID(\\d+)'").Groups[1].Value;
			b.Html = b.Html.Replace(" CHECKED name='Reports" + n + "'", " name='Reports" + n + "'");
			b.Post("cmdSave", "Save");
			Assert.DoesNotContain(mine, b.Get("/Intranet/modCharts.aspx?vw=1&userid=" + allowed));

			// public again: every user sees it, the access list is emptied
			b.Get("/IntranetAdmin/charts_access.aspx?ID=" + pie + "&key=k&vw=1&userid=" + admin);
			b.Post("Access", "rdPublic", "__EVENTTARGET", "rdPublic");
			b.Post("cmdSave", "Save");
			Assert.Contains(mine, b.Get("/Intranet/modCharts.aspx?vw=1&userid=" + other));
			// Switching back to public must also delete every user_charts_access row for the
			// chart.
			Assert.Equal(0L, Db.Scalar("select count(*) from user_charts_access where ChartID=@p0", pie));
		}

		[Fact]
		public void EditingAChartKeepsItsSettingsAndInactiveChartsLeaveTheModule()
		{
			Db.Activate();
			string admin = Db.NewUser(), viewer = Db.NewUser(), name = Db.Unique("Line");
			var b = new Browser();
			// This line chart is checked only for a non-empty preview, since its colours are not
			// counted.
			int line = Define(b, admin, name, png => png.Length > 0, "ChartType", "rdType2", "BarGraphTitle", name, "BarGraphGroup", "Tests",
				"BarGraphXAxisLabel", "Month", "BarGraphYAxisLabel", "Visits", "lstLine3D", "3D", "NumBarItems", "3", "NumBarGroups", "1",
				"Item1Label", "Jan", "Item2Label", "Feb", "Item3Label", "Mar", "Group1Name", "Web", "Group1ColorBar", "109618",
				"Item1Group1Value", "5", "Item2Group1Value", "9", "Item3Group1Value", "7");
			// Joins the chart row with its single group row; Groups is quoted as an identifier.
			const string settings = "select concat_ws('|',ChartName,ChartType,3D,XAxisLabel,YAxisLabel,Items,`Groups`,Active,ItemLabels,GroupLabel,Color,Dataset) from data_charts join data_chart_info using (ChartID) where ChartID=@p0";
			object saved = Db.Scalar(settings, line);
			// The stored type is Line, the 3D choice is stored as Y, and a new chart is saved as
			// active.
			Assert.Equal(name + "|Line|Y|Month|Visits|3|1|Y|Jan,Feb,Mar|Web|109618|5,9,7", saved);

			b.Get("/IntranetAdmin/charts_edit.aspx?ID=" + line + "&key=k&vw=1&userid=" + admin);
			// Saving the edit page unchanged must give back exactly the same settings string.
			b.Post("cmdSave", "Save");
			Assert.Contains("fn=updated", b.Url.ToString());
			Assert.Equal(saved, Db.Scalar(settings, line));
			Assert.Contains("ChartID=" + line + "'", b.Get("/Intranet/modCharts.aspx?vw=1&userid=" + viewer));

			b.Get("/IntranetAdmin/charts_edit.aspx?ID=" + line + "&key=k&vw=1&userid=" + admin);
			Assert.Equal("on", Browser.FormFields(b.Html)["chkBarLineActive"]);
			// With the checked attribute removed, the Active box is no longer sent, which must
			// store N and drop the chart from the module.
			b.Html = Regex.Replace(b.Html, "(id=\"chkBarLineActive\"[^>]*) checked=\"checked\"", "$1");
			b.Post("cmdSave", "Save");
			Assert.Equal("N", Db.Scalar("select Active from data_charts where ChartID=@p0", line));
			Assert.DoesNotContain("ChartID=" + line + "'", b.Get("/Intranet/modCharts.aspx?vw=1&userid=" + viewer));
		}

		[Fact]
		public void LiveValuesHelperRefusesATableNameThatIsNoPlainName()
		{
			var b = new Browser();
			// A table name containing a semicolon must still get a 200 reply, but one with no form
			// in it.
			b.Get("/IntranetAdmin/db_getChartValues.aspx?tbl=charts;drop&qid=1");
			Assert.Equal(System.Net.HttpStatusCode.OK, b.Status);
			Assert.DoesNotContain("<form", b.Html);
		}
	}
}
