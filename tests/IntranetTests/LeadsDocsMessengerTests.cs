/*
 * Exercises lead tracking, the documents tab, the web messenger, the external app frame, and the
 * news and weather modules through direct page requests with a test user's id. LeadsLicensed
 * writes the CID of the leadtracking application row. The lead tests set it to Y before working,
 * and the unlicensed test puts Y back in finally. The news and weather checks expect fixed text,
 * such as Stub, from stub feeds.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace IntranetTests
{
	// Lead tracking, the documents tab, the instant messenger and the other modules, as the workspace frames them.
	public class LeadsDocsMessengerTests
	{
		/// <summary>
		/// Headline the news module must show on its first feed.
		/// </summary>
		const string Stub = "City council approves new riverside park";	// stubs/news/topstories.xml

		/// <summary>
		/// Y is used as the licensed value and 0 as the unlicensed one. The row is shared by every
		/// lead test.
		/// </summary>
		static void LeadsLicensed(string cid) { Db.Exec("update applications set CID=@p0 where AppType='leadtracking'", cid); }

		/// <summary>
		/// Opens the lead dialog for a new item and saves a lead whose last name and company are
		/// both the given text, with the given status. Returns the reply page.
		/// </summary>
		static string AddLead(Browser b, string user, string company, string status)
		{
			b.Get("/Intranet/dlgLeadTracking.aspx?vw=1&userid=" + user + "&id=undefined&fn=undefined");
			return b.Post("txtFName", "Lea", "txtLName", company, "txtCompany", company, "txtStatus", status, "cmdSave", "Save");
		}

		[Fact]
		public void LeadAddedWithANoteListsInTheModuleAndItsNotesDisplay()
		{
			LeadsLicensed("Y");
			string user = Db.NewUser(), company = "Acme" + Db.Unique();
			var b = new Browser();
			AddLead(b, user, company, "Hot");
			// The user is new and has only this lead, so the single ContactID read is that lead's.
			string cid = Db.Scalar("select ContactID from leadstracking_contacts where UserID=@p0", user).ToString();
			b.Get("/Intranet/dlgContactNotesDisplay.aspx?UserID=" + user + "&cid=" + cid + "&fname=Lea&lname=" + company);
			// Add Note must bring up a form containing cmdGo.
			Assert.Contains("cmdGo", b.Post("cmdAdd", "Add Note"));
			string html = b.Post("notedate", "03-15-2024", "txtNote", "Wants a demo <on site>", "cmdSave", "Save");
			// The note holds angle brackets, which the notes display must show escaped.
			Assert.Contains("Wants a demo &lt;on site&gt;", html);
			html = b.Get("/Intranet/modLeadTracking.aspx?vw=1&userid=" + user);
			Assert.Contains(company, html);
			// The module carries the notes as escaped HTML. Its table markup therefore shows as
			// &lt;, and the note's own brackets are escaped twice. The month-day-year note date
			// appears as month/day/year without a leading zero.
			Assert.Contains("3/15/2024&lt;/td>&lt;td width=90% valign=top>Wants a demo &amp;lt;on site&amp;gt;", html);
			// another user's delete link leaves the lead
			b.Get("/Intranet/modLeadTracking.aspx?fn=delete&ID=" + cid + "&UserID=" + Db.NewUser());
			// The delete link carried a different new user's id, and the lead must still be listed
			// for its owner.
			Assert.Contains(company, b.Get("/Intranet/modLeadTracking.aspx?vw=1&userid=" + user));
		}

		[Fact]
		public void SortingKeepsTheFilterOfGo()
		{
			LeadsLicensed("Y");
			string user = Db.NewUser();
			var b = new Browser();
			AddLead(b, user, "Hotco", "Hot");
			AddLead(b, user, "Coldco", "Cold");
			b.Get("/Intranet/modLeadTracking.aspx?vw=1&userid=" + user);
			// Go filters on a date range ending tomorrow and on status Hot.
			b.Post("date_begin", "01-01-2000", "date_end", DateTime.Now.AddDays(1).ToString("MM-dd-yyyy"), "lstStatus", "Hot", "cmdGo", "Go");
			// Repeats the filter fields and fires the grid's sort link. The sorted page must still
			// leave out the Cold lead.
			string html = b.Post("date_begin", "01-01-2000", "date_end", DateTime.Now.AddDays(1).ToString("MM-dd-yyyy"), "lstStatus", "Hot", "__EVENTTARGET", "dg$ctl00$ctl01");
			Assert.Contains("Hotco", html);
			Assert.DoesNotContain("Coldco", html);
		}

		[Fact]
		public void UnlicensedLeadsStopAtThreeAndSendToTheLicencePage()
		{
			string user = Db.NewUser();
			// Three leads exist before the flag becomes 0, so this add is the fourth.
			for (int i = 0; i < 3; i++)
				Db.Exec("insert into leadstracking_contacts(UserID, FName) values(@p0, 'Old')", user);
			LeadsLicensed("0");
			try
			{
				var b = new Browser(false);
				AddLead(b, user, "Nope", "Hot");
				// Where the request ended is read from b.Url after AddLead.
				Assert.Contains("appinfo_leads.aspx", b.Url.ToString());
				// No lead with company Nope may be stored.
				Assert.Equal(0L, Convert.ToInt64(Db.Scalar("select count(*) from leadstracking_contacts where UserID=@p0 and Company='Nope'", user)));
			}
			finally { LeadsLicensed("Y"); }
		}

		[Fact]
		public void DocumentAddedListsOnTheTabAndChecksOutAndIn()
		{
			string name = "Plan " + Db.Unique(), file = "plan_" + Db.Unique() + ".txt", file2 = "plan_" + Db.Unique() + ".txt";
			var b = new Browser();
			b.Get("/Intranet/documents.aspx?p=1");
			b.Post("cmdAdd", "Add Document");
			string html = b.Upload("FileName", file, Encoding.ASCII.GetBytes("version 1"), "txtDocumentName", name, "txtDocumentGroup", "Plans", "txtDocumentDesc", "Q3", "cmdSave", "Save");
			Assert.Contains("Document added!", html);
			Assert.Contains("Documents/" + file + "\" target=\"_blank\">" + name, html);
			Assert.Equal("version 1", Encoding.ASCII.GetString(b.Bytes("/Intranet/Documents/" + file)));
			// another document whose file has the same name keeps the first one's file
			b.Post("cmdAdd", "Add Document");
			html = b.Upload("FileName", file, Encoding.ASCII.GetBytes("memo"), "txtDocumentName", "Memo " + name, "txtDocumentGroup", "Plans", "txtDocumentDesc", "Q3", "cmdSave", "Save");
			// The second document's stored file name is read from its link, since it may differ
			// from the uploaded name.
			string memo = Regex.Match(html, "Documents/([^\"]*)\" target=\"_blank\">Memo " + name).Groups[1].Value;
			Assert.Equal("memo", Encoding.ASCII.GetString(b.Bytes("/Intranet/Documents/" + memo)));
			// Each file must still hold its own text.
			Assert.Equal("version 1", Encoding.ASCII.GetString(b.Bytes("/Intranet/Documents/" + file)));

			// Matches the check-in link by the document's name, with spaces written as + in its
			// query. Its &amp; entities are decoded before the request.
			string checkin = Regex.Match(html, "documents_checkin\\.aspx\\?id=[^\"]*n=" + name.Replace(" ", "\\+") + "[^\"]*").Value;
			b.Get("/Intranet/" + System.Web.HttpUtility.HtmlDecode(checkin));
			html = b.Upload("FileName", file2, Encoding.ASCII.GetBytes("version 2"), "cmdSave", "Check In");
			Assert.Contains("Document updated!", html);
			Assert.Contains("Documents/" + file2 + "\" target=\"_blank\">" + name, html);
			// Checking in a file of another name must point the document at the new file and serve
			// its new text.
			Assert.Equal("version 2", Encoding.ASCII.GetString(b.Bytes("/Intranet/Documents/" + file2)));
		}

		[Fact]
		public void MessageSentFromOneConversationReachesTheOther()
		{
			string a = Db.NewUser(), c = Db.NewUser();
			var b = new Browser();
			// SenderFName carries a URL-encoded apostrophe.
			string html = b.Get("/Intranet/WebMessenger/im_fr_conversation.aspx?SenderUserID=" + a + "&SenderFName=O%27Neil&RecipientUserID=" + c + "&RecipientFName=Cy&RecipientLName=Test");
			// the page's script encodes the name and the message as encodeURIComponent does; the name keeps its apostrophe out of the script's quotes
			Assert.Contains("m_message_send.aspx?fromFName='+encodeURIComponent('<font size=2 color='+tclrR+'>O&amp;#39;Neil')+'&from=" + a + "&to=" + c + "&msg='+encodeURIComponent(", html);
			// closing the window clears the opener's window['c' + id] (m_fr_contacts2's OpenIM), also for an id with a dot
			Assert.Contains("window.opener['cann.lee'] = null", b.Get("/Intranet/WebMessenger/im_fr_conversation.aspx?SenderUserID=" + c + "&RecipientUserID=ann.lee"));
			// EscapeDataString keeps the ampersand, plus and equals signs in the message from
			// being read as query separators or spaces.
			b.Get("/Intranet/WebMessenger/m_message_send.aspx?fromFName=Ann&from=" + a + "&to=" + c + "&msg=" + Uri.EscapeDataString("Tom & Jerry: 1+1=2"));

			// The recipient's contacts list must offer OpenIM for the sender.
			Assert.Contains("OpenIM('" + c + "','Cy','" + a + "',", b.Get("/Intranet/m_fr_contacts2.aspx?SenderUserID=" + c + "&SenderFname=Cy"));
			html = b.Get("/Intranet/WebMessenger/im_fr_conversation.aspx?SenderUserID=" + c + "&SenderFName=Cy&RecipientUserID=" + a + "&RecipientFName=" + a + "&RecipientLName=Test");
			string frame = System.Web.HttpUtility.HtmlDecode(Regex.Match(html, "src=\"(im_conversation\\.aspx[^\"]*)\"").Groups[1].Value);
			// The conversation frame must show the message once, in a value attribute with the
			// ampersand escaped.
			Assert.Contains("value=\"Ann>Tom &amp; Jerry: 1+1=2\"", b.Get("/Intranet/WebMessenger/" + frame));
			// A second read of the frame no longer holds it, so the message is handed out once.
			Assert.DoesNotContain("Tom &amp; Jerry", b.Get("/Intranet/WebMessenger/" + frame));
		}

		[Fact]
		public void AppModuleFramesItsStoredAddress()
		{
			// External app 1's stored address is saved here and written back in finally.
			string old = (string)Db.Scalar("select AppURL from applications where AppID=1 and AppType='External'");
			Db.Exec("update applications set AppURL='http://apps.example/time.aspx' where AppID=1 and AppType='External'");
			try
			{
				string user = Db.NewUser();
				// The frame must append userid and the user's id to the stored address.
				Assert.Contains("<iframe src=\"http://apps.example/time.aspx?userid=" + user + "\"", new Browser().Get("/Intranet/modApp1.aspx?vw=1&userid=" + user));
			}
			finally { Db.Exec("update applications set AppURL=@p0 where AppID=1 and AppType='External'", old); }
		}

		[Fact]
		public void NewsModuleListsTheFeedsItems()
		{
			var b = new Browser();
			Assert.Contains(Stub, b.Get("/Intranet/modNewsHeadlines.aspx?vw=1&userid=" + Db.NewUser()));
			// Posting rd2 as the event target switches to the second feed, which has its own
			// headline.
			Assert.Contains("Home team wins season opener", b.Post("news", "rd2", "__EVENTTARGET", "rd2"));
		}

		[Fact]
		public void WeatherModuleShowsTheForecastForTheUsersZip()
		{
			string user = Db.NewUser();
			var b = new Browser();
			// The weather dialog must open on a default zip code before the user saves another.
			Assert.Contains("value=\"94111\"", b.Get("/Intranet/dlgWeather.aspx?vw=1&userid=" + user + "&id=undefined&fn=undefined"));
			b.Post("txtZip", "10001", "cmdSave", "Save");
			string html = b.Get("/Intranet/modWeather.aspx?vw=1&userid=" + user);
			Assert.Contains("<b>New York, NY</b>", html);
			Assert.Contains("Tue - Showers. High: 50 Low: 41", html);
			Db.Exec("update user_weatherzip set WeatherZipCode='00000' where UserID=@p0", user);
			// A different zip, written straight into user_weatherzip, must make the module show
			// its error text.
			Assert.Contains("Error getting weather!", b.Get("/Intranet/modWeather.aspx?vw=1&userid=" + user));
		}
	}
}
