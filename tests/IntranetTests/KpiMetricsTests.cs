/*
 * Tests KPI gauges and metrics from the admin pages through to the portal modules. AddKpi and
 * AddMetric each fill in a fixed form, save it and return the new id looked up by name. AddKpi
 * also checks the preview image. Gauge images are read as bitmaps: Ratio compares how much area
 * two zone colours cover, and At samples the pixel at a chosen value along the half circle. Access
 * tests tick one user on the generated access list and compare what three kinds of users see.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace IntranetTests
{
	// KPI gauges and metrics: defined on the admin site (kpi.aspx, kpi_add, kpi_edit, kpi_access; metrics.aspx,
	// metrics_add, metrics_edit, metrics_access), shown in the portal (modKPI + buildKPI, modMetrics).
	public class KpiMetricsTests
	{
		/// <summary>
		/// These are RGB values without alpha, compared against pixels masked the same way. The
		/// tests show zone 1 (0-50) drawn Green and zone 3 (80-100) drawn Red.
		/// </summary>
		const int Green = 0xC7F4A8, Yellow = 0xFFFFCC, Red = 0xFF6666;

		// an admin's new KPI (target "At least 99", zones 0-50, 50-80, 80-100 of 100), previewed then saved; returns its KPIID
		static int AddKpi(Browser b, string admin, string name, string value)
		{
			b.Get("/IntranetAdmin/kpi.aspx?Key=k&vw=1&UserID=" + admin);
			b.Post("cmdAdd", "Add KPI");
			string[] form = { "txtName", name, "txtGroup", "Tests", "lstTargetGoal", "At least", "txtTargetGoal", "99", "txtCurrentValue", value,
				"txtUpperLimit", "100", "txtZone1From", "0", "txtZone1To", "50", "txtZone2From", "50", "txtZone2To", "80", "txtZone3From", "80", "txtZone3To", "100" };
			// The preview is requested first with the same fields; cmd is cleared later so that
			// the post becomes a save.
			b.Post(form.Concat(new[] { "cmd", "Preview" }).ToArray());
			Assert.Contains("kpi_preview.aspx?userid=" + admin, b.Html);
			var preview = new Browser();
			Assert.Contains("Target Goal: At least 99", preview.Get("/IntranetAdmin/kpi_preview.aspx?userid=" + admin));
			// A separate Browser loads the preview image by userid. Zones of 50 and 20 points
			// should give a green-to-red ratio of about 2.5, so more than 2 is required.
			Assert.True(Ratio(preview.Bytes("/IntranetAdmin/kpi_image.aspx?userid=" + admin), Green, Red) > 2, "preview");
			b.Post("cmd", "", "cmdSave", "Save");
			Assert.Contains("fn=added", b.Url.ToString());
			Assert.Contains(name, b.Html);
			return Convert.ToInt32(Db.Scalar("select KPIID from data_kpi where KPIName=@p0", name));
		}

		static int AddMetric(Browser b, string admin, string name)
		{
			b.Get("/IntranetAdmin/metrics.aspx?Key=k&vw=1&UserID=" + admin);
			b.Post("cmdAdd", "Add Metric");
			// The metric is saved straight away with type Percent and value 42.5, with no preview
			// step.
			b.Post("txtDesc", name, "txtGroup", "Tests", "lstMetricType", "Percent", "txtMetricValue", "42.5", "cmdSave", "Save");
			Assert.Contains("fn=added", b.Url.ToString());
			Assert.Contains(name, b.Html);
			return Convert.ToInt32(Db.Scalar("select MetricID from data_metrics where MetricDesc=@p0", name));
		}

		static Bitmap Png(byte[] png) { return new Bitmap(new MemoryStream(png)); }

		static int Rgb(Bitmap bmp, int x, int y) { return bmp.GetPixel(x, y).ToArgb() & 0xFFFFFF; }

		static double Ratio(byte[] png, int a, int c)
		{
			int na = 0, nc = 0;
			using (var bmp = Png(png))
				for (int x = 0; x < bmp.Width; x++)
					for (int y = 0; y < bmp.Height; y++)
					{
						int rgb = Rgb(bmp, x, y);
						if (rgb == a) na++;
						if (rgb == c) nc++;
					}
			// If colour c is absent, the divisor is clamped to 1.
			return na / (double)Math.Max(nc, 1);
		}

		// the pixel 30 points out from the meter's centre (100,100) towards a value of the 0..100 half circle
		static int At(Bitmap bmp, double value)
		{
			// A value maps to the angle -90 + value*1.8 degrees: 0 points left, 50 straight up and
			// 100 right. For 25 the angle is -45 degrees, so x = 100 - 21.2 and y = 100 - 21.2,
			// which the int casts truncate to (78, 78).
			double a = (-90 + value * 1.8) * Math.PI / 180;
			return Rgb(bmp, (int)(100 + 30 * Math.Sin(a)), (int)(100 - 30 * Math.Cos(a)));
		}

		[Fact]
		public void KpiAddedByHandShowsInTheModuleWithItsGaugeDrawnFromValueAndZones()
		{
			Db.Activate();
			string admin = Db.NewUser(), viewer = Db.NewUser(), name = Db.Unique("Kpi");
			var b = new Browser();
			int id = AddKpi(b, admin, name, "75");

			string module = b.Get("/Intranet/modKPI.aspx?vw=1&userid=" + viewer);
			// The target text is searched only from this KPI's name onward, so another KPI's line
			// earlier on the page cannot satisfy the check.
			Assert.Contains("Target Goal: At least 99", module.Substring(module.IndexOf(name)));
			string src = Regex.Match(module, "src='(buildKPI.aspx\\?&KPIID=" + id + ")'").Groups[1].Value;
			Assert.NotEqual("", src);
			byte[] png = b.Bytes("/Intranet/" + src);
			// zones of 50 and 20 points: green covers two and a half times the red; the pointer stands at 75
			double r = Ratio(png, Green, Red);
			// The expected ratio of 2.5 is allowed to fall anywhere strictly between 2.2 and 3.
			Assert.True(r > 2.2 && r < 3, "zones " + r);
			using (var bmp = Png(png))
			{
				// 25 is in zone 1 and 90 in zone 3. At 75, zone 2 should be yellow, but the
				// pointer must cover that spot.
				Assert.Equal(Green, At(bmp, 25));
				Assert.Equal(Red, At(bmp, 90));
				Assert.NotEqual(Yellow, At(bmp, 75));
			}

			// Deleting by query string must take the KPI off both the admin list and the portal
			// module.
			b.Get("/IntranetAdmin/kpi.aspx?fn=delete&ID=" + id + "&Key=k&vw=1&userid=" + admin);
			Assert.DoesNotContain(name, b.Html);
			Assert.DoesNotContain(name, b.Get("/Intranet/modKPI.aspx?vw=1&userid=" + viewer));
		}

		[Fact]
		public void MetricAddedByHandShowsInTheMetricsModule()
		{
			Db.Activate();
			string admin = Db.NewUser(), viewer = Db.NewUser(), name = Db.Unique("Metric");
			var b = new Browser();
			AddMetric(b, admin, name);
			string module = b.Get("/Intranet/modMetrics.aspx?vw=1&userid=" + viewer);
			// The module must show the name, then (Percent), then the value in the cells that
			// follow.
			Assert.Matches(name + "</font></td><td[^>]*><font class=TableContent>\\(Percent\\)</font></td><td[^>]*><font class=TableContent>42.5", module);
		}

		[Fact]
		public void RestrictingAKpiAndAMetricHidesThemFromAnotherUserButNotFromTheirAdmins()
		{
			Db.Activate();
			string admin = Db.NewUser(), allowed = Db.NewUser(), other = Db.NewUser(), kpiAdmin = Db.NewUser(), chartAdmin = Db.NewUser();
			string kpiName = Db.Unique("Kpi"), metricName = Db.Unique("Metric");
			// One new user gets right 24 and another gets right 10, so the test can compare how
			// each sees a restricted KPI.
			Db.Exec("insert into admin_security(UserID, PortalID) values(@p0, 24), (@p1, 10)", kpiAdmin, chartAdmin);
			var b = new Browser();
			int kpi = AddKpi(b, admin, kpiName, "30");
			int metric = AddMetric(b, admin, metricName);

			// The two access pages take different query parameters but are driven by the same
			// restrict-then-tick steps.
			foreach (string page in new[] { "kpi_access.aspx?ID=" + kpi + "&Key=k&vw=1&userid=" + admin, "metrics_access.aspx?ID=" + metric + "&UserID=" + admin })
			{
				b.Get("/IntranetAdmin/" + page);
				b.Post("Access", "rdRestricted", "__EVENTTARGET", "rdRestricted");
				string i = Regex.Match(b.Html, "name=\"hdnSetAccess(\\d+)\" value=\"" + allowed + "\"").Groups[1].Value;
				b.Post("SetAccess" + i, "on", "hdnSetAccessChanged" + i, "Y", "cmdSave", "Save");
			}
			Assert.Contains(kpiName, b.Get("/Intranet/modKPI.aspx?vw=1&userid=" + allowed));
			Assert.DoesNotContain(kpiName, b.Get("/Intranet/modKPI.aspx?vw=1&userid=" + other));
			Assert.Contains(metricName, b.Get("/Intranet/modMetrics.aspx?vw=1&userid=" + allowed));
			Assert.DoesNotContain(metricName, b.Get("/Intranet/modMetrics.aspx?vw=1&userid=" + other));
			// KPI admins (security.aspx's right 24) see every KPI; the charts right (10) is no KPI right
			Assert.Contains(kpiName, b.Get("/Intranet/modKPI.aspx?vw=1&userid=" + kpiAdmin));
			Assert.DoesNotContain(kpiName, b.Get("/Intranet/modKPI.aspx?vw=1&userid=" + chartAdmin));
		}

		[Fact]
		public void EditingAKpiKeepsItsOperatorAndEditingAMetricKeepsItsType()
		{
			Db.Activate();
			string admin = Db.NewUser(), kpiName = Db.Unique("Kpi"), metricName = Db.Unique("Metric");
			var b = new Browser();
			int kpi = AddKpi(b, admin, kpiName, "30");
			b.Get("/IntranetAdmin/kpi_edit.aspx?ID=" + kpi + "&key=k&vw=1&userid=" + admin);
			// The edit page must preselect the stored operator, both before the update and after
			// it.
			Assert.Contains("<option selected=\"selected\" value=\"At least\">", b.Html);
			b.Post("txtCurrentValue", "60", "cmdSave", "Save");
			Assert.Contains("fn=updated", b.Url.ToString());
			// Only the current value changes; the operator must stay "At least".
			Assert.Equal("At least|60", Db.Scalar("select concat(TargetGoalOperator,'|',CurrentVal) from data_kpi where KPIID=@p0", kpi));
			b.Get("/IntranetAdmin/kpi_edit.aspx?ID=" + kpi + "&key=k&vw=1&userid=" + admin);
			Assert.Contains("<option selected=\"selected\" value=\"At least\">", b.Html);

			int metric = AddMetric(b, admin, metricName);
			b.Get("/IntranetAdmin/metrics_edit.aspx?ID=" + metric + "&UserID=" + admin);
			Assert.Contains("<option selected=\"selected\" value=\"Percent\">", b.Html);
			b.Post("txtMetricValue", "43", "cmdSave", "Save");
			// The type posted as Percent is stored wrapped in parentheses.
			Assert.Equal("(Percent)|43", Db.Scalar("select concat(MetricType,'|',MetricValue) from data_metrics where MetricID=@p0", metric));
		}

		[Fact]
		public void TheDatabaseWizardAsksForATableBeforeGoingOn()
		{
			Db.Activate();
			string admin = Db.NewUser();
			var b = new Browser();
			b.Get("/IntranetAdmin/kpi.aspx?Key=k&vw=1&UserID=" + admin);
			b.Post("cmdAdd", "Add KPI");
			// The Database Value button moves from the add form to kpi_addRT.aspx.
			b.Post("txtName", "Wizard", "cmdNext", "Database Value >");
			Assert.Contains("kpi_addRT.aspx", b.Url.ToString());
			// Step 2 of the wizard is opened directly, with empty id and fn.
			b.Get("/IntranetAdmin/kpi_addRT2.aspx?key=k&vw=1&id=&fn=&userid=" + admin);
			// The image-button click is sent as its .x/.y coordinates without choosing a table,
			// which must raise the alert.
			b.Post("cmdNext.x", "1", "cmdNext.y", "1");
			Assert.Contains("alert('Please select a base data table')", b.Html);
		}
	}
}
