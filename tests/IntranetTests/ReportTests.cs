/*
 * Drives the admin and portal report pages through a Browser and checks the outcome both in the
 * returned HTML and in the data_reports table through Db. Each test makes its own users with
 * Db.NewUser and unique report names with Db.Unique, so rows from other tests never match.
 * AddPage, Upload and AddLink create a report through the admin Add Report page and require a
 * redirect carrying fn=added. Id then finds the new row by its name, and Module fetches the portal
 * module as a chosen user to see which reports that user is shown.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace IntranetTests
{
	// Management reports: defined on the admin site (reports.aspx, reports_add, data_reports_edit, reports_access, the
	// report wizard reports_addRT2/RT3), opened in the portal (modReports, dlgReports).
	public class ReportTests
	{
		/// <summary>
		/// The query picks a ReportID by name alone, so it depends on the unique names every test
		/// builds.
		/// </summary>
		static int Id(string name) { return Convert.ToInt32(Db.Scalar("select ReportID from data_reports where ReportName=@p0", name)); }

		/// <summary>
		/// A new Browser is used for each call, kept apart from the caller's browser.
		/// </summary>
		static string Module(string user) { return new Browser().Get("/Intranet/modReports.aspx?vw=1&userid=" + user); }

		// the admin's reports list, then its Add Report button
		static Browser AddPage(string admin)
		{
			Db.Activate();
			var b = new Browser();
			b.Get("/IntranetAdmin/reports.aspx?userid=" + admin);
			// Posting the button must lead to reports_add.aspx, and the assertion stops the test
			// at this point if the list page did not move on.
			b.Post("cmdAdd", "Add Report");
			Assert.Contains("reports_add.aspx", b.Url.ToString());
			return b;
		}

		static Browser Upload(string admin, string name, string file, string text)
		{
			var b = AddPage(admin);
			// The file content is sent as UTF-8 bytes, with the rest of the form given as
			// name/value pairs; the group is always Tests.
			b.Upload("FileName", file, Encoding.UTF8.GetBytes(text), "txtReportName", name, "txtReportGroup", "Tests", "txtReportDesc", "quarterly", "cmdSave", "Save");
			Assert.Contains("fn=added", b.Url.ToString());
			return b;
		}

		static int AddLink(string admin, string name, string url)
		{
			var b = AddPage(admin);
			// The postback that selects the link option has to come before the post that fills
			// txtReportLink and saves.
			b.Post("__EVENTTARGET", "rdLink", "kind", "rdLink");
			b.Post("txtReportLink", url, "txtReportName", name, "txtReportGroup", "Tests", "txtReportDesc", "about " + name, "cmdSave", "Save");
			Assert.Contains("fn=added", b.Url.ToString());
			return Id(name);
		}

		[Fact]
		public void UploadedReportListsInTheModuleAndItsFileOpens()
		{
			string admin = Db.NewUser(), viewer = Db.NewUser(), name = Db.Unique("Upload"), file = name + ".txt";
			var b = Upload(admin, name, file, "figures of " + name);
			Assert.Contains(name, b.Html);
			// Picks the one table row whose link text is the report name. The tempered
			// (?:(?!</tr>).)* stops the match from starting in an earlier row, and Singleline lets
			// . cross line breaks inside the row.
			string row = Regex.Match(Module(viewer), "<tr>(?:(?!</tr>).)*>" + name + "</a>.*?</tr>", RegexOptions.Singleline).Value;
			Assert.Contains("href=\"Reports/" + file + "\"", row);
			Assert.Contains(DateTime.Now.Year.ToString(), row);	// the file's own date
			Assert.Equal("figures of " + name, b.Get("/Intranet/Reports/" + file));
			// another report's file of the same name, added or edited in, is saved beside it
			string other = Db.Unique("Upload");
			// A second report uploads a file with the same name, and the first report's file must
			// still read its own text afterwards.
			Upload(admin, other, file, "other figures");
			b.Get("/IntranetAdmin/data_reports_edit.aspx?ID=" + Id(other) + "&userid=" + admin);
			b.Upload("FileName", file, Encoding.UTF8.GetBytes("edited figures"), "cmdSave", "Save");
			Assert.Equal("figures of " + name, b.Get("/Intranet/Reports/" + file));
			// The second report's ReportURL is read back instead of assumed, because the test does
			// not fix the name its file is saved under.
			Assert.Equal("edited figures", b.Get("/Intranet/Reports/" + Db.Scalar("select ReportURL from data_reports where ReportName=@p0", other)));
		}

		[Fact]
		public void ApplicationFileIsRefusedOnEdit()
		{
			string admin = Db.NewUser(), name = Db.Unique("Doc"), file = name + ".txt";
			var b = Upload(admin, name, file, "text");
			b.Get("/IntranetAdmin/data_reports_edit.aspx?ID=" + Id(name) + "&userid=" + admin);
			b.Upload("FileName", name + ".exe", new byte[] { 77, 90 }, "cmdSave", "Save");
			Assert.Contains("Cannot upload application files", b.Html);
			// ReportURL still holds the .txt name, which shows the refused upload left the row as
			// it was.
			Assert.Equal(file, Db.Scalar("select ReportURL from data_reports where ReportName=@p0", name));
		}

		[Fact]
		public void RestrictedReportIsHiddenFromAnotherUser()
		{
			string admin = Db.NewUser(), allowed = Db.NewUser(), other = Db.NewUser(), name = Db.Unique("Restricted");
			int id = AddLink(admin, name, "http://reports.example/" + name);
			var b = new Browser();
			b.Get("/IntranetAdmin/reports_access.aspx?ID=" + id + "&userid=" + admin);
			b.Post("__EVENTTARGET", "rdRestricted", "Access", "rdRestricted");
			// Finds the suffix n of the access row whose hidden field holds the allowed user's id;
			// that row's checkbox and its changed flag share the same suffix.
			string n = Regex.Match(b.Html, "name=\"hdnSetAccess(\\d+)\" value=\"" + allowed + "\"").Groups[1].Value;
			// The row is ticked and also flagged with hdnSetAccessChanged n = Y when the page is
			// saved.
			b.Post("SetAccess" + n, "on", "hdnSetAccessChanged" + n, "Y", "cmdSave", "Save");
			Assert.Contains("reports.aspx", b.Url.ToString());
			Assert.Contains(name, Module(allowed));
			Assert.DoesNotContain(name, Module(other));
		}

		[Fact]
		public void LinkReportOpensItsAddressAlsoAfterAnEdit()
		{
			string admin = Db.NewUser(), viewer = Db.NewUser(), name = Db.Unique("Link"), url = "http://reports.example/" + name;
			int id = AddLink(admin, name, url);
			Assert.Contains("href=\"" + url + "\">" + name + "</a>", Module(viewer));
			// a file-share address keeps its backslashes when the edit page saves it
			string unc = @"\\fileserver\share\reports\" + name + ".xls";
			var b = new Browser();
			b.Get("/IntranetAdmin/data_reports_edit.aspx?ID=" + id + "&userid=" + admin);
			b.Post("txtReportLink", unc, "cmdSave", "Save");
			Assert.Contains("fn=updated", b.Url.ToString());
			Assert.Contains("href=\"" + unc + "\">" + name + "</a>", Module(viewer));
		}

		[Fact]
		public void DlgReportsChoosesWhichReportsTheModuleShows()
		{
			string admin = Db.NewUser(), viewer = Db.NewUser(), kept = Db.Unique("Kept"), dropped = Db.Unique("Dropped");
			AddLink(admin, kept, "http://reports.example/" + kept);
			int id = AddLink(admin, dropped, "http://reports.example/" + dropped);
			var b = new Browser();
			b.Get("/Intranet/dlgReports.aspx?vw=1&userid=" + viewer);
			// The dialog pairs each hidden ReportID n value with a Reports n checkbox, and this
			// extracts n for the dropped report.
			string n = Regex.Match(b.Html, "value='" + id + "' name='ReportID(\\d+)'").Groups[1].Value;
			Assert.Contains("CHECKED name='Reports" + n + "'", b.Html);
			b.Html = b.Html.Replace("CHECKED name='Reports" + n + "'", "name='Reports" + n + "'");	// the user unticks it
			b.Post("cmdSave", "Save");
			// After the save, the dialog answers with a page that points back to modReports for
			// the viewer.
			Assert.Contains("modReports.aspx?userid=" + viewer, b.Html);
			string module = Module(viewer);
			Assert.Contains(kept, module);
			Assert.DoesNotContain(dropped, module);
		}

		[Fact]
		public void WizardReportIsListedOpensItsTemplateAndKeepsEdits()
		{
			// the wizard's field step, with the fields that the outside database's table would list (dbtype names none here)
			string admin = Db.NewUser(), viewer = Db.NewUser(), name = Db.Unique("Built");
			Db.Activate();
			var b = new Browser();
			Assert.Contains("Q1 &lt;draft&gt;", b.Get("/IntranetAdmin/reports_addRT3.aspx?workid=&editor1=x&tItem=orders&rsourcetype=table&rname=Q1+%3Cdraft%3E&rgroup=Tests&rdesc=d&dbtype=none&userid=" + admin));
			b.Get("/IntranetAdmin/reports_addRT3.aspx?workid=&editor1=%3Cb%3EHead%3C%2Fb%3E&tItem=orders&rsourcetype=table&rname=" + name
				+ "&rgroup=Tests&rdesc=built&dbtype=none&svrname=s&dbname=d&uid=u&pwd=p&userid=" + admin);
			// hdnFieldCount announces two posted field rows. The .x/.y pairs are how an image
			// button reports its click.
			b.Post("hdnFieldCount", "2", "include1", "on", "dbfield1", "orderdate", "fieldlabel1", "Date", "datatype1", "DateTime", "iscriteria1", "on",
				"include2", "on", "dbfield2", "amount", "fieldlabel2", "Amount", "datatype2", "Decimal", "cmdNext.x", "1", "cmdNext.y", "1");
			// The workid in the template link ties the built report to its saved work; an empty
			// match fails the next assertion.
			string workid = Regex.Match(b.Html, "report_custom_template.aspx\\?workid=(\\d+)").Groups[1].Value;
			Assert.NotEqual("", workid);
			b.Post("cmdPreview.x", "1", "cmdPreview.y", "1");
			Assert.Contains(name, b.Html);
			Assert.Contains("href=\"report_custom_template.aspx?workid=" + workid + "\">" + name + "</a>", Module(viewer));
			b.Get("/IntranetAdmin/data_reports_edit.aspx?ID=" + Id(name) + "&userid=" + admin);
			b.Post("txtReportName", name + "x", "cmdSave", "Save");
			Assert.Contains("fn=updated", b.Url.ToString());
			// After a rename through the edit page, ReportType is still Build and ReportURL still
			// points at the template for the same workid.
			Assert.Equal("Build|report_custom_template.aspx?workid=" + workid,
				Db.Scalar("select concat(ReportType,'|',ReportURL) from data_reports where ReportName=@p0", name + "x"));
		}
	}
}
