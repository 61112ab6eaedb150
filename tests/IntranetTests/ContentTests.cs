/*
 * Publishes content through the admin pages as the admin and reads it back through each portal
 * module, which Module opens with vw=1 and a test user's id. Each test makes its own users,
 * headings, names or file names, so items from other runs cannot satisfy its checks. GrantOnly is
 * shared by the access tests. It switches an item's access page to restricted, finds the grid row
 * for one user and saves that row ticked. The module is then read once as the granted user and
 * once as another.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace IntranetTests
{
	// Company content: the admin pages (/IntranetAdmin/<name>.aspx, as the module's Admin button opens them) publish,
	// the portal's modules (<PortalName>.aspx?vw=&userid=, as the workspace frames them) show.
	public class ContentTests
	{
		/// <summary>
		/// P is the portal's root and A the admin site's.
		/// </summary>
		const string P = "/Intranet/", A = "/IntranetAdmin/";

		static string Module(Browser b, string name, string user)
		{
			// vw is fixed at 1, and the module is read with the given user's id.
			return b.Get(P + name + ".aspx?vw=1&userid=" + user);
		}

		// On an access page: makes the item restricted and grants it to one user (the grid row holding that user).
		static void GrantOnly(Browser b, string accessPage, string user)
		{
			b.Get(A + accessPage);
			// Posting rdRestricted as the event target has the page switch to restricted before
			// the grid is searched, as the radio's autopostback would.
			b.Post("__EVENTTARGET", "rdRestricted", "access", "rdRestricted");
			var row = Regex.Match(b.Html, "name=\"hdnSetAccess(\\d+)\" value=\"" + user + "\"");
			// A missing row fails here, with a clear message, rather than later as a wrong module.
			Assert.True(row.Success, user + " not in the access grid");
			string n = row.Groups[1].Value;
			// The checkbox and its changed flag are posted together. Y on the flag marks that row
			// as altered.
			b.Post("SetAccess" + n, "on", "hdnSetAccessChanged" + n, "Y", "cmdSave", "Save");
		}

		[Fact]
		public void AnnouncementAndNewsAddedOnTheAdminPagesShowInTheirModules()
		{
			string user = Db.NewUser(), head = Db.Unique("Head"), news = Db.Unique("News");
			var b = new Browser();
			b.Get(A + "announcements.aspx?UserID=admin");
			// Add must bring up the form with txtHeading before the fields are posted.
			Assert.Contains("txtHeading", b.Post("cmdAdd", "Add Announcement"));
			Assert.Contains("Announcement added", b.Post("lstMonth", "3", "lstDay", "7", "txtHeading", head, "txtText", "one\ntwo", "cmdSave", "Save"));
			string mod = Module(b, "modAnnouncements", user);
			Assert.Contains(head, mod);
			// The text was posted with a newline, which the module must render as a br tag.
			Assert.Contains("one<br>two", mod);

			b.Get(A + "companynews.aspx?UserID=admin");
			b.Post("cmdAdd", "Add News Item");
			Assert.Contains("News item added", b.Post("txtText", news, "cmdSave", "Save"));
			Assert.Contains(news, Module(b, "modCompanyNews", user));
		}

		[Fact]
		public void CalendarOpensOnThisMonthAndShowsEveryEventOfADay()
		{
			string user = Db.NewUser(), first = Db.Unique("Ev"), second = Db.Unique("Ev");
			var now = DateTime.Now;
			var b = new Browser();
			b.Get(A + "calendar.aspx?UserID=admin");
			// The month list must open on the current month's number, for example 3 in March.
			Assert.Equal(now.Month.ToString(), Browser.FormFields(b.Html)["lstMonth"]);
			foreach (string ev in new[] { first, second })
			{
				// Each event is added from a fresh load of calendar.aspx on today's date. The
				// module must then list both events, not only the first of the day.
				b.Get(A + "calendar.aspx");
				b.Post("cmdAdd", "Add Event");
				b.Post("lstDay", now.Day.ToString(), "txtEventText", ev, "cmdSave", "Save");
				Assert.Contains(ev, b.Html);
			}
			string mod = Module(b, "modCalendar", user);
			Assert.Contains(first, mod);
			Assert.Contains(second, mod);
		}

		[Fact]
		public void QuickLinkRestrictedToOneUserShowsForThatUserOnly()
		{
			string granted = Db.NewUser(), other = Db.NewUser(), desc = Db.Unique("Link");
			var b = new Browser();
			b.Get(A + "quicklinks.aspx?UserID=admin");
			b.Post("cmdAdd", "Add Quick Link");
			string list = b.Post("txtDesc", desc, "txtURL", "http://example.com/" + desc, "cmdSave", "Save");
			// Reads the new link's id from its row's access link. Singleline lets .*? cross line
			// breaks, and being lazy it stops at the first access link after the name.
			string id = Regex.Match(list, "<td>" + desc + "</td>.*?quicklinks_access.aspx\\?ID=(\\d+)", RegexOptions.Singleline).Groups[1].Value;
			// Before the grant, the link shows for any user, checked here with the other user.
			Assert.Contains(desc, Module(b, "modQuickLinks", other));

			GrantOnly(b, "quicklinks_access.aspx?ID=" + id, granted);
			Assert.Contains("http://example.com/" + desc, Module(b, "modQuickLinks", granted));
			Assert.DoesNotContain(desc, Module(b, "modQuickLinks", other));
		}

		[Fact]
		public void DocumentRestrictedToOneUserShowsForThatUserOnly()
		{
			string granted = Db.NewUser(), other = Db.NewUser(), name = Db.Unique("Doc"), file = Db.Unique("f") + ".txt";
			var b = new Browser();
			b.Get(A + "reportsforms.aspx?UserID=admin");
			b.Post("cmdAdd", "Add Document");
			// The unique file is saved under Reports, where the module links to it and the raw
			// bytes are read back.
			string list = b.Upload("FileName", file, Encoding.ASCII.GetBytes("form"), "txtReportName", name, "txtReportGroup", "HR", "cmdSave", "Save");
			string id = Regex.Match(list, "<td>" + name + "</td>.*?reportforms-access.aspx\\?ID=(\\d+)", RegexOptions.Singleline).Groups[1].Value;
			Assert.Contains("Reports/" + file, Module(b, "modReportsForms", other));
			Assert.Equal("form", Encoding.ASCII.GetString(b.Bytes(P + "Reports/" + file)));
			// a name too long to store is refused, not reported as added
			b.Get(A + "reportsforms_add.aspx?userid=admin");
			Assert.Contains("could not be added", b.Upload("FileName", Db.Unique("f") + ".txt", Encoding.ASCII.GetBytes("x"), "txtReportName", new string('n', 300), "cmdSave", "Save"));

			// Since the other user now has some grant row, the module must match on DocID and not
			// just on the user having any grant.
			Db.Exec("insert into user_formsdocs_access(UserID, DocID) values(@p0, 0)", other);	// a grant to another document
			GrantOnly(b, "reportforms-access.aspx?ID=" + id, granted);
			Assert.Contains(name, Module(b, "modReportsForms", granted));
			Assert.DoesNotContain(name, Module(b, "modReportsForms", other));
		}

		[Fact]
		public void BulletinBoardMessageIsPostedListedOpenedAndDeletedByItsPoster()
		{
			string poster = Db.NewUser(), reader = Db.NewUser(), subject = Db.Unique("Subj");
			var b = new Browser();
			// id and fn are passed as the text undefined for a new message.
			b.Get(P + "dlgBulletinBoard.aspx?vw=1&userid=" + poster + "&id=undefined&fn=undefined");
			Assert.Contains("fr_modBulletinBoard", b.Post("Subject", subject, "Details", "lunch at noon", "cmdSave", "Post"));
			// The message id comes from the module's viewMessage link just before the subject.
			var item = Regex.Match(Module(b, "modBulletinBoard", reader), "viewMessage\\('(\\d+)'\\);return false\">" + subject);
			Assert.True(item.Success, "message not listed");
			string view = P + "message_view.aspx?MessageID=" + item.Groups[1].Value + "&UserID=";

			string seen = b.Get(view + reader);
			Assert.Contains("lunch at noon", seen);
			// The reader's view has no delete button and the poster's has one. The following Post
			// acts on the poster's view.
			Assert.DoesNotContain("cmdDelete", seen);
			Assert.Contains("cmdDelete", b.Get(view + poster));
			b.Post("cmdDelete", "Delete");
			Assert.DoesNotContain(subject, Module(b, "modBulletinBoard", reader));
		}

		[Fact]
		public void PhotoUploadedShowsInTheAlbumAndApplicationFilesAreRefused()
		{
			string user = Db.NewUser(), photo = Db.Unique("p") + ".png", app = Db.Unique("a") + ".png";
			// The same bytes are uploaded under two content types. The refusal therefore turns on
			// the declared type, and the accepted file must come back identical.
			byte[] png = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
			var b = new Browser();
			b.Get(A + "photoalbum.aspx?UserID=admin");
			b.Post("cmdAdd", "Add Photo");
			string refused = b.UploadAs("application/octet-stream", "FileName", app, png, "txtDocumentName", "App", "cmdSave", "Save");
			Assert.Contains("Cannot upload application files", refused);
			// No content_photoalbum row may name the refused file.
			Assert.Equal(0L, Convert.ToInt64(Db.Scalar("select count(*) from content_photoalbum where PhotoLoc=@p0", app)));

			string back = b.UploadAs("image/png", "FileName", photo, png, "txtDocumentName", "Pic", "txtDocumentGroup", "Party", "txtDocumentDesc", "cake", "cmdSave", "Save");
			Assert.Contains("Document added", back);
			// The module's popImage call carries the stored path and the description.
			Assert.Contains("popImage('PhotoAlbum/" + photo + "','cake')", Module(b, "modPhotoAlbum", user));
			Assert.Equal(png, b.Bytes(P + "PhotoAlbum/" + photo));
			// a second photo of the same file name keeps the first one's file
			b.Get(A + "photoalbum_add.aspx");
			b.UploadAs("image/png", "FileName", photo, new byte[] { 0x89, 9 }, "txtDocumentName", "Pic2", "cmdSave", "Save");
			Assert.Equal(png, b.Bytes(P + "PhotoAlbum/" + photo));
			// The second photo's stored name is read with a LIKE ending in the file name, as it
			// may carry a prefix. Its bytes must be the second upload's.
			Assert.Equal(new byte[] { 0x89, 9 }, b.Bytes(P + "PhotoAlbum/" + Db.Scalar("select PhotoLoc from content_photoalbum where PhotoName='Pic2' and PhotoLoc like @p0", "%" + photo)));
		}
	}
}
